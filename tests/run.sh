#!/usr/bin/env bash
# Builds the tests and runs them under Mono and Xvfb. Needs the packages that .ci/run installs;
# starts the Firebird server (SYSDBA / masterkey) and CUPS with its PDF printer when they are not
# running.
set -euo pipefail
cd "$(dirname "$0")"

if ! (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null; then
    printf "create or alter user SYSDBA password 'masterkey'; commit; quit;\n" > /tmp/sysdba.sql
    isql-fb -user SYSDBA -i /tmp/sysdba.sql /var/lib/firebird/3.0/system/security3.fdb
    /usr/sbin/firebird > /dev/null 2>&1 &
    for i in $(seq 1 30); do (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null && break; sleep 1; done
fi
if ! lpstat -d 2>/dev/null | grep -q PDF; then
    pgrep -x cupsd > /dev/null || /usr/sbin/cupsd
    for i in $(seq 1 30); do lpstat -r > /dev/null 2>&1 && break; sleep 1; done
    lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E
    lpadmin -d PDF
fi

dotnet build BrireRen.Tests.csproj -c Release
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    bin/Release/net48/BrireRen.Tests.dll "$@"
