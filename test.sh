#!/usr/bin/env bash
# Builds every part in the solution and runs all tests under Mono (see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PbxMaintenance.sln -nologo -v q
# The runner runs from out/Bin, so that Application.StartupPath is the program's folder, as in a real run.
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net472"
cp "$runner"/xunit.console.exe "$runner"/xunit.console.exe.config "$runner"/xunit.runner.*.dll out/Bin/
# The registry (a folder under Mono) starts empty for each run.
rm -rf out/registry && mkdir -p out/registry
export MONO_REGISTRY_PATH="$PWD/out/registry"
# So does the home folder, where the programs' settings and Mono's file dialog keep the last folders. It has a
# Desktop: the dialog starts there when its last folder is gone, and refuses every file name if it is missing.
rm -rf out/home && mkdir -p out/home/Desktop
export HOME="$PWD/out/home"
cd out/Bin
timeout 900 env MONO_IOMAP=all LANG=en_US.UTF-8 LC_ALL=en_US.UTF-8 xvfb-run -a mono xunit.console.exe Tests.dll -noshadow -parallel none "$@"
