#!/usr/bin/env bash
# The two network namespaces that discovery runs in, joined by a veth pair, all link-local:
# bv-client (169.254.60.1/24) for tests, the example and every DeviceFinder, bv-ctrl
# (169.254.60.2/24) for the controller stand-in. "up" makes them (idempotent), "down" removes them.
# Needs root.
set -euo pipefail
case "${1:-}" in
  up)
    for ns in bv-client bv-ctrl; do
      ip netns list | grep -qw "$ns" || ip netns add "$ns"
      ip -n "$ns" link set lo up
    done
    if ! ip -n bv-client link show bv-veth-client >/dev/null 2>&1; then
      ip -n bv-ctrl link del bv-veth-ctrl 2>/dev/null || true
      ip link add bv-veth-client netns bv-client type veth peer name bv-veth-ctrl netns bv-ctrl
      ip -n bv-client addr add 169.254.60.1/24 dev bv-veth-client
      ip -n bv-ctrl addr add 169.254.60.2/24 dev bv-veth-ctrl
    fi
    ip -n bv-client link set bv-veth-client up
    ip -n bv-ctrl link set bv-veth-ctrl up
    # Programs see the interfaces only once the kernel reports them up, a moment after "link set up".
    for end in bv-client/bv-veth-client bv-ctrl/bv-veth-ctrl; do
      for _ in $(seq 50); do
        [ "$(ip netns exec "${end%/*}" cat "/sys/class/net/${end#*/}/operstate")" = up ] && break
        sleep 0.2
      done
    done
    ;;
  down)
    for ns in bv-client bv-ctrl; do
      ip netns list | grep -qw "$ns" && ip netns del "$ns"
    done
    true
    ;;
  *)
    echo "usage: $0 up|down" >&2
    exit 2
    ;;
esac
