using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	///<summary>The data object that an OLE site puts on the clipboard (OleSetClipboard); see
	///CalvaVex_Classmate_Ole.Functions.CreateCBDataObject</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[ComVisible(true)]
	public class cCBDataObject : cIDataObject
	{
	}
}
