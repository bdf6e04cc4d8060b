/*
 * Small static helpers for reading, listing and deleting files, reading appSettings, counting
 * running processes and appending errors to a log. The FTP uploader uses the log writer to record
 * uploads that still fail after retries.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Base.IO
{
    public class File
    {
        //读取文件全部内容
        public static string ReadFile(string path) { return System.IO.File.ReadAllText(path); }

        //只删除文件,不删目录;先改名取走,文件已被别的进程取走时抛出异常
        public static void DelFileNoDir(string path)
        {
            // Moving to a name with this process's id lets only one process claim the file, and
            // overwrite true replaces any leftover file of that name.
            string taken = path + "." + Environment.ProcessId;
            System.IO.File.Move(path, taken, true);
            System.IO.File.Delete(taken);
        }
    }

    public class Dir
    {
        //目录下匹配的文件名(不含路径)
        public static List<string> ReadDirFile(string dir, string pattern)
        {
            // Only the top directory is searched, and pattern takes wildcards such as "*.txt".
            return new DirectoryInfo(dir).GetFiles(pattern).Select(f => f.Name).ToList();
        }
    }
}

namespace Base.Fun
{
    public class fun
    {
        //读取appSettings
        public static string getapp(string key) { return ConfigurationManager.AppSettings[key]; }

        //空值为"0"
        public static string IsZero(string s) { return string.IsNullOrEmpty(s) ? "0" : s; }
    }
}

namespace Base.Process
{
    public class ProcessFun
    {
        //path下正在运行的同名进程数,含本进程
        public static int getRuningProcess(string name, string path)
        {
            path = Path.GetFullPath(path);
            // This is a prefix match on the full path, so processes in subfolders of path also
            // count, and a null MainModule is not counted.
            return System.Diagnostics.Process.GetProcessesByName(name).Count(p => p.MainModule?.FileName.StartsWith(path) == true);
        }
    }
}

namespace Base.Error
{
    public class Error
    {
        //追加写入BasePath下的Error.log
        public static void WriteError(Exception error, string BasePath)
        {
            // BasePath is joined without a separator, so it must end with one; each entry is local
            // time plus the exception's full text.
            System.IO.File.AppendAllText(BasePath + "Error.log", DateTime.Now + " " + error + Environment.NewLine);
        }
    }
}
