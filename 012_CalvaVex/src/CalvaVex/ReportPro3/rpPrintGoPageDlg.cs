/*
 * Localizes the inherited go-to-page dialog. Once base PostInit has run, PostInit sets the window,
 * label and button captions from rpLangString. OnCommand routes command 2 through CancelBtn.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using PririZa;
using System.Xml.Serialization;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    public class rpPrintGoPageDlg : cPrintGoPageDialog
    {
        /// <summary>(oOwner): the dialog asking for the page to show.</summary>
        public rpPrintGoPageDlg(params __Usual[] args) : base(args)
        {
        }


        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            base.PostInit(oParent, uExtra);
            this.Caption = PririZa.Functions.rpLangString(4202U);
            oDCFixedText.Caption = PririZa.Functions.rpLangString(4098U);
            oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005U);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002U);
            return this;
        }

        public override int OnCommand(cEvent oEvent)
        {
            int RetVal__;
            // Command id 2 triggers CancelBtn, and the base command handler still runs afterwards.
            if (oEvent.wParam == 2U)
            {
                this.CancelBtn();
            }
            RetVal__ = base.OnCommand(oEvent);
            return RetVal__;
        }
    }
}
