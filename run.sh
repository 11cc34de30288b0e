#!/usr/bin/env bash
# Starts the SQL Server stand-in (stubs/SqlServer, with db/schema.sql) and Azurite in the background,
# each unless something already listens on its port, then the service under Mono in the foreground.
# The service runs under pt-BR (LANG=pt_BR.UTF-8), the culture of the platform's hosts.
# "./run.sh deps" starts only the two stand-ins. DB=file picks the SQLite database (.data/lms.db).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
mkdir -p .data
escutando() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

[ -x .tools/node_modules/.bin/azurite-blob ] || npm install --no-save --no-audit --no-fund --prefix .tools azurite@3.37.0
dotnet build stubs/SqlServer -c Release -v q
if ! escutando 14330; then
    stubs/SqlServer/bin/Release/net10.0/SqlServer serve --port 14330 --db "${DB:-.data/lms.db}" --schema db/schema.sql > .data/sqlserver.log 2>&1 &
    echo $! > .data/sqlserver.pid
fi
if ! escutando 10000; then
    .tools/node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location .data/azurite --skipApiVersionCheck --silent > .data/azurite.log 2>&1 &
    echo $! > .data/azurite.pid
fi
for porta in 14330 10000; do
    for _ in $(seq 120); do escutando $porta && break; sleep 0.5; done
    escutando $porta || { echo "nada escuta em 127.0.0.1:$porta" >&2; exit 1; }
done
[ "${1:-}" = deps ] && exit 0

dotnet build src -v q
cd src/bin/Debug/net48
LANG=pt_BR.UTF-8 exec mono br.ixvanor.produto.geradorderelatorios.exe
