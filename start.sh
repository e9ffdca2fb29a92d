#!/bin/bash
# Starts the program under mono: "bash start.sh" the MarketServer stand-in and the launcher (part 010);
# "bash start.sh alerts" the MarketServer and the alerts program (part 001); "bash start.sh editposition" part 006.
# Builds first when a program is missing or older than its sources.
cd "$(dirname "$0")"
export MONO_IOMAP=all

# build_if_needed <output file> <project>
build_if_needed() {
  local out="$1" proj="$2"
  if [ ! -f "$out" ] || [ -n "$(find . \( -path ./tests -o -name obj -o -name bin -o -name test-results.xml \) -prune -o \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' -o -name '*.xml' \) -newer "$out" -print -quit)" ]; then
    dotnet build "$proj" -nologo -v q -clp:ErrorsOnly || exit 1
    # an up-to-date build leaves the output as it was: mark it as checked against the sources now
    touch "$out"
  fi
}

# Starts the MarketServer stand-in (for the broker's servers) in the background on the ports of
# CALRIRIX.MainUI/Servers.xml; it is stopped when this script exits.
start_server() {
  local server=stubs/MarketServer/bin/Debug/MarketServer.exe settings=CALRIRIX.MainUI/Servers.xml
  build_if_needed "$server" stubs/MarketServer/MarketServer.csproj
  port_of() { sed -n "s/.*name=\"$1\"[^>]*port=\"\([0-9]*\)\".*/\1/p" "$settings" | head -1; }
  # stdin from a fifo kept open, so that the server keeps reading commands ("drop", "quit")
  local fifo
  fifo=$(mktemp -u) && mkfifo "$fifo"
  mono "$server" --port fix="$(port_of fix)" --port http="$(port_of http)" < "$fifo" > marketserver.log 2>&1 &
  SERVER_PID=$!
  exec 3> "$fifo"
  rm -f "$fifo"
  trap stop_server EXIT
  for _ in $(seq 50); do grep -q '^READY' marketserver.log 2>/dev/null && break; sleep 0.2; done
  grep '^LISTENING' marketserver.log
}
stop_server() { echo quit >&3 2>/dev/null; exec 3>&-; sleep 1; kill "$SERVER_PID" 2>/dev/null; wait "$SERVER_PID" 2>/dev/null; }

case "${1:-launcher}" in
  launcher)
    LAUNCHER=CALRIRIX.MainUI/bin/Debug/CALRIRIX.MainUI.exe
    build_if_needed "$LAUNCHER" CALRIRIX.MainUI/CALRIRIX.MainUI.csproj
    start_server
    mono "$LAUNCHER"
    ;;
  alerts)
    ALERTS=CALRIRIX.AlertsUI/bin/Debug/CALRIRIX.AlertsUI.exe
    build_if_needed "$ALERTS" CALRIRIX.AlertsUI/CALRIRIX.AlertsUI.csproj
    start_server
    # like the launcher, the program keeps its Config folder beside itself
    (cd "$(dirname "$ALERTS")" && mono "$(basename "$ALERTS")")
    ;;
  editposition)
    EDITPOSITION=CALRIRIX.EditPosition/bin/Debug/CALRIRIX.EditPosition.exe
    build_if_needed "$EDITPOSITION" CALRIRIX.EditPosition/CALRIRIX.EditPosition.csproj
    start_server
    (cd "$(dirname "$EDITPOSITION")" && mono "$(basename "$EDITPOSITION")")
    ;;
  *)
    echo "usage: bash start.sh [alerts|editposition]"
    exit 2
    ;;
esac
