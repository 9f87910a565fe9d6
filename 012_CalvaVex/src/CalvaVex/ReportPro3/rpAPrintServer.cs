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

        /// <summary>Prints (or exports) the archive shown by oViewerControl through oPrinter.</summary>
        public virtual bool InitParams(rpArchiveViewerControl oViewerControl, rpPrinter oPrinter, string cTitle)
        {
            this.oViewerControl = oViewerControl;
            this.oPrinter = oPrinter;
            this.nPageNo = 0;
            oPrinter.ReportTitle = cTitle;
            oPrinter.PrintJobTitle = cTitle;
            return true;
        }

        public virtual bool Destroy()
        {
            this.oViewerControl = null;
            this.oPrinter = null;
            return true;
        }
    }
}
