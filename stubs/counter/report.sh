#!/usr/bin/env bash
# Stand-in for a serial banknote counter: writes one counting report, in the layout the program's
# parser reads (DataEngine Constants for SB, ResultsFile for ML2V), to the device end of the socat
# pair that stands in for the cable (or to standard output with "-").
#   report.sh sb   DEVICE DENO:COUNT... [-- BARCODE...]   SB counter; ends with ESC 'm'
#   report.sh ml2v DEVICE DENO:COUNT...                   ML2V counter; ends when the line goes quiet
# Example: report.sh sb ./dev1 50:12 20:3 -- 1234567890123456
kind="$1"; dev="$2"; shift 2 || exit 2
notes=(); codes=(); tickets=0
for a in "$@"; do
    if [ "$a" = "--" ]; then tickets=1
    elif [ $tickets = 1 ]; then codes+=("$a")
    else notes+=("$a")
    fi
done
line() { printf '%s\r\n' "$@"; }
report() {
    case "$kind" in
    sb)
        # The third line tells the parser whether tickets follow the notes.
        line "COUNTER REPORT" "BATCH"
        if [ ${#codes[@]} -gt 0 ]; then line "BARCODES FOUND ${#codes[@]}"; else line "NOTES ONLY"; fi
        line "COUNTING"
        total=0; count=0
        for n in "${notes[@]}"; do
            line "DENO ${n%%:*}%%${n#*:}"
            total=$((total + ${n%%:*} * ${n#*:})); count=$((count + ${n#*:}))
        done
        if [ ${#codes[@]} -gt 0 ]; then
            line "NOTE COUNT $count" "BARCODE LIST" "...................."
            i=1
            for c in "${codes[@]}"; do line "$i%%$c"; i=$((i + 1)); done
        else
            line "TOTAL $total.00"
        fi
        printf '\033m'
        ;;
    ml2v)
        line "ML2V" "BATCH REPORT" "DENOMINATION   COUNT"
        total=0
        for n in "${notes[@]}"; do
            line "\$ ${n%%:*} x ${n#*:}"
            total=$((total + ${n%%:*} * ${n#*:}))
        done
        line "TOTAL \$ $total"
        ;;
    *)
        echo "unknown counter: $kind (sb or ml2v)" >&2; exit 2
        ;;
    esac
}
if [ "$dev" = "-" ]; then report; else report > "$dev"; fi
