/*
 * Holds one list-view item's indexes, flags and value; aText starts empty and AddText appends each
 * string, keeping texts in the order they were added.
 */
using System.Runtime.InteropServices;
using Vulcan;
using RtFuncs = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cListViewItem
	{
		public int ItemIndex;
		public int ImageIndex;
		public int StateImageIndex;
		public int OverlayImageIndex;
		public bool DropTarget;
		public bool Focused;
		public bool Selected;
		public __Array aText;
		public __Usual Value;

		public cListViewItem()
		{
			aText = __Array.__ArrayNew(0);
		}

		public virtual void AddText(string cText)
		{
			RtFuncs.AAdd(aText, cText);
		}
	}
}
