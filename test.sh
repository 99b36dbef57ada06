#!/bin/sh
# Builds both programs and the tests, then runs the tests under Mono and Xvfb against the directory stand-in.
set -e
cd "$(dirname "$0")"
python3 stubs/directory.py 8600 2>/dev/null &
trap "kill $!" EXIT
dotnet build tests/Tests.csproj
export RADYO_TV_API=http://127.0.0.1:8600/api/ PATH="$PWD/stubs:$PATH"
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll
