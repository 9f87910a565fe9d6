using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace VeltaTro
{
    // The GDI text functions that the GUI library's data browser draws its cells and measures its
    // columns with (gdi32, served by the stand-in stubs/win32), the window scroll bars it moves and the
    // grid's cell text macro.
    public sealed unsafe partial class Functions
    {
        [DllImport("gdi32.dll")]
        public static extern uint SetBkColor(void* hdc, uint color);

        // a window's own scroll bars (SB_HORZ 0, SB_VERT 1), which the data browser moves
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(void* hWnd, int nBar, int nPos, bool bRedraw);

        [DllImport("user32.dll")]
        public static extern int GetScrollPos(void* hWnd, int nBar);

        [DllImport("user32.dll")]
        public static extern bool SetScrollRange(void* hWnd, int nBar, int nMinPos, int nMaxPos, bool bRedraw);

        [DllImport("user32.dll")]
        public static extern int SetScrollInfo(void* hWnd, int nBar, void* lpsi, bool redraw);

        [DllImport("user32.dll")]
        public static extern bool ShowScrollBar(void* hWnd, int wBar, bool bShow);

        [DllImport("user32.dll")]
        public static extern bool EnableScrollBar(void* hWnd, uint wSBflags, uint wArrows);

        [DllImport("gdi32.dll", EntryPoint = "ExtTextOutA")]
        public static extern bool ExtTextOut(void* hdc, int x, int y, uint options, _winRECT* lprect, [ActualType(typeof(__Psz))] IntPtr lpString, uint c, int* lpDx);

        /// <summary>ListView_SetItemText macro (LVM_SETITEMTEXT): the grid's cell texts.</summary>
        public static void ListView_SetItemText(void* hwndLV, uint i, int iSubItem, __Psz pszText)
        {
            _winLV_ITEM sItem = default(_winLV_ITEM);
            sItem.iSubItem = iSubItem;
            sItem.pszText = pszText;
            SendMessage(hwndLV, 0x102Eu, i, unchecked((int)&sItem));
        }

        [DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32A")]
        public static extern bool GetTextExtentPoint32(void* hdc, [ActualType(typeof(__Psz))] IntPtr lpString, int c, _winSIZE* psizl);
    }
}
