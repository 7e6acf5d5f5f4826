#!/bin/sh
# Builds and runs every test under Mono (on $DISPLAY, or a private Xvfb), then prints the summary.
cd "$(dirname "$0")"
dotnet build tests -nologo -v q || exit 1
export MONO_IOMAP=all
[ -n "$DISPLAY" ] || { Xvfb :97 -screen 0 1280x800x24 >/dev/null 2>&1 & XVFB=$!; export DISPLAY=:97; sleep 1; }
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/LordeFen.Tests.dll -noshadow -xml tests/bin/results.xml "$@"
RC=$?
[ -n "$XVFB" ] && kill $XVFB
python3 -c "import xml.etree.ElementTree as t; a=t.parse('tests/bin/results.xml').getroot().find('assembly'); print(a.get('passed'), 'passed,', a.get('failed'), 'failed')"
exit $RC
