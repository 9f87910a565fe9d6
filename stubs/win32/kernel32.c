/* Stand-in for the Windows kernel32 functions that the runtime (VulcanRT: FCreate/FOpen/FRead/FWrite/
   FSeek/FClose/FFLock, WFileStream, code pages, collation, debug output) and the Global* memory users
   call. Files are POSIX file descriptors: a HANDLE is the descriptor itself, as in the handles Mono's
   FileStream hands to WFileStream. Locks are open-file-description record locks, so two handles of
   one process exclude each other as on Windows. Errors are left in errno as Windows error codes,
   which is what Mono's SetLastError reads back on Unix. */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef int32_t BOOL;
typedef uint32_t UINT, DWORD;
typedef int32_t LONG;
typedef void *HANDLE;

#define INVALID_HANDLE ((HANDLE)(intptr_t)-1)

/* errno -> Windows error code (ERROR_FILE_NOT_FOUND, ERROR_ACCESS_DENIED, ...) */
static int win_error(int e)
{
    switch (e) {
    case ENOENT: return 2;
    case ENOTDIR: return 3;
    case EMFILE: return 4;
    case EACCES: case EPERM: case EROFS: case EISDIR: return 5;
    case EBADF: return 6;
    case ENOMEM: return 8;
    case EAGAIN: return 33;                             /* ERROR_LOCK_VIOLATION */
    case EEXIST: return 80;
    case EINVAL: return 87;
    case ENOSPC: return 112;
    default: return 31;                                 /* ERROR_GEN_FAILURE */
    }
}

static BOOL fail(void) { errno = win_error(errno); return 0; }
static int fd_of(HANDLE h) { return (int)(intptr_t)h; }

/* Backslashes of Windows paths become slashes. */
static char *unix_path(const char *name)
{
    char *p = strdup(name ? name : ""), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

/* The file name comes as UTF-8 (Mono marshals CharSet.Auto strings so on Unix). */
HANDLE CreateFileW(const char *name, DWORD access, DWORD share, void *sa, DWORD disposition, DWORD flags, HANDLE tmpl)
{
    int mode, fd;
    char *path = unix_path(name);
    int rd = (access & 0x80000000u) != 0, wr = (access & 0x40000000u) != 0;  /* GENERIC_READ / GENERIC_WRITE */
    mode = rd && wr ? O_RDWR : wr ? O_WRONLY : O_RDONLY;
    switch (disposition) {
    case 1: mode |= O_CREAT | O_EXCL; break;           /* CREATE_NEW */
    case 2: mode |= O_CREAT | O_TRUNC; break;          /* CREATE_ALWAYS */
    case 4: mode |= O_CREAT; break;                    /* OPEN_ALWAYS */
    case 5: mode |= O_TRUNC; break;                    /* TRUNCATE_EXISTING */
    default: break;                                    /* OPEN_EXISTING */
    }
    fd = open(path, mode | O_CLOEXEC, (flags & 1) ? 0444 : 0666);  /* FILE_ATTRIBUTE_READONLY */
    free(path);
    if (fd < 0) {
        fail();
        return INVALID_HANDLE;
    }
    errno = 0;
    return (HANDLE)(intptr_t)fd;
}

BOOL CloseHandle(HANDLE h)
{
    return close(fd_of(h)) == 0 ? 1 : fail();
}

BOOL ReadFile(HANDLE h, void *buf, DWORD n, DWORD *nread, void *overlapped)
{
    ssize_t r = read(fd_of(h), buf, n);
    if (nread) *nread = r < 0 ? 0 : (DWORD)r;
    return r < 0 ? fail() : 1;
}

BOOL WriteFile(HANDLE h, const void *buf, DWORD n, DWORD *nwritten, void *overlapped)
{
    ssize_t r = n ? write(fd_of(h), buf, n) : 0;
    if (nwritten) *nwritten = r < 0 ? 0 : (DWORD)r;
    return r < 0 ? fail() : 1;
}

/* The offset is lo alone (signed) or, with hi, the 64-bit hi:lo; FILE_BEGIN/CURRENT/END are
   SEEK_SET/CUR/END. Returns the low 32 bits of the new position, 0xFFFFFFFF on failure. */
DWORD SetFilePointer(HANDLE h, LONG lo, LONG *hi, DWORD method)
{
    off_t off = hi ? (off_t)(((uint64_t)(uint32_t)*hi << 32) | (uint32_t)lo) : (off_t)lo;
    off_t pos = lseek(fd_of(h), off, (int)method);
    if (pos < 0) {
        fail();
        return 0xFFFFFFFFu;
    }
    if (hi) *hi = (LONG)((uint64_t)pos >> 32);
    errno = 0;
    return (DWORD)pos;
}

DWORD GetFileSize(HANDLE h, DWORD *high)
{
    struct stat st;
    if (fstat(fd_of(h), &st) != 0) {
        fail();
        return 0xFFFFFFFFu;
    }
    if (high) *high = (DWORD)((uint64_t)st.st_size >> 32);
    return (DWORD)st.st_size;
}

BOOL SetEndOfFile(HANDLE h)
{
    off_t pos = lseek(fd_of(h), 0, SEEK_CUR);
    return pos >= 0 && ftruncate(fd_of(h), pos) == 0 ? 1 : fail();
}

BOOL FlushFileBuffers(HANDLE h)
{
    return fsync(fd_of(h)) == 0 ? 1 : fail();
}

static BOOL range_lock(HANDLE h, DWORD offLo, DWORD offHi, DWORD lenLo, DWORD lenHi, short type)
{
    struct flock fl;
    memset(&fl, 0, sizeof fl);
    fl.l_type = type;
    fl.l_whence = SEEK_SET;
    fl.l_start = (off_t)(((uint64_t)offHi << 32) | offLo);
    fl.l_len = (off_t)(((uint64_t)lenHi << 32) | lenLo);
#ifdef F_OFD_SETLK
    if (fcntl(fd_of(h), F_OFD_SETLK, &fl) == 0) return 1;
    if (errno != EINVAL) return fail();
#endif
    return fcntl(fd_of(h), F_SETLK, &fl) == 0 ? 1 : fail();
}

/* Fails at once (ERROR_LOCK_VIOLATION) when another handle holds a lock on the range. */
BOOL LockFile(HANDLE h, DWORD offLo, DWORD offHi, DWORD lenLo, DWORD lenHi)
{
    return range_lock(h, offLo, offHi, lenLo, lenHi, F_WRLCK);
}

BOOL UnlockFile(HANDLE h, DWORD offLo, DWORD offHi, DWORD lenLo, DWORD lenHi)
{
    return range_lock(h, offLo, offHi, lenLo, lenHi, F_UNLCK);
}

/* ---- code pages and collation: Western European Windows (1252) and the US OEM page (437) ---- */

UINT GetACP(void) { return 1252; }
UINT GetOEMCP(void) { return 437; }

/* Letters of code page 1252 folded to one case: A-Z and the accented capitals. */
static unsigned char fold(unsigned char c)
{
    if ((c >= 'A' && c <= 'Z') || (c >= 0xC0 && c <= 0xDE && c != 0xD7)) return (unsigned char)(c + 32);
    return c;
}

/* Windows word order: letters compare alphabetically whatever their case, and only where two strings
   differ in case alone does the lower case come first (unless NORM_IGNORECASE, flag 1, is set).
   Returns CSTR_LESS_THAN 1, CSTR_EQUAL 2 or CSTR_GREATER_THAN 3; a count of -1 means NUL-terminated. */
int CompareStringA(DWORD lcid, DWORD flags, const unsigned char *s1, int n1, const unsigned char *s2, int n2)
{
    int i, n, caseDiff = 0;
    if (n1 < 0) n1 = (int)strlen((const char *)s1);
    if (n2 < 0) n2 = (int)strlen((const char *)s2);
    n = n1 < n2 ? n1 : n2;
    for (i = 0; i < n; i++) {
        unsigned char a = fold(s1[i]), b = fold(s2[i]);
        if (a != b) return a < b ? 1 : 3;
        if (!caseDiff && s1[i] != s2[i]) caseDiff = s1[i] > s2[i] ? 1 : 3;   /* lower case (higher code) first */
    }
    if (n1 != n2) return n1 < n2 ? 1 : 3;
    if (caseDiff && !(flags & 1)) return caseDiff;
    return 2;
}

/* ---- Global memory: a handle is the block itself, GMEM_MOVEABLE blocks never move while locked
   because they never move at all; GMEM_ZEROINIT (0x40) clears. ---- */

typedef struct { size_t size; int locks; } GHDR;

HANDLE GlobalAlloc(UINT flags, UINT bytes)
{
    GHDR *g = (flags & 0x40) ? calloc(1, sizeof(GHDR) + bytes) : malloc(sizeof(GHDR) + bytes);
    if (!g) { errno = 8; return NULL; }
    g->size = bytes;
    g->locks = 0;
    return g + 1;
}

void *GlobalLock(HANDLE h)
{
    if (!h) return NULL;
    ((GHDR *)h - 1)->locks++;
    return h;
}

BOOL GlobalUnlock(HANDLE h)
{
    GHDR *g;
    if (!h) return 0;
    g = (GHDR *)h - 1;
    if (g->locks > 0) g->locks--;
    return g->locks > 0;
}

HANDLE GlobalReAlloc(HANDLE h, UINT bytes, UINT flags)
{
    GHDR *g, *n;
    if (!h) return NULL;
    g = (GHDR *)h - 1;
    n = realloc(g, sizeof(GHDR) + bytes);
    if (!n) { errno = 8; return NULL; }
    if ((flags & 0x40) && bytes > n->size) memset((char *)(n + 1) + n->size, 0, bytes - n->size);
    n->size = bytes;
    return n + 1;
}

HANDLE GlobalFree(HANDLE h)
{
    if (h) free((GHDR *)h - 1);
    return NULL;
}

/* ---- the rest the runtime calls ---- */

/* Debug output goes to stderr, where a debugger's output window would show it. */
void OutputDebugStringA(const char *s) { if (s) fputs(s, stderr); }
void OutputDebugStringW(const char *s) { if (s) fputs(s, stderr); }

/* The program's own module (no name) has a handle; no other module is loaded by name here. */
HANDLE GetModuleHandleW(const char *name) { return name ? NULL : (HANDLE)(intptr_t)0x400000; }

/* ---- what VeltaTro's own macros call: a pause, and the milliseconds since the system started ---- */

void Sleep(DWORD ms) { usleep((useconds_t)ms * 1000); }

DWORD GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (DWORD)(ts.tv_sec * 1000u + ts.tv_nsec / 1000000);
}
