#!/bin/bash
# Starts MariaDB (data in data/), the service under fastcgi-mono-server4 and nginx at http://localhost:8080/Service1.asmx
cd "$(dirname "$0")"
dotnet build src/Service.csproj || exit 1
db="--no-defaults --user=root --datadir=$PWD/data"
[ -d data ] || mariadb-install-db $db --auth-root-authentication-method=normal || exit 1
mariadbd $db --socket="$PWD/data/mysqld.sock" --port=3306 --bind-address=localhost --lower-case-table-names=1 &
sql="mariadb --no-defaults --socket=$PWD/data/mysqld.sock -uroot"
for i in $(seq 60); do $sql -e '' 2>/dev/null && break; sleep 1; done
$sql < webfco.sql || exit 1
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
exec nginx -p "$PWD" -c nginx.conf
