/*
 * Declares, as P/Invoke externs on the shared partial Functions class, the user32, gdi32,
 * comctl32, comdlg32, kernel32, advapi32, oleaut32 and odbc32 calls behind windows, the message
 * loop, dialogs, menus, drawing, enhanced metafiles, global memory and ODBC rows. ANSI variants
 * are bound through EntryPoint so callers use the SDK names, and string arguments are IntPtr
 * values marked ActualType(typeof(__Psz)). Handles and device contexts travel as void*, but
 * message parameters are uint and int, so a 64-bit pointer cannot pass through wParam or lParam
 * intact. Only StretchDIBits has a C# body, which widens two 32-bit addresses before calling the
 * private import.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace VeltaTro
{
    // The Windows functions that VeltaTro's macros and the GUI library call, declared as the SDK
    // declares them (WPARAM/LPARAM 32 bits). VeltaTro.dll.config maps the DLL names onto the
    // stand-in library stubs/win32 (libwin32.so); odbc32 stays on Mono's own mapping to unixODBC.
    public sealed unsafe partial class Functions
    {
        // ---- user32: windows, classes, messages ----
        [DllImport("user32.dll", EntryPoint = "RegisterClassA")]
        public static extern ushort RegisterClass(_winWNDCLASS* lpWndClass);

        /// <summary>
        /// UnregisterClass fails while any window of the class still exists, so each such window
        /// must be destroyed first.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UnregisterClassA")]
        public static extern bool UnregisterClass([ActualType(typeof(__Psz))] IntPtr lpClassName, void* hInstance);

        /// <summary>
        /// hWndParent, hMenu and lpParam may be null. For a WS_CHILD window, hMenu carries the
        /// control id instead of a menu handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowExA")]
        public static extern void* CreateWindowEx(uint dwExStyle, [ActualType(typeof(__Psz))] IntPtr lpClassName, [ActualType(typeof(__Psz))] IntPtr lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, void* hWndParent, void* hMenu, void* hInstance, void* lpParam);

        [DllImport("user32.dll")]
        public static extern bool DestroyWindow(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(void* hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(void* hWnd, int nCmdShow);

        /// <summary>
        /// These three return LRESULT, cut here to int. A window procedure hands every message it
        /// does not handle to the matching default, and MDI frames and children must use
        /// DefFrameProc and DefMDIChildProc rather than DefWindowProc.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DefWindowProcA")]
        public static extern int DefWindowProc(void* hWnd, uint Msg, uint wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "DefFrameProcA")]
        public static extern int DefFrameProc(void* hWnd, void* hWndMDIClient, uint uMsg, uint wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "DefMDIChildProcA")]
        public static extern int DefMDIChildProc(void* hWnd, uint uMsg, uint wParam, int lParam);

        /// <summary>
        /// lpPrevWndFunc is the earlier window procedure, for example the old value SetWindowLong
        /// returns on subclassing. Calling it through CallWindowProc rather than directly keeps the
        /// message conversion the call performs.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CallWindowProcA")]
        public static extern int CallWindowProc(void* lpPrevWndFunc, void* hWnd, uint Msg, uint wParam, int lParam);

        /// <summary>
        /// SendMessage waits for the target's window procedure and returns its result. PostMessage
        /// only queues the message and reports whether queuing worked, so anything lParam points to
        /// must stay valid until the message is handled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(void* hWnd, uint Msg, uint wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessageA")]
        public static extern bool PostMessage(void* hWnd, uint Msg, uint wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PostThreadMessageA")]
        public static extern bool PostThreadMessage(uint idThread, uint Msg, uint wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern void PostQuitMessage(int nExitCode);

        /// <summary>
        /// GetMessage waits for a message and returns zero once it retrieves the WM_QUIT that
        /// PostQuitMessage posts. That ends the usual GetMessage, TranslateMessage, DispatchMessage
        /// loop.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetMessageA")]
        public static extern bool GetMessage(_winMSG* lpMsg, void* hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        /// <summary>
        /// PeekMessage never waits. wRemoveMsg decides whether the message is taken off the queue
        /// or left for the next GetMessage.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PeekMessageA")]
        public static extern bool PeekMessage(_winMSG* lpMsg, void* hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        [DllImport("user32.dll")]
        public static extern bool TranslateMessage(_winMSG* lpMsg);

        [DllImport("user32.dll", EntryPoint = "DispatchMessageA")]
        public static extern int DispatchMessage(_winMSG* lpMsg);

        /// <summary>
        /// TranslateAccelerator, TranslateMDISysAccel and IsDialogMessage are tried before
        /// TranslateMessage and DispatchMessage; a nonzero result means the message is already
        /// handled and must not be dispatched again.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "TranslateAcceleratorA")]
        public static extern int TranslateAccelerator(void* hWnd, void* hAccTable, _winMSG* lpMsg);

        [DllImport("user32.dll")]
        public static extern bool TranslateMDISysAccel(void* hWndClient, _winMSG* lpMsg);

        [DllImport("user32.dll", EntryPoint = "IsDialogMessageA")]
        public static extern bool IsDialogMessage(void* hDlg, _winMSG* lpMsg);

        /// <summary>
        /// A hook procedure passes the call on with the nCode, wParam and lParam it received, and
        /// with nCode below zero it must do so without processing.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(void* hhk, int nCode, uint wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumThreadWindows(uint dwThreadId, void* lpfn, int lParam);

        /// <summary>
        /// The Win32 function returns a DWORD thread id; declared as void* here, the id comes back
        /// in the pointer's low 32 bits.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void* GetWindowThreadProcessId(void* hWnd, void* lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool ExitWindowsEx(uint uFlags, uint dwReserved);

        // ---- user32: dialogs ----
        [DllImport("user32.dll", EntryPoint = "CreateDialogParamA")]
        public static extern void* CreateDialogParam(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpTemplateName, void* hWndParent, void* lpDialogFunc, int dwInitParam);

        /// <summary>
        /// The indirect variants read a DLGTEMPLATE built in memory instead of a resource, and that
        /// template must be DWORD-aligned.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateDialogIndirectParamA")]
        public static extern void* CreateDialogIndirectParam(void* hInstance, _winDLGTEMPLATE* lpTemplate, void* hWndParent, void* lpDialogFunc, int dwInitParam);

        /// <summary>
        /// DialogBoxParam runs its own modal loop and returns the nResult given to EndDialog.
        /// CreateDialogParam returns at once with a modeless window, whose keyboard handling needs
        /// IsDialogMessage in the main loop.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DialogBoxParamA")]
        public static extern int DialogBoxParam(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpTemplateName, void* hWndParent, void* lpDialogFunc, int dwInitParam);

        [DllImport("user32.dll", EntryPoint = "DialogBoxIndirectParamA")]
        public static extern int DialogBoxIndirectParam(void* hInstance, _winDLGTEMPLATE* hDialogTemplate, void* hWndParent, void* lpDialogFunc, int dwInitParam);

        [DllImport("user32.dll")]
        public static extern bool EndDialog(void* hDlg, int nResult);

        [DllImport("user32.dll")]
        public static extern void* GetDlgItem(void* hDlg, int nIDDlgItem);

        // ---- user32: window state ----
        [DllImport("user32.dll")]
        public static extern void* GetParent(void* hWnd);

        [DllImport("user32.dll")]
        public static extern void* SetParent(void* hWndChild, void* hWndNewParent);

        [DllImport("user32.dll")]
        public static extern void* GetWindow(void* hWnd, uint uCmd);

        /// <summary>
        /// SetWindowLong returns the previous value at nIndex, and both calls move only 32 bits, so
        /// a pointer kept in the window this way must fit in 32 bits.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongA")]
        public static extern int GetWindowLong(void* hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongA")]
        public static extern int SetWindowLong(void* hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowTextA")]
        public static extern bool SetWindowText(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpString);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextA")]
        public static extern int GetWindowText(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpString, int nMaxCount);

        /// <summary>
        /// A property stays on the window until RemoveProp takes it off, and it is removed before
        /// the window is destroyed. GetProp returns null for a name that was never set.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetPropA")]
        public static extern bool SetProp(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpString, void* hData);

        [DllImport("user32.dll", EntryPoint = "GetPropA")]
        public static extern void* GetProp(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpString);

        [DllImport("user32.dll", EntryPoint = "RemovePropA")]
        public static extern void* RemoveProp(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpString);

        /// <summary>
        /// GetClientRect gives client coordinates, so left and top are always 0. GetWindowRect
        /// gives the whole frame in screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetClientRect(void* hWnd, _winRECT* lpRect);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(void* hWnd, _winRECT* lpRect);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(void* hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// SWP_ flags in uFlags such as SWP_NOMOVE or SWP_NOSIZE make the call ignore X,Y or cx,cy.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(void* hWnd, void* hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern void* GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(void* hWnd);

        [DllImport("user32.dll")]
        public static extern void* GetFocus();

        [DllImport("user32.dll")]
        public static extern void* SetFocus(void* hWnd);

        [DllImport("user32.dll")]
        public static extern void* GetCapture();

        [DllImport("user32.dll")]
        public static extern bool DrawMenuBar(void* hWnd);

        // ---- user32: menus ----
        [DllImport("user32.dll")]
        public static extern int GetMenuItemCount(void* hMenu);

        /// <summary>
        /// GetMenuState returns 0xFFFFFFFF for an item that does not exist and MF_ flags otherwise,
        /// so that case is tested before masking with MF_CHECKED.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetMenuState(void* hMenu, uint uId, uint uFlags);

        [DllImport("user32.dll")]
        public static extern int EnableMenuItem(void* hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        public static extern uint CheckMenuItem(void* hMenu, uint uIDCheckItem, uint uCheck);

        /// <summary>
        /// flags (MF_BYCOMMAND or MF_BYPOSITION) decide whether first, last and check are ids or
        /// positions; the check item gets a radio mark and the rest of the range is cleared.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool CheckMenuRadioItem(void* hmenu, uint first, uint last, uint check, uint flags);

        // ---- user32: desktop, cursor, keyboard, help ----
        [DllImport("user32.dll", EntryPoint = "MessageBoxA")]
        public static extern int MessageBox(void* hWnd, [ActualType(typeof(__Psz))] IntPtr lpText, [ActualType(typeof(__Psz))] IntPtr lpCaption, uint uType);

        [DllImport("user32.dll")]
        public static extern bool MessageBeep(uint uType);

        [DllImport("user32.dll", EntryPoint = "WinHelpA")]
        public static extern bool WinHelp(void* hWndMain, [ActualType(typeof(__Psz))] IntPtr lpszHelp, uint uCommand, uint dwData);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// GetSysColor takes the COLOR_ indices declared with the other constants, such as
        /// COLOR_BTNFACE, and returns a COLORREF laid out as 0x00BBGGRR.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetSysColor(int nIndex);

        /// <summary>
        /// The high bit of the result, tested as value &lt; 0, means the key is down now; for
        /// example, GetAsyncKeyState(VK_CONTROL) &lt; 0 while Ctrl is held.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int X, int Y);

        [DllImport("user32.dll", EntryPoint = "LoadCursorA")]
        public static extern void* LoadCursor(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpCursorName);

        [DllImport("user32.dll")]
        public static extern void* SetCursor(void* hCursor);

        /// <summary>
        /// ShowCursor keeps a counter: true adds one, false subtracts one, and the cursor shows
        /// only while the counter is 0 or more, so calls must be paired.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ShowCursor(bool bShow);

        [DllImport("user32.dll")]
        public static extern void* CopyIcon(void* hIcon);

        // ---- gdi32 (GetDC/ReleaseDC/GetWindowDC are user32's) ----
        [DllImport("user32.dll")]
        public static extern void* GetDC(void* hWnd);

        /// <summary>
        /// A DC from GetDC or GetWindowDC goes back with ReleaseDC, while DeleteDC is for DCs the
        /// caller created itself.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void* GetWindowDC(void* hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(void* hWnd, void* hDC);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(void* hdc);

        [DllImport("gdi32.dll")]
        public static extern void* GetStockObject(int i);

        /// <summary>
        /// SelectObject returns the object it replaced, which is selected back before the new one
        /// is passed to DeleteObject, since DeleteObject fails on an object still selected. Stock
        /// objects from GetStockObject are never deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern void* SelectObject(void* hdc, void* h);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(void* ho);

        [DllImport("gdi32.dll")]
        public static extern void* CreatePen(int iStyle, int cWidth, uint color);

        [DllImport("gdi32.dll")]
        public static extern void* CreateHatchBrush(int iHatch, uint color);

        [DllImport("gdi32.dll")]
        public static extern void* CreateRectRgn(int x1, int y1, int x2, int y2);

        /// <summary>
        /// iMode is an RGN_ combine mode, and hrgnDst must already exist, for example from
        /// CreateRectRgn, to receive the result.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int CombineRgn(void* hrgnDst, void* hrgnSrc1, void* hrgnSrc2, int iMode);

        [DllImport("gdi32.dll")]
        public static extern bool FillRgn(void* hdc, void* hrgn, void* hbr);

        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(void* hdc, int mode);

        // the report's example control hands the mode over as a pointer
        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(void* hdc, void* mode);

        [DllImport("gdi32.dll")]
        public static extern uint SetTextColor(void* hdc, uint color);

        /// <summary>
        /// With a mode such as R2_NOT, drawing the same line twice erases it. The return value is
        /// the previous mode, kept so it can be restored.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetROP2(void* hdc, int rop2);

        /// <summary>
        /// lppt may be null, or it receives the previous current position. LineTo then draws from
        /// that position to x,y, leaving out the end pixel, and moves the position there.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool MoveToEx(void* hdc, int x, int y, _winPOINT* lppt);

        [DllImport("gdi32.dll")]
        public static extern bool LineTo(void* hdc, int x, int y);

        /// <summary>
        /// Rectangle and Ellipse fill with the selected brush and outline with the selected pen.
        /// Right and bottom are exclusive, so (0,0,10,10) covers pixels 0 to 9.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool Rectangle(void* hdc, int left, int top, int right, int bottom);

        [DllImport("gdi32.dll")]
        public static extern bool Ellipse(void* hdc, int left, int top, int right, int bottom);

        [DllImport("gdi32.dll", EntryPoint = "TextOutA")]
        public static extern bool TextOut(void* hdc, int x, int y, [ActualType(typeof(__Psz))] IntPtr lpString, int c);

        /// <summary>
        /// w and h are width and height, not right and bottom, and rop is a raster code such as
        /// PATCOPY.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool PatBlt(void* hdc, int x, int y, int w, int h, uint rop);

        /// <summary>
        /// This import stays private; outside code reaches it through the public overload that
        /// takes both addresses as int.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StretchDIBits")]
        private static extern int StretchDIBits(void* hdc, int xDest, int yDest, int DestWidth, int DestHeight, int xSrc, int ySrc, int SrcWidth, int SrcHeight, void* lpBits, void* lpbmi, uint iUsage, uint rop);

        // The report export passes the bitmap of a metafile record as a 32-bit address; the stand-in
        // keeps its metafiles below 2 GB, so the address is taken back unsigned.
        public static int StretchDIBits(void* hdc, int xDest, int yDest, int DestWidth, int DestHeight, int xSrc, int ySrc, int SrcWidth, int SrcHeight, int lpBits, int lpbmi, uint iUsage, uint rop)
        {
            // Casting through uint zero-extends, so an int of -2147483648 (0x80000000) becomes
            // address 0x80000000. A direct int-to-pointer cast on a 64-bit process would give
            // 0xFFFFFFFF80000000 instead.
            return StretchDIBits(hdc, xDest, yDest, DestWidth, DestHeight, xSrc, ySrc, SrcWidth, SrcHeight, (void*)(uint)lpBits, (void*)(uint)lpbmi, iUsage, rop);
        }

        // ---- gdi32: enhanced metafiles ----
        [DllImport("gdi32.dll", EntryPoint = "CreateEnhMetaFileA")]
        public static extern void* CreateEnhMetaFile(void* hdc, [ActualType(typeof(__Psz))] IntPtr lpFilename, _winRECT* lprc, [ActualType(typeof(__Psz))] IntPtr lpDesc);

        /// <summary>
        /// CloseEnhMetaFile ends recording on the DC from CreateEnhMetaFile, frees that DC itself
        /// and returns the metafile handle, which DeleteEnhMetaFile later frees.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern void* CloseEnhMetaFile(void* hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteEnhMetaFile(void* hmf);

        /// <summary>
        /// EnumEnhMetaFile calls proc once per record. The callback can play each record with
        /// PlayEnhMetaFileRecord, passing the handle table and count it was given.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool EnumEnhMetaFile(void* hdc, void* hmf, void* proc, void* param, _winRECT* lpRect);

        [DllImport("gdi32.dll")]
        public static extern bool PlayEnhMetaFileRecord(void* hdc, _WINHANDLETABLE* pht, _WINENHMETARECORD* pmr, uint cht);

        // ---- comctl32 ----
        [DllImport("comctl32.dll")]
        public static extern bool ImageList_Remove(void* himl, int i);

        [DllImport("comctl32.dll")]
        public static extern int ImageList_ReplaceIcon(void* himl, int i, void* hicon);

        [DllImport("comctl32.dll")]
        public static extern void* ImageList_GetIcon(void* himl, int i, uint flags);

        [DllImport("comctl32.dll", EntryPoint = "ImageList_LoadImageA")]
        public static extern void* ImageList_LoadImage(void* hi, [ActualType(typeof(__Psz))] IntPtr lpbmp, int cx, int cGrow, uint crMask, uint uType, uint uFlags);

        // ---- comdlg32 ----
        [DllImport("comdlg32.dll")]
        public static extern uint CommDlgExtendedError();

        /// <summary>
        /// FindText and ReplaceText open modeless dialogs, so the FINDREPLACE structure and its
        /// buffers must outlive the dialog. A null return means failure, and CommDlgExtendedError
        /// gives the reason.
        /// </summary>
        [DllImport("comdlg32.dll", EntryPoint = "FindTextA")]
        public static extern void* FindText(_winFINDREPLACE* lpfr);

        [DllImport("comdlg32.dll", EntryPoint = "ReplaceTextA")]
        public static extern void* ReplaceText(_winFINDREPLACE* lpfr);

        // ---- kernel32 ----
        [DllImport("kernel32.dll")]
        public static extern void Sleep(uint dwMilliseconds);

        /// <summary>
        /// GetTickCount wraps to zero after about 49.7 days, but subtracting two readings as uint
        /// still gives the right interval across the wrap.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(void* hLibModule);

        /// <summary>
        /// A movable block must be locked with GlobalLock to get a pointer and unlocked before
        /// GlobalReAlloc or GlobalFree, with each lock paired with one unlock.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void* GlobalAlloc(uint uFlags, uint dwBytes);

        [DllImport("kernel32.dll")]
        public static extern void* GlobalReAlloc(void* hMem, uint dwBytes, uint uFlags);

        [DllImport("kernel32.dll")]
        public static extern void* GlobalLock(void* hMem);

        [DllImport("kernel32.dll")]
        public static extern bool GlobalUnlock(void* hMem);

        [DllImport("kernel32.dll")]
        public static extern void* GlobalFree(void* hMem);

        [DllImport("kernel32.dll")]
        public static extern void* LocalReAlloc(void* hMem, uint uBytes, uint uFlags);

        /// <summary>
        /// A cbMultiByte of 0 makes the call return the bytes needed without writing. A cchWideChar
        /// of -1 includes the terminator in both the conversion and the count.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WideCharToMultiByte(uint CodePage, uint dwFlags, ushort* lpWideCharStr, int cchWideChar, [ActualType(typeof(__Psz))] IntPtr lpMultiByteStr, int cbMultiByte, [ActualType(typeof(__Psz))] IntPtr lpDefaultChar, int* lpUsedDefaultChar);

        // ---- advapi32, oleaut32 ----
        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(void* hKey);

        [DllImport("advapi32.dll")]
        public static extern int RegFlushKey(void* hKey);

        [DllImport("oleaut32.dll")]
        public static extern int LHashValOfNameSys(uint syskind, uint lcid, void* szName);

        // ---- odbc32 ----
        [DllImport("odbc32.dll")]
        public static extern short SQLSetPos(void* hstmt, ushort irow, ushort fOption, ushort fLock);

        /// <summary>
        /// SQLFetch moves to the next row and fills the columns bound with SQLBindCol, and
        /// SQL_NO_DATA marks the end of the result set.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLFetch(void* hstmt);

        /// <summary>
        /// The driver reads rgbValue and *pcbValue at SQLExecute, not when binding, so they must
        /// hold the current value and stay in place until then; a *pcbValue of SQL_NULL_DATA sends
        /// NULL.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLBindParameter(void* hstmt, ushort ipar, short fParamType, short fCType, short fSqlType, ulong cbColDef, short ibScale, void* rgbValue, long cbValueMax, long* pcbValue);
    }
}
