using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using PririZa;
using System.Xml.Serialization;
using Vulcan;
using Win32APILibrary;

namespace CalvaVex.ReportPro3
{
    public class rpPrintMsgDlg : cPrintMsgDialog
    {

        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            base.PostInit(oParent, uExtra);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002U);
            return this;
        }
    }
}
