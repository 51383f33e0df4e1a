# Builds the program and the stand-ins in stubs/, runs the tests, starts the program.
OUT := src/bin/Debug/net48
export LD_LIBRARY_PATH := $(CURDIR)/stubs:$(LD_LIBRARY_PATH)
XVFB := $(if $(DISPLAY),,xvfb-run -a)

.PHONY: stubs test run
stubs: stubs/libshell32.so stubs/libclntsh.so

stubs/libshell32.so: stubs/shell32.c
	gcc -shared -fPIC -O2 -Wall -o $@ $<

stubs/libclntsh.so: stubs/oci.c
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lsqlite3

test: stubs
	$(XVFB) dotnet test tests

# The SQL Server stand-in listens on 127.0.0.1:14330 while the program runs, keeping data/;
# data/oracle.db is the Oracle stand-in's database.
run: stubs
	dotnet build src
	mkdir -p data
	[ -f data/oracle.db ] || sqlite3 data/oracle.db < db/oracle.sql
	python3 stubs/tds_server.py 14330 data db/sqlserver.sql & trap 'kill $$!' EXIT; trap 'exit 1' INT TERM; \
	cd $(OUT) && $(XVFB) mono DataGenerate.exe
