/*
 * Column description for a list view; Clone makes a shallow memberwise copy, so the Caption
 * reference is shared between copies.
 */
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cListViewColumn
	{
		public string Caption = "";
		public uint Alignment = 0u;
		public int Width = 0;
		public int ColumnIndex = -1;
		public int ExtEditMode = 0;

		public virtual cListViewColumn Clone()
		{
			return (cListViewColumn)MemberwiseClone();
		}
	}
}
