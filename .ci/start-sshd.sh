# Sourced by .ci/run: OpenSSH's sshd on 127.0.0.1 for the SFTP tests, with its own config, host key
# and test user. Exports SFTP_PORT, SFTP_USER and SFTP_PASSWORD, which the tests read.
export SFTP_PORT="${SFTP_PORT:-2225}" SFTP_USER="${SFTP_USER:-sshtest}" SFTP_PASSWORD="${SFTP_PASSWORD:-sshtest-pw}"
if [ ! -x /usr/sbin/sshd ]; then
  for attempt in 1 2 3 4 5 6; do
    if apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null; then break; fi
    [ "$attempt" = 6 ] && exit 1
    sleep 10   # apt may be locked by another install
  done
fi
id "$SFTP_USER" >/dev/null 2>&1 || useradd -m -s /bin/bash "$SFTP_USER"
echo "$SFTP_USER:$SFTP_PASSWORD" | chpasswd
SSHD_DIR=$(mktemp -d)
ssh-keygen -q -t ed25519 -N '' -f "$SSHD_DIR/host_key"
cat > "$SSHD_DIR/sshd_config" <<EOF
Port $SFTP_PORT
ListenAddress 127.0.0.1
HostKey $SSHD_DIR/host_key
PidFile $SSHD_DIR/sshd.pid
UsePAM no
PasswordAuthentication yes
KbdInteractiveAuthentication no
PubkeyAuthentication yes
StrictModes no
Subsystem sftp internal-sftp
EOF
mkdir -p /run/sshd
/usr/sbin/sshd -D -f "$SSHD_DIR/sshd_config" -E "$SSHD_DIR/sshd.log" >/dev/null 2>&1 &
CI_PIDS+=($!)
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/$SFTP_PORT") 2>/dev/null && break
  sleep 0.1
done
