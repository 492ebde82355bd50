#!/usr/bin/env bash
# Feeds the stand-in LIDIX device (LCMSLCommServer) over TCP: each argument is sent as one line,
# or, with no arguments, the lines read from standard input. Port: $LDX_PORT (default 5050).
# Example: LDX_PORT=5050 ./feed.sh CONNECT "NOTE 20" "NOTE 50" "TICKET 123456" "CLEAR S1 S2 S39"
port="${LDX_PORT:-5050}"
exec 3<>"/dev/tcp/127.0.0.1/$port" || exit 1
if [ $# -gt 0 ]; then
    printf '%s\n' "$@" >&3
else
    cat >&3
fi
exec 3>&-
