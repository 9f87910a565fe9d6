/*
 * These declare the image and OLE calls without any managed logic; every handle comes back as an
 * untyped void*. An IntPtr marked as __Psz goes to an ANSI export, so it can carry a name or, in
 * its low word, a numeric resource id. The GDI part makes and copies bitmaps through memory device
 * contexts. The comctl32 part keeps image lists and runs the drag-image sequence. The ole32 part
 * starts OLE and creates, saves and copies embedded objects.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace VeltaTro
{
    // The Windows functions that the GUI library's image classes (cBitmap, cIcon, cImageList, cImage) and its
    // OLE sites call (gdi32/user32/comctl32/ole32, served by the stand-in stubs/win32: images.c, ole32.c).
    public sealed unsafe partial class Functions
    {
        // ---- images ----
        [DllImport("user32.dll", EntryPoint = "LoadBitmapA")]
        public static extern void* LoadBitmap(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpBitmapName);

        /// <summary>
        /// lpIconName may be a resource name or a numeric id held in the pointer's low word.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadIconA")]
        public static extern void* LoadIcon(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpIconName);

        /// <summary>
        /// presbits holds dwResSize bytes of raw icon or cursor resource data. fIcon chooses an
        /// icon when true and a cursor when false.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void* CreateIconFromResourceEx(byte* presbits, uint dwResSize, bool fIcon, uint dwVer, int cxDesired, int cyDesired, uint Flags);

        /// <summary>
        /// This frees icons made by CreateIconFromResourceEx. Shared icons from LoadIcon are not
        /// freed here.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(void* hIcon);

        [DllImport("gdi32.dll")]
        public static extern void* CreateDIBitmap(void* hdc, _winBITMAPINFOHEADER* pbmih, uint flInit, void* pjBits, _winBITMAPINFOHEADER* pbmi, uint iUsage);

        /// <summary>
        /// Copies at most c bytes describing GDI object h into pv and returns the count written.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetObjectA")]
        public static extern int GetObject(void* h, int c, void* pv);

        [DllImport("gdi32.dll")]
        public static extern void* CreateCompatibleBitmap(void* hdc, int cx, int cy);

        /// <summary>
        /// The memory DC this returns is the source or target of BitBlt and StretchDIBits.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern void* CreateCompatibleDC(void* hdc);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(void* hdc, int x, int y, int cx, int cy, void* hdcSrc, int x1, int y1, uint rop);

        [DllImport("gdi32.dll", EntryPoint = "StretchDIBits")]
        public static extern int StretchDIBits(void* hdc, int xDest, int yDest, int DestWidth, int DestHeight, int xSrc, int ySrc, int SrcWidth, int SrcHeight, byte* lpBits, _winBITMAPINFOHEADER* lpbmi, uint iUsage, uint rop);

        // ---- comctl32: image lists ----
        [DllImport("comctl32.dll")]
        public static extern void* ImageList_Create(int cx, int cy, uint flags, int cInitial, int cGrow);

        [DllImport("comctl32.dll")]
        public static extern bool ImageList_Destroy(void* himl);

        /// <summary>
        /// Returns the index of the first image added, or -1 on failure.
        /// </summary>
        [DllImport("comctl32.dll")]
        public static extern int ImageList_Add(void* himl, void* hbmImage, void* hbmMask);

        [DllImport("comctl32.dll")]
        public static extern int ImageList_GetImageCount(void* himl);

        /// <summary>
        /// The drag calls run in order: BeginDrag, DragEnter, any number of DragMove calls,
        /// DragLeave, then EndDrag.
        /// </summary>
        [DllImport("comctl32.dll")]
        public static extern bool ImageList_BeginDrag(void* himlTrack, int iTrack, int dxHotspot, int dyHotspot);

        [DllImport("comctl32.dll")]
        public static extern bool ImageList_DragEnter(void* hwndLock, int x, int y);

        [DllImport("comctl32.dll")]
        public static extern bool ImageList_DragMove(int x, int y);

        [DllImport("comctl32.dll")]
        public static extern bool ImageList_DragLeave(void* hwndLock);

        [DllImport("comctl32.dll")]
        public static extern void ImageList_EndDrag();

        // ---- ole32 ----
        [DllImport("ole32.dll")]
        public static extern int OleInitialize(void* pvReserved);

        /// <summary>
        /// Each successful OleInitialize on a thread must be balanced by one call to this.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern void OleUninitialize();

        /// <summary>
        /// Unlike the ANSI entries in this file, the ProgID is marshalled as UTF-16. lpclsid must
        /// point to a 16-byte GUID buffer.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] string lpszProgID, void* lpclsid);

        /// <summary>
        /// On success, *ppvObj receives the new object's interface pointer, and the caller owns one
        /// reference to it.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int OleCreate(void* rclsid, void* riid, uint renderopt, void* pFormatEtc, void* pClientSite, void* pStg, void** ppvObj);

        [DllImport("ole32.dll")]
        public static extern int OleSave(void* pPS, void* pStg, bool fSameAsLoad);

        [DllImport("ole32.dll")]
        public static extern int OleSetClipboard(void* pDataObj);
    }
}
