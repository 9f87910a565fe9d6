using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	///<summary>A form of an OLE site that an IDispatch client is connected to (cOleSite keeps one, none yet)</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cOleForm
	{
	}
}
