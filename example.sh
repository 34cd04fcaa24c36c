#!/usr/bin/env bash
# Runs the example as a user would: the controller stand-in (stubs/Controller) in the bv-ctrl
# namespace on the DataAccess port of the example's App.config, the example in bv-client.
# Usage: ./example.sh [CELL]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BelneVel.sln -nologo -v q -clp:ErrorsOnly >/dev/null
port=$(sed -n 's/.*name="DataAccess".* port="\([0-9]*\)".*/\1/p' examples/Example/App.config)
work=$(mktemp -d)
mkfifo "$work/stdin"
scripts/netns.sh up
ip netns exec bv-ctrl mono stubs/Controller/bin/Debug/net48/Controller.exe --id Robot1 --cell Cell1 --port "$port" \
  <"$work/stdin" >"$work/controller.log" 2>&1 &
exec 3>"$work/stdin"
stop() {
  echo stop >&3
  exec 3>&-
  wait
  echo "--- controller stand-in log:"
  cat "$work/controller.log"
  rm -rf "$work"
  scripts/netns.sh down
}
trap stop EXIT
for _ in $(seq 60); do grep -q listening "$work/controller.log" && break; sleep 0.5; done
ip netns exec bv-client mono examples/Example/bin/Debug/net48/Example.exe "$@"
