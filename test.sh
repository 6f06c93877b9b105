#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual display, on a
# fresh HOME so that each run gets a new database.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
paquetes=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export HOME="$(mktemp -d)" LANG=es_ES.UTF-8 MONO_IOMAP=all FONTCONFIG_FILE="$PWD/src/bin/Debug/net48/fonts.conf"
mkdir -p "$HOME/Desktop"
# The runner beside Tests.dll, so that Application.StartupPath holds FIRMWARES as the program's does.
cp "${paquetes%/}/xunit.runner.console/2.9.3/tools/net48/"* tests/bin/Debug/net48/
xvfb-run -a env LD_PRELOAD="$PWD/src/bin/Debug/net48/libptyioctl.so" mono tests/bin/Debug/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll -noshadow "$@"
