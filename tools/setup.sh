# Sourced by test.sh and start.sh: installs the Debian packages and dotnet tools that are
# missing (as root), and puts mgcb-ffmpeg/mgcb-ffprobe (links to Debian's ffmpeg) on PATH
# for the content build.
packages="xvfb xauth xdotool imagemagick libsdl2-2.0-0 libopenal1 libopenal-dev libgl1-mesa-dri fonts-dejavu-core libfreetype-dev libfreeimage-dev ffmpeg python3"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet tool restore
export PATH="$PWD/tools:$PATH"
# no sound card: OpenAL's null device
[ -d /dev/snd ] || export ALSOFT_DRIVERS=null
