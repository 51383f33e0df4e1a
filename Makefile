# Builds the program and the stand-ins in stubs/, runs the tests, starts the program.
OUT := src/bin/Debug/net48
export LD_LIBRARY_PATH := $(CURDIR)/stubs:$(LD_LIBRARY_PATH)
XVFB := $(if $(DISPLAY),,xvfb-run -a)

.PHONY: stubs test run
stubs: stubs/libshell32.so

stubs/libshell32.so: stubs/shell32.c
	gcc -shared -fPIC -O2 -Wall -o $@ $<

test: stubs
	$(XVFB) dotnet test tests

run: stubs
	dotnet build src
	cd $(OUT) && $(XVFB) mono DataGenerate.exe
