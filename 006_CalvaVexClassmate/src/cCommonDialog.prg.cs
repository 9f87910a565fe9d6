/*
 * Common base for the system common dialogs. nError holds the extended error code that a Show
 * records, and Error exposes it. The close, destroy, erase-background and paint handlers all go to
 * _Default, which returns 0. The finalizer calls Destroy, so a subclass's Destroy can run both
 * from user code and at collection.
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
	public partial class cCommonDialog : cBaseDialog
	{
		protected uint nError;

		~cCommonDialog()
		{
			this.Destroy();
			return;
		}

		public override int _Default(cEvent oEvent)
		{
			return 0;
		}

		public virtual uint Error
		{
			get
			{
				return this.nError;
			}
		}

		public override int OnClose(cEvent oEvent)
		{
			return this._Default(oEvent);
		}

		public override int OnDestroy(cEvent oEvent)
		{
			return this._Default(oEvent);
		}

		public override int OnEraseBackground(cEvent oEvent)
		{
			return this._Default(oEvent);
		}

		public override int OnPaint(cEvent oEvent)
		{
			return this._Default(oEvent);
		}
	}
}
