#!/bin/sh
# Plain stand-in for Kettle's pan.sh (runs a transformation file), which 041's report jobs (MICommonJob) start
# from the Kettle.Home setting: Kettle is not installed here. It records what it was asked to run, one line a
# run with the time and the arguments (-file=... -level=...), in runs.log beside it (or $KETTLE_RUN_LOG).
echo "$(date '+%Y-%m-%d %H:%M:%S') ${KETTLE_TOOL:-pan} $*" >> "${KETTLE_RUN_LOG:-$(dirname "$0")/runs.log}"
