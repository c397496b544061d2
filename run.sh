#!/usr/bin/env bash
# Builds, starts, stops and tests NgAspCrm on Debian with Mono's xsp4 and MariaDB standing in for
# IIS and SQL Server. Usage: ./run.sh build | start | stop | test   (see README.md)
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
STATE=$ROOT/.state
SITE=$ROOT/NgAspCrm.Web
PORT=8123
DB_PORT=3318   # the port of DefaultConnection in NgAspCrm.Web/Web.config
CECIL=/usr/lib/mono/gac/Mono.Cecil/0.11.0.0__0738eb9f132ed756

install_packages() {
  local missing=()
  command -v mono >/dev/null && command -v mcs >/dev/null || missing+=(mono-complete)
  command -v xsp4 >/dev/null || missing+=(mono-xsp4)
  command -v mariadbd >/dev/null || missing+=(mariadb-server)
  [ -d "$CECIL" ] || missing+=(libmono-cecil-private-cil)
  command -v npm >/dev/null || missing+=(npm)
  if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
  fi
}

build() {
  install_packages
  dotnet build NgAspCrm.sln -nologo -v q
  # Client libraries from npm, copied where BundleConfig and Home/Index look for them.
  (cd "$SITE" && npm ci --no-audit --no-fund --loglevel=error)
  mkdir -p "$SITE/Content" "$SITE/Scripts/lib"
  cp "$SITE"/node_modules/bootstrap/dist/css/bootstrap{,-theme}.min.css "$SITE/Content/"
  cp "$SITE"/node_modules/angular/angular.min.js "$SITE"/node_modules/angular-route/angular-route.min.js "$SITE/Scripts/lib/"
  # xsp4 4.2 names TLS types Mono 6 dropped: a stand-in assembly and a retargeted copy of xsp4.
  mkdir -p "$STATE/xsp4"
  mcs -nologo -target:library -out:"$STATE/xsp4/XspTls.dll" stubs/xsp4/XspTls.cs
  mcs -nologo -r:"$CECIL/Mono.Cecil.dll" -out:"$STATE/xsp4/retarget.exe" stubs/xsp4/Retarget.cs
  MONO_PATH=$CECIL mono "$STATE/xsp4/retarget.exe" /usr/lib/mono/4.5/xsp4.exe "$STATE/xsp4/xsp4.exe"
}

# db_start DIR: MariaDB with its data in DIR, on 127.0.0.1:$DB_PORT, with the site's user.
db_start() {
  local dir=$1
  mkdir -p "$dir"
  cat > "$dir.cnf" <<CNF
[mysqld]
datadir=$dir
socket=$dir.sock
pid-file=$dir.pid
log-error=$dir.log
port=$DB_PORT
bind-address=127.0.0.1
skip-name-resolve
user=root
lower_case_table_names=1
character-set-server=utf8mb4
collation-server=utf8mb4_general_ci
CNF
  if [ ! -d "$dir/mysql" ]; then
    mariadb-install-db --defaults-file="$dir.cnf" >"$dir.install.log" 2>&1
  fi
  mariadbd --defaults-file="$dir.cnf" >/dev/null 2>&1 &
  for _ in $(seq 60); do
    mariadb --defaults-file="$dir.cnf" -S "$dir.sock" -u root -e "SELECT 1" >/dev/null 2>&1 && break
    sleep 0.5
  done
  mariadb --defaults-file="$dir.cnf" -S "$dir.sock" -u root -e "CREATE USER IF NOT EXISTS 'ngaspcrm'@'127.0.0.1' IDENTIFIED BY 'ngaspcrm'; GRANT ALL ON ngaspcrm.* TO 'ngaspcrm'@'127.0.0.1';"
}

stop() {
  for pidfile in "$STATE"/xsp4.pid "$STATE"/*.pid; do
    [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
    rm -f "$pidfile"
  done
  while pgrep -f "mariadbd --defaults-file=$STATE/" >/dev/null; do sleep 0.3; done
}

site_start() {
  (cd "$SITE" && exec env MONO_PATH="$STATE/xsp4" mono "$STATE/xsp4/xsp4.exe" --address 127.0.0.1 --port $PORT --root . --nonstop) &
  echo $! > "$STATE/xsp4.pid"
}

case "${1:-}" in
  build)
    build ;;
  start)
    build
    stop
    db_start "$STATE/db"
    trap stop EXIT
    echo "NgAspCrm: http://127.0.0.1:$PORT/ (Ctrl+C or ./run.sh stop ends it)"
    site_start
    wait "$(cat "$STATE/xsp4.pid")" ;;
  stop)
    stop ;;
  test)
    build
    stop
    # The tests get an empty database of their own, so the first request migrates and seeds it.
    rm -rf "$STATE/testdb"
    db_start "$STATE/testdb"
    trap stop EXIT
    site_start >"$STATE/xsp4-test.log" 2>&1
    for _ in $(seq 60); do curl -s -o /dev/null "http://127.0.0.1:$PORT/login" && break; sleep 1; done
    dotnet test tests/NgAspCrm.Tests.csproj --no-build -nologo ;;
  *)
    echo "usage: $0 build | start | stop | test" >&2
    exit 2 ;;
esac
