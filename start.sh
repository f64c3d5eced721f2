#!/usr/bin/env bash
# Starts the stub API server and the app on the Android stand-in, pointed at that server.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-5080}
dotnet build GalnoNor.sln -v q -nologo
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet stubs/Android/Launcher/bin/Debug/net10.0/Launcher.dll ServerAddress=127.0.0.1:"$port"
