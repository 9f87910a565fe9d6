/* Stand-in for the profile (INI file) functions of kernel32.dll: GetPrivateProfileStringA and
   WritePrivateProfileStringA over a plain text file. Sections and keys are matched without regard to
   case, as Windows does; a value's surrounding blanks and quotes are dropped on reading. A Windows path
   (backslashes) names the same file with slashes; when no file has the exact name, a file of the same
   name in another case is used. A name without a folder is taken relative to the current directory. */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <ctype.h>
#include <dirent.h>

static char *ini_path(const char *name)
{
    char *p = strdup(name ? name : ""), *c, *slash;
    for (c = p; *c; c++) if (*c == '\\') *c = '/';
    FILE *f = fopen(p, "r");
    if (f) { fclose(f); return p; }
    slash = strrchr(p, '/');
    const char *base = slash ? slash + 1 : p;
    char *dir = slash ? strndup(p, (size_t)(slash - p) + 1) : strdup("./");
    DIR *d = opendir(dir);
    struct dirent *e;
    while (d && (e = readdir(d)))
        if (!strcasecmp(e->d_name, base)) {
            char *q = malloc(strlen(dir) + strlen(e->d_name) + 1);
            strcpy(q, slash ? dir : "");
            strcat(q, e->d_name);
            free(p);
            p = q;
            break;
        }
    if (d) closedir(d);
    free(dir);
    return p;
}

/* the file as lines (without line ends) */
typedef struct { char **line; int n, cap; } LINES;

static void add_line(LINES *l, int at, const char *s)
{
    if (l->n == l->cap) { l->cap = l->cap ? l->cap * 2 : 32; l->line = realloc(l->line, sizeof(char *) * l->cap); }
    memmove(l->line + at + 1, l->line + at, sizeof(char *) * (l->n - at));
    l->line[at] = strdup(s);
    l->n++;
}

static void del_line(LINES *l, int at)
{
    free(l->line[at]);
    memmove(l->line + at, l->line + at + 1, sizeof(char *) * (l->n - at - 1));
    l->n--;
}

static void read_lines(const char *path, LINES *l)
{
    FILE *f = fopen(path, "r");
    char buf[4096];
    memset(l, 0, sizeof *l);
    while (f && fgets(buf, sizeof buf, f)) {
        size_t k = strlen(buf);
        while (k && (buf[k - 1] == '\n' || buf[k - 1] == '\r')) buf[--k] = 0;
        add_line(l, l->n, buf);
    }
    if (f) fclose(f);
}

static void free_lines(LINES *l)
{
    for (int i = 0; i < l->n; i++) free(l->line[i]);
    free(l->line);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    size_t k = strlen(s);
    while (k && isspace((unsigned char)s[k - 1])) s[--k] = 0;
    return s;
}

/* the section name of a "[name]" line into out; 0 if the line is no section header */
static int section_of(const char *line, char *out, size_t n)
{
    char buf[4096], *s, *e;
    snprintf(buf, sizeof buf, "%s", line);
    s = trim(buf);
    if (*s != '[' || !(e = strchr(s, ']'))) return 0;
    *e = 0;
    snprintf(out, n, "%s", trim(s + 1));
    return 1;
}

/* the key of a "key=value" line into out, the value's start into *val; 0 if the line has none */
static int key_of(const char *line, char *out, size_t n, const char **val)
{
    const char *eq = strchr(line, '=');
    char buf[4096];
    if (!eq || *line == ';') return 0;
    snprintf(buf, sizeof buf, "%.*s", (int)(eq - line), line);
    snprintf(out, n, "%s", trim(buf));
    if (val) *val = eq + 1;
    return *out != 0;
}

/* first line of the section and the line after its last one; -1 if missing */
static int find_section(LINES *l, const char *app, int *end)
{
    char name[1024];
    for (int i = 0; i < l->n; i++)
        if (section_of(l->line[i], name, sizeof name) && !strcasecmp(name, app)) {
            int j = i + 1;
            while (j < l->n && !section_of(l->line[j], name, sizeof name)) j++;
            *end = j;
            return i;
        }
    return -1;
}

/* copies a list of strings, each ending in a null, the list in one more; cut to fit as Windows does */
static DWORD put_list(char *buf, DWORD size, char **items, int n)
{
    DWORD k = 0;
    if (!buf || size < 2) return 0;
    for (int i = 0; i < n; i++) {
        size_t len = strlen(items[i]);
        if (k + len + 2 > size) {
            len = size - k - 2;
            memcpy(buf + k, items[i], len);
            k += (DWORD)len;
            buf[k++] = 0;
            buf[k] = 0;
            return size - 2;
        }
        memcpy(buf + k, items[i], len + 1);
        k += (DWORD)len + 1;
    }
    buf[k] = 0;
    if (k == 0) buf[1] = 0;
    return k;
}

DWORD GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *buf, DWORD size, const char *file)
{
    char *path = ini_path(file), name[1024];
    LINES l;
    char **items = NULL;
    int n = 0, end, at;
    DWORD r;
    read_lines(path, &l);
    free(path);
    if (!app || !key) {
        items = malloc(sizeof(char *) * (l.n + 1));
        if (!app) {
            for (int i = 0; i < l.n; i++)
                if (section_of(l.line[i], name, sizeof name)) items[n++] = strdup(name);
        } else if ((at = find_section(&l, app, &end)) >= 0) {
            for (int i = at + 1; i < end; i++)
                if (key_of(l.line[i], name, sizeof name, NULL)) items[n++] = strdup(name);
        }
        r = put_list(buf, size, items, n);
        for (int i = 0; i < n; i++) free(items[i]);
        free(items);
        free_lines(&l);
        return r;
    }
    char val[4096];
    const char *v = NULL;
    if ((at = find_section(&l, app, &end)) >= 0)
        for (int i = at + 1; i < end && !v; i++)
            if (key_of(l.line[i], name, sizeof name, &v) && strcasecmp(name, key)) v = NULL;
    snprintf(val, sizeof val, "%s", v ? v : (def ? def : ""));
    char *s = trim(val);
    size_t k = strlen(s);
    if (v && k >= 2 && (s[0] == '"' || s[0] == '\'') && s[k - 1] == s[0]) { s[k - 1] = 0; s++; k -= 2; }
    free_lines(&l);
    if (!buf || !size) return 0;
    if (k >= size) k = size - 1;
    memcpy(buf, s, k);
    buf[k] = 0;
    return (DWORD)k;
}

BOOL WritePrivateProfileStringA(const char *app, const char *key, const char *value, const char *file)
{
    char *path = ini_path(file), name[1024], line[8192];
    LINES l;
    int end, at, done = 0;
    if (!app) { free(path); return 0; }
    read_lines(path, &l);
    at = find_section(&l, app, &end);
    if (!key) {                                    /* the whole section goes */
        if (at >= 0) for (int i = end - 1; i >= at; i--) del_line(&l, i);
    } else {
        if (at < 0 && value) {
            if (l.n && *trim(strcpy(line, l.line[l.n - 1]))) add_line(&l, l.n, "");
            snprintf(line, sizeof line, "[%s]", app);
            add_line(&l, l.n, line);
            at = l.n - 1;
            end = l.n;
        }
        for (int i = at + 1; at >= 0 && i < end && !done; i++)
            if (key_of(l.line[i], name, sizeof name, NULL) && !strcasecmp(name, key)) {
                if (value) { snprintf(line, sizeof line, "%s=%s", key, value); free(l.line[i]); l.line[i] = strdup(line); }
                else del_line(&l, i);
                done = 1;
            }
        if (!done && value) {
            int j = end;                           /* after the section's last non-blank line */
            while (j > at + 1 && !*trim(strcpy(line, l.line[j - 1]))) j--;
            snprintf(line, sizeof line, "%s=%s", key, value);
            add_line(&l, j, line);
        }
    }
    FILE *f = fopen(path, "w");
    free(path);
    if (!f) { free_lines(&l); return 0; }
    for (int i = 0; i < l.n; i++) fprintf(f, "%s\r\n", l.line[i]);
    fclose(f);
    free_lines(&l);
    return 1;
}
