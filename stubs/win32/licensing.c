/* Stand-in for the kernel32 function the licence layer imports besides those of kernel32.c:
   GetModuleFileName, the path of a module of this process. */
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "win32stub.h"

#define ERROR_INSUFFICIENT_BUFFER 122

/* GetModuleFileName(module, fileName, size): the program file for a null module, else the file mapped
   into this process at the module's address (as /proc/self/maps lists it); copies at most size - 1
   characters and gives the length copied (size, with ERROR_INSUFFICIENT_BUFFER, when cut). */
unsigned int GetModuleFileName(intptr_t module, char *fileName, int size)
{
    char path[PATH_MAX] = "";
    char line[PATH_MAX + 128];
    if (module == 0)
    {
        ssize_t length = readlink("/proc/self/exe", path, sizeof(path) - 1);
        path[length < 0 ? 0 : length] = '\0';
    }
    else
    {
        FILE *maps = fopen("/proc/self/maps", "r");
        while (maps != NULL && path[0] == '\0' && fgets(line, sizeof(line), maps) != NULL)
        {
            char *file = strchr(line, '/');
            if (file != NULL && (intptr_t)strtoul(line, NULL, 16) == module)
            {
                file[strcspn(file, "\n")] = '\0';
                strcpy(path, file);
            }
        }
        if (maps != NULL)
        {
            fclose(maps);
        }
    }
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
