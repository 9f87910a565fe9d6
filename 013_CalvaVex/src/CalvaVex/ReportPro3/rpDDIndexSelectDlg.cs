/*
 * Lets the user pick an index from oDCIndexList. Index and Tag read two different attributes of
 * the selection through _GetIndexAttribute, and a left double-click on the list closes the dialog
 * with result 1.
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
public partial class rpDDIndexSelectDlg : rpDialog
{
    protected cListBox oDCIndexList;
    protected cPushButton oCCOkBtn, oCCCancelBtn;

    public virtual string Index 
    { 
        get
        {
            return _GetIndexAttribute((uint)2);
        }
    } 

    public override int OnControlClick(cControlClickEvent oEvent)
    {
        // Double-clicks on other controls fall through to the base handler without closing.
        if (oEvent.IsDoubleClick && oEvent.IsLeftButton && oEvent.Control == oDCIndexList)
        {
            EndDialog(1);
        }
        return base.OnControlClick(oEvent);
    }

    public virtual string Tag 
    { 
        get
        {
            return _GetIndexAttribute((uint)3);
        }
    } 
}
}
