#!/usr/bin/env bash
# Installs what a new machine lacks: Mono, the FastCGI server, nginx, bsdtar, a font for System.Drawing.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-devel mono-fastcgi-server4 nginx-light libarchive-tools fonts-dejavu-core
