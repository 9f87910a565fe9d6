/*
 * Feeds the pages of an opened report archive to an rpPrinter. InitParams binds the viewer control
 * and the printer and gives the job its title. PrintSetPage accepts a page number up to the
 * viewer's LastPageNo. PrintPageBody then reads that page's metafile from the archive file and
 * plays it onto the printer's device context. Destroy drops both references; the viewer control
 * creates one server per print or export and destroys it once the printer window has ended.
 */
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
            // PrintPageBody reads whatever page nPageNo holds, so the printer must call
            // PrintSetPage before each body.
            this.nPageNo = 0;
            oPrinter.ReportTitle = cTitle;
            oPrinter.PrintJobTitle = cTitle;
            return true;
        }

        /// <summary>Page nPageNo is printed when the archive holds it.</summary>
        public override int PrintSetPage(int nPageNo)
        {
            // A page past LastPageNo, or a server whose viewer was dropped by Destroy, ends the
            // job: with LastPageNo 3, a request for page 4 returns PS_END.
            if (oViewerControl == null || nPageNo > oViewerControl.LastPageNo)
            {
                return PS_END;
            }
            this.nPageNo = nPageNo;
            return PS_CONTINUE;
        }

        /// <summary>The archive's page, its metafile played onto the printer's page.</summary>
        public override unsafe int PrintPageBody()
        {
            void* hMF = rpExportRPA.ReadPage(oViewerControl.cFileName, nPageNo, null);
            if (hMF == null)
            {
                return PS_ERROR;
            }
            VeltaTro.Functions.PlayEnhMetaFile(oPrinter.hDC, hMF, null);
            // The metafile handle returned by ReadPage is deleted as soon as it has been played,
            // so no handle outlives the page.
            VeltaTro.Functions.DeleteEnhMetaFile(hMF);
            // Returning PS_END on the last page stops the printer without a further PrintSetPage
            // call.
            return nPageNo >= oViewerControl.LastPageNo ? PS_END : PS_CONTINUE;
        }

        public virtual bool Destroy()
        {
            this.oViewerControl = null;
            this.oPrinter = null;
            return true;
        }
    }
}
