#!/usr/bin/env bash
# Installs PostgreSQL (Debian's package) if missing and starts a private cluster on 127.0.0.1.
# Port: $CHECKUP_PG_PORT (default 5433). User and password: checkup / checkup.
# Loads the hospital stand-in (stubs/hospital-db) into the database "hospital" when that script exists.
set -euo pipefail
here=$(cd "$(dirname "$0")/.." && pwd)
port=${CHECKUP_PG_PORT:-5433}
data=${CHECKUP_PG_DATA:-/tmp/checkup-pg}
if ! ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq && apt-get install -y -qq postgresql >/dev/null
fi
bin=$(dirname "$(ls -d /usr/lib/postgresql/*/bin/pg_ctl | sort -V | tail -1)")
run() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
if [ ! -s "$data/PG_VERSION" ]; then
  mkdir -p "$data"; [ "$(id -u)" = 0 ] && chown postgres "$data"
  echo checkup > /tmp/checkup-pg-pw; chmod 644 /tmp/checkup-pg-pw
  run "$bin/initdb" -D "$data" -U checkup --pwfile=/tmp/checkup-pg-pw -A md5 -E UTF8 --locale=C.UTF-8 >/dev/null
fi
if ! run "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
  run "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w -o "-h 127.0.0.1 -p $port -k /tmp" start >/dev/null
fi
export PGPASSWORD=checkup
if [ -f "$here/stubs/hospital-db/hospital.sql" ]; then
  psql -h 127.0.0.1 -p "$port" -U checkup -d postgres -qc "DROP DATABASE IF EXISTS hospital WITH (FORCE)" -c "CREATE DATABASE hospital" >/dev/null
  psql -h 127.0.0.1 -p "$port" -U checkup -d hospital -q -v ON_ERROR_STOP=1 -f "$here/stubs/hospital-db/hospital.sql" >/dev/null
fi
echo "PostgreSQL on 127.0.0.1:$port (user checkup)"
