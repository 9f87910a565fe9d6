/* Stand-in for the Windows user32/gdi32/comctl32/comdlg32 headers: the few types, constants and
   shared helpers that user32.c, gdi32.c, comctl32.c and comdlg32.c of this stub library use.
   Sizes follow the callers in VeltaTro: WPARAM, LPARAM and LRESULT are 32 bits wide, handles are
   pointer-sized but small numbers (they travel through 32-bit message parameters). */
#ifndef WIN32GUI_H
#define WIN32GUI_H
#include <stdint.h>
#include <stddef.h>
#include <pthread.h>

typedef int32_t BOOL;
typedef uint32_t UINT, DWORD, WPARAM, COLORREF;
typedef int32_t LONG, LPARAM, LRESULT;
typedef uint16_t WORD;
typedef uint8_t BYTE;
typedef void *HANDLE, *HWND, *HDC, *HGDIOBJ, *HINSTANCE, *HMENU, *HENHMETAFILE, *HCURSOR;
typedef LRESULT (*WNDPROC)(HWND, UINT, WPARAM, LPARAM);

typedef struct { LONG left, top, right, bottom; } RECT;
typedef struct { LONG x, y; } POINT;
typedef struct { LONG cx, cy; } SIZE;
typedef struct { HWND hwnd; UINT message; WPARAM wParam; LPARAM lParam; DWORD time; POINT pt; } MSG;
typedef struct { UINT style; WNDPROC lpfnWndProc; int cbClsExtra, cbWndExtra; HINSTANCE hInstance;
                 HANDLE hIcon, hCursor, hbrBackground; const char *lpszMenuName, *lpszClassName; } WNDCLASSA;
typedef struct { UINT cbSize, style; WNDPROC lpfnWndProc; int cbClsExtra, cbWndExtra; HINSTANCE hInstance;
                 HANDLE hIcon, hCursor, hbrBackground; const char *lpszMenuName, *lpszClassName; HANDLE hIconSm; } WNDCLASSEXA;
typedef struct { void *lpCreateParams; HINSTANCE hInstance; HMENU hMenu; HWND hwndParent;
                 int cy, cx, y, x; LONG style; const char *lpszName, *lpszClass; DWORD dwExStyle; } CREATESTRUCTA;
typedef struct { HDC hdc; BOOL fErase; RECT rcPaint; BOOL fRestore, fIncUpdate; BYTE rgbReserved[32]; } PAINTSTRUCT;
typedef struct { UINT lopnStyle; POINT lopnWidth; COLORREF lopnColor; } LOGPEN;
typedef struct { UINT lbStyle; COLORREF lbColor; uint32_t lbHatch; } LOGBRUSH;
typedef struct { LONG lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight; BYTE lfItalic, lfUnderline,
                 lfStrikeOut, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
                 char lfFaceName[32]; } LOGFONTA;
typedef struct { DWORD iType, nSize; } EMR;
typedef struct { EMR emr; DWORD dParm[1]; } ENHMETARECORD;
typedef struct { HGDIOBJ objectHandle[1]; } HANDLETABLE;
typedef int (*ENHMFENUMPROC)(HDC, HANDLETABLE *, const ENHMETARECORD *, int, void *);

#define WM_CREATE 0x0001
#define WM_DESTROY 0x0002
#define WM_MOVE 0x0003
#define WM_SIZE 0x0005
#define WM_SETFOCUS 0x0007
#define WM_KILLFOCUS 0x0008
#define WM_ENABLE 0x000A
#define WM_SETTEXT 0x000C
#define WM_GETTEXT 0x000D
#define WM_GETTEXTLENGTH 0x000E
#define WM_PAINT 0x000F
#define WM_CLOSE 0x0010
#define WM_QUIT 0x0012
#define WM_SHOWWINDOW 0x0018
#define WM_NCCREATE 0x0081
#define WM_NCDESTROY 0x0082
#define WM_INITDIALOG 0x0110
#define WM_COMMAND 0x0111
#define WM_TIMER 0x0113
#define WM_USER 0x0400
#define IDOK 1
#define IDCANCEL 2

/* handle table shared by every part: handles are small numbers, each naming one typed object */
enum { H_PEN = 1, H_BRUSH = 2, H_DC = 3, H_PAL = 5, H_FONT = 6, H_BITMAP = 7, H_REGION = 8,
       H_ENHMETADC = 12, H_ENHMETAFILE = 13, H_WND = 100, H_CURSOR = 101, H_MENU = 102, H_IMAGELIST = 103 };
HANDLE w32_handle_new(int type, void *obj);
void *w32_handle_get(HANDLE h, int type);    /* type 0: any */
int w32_handle_type(HANDLE h);
void w32_handle_free(HANDLE h);
void w32_lock(void);
void w32_unlock(void);
/* memory below 2 GB, for structures whose address travels in a 32-bit LPARAM */
void *w32_lowalloc(size_t n);
void w32_lowfree(void *p, size_t n);
/* gdi32.c: a device context for a window, a printer or a memory bitmap */
HDC w32_new_dc(HWND hwnd, int printer);
/* comdlg32.c/gdi32.c: the stand-in printer */
extern const char w32_printer_name[];
/* printer.c: the stand-in printer's papers (1/10 mm, portrait) and the pages it keeps */
int w32_paper_size(int paper, int *w10, int *h10);      /* 0 when the printer has no such paper (A4 is given) */
int w32_printer_startdoc(const char *docname);           /* the number of the new print job */
void w32_printer_savepage(int job, int page, const void *emf, size_t n);
#endif

/* ---- the predefined and common control classes (controls*.c), registered by user32.c ---- */
#ifndef WIN32GUI_CONTROLS_H
#define WIN32GUI_CONTROLS_H
#define H_TVITEM 120                           /* a tree view item (HTREEITEM) */
/* the memory that a 32-bit message parameter points to: the parameter holds only the low half of the
   caller's address (a structure on its stack, in the C heap or the managed heap); NULL if none fits */
void *w32_ptr(LPARAM lp);
void *w32_code_ptr(LPARAM lp);                 /* a callback's address: below 4 GB, as Mono hands them out */
void *w32_ctl(HWND h);                         /* a control's state, kept with its window */
void w32_set_ctl(HWND h, void *state);
void *w32_bars(HWND h);                        /* a window's own scroll bars: 2 x {min, max, page, pos, track, shown, disabled, init} */
char *w32_get_text(HWND h);                    /* a copy of the window's text; free it */
void w32_put_text(HWND h, const char *s);
/* header of every WM_NOTIFY structure, as VeltaTro declares it (_winNMHDR) */
typedef struct { HWND hwndFrom; UINT idFrom; UINT code; } NMHDR;
LRESULT w32_command(HWND ctl, UINT code);      /* WM_COMMAND to the control's parent */
LRESULT w32_notify(HWND ctl, int code, void *nm, size_t size);   /* WM_NOTIFY to the parent; nm starts with NMHDR */
LRESULT w32_command_to(HWND to, HWND ctl, UINT code);            /* the same to a window the control names */
LRESULT w32_notify_to(HWND to, HWND ctl, int code, void *nm, size_t size);
LRESULT w32_button_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_edit_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_static_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_listbox_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_combobox_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_comboboxex_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_scrollbar_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_listview_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_treeview_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_tab_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_header_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_toolbar_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_rebar_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_statusbar_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_progress_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_trackbar_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_updown_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_datetime_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_monthcal_proc(HWND, UINT, WPARAM, LPARAM);
LRESULT w32_hotkey_proc(HWND, UINT, WPARAM, LPARAM);
#endif
