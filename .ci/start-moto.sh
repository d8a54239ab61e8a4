# Sourced by .ci/run: starts moto's S3 server on 127.0.0.1 for the S3 provider tests.
# moto is on the machine; its server needs flask_cors, which comes from Debian's package.
S3_TEST_PORT=${S3_TEST_PORT:-15000}
export S3_TEST_PORT
MOTO_DIR=$(mktemp -d)
for attempt in 1 2 3 4 5 6; do
  (cd "$MOTO_DIR" && apt-get download python3-flask-cors >/dev/null 2>&1) && break
  apt-get update -qq >/dev/null 2>&1 || sleep 5
done
dpkg -x "$MOTO_DIR"/python3-flask-cors_*.deb "$MOTO_DIR/x"
PYTHONPATH="$MOTO_DIR/x/usr/lib/python3/dist-packages" moto_server -H 127.0.0.1 -p "$S3_TEST_PORT" > "$MOTO_DIR/moto.log" 2>&1 &
CI_PIDS+=($!)
for attempt in $(seq 1 50); do
  curl -s -o /dev/null "http://127.0.0.1:$S3_TEST_PORT/" && break
  sleep 0.2
done
