#!/usr/bin/env bash
# Starts the stand-ins of the launcher's remote store on this machine, once (a second run
# reuses them), and lays the store's content into both: sshd from Debian's openssh-server for
# SFTP, and s3rver from npm for S3. Needs root, for the store's account and sshd.
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
run=/tmp/gartafen-stubs
store=/srv/gartafen
mkdir -p "$run" /run/sshd
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

if ! listening 2222; then
    id gartafen >/dev/null 2>&1 || useradd -m -d "$store" -s /bin/sh gartafen
    echo 'gartafen:Sftp-Store-2026' | chpasswd
    [ -f "$run/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$run/ssh_host_ed25519_key"
    /usr/sbin/sshd -f "$stubs/sshd_config" -h "$run/ssh_host_ed25519_key" -o PidFile="$run/sshd.pid" -E "$run/sshd.log"
fi
if ! listening 4568; then
    [ -d "$stubs/node_modules/s3rver" ] || npm ci --prefix "$stubs" --no-audit --no-fund >/dev/null
    nohup node "$stubs/node_modules/.bin/s3rver" -d "$run/s3" -a 127.0.0.1 -p 4568 \
        --configure-bucket gartafen >"$run/s3rver.log" 2>&1 &
fi
for port in 2222 4568; do
    for _ in $(seq 50); do listening $port && break; sleep 0.2; done
done

# The store's content, from small sample files: the member's settings, the versions, and the
# zips at the paths MemberConfig.json gives.
content="$run/content"
rm -rf "$content" && mkdir -p "$content/Config/MEMBER1" "$run/files"
cp "$stubs/store/MemberConfig.json" "$content/Config/MEMBER1/"
cp "$stubs/store/Version.json" "$content/"
zipof() { # zipof ZIP FILE... : FILE holds a line naming itself
    local zip=$1; shift
    mkdir -p "$(dirname "$content/$zip")"
    (cd "$run/files" && rm -f ./* && for f in "$@"; do echo "sample $f" > "$f"; done &&
        python3 -m zipfile -c "$content/$zip" "$@")
}
zipof Launcher/Launcher.zip GartaFen.exe.config
zipof Masters/Masters.zip NSE_Securities.txt
zipof ErrorCodes/ErrorCodes.zip ErrorCodes.dat
zipof BhavCopy/BhavCopy.zip BhavCopy.csv
zipof Misc/Misc.zip Misc.txt
for app in DIET:DietClient TWS:RALNEBEXClient CNT:RALNEBEXCNT Admin:RALNEBEXAdmin; do
    zipof "Application/${app%%:*}/${app#*:}.zip" "${app#*:}.dll" Release.txt
done

rm -rf "${store:?}"/* && cp -r "$content"/. "$store/" && chown -R gartafen "$store"
# A member whose settings the S3 store serves has them name S3 as the source.
sed -i 's/"SourceType": "SFTP"/"SourceType": "S3"/' "$content/Config/MEMBER1/MemberConfig.json"
(cd "$content" && find . -type f | while read -r f; do
    curl -sf -X PUT --data-binary "@$f" "http://127.0.0.1:4568/gartafen/${f#./}" >/dev/null
done)
