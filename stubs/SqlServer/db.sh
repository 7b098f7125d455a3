#!/bin/bash
# Databáze pro zástupce SQL Serveru: MariaDB s databází spisovka, schématem a demo daty.
# db.sh          nainstaluje a spustí MariaDB, schéma a demo data nahraje, jen když schéma chybí
# db.sh --znovu  schéma i demo data nahraje znovu
set -e
cd "$(dirname "$0")/../.."

if ! command -v mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 60); do
        mariadb-admin ping --silent >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb-admin ping --silent >/dev/null
fi

mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS spisovka CHARACTER SET utf8mb4 COLLATE utf8mb4_czech_ci;
CREATE USER IF NOT EXISTS 'podatelna'@'127.0.0.1' IDENTIFIED BY 'podatelna';
CREATE USER IF NOT EXISTS 'podatelna'@'localhost' IDENTIFIED BY 'podatelna';
GRANT ALL ON spisovka.* TO 'podatelna'@'127.0.0.1';
GRANT ALL ON spisovka.* TO 'podatelna'@'localhost';
SQL

schema=$(mariadb -N spisovka -e "SHOW TABLES LIKE 'CiselnikTypZmeny'")
if [ "$1" = "--znovu" ] || [ -z "$schema" ]; then
    mariadb spisovka < knihovny/belvanor/Belvanor.Spisovka/Schema.sql
    mariadb spisovka < stubs/demo.sql
    echo "Schéma a demo data nahrána."
fi
