#!/bin/bash
# Starts the portal: the repository (db/repository.sh: PostgreSQL and the SQL Server stand-in),
# then the web application in web/ on Mono's FastCGI server behind nginx, on 127.0.0.1:$PORTAL_PORT.
# Usage: ./start.sh [stop]
# It also starts the stand-in of the suite's services on other machines (stubs/SuiteServices:
# schedule centre, data flow, WeChat) on 127.0.0.1:$PORTAL_SUITE_PORT.
# Settings: PORTAL_PORT (default 8080), PORTAL_FCGI_PORT (default 9000), PORTAL_SUITE_PORT (default
# 8091); the repository's in
# db/repository.sh (web/Web.config points at its default stand-in port, 14330).
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/.run"
PORT="${PORTAL_PORT:-8080}"
FCGI="${PORTAL_FCGI_PORT:-9000}"
SUITE="${PORTAL_SUITE_PORT:-8091}"

stop() {
    [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
    [ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
    [ -f "$RUN/suite.pid" ] && kill "$(cat "$RUN/suite.pid")" 2>/dev/null || true
    rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid" "$RUN/suite.pid"
    "$ROOT/db/repository.sh" stop
}

if [ "${1:-start}" = "stop" ]; then
    stop
    exit 0
fi

dotnet build "$ROOT/BISuit.Portal.csproj" -v q -nologo >/dev/null
"$ROOT/db/repository.sh" start
mkdir -p "$RUN"

if [ ! -f "$RUN/suite.pid" ] || ! kill -0 "$(cat "$RUN/suite.pid")" 2>/dev/null; then
    dotnet build "$ROOT/stubs/SuiteServices" -o "$RUN/suite" -v q -nologo >/dev/null
    nohup mono "$RUN/suite/SuiteServices.exe" "$SUITE" >"$RUN/suite.log" 2>&1 &
    echo $! >"$RUN/suite.pid"
fi

if [ ! -f "$RUN/fastcgi.pid" ] || ! kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null; then
    # ASP.NET runs a shadow copy of web/bin, so the Windows logon stand-in is found by its path.
    MONO_IOMAP=all LD_LIBRARY_PATH="$ROOT/web/bin" nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" \
        /socket=tcp:127.0.0.1:"$FCGI" >"$RUN/fastcgi.log" 2>&1 &
    echo $! >"$RUN/fastcgi.pid"
    for _ in $(seq 1 100); do
        (exec 3<>/dev/tcp/127.0.0.1/"$FCGI") 2>/dev/null && break
        sleep 0.2
    done
fi

cat >"$RUN/nginx.conf" <<CONF
$( [ "$(id -u)" = "0" ] && echo "user root;" )
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/web;
        index default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FCGI;
        }
    }
}
CONF
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null && sleep 0.5 || true
nginx -c "$RUN/nginx.conf" -p "$RUN" -g "daemon on;" 2>/dev/null

# The schedule centre of the stand-in becomes the portal's service slave for the two task categories
# the portal asks it for (RegisterSchedule, GetNextStep) while none is registered for them, as the
# suite's own services register themselves when they start: through the portal's service-slave job
# (svcPlatformProvider Set_Platform_ServiceSlave_Update), signed in as the default admin of
# web/Web.config. A slave that the portal marked failed stays so until it is saved with IsFailed 0.
register_schedule_centre() {
    local url="http://127.0.0.1:$PORT/Data" jar="$RUN/register.cookies" user pwd task reply
    setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$ROOT/web/Web.config"; }
    user="$(setting DefaultAdminAccount)"; pwd="$(setting DefaultAdminPwd)"
    reply="$(curl -sf -m 300 -c "$jar" -b "$jar" --data-urlencode "UserName=$user" --data-urlencode "Password=$pwd" \
        -d LoginMode=user "$url/svcLoginProvider.aspx?method=ValidateUserLoginInfo" || true)"
    if [[ "$reply" != *'"ErrMsg":""'* ]]; then
        echo "schedule centre: not registered (the default admin can't sign in)"
        return 0
    fi
    for task in RegisterSchedule GetNextStep; do
        reply="$(curl -sf -m 60 -b "$jar" "$url/svcPlatformProvider.ashx?method=Get_Platform_ServiceSlaveList&page=1&limit=1&ServiceCategory=ScheduleService&TaskCategory=$task" || true)"
        if [[ "$reply" =~ \"count\":0[,}] ]]; then
            curl -sf -m 60 -b "$jar" "$url/svcPlatformProvider.ashx?method=Set_Platform_ServiceSlave_Update" --data-urlencode \
                "ServiceSlaveItem={\"ServiceCategory\":\"ScheduleService\",\"TaskCategory\":\"$task\",\"HostName\":\"127.0.0.1\",\"ServiceURL\":\"http://127.0.0.1:$SUITE/ScheduleCenter\",\"InvokeMethod\":\"WCF\",\"IsEnabled\":1}" >/dev/null \
                && echo "schedule centre: registered http://127.0.0.1:$SUITE/ScheduleCenter for $task"
        fi
    done
    rm -f "$jar"
}
register_schedule_centre
echo "portal: http://127.0.0.1:$PORT/"
