#!/bin/bash
# From a clean checkout: installs the Debian packages that the build, the tests and the site stand-in need,
# builds everything, starts the site stand-in, runs the tests and stops the site.
set -e
cd "$(dirname "$0")"
PACKAGES="mono-devel nginx-light mono-fastcgi-server4 libmono-sqlite4.0-cil sqlite3 curl"
if ! dpkg -s $PACKAGES > /dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $PACKAGES > /dev/null
fi
dotnet build tests
dotnet build example
bash stubs/site-start.sh
trap 'bash stubs/site-stop.sh' EXIT
dotnet test tests --no-build
