#!/bin/bash
# Starts or stops the suite's repository for the portal, its tests and CI:
#   a PostgreSQL cluster in a folder of its own ($REPO_DIR, default .repo/ at the top of the
#   checkout; no system service), the database BISuit with db/repository.sql and then db/NN_*.sql loaded on first start,
#   and the SQL Server stand-in (stubs/SqlServerStandIn) on 127.0.0.1:$REPO_TDS_PORT.
# Usage: db/repository.sh start|stop
# Settings: REPO_DIR, REPO_PG_PORT (default 55432), REPO_TDS_PORT (default 14330).
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
DIR="${REPO_DIR:-$ROOT/.repo}"
PGPORT="${REPO_PG_PORT:-55432}"
TDSPORT="${REPO_TDS_PORT:-14330}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"

as_pg() {
    if [ "$(id -u)" = "0" ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

stop() {
    if [ -f "$DIR/standin.pid" ]; then
        kill "$(cat "$DIR/standin.pid")" 2>/dev/null || true
        rm -f "$DIR/standin.pid"
    fi
    if [ -f "$DIR/pg/postmaster.pid" ]; then
        as_pg "$PGBIN/pg_ctl" -D "$DIR/pg" -m fast -w stop >/dev/null
    fi
}

start() {
    mkdir -p "$DIR"
    [ "$(id -u)" = "0" ] && chown postgres "$DIR"
    if [ ! -d "$DIR/pg" ]; then
        as_pg "$PGBIN/initdb" -D "$DIR/pg" -U postgres -A trust -E UTF8 >/dev/null
    fi
    if [ ! -f "$DIR/pg/postmaster.pid" ]; then
        as_pg "$PGBIN/pg_ctl" -D "$DIR/pg" -l "$DIR/pg.log" -w \
            -o "-p $PGPORT -k $DIR -c listen_addresses=127.0.0.1" start >/dev/null
    fi
    PSQL=("$PGBIN/psql" -h 127.0.0.1 -p "$PGPORT" -U postgres -v ON_ERROR_STOP=1 -q)
    if ! "${PSQL[@]}" -d postgres -tAc "select 1 from pg_database where datname='BISuit'" | grep -q 1; then
        "${PSQL[@]}" -d postgres -c 'create database "BISuit"'
        for f in "$ROOT/db/repository.sql" "$ROOT"/db/[0-9]*.sql; do
            "${PSQL[@]}" -d BISuit -f "$f"
        done
    fi
    if [ ! -f "$DIR/standin.pid" ] || ! kill -0 "$(cat "$DIR/standin.pid")" 2>/dev/null; then
        dotnet build "$ROOT/stubs/SqlServerStandIn" -c Release -o "$DIR/standin" -v q -nologo >/dev/null
        nohup dotnet "$DIR/standin/SqlServerStandIn.dll" --port "$TDSPORT" \
            --pg "Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=BISuit;Pooling=false" \
            >"$DIR/standin.log" 2>&1 &
        echo $! >"$DIR/standin.pid"
        for _ in $(seq 1 50); do
            grep -q listening "$DIR/standin.log" && break
            sleep 0.2
        done
    fi
    echo "repository: SQL Server stand-in on 127.0.0.1:$TDSPORT, database BISuit (PostgreSQL on 127.0.0.1:$PGPORT)"
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
