#!/usr/bin/env bash
# Serves the site on 127.0.0.1:PORT with nginx and fastcgi-mono-server4 until stopped.
#   bash start.sh PORT SPACE_ROOT     (SPACE_ROOT: the folder that holds each user's space)
set -e
port=${1:?usage: start.sh PORT SPACE_ROOT}
export FS_SPACE_ROOT=$(mkdir -p "${2:?usage: start.sh PORT SPACE_ROOT}" && cd "$2" && pwd)
top=$(cd "$(dirname "$0")" && pwd)
export MONO_IOMAP=all

[ -f "$top/site/bin/FSManager.dll" ] || dotnet build "$top/src/FSManager.csproj" -nologo -v q
ln -sfn ../stubs/portal "$top/site/portal"

# The rar stand-in, where the code looks for WinRAR: HKEY_CLASSES_ROOT\Applications\WinRAR.exe\Shell\Open\Command
key=/etc/mono/registry/ClassesRoot/applications/winrar.exe/shell/open/command
mkdir -p "$key"
printf '<values>\n<value name="" type="string">"%s" "%%1"</value>\n</values>\n' "$top/stubs/winrar/winrar.sh" > "$key/values.xml"

run=$(mktemp -d)
trap 'kill $fcgi 2>/dev/null; rm -rf "$run"' EXIT
cat > "$run/nginx.conf" <<CONF
user root;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    charset utf-8;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    client_max_body_size 200m;
    server {
        listen 127.0.0.1:$port;
        root $top/site;
        index Default.aspx;
        location / {
            fastcgi_pass unix:$run/fcgi.sock;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$top/site" /socket=unix:"$run/fcgi.sock" &
fcgi=$!
nginx -c "$run/nginx.conf" -p "$run" -g 'daemon off;'
