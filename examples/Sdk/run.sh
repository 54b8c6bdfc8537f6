#!/bin/sh
# Builds, starts the server stand-in in the background on its default ports (the SDK's backend on
# 8443, knowing the example's app secret), runs the SDK's example on a fresh device (its own data
# folder, gone after), stops the server.
cd "$(dirname "$0")/../.." && dotnet build stubs/Server && dotnet build examples/Sdk || exit 1
aLog=$(mktemp)
aData=$(mktemp -d)
SDK_APP_SECRETS=local-app:local-secret dotnet stubs/Server/bin/Debug/net10.0/Server.dll --game-port 8080 --sdk-port 8443 >"$aLog" 2>&1 &
aServer=$!
until grep -q '^server:' "$aLog"; do kill -0 $aServer 2>/dev/null || { cat "$aLog"; exit 1; }; sleep 0.2; done
UNITY_DATA_ROOT="$aData" mono examples/Sdk/bin/Debug/net48/Sdk.exe; aResult=$?
kill $aServer; rm -rf "$aLog" "$aData"; exit $aResult
