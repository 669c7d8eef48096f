#!/usr/bin/env bash
# Starts the built program as a user does, under Xvfb with Mono, in its own folder, passing on its
# arguments (/dial tel:..., /config ...). The toast host stand-in is put where the code looks for
# it. Mono 6.8 starts DesktopToast\DesktopToast.Proxy.exe only when it finds both the file of that
# very name and DesktopToast/DesktopToast.Proxy.exe in the working folder, each with its run bit.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
app=$here/../Pulse.App/bin/Debug/net48
mkdir -p "$app/DesktopToast"
for target in "$app/DesktopToast/" "$app/DesktopToast\\DesktopToast.Proxy.exe"; do
  install -m 755 "$here/DesktopToastProxy/bin/Debug/net48/DesktopToast.Proxy.exe" "$target"
done
cd "$app"
exec xvfb-run -a mono PulseApp.exe "$@"
