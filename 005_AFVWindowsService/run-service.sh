#!/usr/bin/env bash
# Runs the AFV Connector as users run it, as a service (mono-service AFVWindowsService.exe), after
# starting what it talks to: the SQL Server stand-in on 127.0.0.1:14330 (conexaoGeral.xml), the
# HTTP stand-in on 127.0.0.1:18080 and an SMTP server (aiosmtpd) on 127.0.0.1:2525 (App.config).
# usage: 005_AFVWindowsService/run-service.sh [rules folder]   (default: 005_AFVWindowsService/exemplo)
# The folder holds sql-rules.json, and optionally http-rules.json and sap/ (SAP stand-in answers).
# Everything the run leaves is in run/: sql-log.jsonl, http-log.jsonl, sap/calls.log, eventlog/, mail/.
# Ctrl-C (or SIGTERM) stops the service (OnStop), then the stand-ins.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
rules="$(cd "${1:-$root/005_AFVWindowsService/exemplo}" && pwd)"
run="$root/run"
bin="$root/005_AFVWindowsService/bin/Debug"
for p in 005_AFVWindowsService/AFVWindowsService.csproj stubs/SqlServerStandIn/SqlServerStandIn.csproj stubs/HttpStandIn/HttpStandIn.csproj; do
  dotnet build "$root/$p" -nologo -v:q -clp:NoSummary
done
rm -rf "$run"
mkdir -p "$run/eventlog" "$run/sap"
[ -d "$rules/sap" ] && cp -r "$rules/sap/." "$run/sap/"
http="$rules/http-rules.json"
[ -f "$http" ] || { http="$run/http-rules.json"; echo '[]' > "$http"; }
export MONO_IOMAP=all LANG=pt_BR.UTF-8 MONO_EVENTLOG_TYPE="local:$run/eventlog" SAP_STANDIN_DIR="$run/sap"

mono "$root/stubs/SqlServerStandIn/bin/Debug/SqlServerStandIn.exe" 14330 "$rules/sql-rules.json" "$run/sql-log.jsonl" > "$run/sql.out" &
helpers=$!
mono "$root/stubs/HttpStandIn/bin/Debug/HttpStandIn.exe" 18080 "$http" "$run/http-log.jsonl" > "$run/http.out" &
helpers="$helpers $!"
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/mail" &
helpers="$helpers $!"
trap 'kill $helpers 2>/dev/null' EXIT
for port in 14330 18080 2525; do
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done

mono-service --no-daemon -d:"$bin" -l:"$run/service.lock" AFVWindowsService.exe &
service=$!
trap 'kill -TERM $service 2>/dev/null' INT TERM
echo "AFVWindowsService running (pid $service); Ctrl-C stops it. Logs in $run"
wait $service || wait $service || true
echo "AFVWindowsService stopped."
