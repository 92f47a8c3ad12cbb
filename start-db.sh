#!/usr/bin/env bash
# Starts MariaDB on this machine (127.0.0.1 only) where none runs yet, and loads src/schema.sql
# into the database ralrotix, for the user ralrotix that the App.config files name.
set -euo pipefail
cd "$(dirname "$0")"
if ! mysqladmin ping --silent > /dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    (mysqld_safe --bind-address=127.0.0.1 > /dev/null 2>&1 &)
    for i in $(seq 60); do
        mysqladmin ping --silent > /dev/null 2>&1 && break
        sleep 1
    done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS ralrotix;
          CREATE USER IF NOT EXISTS 'ralrotix'@'localhost' IDENTIFIED BY 'ralrotix';
          GRANT ALL ON ralrotix.* TO 'ralrotix'@'localhost';"
mysql ralrotix < src/schema.sql
