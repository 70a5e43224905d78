#!/bin/sh
# Starts the game as a player would: builds it, starts the patch host (Python's http.server on 127.0.0.1,
# serving src/PatchTree) and the game server stand-in (stubs/GameServer on 127.0.0.1:9100, answering from its
# reply file), then the Player, which takes the user's commands (screen, click, type, wait, quit: see
# stubs/Player/Program.cs). The two servers end when the Player quits.
# Settings: PATCH_PORT (default 8100), PLAYER_DATA (the game's data folder), REPLIES (the reply file or folder);
# further arguments go to the Player, e.g. ./start.sh --input commands.txt
set -e
cd "$(dirname "$0")"
PATCH_PORT="${PATCH_PORT:-8100}"
PLAYER_DATA="${PLAYER_DATA:-${TMPDIR:-/tmp}/player-data}"
REPLIES="${REPLIES:-stubs/GameServer/replies}"

# The build's messages go to the error stream: the standard output is the Player's screen.
dotnet build stubs/Player/Player.csproj -nologo -v q -clp:ErrorsOnly >&2
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q -clp:ErrorsOnly >&2

python3 -m http.server --bind 127.0.0.1 "$PATCH_PORT" --directory src/PatchTree >/dev/null 2>&1 &
PATCH_PID=$!
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$REPLIES" >&2 &
SERVER_PID=$!
trap 'kill $PATCH_PID $SERVER_PID 2>/dev/null || true' EXIT
trap 'exit 130' INT TERM

# The Player fetches the version file at once, so the patch host must be listening first.
python3 -c "import socket, time
for _ in range(100):
    try: socket.create_connection(('127.0.0.1', $PATCH_PORT), 1).close(); break
    except OSError: time.sleep(0.1)"

status=0
dotnet stubs/Player/bin/Debug/net10.0/Player.dll --patch "http://127.0.0.1:$PATCH_PORT/" --data "$PLAYER_DATA" "$@" || status=$?
exit $status
