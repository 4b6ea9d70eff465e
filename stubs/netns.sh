#!/usr/bin/env bash
# The project's own network for NetMsgTest (never the machine's own): two network namespaces joined by a veth pair.
#   pdu-app  10.250.0.1/24                    NetMsgTest and the tests
#   pdu-dev  10.250.0.11/24, 10.250.0.12/24   two stand-in PDU devices (stubs/PduStandIn), PDU-A and PDU-B
# stubs/netns.sh up         sets the namespaces up (idempotent) and (re)starts the two stand-in devices
# stubs/netns.sh exec CMD   runs CMD in pdu-app, with the stand-in browser as Mono's default browser
# stubs/netns.sh down       stops the devices and takes the namespaces down
# Needs root, iproute2 and a built solution (dotnet build).
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
run=/tmp/pdu-netns

stop_devices() {
    for pid in "$run"/*.pid; do
        if [ -e "$pid" ]; then kill "$(cat "$pid")" 2> /dev/null || true; rm -f "$pid"; fi
    done
}

start_device() {    # name mac ip
    ip netns exec pdu-dev mono "$stubs/PduStandIn/bin/Debug/net48/PduStandIn.exe" \
        --ip "$3" --port 4600 --name "$1" --mac "$2" --udp > "$run/$1.log" 2>&1 &
    echo $! > "$run/$1.pid"
    for _ in $(seq 100); do grep -q listening "$run/$1.log" && return; sleep 0.1; done
    echo "stand-in $1 did not start:" >&2; cat "$run/$1.log" >&2; exit 1
}

case "${1:-}" in
up)
    mkdir -p "$run"
    for ns in pdu-app pdu-dev; do
        ip netns list | grep -qw "$ns" || ip netns add "$ns"
    done
    ip -n pdu-app link show veth-app > /dev/null 2>&1 ||
        ip link add veth-app netns pdu-app type veth peer name veth-dev netns pdu-dev
    ip -n pdu-app addr replace 10.250.0.1/24 dev veth-app
    ip -n pdu-dev addr replace 10.250.0.11/24 dev veth-dev
    ip -n pdu-dev addr replace 10.250.0.12/24 dev veth-dev
    ip -n pdu-app link set lo up
    ip -n pdu-dev link set lo up
    ip -n pdu-app link set veth-app up
    ip -n pdu-dev link set veth-dev up
    ip -n pdu-app route replace default dev veth-app
    ip -n pdu-dev route replace default dev veth-dev

    # Mono reads HKCR\http\shell\open\command (the default browser) from $MONO_REGISTRY_PATH
    mkdir -p "$run/registry/ClassesRoot/http/shell/open/command"
    echo "<values><value name=\"\" type=\"string\">$stubs/browser.sh %1</value></values>" \
        > "$run/registry/ClassesRoot/http/shell/open/command/values.xml"

    stop_devices
    start_device PDU-A 00.1A.2B.3C.4D.01 10.250.0.11
    start_device PDU-B 00.1A.2B.3C.4D.02 10.250.0.12
    ;;
exec)
    shift
    exec ip netns exec pdu-app env MONO_REGISTRY_PATH="$run/registry" "$@"
    ;;
down)
    stop_devices
    for ns in pdu-app pdu-dev; do ip netns del "$ns" 2> /dev/null || true; done
    ;;
*)
    sed -n '2,9p' "$0"; exit 2
    ;;
esac
