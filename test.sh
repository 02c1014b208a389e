#!/bin/bash
# Starts ./run.sh in a process group of its own, runs the tests against it, then stops it
cd "$(dirname "$0")"
setsid ./run.sh > run.log 2>&1 &
group=$!
for i in $(seq 120); do curl -sf -d '' http://localhost:8080/Service1.asmx/HelloWorld > /dev/null && break; sleep 1; done
dotnet test tests
result=$?
kill -- -$group
wait
exit $result
