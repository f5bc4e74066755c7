#!/bin/sh
# Puts the sllauncher stand-in where the installer's custom action finds it under Mono. Mono gives
# ProgramFiles as "", so the action starts "\Microsoft Silverlight\sllauncher.exe": Mono looks that
# literal name up in the working directory and on PATH, and runs what it found with "\" turned into "/".
# Found in a PATH folder D, that is "D/Microsoft Silverlight/sllauncher.exe". D is the host's build
# output: add it to PATH when running the installer.
set -e
dir="$(cd "$(dirname "$0")" && pwd)/bin/Debug/net10.0"
test -x "$dir/sllauncher" || { echo "build stubs/sllauncher first" >&2; exit 1; }
mkdir -p "$dir/Microsoft Silverlight"
ln -sf ../sllauncher "$dir/Microsoft Silverlight/sllauncher.exe"
ln -sf sllauncher "$dir/\\Microsoft Silverlight\\sllauncher.exe"
echo "$dir"
