#!/usr/bin/env bash
# Starts the stand-in servers (hot update, account API, game sockets) on 127.0.0.1, then the program
# (the example host) against them. Usage: example/start.sh [--seconds N]; PORT sets the first port (8090).
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-8090}"
dotnet build Velnetra.slnx -v q -nologo >/dev/null
work="$(mktemp -d)"
bash stubs/Server/make-served.sh "$work/served" >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --http "$port" --serve "$work/served" \
  --game $((port + 1)) --game $((port + 2)) --game $((port + 3)) &
srv=$!
trap 'kill $srv 2>/dev/null; rm -rf "$work"' EXIT
sleep 2
dotnet example/bin/Debug/net10.0/Example.dll --data "$work/data" --update-host "127.0.0.1:$port" "$@"
