/*
 * Declares Windows SDK structs and unions as plain value types, so their fields can be read and
 * written in the same layout the SDK uses. Each union puts every member at FieldOffset(0), so all
 * members share the same bytes. Writing one member and reading another reinterprets those bytes
 * rather than converting them. Several unions embed structs from this same set: smpte_win and
 * midi_win inside u_winmmtime, icon_win and wmf_win inside uPICTDESC_win, and the bit-field
 * structs inside the resource directory entry unions. There are no methods and no shared state;
 * callers must know from context which union member currently holds meaning.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Vulcan.VO
{
    // <summary>SDK struct PICTDESC.icon</summary>
    [VOStruct(4, 4)]
    public struct icon_win
    {

        /// <summary>
        /// A raw pointer field, so any code touching this struct needs an unsafe context, and its
        /// width follows the process bitness.
        /// </summary>
        public unsafe void* hicon;

    }

    // <summary>SDK struct MIDI</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [VOStruct(4, 1)]
    public struct midi_win
    {

        /// <summary>
        /// Pack = 1 rules out padding, so this uint fills bytes 0 to 3 with nothing around it.
        /// </summary>
        public uint songptrpos;

    }

    // <summary>SDK struct _IMAGE_RESOURCE_DIRECTORY_ENTRY</summary>
    [VOStruct(4, 4)]
    public struct sIMAGE_RESOURCE_DIRECTORY_ENTRY1_win
    {

        /// <summary>
        /// Holds the entry's bit-packed value as one raw uint; callers split out the individual
        /// bits with shifts and masks.
        /// </summary>
        public uint bitField;

    }

    // <summary>SDK struct _IMAGE_RESOURCE_DIRECTORY_ENTRY</summary>
    [VOStruct(4, 4)]
    public struct sIMAGE_RESOURCE_DIRECTORY_ENTRY2_win
    {

        public uint bitField;

    }

    // <summary>SDK struct SMPTE</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [VOStruct(8, 1)]
    public struct smpte_win
    {

        public byte hour;

        public byte min;

        public byte sec;

        public byte frame;

        public byte fps;

        public byte dummy;

        /// <summary>
        /// The six single-byte fields plus these two bytes total 8, matching the 8 in VOStruct(8,
        /// 1); a fixed buffer also requires unsafe code.
        /// </summary>
        public unsafe fixed byte pad[2];

    }
    // <summary>SDK struct tagCALPOLESTR</summary>
    [VOStruct(8, 4)]
    public struct tagCALPOLESTR
    {

        public uint cElems;

        /// <summary>
        /// cElems gives how many entries pElems refers to.
        /// </summary>
        public __Psz pElems;

    }

    // <summary>SDK struct u1</summary>
    [VOStruct(8, 4)]
    public struct u1_win
    {

        /// <summary>
        /// The 64-bit value is HighPart * 2^32 + LowPart; for example, HighPart 1 and LowPart 5
        /// give 4294967301.
        /// </summary>
        public uint LowPart;

        public uint HighPart;

    }

    // <summary>SDK union u1</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(4, 4)]
    public struct u1_winIMAGE_THUNK_DATA
    {

        /// <summary>
        /// All four members overlap, so Ordinal exposes the raw bits of whichever pointer was
        /// stored.
        /// </summary>
        [FieldOffset(0)]
        public unsafe byte* ForwarderString;

        [FieldOffset(0)]
        public unsafe uint* _Function;

        [FieldOffset(0)]
        public uint Ordinal;

        [FieldOffset(0)]
        public unsafe _WINIMAGE_IMPORT_BY_NAME* AddressOfData;

    }

    // <summary>SDK union UCHAR</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(1, 1)]
    public struct uCHAR_win
    {

        /// <summary>
        /// Both members are one byte at offset 0, so writing AsciiChar also changes UnicodecHAR.
        /// </summary>
        [FieldOffset(0)]
        public byte UnicodecHAR;

        [FieldOffset(0)]
        public byte AsciiChar;

    }

    // <summary>SDK union _IMAGE_RESOURCE_DIRECTORY_ENTRY</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(4, 4)]
    public struct uIMAGE_RESOURCE_DIRECTORY_ENTRY1_win
    {

        [FieldOffset(0)]
        public sIMAGE_RESOURCE_DIRECTORY_ENTRY1_win s1;

        [FieldOffset(0)]
        public uint Name;

        /// <summary>
        /// Id reads only the low 16 bits of Name on little-endian hardware; for example, Name
        /// 0x80000005 yields Id 5.
        /// </summary>
        [FieldOffset(0)]
        public ushort Id;

    }

    // <summary>SDK union _IMAGE_RESOURCE_DIRECTORY_ENTRY</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(4, 4)]
    public struct uIMAGE_RESOURCE_DIRECTORY_ENTRY2_win
    {

        [FieldOffset(0)]
        public uint OffsetToData;

        /// <summary>
        /// s2.bitField and OffsetToData are the same four bytes.
        /// </summary>
        [FieldOffset(0)]
        public sIMAGE_RESOURCE_DIRECTORY_ENTRY2_win s2;

    }

    // <summary>SDK union PICTDESC</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(12, 4)]
    public struct uPICTDESC_win
    {

        /// <summary>
        /// The union is as large as its largest member; the three picture kinds share storage, and
        /// only one is meaningful at a time.
        /// </summary>
        [FieldOffset(0)]
        public bmp_win bmp;

        [FieldOffset(0)]
        public wmf_win wmf;

        [FieldOffset(0)]
        public icon_win icon;

    }

    // <summary>SDK union uVariant</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(8, 8)]
    public struct uVariant_win
    {

        [FieldOffset(0)]
        public int lVal;

        [FieldOffset(0)]
        public byte bVal;

        [FieldOffset(0)]
        public short iVal;

        [FieldOffset(0)]
        public float fltVal;

        /// <summary>
        /// dblVal is the widest member here; writing lVal replaces only bytes 0 to 3 and leaves the
        /// upper four bytes of dblVal unchanged.
        /// </summary>
        [FieldOffset(0)]
        public double dblVal;

        /// <summary>
        /// The @ prefix lets the C# keyword bool serve as a field name.
        /// </summary>
        [FieldOffset(0)]
        public short @bool;
        //VariantBool

        [FieldOffset(0)]
        public int scode;

        [FieldOffset(0)]
        public _winCY cyVal;

        [FieldOffset(0)]
        public double _date;

        [FieldOffset(0)]
        public __Psz bstrVal;

        [FieldOffset(0)]
        public unsafe void* punkVal;

        [FieldOffset(0)]
        public unsafe void* pdispVal;

        [FieldOffset(0)]
        public unsafe _winSAFEARRAY* parray;

        [FieldOffset(0)]
        public unsafe int* plVal;

        [FieldOffset(0)]
        public unsafe byte* pbVal;

        [FieldOffset(0)]
        public unsafe short* piVal;

        [FieldOffset(0)]
        public unsafe float* pfltVal;

        [FieldOffset(0)]
        public unsafe double* pdblVal;

        [FieldOffset(0)]
        public unsafe short* pbool;
        //VariantBool

        [FieldOffset(0)]
        public unsafe int* pscode;

        [FieldOffset(0)]
        public unsafe _winCY* pcyVal;

        [FieldOffset(0)]
        public unsafe double* pdate;

        [FieldOffset(0)]
        public unsafe void* pbstrVal;

        [FieldOffset(0)]
        public unsafe void* ppunkVal;

        [FieldOffset(0)]
        public unsafe void* ppdispVal;

        [FieldOffset(0)]
        public unsafe void* pparray;

        /// <summary>
        /// An untyped pointer that aliases every other pointer member in this union.
        /// </summary>
        [FieldOffset(0)]
        public unsafe void* byref;

    }

    // <summary>SDK union RAS_PARAMS.u.Value</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(8, 4)]
    public struct u_winRAS_PARAMS_VALUE
    {

        [FieldOffset(0)]
        public uint Number;

        /// <summary>
        /// Number overlaps the start of _STRING, so writing one corrupts the other.
        /// </summary>
        [FieldOffset(0)]
        public String_win _STRING;

    }

    // <summary>SDK union DEBUG_EVENT.u</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(84, 4)]
    public struct u_windebugevent
    {

        /// <summary>
        /// Only the member that matches the event kind holds valid data; the others alias the same
        /// bytes.
        /// </summary>
        [FieldOffset(0)]
        public _WINEXCEPTION_DEBUG_INFO Exception;

        [FieldOffset(0)]
        public _WINCREATE_THREAD_DEBUG_INFO CreateThread;

        [FieldOffset(0)]
        public _WINCREATE_PROCESS_DEBUG_INFO CreateProcessInfo;

        [FieldOffset(0)]
        public _WINEXIT_THREAD_DEBUG_INFO ExitThread;

        [FieldOffset(0)]
        public _WINEXIT_PROCESS_DEBUG_INFO ExitProcess;

        [FieldOffset(0)]
        public _WINLOAD_DLL_DEBUG_INFO LoadDll;

        [FieldOffset(0)]
        public _WINUNLOAD_DLL_DEBUG_INFO UnloadDll;

        [FieldOffset(0)]
        public _WINOUTPUT_DEBUG_STRING_INFO DebugString;

        [FieldOffset(0)]
        public _WINRIP_INFO RipInfo;

    }

    // <summary>SDK union MMTIME.u</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(8, 4)]
    public struct u_winmmtime
    {

        /// <summary>
        /// ms, sample, cb and ticks are one uint; smpte's hour, min, sec and frame alias its bytes,
        /// so ms 0x04030201 reads as hour 1, min 2, sec 3, frame 4 on little-endian hardware.
        /// </summary>
        [FieldOffset(0)]
        public uint ms;

        [FieldOffset(0)]
        public uint sample;

        [FieldOffset(0)]
        public uint cb;

        [FieldOffset(0)]
        public uint ticks;

        [FieldOffset(0)]
        public smpte_win smpte;

        [FieldOffset(0)]
        public midi_win midi;

    }

    // <summary>SDK union PROCESS_HEAP_ENTRY</summary>
    [StructLayout(LayoutKind.Explicit)]
    [VOStruct(16, 4)]
    public struct u_winprocess_heap_entry
    {

        /// <summary>
        /// Block and Region share storage; which one applies depends on the heap entry being
        /// described.
        /// </summary>
        [FieldOffset(0)]
        public Block_win Block;

        [FieldOffset(0)]
        public Region_win Region;

    }

    // <summary>SDK struct PROPPAGEINFO</summary>
    [VOStruct(28, 4)]
    public struct winPROPPAGEINFO
    {

        public uint cb;

        public __Psz pszTitle;

        /// <summary>
        /// Embedded by value, so its bytes sit inline between the two string fields.
        /// </summary>
        public _winSIZE size;

        public __Psz pszDocString;

        public __Psz pszHelpFile;

        public uint dwHelpContext;

    }

    // <summary>SDK struct WMF</summary>
    [VOStruct(12, 4)]
    public struct wmf_win
    {

        /// <summary>
        /// A raw handle pointer followed by the two extents, xExt and yExt.
        /// </summary>
        public unsafe void* hmeta;

        public int xExt;

        public int yExt;

    }

}
