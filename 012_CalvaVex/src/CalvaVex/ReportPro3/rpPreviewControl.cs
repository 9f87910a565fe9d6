using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpPreviewControl : cPreviewControl
    {
        /// <summary>rpPreviewControl(oOwner, nID, oPoint, oDimension, kStyle, kExStyle, oPrinter, uToolBar).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "kStyle", "kExStyle", "oPrinter", "uToolBar" })]
        public rpPreviewControl(params __Usual[] args) : base(args)
        {
        }

        public override int OnTimer(cEvent oEvent)
        {
            if (nPendingFetch == -2)
            {
                // Render any pending requests
                nPendingFetch = 0;
                if (!oPrinter._PreviewEnd(1000))
                {
                    if (oPrinter.Error == 536870915)
                    {
                        // See if we have any more info to display.
                        nPendingFetch = -2;
                    }
                }
            }
            else if (nPendingFetch == -3)
            {
                // The restart is delayed until the current thread has run through.
                // Running from the timer is the only real way to easily manage that in this context.
                nPendingFetch = 0;
                RestartPreview();
            }
            return base.OnTimer(oEvent);
        }

        public override void OnToolbarClose()
        {
            oPrinter.Terminate();
        }

        public override void OnToolbarExport()
        {
            if (!oPrinter._PreviewEnd(1000))
            {
                if (oPrinter.Error == 536870915)
                {
                    // See if we have any more info to display.
                    nPendingFetch = -2;
                }
            }
        }

        public override void OnToolbarGotoPage()
        {
            rpPrintGoPageDlg oDlg;
            oDlg = new rpPrintGoPageDlg(new __Usual[] { __Usual.op_Implicit((object)this), __Usual.op_Implicit((object)oPrinter) });
            ((cDialog)oDlg).Show(1);
            if (((cBaseDialog)oDlg).Result == 1)
            {
                // Go display it
                GetMetaPages(oDlg.PageNo);
            }
        }

        public override void RestartPreview()
        {
            // Tell the print object to terminate
            if (oPrinter._PreviewEnd(2))
            {
                // Restart it!
                GetMetaPages(1);
            }
            else
            {
                nPendingFetch = -3;
            }
        }
    }
}
