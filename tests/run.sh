#!/usr/bin/env bash
# Builds everything, installs the test certificate and runs the tests under Mono. The tests start
# the SEFAZ stand-in.
set -eu
cd "$(dirname "$0")/.."
dotnet build -v q WelmeLia.slnx
bash stubs/certificado.sh
out=tests/WelmeLia.Tests/bin/Debug/net48
mono "$out/xunit.console.exe" "$out/WelmeLia.Tests.dll" -noshadow -noappdomain
