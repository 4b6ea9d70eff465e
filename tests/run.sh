#!/usr/bin/env bash
# The one test command (see README): builds, sets up the project's network namespaces with two stand-in
# devices (stubs/netns.sh), runs every test in the app namespace on the caller's X display, takes them down.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build
stubs/netns.sh up
trap 'stubs/netns.sh down' EXIT
stubs/netns.sh exec dotnet test --no-build
