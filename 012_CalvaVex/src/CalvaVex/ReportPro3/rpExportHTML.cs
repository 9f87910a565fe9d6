// rpExportHTML: the export filter that writes the report's pages as an HTML file. The dialogs offer it and
// rpPrinter's export hands it the pages; turning a page's records into the file is issue 23's part.
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class rpExportHTML : rpExportBase
	{
		public rpExportHTML() : base()
		{
		}

		public override __Array FileExtensionFilter
		{
			get
			{
				return new __Array(new __Usual[] { new __Array(new __Usual[] { "HTML", "*.HTM;*.HTML" }) });
			}
		}
	}
}
