#!/usr/bin/env bash
# Builds the solution and runs all tests, installing what a clean machine is missing.
set -euo pipefail
cd "$(dirname "$0")/.."

# aapt makes the Android resource ids (R) from the resources, against the framework's resources.
if ! dpkg -s aapt android-framework-res >/dev/null 2>&1; then
    SUDO=""
    [ "$(id -u)" = 0 ] || SUDO=sudo
    $SUDO apt-get update
    $SUDO apt-get install -y aapt android-framework-res
fi

# Azurite and the replacement BrireZo server, for the tests that run the app against them.
if [ -f scripts/services.sh ]; then
    bash scripts/services.sh start
    trap 'bash scripts/services.sh stop' EXIT
fi

dotnet build TransportTicketApp.sln
dotnet test tests/TransportTicketApp.Tests
