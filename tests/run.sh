#!/usr/bin/env bash
# Builds everything, installs the test certificate and runs the tests under Mono in a virtual X
# display (web-service calls go through Clipboard.Clear()). The tests start the SEFAZ stand-in.
set -eu
cd "$(dirname "$0")/.."
dotnet build -v q WelmeLia.slnx
bash stubs/certificado.sh
out=tests/WelmeLia.Tests/bin/Debug/net48
xvfb-run -a mono "$out/xunit.console.exe" "$out/WelmeLia.Tests.dll" -noshadow -noappdomain
