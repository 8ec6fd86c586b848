# Sourced by .ci/run: installs (if missing) and starts, on 127.0.0.1 only, the database servers the
# MySQL (008) and Firebird (007) plug-in tests run against, and exports where they are:
#   TORLATRA_MYSQL_HOST/PORT/USER/PASSWORD   MariaDB (speaks MySQL's protocol)
#   TORLATRA_FB_HOST/USER/PASSWORD/DIR       Firebird 3.0; DIR is a folder the server can write databases in
# Runs as root. Fast when the servers already run.

_torlatra_wait() { # $1 = description, rest = command that succeeds once the server answers
    local what="$1"; shift
    for _ in $(seq 1 60); do "$@" >/dev/null 2>&1 && return 0; sleep 1; done
    echo "servers.sh: $what did not start" >&2; return 1
}

_torlatra_apt_updated=
_torlatra_apt_install() {
    [ -n "$_torlatra_apt_updated" ] || { apt-get update -qq && _torlatra_apt_updated=1; }
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "$@" >/dev/null
}

# ---- MariaDB ----
export TORLATRA_MYSQL_HOST=127.0.0.1 TORLATRA_MYSQL_PORT=3306
export TORLATRA_MYSQL_USER=torlatra TORLATRA_MYSQL_PASSWORD=torlatra_test_pw
command -v mysqld_safe >/dev/null || _torlatra_apt_install mariadb-server mariadb-client
if ! mysqladmin -uroot ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (setsid mysqld_safe --bind-address=127.0.0.1 --port="$TORLATRA_MYSQL_PORT" >/dev/null 2>&1 &)
    _torlatra_wait MariaDB mysqladmin -uroot ping
fi
mysql -uroot -e "CREATE USER IF NOT EXISTS '$TORLATRA_MYSQL_USER'@'localhost' IDENTIFIED BY '$TORLATRA_MYSQL_PASSWORD';
  CREATE USER IF NOT EXISTS '$TORLATRA_MYSQL_USER'@'127.0.0.1' IDENTIFIED BY '$TORLATRA_MYSQL_PASSWORD';
  GRANT ALL ON *.* TO '$TORLATRA_MYSQL_USER'@'localhost' WITH GRANT OPTION;
  GRANT ALL ON *.* TO '$TORLATRA_MYSQL_USER'@'127.0.0.1' WITH GRANT OPTION;"

# ---- Firebird 3.0 ----
if [ ! -x /usr/sbin/fbguard ]; then
    echo "firebird3.0-server shared/firebird/enabled boolean true" | debconf-set-selections
    _torlatra_apt_install firebird3.0-server
fi
export TORLATRA_FB_HOST=127.0.0.1 TORLATRA_FB_USER=SYSDBA
export TORLATRA_FB_PASSWORD="$(sed -n 's/^ISC_PASSWORD="\{0,1\}\([^"]*\)"\{0,1\}$/\1/p' /etc/firebird/3.0/SYSDBA.password)"
export TORLATRA_FB_DIR=/var/lib/torlatra-fb-tests
mkdir -p "$TORLATRA_FB_DIR" && chown firebird:firebird "$TORLATRA_FB_DIR"
if ! pgrep -x fbguard >/dev/null; then
    # RemoteBindAddress keeps the server on 127.0.0.1
    sed -i 's/^#\{0,1\}[[:space:]]*RemoteBindAddress[[:space:]]*=.*/RemoteBindAddress = 127.0.0.1/' /etc/firebird/3.0/firebird.conf
    su -s /bin/sh firebird -c "/usr/sbin/fbguard -daemon -forever"
    _torlatra_wait Firebird bash -c 'exec 3<>/dev/tcp/127.0.0.1/3050'
fi
