#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb; prints "N passed, N failed, N skipped".
set -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$(mktemp -d)"
# Serial counters are reached over a socat pseudo-terminal pair; the shim lets Mono's SerialPort open it.
shimdir="$(mktemp -d)"
trap 'rm -rf "$shimdir" "$MONO_REGISTRY_PATH"' EXIT
gcc -shared -fPIC -O2 -o "$shimdir/libptyshim.so" ../stubs/ptyshim/ptyshim.c -ldl || exit 1
export LD_PRELOAD="$shimdir/libptyshim.so"
# No sound card here: Mono's SoundPlayer spins a core for ever when ALSA finds no device, so sounds go
# to ALSA's null device.
printf 'pcm.!default {\n    type null\n}\n' > "$shimdir/asound.conf"
export ALSA_CONFIG_PATH="$shimdir/asound.conf"
log="$(mktemp)"
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test Tests.csproj --logger "console;verbosity=normal" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
num() { grep -E "^ +$1: +[0-9]+$" "$log" | tail -1 | grep -oE "[0-9]+"; }
p=$(num Passed); f=$(num Failed); s=$(num Skipped)
[ "$rc" != 0 ] && [ "${f:-0}" = 0 ] && f=1
echo "${p:-0} passed, ${f:-0} failed, ${s:-0} skipped"
exit $rc
