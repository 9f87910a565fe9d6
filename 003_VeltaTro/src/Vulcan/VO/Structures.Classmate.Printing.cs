/*
 * Declares the Win32 printing, window-placement and painting structures as value types. Native
 * code reads and fills them in place. Fixed byte buffers keep ANSI names inline, so each struct
 * has a constant size. _WINPRINTDLG and _winPAGESETUPDLG refer to the first two structs through
 * their hDevMode and hDevNames handles.
 */
using System.Runtime.InteropServices;

// The Windows SDK structures of printing that the GUI library's printer classes use (ANSI forms).
namespace Vulcan.VO
{
    /// <summary>
    /// dmSize must hold this struct's size. dmDriverExtra counts driver-private bytes stored after
    /// it in the same block, so copying the struct alone drops them. The eight shorts from
    /// dmOrientation are the printer arm of the native union.
    /// </summary>
    public unsafe struct _winDEVMODE
    {
        public fixed byte dmDeviceName[32];
        public ushort dmSpecVersion;
        public ushort dmDriverVersion;
        public ushort dmSize;
        public ushort dmDriverExtra;
        public uint dmFields;
        public short dmOrientation;
        public short dmPaperSize;
        public short dmPaperLength;
        public short dmPaperWidth;
        public short dmScale;
        public short dmCopies;
        public short dmDefaultSource;
        public short dmPrintQuality;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        public fixed byte dmFormName[32];
        public ushort dmLogPixels;
        public uint dmBitsPerPel;
        public uint dmPelsWidth;
        public uint dmPelsHeight;
        public uint dmDisplayFlags;
        public uint dmDisplayFrequency;
        public uint dmICMMethod;
        public uint dmICMIntent;
        public uint dmMediaType;
        public uint dmDitherType;
        public uint dmReserved1;
        public uint dmReserved2;
        public uint dmPanningWidth;
        public uint dmPanningHeight;
    }

    /// <summary>
    /// Each offset counts characters from this struct's start to a null-terminated string stored
    /// after it in the same block.
    /// </summary>
    public struct _winDEVNAMES
    {
        public ushort wDriverOffset;
        public ushort wDeviceOffset;
        public ushort wOutputOffset;
        public ushort wDefault;
    }

    public unsafe struct _winDOCINFO
    {
        public int cbSize;
        public byte* lpszDocName;
        public byte* lpszOutput;
        public byte* lpszDatatype;
        public uint fwType;
    }

    /// <summary>
    /// length must be set to this struct's size before the placement calls read or fill it.
    /// </summary>
    public struct _winWINDOWPLACEMENT
    {
        public uint length;
        public uint flags;
        public uint showCmd;
        public _winPOINT ptMinPosition;
        public _winPOINT ptMaxPosition;
        public _winRECT rcNormalPosition;
    }

    public unsafe struct _winPAINTSTRUCT
    {
        public void* hdc;
        public int fErase;
        public _winRECT rcPaint;
        public int fRestore;
        public int fIncUpdate;
        public fixed byte rgbReserved[32];
    }
}
