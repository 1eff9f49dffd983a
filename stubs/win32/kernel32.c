/* Stand-in for the Windows DLL kernel32.dll: the functions the plug-in imports from it (strings and
   memory, files, named semaphores, last error, modules, threads and processes), done with the POSIX
   calls of this machine. It also keeps the handle table the other stand-in files share. */
#define _GNU_SOURCE
#include "win32stub.h"

#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define HANDLE_BASE 0x100
#define HANDLE_COUNT 1024
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u

struct handle_slot
{
    enum handle_kind kind;
    void *object;
};

struct semaphore
{
    char *name;
    int count;
    int maximum;
    int references;
    pthread_cond_t released;
    struct semaphore *next;
};

static __thread int last_error;
static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;
static struct handle_slot table[HANDLE_COUNT];
static struct semaphore *named_semaphores;

void win32_set_last_error(int code)
{
    last_error = code;
    errno = code;
}

intptr_t win32_handle_add(enum handle_kind kind, void *object)
{
    intptr_t handle = 0;
    pthread_mutex_lock(&table_lock);
    for (int i = 0; i < HANDLE_COUNT; i++)
    {
        if (table[i].kind == HANDLE_FREE)
        {
            table[i].kind = kind;
            table[i].object = object;
            handle = HANDLE_BASE + i * 4;
            break;
        }
    }
    pthread_mutex_unlock(&table_lock);
    return handle;
}

static struct handle_slot *find_slot(intptr_t handle)
{
    intptr_t index = (handle - HANDLE_BASE) / 4;
    if (handle < HANDLE_BASE || (handle - HANDLE_BASE) % 4 != 0 || index >= HANDLE_COUNT || table[index].kind == HANDLE_FREE)
    {
        return NULL;
    }
    return &table[index];
}

enum handle_kind win32_handle_kind(intptr_t handle)
{
    pthread_mutex_lock(&table_lock);
    struct handle_slot *slot = find_slot(handle);
    enum handle_kind kind = slot == NULL ? HANDLE_FREE : slot->kind;
    pthread_mutex_unlock(&table_lock);
    return kind;
}

static void *find_object(intptr_t handle, enum handle_kind kind, int remove)
{
    void *object = NULL;
    pthread_mutex_lock(&table_lock);
    struct handle_slot *slot = find_slot(handle);
    if (slot != NULL && slot->kind == kind)
    {
        object = slot->object;
        if (remove)
        {
            slot->kind = HANDLE_FREE;
            slot->object = NULL;
        }
    }
    pthread_mutex_unlock(&table_lock);
    if (object == NULL)
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
    }
    return object;
}

void *win32_handle_get(intptr_t handle, enum handle_kind kind)
{
    return find_object(handle, kind, 0);
}

void *win32_handle_remove(intptr_t handle, enum handle_kind kind)
{
    return find_object(handle, kind, 1);
}

int GetLastError(void)
{
    return last_error;
}

int lstrlenA(const char *text)
{
    return text == NULL ? 0 : (int)strlen(text);
}

void RtlMoveMemory(void *destination, const void *source, int length)
{
    memmove(destination, source, (size_t)length);
}

static int error_from_errno(int error)
{
    switch (error)
    {
        case ENOENT:
            return ERROR_FILE_NOT_FOUND;
        case ENOTDIR:
            return ERROR_PATH_NOT_FOUND;
        case EACCES:
        case EPERM:
        case EROFS:
            return ERROR_ACCESS_DENIED;
        case EEXIST:
            return ERROR_FILE_EXISTS;
        case ENOMEM:
            return ERROR_NOT_ENOUGH_MEMORY;
        default:
            return ERROR_GEN_FAILURE;
    }
}

/* CreateFileA(name, access, share, security, disposition, attributes, template): opens a file of this
   machine; the handle keeps its descriptor. */
intptr_t CreateFileA(const char *name, unsigned int access, unsigned int share, unsigned int security, unsigned int disposition, unsigned int attributes, unsigned int template_file)
{
    static const int creation[] = { -1, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
    int flags;
    if (name == NULL || disposition < 1 || disposition > 5)
    {
        win32_set_last_error(ERROR_INVALID_PARAMETER);
        return INVALID_HANDLE_VALUE;
    }
    if ((access & GENERIC_READ) && (access & GENERIC_WRITE))
    {
        flags = O_RDWR;
    }
    else if (access & GENERIC_WRITE)
    {
        flags = O_WRONLY;
    }
    else
    {
        flags = O_RDONLY;
    }
    int descriptor = open(name, flags | creation[disposition] | O_CLOEXEC, 0666);
    if (descriptor < 0)
    {
        win32_set_last_error(error_from_errno(errno));
        return INVALID_HANDLE_VALUE;
    }
    int *object = malloc(sizeof(int));
    *object = descriptor;
    intptr_t handle = win32_handle_add(HANDLE_FILE, object);
    if (handle == 0)
    {
        close(descriptor);
        free(object);
        win32_set_last_error(ERROR_NOT_ENOUGH_MEMORY);
        return INVALID_HANDLE_VALUE;
    }
    win32_set_last_error(ERROR_SUCCESS);
    return handle;
}

/* CreateSemaphoreA(security, initial, maximum, name): a semaphore of this process; a name already in
   use opens the same semaphore (last error ERROR_ALREADY_EXISTS). */
intptr_t CreateSemaphoreA(int security, int initial, int maximum, const char *name)
{
    struct semaphore *semaphore = NULL;
    int error = ERROR_SUCCESS;
    if (maximum <= 0 || initial < 0 || initial > maximum)
    {
        win32_set_last_error(ERROR_INVALID_PARAMETER);
        return 0;
    }
    pthread_mutex_lock(&table_lock);
    for (struct semaphore *named = named_semaphores; name != NULL && named != NULL; named = named->next)
    {
        if (strcmp(named->name, name) == 0)
        {
            semaphore = named;
            error = ERROR_ALREADY_EXISTS;
        }
    }
    if (semaphore == NULL)
    {
        semaphore = calloc(1, sizeof(struct semaphore));
        semaphore->count = initial;
        semaphore->maximum = maximum;
        pthread_cond_init(&semaphore->released, NULL);
        if (name != NULL)
        {
            semaphore->name = strdup(name);
            semaphore->next = named_semaphores;
            named_semaphores = semaphore;
        }
    }
    semaphore->references++;
    pthread_mutex_unlock(&table_lock);
    intptr_t handle = win32_handle_add(HANDLE_SEMAPHORE, semaphore);
    win32_set_last_error(handle == 0 ? ERROR_NOT_ENOUGH_MEMORY : error);
    return handle;
}

static void release_semaphore_reference(struct semaphore *semaphore)
{
    pthread_mutex_lock(&table_lock);
    if (--semaphore->references == 0)
    {
        for (struct semaphore **link = &named_semaphores; *link != NULL; link = &(*link)->next)
        {
            if (*link == semaphore)
            {
                *link = semaphore->next;
                break;
            }
        }
        pthread_cond_destroy(&semaphore->released);
        free(semaphore->name);
        free(semaphore);
    }
    pthread_mutex_unlock(&table_lock);
}

/* WaitForSingleObject(handle, milliseconds): takes one count of a semaphore (the only handles the
   plug-in waits on), waiting at most the given time. */
unsigned int WaitForSingleObject(intptr_t handle, unsigned int milliseconds)
{
    struct semaphore *semaphore = win32_handle_get(handle, HANDLE_SEMAPHORE);
    if (semaphore == NULL)
    {
        return WAIT_FAILED;
    }
    struct timespec deadline;
    clock_gettime(CLOCK_REALTIME, &deadline);
    deadline.tv_sec += milliseconds / 1000;
    deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (deadline.tv_nsec >= 1000000000L)
    {
        deadline.tv_sec++;
        deadline.tv_nsec -= 1000000000L;
    }
    unsigned int result = WAIT_OBJECT_0;
    pthread_mutex_lock(&table_lock);
    while (semaphore->count == 0 && result == WAIT_OBJECT_0)
    {
        if (milliseconds == INFINITE)
        {
            pthread_cond_wait(&semaphore->released, &table_lock);
        }
        else if (pthread_cond_timedwait(&semaphore->released, &table_lock, &deadline) == ETIMEDOUT)
        {
            result = WAIT_TIMEOUT;
        }
    }
    if (result == WAIT_OBJECT_0)
    {
        semaphore->count--;
    }
    pthread_mutex_unlock(&table_lock);
    return result;
}

/* ReleaseSemaphore(handle, count, previous): the plug-in passes the previous-count address as an int,
   always 0 (no address), so the previous count is not written back. */
int ReleaseSemaphore(intptr_t handle, int count, int previous)
{
    struct semaphore *semaphore = win32_handle_get(handle, HANDLE_SEMAPHORE);
    if (semaphore == NULL)
    {
        return 0;
    }
    int result = 1;
    pthread_mutex_lock(&table_lock);
    if (count <= 0 || semaphore->count + count > semaphore->maximum)
    {
        result = 0;
    }
    else
    {
        semaphore->count += count;
        pthread_cond_broadcast(&semaphore->released);
    }
    pthread_mutex_unlock(&table_lock);
    win32_set_last_error(result ? ERROR_SUCCESS : (count <= 0 ? ERROR_INVALID_PARAMETER : ERROR_TOO_MANY_POSTS));
    return result;
}

int CloseHandle(intptr_t handle)
{
    if (win32_handle_kind(handle) == HANDLE_FILE)
    {
        int *descriptor = win32_handle_remove(handle, HANDLE_FILE);
        close(*descriptor);
        free(descriptor);
        return 1;
    }
    struct semaphore *semaphore = win32_handle_remove(handle, HANDLE_SEMAPHORE);
    if (semaphore == NULL)
    {
        return 0;
    }
    release_semaphore_reference(semaphore);
    return 1;
}

int GetCurrentThreadId(void)
{
    return (int)syscall(SYS_gettid);
}

intptr_t GetCurrentProcess(void)
{
    return (intptr_t)-1;
}

/* GetProcessId(process): the id of the process a handle stands for; only the current process's
   pseudo-handle is a process handle here. */
intptr_t GetProcessId(intptr_t process)
{
    if (process != GetCurrentProcess())
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
        return 0;
    }
    return getpid();
}

/* TerminateProcess(process, code): ends the current process with the code, at once. */
int TerminateProcess(intptr_t process, unsigned int code)
{
    if (process != GetCurrentProcess())
    {
        win32_set_last_error(ERROR_INVALID_HANDLE);
        return 0;
    }
    _exit((int)code);
}

/* GetModuleHandle(name): the lowest address at which a file of that name is mapped into this process,
   as /proc/self/maps lists it; Mono names the main module of a managed program after its .exe, which
   it maps there too. */
intptr_t GetModuleHandle(const char *name)
{
    char line[PATH_MAX + 128];
    unsigned long start = 0;
    FILE *maps = fopen("/proc/self/maps", "r");
    while (maps != NULL && start == 0 && fgets(line, sizeof(line), maps) != NULL)
    {
        char *path = strchr(line, '/');
        if (path == NULL)
        {
            continue;
        }
        path[strcspn(path, "\n")] = '\0';
        const char *file = strrchr(path, '/') + 1;
        if (strcmp(file, name) == 0)
        {
            start = strtoul(line, NULL, 16);
        }
    }
    if (maps != NULL)
    {
        fclose(maps);
    }
    if (start == 0)
    {
        win32_set_last_error(ERROR_MOD_NOT_FOUND);
    }
    return (intptr_t)start;
}
