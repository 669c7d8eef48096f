#!/usr/bin/env bash
# Writes the program's user settings from NAME=VALUE arguments, as a person would in the
# configuration window. Under Mono they live in a user.config per exe path; settings not named keep
# their defaults. UpgradeRequired=False is always written, so the values are
# taken as they are.
# Usage: bash stubs/settings.sh PulseApiUrl=http://127.0.0.1:8080 PulseCredentials=...
set -eu
exe=$(realpath "$(dirname "$0")/../Pulse.App/bin/Debug/net48/PulseApp.exe")
dir=${XDG_DATA_HOME:-$HOME/.local/share}/PulseApp/PulseApp.exe_Url_$(printf 'file://%s' "$exe" | sha1sum | cut -d' ' -f1)
mkdir -p "$dir"
{
  echo '<?xml version="1.0" encoding="utf-8"?>'
  echo '<configuration><configSections><sectionGroup name="userSettings" type="System.Configuration.UserSettingsGroup, System">'
  echo '<section name="Pulse.App.Properties.Settings" type="System.Configuration.ClientSettingsSection, System" requirePermission="false" />'
  echo '</sectionGroup></configSections><userSettings><Pulse.App.Properties.Settings>'
  for pair in UpgradeRequired=False "$@"; do
    value=${pair#*=}
    value=${value//&/&amp;}
    value=${value//</&lt;}
    printf '<setting name="%s" serializeAs="String"><value>%s</value></setting>\n' "${pair%%=*}" "$value"
  done
  echo '</Pulse.App.Properties.Settings></userSettings></configuration>'
} > "$dir/user.config"
echo "Wrote $dir/user.config"
