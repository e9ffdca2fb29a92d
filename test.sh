#!/bin/bash
# Restores, builds the solution and runs the xunit tests under mono inside xvfb-run.
# The last line is "N passed, N failed"; the exit code is non-zero on a build error or a failed test.
cd "$(dirname "$0")"
set -o pipefail
dotnet build CALRIRIX.sln -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
PKGS=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
RUNNER="$PKGS/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$RUNNER" tests/CALRIRIX.Tests/bin/Debug/CALRIRIX.Tests.dll \
  -parallel none -noshadow -xml test-results.xml "$@" | tee test-output.txt
rc=$?
total=$(grep -oE 'Total: [0-9]+' test-output.txt | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: [0-9]+' test-output.txt | awk '{s+=$2} END {print s+0}')
skipped=$(grep -oE 'Skipped: [0-9]+' test-output.txt | awk '{s+=$2} END {print s+0}')
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
