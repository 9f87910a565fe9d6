/*
 * Shows a report preview inside a dialog. OnInitDialog sets the icons and caption and creates an
 * rpPreviewControl for the dialog's printer, and RestartPreview passes restarts on to that
 * control.
 */
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
//===============================================================================
public class rpPrintPreviewDlg : cPrintPreviewDialog
{
    /// <summary>(oOwner, oPrinter): the preview of a report in a dialog.</summary>
    public rpPrintPreviewDlg(params __Usual[] args) : base(args)
    {
    }

    //-------------------------------------------------------------------------
    public override int OnInitDialog(cEvent oEvent)
    {
        int
        nRetVal = 0;

        //=========================================================================
        this.SetIcon(1 /* ICON_BIG */, new cPreviewIcon());
        this.SetIcon(0 /* ICON_SMALL */, new cPreviewIcon());

        //=========================================================================
        this.Caption = this.oPrinter.PreviewCaption;

        // The MDI child builds a toolbar and passes the instance, but the dialog passes the
        // RPPREVIEWTOOLBAR class symbol as the last argument instead. The control gets ID 1000.
        this.oPreviewControl = new rpPreviewControl(this, 1000, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, new __Usual((object)this.oPrinter), new __Symbol("RPPREVIEWTOOLBAR"));

        //=========================================================================
        // REPOSITION
        ((cBaseWindow)this.oPreviewControl).AlignMode = 6;

        return nRetVal;
    }


    //-------------------------------------------------------------------------
    public override void RestartPreview()
    {
        rpPreviewControl
        oPreview;

        // The cast holds because OnInitDialog stored an rpPreviewControl in this field. Before
        // OnInitDialog has run there is no control to call.
        oPreview = (rpPreviewControl)this.oPreviewControl;
        oPreview.RestartPreview();
    }
}
}
