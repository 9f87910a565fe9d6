using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
	/// <summary>The cell editor of a data browser or grid: made by its grid (oOwner), it ends the grid's
	/// edit when it loses the focus or gets Enter/Escape.</summary>
	public partial class cGridEdit
	{
		[ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension" })]
		public cGridEdit(params __Usual[] args) : base(args)
		{
			oGrid = __Usual.ToObject(args[0]) as cControl;
		}

		/// <summary>Ends the grid's edit (saving the value unless lCancel); false when the grid keeps editing.</summary>
		public virtual bool EndEdit(bool lCancel)
		{
			return _EndGridEdit(oGrid, lCancel, ref lEnding);
		}

		internal static bool _EndGridEdit(cControl oGrid, bool lCancel, ref bool lEnding)
		{
			if (lEnding)
			{
				return true;
			}
			lEnding = true;
			bool lEnded = oGrid is cGrid oListGrid ? oListGrid.EditEnd(lCancel) : ((cDataBrowser)oGrid).EditEnd(lCancel);
			if (!lEnded)
			{
				lEnding = false;
			}
			return lEnded;
		}
	}
}
