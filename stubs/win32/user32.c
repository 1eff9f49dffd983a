/* Stand-in for the Windows DLL user32.dll: the window, hook and input functions the plug-in imports,
   for a process that has no Win32 windows and no Win32 message loop. Hooks are kept in a table and
   get a handle, but no Win32 message ever reaches them, so they are never called back. */
#include "win32stub.h"

#include <stdio.h>

#define WH_MIN (-1)
#define WH_MAX 14

/* SetWindowsHookEx(type, procedure, module, thread id): installs a hook (the handle table keeps its
   procedure) and returns its handle. */
int SetWindowsHookEx(int type, void *procedure, intptr_t module, int thread_id)
{
    if (type < WH_MIN || type > WH_MAX)
    {
        win32_set_last_error(ERROR_INVALID_HOOK_FILTER);
        return 0;
    }
    if (procedure == NULL)
    {
        win32_set_last_error(ERROR_INVALID_FILTER_PROC);
        return 0;
    }
    intptr_t handle = win32_handle_add(HANDLE_HOOK, procedure);
    if (handle == 0)
    {
        win32_set_last_error(ERROR_NOT_ENOUGH_MEMORY);
        return 0;
    }
    win32_set_last_error(ERROR_SUCCESS);
    return (int)handle;
}

int UnhookWindowsHookEx(int handle)
{
    if (win32_handle_remove(handle, HANDLE_HOOK) == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HOOK_HANDLE);
        return 0;
    }
    return 1;
}

/* CallNextHookEx(hook, code, wParam, lParam): returns what the next hook in the chain returns; no
   hook ever runs in a chain here, so there is no next hook and the answer is 0. */
int CallNextHookEx(int handle, int code, int w_param, void *l_param)
{
    return 0;
}

/* No Win32 window exists: there is no foreground window, and no window handle is valid. */
intptr_t GetForegroundWindow(void)
{
    return 0;
}

int SetForegroundWindow(int window)
{
    win32_set_last_error(ERROR_INVALID_WINDOW_HANDLE);
    return 0;
}

intptr_t GetParent(intptr_t window)
{
    win32_set_last_error(ERROR_INVALID_WINDOW_HANDLE);
    return 0;
}

int EnableWindow(intptr_t window, int enable)
{
    win32_set_last_error(ERROR_INVALID_WINDOW_HANDLE);
    return 0;
}

/* GetDoubleClickTime(): the double-click time in milliseconds of this machine's Windows Forms (Mono's
   X11 driver uses 500 ms and offers no setting for it). */
int GetDoubleClickTime(void)
{
    return 500;
}

/* PrivateExtractIcons(file, index, width, height, icons, ids, count, flags): the stand-in decodes no
   icon format, so a file that opens holds no icon it can hand out (0, as a file without icons gives);
   a file that does not open gives -1. */
int PrivateExtractIcons(const char *file_name, int index, int width, int height, intptr_t *icons, int *ids, int count, int flags)
{
    FILE *stream = file_name == NULL ? NULL : fopen(file_name, "rb");
    if (stream == NULL)
    {
        win32_set_last_error(ERROR_FILE_NOT_FOUND);
        return -1;
    }
    fclose(stream);
    return 0;
}
