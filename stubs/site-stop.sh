#!/bin/bash
# Stops the stand-in of the portal web application started by site-start.sh.
cd "$(dirname "$0")"
for pid in .run/nginx.pid .run/fastcgi.pid; do
    [ -f $pid ] && kill $(cat $pid) 2>/dev/null
    rm -f $pid
done
rm -f .run/fastcgi.sock
exit 0
