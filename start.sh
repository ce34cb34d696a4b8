#!/bin/bash
# Starts the site on 127.0.0.1: builds the plug-in, makes the two sample databases in App_Data/
# when they are missing, and runs Mono's ASP.NET (fastcgi-mono-server4) behind nginx until Ctrl-C.
# The port is taken from PORT (8080 by default).
set -e
cd "$(dirname "$0")"
port=${PORT:-8080}

dotnet build src/uDbCompare.csproj -nologo -v quiet -clp:ErrorsOnly
mkdir -p App_Data
for site in local remote; do
    [ -f App_Data/$site.db ] || cat stubs/schema.sql stubs/$site.sql | sqlite3 App_Data/$site.db
done

run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
user $(id -un) $(id -gn);
error_log stderr;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    server {
        listen 127.0.0.1:$port;
        root $PWD;
        location / {
            fastcgi_pass unix:$run/fastcgi.sock;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$PWD" /socket=unix:"$run/fastcgi.sock" &
mono=$!
nginx -p "$run" -c "$run/nginx.conf" -e stderr &
web=$!
trap 'kill $mono $web 2>/dev/null; wait; rm -rf "$run"; exit 0' INT TERM
echo "Connections: http://127.0.0.1:$port/stubs/tree.aspx"
wait
