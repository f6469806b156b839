/* Stand-in for Windows' kernel32.dll: a process handle is the ID of a live process. */
#include <errno.h>
#include <signal.h>
#include <stdint.h>

void *OpenProcess(unsigned access, int inherit, int pid) {
    if (pid > 0 && (kill(pid, 0) == 0 || errno == EPERM))
        return (void *)(intptr_t)pid;
    errno = 87; /* ERROR_INVALID_PARAMETER */
    return 0;
}

int CloseHandle(void *h) { return 1; }
