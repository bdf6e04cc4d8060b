#!/usr/bin/env bash
# FtpCmd 的测试: 临时站点 + 127.0.0.1 上真实的 pyftpdlib 服务器
set -u
/usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null || { apt-get update && apt-get install -y python3-pyftpdlib; } >/dev/null
S=$(mktemp -d)/; R=${S}Run/; F=${S}ftp/site/; P=0; N=0
mkdir -p $R $F
dotnet build "$(dirname "$0")/../src" -o ${S}Bin >/dev/null || { echo "build failed"; exit 1; }
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -w -d ${S}ftp -u user -P pass >${S}ftp.log 2>&1 & FTP=$!
sleep 2
U=ftp://user:pass@127.0.0.1:2121/site/
for x in a b c d e; do echo "$x data" >$S$x.txt; done
run() { ${S}Bin/FtpCmd $S $R$1.txt; }
ok() { if eval "$2"; then P=$((P+1)); else N=$((N+1)); echo "FAIL: $1"; fi; }

printf "$U\r\na.txt\r\n\r\nb.txt\r\n" >${R}t1.txt; run t1
ok upload '[ ! -e ${R}t1.txt ] && cmp -s ${S}a.txt ${F}a.txt && cmp -s ${S}b.txt ${F}b.txt'

for x in c d e; do printf "$U\n$x.txt\n" >$R$x.txt; done; run c
ok queue '[ -z "$(ls $R)" ] && [ -e ${F}c.txt ] && [ -e ${F}d.txt ] && [ -e ${F}e.txt ]'

: >${R}empty.txt; run empty
ok empty '[ -z "$(ls $R)" ] && [ $(ls $F | wc -l) = 5 ]'

/usr/bin/python3 -c 'import socket,time;s=socket.socket();s.bind(("127.0.0.1",2122));s.listen();time.sleep(60)' & L=$!
sleep 1; printf "ftp://user:pass@127.0.0.1:2122/\na.txt\n" >${R}w.txt; ${S}Bin/FtpCmd $S ${R}w.txt & W=$!
for i in $(seq 50); do [ -e ${R}w.txt ] && sleep 0.2; done
echo "$U" >${R}l.txt; run l
ok limit '[ ! -e ${R}w.txt ] && [ -e ${R}l.txt ]'
kill $W $L; rm ${R}l.txt

printf "ftp://user:bad@127.0.0.1:2121/site/\na.txt\n" >${R}r.txt; run r
ok retry '[ $(grep -c "failed login" ${S}ftp.log) = 3 ] && grep -q 530 ${S}Error.log'

rm ${S}Error.log
ok one-arg '[ -z "$(${S}Bin/FtpCmd $S)" ] && [ ! -e ${S}Error.log ]'
O=$(run missing)
ok error-log 'echo "$O" | grep -q missing.txt && grep -q FileNotFoundException ${S}Error.log'

sed -i 's/"RunCount" value="1"/"RunCount" value="2"/' ${S}Bin/FtpCmd.dll.config; echo f >${S}f.txt
printf "$U\nf.txt\n" >${R}f.txt; run f >/dev/null & X=$!; run f >/dev/null; wait $X
ok once '[ $(grep -c "STOR.*/f.txt" ${S}ftp.log) = 1 ]'

kill $FTP; rm -rf $S
echo "$P passed, $N failed"
[ $N = 0 ]
