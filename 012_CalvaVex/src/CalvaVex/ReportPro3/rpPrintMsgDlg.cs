/*
 * Window shown while a report prints. Once base PostInit has run, it replaces only the Cancel
 * button's caption with localized string 4002, the Cancel caption the other dialogs also use.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using PririZa;
using System.Xml.Serialization;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    public class rpPrintMsgDlg : cPrintMsgDialog
    {
        /// <summary>(oOwner, oPrinter): the window shown while a report prints.</summary>
        public rpPrintMsgDlg(params __Usual[] args) : base(args)
        {
        }


        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            base.PostInit(oParent, uExtra);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002U);
            return this;
        }
    }
}
