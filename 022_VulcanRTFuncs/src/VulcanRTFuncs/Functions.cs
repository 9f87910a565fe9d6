/*
 * Runtime helpers for Vulcan code, gathered in one static class that cannot be instantiated. It
 * holds shared static settings and caches, Win32 imports for GDI, window, memory, file and
 * debug-output calls, and a few user-callable functions. MemoLine checks and defaults its loosely
 * typed arguments and passes the work to ExtractLine. The buffer overload of SplitPath turns its
 * input into a managed string, splits it with the string overload, and copies each part back into
 * the caller's buffers. ErrorBlock and SetFloatDelta come in getter and setter pairs: each setter
 * reads the current value through its getter, stores the new one, and returns the old one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;

namespace VulcanRTFuncs
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public sealed unsafe partial class Functions
    {
        /// <summary>
        /// Native handles and counters shared by every caller in the process; because they are
        /// static, any state kept here is global rather than per window or per call.
        /// </summary>
        protected internal static void* hDIBInfo;
        protected internal static void* hDDBitmap;
        protected internal static ushort offBits;
        protected internal static void* hOldBitmap;
        protected internal static void* hMemDC;
        protected internal static bool DictionaryMode;
        protected internal static bool CacheInstanceVars;
        protected internal static string DefaultText;
        protected internal static string ProductVersion;
        protected internal static ushort CodePageIndex;
        protected internal static string DefaultFileExtension;
        protected internal static ushort FontSizeIndex;
        protected internal static bool IsPrinting;
        protected internal static ushort LineHeight;
        protected internal static string CachedText;
        protected internal static ushort DecimalPlaces;
        protected internal static bool IsTracingEnabled;
        protected internal static uint LastErrorCode;
        /// <summary>
        /// Stays null until the first ErrorBlock() call installs the default error codeblock;
        /// ErrorBlock(Codeblock) replaces it.
        /// </summary>
        protected internal static Codeblock ErrorCodeblock;
        /// <summary>
        /// One Random shared by the whole class, created when the type initializes, so callers
        /// share a single sequence instead of each seeding its own.
        /// </summary>
        protected internal static Random RandomSource = new Random();
        protected internal static uint AllocatedBytes;
        protected internal static uint ErrorLevelSetting;
        protected internal static uint gDOSErrorCode;
        protected internal static bool HasPendingError;
        protected internal static char[] TrimChars = new char[] { ' ', '\t' };     // blanks only: '$', '.', ',' and ')' are text ("upper(name)", "1.")
        protected internal static Regex _ValRegex;

        internal static bool _StaticLocal_VulcanRTFuncs_Functions_OleDateTimeAsDate_5_12_lAsDate;
        internal static StaticLocalInitFlag AsDateInitFlag;
        internal static Hashtable _StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache;
        internal static StaticLocalInitFlag PictureInitFlag = new StaticLocalInitFlag();   // __FindClass (CreateInstance) makes its type cache under this lock
        internal static Hashtable TypeCache;
        internal static StaticLocalInitFlag SecondaryCacheInitFlag = new StaticLocalInitFlag();   // IVarGet/IVarPut's type cache is made under its lock
        internal static Hashtable MethodCache;
        internal static StaticLocalInitFlag ConversionInitFlag = new StaticLocalInitFlag();   // Send's method cache is made under its lock
        internal static __Array _StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral;
        internal static StaticLocalInitFlag LiteralArrayInitFlag;
        internal static bool _StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1111_9_lInit;
        internal static StaticLocalInitFlag CultureInitFlag;
        internal static bool _StaticLocal_VulcanRTFuncs_Functions_SetColor_316_17_exitHandlerInstalled;
        internal static NumberFormatInfo NumberFormat = new NumberFormatInfo();

        /// <summary>
        /// Every import sets SetLastError = true, so Marshal.GetLastWin32Error can read the Win32
        /// error right after a failing call. SuppressUnmanagedCodeSecurity skips the security stack
        /// walk on each call.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* CreateCompatibleBitmap(void* hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool DeleteDC(void* hdc);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern uint RealizePalette(void* hdc);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool DeleteObject(void* hObject);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GlobalAlloc(uint uFlags, uint dwBytes);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* BeginPaint(void* hwnd, PAINTSTRUCT* lpPaint);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool InvalidateRect(void* hwnd, RECT* lpRect, bool bErase);
        /// <summary>
        /// Binds to kernel32 ReadFile under another name so a managed byte[] overload can exist
        /// beside the void* ReadFile import below; the marshaler pins the array for the call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool ReadFileByteArray(IntPtr hFile, byte[] aBytes, int nNumberOfBytesToRead, int* lpNumberOfBytesRead, void* lpOverlapped);
        /// <summary>
        /// Same aliasing as above: a byte[] form of kernel32 WriteFile that sits beside the
        /// pointer-based WriteFile import.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool WriteFileByteArray(IntPtr hFile, byte[] aBytes, int nNumberOfBytesToWrite, int* lpNumberOfBytesWritten, void* lpOverlapped);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool EndPaint(void* hwnd, PAINTSTRUCT* lpPaint);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GlobalFree(void* hMem);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern int StretchDIBits(void* hdc, int XDest, int yDest, int nDestWidth, int nDestHeight, int XSrc, int YSrc, int nSrcWidth, int nSrcHeight, void* lpBits, BITMAPINFO* lpBitsInfo, uint iUsage, uint Rop);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool SetWindowPos(void* hwnd, void* hwndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GlobalLock(void* hMem);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GlobalReAlloc(void* hMem, uint dwBytes, uint uFlags);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GetFocus();
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool GlobalUnlock(void* hMem);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* SelectPalette(void* hdc, void* hpal, bool bForceBackground);
        /// <summary>
        /// Names the wide entry point and uses CharSet.Unicode, so the string is always passed as
        /// UTF-16 whatever the CharSet.Auto default would choose.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowTextW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool SetWindowText(void* hwnd, string lpString);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool GetClientRect(void* hwnd, RECT* lpRect);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool GetWindowRect(void* hwnd, RECT* lpRect);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* CreateCompatibleDC(void* hDc);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* GetStockObject(int fnObject);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* SelectObject(void* hdc, void* hgdiobj);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern int SetDIBitsToDevice(void* hdc, int xDest, int YDest, uint dwWidth, uint deHeight, int XSrc, int YSrc, uint uStartScan, uint cScanLines, void* lpvBits, BITMAPINFO* lpbmi, uint fuColorUse);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* CreatePalette(LOGPALETTE* lplgpl);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern int GetDeviceCaps(void* hdc, int nIndex);
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* CreateHalftonePalette(void* hdc);
        /// <summary>
        /// Bound to the ANSI entry point, so the pointer must refer to a NUL-terminated single-byte
        /// string, not a UTF-16 one.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "OutputDebugStringA", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void OutputDebugString([ActualType(typeof(__Psz))] IntPtr lpOutputString);
        /// <summary>
        /// SysAllocString returns a newly allocated BSTR copy of the string; whoever receives the
        /// pointer owns it and must release it with SysFreeString.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void* String2W(string sz);
        /// <summary>
        /// Bound to SendMessageA, the ANSI form, so text-carrying messages pass single-byte
        /// strings; wParam is declared as uint and lParam as int, both 32-bit.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int VOSendMessage(void* hwnd, uint nMsg, uint dwParam, int lParam);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool FlushFileBuffers(IntPtr hFile);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern uint VirtualQueryEx(IntPtr hProcess, IntPtr lpAddress, MEMORY_BASIC_INFORMATION* lpBuffer, uint dwLength);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern IntPtr GetCurrentProcess();
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool CloseHandle(IntPtr p);
        /// <summary>
        /// Bound to CreateFileW; with ExactSpelling the marshaler does not append a suffix, and
        /// CharSet.Auto sends the name as UTF-16.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, void* lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool LockFile(IntPtr hFile, uint dwFileOffsetLow, uint dwFileOffsetHigh, uint nNumberOfBytesToLockLow, uint nNumberOfBytesToLockHigh);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool ReadFile(IntPtr hFile, void* lpBuffer, uint nNumberOfBytesToRead, uint* lpNumberOfBytesRead, void* lpOverlapped);
        /// <summary>
        /// The return value is the low 32 bits of the new file position. With lpDistanceToMoveHigh
        /// passed as IntPtr.Zero, the move distance is limited to a signed 32-bit value.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern uint SetFilePointer(IntPtr fFile, int lDistanceToMove, IntPtr lpDistanceToMoveHigh, uint dwMoveMethod);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool UnlockFile(IntPtr hFile, uint dwFileOffsetLow, uint dwFileOffsetHigh, uint nNumberOfBytesToUnLockLow, uint nNumberOfBytesToUnLockHigh);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool WriteFile(IntPtr hFile, void* lpBuffer, uint nNumberOfBytesToWrite, uint* lpNumberOfBytesWritten, void* lpOverlapped);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool SetEndOfFile(IntPtr hFile);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool CharToOemBuffA(void* lpszSrc, void* lpszDst, uint cchDstLength);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool OemToCharBuffA(void* lpszSrc, void* lpszDst, uint cchDstLength);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void OutputDebugStringA([ActualType(typeof(__Psz))] IntPtr p);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void OutputDebugStringW(string s);
        /// <summary>
        /// nBufferSize counts characters, not bytes, so the StringBuilder capacity passed in should
        /// match it.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern int LoadStringW(IntPtr hInst, uint uID, StringBuilder lpBuffer, int nBufferSize);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern IntPtr GetModuleHandleW(string name);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void GetSystemInfo(_winSYSTEM_INFO* lpSystemInfo);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool FileTimeToDosDateTime(_WINFILETIME* lpFileTime, ushort* lpFatDate, ushort* lpFatTime);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool FileTimeToLocalFileTime(_WINFILETIME* lpFileTime, _WINFILETIME* lpLocalFileTime);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool DosDateTimeToFileTime(ushort wFatDate, ushort wFatTime, _WINFILETIME* lpFileTime);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool SetFileTime(void* hFile, _WINFILETIME* lpCreationTime, _WINFILETIME* lpLastAccessTime, _WINFILETIME* lpLastWriteTime);
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern bool LocalFileTimeToFileTime(_WINFILETIME* lpLocalFileTime, _WINFILETIME* lpFileTime);

        /// <summary>
        /// The private constructor blocks creating instances, so the class is reached only through
        /// its static members.
        /// </summary>
        private Functions()
        {
        }

        /// <summary>
        /// Scans the first dwCount characters of the buffer for the first one with code 13 or less:
        /// NUL, TAB, LF, CR and the other low control codes. It returns that character's 1-based
        /// position, or 0 if none is found or dwCount is 0. For "AB\r\n" with dwCount 4, index 2
        /// holds 13, so the result is 3. NUL counts as a match, so a terminator inside the range
        /// ends the scan there.
        /// </summary>
        [CLSCompliant(false)]
        public static uint MemAtSpecial(__Psz ptrBuff, uint dwCount)
        {
            // A null buffer is detected by comparing it with a __Psz built from a null string, and
            // is reported as an argument error on parameter 1.
            if (ptrBuff == new __Psz((string)null))
            {
                throw Error.NullArgumentError(nameof(MemAtSpecial), nameof(ptrBuff), 1u);
            }

            uint result = 0u;
            uint dwCnt = 0u;
            while (dwCnt < dwCount)
            {
                if (ptrBuff[dwCnt] <= 13)
                {
                    result = dwCnt + 1;
                    break;
                }
                dwCnt++;
            }
            return result;
        }

        /// <summary>
        /// The attribute lists the Clipper-style parameter names in order; the values arrive as a
        /// loose array and are unpacked by position below.
        /// </summary>
        [ClipperCallingConvention(new string[] { "cMemo", "nLineLen", "nLineNum", "nTabSize", "lWrap" })]
        public static string MemoLine(params __Usual[] args)
        {
            // Each parameter starts as NIL, so arguments the caller omits, or a null args array,
            // fall through to the defaults chosen below.
            __Usual cMemo = __Usual._NIL;
            __Usual nLineLen = __Usual._NIL;
            __Usual nLineNum = __Usual._NIL;
            __Usual nTabSize = __Usual._NIL;
            __Usual lWrap = __Usual._NIL;
            if (args != null)
            {
                if (args.Length > 0) cMemo = args[0];
                if (args.Length > 1) nLineLen = args[1];
                if (args.Length > 2) nLineNum = args[2];
                if (args.Length > 3) nTabSize = args[3];
                if (args.Length > 4) lWrap = args[4];
            }

            string cLine = "";
            int nMaxLineLen;
            uint dwLineNo;
            int dwTabsize;
            bool lwrapLine;
            bool pad = false;
            uint nPos = 0u;
            // Only a string memo is processed. Any other type, NIL included, sets pad, which makes
            // the result an empty string rather than an error.
            if (cMemo.IsString)
            {
                cLine = (string)cMemo;
            }
            else
            {
                pad = true;
            }
            // NIL means the default width of 79. A non-numeric value raises a data type error that
            // names argument 2 and includes the bad value.
            if (nLineLen == __Usual._NIL)
            {
                nMaxLineLen = 79;
            }
            else if (nLineLen.IsNumeric)
            {
                nMaxLineLen = (int)nLineLen;
            }
            else
            {
                throw Error.DataTypeError(nameof(MemoLine), nameof(nLineLen), 2u, new __Array(new __Usual[] { nLineLen }));
            }
            if (nLineNum == __Usual._NIL)
            {
                dwLineNo = 1u;
            }
            else if (nLineNum.IsNumeric)
            {
                dwLineNo = (uint)nLineNum;
            }
            else
            {
                throw Error.DataTypeError(nameof(MemoLine), nameof(nLineNum), 3u, new __Array(new __Usual[] { nLineNum }));
            }
            // The tab width defaults to 4 when no value is given.
            if (nTabSize == __Usual._NIL)
            {
                dwTabsize = 4;
            }
            else if (nTabSize.IsNumeric)
            {
                dwTabsize = (int)nTabSize;
            }
            else
            {
                throw Error.DataTypeError(nameof(MemoLine), nameof(nTabSize), 4u, new __Array(new __Usual[] { nTabSize }));
            }
            // Wrapping defaults to on; only a logic value may override it, and any other type is
            // rejected as argument 5.
            if (lWrap == __Usual._NIL)
            {
                lwrapLine = true;
            }
            else if (lWrap.IsLogic)
            {
                lwrapLine = (bool)lWrap;
            }
            else
            {
                throw Error.DataTypeError(nameof(MemoLine), nameof(lWrap), 5u, new __Array(new __Usual[] { lWrap }));
            }
            // Returns an empty string when the memo was not a string, the line number is 0, or the
            // width is outside 1..254. For example, MemoLine("abc", 300) returns "". Otherwise
            // ExtractLine cuts the requested line; nPos is passed by reference, but its updated
            // value is not used here.
            return !pad && dwLineNo > 0 && nMaxLineLen > 0 && nMaxLineLen <= 254
                ? ExtractLine(cLine, dwLineNo, nMaxLineLen, dwTabsize, lwrapLine, false, ref nPos)
                : string.Empty;
        }

        /// <summary>
        /// Passes straight through to FileFinder, which keeps the attribute state from the last
        /// file search.
        /// </summary>
        public static uint FAttrib()
        {
            return FileFinder.FAttrib();
        }

        /// <summary>
        /// Creates the default error block on first use and keeps it in ErrorCodeblock, so later
        /// calls return the same instance until the setter replaces it.
        /// </summary>
        [Obsolete("'ErrorBlock()' is not supported")]
        public static Codeblock ErrorBlock()
        {
            if (ErrorCodeblock == null)
            {
                ErrorCodeblock = new Codeblocks.DefErrorBlock();
            }

            return ErrorCodeblock;
        }

        /// <summary>
        /// Calls the getter before assigning, so the value returned is never null: if no block was
        /// set yet, the default one is created and returned. Passing null clears the slot, and the
        /// next getter call installs a fresh default.
        /// </summary>
        [Obsolete("'ErrorBlock()' is not supported")]
        public static Codeblock ErrorBlock(Codeblock cbNew)
        {
            Codeblock cb = ErrorBlock();
            ErrorCodeblock = cbNew;
            return cb;
        }

        /// <summary>
        /// Breaks the complete path of a file into its drive, directory, file name and extension.
        /// </summary>
        /// <param name="pszPathName">A string pointer with the complete path of a file.</param>
        /// <param name="pszDrive">A string pointer with the drive of the path of a file.</param>
        /// <param name="pszDir">A string pointer with the directory of the path of a file.</param>
        /// <param name="pszFile">A string pointer with the file of the path of a file.</param>
        /// <param name="pszExt">A string pointer with the extension of the file that is in the path of a file.</param>
        public static void SplitPath(__Psz pszPathName, __Psz pszDrive, __Psz pszDir, __Psz pszFile, __Psz pszExt)
        {
            // Every native copy made by String2Psz is recorded in aStrings so the finally block
            // can release them all, even when splitting or copying throws.
            List<IntPtr> aStrings = null;
            try
            {
                aStrings = new List<IntPtr>();
                string cDrive = "";
                string cDir = "";
                string cFile = "";
                string cExt = "";

                // The real splitting happens in the string overload; this overload only converts
                // the input and copies the results back.
                SplitPath(Psz2String(pszPathName), ref cDrive, ref cDir, ref cFile, ref cExt);

                __Psz pszPart;
                // Output pointers that are null are skipped, so callers can ask for only the parts
                // they need.
                if (pszDrive != new __Psz((string)null))
                {
                    pszPart = new __Psz(CompilerServices.String2Psz(cDrive, aStrings));
                    // Copies the part together with its NUL terminator (length + 1). The caller's
                    // buffer must already be large enough, because no size is passed or checked.
                    MemCopy((void*)pszDrive, (void*)pszPart, PszLen(pszPart) + 1u);
                }
                if (pszDir != new __Psz((string)null))
                {
                    pszPart = new __Psz(CompilerServices.String2Psz(cDir, aStrings));
                    MemCopy((void*)pszDir, (void*)pszPart, PszLen(pszPart) + 1u);
                }
                if (pszFile != new __Psz((string)null))
                {
                    pszPart = new __Psz(CompilerServices.String2Psz(cFile, aStrings));
                    MemCopy((void*)pszFile, (void*)pszPart, PszLen(pszPart) + 1u);
                }
                if (pszExt != new __Psz((string)null))
                {
                    pszPart = new __Psz(CompilerServices.String2Psz(cExt, aStrings));
                    MemCopy((void*)pszExt, (void*)pszPart, PszLen(pszPart) + 1u);
                }
            }
            finally
            {
                CompilerServices.String2PszRelease(aStrings);
            }
        }

        /// <summary>
        /// Breaks the complete path of a file into its drive, directory, file name and extension.
        /// </summary>
        /// <param name="cPath">A string with the path of a file.</param>
        /// <param name="cDrive">A string that will hold the drive of the path of a file.</param>
        /// <param name="cDir">A string that will hold the directory of the path of a file.</param>
        /// <param name="cFile">A string that will hold the file of the path of a file.</param>
        /// <param name="cExt">A string that will hold the extension of the file that is in the path of a file.</param>
        public static void SplitPath(string cPath, ref string cDrive, ref string cDir, ref string cFile, ref string cExt)
        {
            // All four outputs are reset first, so a null or empty path returns four empty strings
            // rather than leaving the caller's old values in place.
            cDrive = "";
            cDir = "";
            cFile = "";
            cExt = "";
            if (string.IsNullOrEmpty(cPath))
            {
                return;
            }
            // handle the drive first
            uint nPos;
            // At gives the 1-based position of the first volume separator (':' on Windows), and
            // Left keeps the colon. For "C:\dir\file.txt", nPos is 2, cDrive becomes "C:" and
            // cPath becomes "\dir\file.txt".
            nPos = At(System.IO.Path.VolumeSeparatorChar.ToString(), cPath);
            if (nPos > 0)
            {
                cDrive = Left(cPath, nPos);
                cPath = SubStr(cPath, nPos + 1);
            }
            // now if there is anything left, split into three parts dir, file and ext

            if (cPath.Trim() != "")
            {
                // GetDirectoryName does not always return "\" by itself so we have to add it
                cDir = System.IO.Path.GetDirectoryName(cPath);
            }
            // An empty directory means the remaining path has no separator, or has only a leading
            // one. A leading separator gives a directory of just the separator; "file.txt" gives
            // an empty directory.
            if (string.IsNullOrEmpty(cDir))
            {
                // still not found anything, maybe the file starts with a \
                if (cPath.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    cDir = System.IO.Path.DirectorySeparatorChar.ToString();
                }
                else
                {
                    // the complete path must be used as the file path and ext, so the dir is empty
                    cDir = "";
                }
            }
            else if (cDir[cDir.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                cDir = cDir + System.IO.Path.DirectorySeparatorChar.ToString();
            }
            // GetFileNameWithoutExtension leaves out the extension
            cFile = System.IO.Path.GetFileNameWithoutExtension(cPath);
            // GetExtension contains the period
            cExt = System.IO.Path.GetExtension(cPath);
        }

        /// <summary>
        /// Get the current Nationality DLL.
        /// </summary>
        public static string GetNatDll()
        {
            // Reads the nation DLL setting from the shared runtime state; this function has no
            // setter.
            return Vulcan.Runtime.State.NationDLL;
        }

        /// <summary>
        /// Get the current difference between floating point numbers judged to be equal.
        /// </summary>
        public static __VOFloat SetFloatDelta()
        {
            // The delta is stored as a double in the runtime state and converted to __VOFloat on
            // each read.
            return (__VOFloat)Vulcan.Runtime.State.FloatDelta;
        }

        /// <summary>
        /// Set the new difference between floating point numbers judged to be equal.
        /// </summary>
        /// <param name="n">The new delta.</param>
        public static __VOFloat SetFloatDelta(__VOFloat n)
        {
            // The old delta is read before the new one is stored, so the caller gets the previous
            // value back and can restore it later.
            __VOFloat ret = SetFloatDelta();
            Vulcan.Runtime.State.FloatDelta = (double)n;
            return ret;
        }
    }
}
