#!/bin/sh
# Builds and starts the program on the current display with the sample unit and service
# (copied once into the git-ignored work/ folder; delete it to start over).
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
mkdir -p work
[ -d work/unit ] || cp -r stubs/sample/unit work/unit
[ -d work/service ] || cp -r stubs/sample/service work/service
export PWG_DEVICE="$PWD/work/unit" PWG_SERVICE="$PWD/work/service" MONO_IOMAP=all
exec mono src/bin/Debug/net48/LordeFen.exe
