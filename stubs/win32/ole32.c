/* Stand-in for ole32.dll: OLE starts and ends, but no COM class is registered here, so creating an
   object (CLSIDFromProgID, OleCreate) answers REGDB_E_CLASSNOTREG, and there is no OLE clipboard. */
#include "win32gui.h"
#include <string.h>

#define S_OK 0
#define S_FALSE 1
#define E_INVALIDARG ((int32_t)0x80070057)
#define REGDB_E_CLASSNOTREG ((int32_t)0x80040154)
#define CLIPBRD_E_CANT_OPEN ((int32_t)0x800401D0)

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static int started;

int32_t OleInitialize(void *reserved) { return started++ ? S_FALSE : S_OK; }
void OleUninitialize(void) { if (started) started--; }

int32_t CLSIDFromProgID(const uint16_t *progid, GUID *clsid)
{
    if (!progid || !clsid) return E_INVALIDARG;
    memset(clsid, 0, sizeof *clsid);
    return REGDB_E_CLASSNOTREG;
}

int32_t OleCreate(const GUID *clsid, const GUID *iid, DWORD render, void *fmt, void *site, void *stg, void **obj)
{
    if (!obj) return E_INVALIDARG;
    *obj = NULL;
    return REGDB_E_CLASSNOTREG;
}

/* no object of a class can exist here, so there is none to save */
int32_t OleSave(void *persist, void *stg, BOOL same) { return persist && stg ? REGDB_E_CLASSNOTREG : E_INVALIDARG; }

int32_t OleSetClipboard(void *dataobj) { return CLIPBRD_E_CANT_OPEN; }
