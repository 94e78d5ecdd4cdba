#!/bin/bash
# Builds the game if needed and starts it from its output folder (it reads Content/ from
# there): in a window on $DISPLAY, or under Xvfb when no DISPLAY is set.
set -e
cd "$(dirname "$0")"
. tools/setup.sh
dotnet build TombRaider.csproj
cd bin/Debug/net10.0
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1024x768x24" dotnet TombRaider.dll
fi
exec dotnet TombRaider.dll
