#!/bin/bash
# Installs what is missing, builds the game and its content, and runs the tests under Xvfb.
set -e
cd "$(dirname "$0")"
. tools/setup.sh
export ALSOFT_DRIVERS=null
dotnet build TombRaider.csproj
xvfb-run -a -s "-screen 0 1024x768x24" dotnet test tests/TombRaider.Tests
