#!/bin/sh
# Stand-in for the Drameria client program: records the argument it was started with in the file
# named by DRAMERIA_STANDIN_LOG (default drameria-standin.log).
echo "$*" >> "${DRAMERIA_STANDIN_LOG:-drameria-standin.log}"
