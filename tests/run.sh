#!/usr/bin/env bash
# Installs what is missing (Debian's mono-complete and mariadb-server, the NuGet packages), starts the
# stand-in database, builds, and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mariadbd >/dev/null || command -v mysqld >/dev/null || need="$need mariadb-server"
if [ -n "$need" ]; then
  SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $need >/dev/null
fi
bash stubs/mariadb.sh start KURUM1
dotnet build tests/ValleLio.WS.Tests.csproj -o out/bin -nologo -v q
paketler=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
cd out
mono "${paketler%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/ValleLio.WS.Tests.dll -parallel none
