#!/bin/bash
# Stands in for the tracking servers' setting: points their host names at 127.0.0.1 and makes a trusted self-signed certificate for them (idempotent, run as root).
set -e
cd "$(dirname "$0")"
HOSTS="www.portal.example demo.dashboard.example test.devicehub.example www.gateway.example www.messages.example rc.auth-portal.example"
for h in $HOSTS; do
	grep -qE "^127\.0\.0\.1[[:space:]]+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
mkdir -p cert
if [ ! -s cert/server.crt ] || [ ! -s cert/server.key ]; then
	SAN=$(for h in $HOSTS; do printf 'DNS:%s,' "$h"; done)DNS:localhost,IP:127.0.0.1
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Tracker stand-in servers" \
		-addext "subjectAltName=$SAN" -addext "basicConstraints=critical,CA:TRUE" \
		-keyout cert/server.key -out cert/server.crt 2>/dev/null
fi
if ! cmp -s cert/server.crt /usr/local/share/ca-certificates/tracker-standin.crt; then
	cp cert/server.crt /usr/local/share/ca-certificates/tracker-standin.crt
	update-ca-certificates >/dev/null
fi
