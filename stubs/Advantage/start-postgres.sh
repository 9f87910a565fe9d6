#!/usr/bin/env bash
# Starts the PostgreSQL server that the Advantage stand-in (stubs/Advantage) hands its SQL to:
# a cluster of its own in $ADS_PG_DIR (default /tmp/ads-pg), on 127.0.0.1 port $ADS_PG_PORT
# (default 54320), user postgres without password. Does nothing when it already answers.
# The stand-in finds it through ADS_PG (an Npgsql connection string) or that same default.
set -euo pipefail
dir=${ADS_PG_DIR:-/tmp/ads-pg}
port=${ADS_PG_PORT:-54320}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
"$bin/pg_isready" -q -h 127.0.0.1 -p "$port" && exit 0
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
mkdir -p "$dir"
[ "$(id -u)" = 0 ] && chown postgres: "$dir" && chmod 700 "$dir"
[ -f "$dir/PG_VERSION" ] || as_pg "$bin/initdb" -D "$dir" -U postgres --auth=trust >/dev/null
as_pg "$bin/pg_ctl" -D "$dir" -l "$dir/server.log" -w \
  -o "-p $port -c listen_addresses=127.0.0.1 -k $dir" start >/dev/null
echo "PostgreSQL for the Advantage stand-in: Host=127.0.0.1;Port=$port;Username=postgres;Database=postgres"
