#!/bin/bash
# Starts the stand-in of the portal web application (stubs/site) on 127.0.0.1:$PORTAL_PORT (default 8086):
# nginx-light in front of mono-fastcgi-server4, with the built assemblies in site/bin and a SQLite
# "default" database made from the project's T_PTL_MODULE schema. Build first; stop it with site-stop.sh.
set -e
cd "$(dirname "$0")"
PORT=${PORTAL_PORT:-8086}
RUN=$PWD/.run
SITE=$PWD/site
bash site-stop.sh
mkdir -p "$RUN" site/bin site/App_Data
cp ../src/bin/Debug/net48/VALRELIO.*.dll site/bin/
rm -f site/App_Data/portal.db
sqlite3 site/App_Data/portal.db < ../src/VALRELIO.Portal/Schema/T_PTL_MODULE.sql
cat > "$RUN/nginx.conf" <<CONF
user root;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$RUN/fastcgi.sock;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix:"$RUN/fastcgi.sock" > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -p "$RUN" -e "$RUN/error.log" -c "$RUN/nginx.conf"
for i in $(seq 60); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/Portal/Error/NoAuthPage.htm" && echo "portal site on http://127.0.0.1:$PORT/" && exit 0
    sleep 1
done
echo "portal site did not start; see $RUN" >&2
exit 1
