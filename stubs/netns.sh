#!/usr/bin/env bash
# The project's own network, so that a scan never leaves this machine: two network namespaces,
# abcc-module and abcc-app, joined by a veth pair (10.250.0.2/24 and 10.250.0.1/24). Needs root.
#   stubs/netns.sh [ADI-LIST.json [stand-in options]]  sets it up, starts the module stand-in in
#                   abcc-module and the program in abcc-app, where the veth is its only adapter
#   stubs/netns.sh up | down                           only sets it up, or takes it down
set -euo pipefail
cd "$(dirname "$0")/.."

up() {
    ip netns add abcc-app
    ip netns add abcc-module
    ip link add abcc-app0 netns abcc-app type veth peer name abcc-mod0 netns abcc-module
    ip -n abcc-app addr add 10.250.0.1/24 broadcast + dev abcc-app0
    ip -n abcc-module addr add 10.250.0.2/24 broadcast + dev abcc-mod0
    for ns in abcc-app abcc-module; do
        ip -n $ns link set lo up
    done
    ip -n abcc-app link set abcc-app0 up
    ip -n abcc-module link set abcc-mod0 up
}

down() {
    ip netns del abcc-app 2>/dev/null || true
    ip netns del abcc-module 2>/dev/null || true
}

case "${1:-}" in
    up) down; up ;;
    down) down ;;
    *)
        down; up
        trap 'kill $module 2>/dev/null; down' EXIT
        ip netns exec abcc-module mono stubs/ModuleStandIn/bin/Debug/net48/ModuleStandIn.exe "${1:-stubs/ModuleStandIn/adis.json}" "${@:2}" &
        module=$!
        ip netns exec abcc-app mono ABCC40_GSD/bin/Debug/net48/ABCC40_GSD.exe
        ;;
esac
