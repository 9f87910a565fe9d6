/*
 * These are declarations only, grouped by the DLL that serves them. A print job runs on a device
 * context from CreateDC: StartDoc, then one StartPage/EndPage pair for each page, then EndDoc to
 * finish or AbortDoc to drop the job. The mapping calls set how logical units become device units
 * before drawing. The comdlg32 and winspool calls choose the printer and fill DEVMODE blocks, and
 * the device context calls take those blocks in turn. Strings are marshalled as ANSI LPStr to the
 * A exports.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan.VO;

namespace VeltaTro
{
    // The Windows functions of printing, print preview and painting that the GUI library's printer classes
    // (cPrinter, cHDC, the print dialogs, the preview) call; served by stubs/win32 (gdi32.c, printer.c).
    public sealed unsafe partial class Functions
    {
        // ---- gdi32: printer device contexts and print jobs ----
        [DllImport("gdi32.dll", EntryPoint = "CreateDCA")]
        public static extern void* CreateDC([MarshalAs(UnmanagedType.LPStr)] string lpszDriver, [MarshalAs(UnmanagedType.LPStr)] string lpszDevice, [MarshalAs(UnmanagedType.LPStr)] string lpszOutput, _winDEVMODE* lpInitData);

        /// <summary>
        /// An information context answers queries such as GetDeviceCaps but cannot be drawn on.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateICA")]
        public static extern void* CreateIC([MarshalAs(UnmanagedType.LPStr)] string lpszDriver, [MarshalAs(UnmanagedType.LPStr)] string lpszDevice, [MarshalAs(UnmanagedType.LPStr)] string lpszOutput, _winDEVMODE* lpInitData);

        /// <summary>
        /// Applies a changed DEVMODE, such as a new orientation, to an existing printer DC,
        /// typically between pages.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "ResetDCA")]
        public static extern void* ResetDC(void* hdc, _winDEVMODE* lpInitData);

        /// <summary>
        /// A positive reply is the job id; zero or a negative value means the job did not start.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StartDocA")]
        public static extern int StartDoc(void* hdc, _winDOCINFO* lpdi);

        [DllImport("gdi32.dll")]
        public static extern int StartPage(void* hdc);

        [DllImport("gdi32.dll")]
        public static extern int EndPage(void* hdc);

        [DllImport("gdi32.dll")]
        public static extern int EndDoc(void* hdc);

        /// <summary>
        /// This ends a started job without printing the rest; use it instead of EndDoc.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int AbortDoc(void* hdc);

        /// <summary>
        /// index picks the capability, and the reply is in device units.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(void* hdc, int index);

        // ---- gdi32: mapping, brushes, metafile playback ----
        [DllImport("gdi32.dll")]
        public static extern int SetMapMode(void* hdc, int iMode);

        /// <summary>
        /// The window and viewport extents only scale output under the isotropic and anisotropic
        /// map modes.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool SetWindowExtEx(void* hdc, int x, int y, _winSIZE* lpsz);

        [DllImport("gdi32.dll")]
        public static extern bool SetViewportExtEx(void* hdc, int x, int y, _winSIZE* lpsz);

        [DllImport("gdi32.dll")]
        public static extern bool SetWindowOrgEx(void* hdc, int x, int y, _winPOINT* lppt);

        [DllImport("gdi32.dll")]
        public static extern bool SetViewportOrgEx(void* hdc, int x, int y, _winPOINT* lppt);

        /// <summary>
        /// The caller must release the brush with DeleteObject when done.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern void* CreateSolidBrush(uint color);

        [DllImport("gdi32.dll")]
        public static extern void* CreateBrushIndirect(_winLOGBRUSH* plbrush);

        /// <summary>
        /// lprect gives the bounds, in logical units, that the metafile is stretched to fit.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool PlayEnhMetaFile(void* hdc, void* hmf, _winRECT* lprect);

        // ---- user32: painting ----
        [DllImport("user32.dll")]
        public static extern void* BeginPaint(void* hWnd, _winPAINTSTRUCT* lpPaint);

        /// <summary>
        /// Must pair with the BeginPaint call made for the same paint message, using the same
        /// PAINTSTRUCT.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EndPaint(void* hWnd, _winPAINTSTRUCT* lpPaint);

        // ---- comdlg32: print and page setup dialogs ----
        [DllImport("comdlg32.dll", EntryPoint = "PrintDlgA")]
        public static extern bool PrintDlg(_WINPRINTDLG* lppd);

        [DllImport("comdlg32.dll", EntryPoint = "PageSetupDlgA")]
        public static extern bool PageSetupDlg(_winPAGESETUPDLG* lppsd);

        // ---- winspool: the printers and what they offer ----
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesA")]
        public static extern int DeviceCapabilities([MarshalAs(UnmanagedType.LPStr)] string pDevice, [MarshalAs(UnmanagedType.LPStr)] string pPort, ushort fwCapability, void* pOutput, _winDEVMODE* pDevMode);

        /// <summary>
        /// With fMode 0 and a null output block, the reply is the DEVMODE size in bytes that the
        /// printer needs.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesA")]
        public static extern int DocumentProperties(void* hWnd, void* hPrinter, [MarshalAs(UnmanagedType.LPStr)] string pDeviceName, _winDEVMODE* pDevModeOutput, _winDEVMODE* pDevModeInput, uint fMode);

        /// <summary>
        /// A first call with cbBuf 0 reports the needed size in *pcbNeeded. A second call with that
        /// size fills pPrinterEnum and sets *pcReturned.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrintersA")]
        public static extern bool EnumPrinters(uint Flags, [MarshalAs(UnmanagedType.LPStr)] string Name, uint Level, byte* pPrinterEnum, uint cbBuf, uint* pcbNeeded, uint* pcReturned);
    }
}
