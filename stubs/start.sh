#!/usr/bin/env bash
# Starts the stand-ins that the tests and the example need, once on a new machine and again at
# will (run as root): a local PostgreSQL with the plaza database loaded from db/schema.sql, and
# the gateway stand-in (stubs/gateway) on 127.0.0.1:8089.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! ls /etc/postgresql/*/main >/dev/null 2>&1; then
    apt-get update && apt-get install -y postgresql
fi
version=$(ls /etc/postgresql | sort -n | tail -n 1)
pg_ctlcluster "$version" main status >/dev/null || pg_ctlcluster "$version" main start -o "-c listen_addresses=127.0.0.1"
as_postgres() { runuser -u postgres -- psql -qtAc "$1"; }
[ "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname = 'plaza'")" = 1 ] || as_postgres "CREATE ROLE plaza LOGIN PASSWORD 'plaza'"
[ "$(as_postgres "SELECT 1 FROM pg_database WHERE datname = 'plaza'")" = 1 ] || as_postgres "CREATE DATABASE plaza OWNER plaza"
PGPASSWORD=plaza psql -h 127.0.0.1 -U plaza -d plaza -qX -v ON_ERROR_STOP=1 -c "SET client_min_messages = warning" -f db/schema.sql

if ! (exec 3<>/dev/tcp/127.0.0.1/8089) 2>/dev/null; then
    setsid python3 stubs/gateway/gateway.py 8089 >/tmp/gateway.log 2>&1 < /dev/null &
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8089) 2>/dev/null && break; sleep 0.1; done
fi
