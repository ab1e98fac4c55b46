#!/usr/bin/env bash
# Serves a site folder (ASP.NET pages, .svc services) on http://127.0.0.1:PORT with
# fastcgi-mono-server4 behind nginx, both in the background. Does nothing when PORT already answers.
#   bash scripts/serve.sh SITE_FOLDER PORT
set -euo pipefail
site=$(cd "$1" && pwd)
port=$2
fcgi=$((port + 1000))
run=/tmp/serve-$port

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
if listening "$port"; then exit 0; fi
mkdir -p "$run"
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen 127.0.0.1:$port;
        root $site;
        index Default.aspx index.html;
        location / {
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
nohup fastcgi-mono-server4 --socket=tcp:127.0.0.1:$fcgi --applications=/:"$site" > "$run/fastcgi.log" 2>&1 &
nginx -c "$run/nginx.conf"
for _ in $(seq 60); do
    listening "$fcgi" && listening "$port" && exit 0
    sleep 1
done
echo "site $site did not answer on port $port" >&2
exit 1
