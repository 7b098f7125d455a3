#!/usr/bin/env bash
# Podatelna: sestavení, testy, spuštění programu a příkladu se zástupnými službami (README.md).
set -euo pipefail
cd "$(dirname "$0")"
ISDS_PORT=8765
CMD=001_cmd/src/Podatelna/Podatelna/cmd/bin/Debug/net48
PRIKLAD=examples/Priklad/bin/Debug/net48
ISDS_PID=/tmp/podatelna-isds.pid

pripravit() {
  if ! command -v mono >/dev/null; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel >/dev/null
  fi
  dotnet build Podatelna.sln -v q -nologo
}

isds() { # zástupce ISDS na 127.0.0.1:$ISDS_PORT, pokud neběží
  if ! (exec 3<>/dev/tcp/127.0.0.1/$ISDS_PORT) 2>/dev/null; then
    nohup python3 stubs/isds/isds.py $ISDS_PORT >/tmp/podatelna-isds.log 2>&1 </dev/null &
    echo $! >"$ISDS_PID"
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$ISDS_PORT) 2>/dev/null && return; sleep 0.2; done
    echo "Zástupce ISDS se nespustil (/tmp/podatelna-isds.log)" >&2; exit 1
  fi
}

case "${1:-}" in
  test)
    pripravit
    bash stubs/SqlServer/db.sh --znovu
    pkill -F "$ISDS_PID" -f stubs/isds/isds.py 2>/dev/null && sleep 0.5 || true # jen zástupce spuštěný tímto skriptem
    isds
    set +e
    dotnet test tests/Podatelna.Tests --no-build -nologo | tee /tmp/podatelna-test.log
    rc=${PIPESTATUS[0]}
    sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' /tmp/podatelna-test.log
    exit $rc ;;
  sluzby)
    bash stubs/SqlServer/db.sh
    isds ;;
  start)
    shift
    pripravit >/dev/null
    bash stubs/SqlServer/db.sh
    isds
    dir=$CMD
    if [ "${1:-}" = "-c" ]; then
      dir=$(mktemp -d); trap 'rm -rf "$dir"' EXIT
      cp -r "$CMD"/. "$dir"; cp "$2" "$dir/tisnet.config.json"; shift 2
    fi
    mono "$dir/PodatelnaCmd.exe" "$@" ;;
  priklad)
    shift
    pripravit >/dev/null
    bash stubs/SqlServer/db.sh
    isds
    mono "$PRIKLAD/Priklad.exe" "$@" ;;
  *)
    echo "Použití: bash podatelna.sh test | sluzby | start [-c tisnet.config.json] -o|-p | priklad ARGUMENTY" >&2
    exit 2 ;;
esac
