/*
 * Shows a report error message with an optional checkbox to suppress later messages. InitParams
 * builds the text from a state code and an optional error object, hides the checkbox when
 * suppression is not offered, and shows the dialog. Closing through CancelBtn stores the checkbox
 * state with SetReportProErrorSuppression.
 */
using System;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.VO;
using static CalvaVex_Classmate_Gui.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;

using cString = global::System.String;
using cDate = global::System.DateTime;


namespace CalvaVex.ReportPro3
{
public partial class rpErrorDlg : rpDialog
{ 
    protected cIconControl oDCWarningIcon;
    protected cTextControl oDCErrorMsgText;
    protected cCheckBox oDCSuppressMsgBtn;
    protected cPushButton oCCCloseBtn;

    public virtual bool SuppressErrors 
    { 
        get
        {
            return oDCSuppressMsgBtn.Checked;
        }
    } 

    /// <summary>
    /// The state is stored before EndDialog(0) runs; rpDialog.OnCommand also routes a wParam 2
    /// command outside a context menu through this method.
    /// </summary>
    public override void CancelBtn()
    { 
        SetReportProErrorSuppression(oDCSuppressMsgBtn.Checked);
        base.CancelBtn();
    }


    public virtual bool InitParams(uint nReportProState, Vulcan.Error oError, bool lHonorSuppress)
    { 
    // Initialize dialog and show it
        bool InitParams_result;
        cString cMsg;
        cString cErrorText;

        cMsg = "";
        cErrorText = "";

        // A zero state falls back to string 4116, so with no error object the text is
        // rpLangString(4041) followed by rpLangString(4116).
        if (nReportProState != 0)
        {
            cMsg = rpLangString(nReportProState);
        }
        else
        {
            cMsg = rpLangString((uint)4116);
        }
        if (oError == null)
        {
            cErrorText = rpLangString((uint)4041) + cMsg;
        }
        else
        {
            cErrorText = rpLangString((uint)4039) + cMsg
                    + ": " + "\r\n\r\n" + oError.ToString();
        }

        Caption = rpLangString((uint)4101);
        oDCSuppressMsgBtn.Caption = rpLangString((uint)4020);
        oCCCloseBtn.Caption = rpLangString((uint)4004);

        // With the checkbox hidden its Checked value is still read by SuppressErrors and
        // CancelBtn.
        if (!lHonorSuppress)
        {
            oDCSuppressMsgBtn.Hide();
        }



        oDCErrorMsgText.Caption = cErrorText;

        Show();

        // Returns true whichever way the dialog was closed.
        InitParams_result = true;
        return InitParams_result;

    }
}
}
