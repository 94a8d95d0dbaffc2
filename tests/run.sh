#!/usr/bin/env bash
# Builds everything, then runs the tests under Xvfb inside the project's own network
# (stubs/netns.sh), where the program's only Ethernet adapter is the veth to the module
# stand-in's namespace. Needs root, for the network namespaces.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build ABCC40GSD.slnx
bash stubs/netns.sh up
trap 'bash stubs/netns.sh down' EXIT
ip netns exec abcc-app xvfb-run -a dotnet test tests/Tests.csproj --no-build "$@"
