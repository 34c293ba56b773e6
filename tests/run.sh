#!/usr/bin/env bash
# Builds everything, starts the stand-in tracking server (fresh state) unless one runs, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build SmartTracker.sln
if ! (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null; then
  state=$(mktemp -d)
  dotnet run --no-build --project stubs/TrackerServer -- --state "$state" > "$state/server.log" 2>&1 &
  server=$!
  trap 'kill $server 2>/dev/null || true' EXIT
  for _ in $(seq 60); do [ "$(grep -c 'Now listening' "$state/server.log" || true)" -ge 2 ] && break; sleep 1; done
fi
dotnet test SmartTracker.sln --no-build
