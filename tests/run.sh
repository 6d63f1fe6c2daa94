#!/usr/bin/env bash
# Runs FirewallTool's jobs against stubs/netsh.exe. Capturing the tool's output waits for netsh too,
# since netsh writes to the same pipe.
root=$(cd "$(dirname "$0")/.." && pwd)
tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
dotnet build "$root/src/FirewallTool" -o "$tmp/bin" -nologo -v q || exit 1
export PATH="$root/stubs:$PATH" NETSH_RULES="$tmp/rules"
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }
tool() { "$tmp/bin/FirewallTool" "$@"; }
T=$'\t'

out=$(tool "My App")
check "one argument prints usage, runs nothing" '[[ $out == Usage:* && ! -e $NETSH_RULES ]]'

out=$(tool "My App" App.exe)
check "add rule" 'grep -qxF "name=My App${T}dir=in${T}action=allow${T}program=$tmp/bin/App.exe" "$NETSH_RULES"'

out=$(tool "My" Other.exe)
out=$(tool "My App" App.exe /u)
check "/u deletes only that name" '! grep -q "^name=My App" "$NETSH_RULES" && grep -q "^name=My$T" "$NETSH_RULES"'

for args in 'Bad"Name|App.exe' 'Name|A"pp.exe' 'My"|App.exe|/u'; do
  before=$(cat "$NETSH_RULES")
  IFS='|' read -ra a <<< "$args"
  out=$(tool "${a[@]}")
  check "double quote in $args runs nothing" '[[ -z $out && $(cat "$NETSH_RULES") == "$before" ]]'
done

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
