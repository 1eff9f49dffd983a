/* Stand-in for the Windows DLL user32.dll: the window, hook and input functions the plug-in imports,
   for a process that has no Win32 windows and no Win32 message loop. Hooks are kept in a table and
   get a handle, but no Win32 message ever reaches them, so they are never called back. */
#include "win32stub.h"

#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WH_MIN (-1)
#define WH_MAX 14

struct hook
{
    int type;
    void *procedure;
    intptr_t module;
    int thread_id;
};

/* SetWindowsHookEx(type, procedure, module, thread id): installs a hook and returns its handle. */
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
    struct hook *hook = malloc(sizeof(struct hook));
    hook->type = type;
    hook->procedure = procedure;
    hook->module = module;
    hook->thread_id = thread_id;
    intptr_t handle = win32_handle_add(HANDLE_HOOK, hook);
    if (handle == 0)
    {
        free(hook);
        win32_set_last_error(ERROR_NOT_ENOUGH_MEMORY);
        return 0;
    }
    win32_set_last_error(ERROR_SUCCESS);
    return (int)handle;
}

int UnhookWindowsHookEx(int handle)
{
    struct hook *hook = win32_handle_remove(handle, HANDLE_HOOK);
    if (hook == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HOOK_HANDLE);
        return 0;
    }
    free(hook);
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

/* PrivateExtractIcons: icons of an .ico file (one icon, made of images of several sizes) or of the
   icon groups in the resources of a Windows .exe/.dll file, at the size asked for. On Mono an icon
   handle is a libgdiplus image (Icon.FromHandle clones it), so each icon is handed out as one, made
   by the libgdiplus that System.Drawing has loaded and started (as any Windows Forms control does). */

#define RT_ICON 3
#define RT_GROUP_ICON 14
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

struct file_data
{
    unsigned char *bytes;
    uint32_t size;
    uint32_t resource_offset;
    uint32_t section_offset;
    uint32_t section_count;
};

static uint32_t read16(const struct file_data *file, uint32_t offset)
{
    return offset + 2 <= file->size ? (uint32_t)(file->bytes[offset] | file->bytes[offset + 1] << 8) : 0;
}

static uint32_t read32(const struct file_data *file, uint32_t offset)
{
    return offset + 4 <= file->size ? read16(file, offset) | read16(file, offset + 2) << 16 : 0;
}

/* The file offset of a relative virtual address of a PE image, or 0. */
static uint32_t rva_to_offset(const struct file_data *file, uint32_t rva)
{
    for (uint32_t i = 0; i < file->section_count; i++)
    {
        uint32_t section = file->section_offset + i * 40;
        uint32_t address = read32(file, section + 12);
        uint32_t length = read32(file, section + 8) > read32(file, section + 16) ? read32(file, section + 8) : read32(file, section + 16);
        if (rva >= address && rva - address < length)
        {
            return rva - address + read32(file, section + 20);
        }
    }
    return 0;
}

/* Finds the resource directory of a PE image; false when the file has none. */
static int find_resources(struct file_data *file)
{
    uint32_t header = read32(file, 0x3C);
    if (read16(file, 0) != 0x5A4D || read32(file, header) != 0x4550)
    {
        return 0;
    }
    uint32_t optional = header + 24;
    uint32_t directories = optional + (read16(file, optional) == 0x20B ? 112 : 96);
    file->section_count = read16(file, header + 6);
    file->section_offset = optional + read16(file, header + 20);
    file->resource_offset = rva_to_offset(file, read32(file, directories + 2 * 8));
    return file->resource_offset != 0;
}

/* The entry at a position of a resource directory: its name or id, and where it points (relative to
   the resource directory); false past the end. Named entries come first, as in the directory. */
static int resource_entry(const struct file_data *file, uint32_t directory, uint32_t position, uint32_t *id, uint32_t *target)
{
    uint32_t offset = file->resource_offset + directory;
    if (position >= read16(file, offset + 12) + read16(file, offset + 14))
    {
        return 0;
    }
    *id = read32(file, offset + 16 + position * 8);
    *target = read32(file, offset + 16 + position * 8 + 4);
    return 1;
}

/* The directory (relative to the resource directory) of the resources of a type, or 0. */
static uint32_t resource_type(const struct file_data *file, uint32_t type)
{
    uint32_t id;
    uint32_t target;
    for (uint32_t position = 0; resource_entry(file, 0, position, &id, &target); position++)
    {
        if (id == type && (target & 0x80000000u))
        {
            return target & 0x7FFFFFFFu;
        }
    }
    return 0;
}

/* The data of the resource at a position of a type directory (its first language): file offset and
   size, and the resource id; false past the end. */
static int resource_data(const struct file_data *file, uint32_t type_directory, uint32_t position, uint32_t *offset, uint32_t *size, uint32_t *id)
{
    uint32_t target;
    uint32_t language;
    if (!resource_entry(file, type_directory, position, id, &target))
    {
        return 0;
    }
    while (target & 0x80000000u)
    {
        if (!resource_entry(file, target & 0x7FFFFFFFu, 0, &language, &target))
        {
            return 0;
        }
    }
    *offset = rva_to_offset(file, read32(file, file->resource_offset + target));
    *size = read32(file, file->resource_offset + target + 4);
    return *offset != 0 && (uint64_t)*offset + *size <= file->size;
}

/* The number of icons of the file: 1 for an .ico file, the icon groups of a PE image, or 0. */
static uint32_t icon_count(struct file_data *file)
{
    uint32_t offset;
    uint32_t size;
    uint32_t id;
    uint32_t count = 0;
    if (read16(file, 0) == 0 && read16(file, 2) == 1)
    {
        return read16(file, 4) > 0 ? 1 : 0;
    }
    if (!find_resources(file))
    {
        return 0;
    }
    uint32_t groups = resource_type(file, RT_GROUP_ICON);
    while (groups != 0 && resource_data(file, groups, count, &offset, &size, &id))
    {
        count++;
    }
    return count;
}

/* The image of an icon that best fits a width: the same width (the most colours), else the narrowest
   wider one, else the widest. Directory entries are 16 bytes in an .ico file (ending with the image's
   file offset) and 14 bytes in a PE icon group (ending with the RT_ICON id); 0 when there is none. */
static uint32_t best_image(const struct file_data *file, uint32_t directory, uint32_t entry_size, int width)
{
    uint32_t best = 0;
    long best_rank = 0;
    for (uint32_t i = 0; i < read16(file, directory + 4) && directory + 6 + (i + 1) * entry_size <= file->size; i++)
    {
        uint32_t entry = directory + 6 + i * entry_size;
        int entry_width = file->bytes[entry] == 0 ? 256 : file->bytes[entry];
        long distance = entry_width >= width ? entry_width - width : 1000 + width - entry_width;
        long rank = distance * 100 - (long)read16(file, entry + 6);
        if (best == 0 || rank < best_rank)
        {
            best = entry;
            best_rank = rank;
        }
    }
    return best;
}

typedef int (*create_bitmap_from_file)(const uint16_t *, void **);
typedef int (*create_bitmap_from_scan0)(int, int, int, int, unsigned char *, void **);
typedef int (*get_image_graphics_context)(void *, void **);
typedef int (*draw_image_rect)(void *, void *, int, int, int, int);
typedef int (*delete_object)(void *);

/* Makes a libgdiplus image of width x height from an icon image (a DIB of an .ico file, or a PNG):
   the image is written to a temporary file (as a one-image .ico unless it is a PNG), loaded, and
   scaled when its size differs. */
static intptr_t make_icon(const unsigned char *entry, const unsigned char *image, uint32_t size, int width, int height)
{
    static const unsigned char png_signature[8] = { 0x89, 'P', 'N', 'G', '\r', '\n', 0x1A, '\n' };
    void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (gdiplus == NULL)
    {
        return 0;
    }
    create_bitmap_from_file from_file = (create_bitmap_from_file)dlsym(gdiplus, "GdipCreateBitmapFromFile");
    create_bitmap_from_scan0 from_scan0 = (create_bitmap_from_scan0)dlsym(gdiplus, "GdipCreateBitmapFromScan0");
    get_image_graphics_context graphics_of = (get_image_graphics_context)dlsym(gdiplus, "GdipGetImageGraphicsContext");
    draw_image_rect draw = (draw_image_rect)dlsym(gdiplus, "GdipDrawImageRectI");
    delete_object delete_graphics = (delete_object)dlsym(gdiplus, "GdipDeleteGraphics");
    delete_object dispose_image = (delete_object)dlsym(gdiplus, "GdipDisposeImage");
    int (*image_width)(void *, unsigned int *) = (int (*)(void *, unsigned int *))dlsym(gdiplus, "GdipGetImageWidth");
    int (*image_height)(void *, unsigned int *) = (int (*)(void *, unsigned int *))dlsym(gdiplus, "GdipGetImageHeight");
    char path[] = "/tmp/win32stub-icon-XXXXXX";
    int descriptor = mkstemp(path);
    if (descriptor < 0)
    {
        return 0;
    }
    FILE *temporary = fdopen(descriptor, "wb");
    if (size < 8 || memcmp(image, png_signature, 8) != 0)
    {
        unsigned char header[22] = { 0, 0, 1, 0, 1, 0 };
        memcpy(header + 6, entry, 12);
        header[18] = 22;
        fwrite(header, 1, sizeof(header), temporary);
    }
    fwrite(image, 1, size, temporary);
    fclose(temporary);
    uint16_t wide_path[sizeof(path)];
    for (size_t i = 0; i < sizeof(path); i++)
    {
        wide_path[i] = (uint16_t)(unsigned char)path[i];
    }
    void *loaded = NULL;
    void *icon = NULL;
    void *graphics = NULL;
    unsigned int loaded_width = 0;
    unsigned int loaded_height = 0;
    if (from_file(wide_path, &loaded) == 0)
    {
        image_width(loaded, &loaded_width);
        image_height(loaded, &loaded_height);
        if ((int)loaded_width == width && (int)loaded_height == height)
        {
            icon = loaded;
        }
        else
        {
            if (from_scan0(width, height, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &icon) == 0 && graphics_of(icon, &graphics) == 0)
            {
                draw(graphics, loaded, 0, 0, width, height);
                delete_graphics(graphics);
            }
            dispose_image(loaded);
        }
    }
    unlink(path);
    return (intptr_t)icon;
}

int PrivateExtractIcons(const char *file_name, int index, int width, int height, intptr_t *icons, int *ids, int count, int flags)
{
    struct file_data file = { NULL, 0, 0, 0, 0 };
    FILE *stream = file_name == NULL ? NULL : fopen(file_name, "rb");
    if (stream == NULL)
    {
        win32_set_last_error(ERROR_FILE_NOT_FOUND);
        return -1;
    }
    fseek(stream, 0, SEEK_END);
    file.size = (uint32_t)ftell(stream);
    file.bytes = malloc(file.size + 1);
    fseek(stream, 0, SEEK_SET);
    file.size = (uint32_t)fread(file.bytes, 1, file.size, stream);
    fclose(stream);
    uint32_t total = icon_count(&file);
    int extracted = 0;
    for (int i = 0; icons != NULL && i < count && index >= 0 && (uint32_t)(index + i) < total; i++)
    {
        uint32_t entry = 0;
        uint32_t offset = 0;
        uint32_t size = 0;
        uint32_t id = 0;
        if (read16(&file, 0) == 0)
        {
            entry = best_image(&file, 0, 16, width);
            offset = read32(&file, entry + 12);
            size = read32(&file, entry + 8);
        }
        else
        {
            uint32_t group_offset;
            uint32_t group_size;
            uint32_t group_id;
            uint32_t images = resource_type(&file, RT_ICON);
            if (resource_data(&file, resource_type(&file, RT_GROUP_ICON), index + i, &group_offset, &group_size, &group_id))
            {
                entry = best_image(&file, group_offset, 14, width);
            }
            for (uint32_t position = 0; entry != 0 && images != 0 && resource_data(&file, images, position, &offset, &size, &id); position++)
            {
                if (id == read16(&file, entry + 12))
                {
                    break;
                }
                offset = 0;
            }
        }
        icons[i] = 0;
        if (entry != 0 && offset != 0 && (uint64_t)offset + size <= file.size)
        {
            icons[i] = make_icon(file.bytes + entry, file.bytes + offset, size, width, height);
        }
        if (ids != NULL)
        {
            ids[i] = (int)id;
        }
        extracted += icons[i] != 0;
    }
    free(file.bytes);
    return icons == NULL ? (int)total : extracted;
}
