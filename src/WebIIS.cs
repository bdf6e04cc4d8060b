/*
 * Uploads each listed local file to one FTP directory, retrying a failing upload and logging the
 * last error before moving to the next file.
 */
using System;
using System.IO;
using System.Net;
using Base.Error;

namespace Web.UI.Admin.WebIIS
{
    public class DoMain
    {
        //第一行为FTP目录,其余每行为BasePath下的本地文件
        public static void FtpFile(string BasePath, string fileStr, int FailNum)
        {
            string[] lines = fileStr.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            for (int i = 1; i < lines.Length; i++)
            {
                // n counts failed attempts, so FailNum 2 allows three tries and FailNum 0 allows
                // one.
                for (int n = 0; ; n++)
                {
                    try
                    {
                        // Only the file name is kept, so lines[0] must end with "/" and subfolders
                        // are flattened.
                        FtpWebRequest req = (FtpWebRequest)WebRequest.Create(lines[0] + Path.GetFileName(lines[i]));
                        req.Method = WebRequestMethods.Ftp.UploadFile;
                        byte[] data = System.IO.File.ReadAllBytes(BasePath + lines[i]);
                        using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
                        req.GetResponse().Close();
                        break;
                    }
                    catch (Exception error)
                    {
                        //重试FailNum次仍失败,写日志后继续下一个文件
                        if (n >= FailNum) { Error.WriteError(error, BasePath); break; }
                    }
                }
            }
        }
    }
}
