#!/usr/bin/env bash
# ECR device stand-in (see README): starts the register stand-in (EcrStub) on 127.0.0.1, links a
# pty as the serial port COM1 in the working directory to it with socat, and runs the given
# command with LD_PRELOAD set, so that Mono's SerialPort can open that pty, and with stubs/ first
# on PATH for the Explorer stand-in.
# Usage: stubs/with-ecr.sh [EcrStub options, e.g. --serial DRF00000001] -- command [args...]
# ECR_PORT (8000) and ECR_LINK (COM1) change the TCP port and the link's name.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
opts=()
while [ $# -gt 0 ] && [ "$1" != "--" ]; do opts+=("$1"); shift; done
[ $# -gt 0 ] && shift
port=${ECR_PORT:-8000}
link=${ECR_LINK:-COM1}
lib="$here/bin/libptyioctl.so"
mkdir -p "$here/bin"
[ "$lib" -nt "$here/ptyioctl.c" ] || gcc -shared -fPIC -O2 -o "$lib" "$here/ptyioctl.c" -ldl

pids=()
cleanup() { exec 3<&- 2>/dev/null || true; kill "${pids[@]}" 2>/dev/null || true; rm -f "$link"; }
trap cleanup EXIT
mono "$here/EcrStub/bin/Debug/net48/EcrStub.exe" --port "$port" ${opts[@]+"${opts[@]}"} &
pids+=($!)
socat "pty,link=$link,raw,echo=0" "tcp:127.0.0.1:$port,retry=100,interval=0.1" &
pids+=($!)
for _ in $(seq 100); do [ -e "$link" ] && (exec 4<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
# Holding the pty open keeps socat's link alive while the program opens and closes the port.
exec 3<"$link"
PATH="$here:$PATH" LD_PRELOAD="$lib${LD_PRELOAD:+:$LD_PRELOAD}" "$@"
