# Sourced by .ci/run: starts Azurite's blob service on 127.0.0.1 for the Azure provider tests.
AZURITE_BLOB_PORT=${AZURITE_BLOB_PORT:-10000}
export AZURITE_BLOB_PORT
AZURITE_DIR=$(mktemp -d)
(cd "$AZURITE_DIR" && npm init -y >/dev/null && npm install azurite@3.37.0 --no-fund --no-audit --loglevel=error >/dev/null)
# Without --disableTelemetry it reaches for the internet; without --skipApiVersionCheck it refuses
# the API version of the Blobs SDK the program uses.
"$AZURITE_DIR/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort "$AZURITE_BLOB_PORT" \
  --location "$AZURITE_DIR/data" --disableTelemetry --skipApiVersionCheck --loose > "$AZURITE_DIR/azurite.log" 2>&1 &
CI_PIDS+=($!)
for attempt in $(seq 1 100); do
  curl -s -o /dev/null "http://127.0.0.1:$AZURITE_BLOB_PORT/" && break
  sleep 0.2
done
