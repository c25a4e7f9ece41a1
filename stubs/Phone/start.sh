#!/usr/bin/env bash
# Starts the portal stand-in on loopback ports and the phone (the stand-in for the Android device) with
# the settings pointing at it; stops the server when the phone quits. Usage: stubs/Phone/start.sh [prefs-dir]
set -e
cd "$(dirname "$0")/../.."
P=${PORT:-18080} F=${FTP_PORT:-18021}
dotnet build stubs/PortalServer -v q -nologo >&2 && dotnet build stubs/Phone -v q -nologo >&2
setsid dotnet run --no-build --project stubs/PortalServer -- --port $P --ftp-port $F >&2 &
SERVER=$!
trap 'kill -- -$SERVER 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$P) 2>/dev/null; do sleep 0.2; done
export LETAI_PORTAL=http://127.0.0.1:$P/portal/mobile LETAI_IMSI_HOST=http://127.0.0.1:$P \
	LETAI_SPEED_RESULTS=http://127.0.0.1:$P/mobileApi/ LETAI_SPEED_PING_HOST=127.0.0.1 \
	LETAI_SPEED_HTTP=http://127.0.0.1:$P LETAI_SPEED_FTP=ftp://127.0.0.1:$F \
	LETAI_PAYMENT_GATEWAY=http://127.0.0.1:$P LETAI_AUTOPAYMENT_HOST=http://127.0.0.1:$P/portal/mobile \
	LETAI_PREFERENCES=${1:-$HOME/.letai}/phone-preferences.json
dotnet run --no-build --project stubs/Phone
