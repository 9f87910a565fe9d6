/* Stand-in for the Windows registry functions of advapi32.dll that the GUI library (cRegistry) and its
   callers use: RegCreateKeyEx, RegSetValueEx, RegQueryValueEx, RegFlushKey, RegCloseKey. The registry is
   one plain text file, named by the setting WIN32STUB_REGISTRY (default $HOME/.win32stub-registry), one
   value a line: key path, value name, type and the data as hex, separated by tabs. Key paths and value
   names compare without regard to case, as on Windows. Every change is written to the file at once. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define H_REGKEY 110
#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define REG_CREATED_NEW_KEY 1
#define REG_OPENED_EXISTING_KEY 2

typedef void *HKEY;

static const char *reg_file(void)
{
    static char path[4096];
    const char *e = getenv("WIN32STUB_REGISTRY");
    if (e && *e) return e;
    const char *home = getenv("HOME");
    snprintf(path, sizeof path, "%s/.win32stub-registry", home ? home : ".");
    return path;
}

/* the path of an open key: a predefined root or a key that RegCreateKeyEx opened */
static const char *key_path(HKEY h)
{
    switch ((uint32_t)(uintptr_t)h) {
    case 0x80000000u: return "HKEY_CLASSES_ROOT";
    case 0x80000001u: return "HKEY_CURRENT_USER";
    case 0x80000002u: return "HKEY_LOCAL_MACHINE";
    case 0x80000003u: return "HKEY_USERS";
    case 0x80000005u: return "HKEY_CURRENT_CONFIG";
    }
    return w32_handle_get(h, H_REGKEY);
}

typedef struct { char *key, *name; DWORD type; BYTE *data; DWORD len; } REGVAL;

static void reg_free(REGVAL *v, size_t n)
{
    for (size_t i = 0; i < n; i++) { free(v[i].key); free(v[i].name); free(v[i].data); }
    free(v);
}

static REGVAL *reg_load(size_t *pn)
{
    REGVAL *v = NULL;
    size_t n = 0, cap = 0;
    FILE *f = fopen(reg_file(), "r");
    char *line = NULL;
    size_t lcap = 0;
    while (f && getline(&line, &lcap, f) > 0) {
        char *key = strtok(line, "\t\n"), *name = strtok(NULL, "\t\n"), *type = strtok(NULL, "\t\n");
        char *hex = strtok(NULL, "\t\n");
        if (!key || !name || !type) continue;
        if (n == cap) { cap = cap ? cap * 2 : 16; v = realloc(v, cap * sizeof *v); }
        REGVAL *r = &v[n++];
        r->key = strdup(key);
        r->name = strdup(strcmp(name, "@") ? name : "");
        r->type = (DWORD)strtoul(type, NULL, 10);
        r->len = hex ? (DWORD)(strlen(hex) / 2) : 0;
        r->data = malloc(r->len + 1);
        for (DWORD i = 0; i < r->len; i++) { unsigned b; sscanf(hex + 2 * i, "%2x", &b); r->data[i] = (BYTE)b; }
    }
    free(line);
    if (f) fclose(f);
    *pn = n;
    return v;
}

static int reg_save(REGVAL *v, size_t n)
{
    FILE *f = fopen(reg_file(), "w");
    if (!f) return 5;                                   /* ERROR_ACCESS_DENIED */
    for (size_t i = 0; i < n; i++) {
        fprintf(f, "%s\t%s\t%u\t", v[i].key, *v[i].name ? v[i].name : "@", v[i].type);
        for (DWORD j = 0; j < v[i].len; j++) fprintf(f, "%02x", v[i].data[j]);
        fputc('\n', f);
    }
    fclose(f);
    return ERROR_SUCCESS;
}

static REGVAL *reg_find(REGVAL *v, size_t n, const char *key, const char *name)
{
    for (size_t i = 0; i < n; i++)
        if (!strcasecmp(v[i].key, key) && !strcasecmp(v[i].name, name ? name : "")) return &v[i];
    return NULL;
}

LONG RegCreateKeyExA(HKEY hKey, const char *lpSubKey, DWORD Reserved, const char *lpClass, DWORD dwOptions,
                     DWORD samDesired, void *lpSecurityAttributes, HKEY *phkResult, DWORD *lpdwDisposition)
{
    const char *base = key_path(hKey);
    if (!base) return ERROR_INVALID_HANDLE;
    size_t len = strlen(base) + (lpSubKey ? strlen(lpSubKey) : 0) + 2;
    char *path = malloc(len);
    if (lpSubKey && *lpSubKey) snprintf(path, len, "%s\\%s", base, lpSubKey);
    else snprintf(path, len, "%s", base);
    *phkResult = w32_handle_new(H_REGKEY, path);
    if (lpdwDisposition) {
        /* a key exists once a value has been written under it */
        size_t n, plen = strlen(path);
        w32_lock();
        REGVAL *v = reg_load(&n);
        w32_unlock();
        int found = 0;
        for (size_t i = 0; i < n && !found; i++)
            found = !strncasecmp(v[i].key, path, plen) && (v[i].key[plen] == 0 || v[i].key[plen] == '\\');
        reg_free(v, n);
        *lpdwDisposition = found ? REG_OPENED_EXISTING_KEY : REG_CREATED_NEW_KEY;
    }
    return ERROR_SUCCESS;
}
LONG RegSetValueExA(HKEY hKey, const char *lpValueName, DWORD Reserved, DWORD dwType, const BYTE *lpData, DWORD cbData)
{
    const char *key = key_path(hKey);
    if (!key) return ERROR_INVALID_HANDLE;
    size_t n;
    w32_lock();
    REGVAL *v = reg_load(&n);
    REGVAL *r = reg_find(v, n, key, lpValueName);
    if (!r) {
        v = realloc(v, (n + 1) * sizeof *v);
        r = &v[n++];
        r->key = strdup(key);
        r->name = strdup(lpValueName ? lpValueName : "");
        r->data = NULL;
    }
    free(r->data);
    r->type = dwType;
    r->len = cbData;
    r->data = malloc(cbData + 1);
    if (cbData) memcpy(r->data, lpData, cbData);
    LONG rc = reg_save(v, n);
    w32_unlock();
    reg_free(v, n);
    return rc;
}
LONG RegQueryValueExA(HKEY hKey, const char *lpValueName, DWORD *lpReserved, DWORD *lpType, BYTE *lpData, DWORD *lpcbData)
{
    const char *key = key_path(hKey);
    if (!key) return ERROR_INVALID_HANDLE;
    size_t n;
    w32_lock();
    REGVAL *v = reg_load(&n);
    w32_unlock();
    REGVAL *r = reg_find(v, n, key, lpValueName);
    LONG rc = ERROR_SUCCESS;
    if (!r) rc = ERROR_FILE_NOT_FOUND;
    else {
        if (lpType) *lpType = r->type;
        if (lpData && lpcbData && *lpcbData < r->len) rc = ERROR_MORE_DATA;
        else if (lpData) memcpy(lpData, r->data, r->len);
        if (lpcbData) *lpcbData = r->len;
    }
    reg_free(v, n);
    return rc;
}
/* every change is on the file already */
LONG RegFlushKey(HKEY hKey)
{
    return key_path(hKey) ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

LONG RegCloseKey(HKEY hKey)
{
    if (((uint32_t)(uintptr_t)hKey & 0x80000000u) && key_path(hKey)) return ERROR_SUCCESS;
    char *path = w32_handle_get(hKey, H_REGKEY);
    if (!path) return ERROR_INVALID_HANDLE;
    w32_handle_free(hKey);
    free(path);
    return ERROR_SUCCESS;
}
