#!/usr/bin/env bash
# Builds the program and the SQL Server stand-in, starts the stand-in on 127.0.0.1:14330 (data in
# ./data, sql/schema.sql loaded into the MES database), then the program on the port App.config names.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -nologo -v q -clp:ErrorsOnly -c Release stubs/SqlServer
dotnet build -nologo -v q -clp:ErrorsOnly src
mkdir -p data
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14330 data MES=sql/schema.sql > data/stand-in.log 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null' EXIT
for i in $(seq 150); do grep -q listening data/stand-in.log && break; sleep 0.2; done
mono src/bin/Debug/net48/DataLinkMesWork.exe
