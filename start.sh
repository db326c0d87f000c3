#!/usr/bin/env bash
# Builds the site and serves it on http://127.0.0.1:8080: nginx -> fastcgi-mono-server4 (port 9000),
# with the courier stand-in stubs/kuaidi100 on the port that Web.config names. Ctrl-C stops them all.
set -e
cd "$(dirname "$0")"
dotnet build CylaZo.Web -nologo -v q -clp:ErrorsOnly
site=$PWD/CylaZo.Web
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
port=$(sed -n 's|.*"Kuaidi100QueryUrl" value="http://127.0.0.1:\([0-9]*\)/.*|\1|p' CylaZo.Web/Web.config)
python3 stubs/kuaidi100/server.py "$port" stubs/kuaidi100/data.json &
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 &
cat > "$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run; fastcgi_temp_path $run; proxy_temp_path $run; uwsgi_temp_path $run; scgi_temp_path $run;
  server {
    listen 127.0.0.1:8080;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
EOF
nginx -p "$run" -c "$run/nginx.conf" &
wait
