#!/usr/bin/env bash
# Stand-in host: builds the module and serves it on 127.0.0.1:8080, nginx in front of Mono's
# FastCGI server, installing them where missing. Stop it with:
#   kill $(cat App_Data/fastcgi.pid App_Data/nginx.pid)
set -euo pipefail
cd "$(dirname "$0")/.."
missing=""
command -v mono >/dev/null || missing="$missing mono-complete"
command -v fastcgi-mono-server4 >/dev/null || missing="$missing mono-fastcgi-server4"
command -v nginx >/dev/null || missing="$missing nginx-light"
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet build src
mkdir -p App_Data
fastcgi-mono-server4 /applications=/:"$PWD"/ /socket=tcp:127.0.0.1:9080 > App_Data/fastcgi.log 2>&1 &
echo $! > App_Data/fastcgi.pid
nginx -p "$PWD"/ -c stubs/nginx.conf
echo "http://127.0.0.1:8080/stubs/Start.aspx?Applet=Welririx.Billing.AdjustDepositMainApplet&Args=1001"
