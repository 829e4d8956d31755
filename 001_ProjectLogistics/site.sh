#!/usr/bin/env bash
# Starts or stops the web app on 127.0.0.1: nginx in front of fastcgi-mono-server4.
#   site.sh start   (PORT, default 8080; WFSERVER_SEED, default the shipped stubs/seed.xml)
#   site.sh stop
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
site="$here/src/ProjectLogistics"
port="${PORT:-8080}"
run="${TMPDIR:-/tmp}/projectlogistics-$port"

case "${1:-}" in
start)
	[ -f "$site/bin/ProjectLogistics.dll" ] || dotnet build "$site/ProjectLogistics.csproj" >/dev/null
	mkdir -p "$run"
	export WFSERVER_SEED="${WFSERVER_SEED:-$(cd "$here/../stubs" && pwd)/seed.xml}"
	setsid fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1000)) >"$run/mono.log" 2>&1 &
	echo $! >"$run/mono.pid"
	cat >"$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
$( [ "$(id -u)" = 0 ] && echo "user root;" )
events { worker_connections 64; }
http {
	access_log off;
	client_max_body_size 10m;
	client_body_temp_path $run/body;
	fastcgi_temp_path $run/fastcgi;
	proxy_temp_path $run/proxy;
	uwsgi_temp_path $run/uwsgi;
	scgi_temp_path $run/scgi;
	server {
		listen 127.0.0.1:$port;
		root $site;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:$((port + 1000));
		}
	}
}
CONF
	nginx -c "$run/nginx.conf"
	for i in $(seq 1 60); do
		curl -sf -o /dev/null "http://127.0.0.1:$port/NewRequest.aspx?TaskID=S1&UserName=liuyang" && break
		sleep 1
	done
	echo "site on http://127.0.0.1:$port/"
	;;
stop)
	[ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop 2>/dev/null || true
	[ -f "$run/mono.pid" ] && kill -- -"$(cat "$run/mono.pid")" 2>/dev/null || true
	rm -rf "$run"
	;;
*)
	echo "usage: $0 start|stop" >&2
	exit 2
	;;
esac
