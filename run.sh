#!/usr/bin/env bash
# Serves the site on http://127.0.0.1:8080 (nginx + fastcgi-mono-server4 on 127.0.0.1:9000), building it
# and creating its database first where they are missing. Argument: the site's folder (default: src).
set -e
cd "$(dirname "$0")"
site=$(realpath "${1:-src}")
[ -f "$site/bin/EADprojectLanvetro.dll" ] || dotnet build src
[ -f "$site/App_Data/SocialCorner.db" ] || sqlite3 "$site/App_Data/SocialCorner.db" < src/App_Data/schema.sql
run="$site/../run"
mkdir -p "$run"
cat > "$run/nginx.conf" <<CONF
daemon off; pid nginx.pid; error_log error.log;
events {}
http {
  access_log off; client_max_body_size 20m;
  server {
    listen 127.0.0.1:8080;
    location / { include /etc/nginx/fastcgi_params; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
                 fastcgi_param PATH_INFO ""; fastcgi_pass 127.0.0.1:9000; }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 &
trap "kill $! 2>/dev/null" EXIT
nginx -c "$run/nginx.conf" -p "$run" -e error.log
