/* Stand-in for Windows' gdi32.dll, as the GPU scheduler: each process's priority class is kept
   in a file per process ID in the temp folder, so that every process sees the same class. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

static FILE *open_class(void *h, const char *mode) {
    const char *dir = getenv("TMPDIR");
    char path[4096];
    snprintf(path, sizeof path, "%s/gpuclass.%d", dir ? dir : "/tmp", (int)(intptr_t)h);
    return fopen(path, mode);
}

int D3DKMTGetProcessSchedulingPriorityClass(void *h, int *value) {
    FILE *f = open_class(h, "r");
    *value = 2; /* NORMAL */
    if (f) {
        fscanf(f, "%d", value);
        fclose(f);
    }
    return 0;
}

int D3DKMTSetProcessSchedulingPriorityClass(void *h, int value) {
    if (value < 0 || value > 5)
        return (int)0xC000000D; /* STATUS_INVALID_PARAMETER */
    FILE *f = open_class(h, "w");
    if (!f)
        return (int)0xC0000001; /* STATUS_UNSUCCESSFUL */
    fprintf(f, "%d\n", value);
    fclose(f);
    return 0;
}
