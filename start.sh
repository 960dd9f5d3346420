#!/usr/bin/env bash
# Builds FileDownloader, makes an update package, starts the stand-ins from stubs/ on 127.0.0.1
# and runs the program against them (under Xvfb when there is no display). The stand-ins stop
# when the program ends. Options go to the size service (--wrong-size).
set -euo pipefail
cd "$(dirname "$0")"
here=$PWD
dir=${STUBS_DIR:-/tmp/filedownloader-stubs}
export STUBS_DIR=$dir

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v nginx >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth nginx python3 >/dev/null
fi

dotnet build -v q -nologo src/FileDownloader.csproj
dotnet build -v q -nologo stubs/sysglobl/sysglobl.csproj
bin=src/bin/Debug/net48
cp stubs/sysglobl/bin/Debug/net48/sysglobl.dll stubs/local.config "$bin/"

# The package at the path of FileToDownload.Url: a folder and several files, 4 MB in all.
package="$dir/www/base/maps/HIGH12_P169_EU_2018_2019.zip"
mkdir -p "$(dirname "$package")" "$dir/logs"
[ -f "$package" ] || python3 - "$package" <<'PY'
import os, sys, zipfile
with zipfile.ZipFile(sys.argv[1], "w") as package:
    package.writestr("maps/", "")
    for i in range(4):
        package.writestr("maps/part%d.bin" % i, os.urandom(1024 * 1024))
    package.writestr("readme.txt", "Update package made by start.sh\n")
PY

stubs/file-server.sh stop 2>/dev/null || true
stubs/file-server.sh start
python3 stubs/size_service.py --root "$dir/www" "$@" > "$dir/logs/size.log" 2>&1 &
sizes=$!
python3 stubs/translation_service.py > "$dir/logs/translations.log" 2>&1 &
translations=$!
trap 'kill $sizes $translations 2>/dev/null; "$here/stubs/file-server.sh" stop 2>/dev/null || true' EXIT

export http_proxy=http://127.0.0.1:8301 MONO_IOMAP=all
cd "$bin"
if [ -n "${DISPLAY:-}" ]; then mono FileDownloader.exe; else xvfb-run -a mono FileDownloader.exe; fi
