#!/usr/bin/env bash
# Starts the game server stand-in on loopback, waits until it answers, then starts the game
# pointed at it. Commands are typed on standard input (see README.md).
set -e
cd "$(dirname "$0")"
port=${PORT:-5080}
dotnet build src/Game.csproj -v q -nologo >&2
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >&2
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --urls "http://127.0.0.1:$port" --seed "${SEED:-1}" --idle-timeout "${IDLE_TIMEOUT:-300}" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until curl -s "http://127.0.0.1:$port/api/guest/loadBasicData" >/dev/null; do sleep 0.2; done
dotnet src/bin/Debug/net10.0/Game.dll --server "http://127.0.0.1:$port" --prefs "${PREFS:-prefs}"
