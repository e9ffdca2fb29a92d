#!/bin/bash
# Starts the program under mono: "bash start.sh" the MarketServer stand-in and the launcher (part 010);
# "bash start.sh alerts" the alerts program (part 001); "bash start.sh editposition" part 006.
# Builds first when a program is missing or older than its sources.
cd "$(dirname "$0")"
export MONO_IOMAP=all

# build_if_needed <output file> <project>
build_if_needed() {
  local out="$1" proj="$2"
  if [ ! -f "$out" ] || [ -n "$(find . -path ./tests -prune -o \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' -o -name '*.xml' \) -newer "$out" -print -quit)" ]; then
    dotnet build "$proj" -nologo -v q -clp:ErrorsOnly || exit 1
  fi
}

case "${1:-launcher}" in
  launcher)
    LAUNCHER=010_CALRIRIXMainUI/bin/Debug/CALRIRIX.MainUI.exe
    build_if_needed "$LAUNCHER" 010_CALRIRIXMainUI/CALRIRIX.MainUI.csproj

    # --- MarketServer stand-in: started here, before the launcher (added with stubs/MarketServer) ---
    # --- end MarketServer ---

    exec mono "$LAUNCHER"
    ;;
  alerts)
    echo "alerts: not built yet (part 001 has not joined the build)"
    exit 1
    ;;
  editposition)
    echo "editposition: not built yet (part 006 has not joined the build)"
    exit 1
    ;;
  *)
    echo "usage: bash start.sh [alerts|editposition]"
    exit 2
    ;;
esac
