#!/usr/bin/env bash
# Builds every part in the solution and runs all tests under Mono (see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PbxMaintenance.sln -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
cd out/Bin
MONO_IOMAP=all LANG=en_US.UTF-8 LC_ALL=en_US.UTF-8 xvfb-run -a mono "$runner" Tests.dll -noshadow -parallel none "$@"
