#!/usr/bin/env bash
# Installs what is missing, builds, starts MariaDB with the schema, fastcgi-mono-server4 and nginx.
#   deploy/service.sh start   build and start everything, keep the database's rows
#   deploy/service.sh test    start on a fresh database, run the tests, stop what it started
#   deploy/service.sh stop    stop the web host
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
source "$top/deploy/settings.env"
export MONO_IOMAP=all
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

install_missing() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
    command -v nginx >/dev/null || missing+=(nginx-light)
    command -v mariadbd >/dev/null || missing+=(mariadb-server)
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update -q
        DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
    fi
}

start_database() {
    if ! mysqladmin ping --silent >/dev/null 2>&1; then
        service mariadb start >/dev/null
    fi
    for _ in $(seq 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
    if [ "${1:-}" = fresh ]; then mysql -uroot -e "DROP DATABASE IF EXISTS \`$DB_NAME\`"; fi
    mysql -uroot <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB_NAME\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
GRANT ALL ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
SQL
    mysql -uroot "$DB_NAME" < "$top/DataLayer/db/schema.sql"
}

start_web() {
    stop_web
    mkdir -p "$RUN_DIR"/logs "$RUN_DIR"/mail "$RUN_DIR"/sms "$RUN_DIR"/files
    nohup python3 "$top/stubs/sms_gateway.py" "$SMS_GATEWAY_PORT" "$RUN_DIR/sms/messages.log" > "$RUN_DIR/logs/sms.log" 2>&1 &
    echo $! > "$RUN_DIR/sms.pid"
    nohup fastcgi-mono-server4 /applications=/:"$top/WebService" \
        /socket=tcp:127.0.0.1:"$FASTCGI_PORT" > "$RUN_DIR/logs/fastcgi.log" 2>&1 &
    echo $! > "$RUN_DIR/fastcgi.pid"
    sed -e "s#__PORT__#$PORT#; s#__FASTCGI_PORT__#$FASTCGI_PORT#; s#__ROOT__#$top/WebService#; s#__RUN_DIR__#$RUN_DIR#g" \
        "$top/deploy/nginx.conf" > "$RUN_DIR/nginx.conf"
    nginx -c "$RUN_DIR/nginx.conf"
    for _ in $(seq 60); do
        curl -fs "http://127.0.0.1:$PORT/api/1/Payment/GetPaymentResponse?ReferenceNumber=1" >/dev/null && return 0
        sleep 2
    done
    echo "the web host did not answer; see $RUN_DIR/logs" >&2
    return 1
}

stop_web() {
    [ -f "$RUN_DIR/nginx.pid" ] && nginx -c "$RUN_DIR/nginx.conf" -s stop 2>/dev/null || true
    for service in fastcgi sms; do
        [ -f "$RUN_DIR/$service.pid" ] && kill "$(cat "$RUN_DIR/$service.pid")" 2>/dev/null || true
    done
    rm -f "$RUN_DIR/fastcgi.pid" "$RUN_DIR/sms.pid" "$RUN_DIR/nginx.pid"
}

case "${1:-start}" in
    start)
        install_missing
        dotnet build "$top/WebService/WebService.csproj" -c Release -v q -nologo
        start_database
        start_web
        echo "Back end listening on http://127.0.0.1:$PORT/ (try /api/1/Payment/GetPaymentResponse?ReferenceNumber=1)"
        ;;
    test)
        install_missing
        dotnet build "$top/tests/Tests.csproj" -c Release -v q -nologo
        start_database fresh
        start_web
        trap stop_web EXIT
        dotnet test "$top/tests/Tests.csproj" -c Release --no-build
        ;;
    stop)
        stop_web
        ;;
esac
