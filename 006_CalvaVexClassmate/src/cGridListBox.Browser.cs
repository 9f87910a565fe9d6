using System.Runtime.InteropServices;
using System;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
	/// <summary>The list editor of a data browser or grid cell: made by its grid (oOwner), it ends the grid's
	/// edit when an item is picked, Enter/Escape is pressed or it loses the focus.</summary>
	public partial class cGridListBox
	{
		private const uint LB_FINDSTRING = 0x018F;

		[ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension" })]
		public cGridListBox(params __Usual[] args) : base(args)
		{
			oGrid = __Usual.ToObject(args[0]) as cControl;
		}

		/// <summary>The index of the first item from nStartAt on whose text begins with cItem (LB_FINDSTRING), or -1.</summary>
		public virtual int SearchForString(string cItem, int nStartAt)
		{
			IntPtr pszItem = Marshal.StringToHGlobalAnsi(cItem);
			int nIndex = SendMessage(LB_FINDSTRING, nStartAt, (int)pszItem);
			Marshal.FreeHGlobal(pszItem);
			return nIndex;
		}

		/// <summary>Ends the grid's edit (taking the current item unless lCancel); false when the grid keeps editing.</summary>
		public virtual bool EndEdit(bool lCancel)
		{
			return cGridEdit._EndGridEdit(oGrid, lCancel, ref lEnding);
		}
	}
}
