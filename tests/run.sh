#!/usr/bin/env bash
# Builds everything (program, stand-ins, tests) and runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
top=$(pwd)
export MONO_IOMAP=all

gcc -shared -fPIC -o stubs/serial/libserialstub.so stubs/serial/serialstub.c -ldl
gcc -shared -fPIC -o stubs/gdi32/libgdi32stub.so stubs/gdi32/gdi32stub.c -ldl
dotnet build tests/QuaveFen.Tests/QuaveFen.Tests.csproj -nologo -v q

# the printer: CUPS with the cups-pdf queue as default
# (lpstat -r answers 0 also when the scheduler is not running)
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
  cupsd
  for i in $(seq 1 100); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.1; done
fi
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpoptions -d PDF >/dev/null

runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
# the program's settings go to a fresh folder, not the user's
export XDG_CONFIG_HOME=$(mktemp -d) XDG_DATA_HOME=$(mktemp -d)
out=tests/QuaveFen.Tests/bin/Debug/net48
log=$(mktemp)
set +e
# a network namespace of its own, so that the stand-in's 127.0.0.1:502 is this run's alone
LD_PRELOAD="$top/stubs/serial/libserialstub.so $top/stubs/gdi32/libgdi32stub.so" \
  unshare -n sh -c 'ip link set lo up; exec "$@"' sh xvfb-run -a -s "-screen 0 1280x1024x24" \
  mono "$runner" "$out/QuaveFen.Tests.dll" -noshadow -parallel none "$@" | tee "$log"
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Total: [0-9]+" "$log" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed)) passed, $((failed + errors)) failed"
exit $rc
