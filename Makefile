# Builds the program and its tests with Mono's xbuild; `make test` runs the tests and
# `make run` starts the program, both under Xvfb.
RUN = xvfb-run -a

all:
	xbuild /nologo /v:minimal tests/VistaBatterySaver.Tests.csproj

test: all
	$(RUN) nunit-console -nologo tests/bin/Debug/VistaBatterySaver.Tests.dll

run: all
	$(RUN) mono src/bin/Debug/VistaBatterySaver.exe

.PHONY: all test run
