namespace CalvaVex.Classmate
{
	///<summary>IDispatch::Invoke flags (DISPATCH_*)</summary>
	public enum DISPATCH : ushort
	{
		METHOD = 1,
		PROPERTYGET = 2,
		PROPERTYPUT = 4,
		PROPERTYPUTREF = 8
	}

	///<summary>VARIANT types (VT_*) that the OLE site answers with</summary>
	public enum VTYPE : short
	{
		EMPTY = 0,
		LONG = 3,
		BOOL = 11
	}

	///<summary>Ambient properties of a container (DISPID_AMBIENT_*)</summary>
	public enum DISPID_AMBIENT
	{
		BACKCOLOR = -701,
		DISPLAYNAME = -702,
		FONT = -703,
		FORECOLOR = -704,
		LOCALEID = -705,
		MESSAGEREFLECT = -706,
		SCALEUNITS = -707,
		TEXTALIGN = -708,
		USERMODE = -709,
		UIDEAD = -710,
		SHOWGRABHANDLES = -711,
		SHOWHATCHING = -712,
		DISPLAYASDEFAULT = -713,
		SUPPORTSMNEMONICS = -714,
		AUTOCLIP = -715,
		APPEARANCE = -716
	}

	///<summary>VARIANT_BOOL values</summary>
	public enum VARIANT_BOOL : short
	{
		VFALSE = 0,
		VTRUE = -1
	}

	///<summary>Menu command ids of the object menu of an OLE site (verbs follow cOleSite.OLEVERB)</summary>
	public enum IDMENU : uint
	{
		CONVERTMENU = 0x6FFF
	}
}
