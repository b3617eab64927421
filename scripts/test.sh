#!/usr/bin/env bash
# Builds the solution and runs all tests, installing what a clean machine is missing.
set -euo pipefail
cd "$(dirname "$0")/.."

bash scripts/setup.sh

# Azurite and the replacement BrireZo server, for the tests that run the app against them.
if [ -f scripts/services.sh ]; then
    bash scripts/services.sh start
    trap 'bash scripts/services.sh stop' EXIT
fi

dotnet build TransportTicketApp.sln
dotnet test tests/TransportTicketApp.Tests
