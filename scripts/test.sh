#!/usr/bin/env bash
# Builds the program, the SQL Server stand-in and the tests, starts the stand-in on the tests' port
# with a fresh data folder and sql/schema.sql loaded, runs the tests under Mono, then stops it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -nologo -v q -clp:ErrorsOnly -c Release stubs/SqlServer
dotnet build -nologo -v q -clp:ErrorsOnly tests
data=$(mktemp -d)
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14331 "$data" MES=sql/schema.sql > "$data/stand-in.log" 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null; rm -rf "$data"' EXIT
for i in $(seq 150); do grep -q listening "$data/stand-in.log" && break; sleep 0.2; done
grep -q listening "$data/stand-in.log" || { cat "$data/stand-in.log"; exit 1; }
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
# The tests run in the runner's own app domain (Mono can hang unloading a second one), so a copy
# of the runner takes the tests' settings as its own.
cp -r "$packages/xunit.runner.console/2.9.3/tools/net48" "$data/runner"
cp tests/bin/Debug/net48/DataLinkMesWork.Tests.dll.config "$data/runner/xunit.console.exe.config"
status=0
mono "$data/runner/xunit.console.exe" tests/bin/Debug/net48/DataLinkMesWork.Tests.dll -parallel none -appdomains denied | tee "$data/out" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$data/out" |
  { read -r total errors failed skipped; echo "$((total - errors - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; }
exit $status
