using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
//===============================================================================
public class rpPrintPreviewDlg : cPrintPreviewDialog
{
    //-------------------------------------------------------------------------
    public override int OnInitDialog(cEvent oEvent)
    {
        int
        nRetVal = 0;

        //=========================================================================
        this.SetIcon(IMAGE.IMAGE_ICON_BIG,   new cPreviewIcon());
        this.SetIcon(IMAGE.IMAGE_ICON_SMALL, new cPreviewIcon());

        //=========================================================================
        this.Caption = this.oPrinter.PreviewCaption;

        this.oPreviewControl = new rpPreviewControl(this, 1000, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, this.oPrinter, new __Symbol("RPPREVIEWTOOLBAR"));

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

        oPreview = (rpPreviewControl)this.oPreviewControl;
        oPreview.RestartPreview();
    }
}
}
