#!/usr/bin/env bash
# The host's part of the installed trading client, which on Windows the client's own installer
# sets up: the registry key holding the installation's Path (in Mono's registry folder), and that
# folder with its Version.json, a client stand-in under the exe name that records in started.log
# that it was started, the member's bat and .reg, and the launcher.
# Usage: install-client.sh FOLDER TYPE GARTAFEN_EXE   (TYPE: DIET, TWS, CNT or ADMIN; FOLDER is emptied)
set -e
dir=$1 type=$2 launcher=$3
case $type in
    DIET) key="ralnebex dietclient" exe=DietClient ;;
    TWS) key="ralnebex client" exe=RALNEBEXClient ;;
    CNT) key="ralnebex client" exe=RALNEBEXCNT ;;
    ADMIN) key="ralnebex administrator" exe=RALNEBEXAdmin ;;
esac
regdir="/etc/mono/registry/LocalMachine/software/wow6432node/$key/application"
mkdir -p "$regdir"
printf '<values>\n<value name="Path"\ntype="string">%s</value>\n</values>\n' "$dir" > "$regdir/values.xml"

rm -rf "${dir:?}" && mkdir -p "$dir/Launcher"
cp "$launcher" "$dir/Launcher/GartaFen.exe"
cat > "$dir/Version.json" <<JSON
{ "Diet": { "version": "1.0.0.1", "updateflag": "Y" }, "TWS": { "version": "1.0.0.1", "updateflag": "Y" },
  "CNT": { "version": "1.0.0.1", "updateflag": "Y" }, "Admin": { "version": "1.0.0.1", "updateflag": "Y" },
  "Launcher": { "version": "1.0.0.0", "updateflag": "N" } }
JSON
echo "installed $exe.dll" > "$dir/$exe.dll"
echo "REGEDIT4" > "$dir/${exe}32.reg"
printf '#!/bin/sh\necho "%s started" >> "%s/started.log"\n' "$exe.exe" "$dir" > "$dir/$exe.exe"
printf '#!/bin/sh\necho "UpdateLauncher.bat started" >> "%s/started.log"\n' "$dir" > "$dir/UpdateLauncher.bat"
chmod +x "$dir/$exe.exe" "$dir/UpdateLauncher.bat"
