#!/usr/bin/env bash
# Installs what a clean machine is missing for the build: aapt makes the Android resource ids (R)
# from the resources, against the framework's resources.
set -euo pipefail
if ! dpkg -s aapt android-framework-res >/dev/null 2>&1; then
    SUDO=""
    [ "$(id -u)" = 0 ] || SUDO=sudo
    $SUDO apt-get update
    $SUDO apt-get install -y aapt android-framework-res
fi
