#!/bin/bash
# Start command of the README: starts the stand-ins for what can't be had here, then the program.
#   - the printer: CUPS with the cups-pdf queue "PDF" as default printer (printouts land as PDF in
#     ~/PDF, or /var/spool/cups-pdf/ANONYMOUS for anonymous jobs); started if not running
#   - the serial line: a socat pseudo-terminal pair, one end linked as COM1 in the program's working
#     directory, the other end (SIM) held by the controller stand-in
#   - the controller (a device): stubs/ReglerSimulator, Modbus TCP on 127.0.0.1:502 and Modbus RTU
#     on the pty pair, one controller for both
#   - Xvfb when there is no DISPLAY
# and then runs the program with the serial-line stand-in (LD_PRELOAD, stubs/serial) in that
# working directory. It builds nothing: build first (see the README). Everything it started,
# except CUPS, is stopped when the program ends. Arguments are passed on to the program.
set -u

# A network namespace of its own (loopback only): the stand-in's 127.0.0.1:502 is this start's
# alone, and nothing but this machine's loopback can be reached, the settings' default IP included.
if [ -z "${QUAVEFEN_NETNS:-}" ]; then
    exec unshare -n env QUAVEFEN_NETNS=1 bash -c 'ip link set lo up; exec bash "$0" "$@"' "$0" "$@"
fi

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
PROGRAMM="$ROOT/src/bin/Debug/net48/QuaveFen.exe"
SIMDIR="$ROOT/stubs/ReglerSimulator/bin/Debug/net48"
SIMULATOR="$SIMDIR/ReglerSimulator.exe"
SERIALSTUB="$ROOT/stubs/serial/libserialstub.so"
GDI32STUB="$ROOT/src/bin/Debug/net48/libgdi32stub.so"
WORKDIR="${QUAVEFEN_WORKDIR:-$HOME/QuaveFen}"

for f in "$PROGRAMM" "$SIMULATOR" "$SERIALSTUB" "$GDI32STUB"; do
    if [ ! -e "$f" ]; then
        echo "start.sh: $f is missing; build first (see the README)." >&2
        exit 1
    fi
done

mkdir -p "$WORKDIR"
export MONO_IOMAP=all

SOCAT_PID=""
SIM_PID=""
XVFB_PID=""

aufraeumen() {
    [ -n "$SIM_PID" ] && kill "$SIM_PID" 2>/dev/null
    [ -n "$SOCAT_PID" ] && kill "$SOCAT_PID" 2>/dev/null
    [ -n "$XVFB_PID" ] && kill "$XVFB_PID" 2>/dev/null
    wait 2>/dev/null
    rm -f "$WORKDIR/COM1" "$WORKDIR/SIM"
}
trap aufraeumen EXIT
trap 'exit 130' INT TERM

# --- Printer: CUPS with the cups-pdf queue as default printer ---
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
    for i in $(seq 1 50); do
        lpstat -r 2>/dev/null | grep -q "is running" && break
        sleep 0.1
    done
fi
if ! lpstat -v PDF >/dev/null 2>&1; then
    if [ -e /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd ]; then
        lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>&1 | grep -v "deprecated"
    else
        lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>&1 | grep -v "deprecated"
    fi
fi
lpoptions -d PDF >/dev/null

# --- Serial line: pty pair, COM1 for the program, SIM for the controller stand-in ---
rm -f "$WORKDIR/COM1" "$WORKDIR/SIM"
socat pty,raw,echo=0,link="$WORKDIR/COM1" pty,raw,echo=0,link="$WORKDIR/SIM" 2>"$WORKDIR/socat.log" &
SOCAT_PID=$!
for i in $(seq 1 50); do
    [ -e "$WORKDIR/COM1" ] && [ -e "$WORKDIR/SIM" ] && break
    sleep 0.1
done
if [ ! -e "$WORKDIR/SIM" ]; then
    echo "start.sh: socat did not make the pty pair:" >&2
    cat "$WORKDIR/socat.log" >&2
    exit 1
fi

# --- Controller stand-in: Modbus TCP 127.0.0.1:502 and Modbus RTU on SIM ---
mono "$SIMULATOR" --tcp=502 --rtu="$WORKDIR/SIM" 2>"$WORKDIR/ReglerSimulator.log" &
SIM_PID=$!
sleep 1
if ! kill -0 "$SIM_PID" 2>/dev/null; then
    echo "start.sh: the controller stand-in did not start (port 502 taken by another one?):" >&2
    head -3 "$WORKDIR/ReglerSimulator.log" >&2
    SIM_PID=""
    exit 1
fi

# --- Display: Xvfb when there is none ---
if [ -z "${DISPLAY:-}" ]; then
    n=90
    while [ -e "/tmp/.X$n-lock" ] || [ -e "/tmp/.X11-unix/X$n" ]; do
        n=$((n + 1))
    done
    Xvfb ":$n" -screen 0 1280x1024x24 -nolisten tcp 2>"$WORKDIR/Xvfb.log" &
    XVFB_PID=$!
    export DISPLAY=":$n"
    for i in $(seq 1 50); do
        [ -e "/tmp/.X11-unix/X$n" ] && break
        sleep 0.1
    done
    echo "No display: the program runs on Xvfb $DISPLAY."
fi

echo "Controller stand-in: Modbus TCP on 127.0.0.1:502 and Modbus RTU on $WORKDIR/COM1, unit address 1."
echo "In the interface dialog (toolbar, \"Interface\") choose either"
echo "  TCP/IP with the IP address 127.0.0.1, or"
echo "  RS485 with the port COM1 and the controller address 1."
echo "Printouts go to the default printer PDF (cups-pdf): ~/PDF or /var/spool/cups-pdf/ANONYMOUS."

cd "$WORKDIR"
LD_PRELOAD="$SERIALSTUB $GDI32STUB" mono "$PROGRAMM" "$@"
exit $?
