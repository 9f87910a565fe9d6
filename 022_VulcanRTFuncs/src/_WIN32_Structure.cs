using Vulcan.Internal;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential), VOStruct(36, 4)]
internal struct _winSYSTEM_INFO {		// 36 bytes
    public uint dwOemId;				// pos 00, Length 4 bytes
    public uint dwPageSize;				// pos 04, Length 4 bytes
    public unsafe void* lpMinimumApplicationAddress;  // pos 08, Length 4 bytes
    public unsafe void* lpMaximumApplicationAddress;  // pos 12, Length 4 bytes
    public uint dwActiveProcessorMask;	// pos 16, Length 4 bytes
    public uint dwNumberOfProcessors;	// pos 20, Length 4 bytes
    public uint dwProcessorType;		// pos 24, Length 4 bytes
    public uint dwAllocationGranularity;// pos 28, Length 4 bytes
    public ushort wProcessorLevel;		// pos 32, Length 2 bytes
    public ushort wProcessorRevision;	// pos 34, Length 2 bytes
}                                       // Total Length 36 bytes


[StructLayout(LayoutKind.Sequential), VOStruct(8, 4)]
public struct _WINFILETIME {					// 8 bytes
	public uint dwLowDateTime;					// Pos 00, Length 4 Bytes   
	public uint dwHighDateTime;					// Pos 04, Length 4 Bytes
}												// Total Length 8 Bytes
