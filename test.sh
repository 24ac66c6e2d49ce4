#!/usr/bin/env bash
# Builds the whole solution, then runs the xunit tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PRILALIO.sln -c Release -nologo -v q
packages=${NUGET_PACKAGES:-$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')}
mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Release/net48/PRILALIO.Tests.dll -parallel none "$@"
