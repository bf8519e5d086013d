#!/bin/bash
# The WebDAV server for 008's File Explorer runs and tests: Debian's apache2 with mod_dav / mod_dav_fs on
# 127.0.0.1 (package apache2), run from its own small config (nothing under /etc/apache2 is changed).
#   webdav-server.sh start           writes the config, the sample folders and the basic-auth user, starts apache2
#   webdav-server.sh stop            stops it
#   webdav-server.sh put URLPATH FILE   uploads a file (PUT) and sets its DAV displayname (PROPPATCH) as a DAV client does
#   webdav-server.sh mkcol URLPATH      makes a folder (MKCOL) and sets its displayname
#   webdav-server.sh delete URLPATH     deletes a file or folder (DELETE)
# Served at http://127.0.0.1:$PORT/dav/ (PORT 8088 unless set): /dav/public/ is open, /dav/private/ asks for
# the basic-auth user davuser / davpass. Files live in $ROOT (/tmp/elnerex-webdav unless set).
set -e
PORT="${ELNEREX_WEBDAV_PORT:-8088}"
ROOT="${ELNEREX_WEBDAV_ROOT:-/tmp/elnerex-webdav}"
BASE="http://127.0.0.1:$PORT"
MODULES=/usr/lib/apache2/modules
AUTH=(-u davuser:davpass)

dav() { curl -s -o /dev/null -w '%{http_code}' "${AUTH[@]}" "$@"; }

# A DAV client names what it stores: the displayname property of the resource (mod_dav_fs keeps it as a dead property).
displayname() {
  local path="$1" name
  name="$(basename "$path")"
  dav -X PROPPATCH -H 'Content-Type: application/xml' --data \
    "<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\"><D:set><D:prop><D:displayname>$name</D:displayname></D:prop></D:set></D:propertyupdate>" \
    "$BASE$path" >/dev/null
}

mkcol() { dav -X MKCOL "$BASE$1" >/dev/null; displayname "$1"; }
put() { dav -T "$2" "$BASE$1" >/dev/null; displayname "$1"; }

case "$1" in
  start)
    "$0" stop >/dev/null 2>&1 || true
    rm -rf "$ROOT"
    mkdir -p "$ROOT/files/public" "$ROOT/files/private" "$ROOT/logs" "$ROOT/lock"
    htpasswd -bc "$ROOT/htpasswd" davuser davpass >/dev/null 2>&1
    cat > "$ROOT/httpd.conf" <<CONF
ServerRoot "$ROOT"
ServerName 127.0.0.1
Listen 127.0.0.1:$PORT
PidFile "$ROOT/httpd.pid"
ErrorLog "$ROOT/logs/error.log"
LoadModule mpm_prefork_module $MODULES/mod_mpm_prefork.so
LoadModule authn_core_module $MODULES/mod_authn_core.so
LoadModule authn_file_module $MODULES/mod_authn_file.so
LoadModule authz_core_module $MODULES/mod_authz_core.so
LoadModule authz_user_module $MODULES/mod_authz_user.so
LoadModule auth_basic_module $MODULES/mod_auth_basic.so
LoadModule alias_module $MODULES/mod_alias.so
LoadModule dav_module $MODULES/mod_dav.so
LoadModule dav_fs_module $MODULES/mod_dav_fs.so
User www-data
Group www-data
StartServers 2
DavLockDB "$ROOT/lock/DavLock"
Alias /dav "$ROOT/files"
<Directory "$ROOT/files">
  Dav On
  Require all granted
</Directory>
<Directory "$ROOT/files/private">
  AuthType Basic
  AuthName "Elnerex WebDAV"
  AuthUserFile "$ROOT/htpasswd"
  Require valid-user
</Directory>
CONF
    chown -R www-data:www-data "$ROOT/files" "$ROOT/lock"
    apache2 -f "$ROOT/httpd.conf" -k start
    for i in $(seq 50); do curl -s -o /dev/null "$BASE/dav/" && break; sleep 0.2; done
    # The sample folders (each file's text is its own name).
    tmp="$(mktemp -d)"
    for path in /dav/public /dav/private; do displayname "$path"; done
    mkcol /dav/public/Projects
    mkcol /dav/public/Projects/Archive
    for file in /dav/public/readme.txt /dav/public/Projects/plan.txt /dav/public/Projects/Archive/old.txt /dav/private/secret.txt; do
      basename "$file" > "$tmp/f"; put "$file" "$tmp/f"
    done
    rm -rf "$tmp"
    echo "WebDAV server on $BASE/dav/ (files in $ROOT/files)"
    ;;
  stop)
    [ -f "$ROOT/httpd.conf" ] && apache2 -f "$ROOT/httpd.conf" -k stop
    ;;
  put) put "$2" "$3" ;;
  mkcol) mkcol "$2" ;;
  delete) dav -X DELETE "$BASE$2" >/dev/null ;;
  *) echo "usage: $0 start|stop|put URLPATH FILE|mkcol URLPATH|delete URLPATH" >&2; exit 1 ;;
esac
