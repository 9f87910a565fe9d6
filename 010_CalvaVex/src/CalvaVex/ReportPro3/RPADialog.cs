using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
	public class RPADialog : cDialog
	{
		//
		protected rpArchiveViewerControl oViewerControl;

		public RPADialog(params __Usual[] args) : base(args)
		{
		}

		//
		public virtual void InitParams(string cFileName)
		{
			this.Caption = "ReportPro Archive Viewer";

			this.oViewerControl = new rpArchiveViewerControl(this);
			this.oViewerControl.AlignMode = 6;
			if (cFileName != "")
			{
				this.oViewerControl.LoadRPA(cFileName);
			}
			this.Show(1);
		}
	}
}
