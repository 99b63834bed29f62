#!/usr/bin/env bash
# Starts the game: the server stand-in (stubs/GameServer, on 127.0.0.1) in the background, then the Player
# (stubs/Player), which reads typed commands from standard input: tap NAME, type NAME TEXT, show, wait SECONDS, quit.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo > /dev/null || dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >&2
dotnet build stubs/Player/Player.csproj -v q -nologo > /dev/null || dotnet build stubs/Player/Player.csproj -v q -nologo >&2
log="${GAME_SERVER_LOG:-${TMPDIR:-/tmp}/gameserver.log}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > "$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for i in $(seq 1 50); do
    grep -q "socket on" "$log" 2>/dev/null && break
    sleep 0.2
done
dotnet stubs/Player/bin/Debug/net10.0/Player.dll
