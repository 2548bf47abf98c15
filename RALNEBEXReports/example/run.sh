#!/usr/bin/env bash
# Opens one report form with a few rows, as the calling program does (build first: dotnet build).
# Usage: run.sh [basket|limits|surveillance|surveillance-view] [version number]
cd "$(dirname "$0")/bin/Debug/net48"
if [ -n "$DISPLAY" ]; then mono ReportExample.exe "$@"; else xvfb-run -a mono ReportExample.exe "$@"; fi
