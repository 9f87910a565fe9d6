/*
 * Declares Win32 and COM structures as value types so native calls and window messages can read
 * and write them in place. With no layout attributes, C# lays out fields sequentially with natural
 * alignment. Reordering, adding or retyping a field shifts every later offset and breaks the match
 * with native memory. Structs holding pointers or fixed buffers are unsafe. A fixed buffer or
 * single element at the end of a record marks where a variable-length tail begins. Notification
 * structs put _winNMHDR first, so one received pointer can be read as the header and then as the
 * full struct.
 */
using System.Runtime.InteropServices;
using Vulcan;

// The Windows SDK structures that VeltaTro's macros and the GUI library use (field names and
// order as in the SDK headers; handles and pointers are pointer-sized, WPARAM/LPARAM 32 bits).
namespace Vulcan.VO
{
    public struct _winPOINT { public int x; public int y; }

    public struct _winSIZE { public int cx; public int cy; }

    public struct _winRECT { public int left; public int top; public int right; public int bottom; }

    /// <summary>
    /// In a 32-bit process the fields sit at offsets 0, 4, 8, 12, 16 and 20, for 28 bytes. In a
    /// 64-bit process hwnd takes 8 bytes and every later offset moves.
    /// </summary>
    public unsafe struct _winMSG
    {
        public void* hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
        public uint time;
        public _winPOINT pt;
    }

    public unsafe struct _winWNDCLASS
    {
        public uint style;
        public void* lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public void* hInstance;
        public void* hIcon;
        public void* hCursor;
        public void* hbrBackground;
        public byte* lpszMenuName;
        public byte* lpszClassName;
    }

    /// <summary>
    /// cy, cx, y, x come size-first and height-before-width, as in the native struct, so assigning
    /// them by position rather than by name swaps width and height.
    /// </summary>
    public unsafe struct _winCREATESTRUCT
    {
        public void* lpCreateParams;
        public void* hInstance;
        public void* hMenu;
        public void* hwndParent;
        public int cy;
        public int cx;
        public int y;
        public int x;
        public int style;
        public byte* lpszName;
        public byte* lpszClass;
        public uint dwExStyle;
    }

    /// <summary>
    /// Arrives by pointer with WM_GETMINMAXINFO. A handler changes the size and tracking limits in
    /// place, and ptReserved is not used.
    /// </summary>
    public struct _winMINMAXINFO
    {
        public _winPOINT ptReserved;
        public _winPOINT ptMaxSize;
        public _winPOINT ptMaxPosition;
        public _winPOINT ptMinTrackSize;
        public _winPOINT ptMaxTrackSize;
    }

    public struct _winMEASUREITEMSTRUCT
    {
        public uint CtlType;
        public uint CtlID;
        public uint itemID;
        public uint itemWidth;
        public uint itemHeight;
        public uint itemData;
    }

    /// <summary>
    /// Must stay the first field of each notification struct that embeds it as hdr. The receiver
    /// gets a single pointer and reads this header before casting to the larger struct.
    /// </summary>
    public unsafe struct _winNMHDR
    {
        public void* hwndFrom;
        public uint idFrom;
        public uint _code;
    }

    /// <summary>
    /// A handler either points lpszText at its own text or copies up to 79 characters plus a
    /// terminator into szText, which lives inline in the notification.
    /// </summary>
    public unsafe struct _winTOOLTIPTEXT
    {
        public _winNMHDR hdr;
        public byte* lpszText;
        public fixed byte szText[80];
        public void* hinst;
        public uint uFlags;
    }

    public struct _winNM_LISTVIEW
    {
        public _winNMHDR hdr;
        public int iItem;
        public int iSubItem;
        public uint uNewState;
        public uint uOldState;
        public uint uChanged;
        public _winPOINT ptAction;
        public int lParam;
    }

    public unsafe struct _winLV_ITEM
    {
        public uint mask;
        public int iItem;
        public int iSubItem;
        public uint state;
        public uint stateMask;
        public byte* pszText;
        public int cchTextMax;
        public int iImage;
        public int lParam;
        public int iIndent;
    }

    /// <summary>
    /// item is embedded by value, so its fields start right after hdr and a handler fills them in
    /// place.
    /// </summary>
    public struct _winLV_DISPINFO
    {
        public _winNMHDR hdr;
        public _winLV_ITEM item;
    }

    public unsafe struct _winLV_COLUMN
    {
        public uint mask;
        public int fmt;
        public int cx;
        public byte* pszText;
        public int cchTextMax;
        public int iSubItem;
        public int iImage;
        public int iOrder;
    }

    public unsafe struct _winLV_FINDINFO
    {
        public uint flags;
        public byte* psz;
        public int lParam;
        public _winPOINT pt;
        public uint vkDirection;
    }

    public struct _winLV_HITTESTINFO
    {
        public _winPOINT pt;
        public uint flags;
        public int iItem;
        public int iSubItem;
    }

    public unsafe struct _winTV_ITEM
    {
        public uint mask;
        public void* hItem;
        public uint state;
        public uint stateMask;
        public byte* pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public int lParam;
    }

    public unsafe struct _winTV_INSERTSTRUCT
    {
        public void* hParent;
        public void* hInsertAfter;
        public _winTV_ITEM item;
    }

    public unsafe struct _winTV_HITTESTINFO
    {
        public _winPOINT pt;
        public uint flags;
        public void* hItem;
    }

    public unsafe struct _winTV_SORTCB
    {
        public void* hParent;
        public void* lpfnCompare;
        public int lParam;
    }

    public struct _winNM_TREEVIEW
    {
        public _winNMHDR hdr;
        public uint action;
        public _winTV_ITEM itemOld;
        public _winTV_ITEM itemNew;
        public _winPOINT ptDrag;
    }

    /// <summary>
    /// _winHD_ITEM and _winHDITEM declare the same fields in the same order, so memory holding one
    /// can be read as the other.
    /// </summary>
    public unsafe struct _winHD_ITEM
    {
        public uint mask;
        public int cxy;
        public byte* pszText;
        public void* hbm;
        public int cchTextMax;
        public int fmt;
        public int lParam;
        public int iImage;
        public int iOrder;
    }

    public unsafe struct _winHDITEM
    {
        public uint mask;
        public int cxy;
        public byte* pszText;
        public void* hbm;
        public int cchTextMax;
        public int fmt;
        public int lParam;
        public int iImage;
        public int iOrder;
    }

    public unsafe struct _winHD_LAYOUT
    {
        public _winRECT* prc;
        public void* pwpos;
    }

    public unsafe struct _winTC_ITEM
    {
        public uint mask;
        public uint dwState;
        public uint dwStateMask;
        public byte* pszText;
        public int cchTextMax;
        public int iImage;
        public int lParam;
    }

    public struct _winTC_HITTESTINFO
    {
        public _winPOINT pt;
        public uint flags;
    }

    /// <summary>
    /// Offsets in a 32-bit process are iBitmap 0, idCommand 4, fsState 8, fsStyle 9, bReserved
    /// 10–11, dwData 12 and iString 16, for 20 bytes. The two reserved bytes keep dwData on a
    /// four-byte boundary.
    /// </summary>
    public unsafe struct _winTBBUTTON
    {
        public int iBitmap;
        public int idCommand;
        public byte fsState;
        public byte fsStyle;
        public fixed byte bReserved[2];
        public uint dwData;
        public int iString;
    }

    /// <summary>
    /// cbSize must hold this struct's size. fMask selects which later fields a call reads or fills,
    /// and fields it does not name are ignored.
    /// </summary>
    public unsafe struct _winREBARBANDINFO
    {
        public uint cbSize;
        public uint fMask;
        public uint fStyle;
        public uint clrFore;
        public uint clrBack;
        public byte* lpText;
        public uint cch;
        public int iImage;
        public void* hwndChild;
        public uint cxMinChild;
        public uint cyMinChild;
        public uint cx;
        public void* hbmBack;
        public uint wID;
        public uint cyChild;
        public uint cyMaxChild;
        public uint cyIntegral;
        public uint cxIdeal;
        public int lParam;
        public uint cxHeader;
    }

    /// <summary>
    /// In a template, menu, class and title data start right after cy at byte 18. That is less than
    /// this struct's sizeof of 20, which is rounded up for uint alignment.
    /// </summary>
    public struct _winDLGTEMPLATE
    {
        public uint style;
        public uint dwExtendedStyle;
        public ushort cdit;
        public short x;
        public short y;
        public short cx;
        public short cy;
    }

    public struct _winLOGPEN
    {
        public uint lopnStyle;
        public _winPOINT lopnWidth;
        public uint lopnColor;
    }

    public struct _winLOGBRUSH
    {
        public uint lbStyle;
        public uint lbColor;
        public uint lbHatch;
    }

    /// <summary>
    /// Five ints (20 bytes), eight single bytes (8) and the 32-byte face name give 60 bytes with no
    /// padding. The face name is a null-terminated ANSI string.
    /// </summary>
    public unsafe struct _winLOGFONT
    {
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        public fixed byte lfFaceName[32];
    }

    public struct _winBITMAPINFOHEADER
    {
        public uint biSize;
        public int biWidth;
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }

    /// <summary>
    /// bmiColors is only the first color-table entry. A palette with more entries continues past
    /// the struct, so the block handed to native code needs room for the whole table.
    /// </summary>
    public struct _WINBITMAPINFO
    {
        public _winBITMAPINFOHEADER bmiHeader;
        public uint bmiColors;
    }

    /// <summary>
    /// lStructSize must hold this struct's size. lpstrFile is a caller-owned buffer of nMaxFile
    /// characters that supplies the initial name and receives the chosen path. lpstrFilter is a
    /// list of null-separated pairs ending in a double null.
    /// </summary>
    public unsafe struct _WINOPENFILENAME
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hInstance;
        public byte* lpstrFilter;
        public byte* lpstrCustomFilter;
        public uint nMaxCustFilter;
        public uint nFilterIndex;
        public byte* lpstrFile;
        public uint nMaxFile;
        public byte* lpstrFileTitle;
        public uint nMaxFileTitle;
        public byte* lpstrInitialDir;
        public byte* lpstrTitle;
        public uint Flags;
        public ushort nFileOffset;
        public ushort nFileExtension;
        public byte* lpstrDefExt;
        public int lCustData;
        public void* lpfnHook;
        public byte* lpTemplateName;
    }

    /// <summary>
    /// lpOFN points at the _WINOPENFILENAME passed to the dialog, so a hook sees the caller's own
    /// struct.
    /// </summary>
    public unsafe struct _winOFNOTIFY
    {
        public _winNMHDR hdr;
        public _WINOPENFILENAME* lpOFN;
        public byte* pszFile;
    }

    /// <summary>
    /// hDevMode and hDevNames are movable global-memory handles to a _winDEVMODE and a
    /// _winDEVNAMES. They must be locked before reading, and the caller frees them after the dialog
    /// returns.
    /// </summary>
    public unsafe struct _WINPRINTDLG
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hDevMode;
        public void* hDevNames;
        public void* hDC;
        public uint Flags;
        public ushort nFromPage;
        public ushort nToPage;
        public ushort nMinPage;
        public ushort nMaxPage;
        public ushort nCopies;
        public void* hInstance;
        public int lCustData;
        public void* lpfnPrintHook;
        public void* lpfnSetupHook;
        public byte* lpPrintTemplateName;
        public byte* lpSetupTemplateName;
        public void* hPrintTemplate;
        public void* hSetupTemplate;
    }

    public unsafe struct _winPAGESETUPDLG
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hDevMode;
        public void* hDevNames;
        public uint Flags;
        public _winPOINT ptPaperSize;
        public _winRECT rtMinMargin;
        public _winRECT rtMargin;
        public void* hInstance;
        public int lCustData;
        public void* lpfnPageSetupHook;
        public void* lpfnPagePaintHook;
        public byte* lpPageSetupTemplateName;
        public void* hPageSetupTemplate;
    }

    public unsafe struct _winCHOOSECOLOR
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hInstance;
        public uint rgbResult;
        public uint* lpCustColors;
        public uint Flags;
        public int lCustData;
        public void* lpfnHook;
        public byte* lpTemplateName;
    }

    /// <summary>
    /// Sixteen COLORREF entries (64 bytes), the array that _winCHOOSECOLOR.lpCustColors points at.
    /// The dialog reads and updates them.
    /// </summary>
    public unsafe struct _winCUSTOMCOLORS
    {
        public fixed uint Colors[16];
    }

    /// <summary>
    /// ___MISSING_ALIGNMENT__ fills the two bytes after nFontType so nSizeMin starts on a four-byte
    /// boundary, where implicit padding would also put it. lpLogFont points at a caller-owned
    /// _winLOGFONT that the dialog reads and fills.
    /// </summary>
    public unsafe struct _winCHOOSEFONT
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hDC;
        public _winLOGFONT* lpLogFont;
        public int iPointSize;
        public uint Flags;
        public uint rgbColors;
        public int lCustData;
        public void* lpfnHook;
        public byte* lpTemplateName;
        public void* hInstance;
        public byte* lpszStyle;
        public ushort nFontType;
        public ushort ___MISSING_ALIGNMENT__;
        public int nSizeMin;
        public int nSizeMax;
    }

    /// <summary>
    /// The find and replace dialogs are modeless, so this struct and its buffers must stay at the
    /// same address until the dialog closes. The buffers hold wFindWhatLen and wReplaceWithLen
    /// bytes.
    /// </summary>
    public unsafe struct _winFINDREPLACE
    {
        public uint lStructSize;
        public void* hwndOwner;
        public void* hInstance;
        public uint Flags;
        public byte* lpstrFindWhat;
        public byte* lpstrReplaceWith;
        public ushort wFindWhatLen;
        public ushort wReplaceWithLen;
        public int lCustData;
        public void* lpfnHook;
        public byte* lpTemplateName;
    }

    public unsafe struct _winCONTROLINFO
    {
        public uint cb;
        public void* hAccel;
        public ushort cAccel;
        public uint dwFlags;
    }

    public struct _WINSYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    // ---- OLE ----
    public struct _winCY { public uint Lo; public int Hi; }

    /// <summary>
    /// cElements and lLbound form one inline bound. An array with cDims above one stores its
    /// further bounds right after this struct, and cLocks counts locks that keep pvData in place.
    /// </summary>
    public unsafe struct _winSAFEARRAY
    {
        public ushort cDims;
        public ushort fFeatures;
        public uint cbElements;
        public uint cLocks;
        public void* pvData;
        public uint cElements;
        public int lLbound;
    }

    /// <summary>
    /// vt tags which member of uVariant is valid. The three reserved words bring the header to
    /// eight bytes before the value.
    /// </summary>
    public struct _winVARIANTARG
    {
        public ushort vt;
        public ushort wReserved1;
        public ushort wReserved2;
        public ushort wReserved3;
        public uVariant_win uVariant;
    }

    /// <summary>
    /// rgvarg holds cArgs arguments in reverse order, last argument first. The first cNamedArgs of
    /// them are the named arguments whose DISPIDs rgdispidNamedArgs lists.
    /// </summary>
    public unsafe struct _winDISPPARAMS
    {
        public _winVARIANTARG* rgvarg;
        public int* rgdispidNamedArgs;
        public uint cArgs;
        public uint cNamedArgs;
    }

    /// <summary>
    /// The bstr fields are BSTRs allocated by the callee and freed by the receiver. When
    /// pfnDeferredFillIn is non-null it must be called before the other fields are read.
    /// </summary>
    public unsafe struct _winEXCEPINFO
    {
        public ushort wCode;
        public ushort wReserved;
        public byte* bstrSource;
        public byte* bstrDescription;
        public byte* bstrHelpFile;
        public uint dwHelpContext;
        public void* pvReserved;
        public void* pfnDeferredFillIn;
        public int scode;
    }

    /// <summary>
    /// cfFormat is two bytes but ptd is pointer-aligned, so 2 padding bytes follow it in a 32-bit
    /// process and 6 in a 64-bit one.
    /// </summary>
    public unsafe struct _WINFORMATETC
    {
        public ushort cfFormat;
        public void* ptd;
        public uint dwAspect;
        public int lindex;
        public uint tymed;
    }

    public unsafe struct _WINSTGMEDIUM
    {
        public uint tymed;
        public void* hGlobal;
        public void* pUnkForRelease;
    }

    public struct bmp_win
    {
        public unsafe void* hbitmap;
        public unsafe void* hpal;
    }

    // ---- enhanced metafile records ----
    public struct _winEMR { public uint iType; public uint nSize; }

    /// <summary>
    /// nSize is the whole record's byte length including iType and nSize, so the next record starts
    /// nSize bytes later. The parameter count is (nSize - 8) / 4: nSize 20 gives 3 parameters.
    /// </summary>
    public unsafe struct _WINENHMETARECORD
    {
        public uint iType;
        public uint nSize;
        public fixed uint dParm[1];
    }

    public unsafe struct _WINHANDLETABLE
    {
        public void* objectHandle;
    }

    public struct _winEMRTEXT
    {
        public _winPOINT ptlReference;
        public uint nChars;
        public uint offString;
        public uint fOptions;
        public _winRECT rcl;
        public uint offDx;
    }

    public struct _winEMREXTTEXTOUT
    {
        public _winEMR emr;
        public _winRECT rclBounds;
        public uint iGraphicsMode;
        public float exScale;
        public float eyScale;
        public _winEMRTEXT emrtext;
    }

    /// <summary>
    /// Data is the first of cbData bytes that continue past the struct inside the record.
    /// </summary>
    public unsafe struct _winEMRGDICOMMENT
    {
        public _winEMR emr;
        public uint cbData;
        public fixed byte Data[1];
    }

    public struct _winEMRLINETO { public _winEMR emr; public _winPOINT ptl; }

    public struct _winEMRSETTEXTCOLOR { public _winEMR emr; public uint crColor; }

    public struct _winEMRSELECTOBJECT { public _winEMR emr; public uint ihObject; }

    public struct _winEMRELLIPSE { public _winEMR emr; public _winRECT rclBox; }

    public struct _winEMRROUNDRECT { public _winEMR emr; public _winRECT rclBox; public _winSIZE szlCorner; }

    /// <summary>
    /// aptl is the first of cptl points, and the rest follow inside the record. The size is 8 + 16
    /// + 4 + 8 × cptl, so three points make 52 bytes.
    /// </summary>
    public struct _winEMRPOLYLINE
    {
        public _winEMR emr;
        public _winRECT rclBounds;
        public uint cptl;
        public _winPOINT aptl;
    }

    /// <summary>
    /// aptsX and aptsY form the first 16-bit point. The other cpts − 1 points follow as further
    /// short pairs.
    /// </summary>
    public struct _winEMRPOLYLINE16
    {
        public _winEMR emr;
        public _winRECT rclBounds;
        public uint cpts;
        public short aptsX;
        public short aptsY;
    }

    /// <summary>
    /// offBmiSrc and offBitsSrc are byte offsets from the start of this record to the bitmap header
    /// (cbBmiSrc bytes) and pixel data (cbBitsSrc bytes), both stored inside the record.
    /// </summary>
    public struct _winEMRSTRETCHDIBITS
    {
        public _winEMR emr;
        public _winRECT rclBounds;
        public int xDest;
        public int yDest;
        public int xSrc;
        public int ySrc;
        public int cxSrc;
        public int cySrc;
        public uint offBmiSrc;
        public uint cbBmiSrc;
        public uint offBitsSrc;
        public uint cbBitsSrc;
        public uint iUsageSrc;
        public uint dwRop;
        public int cxDest;
        public int cyDest;
    }

    // ---- used by the unions of VeltaTro-Struct.cs ----
    public unsafe struct String_win
    {
        public uint Length;
        public byte* Buffer;
    }

    public unsafe struct Block_win
    {
        public void* hMem;
        public fixed uint dwReserved[3];
    }

    public unsafe struct Region_win
    {
        public uint dwCommittedSize;
        public uint dwUnCommittedSize;
        public void* lpFirstBlock;
        public void* lpLastBlock;
    }

    /// <summary>
    /// Name is the first byte of a null-terminated ANSI name that runs past the struct. Hint is an
    /// index into the exporting module's name table, tried before a search by name.
    /// </summary>
    public unsafe struct _WINIMAGE_IMPORT_BY_NAME
    {
        public ushort Hint;
        public fixed byte Name[1];
    }

    /// <summary>
    /// The exception record is flattened inline. NumberParameters tells how many of the 15
    /// ExceptionInformation slots are used, and dwFirstChance is nonzero on an exception's first
    /// notification.
    /// </summary>
    public unsafe struct _WINEXCEPTION_DEBUG_INFO
    {
        public uint ExceptionCode;
        public uint ExceptionFlags;
        public void* ExceptionRecord;
        public void* ExceptionAddress;
        public uint NumberParameters;
        public fixed uint ExceptionInformation[15];
        public uint dwFirstChance;
    }

    public unsafe struct _WINCREATE_THREAD_DEBUG_INFO
    {
        public void* hThread;
        public void* lpThreadLocalBase;
        public void* lpStartAddress;
    }

    /// <summary>
    /// Pointers here are addresses in the debugged process. When lpImageName is non-null, it points
    /// there at a pointer to the name, whose width fUnicode gives. The debugger closes hFile.
    /// </summary>
    public unsafe struct _WINCREATE_PROCESS_DEBUG_INFO
    {
        public void* hFile;
        public void* hProcess;
        public void* hThread;
        public void* lpBaseOfImage;
        public uint dwDebugInfoFileOffset;
        public uint nDebugInfoSize;
        public void* lpThreadLocalBase;
        public void* lpStartAddress;
        public void* lpImageName;
        public ushort fUnicode;
    }

    public struct _WINEXIT_THREAD_DEBUG_INFO { public uint dwExitCode; }

    public struct _WINEXIT_PROCESS_DEBUG_INFO { public uint dwExitCode; }

    public unsafe struct _WINLOAD_DLL_DEBUG_INFO
    {
        public void* hFile;
        public void* lpBaseOfDll;
        public uint dwDebugInfoFileOffset;
        public uint nDebugInfoSize;
        public void* lpImageName;
        public ushort fUnicode;
    }

    public unsafe struct _WINUNLOAD_DLL_DEBUG_INFO { public void* lpBaseOfDll; }

    /// <summary>
    /// lpDebugStringData is an address in the debugged process and must be read with
    /// ReadProcessMemory. nDebugStringLength counts characters including the terminator, and
    /// fUnicode gives their width.
    /// </summary>
    public unsafe struct _WINOUTPUT_DEBUG_STRING_INFO
    {
        public byte* lpDebugStringData;
        public ushort fUnicode;
        public ushort nDebugStringLength;
    }

    public struct _WINRIP_INFO { public uint dwError; public uint dwType; }

    /// <summary>
    /// dwSize must be set to this struct's size before the call reads it.
    /// </summary>
    public unsafe struct _winRASADPARAMS
    {
        public uint dwSize;
        public void* hwndOwner;
        public uint dwFlags;
        public int xDlg;
        public int yDlg;
    }
}
