#!/usr/bin/env bash
# Builds everything and runs all tests: starts the private PostgreSQL the tests need first.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start-postgres.sh
dotnet build Checkup.sln
dotnet test Checkup.sln --no-build
