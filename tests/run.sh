#!/usr/bin/env bash
# Builds the library, the stand-ins and the tests, then runs all tests under Mono with Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/PlatformBase.Tests.csproj -v q -nologo
out=tests/bin/Debug/net48
set +e
xvfb-run -a mono "$out/xunit.console.exe" "$out/PlatformBase.Tests.dll" -parallel none -noshadow | tee "$out/xunit-summary.txt"
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' "$out/xunit-summary.txt" |
  awk '{ printf "%d passed, %d failed, %d skipped\n", $1 - $2 - $3 - $4, $2 + $3, $4 }'
exit $rc
