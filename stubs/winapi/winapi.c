/*
 * Stand-in for the Win32 calls that Comm makes (Kernel32 file mapping in Comm.ShareMemory,
 * user32 PostMessage in Comm.WinAPI), for running under Mono on Linux. Comm.dll.config maps
 * the DLL names to this library; Mono binds a DllImport only when it is called.
 * - A named file mapping is POSIX shared memory "/<name>". Every handle holds a shared flock on
 *   it, so a name nobody holds any more counts as gone, as on Windows when its last handle closes.
 * - PostMessage sends the X11 ClientMessage "_SWF_PostMessageAtom" (hwnd, msg, wParam, lParam)
 *   to the window; Mono's WinForms turns it into a posted message for that window.
 */
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_ALREADY_EXISTS 183

static __thread int last_error;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Handles are never reused numbers, since ShareMemory's finalizer closes them a second time;
   each maps to its fd. Views keep their length for munmap. */
struct entry { intptr_t key, val; struct entry *next; };
static struct entry *handles, *views;
static intptr_t next_handle;

static void add(struct entry **list, intptr_t key, intptr_t val)
{
    struct entry *e = malloc(sizeof *e);

    e->key = key;
    e->val = val;
    pthread_mutex_lock(&lock);
    e->next = *list;
    *list = e;
    pthread_mutex_unlock(&lock);
}

/* Removes the entry of key when take is set; returns its value, or -1 if there is none. */
static intptr_t find(struct entry **list, intptr_t key, int take)
{
    struct entry **pp, *e;
    intptr_t val = -1;

    pthread_mutex_lock(&lock);
    for (pp = list; *pp; pp = &(*pp)->next)
    {
        if ((*pp)->key == key)
        {
            e = *pp;
            val = e->val;
            if (take)
            {
                *pp = e->next;
                free(e);
            }
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return val;
}

int GetLastError(void)
{
    return last_error;
}

/* Only the paging-file mapping (hFile = INVALID_HANDLE_VALUE) is used by the callers: opens "/<name>",
   made anew if absent or held by nobody. Returns a handle, 0 on failure. */
intptr_t CreateFileMapping(intptr_t hFile, void *lpAttributes, unsigned flProtect, unsigned dwMaxSizeHi, unsigned dwMaxSizeLow, const char *lpName)
{
    char path[256];
    int fd, existed;
    intptr_t h;

    snprintf(path, sizeof path, "/%s", lpName);
    fd = shm_open(path, O_RDWR, 0600);
    existed = fd >= 0;
    if (existed && flock(fd, LOCK_EX | LOCK_NB) == 0)
    {
        /* left behind by processes that have ended: empty it */
        existed = 0;
        ftruncate(fd, 0);
    }
    if (fd < 0)
        fd = shm_open(path, O_RDWR | O_CREAT, 0600);
    if (fd < 0)
    {
        last_error = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    if (!existed)
        ftruncate(fd, (off_t)(((uint64_t)dwMaxSizeHi << 32) | dwMaxSizeLow));
    flock(fd, LOCK_SH);
    last_error = existed ? ERROR_ALREADY_EXISTS : 0;
    h = __sync_add_and_fetch(&next_handle, 1);
    add(&handles, h, fd);
    return h;
}

void *MapViewOfFile(intptr_t hFileMapping, unsigned dwDesiredAccess, unsigned dwFileOffsetHigh, unsigned dwFileOffsetLow, unsigned dwNumberOfBytesToMap)
{
    int fd = (int)find(&handles, hFileMapping, 0);
    off_t off = (off_t)(((uint64_t)dwFileOffsetHigh << 32) | dwFileOffsetLow);
    size_t len = dwNumberOfBytesToMap;
    void *p;

    if (fd < 0)
    {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    p = mmap(NULL, len, PROT_READ | PROT_WRITE, MAP_SHARED, fd, off);
    if (p == MAP_FAILED)
    {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    add(&views, (intptr_t)p, (intptr_t)len);
    return p;
}

int UnmapViewOfFile(void *pvBaseAddress)
{
    intptr_t len = find(&views, (intptr_t)pvBaseAddress, 1);

    return len >= 0 && munmap(pvBaseAddress, (size_t)len) == 0;
}

int CloseHandle(intptr_t handle)
{
    int fd = (int)find(&handles, handle, 1);

    return fd >= 0 && close(fd) == 0;
}

static Display *dpy;
static Atom post_atom;

/* The display of $DISPLAY, opened once; called with the lock held. */
static Display *display(void)
{
    if (dpy == NULL)
    {
        dpy = XOpenDisplay(NULL);
        if (dpy != NULL)
            post_atom = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    }
    return dpy;
}

int PostMessage(int hWnd, unsigned Msg, int wParam, int lParam)
{
    XEvent ev;
    Status ok;

    pthread_mutex_lock(&lock);
    if (display() == NULL)
    {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hWnd;
    ev.xclient.message_type = post_atom;
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = hWnd;
    ev.xclient.data.l[1] = Msg;
    ev.xclient.data.l[2] = wParam;
    ev.xclient.data.l[3] = lParam;
    ok = XSendEvent(dpy, (Window)hWnd, False, NoEventMask, &ev);
    XFlush(dpy);
    pthread_mutex_unlock(&lock);
    return ok != 0;
}
