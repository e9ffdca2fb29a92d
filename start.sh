#!/bin/bash
# Starts the MarketServer stand-in (for the broker's servers) in the background on the ports of
# 010_CALRIRIXMainUI/Servers.xml, then the program; stops the server when the program exits.
cd "$(dirname "$0")"
SERVER=stubs/MarketServer/bin/Debug/MarketServer.exe
[ -f "$SERVER" ] || dotnet build CALRIRIX.sln -nologo -v q -clp:ErrorsOnly || exit 1

SETTINGS=010_CALRIRIXMainUI/Servers.xml
port_of() { sed -n "s/.*name=\"$1\"[^>]*port=\"\([0-9]*\)\".*/\1/p" "$SETTINGS" | head -1; }
FIX_PORT=$(port_of fix)
HTTP_PORT=$(port_of http)

# stdin from a fifo kept open, so that the server keeps reading commands ("drop", "quit")
FIFO=$(mktemp -u) && mkfifo "$FIFO"
mono "$SERVER" --port fix="$FIX_PORT" --port http="$HTTP_PORT" < "$FIFO" > marketserver.log 2>&1 &
SERVER_PID=$!
exec 3> "$FIFO"
rm -f "$FIFO"
stop_server() { echo quit >&3 2>/dev/null; exec 3>&-; sleep 1; kill "$SERVER_PID" 2>/dev/null; wait "$SERVER_PID" 2>/dev/null; }
trap stop_server EXIT
for _ in $(seq 50); do grep -q '^READY' marketserver.log 2>/dev/null && break; sleep 0.2; done
grep '^LISTENING' marketserver.log

export MONO_IOMAP=all
# Placeholder until the launcher joins the build (the launcher's start.sh replaces this part).
LAUNCHER=010_CALRIRIXMainUI/bin/Debug/CALRIRIX.MainUI.exe
if [ -f "$LAUNCHER" ]; then
  mono "$LAUNCHER" "$@"
else
  echo "launcher not built yet; MarketServer running, press Enter to stop"
  read -r
fi
