#!/usr/bin/env bash
# Builds the solution and runs every xunit test under mono, inside the bv-client network namespace.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BelneVel.sln -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
scripts/netns.sh up
trap 'scripts/netns.sh down' EXIT
log=$(mktemp)
status=0
ip netns exec bv-client mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/BelneVel.Tests/bin/Debug/net48/BelneVel.Tests.dll -noshadow "$@" | tee "$log" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' "$log" |
  while read -r total errors failed; do echo "tests: $((total - errors - failed)) passed, $((errors + failed)) failed"; done
rm -f "$log"
exit "$status"
