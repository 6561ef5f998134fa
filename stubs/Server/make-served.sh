#!/usr/bin/env bash
# Stand-in hot-update server's data (see stubs/README.md): builds the served folder: config/*.json, dll/hall.dll, dll/mj.dll.
set -euo pipefail
out="${1:?usage: make-served.sh <output folder>}"
root="$(cd "$(dirname "$0")/../.." && pwd)"
tmp="$(mktemp -d)"; trap 'rm -rf "$tmp"' EXIT
mkdir -p "$out/config" "$out/dll"
cp "$root"/src/Resources/config/*.json "$out/config/"
for p in Hall:hall Mj:mj; do
  dotnet build "$root/stubs/${p%%:*}/${p%%:*}.csproj" -c Release -o "$tmp/${p##*:}" -v q -nologo >/dev/null
  cp "$tmp/${p##*:}/${p##*:}.dll" "$out/dll/"
done
echo "served folder ready: $out"
