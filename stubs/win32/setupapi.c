/* Stand-in for the Windows DLL SetupApi.dll: device information sets over the devices this stand-in
   knows. It knows no device (the dongle is absent), so every set it makes is empty: enumerating one
   ends at once with ERROR_NO_MORE_ITEMS and no interface of it has details. */
#include "win32stub.h"

#include <stddef.h>

struct device_interface_data
{
    int size;
    unsigned char class_guid[16];
    int flags;
    intptr_t reserved;
};

/* What every set holds: the number of its devices, 0. */
static int no_devices;

/* SetupDiGetClassDevsA(class guid, enumerator, parent window, flags): a new set holding the devices
   of the class: none. */
intptr_t SetupDiGetClassDevsA(const unsigned char *class_guid, int enumerator, int parent, int flags)
{
    intptr_t handle = win32_handle_add(HANDLE_DEVICE_INFO_SET, &no_devices);
    if (handle == 0)
    {
        win32_set_last_error(ERROR_NOT_ENOUGH_MEMORY);
        return INVALID_HANDLE_VALUE;
    }
    win32_set_last_error(ERROR_SUCCESS);
    return handle;
}

/* SetupDiEnumDeviceInterfaces(set, device, interface class guid, member index, interface data): the
   set is empty, so every index lies past its end. */
int SetupDiEnumDeviceInterfaces(intptr_t handle, int device, const unsigned char *interface_guid, int member_index, struct device_interface_data *data)
{
    if (win32_handle_get(handle, HANDLE_DEVICE_INFO_SET) == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
    }
    else if (data == NULL || data->size != (int)sizeof(struct device_interface_data))
    {
        win32_set_last_error(ERROR_INVALID_USER_BUFFER);
    }
    else
    {
        win32_set_last_error(ERROR_NO_MORE_ITEMS);
    }
    return 0;
}

/* SetupDiGetDeviceInterfaceDetailA(set, interface data, detail, detail size, required size, device):
   the interface data names no member of the (empty) set. */
int SetupDiGetDeviceInterfaceDetailA(intptr_t handle, const struct device_interface_data *data, void *detail, int detail_size, int *required_size, int device)
{
    if (win32_handle_get(handle, HANDLE_DEVICE_INFO_SET) == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
    }
    else
    {
        win32_set_last_error(ERROR_INVALID_PARAMETER);
    }
    return 0;
}

int SetupDiDestroyDeviceInfoList(intptr_t handle)
{
    if (win32_handle_remove(handle, HANDLE_DEVICE_INFO_SET) == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
        return 0;
    }
    return 1;
}
