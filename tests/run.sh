#!/usr/bin/env bash
# Builds the program and its tests, starts private Dovecot (IMAP), tinyproxy (HTTP CONNECT proxy)
# and CUPS (default queue writes a PDF file) servers on 127.0.0.1, runs the xunit tests under Mono,
# prints "N passed, N failed", stops the servers and exits non-zero on any failure.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
work=$(mktemp -d /tmp/printassistant-tests.XXXXXX)
chmod 755 "$work"
pids=()

stop() {
  [ -f "$work/dovecot/dovecot.conf" ] && dovecot -c "$work/dovecot/dovecot.conf" stop 2>/dev/null
  [ -f "$work/tinyproxy.pid" ] && kill "$(cat "$work/tinyproxy.pid")" 2>/dev/null
  for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
  wait 2>/dev/null
  rm -rf "$work"
}
trap stop EXIT

free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])'; }
export PA_IMAP_PORT=$(free_port) PA_PROXY_PORT=$(free_port)

dotnet build "$root/tests/PrintAssistant.Tests" -nologo -v q || exit 1

# IMAP: Dovecot with two mail accounts, read as the dovecot user
mkdir -p "$work/dovecot" "$work/mail"
chown dovecot:dovecot "$work/mail"
ids="$(id -u dovecot):$(id -g dovecot)"
for u in alice bob; do echo "$u@example.test:{PLAIN}secret:$ids::$work/mail/$u"; done > "$work/dovecot/users"
cat > "$work/dovecot/dovecot.conf" <<CONF
base_dir = $work/dovecot/run
state_dir = $work/dovecot/state
log_path = $work/dovecot/dovecot.log
instance_name = printassistant-tests
protocols = imap
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_failure_delay = 0
first_valid_uid = 1
mail_location = maildir:~/Maildir
service imap-login {
  inet_listener imap {
    port = $PA_IMAP_PORT
  }
}
service anvil {
  unix_listener anvil-auth-penalty {
    mode = 0
  }
}
passdb {
  driver = passwd-file
  args = $work/dovecot/users
}
userdb {
  driver = passwd-file
  args = $work/dovecot/users
}
CONF
dovecot -c "$work/dovecot/dovecot.conf" || exit 1

# HTTP CONNECT proxy with basic authentication, allowed to reach the IMAP port
cat > "$work/tinyproxy.conf" <<CONF
Port $PA_PROXY_PORT
Listen 127.0.0.1
Allow 127.0.0.1
ConnectPort $PA_IMAP_PORT
BasicAuth proxyuser proxysecret
PidFile "$work/tinyproxy.pid"
LogFile "$work/tinyproxy.log"
CONF
tinyproxy -c "$work/tinyproxy.conf" || exit 1

# CUPS: a private scheduler whose default queue writes a PDF file
mkdir -p "$work/cups/spool" "$work/cups/tmp" "$work/cups/cache" "$work/cups/state"
chmod 1777 "$work/cups/tmp"
cat > "$work/cups/cupsd.conf" <<CONF
Listen $work/cups/cups.sock
LogLevel warn
<Location />
  Order allow,deny
  Allow all
</Location>
CONF
cat > "$work/cups/cups-files.conf" <<CONF
FileDevice Yes
SystemGroup root
ServerRoot $work/cups
RequestRoot $work/cups/spool
TempDir $work/cups/tmp
CacheDir $work/cups/cache
StateDir $work/cups/state
AccessLog $work/cups/access_log
ErrorLog $work/cups/error_log
PageLog $work/cups/page_log
CONF
cupsd -f -c "$work/cups/cupsd.conf" -s "$work/cups/cups-files.conf" & pids+=($!)
export CUPS_SERVER=$work/cups/cups.sock PA_OUTPUT_PDF=$work/out.pdf
for i in $(seq 50); do [ "$(lpstat -r 2>/dev/null)" = "scheduler is running" ] && break; sleep 0.2; done
lpadmin -p PDF -E -v "file://$PA_OUTPUT_PDF" -m lsb/usr/cupsfilters/Generic-PDF_Printer-PDF.ppd -o PageSize=A4 && lpadmin -d PDF || exit 1

for i in $(seq 50); do [ -f "$work/tinyproxy.pid" ] && break; sleep 0.2; done
[ -f "$work/tinyproxy.pid" ] || { echo "tinyproxy did not start"; exit 1; }

# The program's per-user folder (ApplicationData) lies in the work folder
export XDG_CONFIG_HOME=$work/config TMPDIR=$work
dotnet test "$root/tests/PrintAssistant.Tests" --no-build -nologo 2>&1 | tee "$work/test.log"
status=${PIPESTATUS[0]}
summary=$(grep -E '(Passed|Failed)! +- ' "$work/test.log" | tail -1)
passed=$(sed -nE 's/.*Passed: +([0-9]+).*/\1/p' <<<"$summary")
failed=$(sed -nE 's/.*Failed: +([0-9]+),.*/\1/p' <<<"$summary")
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$status" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
