using Vulcan;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpAPrintServer : cPrintServer
    {
        protected rpArchiveViewerControl oViewerControl;
        protected rpPrinter oPrinter;
        protected unsafe RPAPageExportData* ExportDataPointer;
        protected int nPageNo;

        public rpAPrintServer()
        {
        }
    }
}
