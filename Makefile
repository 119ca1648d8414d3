# Builds the program, its tests and the stand-ins in stubs/; `make test` runs the tests and
# `make run` starts the program, both under Xvfb with the stand-ins loaded.
STUBS = $(CURDIR)/stubs
LIBS = $(patsubst %,stubs/bin/lib%.so,kernel32 user32 dwmapi wininet powrprof)
SIDEBAR = /Windows Sidebar/sidebar.exe
RUN = xvfb-run -a env LD_LIBRARY_PATH=$(STUBS)/bin LD_PRELOAD=$(STUBS)/bin/libkernel32.so \
	STUB_POWER_FILE=$(STUBS)/powerplans.txt STUB_WMI_FILE=$(STUBS)/wmi.txt http_proxy=http://127.0.0.1:8642

all: $(LIBS)
	xbuild /nologo /v:minimal tests/VistaBatterySaver.Tests.csproj
	install -D stubs/sidebar.exe "$(SIDEBAR)"

stubs/bin/lib%.so: stubs/%.c
	mkdir -p stubs/bin
	gcc -Wall -shared -fPIC -o $@ $< -ldl

test: all
	$(RUN) nunit-console -nologo tests/bin/Debug/VistaBatterySaver.Tests.dll

run: all
	$(RUN) mono src/bin/Debug/VistaBatterySaver.exe

.PHONY: all test run
