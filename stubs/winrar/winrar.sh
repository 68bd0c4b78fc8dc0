#!/usr/bin/env bash
# Stand-in for WinRAR, which the rar branches of zip and unzip run (WinRAR is another program and is
# not part of this project). It takes the two command lines the code gives WinRAR and hands the work
# to libarchive's bsdtar (Debian package libarchive-tools); paths in them may carry "\":
#   a "<archive>" "<item>" ... -r   writes the archive of the items, each stored under its full path
#                                   without the root, as WinRAR stores it; no free program writes
#                                   RAR, so this writes a zip-format archive under the name given.
#   X "<archive>" "<folder>\" -y    extracts the archive (RAR included) into the folder, with the
#                                   paths stored in it.
set -e
command=$1; shift
args=()
for arg in "$@"; do
  case "$arg" in -*) ;; *) args+=("${arg//\\//}") ;; esac
done
case "$command" in
  a)
    archive=${args[0]}
    items=()
    for item in "${args[@]:1}"; do items+=("${item#/}"); done
    exec bsdtar --format zip -cf "$archive" -C / "${items[@]}"
    ;;
  X|x)
    mkdir -p "${args[1]}"
    exec bsdtar -xf "${args[0]}" -C "${args[1]}"
    ;;
esac
echo "winrar stand-in: unknown command $command" >&2
exit 1
