using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace VeltaTro
{
    // The window functions that the GUI library's cWindow, cControl and cApp use (user32, served by the
    // stand-in stubs/win32), and the stand-in's allocator of memory below 2 GB, for the blocks whose
    // address travels in a 32-bit message parameter (the window object's self block, sSelf).
    public sealed unsafe partial class Functions
    {
        [DllImport("user32.dll", EntryPoint = "w32_lowalloc")]
        public static extern void* __WCLowAlloc(UIntPtr n);

        // a handle of the stand-in's table for an object (type 104: a window procedure, which a 32-bit
        // GWL_WNDPROC value can hold)
        [DllImport("user32.dll", EntryPoint = "w32_handle_new")]
        public static extern void* __WCHandleNew(int type, void* obj);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthA")]
        public static extern int GetWindowTextLength(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetMenu(void* hWnd, void* hMenu);

        [DllImport("user32.dll")]
        public static extern void* GetMenu(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowEnabled(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(void* hWnd, bool bEnable);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsZoomed(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool UpdateWindow(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(void* hWnd, _winRECT* lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern UIntPtr SetTimer(void* hWnd, UIntPtr nIDEvent, uint uElapse, void* lpTimerFunc);

        [DllImport("user32.dll")]
        public static extern bool KillTimer(void* hWnd, UIntPtr uIDEvent);

        [DllImport("user32.dll")]
        public static extern bool ScreenToClient(void* hWnd, _winPOINT* lpPoint);

        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(void* hWnd, _winPOINT* lpPoint);

        [DllImport("user32.dll")]
        public static extern void* SetCapture(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "GetClassNameA")]
        public static extern int GetClassName(void* hWnd, byte* lpClassName, int nMaxCount);
    }
}
