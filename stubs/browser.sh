#!/bin/sh
# Stand-in for the default browser: records each URL it is asked to open, one a line, in $BROWSER_LOG.
echo "$1" >> "${BROWSER_LOG:-/tmp/pdu-browser.log}"
