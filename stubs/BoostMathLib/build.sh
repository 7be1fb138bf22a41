#!/usr/bin/env bash
# Builds the BoostMathLib stand-in (native PCHIP on Debian's Boost, package libboost-dev) and installs
# it where .NET's P/Invoke of "BoostMathLib.dll" finds it on Linux: as libBoostMathLib.dll.so in the
# given folder (default /usr/local/lib, then registered with ldconfig).
set -euo pipefail
cd "$(dirname "$0")"
dest="${1:-/usr/local/lib}"
mkdir -p "$dest"
g++ -std=c++17 -O2 -shared -fPIC -o "$dest/libBoostMathLib.dll.so" BoostMathLib.cpp
if [ "$dest" = /usr/local/lib ]; then ldconfig; fi
