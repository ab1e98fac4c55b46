#!/usr/bin/env bash
# Installs what the project needs from Debian's packages and starts the services the tests and
# programs use, when they are not running. Safe to run again.
set -euo pipefail

packages="mono-complete mono-fastcgi-server4 nginx postfix dovecot-pop3d sqlite3 libsqlite3-0"
missing=""
for p in $packages; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    echo "postfix postfix/main_mailer_type select Local only" | debconf-set-selections
    echo "postfix postfix/mailname string localhost" | debconf-set-selections
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi

# Mailbox users of the tests and the example (local only: SMTP 127.0.0.1:25, POP3 127.0.0.1:110).
for u in mailuser jmailuser openmailuser; do
    id "$u" >/dev/null 2>&1 || useradd -m "$u"
    echo "$u:$u-pw" | chpasswd
done

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
postfix status >/dev/null 2>&1 || postfix start
if ! listening 110; then
    # A Dovecot left by the package install may run without POP3, or its master be gone but not
    # yet reaped: stop it, and start again until the old one has left.
    dovecot stop 2>/dev/null || true
    for _ in $(seq 30); do dovecot 2>/dev/null && break; sleep 1; done
fi
for _ in $(seq 30); do
    listening 25 && listening 110 && exit 0
    sleep 1
done
echo "SMTP on 127.0.0.1:25 or POP3 on 127.0.0.1:110 did not answer" >&2
exit 1
