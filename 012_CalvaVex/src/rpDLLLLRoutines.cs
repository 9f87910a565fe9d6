/*
 * Declares callback delegate types for graph browsing, axis labels, errors and object access, plus
 * three fixed-layout structs for metafile comment and field data.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The graph callbacks take a uint graph or axis handle, and the axis callbacks return a __Psz text
/// pointer rather than a managed string.
/// </summary>
public delegate short delLLBCallBackGoBottom							(uint hGraph );
public delegate short delLLBCallBackGoTop								(uint hGraph );
public delegate short delLLBCallBackSkipper								(uint hGraph, short nSkip );
public delegate __Psz delLLBCallBackXAxisLabel							(uint hAxisX );
public delegate __Psz delLLBCallBackYAxisFormat							(uint hYAxis, double nValue );
public unsafe delegate void*  delLLBGetColumnValue						(uint dwColumn );
public delegate void  delLLoCallBackError								(uint dwLLError );
public unsafe delegate void delbDateTime2Value							(double* r8DateTime, __Psz pszDateTime );
/// <summary>Called by RDD to move the cursor in a LL printing business.</summary>
public delegate int delbMove											(uint dwLLBusiness, int liDirection, int siRepeat );
/// <summary>Called by RDD, to stabilize a business.</summary>
public delegate int delbStabilize										(uint dwLLBusiness, int siStabilizeAll );
/// <summary>
/// The object callbacks identify objects, properties and classes only as uint values, so each
/// delegate's parameter list must match the native call it is passed to exactly.
/// </summary>
public delegate uint deloAccess											(uint dwLLObject, uint dwProperty, uint dwExtraParam );
public delegate uint deloAssign											(uint dwLLObject, uint dwProperty, uint dwValue,
																					uint dwExtraParam );
public delegate uint deloCopy											(uint dwLLOwner, uint dwLLObject,
																					uint dwAction, uint dwParam1, uint dwParam2,
																					uint dwParam3 );
/// <summary>LLOAccessDel() - free a LL pseudo-object (e.g. LLColumn, LLConnection)</summary>
public delegate uint deloDel											(uint dwLLObject );
public delegate uint deloNew											(uint dwLLClass, uint dwLLObject,
	    																									int siSizeOfCargo, uint dwValue, uint dwExtraParam );
public delegate int deloWalk											(uint dwLLObject, uint dwMethod, uint dwUdfWalk, int siLevel, int dwClassFilter, uint dwExtraParam );

/// <summary>
/// nID plus the 4-byte CommentData block gives the declared 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[Vulcan.Internal.VOStruct(8,4)]
public struct rpMetaComment
{

	public uint nID;
	public CommentData Data;

	[StructLayout(LayoutKind.Sequential, Size=4)]
	[UnsafeValueType]
	public struct CommentData
	{
		public uint FixedElementField;
	}
}

/// <summary>
/// Six 4-byte fields and the single byte data make 25 bytes, padded to 28 at 4-byte alignment as
/// the declared size states.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[Vulcan.Internal.VOStruct(28,4)]
public unsafe struct rpEMFStructGDI
{
	public uint nID;
	public int nX;
	public int nY;
	public int nWidth;
	public int nHeight;
	public uint nDataSize;
	public byte data;
}
/// <summary>
/// Six 4-byte fields make 24 bytes; this block is embedded in _winEMRRPTEXTBOUNDRY after cbData.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[Vulcan.Internal.VOStruct(24,4)]
public struct rpFieldStructGDI
{
	public uint nID;
	public uint nAlignment;
	public int nX;
	public int nY;
	public int nWidth;
	public int nHeight;
}
