/* Stand-in for the kernel32 function the licence layer imports besides those of kernel32.c:
   GetModuleFileName, the path of the program file of this process. */
#include <limits.h>
#include <string.h>
#include <unistd.h>
#include "win32stub.h"

#define ERROR_INSUFFICIENT_BUFFER 122

/* GetModuleFileName(module, fileName, size): the program file (the plug-in asks only for the null
   module, the program itself); copies at most size - 1 characters and gives the length copied (size,
   with ERROR_INSUFFICIENT_BUFFER, when cut). */
unsigned int GetModuleFileName(intptr_t module, char *fileName, int size)
{
    char path[PATH_MAX] = "";
    ssize_t linked = readlink("/proc/self/exe", path, sizeof(path) - 1);
    path[linked < 0 ? 0 : linked] = '\0';
    if (path[0] == '\0' || size <= 0)
    {
        win32_set_last_error(path[0] == '\0' ? ERROR_MOD_NOT_FOUND : ERROR_INSUFFICIENT_BUFFER);
        return 0;
    }
    size_t length = strlen(path);
    if (length >= (size_t)size)
    {
        memcpy(fileName, path, size - 1);
        fileName[size - 1] = '\0';
        win32_set_last_error(ERROR_INSUFFICIENT_BUFFER);
        return (unsigned int)size;
    }
    memcpy(fileName, path, length + 1);
    win32_set_last_error(ERROR_SUCCESS);
    return (unsigned int)length;
}
