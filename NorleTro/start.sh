#!/usr/bin/env bash
# Starts the remote store's stand-ins, installs the client stand-in in /tmp/RALNEBEX/DietClient and
# runs the launcher from its build folder (build first: dotnet build), under Xvfb when no display is set.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
bin="$root/NorleTro/bin/Debug/net48"
bash "$root/stubs/start-servers.sh"
bash "$root/stubs/install-client.sh" /tmp/RALNEBEX/DietClient DIET "$bin/GartaFen.exe"
cd "$bin"
export MONO_IOMAP=all PATH="$root/stubs/regedit:$PATH" AWS_ENDPOINT_URL_S3=http://127.0.0.1:4568
# Under Mono the tray icon's finalizer may fail as the process exits, after the launcher's work.
if [ -n "$DISPLAY" ]; then mono GartaFen.exe || true; else xvfb-run -a mono GartaFen.exe || true; fi
echo "The client folder: /tmp/RALNEBEX/DietClient"; cat /tmp/RALNEBEX/DietClient/started.log
