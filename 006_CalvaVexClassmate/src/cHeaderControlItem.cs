/*
 * Plain data holder for one header item, given to AddItem; Size and ImageIndex start at -1 and
 * Caption starts empty.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cHeaderControlItem
	{
		public string Caption = "";
		public uint Alignment = 0u;
		public int Size = -1;
		public cBitmap Bitmap;
		public int ImageIndex = -1;
		public int Position;
		public __Usual Value;
	}
}
