#!/usr/bin/env bash
# Runs the example against the SEFAZ stand-in: builds, installs the test certificate, starts the
# stand-in on 127.0.0.1:18765 (the port example/Exemplo/App.config names), runs, stops it.
set -eu
cd "$(dirname "$0")/.."
dotnet build -v q WelmeLia.slnx
bash stubs/certificado.sh
mono stubs/Sefaz/bin/Debug/net48/Sefaz.exe 18765 > /tmp/welmelia-sefaz.log &
sefaz=$!
trap 'kill $sefaz' EXIT
until grep -q listening /tmp/welmelia-sefaz.log; do sleep 0.2; done
mono example/Exemplo/bin/Debug/net48/Exemplo.exe
