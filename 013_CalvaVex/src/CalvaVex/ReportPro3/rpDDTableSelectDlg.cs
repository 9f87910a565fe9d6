/*
 * Lets the user pick a table from oDCTableList and exposes attributes of the selection read
 * through _GetTableAttribute. TableName, Table and Driver return them directly, while ClassName
 * turns one of them into the name of the class that handles the table. A left double-click on the
 * list ends the dialog with result 1.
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
public partial class rpDDTableSelectDlg : rpDialog
{
    protected cListBox oDCTableList;
    protected cPushButton oCCOkBtn, oCCCancelBtn;

    public virtual string ClassName 
    { 
        get
        {
            string d;
            d = "";
            d = _GetTableAttribute((uint)5);

            // "SQL" maps to "rpSQLQuery" and "JAS" to "rpJasQuery"; anything else, including an
            // empty value, yields "rpRDDTable".
            switch (d)
            {
                case "SQL":
                    return "rpSQLQuery";
                case "JAS":
                    return "rpJasQuery";
                default:
                    return "rpRDDTable";
            }
        }
    } 


    public virtual string Driver 
    { 
        get
        {
            return _GetTableAttribute((uint)4);
        }
    } 


    public virtual string Table 
    { 
        get
        {
            return _GetTableAttribute((uint)3);
        }
    } 


    public virtual string TableName 
    { 
        get
        {
            return _GetTableAttribute((uint)1);
        }
    } 

    public override int OnControlClick(cControlClickEvent oEvent)
    {
        if (oEvent.IsDoubleClick && oEvent.IsLeftButton && oEvent.Control == oDCTableList)
        {
            EndDialog(1);
        }
        return base.OnControlClick(oEvent);
    }
}
}
