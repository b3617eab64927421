#!/usr/bin/env bash
# Starts the program: Azurite, the replacement BrireZo server and the device with the app.
echo "Not yet: the program cannot be started yet (the device stand-in and the app are still being brought in)."
exit 1
