/* Stand-in for the spooler (winspool.drv) and the printer itself: one printer, "Stand-in Printer" on port
   STANDIN:, 300 dots per inch, five papers and two paper bins. gdi32.c records each printed page (StartPage
   to EndPage) as an enhanced metafile; this file keeps it as <folder>/job<N>-page<M>.emf, where <folder> is
   named by the environment variable WIN32STUB_PRINTER_DIR (unset: the pages are not kept) and N is the
   first job number whose first page is not in the folder yet, so what was printed can be read back. */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>

static const struct { WORD id; const char *name; int w10, h10; } papers[] = {
    { 1, "Letter", 2159, 2794 }, { 5, "Legal", 2159, 3556 }, { 8, "A3", 2970, 4200 },
    { 9, "A4", 2100, 2970 }, { 11, "A5", 1480, 2100 },
};
#define NPAPERS (int)(sizeof papers / sizeof papers[0])
static const struct { WORD id; const char *name; } bins[] = { { 7, "Automatically Select" }, { 4, "Manual Feed" } };
#define NBINS (int)(sizeof bins / sizeof bins[0])

int w32_paper_size(int paper, int *w10, int *h10)
{
    for (int i = 0; i < NPAPERS; i++)
        if (papers[i].id == paper) { *w10 = papers[i].w10; *h10 = papers[i].h10; return 1; }
    *w10 = 2100; *h10 = 2970;
    return 0;
}

static const char *folder(void) { const char *f = getenv("WIN32STUB_PRINTER_DIR"); return f && *f ? f : NULL; }

int w32_printer_startdoc(const char *docname)
{
    const char *dir = folder();
    if (!dir) return 1;
    char path[4096];
    for (int job = 1; ; job++) {
        snprintf(path, sizeof path, "%s/job%d-page1.emf", dir, job);
        FILE *f = fopen(path, "rb");
        if (!f) return job;
        fclose(f);
    }
}

void w32_printer_savepage(int job, int page, const void *emf, size_t n)
{
    const char *dir = folder();
    if (!dir) return;
    char path[4096];
    snprintf(path, sizeof path, "%s/job%d-page%d.emf", dir, job, page);
    FILE *f = fopen(path, "wb");
    if (!f) return;
    fwrite(emf, 1, n, f);
    fclose(f);
}

static int is_ours(const char *device) { return !device || !strcasecmp(device, w32_printer_name); }

/* DeviceCapabilitiesA: what the printer offers, the papers in 1/10 mm */
int DeviceCapabilitiesA(const char *device, const char *port, WORD cap, char *out, const void *dm)
{
    if (!is_ours(device)) return -1;
    switch (cap) {
    case 1: return 0x1 | 0x2 | 0x4 | 0x8 | 0x100 | 0x200 | 0x800 | 0x1000 | 0x8000 | 0x10000;   /* DC_FIELDS */
    case 2:                                        /* DC_PAPERS */
        if (out) for (int i = 0; i < NPAPERS; i++) memcpy(out + 2 * i, &papers[i].id, 2);
        return NPAPERS;
    case 3:                                        /* DC_PAPERSIZE: POINTs */
        if (out) for (int i = 0; i < NPAPERS; i++) { POINT p = { papers[i].w10, papers[i].h10 }; memcpy(out + 8 * i, &p, 8); }
        return NPAPERS;
    case 16:                                       /* DC_PAPERNAMES: 64 characters each */
        if (out) for (int i = 0; i < NPAPERS; i++) { memset(out + 64 * i, 0, 64); strcpy(out + 64 * i, papers[i].name); }
        return NPAPERS;
    case 4: return (1480 & 0xFFFF) | (2100 << 16);  /* DC_MINEXTENT: x in the low word, y in the high word */
    case 5: return (2970 & 0xFFFF) | (4200 << 16);  /* DC_MAXEXTENT */
    case 6:                                        /* DC_BINS */
        if (out) for (int i = 0; i < NBINS; i++) memcpy(out + 2 * i, &bins[i].id, 2);
        return NBINS;
    case 12:                                       /* DC_BINNAMES: 24 characters each */
        if (out) for (int i = 0; i < NBINS; i++) { memset(out + 24 * i, 0, 24); strcpy(out + 24 * i, bins[i].name); }
        return NBINS;
    case 7: return 1;                              /* DC_DUPLEX */
    case 17: return 90;                            /* DC_ORIENTATION */
    case 18: return 999;                           /* DC_COPIES */
    case 22: return 1;                             /* DC_COLLATE */
    case 32: return 0;                             /* DC_COLORDEVICE: black and white */
    }
    return -1;
}

/* DocumentPropertiesA: the printer's DEVMODEA (156 bytes), merged with the fields of an input one */
LONG DocumentPropertiesA(HWND w, HANDLE printer, const char *device, void *out, const void *in, DWORD mode)
{
    if (!is_ours(device)) return -1;
    if (!mode) return 156;
    BYTE dm[156] = { 0 };
    snprintf((char *)dm, 32, "%s", w32_printer_name);
    WORD v; DWORD f = 0x1 | 0x2 | 0x100 | 0x200 | 0x400 | 0x1000 | 0x8000;
    v = 0x401; memcpy(dm + 32, &v, 2);
    v = 156; memcpy(dm + 36, &v, 2);
    int16_t s[] = { 1, 9, 2970, 2100, 100, 1, 7, 300, 1, 1, 300, 0, 0 };
    memcpy(dm + 44, s, sizeof s);
    if ((mode & 8) && in) {                        /* DM_IN_BUFFER: the fields the input sets */
        const BYTE *b = in; DWORD inf; memcpy(&inf, b + 40, 4);
        /* dmOrientation .. dmCollate: fields 0-4 are bits 0-4, DM_COPIES (field 5) is bit 8 and so on */
        for (int i = 0; i < 13; i++) if (inf & (1u << (i < 5 ? i : i + 3))) memcpy(dm + 44 + 2 * i, b + 44 + 2 * i, 2);
        if (inf & 0x10000) memcpy(dm + 70, b + 70, 32);   /* DM_FORMNAME */
        f |= inf & 0x1FFFF;
    }
    memcpy(dm + 40, &f, 4);
    if ((mode & 2) && out) memcpy(out, dm, sizeof dm);   /* DM_OUT_BUFFER */
    return 1;                                      /* IDOK */
}

/* EnumPrintersA, level 2: PRINTER_INFO_2A of the one printer, its strings after it */
BOOL EnumPrintersA(DWORD flags, const char *name, DWORD level, BYTE *buf, DWORD cb, DWORD *needed, DWORD *count)
{
    const size_t n = 13 * sizeof(void *) + 8 * 4;
    const char *port = "STANDIN:", *driver = "Stand-in Printer Driver";
    size_t strs = strlen(w32_printer_name) + 1 + strlen(port) + 1 + strlen(driver) + 1;
    if (level != 2) { if (count) *count = 0; return 0; }
    *needed = (DWORD)(n + strs);
    *count = 0;
    if (!buf || cb < *needed) return 0;
    memset(buf, 0, n);
    char *s = (char *)buf + n;
    void **p = (void **)buf;
    strcpy(s, w32_printer_name); p[1] = s; s += strlen(s) + 1;   /* pPrinterName */
    strcpy(s, port); p[3] = s; s += strlen(s) + 1;               /* pPortName */
    strcpy(s, driver); p[4] = s;                                 /* pDriverName */
    DWORD attr = 0x4 | 0x40;                                     /* PRINTER_ATTRIBUTE_DEFAULT | LOCAL */
    memcpy(buf + 13 * sizeof(void *), &attr, 4);
    *count = 1;
    return 1;
}
