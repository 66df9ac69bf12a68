#!/usr/bin/env bash
# Installs what the build needs (Debian packages; run as root), builds the game with its content
# and runs the tests on a virtual screen, with OpenAL's silent output.
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq xvfb xauth libgl1 libgl1-mesa-dri libsdl2-2.0-0 libopenal1 libopenal-dev ffmpeg \
    libfreeimage3 libfreeimage-dev libfreetype-dev fontconfig fonts-dejavu-core >/dev/null
# MGCB's audio importers run ffmpeg and ffprobe under these names.
tools="$PWD/obj/tools"
mkdir -p "$tools"
ln -sf /usr/bin/ffmpeg "$tools/mgcb-ffmpeg"
ln -sf /usr/bin/ffprobe "$tools/mgcb-ffprobe"
# Mesa's software renderer can hang when a game closes its display while two of its drawing
# threads run; one thread does not.
export PATH="$tools:$PATH" ALSOFT_DRIVERS=null LP_NUM_THREADS=1
xvfb-run -a -s "-screen 0 1280x720x24" dotnet test tests
