#!/bin/sh
# Builds, starts the server stand-in in the background on its default ports (the ones
# 002_ST/Resources/STAssets/ST_Settings.json names), runs the player (frame count: $1) with the
# server's log of the requests it answers shown as they come, stops the server.
cd "$(dirname "$0")/../.." && dotnet build stubs/Server && dotnet build examples/Player || exit 1
aLog=$(mktemp)
SDK_APP_SECRETS=local-app:local-secret dotnet stubs/Server/bin/Debug/net10.0/Server.dll --game-port 8080 --sdk-port 8443 >"$aLog" 2>&1 &
aServer=$!
until grep -q '^server:' "$aLog"; do kill -0 $aServer 2>/dev/null || { cat "$aLog"; exit 1; }; sleep 0.2; done
tail -n +1 -f "$aLog" &
aTail=$!
mono examples/Player/bin/Debug/net48/Player.exe "$@"; aResult=$?
kill $aServer; sleep 0.2; kill $aTail; rm -f "$aLog"; exit $aResult
