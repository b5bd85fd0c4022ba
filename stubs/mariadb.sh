#!/bin/bash
# Stands in for the Oracle database server and its DBA: a local MariaDB (ORACLE sql_mode) with one user and
# database per Oracle user/schema that src/Host/App.config names (the default User, DEMO, YONETICI) plus any
# EXTRA_SCHEMA given. Usage: mariadb.sh start [EXTRA_SCHEMA...] | stop
set -e
STUBS=$(cd "$(dirname "$0")" && pwd)
ROOT=$(dirname "$STUBS")
DATA=$STUBS/data
CONF=$ROOT/src/Host/App.config
SOCK=$DATA/mysqld.sock
PIDF=$DATA/mysqld.pid
key() { sed -n "s/.*key=\"$1\" *value=\"\([^\"]*\)\".*/\1/p" "$CONF" | head -1; }
PORT=$(key Port); DUSER=$(key User); PASS=$(key Password)
PATH=$PATH:/usr/sbin:/usr/bin
SQLMODE=ORACLE,STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,EMPTY_STRING_IS_NULL,NO_BACKSLASH_ESCAPES
if [ "$(id -u)" = 0 ]; then RUNAS=root; else RUNAS=$(id -un); fi
DAEMON=$(command -v mariadbd || command -v mysqld)
sq() { mariadb --no-defaults -uroot --socket="$SOCK" "$@"; }
alive() { sq -N -e 'SELECT 1' >/dev/null 2>&1; }

start() {
  if [ ! -d "$DATA/mysql" ]; then
    mkdir -p "$DATA"
    mysql_install_db --no-defaults --datadir="$DATA" --user="$RUNAS" --lower-case-table-names=1 \
      --auth-root-authentication-method=normal --skip-test-db >"$DATA/install.log" 2>&1
  fi
  if ! alive; then
    nohup "$DAEMON" --no-defaults --datadir="$DATA" --port="$PORT" --socket="$SOCK" --pid-file="$PIDF" \
      --user="$RUNAS" --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_bin \
      --sql-mode="$SQLMODE" --sysdate-is-now --max-recursive-iterations=1000 --skip-log-bin \
      --bind-address=127.0.0.1 --log-error="$DATA/error.log" >/dev/null 2>&1 &
    for i in $(seq 1 60); do alive && break; sleep 1; done
    alive || { echo "MariaDB did not start; see $DATA/error.log" >&2; exit 1; }
  fi
  local kurum=(DEMO "$@") all=("$DUSER" YONETICI DEMO "$@") s u
  # users made by earlier starts also get SELECT on the new schemas
  all+=($(sq -N -e "SELECT User FROM mysql.global_priv WHERE Host='%'"))
  all=($(printf '%s\n' "${all[@]}" | awk '!seen[toupper($0)]++'))
  for s in "${all[@]}"; do
    sq -e "CREATE DATABASE IF NOT EXISTS \`$s\`; CREATE USER IF NOT EXISTS '$s'@'%' IDENTIFIED BY '$PASS';
      ALTER USER '$s'@'%' IDENTIFIED BY '$PASS'; GRANT ALL ON \`$s\`.* TO '$s'@'%';"
  done
  sq -e "DROP USER IF EXISTS ''@'localhost', ''@'$(uname -n)';"
  for u in "${all[@]}"; do for s in "${all[@]}"; do
    [ "$u" = "$s" ] || echo "GRANT SELECT ON \`$s\`.* TO '$u'@'%';"
  done; done | sq
  for s in "$DUSER" YONETICI "${kurum[@]}"; do
    { echo "USE \`$s\`;"; cat "$STUBS/sozluk.sql"
      if [ "$s" = YONETICI ]; then cat "$STUBS/yonetici.sql"
      elif [ "$s" != "$DUSER" ]; then cat "$STUBS/diger_moduller.sql"; fi; } | sq
  done
  echo "MariaDB on 127.0.0.1:$PORT; schemas: ${all[*]}"
}

stop() {
  [ -f "$PIDF" ] || { echo "not running"; return 0; }
  local pid; pid=$(cat "$PIDF")
  kill "$pid" 2>/dev/null || true
  for i in $(seq 1 60); do kill -0 "$pid" 2>/dev/null || break; sleep 1; done
  echo "stopped"
}

case "$1" in
  start) shift; start "$@" ;;
  stop) stop ;;
  *) echo "usage: $0 start [EXTRA_SCHEMA...] | stop" >&2; exit 2 ;;
esac
