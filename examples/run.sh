#!/usr/bin/env bash
# Makes a pty pair, starts the machine stand-in on one end and runs the example on the other.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/MachineStandIn -o /tmp/valbenia/machine -v q -nologo
dotnet build examples/ValbeNiaExample -o /tmp/valbenia/example -v q -nologo
rm -f /tmp/machine /tmp/api
socat pty,raw,echo=0,link=/tmp/machine pty,raw,echo=0,link=/tmp/api &
socat_pid=$!
machine_pid=
trap 'kill $machine_pid $socat_pid 2>/dev/null || true' EXIT
while [ ! -e /tmp/machine ] || [ ! -e /tmp/api ]; do sleep 0.1; done
dotnet /tmp/valbenia/machine/MachineStandIn.dll /tmp/machine &
machine_pid=$!
sleep 2
dotnet /tmp/valbenia/example/ValbeNiaExample.dll /tmp/api
