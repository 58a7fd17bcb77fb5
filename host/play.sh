#!/usr/bin/env bash
# Starts the stand-in web server and the host example, with the game's requests pointed at the
# server through the http_proxy setting. Commands are read from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-8080}"
dotnet build stubs/Server -v q -nologo >&2
dotnet build host -v q -nologo >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" >&2 & server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll
