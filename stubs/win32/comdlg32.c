/* Stand-in for comdlg32.dll: every common dialog answers as a user who cancels, except that the file
   dialogs choose the file named by the environment variable WIN32STUB_FILEDIALOG (their hook, if any,
   hears CDN_FILEOK for it and may refuse it: then the user cancels), the print dialogs hand back the
   stand-in printer when asked for the default one (PD_RETURNDEFAULT), the print dialog answers as
   a user who clicks OK on the stand-in printer while WIN32STUB_PRINTDIALOG is set, the font dialog as
   one who picks the face and point size that WIN32STUB_FONTDIALOG names ("Courier New,12") and the
   colour dialog as one who picks the colour that WIN32STUB_COLORDIALOG names ("0,128,255"). */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

typedef struct { DWORD lStructSize; HWND hwndOwner; HINSTANCE hInstance; const char *lpstrFilter; char *lpstrCustomFilter;
                 DWORD nMaxCustFilter, nFilterIndex; char *lpstrFile; DWORD nMaxFile; char *lpstrFileTitle; DWORD nMaxFileTitle;
                 const char *lpstrInitialDir, *lpstrTitle; DWORD Flags; WORD nFileOffset, nFileExtension; const char *lpstrDefExt;
                 LPARAM lCustData; void *lpfnHook; const char *lpTemplateName; } OPENFILENAMEA;
typedef struct { DWORD lStructSize; HWND hwndOwner; HANDLE hDevMode, hDevNames; HDC hDC; DWORD Flags;
                 WORD nFromPage, nToPage, nMinPage, nMaxPage, nCopies; HINSTANCE hInstance; LPARAM lCustData;
                 void *lpfnPrintHook, *lpfnSetupHook; const char *lpPrintTemplateName, *lpSetupTemplateName;
                 HANDLE hPrintTemplate, hSetupTemplate; } PRINTDLGA;
typedef struct { DWORD lStructSize; HWND hwndOwner; HANDLE hDevMode, hDevNames; DWORD Flags; POINT ptPaperSize;
                 RECT rtMinMargin, rtMargin; HINSTANCE hInstance; LPARAM lCustData; void *lpfnPageSetupHook, *lpfnPagePaintHook;
                 const char *lpPageSetupTemplateName; HANDLE hPageSetupTemplate; } PAGESETUPDLGA;
typedef struct { DWORD lStructSize; HWND hwndOwner; HINSTANCE hInstance; COLORREF rgbResult; COLORREF *lpCustColors;
                 DWORD Flags; LPARAM lCustData; void *lpfnHook; const char *lpTemplateName; } CHOOSECOLORA;
typedef struct { DWORD lStructSize; HWND hwndOwner; HDC hDC; LOGFONTA *lpLogFont; int iPointSize; DWORD Flags;
                 COLORREF rgbColors; LPARAM lCustData; void *lpfnHook; const char *lpTemplateName; HINSTANCE hInstance;
                 char *lpszStyle; WORD nFontType, ___MISSING_ALIGNMENT__; int nSizeMin, nSizeMax; } CHOOSEFONTA;

static DWORD lasterror;

/* global memory comes from kernel32.c of this library when it is there */
extern HANDLE GlobalAlloc(UINT, UINT) __attribute__((weak));
extern void *GlobalLock(HANDLE) __attribute__((weak));
extern BOOL GlobalUnlock(HANDLE) __attribute__((weak));

static HANDLE global_copy(const void *data, UINT n)
{
    if (!GlobalAlloc || !GlobalLock) return NULL;
    HANDLE h = GlobalAlloc(0x42, n);               /* GHND */
    void *p = h ? GlobalLock(h) : NULL;
    if (!p) return NULL;
    memcpy(p, data, n);
    if (GlobalUnlock) GlobalUnlock(h);
    return h;
}

/* DEVMODEA of the stand-in printer: A4, portrait, one copy, 300 dpi */
static HANDLE printer_devmode(void)
{
    BYTE dm[156] = { 0 };
    snprintf((char *)dm, 32, "%s", w32_printer_name);
    WORD v; DWORD f = 0x1 | 0x2 | 0x100 | 0x400 | 0x2000;
    v = 0x401; memcpy(dm + 32, &v, 2);
    v = 156; memcpy(dm + 36, &v, 2);
    memcpy(dm + 40, &f, 4);
    int16_t s[] = { 1, 9, 2970, 2100, 100, 1, 7, 300, 1, 1, 300 };
    memcpy(dm + 44, s, sizeof s);
    return global_copy(dm, sizeof dm);
}

static HANDLE printer_devnames(void)
{
    char b[80] = { 0 };
    WORD off[4] = { 8, 17, 0, 1 };
    strcpy(b + 8, "winspool");
    strcpy(b + 17, w32_printer_name);
    off[2] = (WORD)(17 + strlen(w32_printer_name) + 1);
    strcpy(b + off[2], "STANDIN:");
    memcpy(b, off, sizeof off);
    return global_copy(b, sizeof b);
}

DWORD CommDlgExtendedError(void) { return lasterror; }

static BOOL choose_file(OPENFILENAMEA *o)
{
    lasterror = 0;
    const char *f = getenv("WIN32STUB_FILEDIALOG");
    if (!o || !f || !*f) return 0;
    size_t n = strlen(f);
    if (!o->lpstrFile || n + 2 > o->nMaxFile) {
        lasterror = 0x3003;                        /* FNERR_BUFFERTOOSMALL */
        if (o->lpstrFile && o->nMaxFile >= 2) { WORD need = (WORD)(n + 2); memcpy(o->lpstrFile, &need, 2); }
        return 0;
    }
    memcpy(o->lpstrFile, f, n + 1);
    o->lpstrFile[n + 1] = 0;
    const char *base = f;
    for (const char *p = f; *p; p++) if (*p == '/' || *p == '\\') base = p + 1;
    const char *dot = strrchr(base, '.');
    o->nFileOffset = (WORD)(base - f);
    o->nFileExtension = dot ? (WORD)(dot + 1 - f) : 0;
    if (o->lpstrFileTitle && o->nMaxFileTitle) snprintf(o->lpstrFileTitle, o->nMaxFileTitle, "%s", base);
    return 1;
}

/* With OFN_ENABLEHOOK the hook is the dialog procedure of a child dialog of the file dialog (as with
   OFN_EXPLORER): it hears WM_INITDIALOG, CDN_INITDONE, then CDN_FILEOK for the file chosen, which it
   refuses by a nonzero DWL_MSGRESULT. */
static BOOL hook_accepts(OPENFILENAMEA *o)
{
    extern HWND CreateWindowExA(DWORD, const char *, const char *, DWORD, int, int, int, int, HWND, HMENU, HINSTANCE, void *);
    extern HWND CreateDialogIndirectParamA(HINSTANCE, const void *, HWND, void *, LPARAM);
    extern BOOL DestroyWindow(HWND);
    if (!(o->Flags & 0x20) || !o->lpfnHook) return 1;
    HWND frame = CreateWindowExA(0, "#32770", o->lpstrTitle ? o->lpstrTitle : "", 0x80C80000, 0, 0, 320, 240, o->hwndOwner, NULL, NULL, NULL);
    HWND dlg = CreateDialogIndirectParamA(NULL, NULL, frame, o->lpfnHook, (LPARAM)(uint32_t)(uintptr_t)o);
    struct { NMHDR hdr; OPENFILENAMEA *lpOFN; char *pszFile; } n = { { 0 }, o, NULL };
    w32_notify_to(dlg, frame, -601, &n, sizeof n);                    /* CDN_INITDONE */
    BOOL ok = w32_notify_to(dlg, frame, -606, &n, sizeof n) == 0;      /* CDN_FILEOK */
    DestroyWindow(frame);
    return ok;
}

BOOL GetOpenFileNameA(OPENFILENAMEA *o) { return choose_file(o) && hook_accepts(o); }
BOOL GetSaveFileNameA(OPENFILENAMEA *o) { return choose_file(o) && hook_accepts(o); }

BOOL ChooseColorA(CHOOSECOLORA *c)
{
    lasterror = 0;
    const char *f = getenv("WIN32STUB_COLORDIALOG");
    int r, g, b;
    if (!c || !f || sscanf(f, "%d,%d,%d", &r, &g, &b) != 3) return 0;
    c->rgbResult = (COLORREF)(r | g << 8 | b << 16);
    return 1;
}

/* the LOGFONT keeps the caller's other fields; its height is the size at the printer's resolution for
   CF_PRINTERFONTS with a printer DC, else at the screen's */
BOOL ChooseFontA(CHOOSEFONTA *c)
{
    extern HDC GetDC(HWND);
    extern int GetDeviceCaps(HDC, int);
    extern int ReleaseDC(HWND, HDC);
    lasterror = 0;
    const char *f = getenv("WIN32STUB_FONTDIALOG"), *comma = f ? strrchr(f, ',') : NULL;
    if (!c || !c->lpLogFont || !comma) return 0;
    c->iPointSize = (int)(strtod(comma + 1, NULL) * 10 + 0.5);
    snprintf(c->lpLogFont->lfFaceName, sizeof c->lpLogFont->lfFaceName, "%.*s", (int)(comma - f), f);
    HDC dc = (c->Flags & 2) && c->hDC ? c->hDC : GetDC(NULL);
    c->lpLogFont->lfHeight = -((c->iPointSize * GetDeviceCaps(dc, 90) + 360) / 720);       /* LOGPIXELSY */
    if (dc != c->hDC) ReleaseDC(NULL, dc);
    return 1;
}
HWND FindTextA(void *fr) { lasterror = 0; return NULL; }
HWND ReplaceTextA(void *fr) { lasterror = 0; return NULL; }

BOOL PrintDlgA(PRINTDLGA *p)
{
    extern HDC CreateDCA(const char *, const char *, const char *, const void *);
    extern HDC CreateICA(const char *, const char *, const char *, const void *);
    lasterror = 0;
    const char *ok = getenv("WIN32STUB_PRINTDIALOG");
    if (!p || (!(p->Flags & 0x400) && !(ok && *ok))) return 0;       /* PD_RETURNDEFAULT, or the user's OK */
    if (!p->hDevMode || (p->Flags & 0x400)) p->hDevMode = printer_devmode();
    if (!p->hDevNames || (p->Flags & 0x400)) p->hDevNames = printer_devnames();
    if (p->Flags & 0x100) p->hDC = CreateDCA("WINSPOOL", w32_printer_name, NULL, NULL);     /* PD_RETURNDC */
    else if (p->Flags & 0x200) p->hDC = CreateICA("WINSPOOL", w32_printer_name, NULL, NULL); /* PD_RETURNIC */
    if (!p->nCopies) p->nCopies = 1;
    return 1;
}

BOOL PageSetupDlgA(PAGESETUPDLGA *p)
{
    lasterror = 0;
    if (!p || !(p->Flags & 0x400)) return 0;       /* PSD_RETURNDEFAULT */
    p->hDevMode = printer_devmode();
    p->hDevNames = printer_devnames();
    int inch = (p->Flags & 4) != 0;                /* PSD_INTHOUSANDTHSOFINCHES, else hundredths of mm */
    p->ptPaperSize.x = inch ? 8268 : 21000;
    p->ptPaperSize.y = inch ? 11693 : 29700;
    LONG m = inch ? 167 : 423;                     /* 50 dots at 300 dpi */
    p->rtMinMargin.left = p->rtMinMargin.top = p->rtMinMargin.right = p->rtMinMargin.bottom = m;
    return 1;
}
