#!/usr/bin/env bash
# Starts and stops the servers the app talks to: Azurite (blob storage) and, with --with-server, the BrireZo web API replacement.
# Usage: scripts/services.sh start [--with-server] | start-server | stop
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
RUN=/tmp/transportticketapp-services
mkdir -p "$RUN"

wait_for() { # name, check command; up to 60 s
  for _ in $(seq 120); do eval "$2" >/dev/null 2>&1 && return 0; sleep 0.5; done
  echo "$1 did not come up (log: $RUN/$1.log)" >&2; return 1
}

running() { [ -f "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid")" 2>/dev/null; }

start_azurite() {
  running azurite && return 0
  [ -x "$ROOT/stubs/azurite/node_modules/.bin/azurite-blob" ] || npm ci --prefix "$ROOT/stubs/azurite" --no-audit --no-fund >/dev/null
  mkdir -p "$RUN/azurite-data"
  "$ROOT/stubs/azurite/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 \
    --location "$RUN/azurite-data" --silent --disableTelemetry >"$RUN/azurite.log" 2>&1 &
  echo $! >"$RUN/azurite.pid"
  wait_for azurite "(exec 3<>/dev/tcp/127.0.0.1/10000)"
}

start_server() {
  running server && return 0
  dotnet build "$ROOT/stubs/BrireZoServer/BrireZoServer.csproj" --artifacts-path "$RUN/build" -v q -nologo >"$RUN/server-build.log" 2>&1 \
    || { cat "$RUN/server-build.log" >&2; return 1; }
  dotnet "$RUN/build/bin/BrireZoServer/debug/BrireZoServer.dll" --urls http://127.0.0.1:5080 >"$RUN/server.log" 2>&1 &
  echo $! >"$RUN/server.pid"
  wait_for server "curl -sf http://127.0.0.1:5080/api/mobile/transportticket/ping"
}

stop() {
  for name in server azurite; do
    if running "$name"; then
      kill "$(cat "$RUN/$name.pid")"
      for _ in $(seq 50); do running "$name" || break; sleep 0.2; done
    fi
    rm -f "$RUN/$name.pid"
  done
}

case "${1:-}" in
  start) start_azurite; [ "${2:-}" = "--with-server" ] && start_server; true ;;
  start-server) start_server ;;
  stop) stop ;;
  *) echo "usage: $0 start [--with-server] | start-server | stop" >&2; exit 2 ;;
esac
