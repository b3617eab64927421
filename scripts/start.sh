#!/usr/bin/env bash
# Starts the program: Azurite, the replacement BrireZo server and the device with the app, which
# reads commands from the terminal (or a file piped in) and prints the screen after each.
# An optional argument is an opening link, e.g. "transportticketapp://login?LoginCode=DRIVER1".
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
dotnet build stubs/AndroidDevice/AndroidDevice.csproj -v q -nologo >/dev/null
bash scripts/services.sh start --with-server
trap 'bash scripts/services.sh stop' EXIT
export BRIREZO_API="${BRIREZO_API:-http://127.0.0.1:5080/}"
dotnet stubs/AndroidDevice/bin/Debug/net10.0/AndroidDevice.dll "$@"
