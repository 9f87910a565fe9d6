/*
 * Shows a printer's document as a print preview, either in a dialog or in an MDI child window, and
 * both classes work the same way. Each window holds a printer and a preview control. When the
 * window is set up, it sets two icons, takes its caption from the printer and builds the preview
 * control for itself and that printer. RestartPreview passes the call on to the control. OnClose
 * lets the window close only after the control agrees to terminate.
 */
#pragma warning disable 1591

namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintPreviewDialog : cDialog
	{
		/// <summary>
		/// The initializer runs before the constructor body, so the printer in
		/// cPrinter.__oPreviewing stays unless args[1] is a cPrinter.
		/// </summary>
		protected cPrinter oPrinter = cPrinter.__oPreviewing;   // the printer is there when the window is created
		protected cPreviewControl oPreviewControl;

		/// <summary>cPrintPreviewDialog(oOwner, oPrinter): the preview of the printer's document in a dialog
		/// (modal when the printer's PreviewModal says so).</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPrinter" })]
		public cPrintPreviewDialog(params __Usual[] args) : base(new __Usual[] {
			args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"cPrintPreviewDialog",
			(__Usual)(args != null && args.Length > 1 && __Usual.ToObject(args[1]) is cPrinter oP && oP.PreviewModal) })
		{
			// The base call above applies the same test, so the dialog is modal only if args[1] is
			// a cPrinter whose PreviewModal is true.
			if (args != null && args.Length > 1 && __Usual.ToObject(args[1]) is cPrinter oArgPrinter)
			{
				oPrinter = oArgPrinter;
			}
		}

		/// <summary>
		/// Does nothing until OnInitDialog has built the control, and nothing after a completed
		/// close.
		/// </summary>
		public virtual void RestartPreview()
		{
			if (oPreviewControl != null)
			{
				oPreviewControl.RestartPreview();
			}
		}

		public override int OnClose(cEvent oEvent)
		{
			if (oPreviewControl != null)
			{
				// When Terminate returns false, OnClose returns 2, base OnClose is not reached and
				// both fields keep their values.
				if (!oPreviewControl.Terminate())
				{
					return 2;
				}
			}
			// The fields are cleared only after Terminate succeeds, so a later RestartPreview call
			// does nothing.
			oPrinter = null;
			oPreviewControl = null;
			return base.OnClose(oEvent);
		}

		public override int OnInitDialog(cEvent oEvent)
		{
			SetIcon(0, new cPreviewIcon(new __Usual[0]));
			SetIcon(1, new cPreviewIcon(new __Usual[0]));
			Caption = oPrinter.PreviewCaption;

			// The control gets this window first and the printer last, with 1000 and four NIL
			// arguments between them.
			oPreviewControl = new cPreviewControl(new __Usual[] {
				new __Usual((object)this),
				(__Usual)1000,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				new __Usual((object)oPrinter)
			});

			oPreviewControl.AlignMode = 6;
			return base.OnInitDialog(oEvent);
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintPreviewMDIChild : cMDIChild
	{
		protected cPrinter oPrinter = cPrinter.__oPreviewing;   // the printer is there when the window is created
		protected cPreviewControl oPreviewControl;

		/// <summary>cPrintPreviewMDIChild(oOwner, oPrinter): the preview of the printer's document in an MDI child.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPrinter" })]
		public cPrintPreviewMDIChild(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL })
		{
			if (args != null && args.Length > 1 && __Usual.ToObject(args[1]) is cPrinter oArgPrinter)
			{
				oPrinter = oArgPrinter;
			}
		}

		public virtual void RestartPreview()
		{
			if (oPreviewControl != null)
			{
				oPreviewControl.RestartPreview();
			}
		}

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

			// This mirrors the dialog, but here the setup runs in OnCreate rather than
			// OnInitDialog.
			oPreviewControl = new cPreviewControl(new __Usual[] {
				new __Usual((object)this),
				(__Usual)1000,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				__Usual._NIL,
				new __Usual((object)oPrinter)
			});
			oPreviewControl.AlignMode = 6;
			return base.OnCreate(oEvent);
		}
	}
}
#pragma warning restore 1591
