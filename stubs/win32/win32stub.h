/* Stand-in for the Windows headers the native stand-in files share: the last-error slot and the
   handle table of kernel32 (kernel32.c), used by the HID, SetupApi, user32 and adui19 stand-ins. */
#ifndef WIN32STUB_H
#define WIN32STUB_H

#include <stdint.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_FUNCTION 1
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_GEN_FAILURE 31
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_TOO_MANY_POSTS 298
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define ERROR_INVALID_HOOK_HANDLE 1404
#define ERROR_INVALID_HOOK_FILTER 1426
#define ERROR_INVALID_FILTER_PROC 1427
#define ERROR_INVALID_USER_BUFFER 1784

#define INVALID_HANDLE_VALUE ((intptr_t)-1)

enum handle_kind
{
    HANDLE_FREE = 0,
    HANDLE_FILE,
    HANDLE_SEMAPHORE,
    HANDLE_DEVICE_INFO_SET,
    HANDLE_HOOK
};

/* Sets the calling thread's last error (also errno, which Mono reads for SetLastError=true imports). */
__attribute__((visibility("hidden"))) void win32_set_last_error(int code);

/* Adds an object to the handle table; returns its handle, or 0 when the table is full. */
__attribute__((visibility("hidden"))) intptr_t win32_handle_add(enum handle_kind kind, void *object);

/* Returns the kind of a handle (HANDLE_FREE when it is not in the table). */
__attribute__((visibility("hidden"))) enum handle_kind win32_handle_kind(intptr_t handle);

/* Returns the object behind a handle of the given kind, or NULL (last error ERROR_INVALID_HANDLE). */
__attribute__((visibility("hidden"))) void *win32_handle_get(intptr_t handle, enum handle_kind kind);

/* Removes a handle of the given kind from the table and returns its object, or NULL. */
__attribute__((visibility("hidden"))) void *win32_handle_remove(intptr_t handle, enum handle_kind kind);

#endif
