/*
 * Declares delegate signatures and fixed-layout structures for querying the comctl32 version and
 * initialising common controls.
 */
using Vulcan.Internal;

#region ComDllVersion

/// <summary> Gets the version of the Windows comctl32 dll</summary>
public unsafe delegate int _ComCtl32Version(_WINDllVersionInfo* sDLLVersion);
#endregion

public delegate void _InitCommonControls();
#region InitCommonControlsEx

public unsafe delegate bool _InitCommonControlsEx(_WININITCOMMONCONTROLSEX* icex);

///<summary>_WINDllVersionInfo</summary>
[VOStructAttribute(20, 4)]
public struct _WINDllVersionInfo
{
	/// <summary>
	/// Five 4-byte uint fields add up to the 20 bytes given in the VOStructAttribute.
	/// </summary>
	public uint cbSize;
	public uint dwMajorVersion;
	public uint dwMinorVersion;
	public uint dwBuildNumber;
	public uint dwPlatformID;
}

///<summary>_WININITCOMMONCONTROLSEX</summary>
[VOStructAttribute(8, 4)]
public struct _WININITCOMMONCONTROLSEX
{
	/// <summary>
	/// Two 4-byte fields match the 8 bytes given in its VOStructAttribute.
	/// </summary>
	public uint dwSize;
	public uint dwICC;
}
#endregion
