#!/bin/bash
# Builds every part and runs the tests (run it under xvfb-run; see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Dralavex.slnx -v q -nologo
dotnet test tests/Tests.csproj --no-build -nologo
