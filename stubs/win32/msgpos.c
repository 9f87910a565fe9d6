/* Stand-in for GetMessagePos of user32.dll: the cursor position (screen coordinates, x in the low and
   y in the high word) when the message was sent; here the stand-in's cursor position now, which a
   caller that plays a user's click sets with SetCursorPos. */
#include "win32gui.h"

DWORD GetMessagePos(void)
{
    extern BOOL GetCursorPos(POINT *);
    POINT p = { 0, 0 };
    GetCursorPos(&p);
    return ((DWORD)(p.x & 0xFFFF)) | ((DWORD)(p.y & 0xFFFF) << 16);
}
