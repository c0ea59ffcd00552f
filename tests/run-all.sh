#!/usr/bin/env bash
# Builds everything and runs all tests: the net48 tests under Mono (xunit console runner, under Xvfb when there
# is no display) and the CalraLin tests with dotnet test. Ends with one line "N passed, N failed".
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
passed=0; failed=0; rc=0
out=$(mktemp -d)

if [ -z "${DISPLAY:-}" ] && command -v Xvfb >/dev/null; then
  Xvfb :98 -screen 0 1280x1024x24 >/dev/null 2>&1 & xvfb=$!
  export DISPLAY=:98
  sleep 1
fi

if dotnet build tests/App.Tests/App.Tests.csproj -nologo -v q; then
  mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
    tests/App.Tests/bin/Debug/net48/App.Tests.dll -noappdomain -xml "$out/app.xml" || rc=1
  if [ -f "$out/app.xml" ]; then
    p=$(grep -o 'passed="[0-9]*"' "$out/app.xml" | head -1 | tr -dc 0-9); f=$(grep -o 'failed="[0-9]*"' "$out/app.xml" | head -1 | tr -dc 0-9)
    passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  fi
else
  echo "net48 build failed"; rc=1; failed=$((failed + 1))
fi

if dotnet test tests/CalraLin.Tests/CalraLin.Tests.csproj -nologo --logger "trx;LogFileName=calralin.trx" --results-directory "$out"; then :; else rc=1; fi
if [ -f "$out/calralin.trx" ]; then
  p=$(grep -o 'passed="[0-9]*"' "$out/calralin.trx" | head -1 | tr -dc 0-9); f=$(grep -o 'failed="[0-9]*"' "$out/calralin.trx" | head -1 | tr -dc 0-9)
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
else
  failed=$((failed + 1))
fi

[ -n "${xvfb:-}" ] && kill "$xvfb" 2>/dev/null
echo "$passed passed, $failed failed"
[ "$rc" = 0 ] && [ "$failed" = 0 ]
