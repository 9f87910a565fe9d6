using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
	public class RPADialog : cDialog
	{
		//
		protected rpArchiveViewerControl oViewerControl;

		// a dialog window is modal unless told otherwise (as the viewer's InitParams shows it: its loop runs until it is closed)
		public RPADialog(params __Usual[] args) : base(args != null && args.Length > 0 ? args : new __Usual[] { __Usual._NIL, __Usual._NIL, true })
		{
		}

		//
		public virtual void InitParams(string cFileName)
		{
			this.Caption = "ReportPro Archive Viewer";

			this.oViewerControl = new rpArchiveViewerControl(this);
			this.oViewerControl.AlignMode = 6;
			this.oViewerControl.LoadRPA(cFileName);    // an empty name: the archive is chosen in the open dialog
			this.Show(1);
		}
	}
}
