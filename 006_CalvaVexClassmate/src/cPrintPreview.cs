#pragma warning disable 1591

namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintPreviewDialog : cDialog
	{
		protected cPrinter oPrinter;
		protected cPreviewControl oPreviewControl;

		public override int OnClose(cEvent oEvent)
		{
			if (oPreviewControl != null)
			{
				if (!oPreviewControl.Terminate())
				{
					return 2;
				}
			}
			oPrinter = null;
			oPreviewControl = null;
			return base.OnClose(oEvent);
		}

		public override int OnInitDialog(cEvent oEvent)
		{
			SetIcon(0, new cPreviewIcon(new __Usual[0]));
			SetIcon(1, new cPreviewIcon(new __Usual[0]));
			Caption = oPrinter.PreviewCaption;

			oPreviewControl = new cPreviewControl(new __Usual[] {
				(__Usual)(object)this,
				(__Usual)1000,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				(__Usual)(object)oPrinter
			});

			oPreviewControl.AlignMode = 6;
			return base.OnInitDialog(oEvent);
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintPreviewMDIChild : cMDIChild
	{
		protected cPrinter oPrinter;
		protected cPreviewControl oPreviewControl;

		public override int OnClose(cEvent oEvent)
		{
			if (oPreviewControl != null)
			{
				if (!oPreviewControl.Terminate())
				{
					return 2;
				}
			}
			oPrinter = null;
			oPreviewControl = null;
			return base.OnClose(oEvent);
		}

		public override int OnCreate(cEvent oEvent)
		{
			SetIcon(0, new cPreviewIcon(new __Usual[0]));
			SetIcon(1, new cPreviewIcon(new __Usual[0]));
			Caption = oPrinter.PreviewCaption;

			oPreviewControl = new cPreviewControl(new __Usual[] {
				(__Usual)(object)this,
				(__Usual)1000,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				(__Usual)(object)oPrinter
			});
			oPreviewControl.AlignMode = 6;
			return base.OnCreate(oEvent);
		}
	}
}
#pragma warning restore 1591
