#!/usr/bin/env bash
# Builds every part and runs the tests: bash build.sh
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
command -v gcc >/dev/null || need+=(gcc)
[ -e /usr/include/X11/Xlib.h ] || need+=(libx11-dev)
command -v tesseract >/dev/null || need+=(tesseract-ocr)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}"
fi
dotnet build WindowEyesAddons.slnx -nologo -v q
export MONO_IOMAP=all temp="${temp:-/tmp}"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow
