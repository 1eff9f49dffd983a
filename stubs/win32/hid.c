/* Stand-in for the Windows DLL HID.dll: the HID class functions the dongle driver imports. No HID
   device exists here (the dongle is absent): no handle is a HID device, so no preparsed data is ever
   handed out and every feature report fails. */
#include "win32stub.h"

#include <string.h>

#define HIDP_STATUS_INVALID_PREPARSED_DATA ((int)0xC0110001u)

/* The interface class GUID of HID devices, {4D1E55B2-F16F-11CF-88CB-001111000030}. */
static const unsigned char hid_interface_guid[16] = { 0xB2, 0x55, 0x1E, 0x4D, 0x6F, 0xF1, 0xCF, 0x11, 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 };

int HidD_GetHidGuid(unsigned char *guid)
{
    memcpy(guid, hid_interface_guid, sizeof(hid_interface_guid));
    return 0;
}

/* Fails for every handle: a file handle is not a HID device, anything else is no handle. */
static int fail_for_handle(intptr_t handle)
{
    win32_set_last_error(win32_handle_kind(handle) == HANDLE_FILE ? ERROR_INVALID_FUNCTION : ERROR_INVALID_HANDLE);
    return 0;
}

int HidD_GetAttributes(intptr_t device, void *attributes)
{
    return fail_for_handle(device);
}

int HidD_GetPreparsedData(intptr_t device, intptr_t *preparsed_data)
{
    return fail_for_handle(device);
}

int HidD_FreePreparsedData(intptr_t preparsed_data)
{
    win32_set_last_error(ERROR_INVALID_PARAMETER);
    return 0;
}

int HidP_GetCaps(intptr_t preparsed_data, void *capabilities)
{
    return HIDP_STATUS_INVALID_PREPARSED_DATA;
}

int HidD_SetFeature(intptr_t device, const unsigned char *report, int length)
{
    return fail_for_handle(device);
}

int HidD_GetFeature(intptr_t device, unsigned char *report, int length)
{
    return fail_for_handle(device);
}
