using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace VeltaTro
{
    // The menu and accelerator functions that the GUI library's cMenu, cPopupMenu and cAccelerator
    // build their menus and key tables with (user32, served by the stand-in stubs/win32).
    public sealed unsafe partial class Functions
    {
        [DllImport("user32.dll")]
        public static extern void* CreateMenu();

        [DllImport("user32.dll")]
        public static extern void* CreatePopupMenu();

        [DllImport("user32.dll")]
        public static extern bool DestroyMenu(void* hMenu);

        [DllImport("user32.dll", EntryPoint = "AppendMenuA")]
        public static extern bool AppendMenu(void* hMenu, uint uFlags, void* uIDNewItem, [ActualType(typeof(__Psz))] IntPtr lpNewItem);

        [DllImport("user32.dll")]
        public static extern uint GetMenuItemID(void* hMenu, int nPos);

        [DllImport("user32.dll")]
        public static extern void* GetSubMenu(void* hMenu, int nPos);

        [DllImport("user32.dll")]
        public static extern int TrackPopupMenu(void* hMenu, uint uFlags, int x, int y, int nReserved, void* hWnd, _winRECT* prcRect);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(_winPOINT* lpPoint);

        [DllImport("user32.dll", EntryPoint = "w32_lowfree")]
        public static extern void __WCLowFree(void* p, UIntPtr n);

        [DllImport("user32.dll", EntryPoint = "CreateAcceleratorTableA")]
        public static extern void* CreateAcceleratorTable(_winACCEL* paccel, int cAccel);

        [DllImport("user32.dll")]
        public static extern bool DestroyAcceleratorTable(void* hAccel);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        // ---- the list view macros that the GUI library's cListView and cGrid call ----
        public static bool ListView_SetItemPosition32(void* hwndLV, int i, int x, int y)
        {
            _winPOINT pt;
            pt.x = x;
            pt.y = y;
            return SendMessage(hwndLV, 4145u /*LVM_SETITEMPOSITION32*/, (uint)i, unchecked((int)&pt)) != 0;
        }

        public static bool ListView_SetItemState(void* hwndLV, uint i, uint data, uint mask)
        {
            _winLV_ITEM item = default(_winLV_ITEM);
            item.stateMask = mask;
            item.state = data;
            return SendMessage(hwndLV, 4139u /*LVM_SETITEMSTATE*/, i, unchecked((int)&item)) != 0;
        }
    }
}

namespace Vulcan.VO
{
    // ACCEL: fVirt (FVIRTKEY 1, FSHIFT 4, FCONTROL 8, FALT 0x10), the key and the command (6 bytes).
    public struct _winACCEL
    {
        public byte fVirt;
        public ushort key;
        public ushort cmd;
    }
}
