#!/bin/sh
# Plain stand-in for Kettle's kitchen.sh (runs a job file), as pan.sh beside it: records the run in runs.log.
KETTLE_TOOL=kitchen exec "$(dirname "$0")/pan.sh" "$@"
