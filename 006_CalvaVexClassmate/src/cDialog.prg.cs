/*
 * Dialog that tracks modality. IsModal is true while nModal is positive. Closing a dialog that
 * runs modally (lModalExec) re-enables its parent windows before the normal close handling.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public partial class cDialog : cBaseDialog
	{
		protected int nModal;

		protected bool lModalExec;

		public virtual bool IsModal
		{
			get
			{
				return this.nModal > 0;
			}
		}

		public override int OnClose(cEvent oEvent)
		{
			if (this.lModalExec)
			{
				this._EnableParents(true);
			}
			return base.OnClose(oEvent);
		}
	}
}
