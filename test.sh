#!/usr/bin/env bash
# Builds every project and runs all the tests under Mono and Xvfb. The tests talk over the serial
# lines COM1 (a 5-slot register), COM2 (a 10-slot one) and COM3 (a 3-slot one) to the ECR stand-in.
set -eu
cd "$(dirname "$0")"
dotnet build EFTPOS.sln
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
stubs=$PWD/stubs
# The runner works in the tests' folder, so the serial links are made there.
cd tests/EFTPOS.Tests/bin/Debug/net48
ECR_PORT=8101 ECR_LINK=COM1 xvfb-run -a "$stubs/with-ecr.sh" --serial DRF00000001 -- \
  env ECR_PORT=8102 ECR_LINK=COM2 "$stubs/with-ecr.sh" --serial MCR00000002 -- \
  env ECR_PORT=8103 ECR_LINK=COM3 "$stubs/with-ecr.sh" --serial FFC00000003 -- \
  mono "$runner" EFTPOS.Tests.dll -noshadow
