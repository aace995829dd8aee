#!/usr/bin/env bash
# Builds the program, creates the database from db/ when it is missing, starts the stand-ins,
# fastcgi-mono-server4 and nginx on 127.0.0.1 in the hospital's time zone (China Standard Time), and prints the address.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
FCGI=${FCGI_PORT:-9000}
dotnet build App.MarriageExam.csproj -v q -nologo
dotnet build stubs/SqlServer/SqlServer.StandIn.csproj -v q -nologo
dotnet build stubs/Servers/StandIns.csproj -v q -nologo -o run/standins
export TZ=Asia/Shanghai
mkdir -p web/App_Data run/tmp
if [ ! -f web/App_Data/hjyy.db ]; then
    cat db/schema.sql db/seed.sql | sqlite3 web/App_Data/hjyy.db
fi
[ -f run/fastcgi.pid ] && kill "$(cat run/fastcgi.pid)" 2>/dev/null || true
[ -f run/standins.pid ] && kill "$(cat run/standins.pid)" 2>/dev/null || true
[ -f run/nginx.pid ] && kill "$(cat run/nginx.pid)" 2>/dev/null || true
sleep 1
nohup mono run/standins/StandIns.exe 7080 > run/standins.log 2>&1 &
echo $! > run/standins.pid
nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FCGI > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid
sed -e "s|@PORT@|$PORT|; s|@FCGI@|$FCGI|; s|@WEB@|$ROOT/web|" conf/nginx.conf > run/nginx.conf
nginx -p "$ROOT/run/" -c "$ROOT/run/nginx.conf"
echo "http://127.0.0.1:$PORT/PremaritalBasicHandler.ashx"
