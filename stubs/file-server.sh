#!/usr/bin/env bash
# Starts or stops the file server stand-in (nginx with stubs/nginx.conf) under the folder
# $STUBS_DIR (default /tmp/filedownloader-stubs), which holds www/ with the package.
# Usage: stubs/file-server.sh start|stop
set -euo pipefail
dir=${STUBS_DIR:-/tmp/filedownloader-stubs}
conf=$(cd "$(dirname "$0")" && pwd)/nginx.conf
mkdir -p "$dir/logs" "$dir/www"
case "${1:-}" in
  start) nginx -p "$dir" -c "$conf" -e "$dir/logs/error.log" ;;
  stop) nginx -p "$dir" -c "$conf" -e "$dir/logs/error.log" -s stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
