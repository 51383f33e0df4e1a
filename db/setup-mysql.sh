#!/usr/bin/env bash
# Sets up the MySQL job on this machine (as root): MariaDB, unixODBC and the odbc-mariadb
# driver, the database jalnefencrm made anew from db/mysql.sql, and the DSN "MySQL DataConn".
set -euo pipefail
cd "$(dirname "$0")"
dpkg -s mariadb-server unixodbc odbc-mariadb >/dev/null 2>&1 ||
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server unixodbc odbc-mariadb
mysqladmin ping >/dev/null 2>&1 || service mariadb start
# The ODBC driver reaches the server over TCP, where root has no unix_socket sign-in.
mysql -e "ALTER USER root@localhost IDENTIFIED VIA unix_socket OR mysql_native_password USING PASSWORD('')"
mysql -e "DROP DATABASE IF EXISTS jalnefencrm; CREATE DATABASE jalnefencrm"
mysql jalnefencrm < mysql.sql
odbcinst -i -s -l -f odbc.ini
