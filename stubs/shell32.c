/* Stand-in for the Windows shell (shell32.dll), which can't be had here: built into
 * libshell32.so, which Mono loads for [DllImport("shell32.dll")] through LD_LIBRARY_PATH.
 * ShellExecute opens the document with xdg-open and returns at once, as the shell does. */
#include <limits.h>
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

void *ShellExecute(void *hwnd, const char *operation, const char *file, const char *parameters,
                   const char *directory, int show)
{
	char path[PATH_MAX];
	if (!realpath(file, path))
		return (void *)(intptr_t)2; /* ERROR_FILE_NOT_FOUND */
	pid_t pid = fork();
	if (pid == 0) {
		execlp("xdg-open", "xdg-open", path, (char *)NULL);
		_exit(127);
	}
	return (void *)(intptr_t)(pid > 0 ? 42 : 31); /* above 32 is success; 31: no association */
}
