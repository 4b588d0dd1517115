#!/bin/sh
# Stand-in for the Windows registry keys that Windows always has and Mono's registry lacks:
# HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run and HKCU\SOFTWARE\Microsoft\Windows\Windows Error Reporting.
# Mono keeps each key as a lower-case folder under ~/.mono/registry/CurrentUser/.
key="$HOME/.mono/registry/CurrentUser/software/microsoft/windows"
mkdir -p "$key/currentversion/run" "$key/windows error reporting"
