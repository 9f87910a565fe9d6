/*
 * Offers a list of data sources, lets the user pick one, and then exposes the chosen item's class
 * name and driver. InitParams fills the list box, preselects the entry whose driver matches the
 * caller's, shows the dialog and reports whether it ended with result 1. ClassName and Driver are
 * read afterwards from uSelected, and fall back to fixed defaults when it holds no DataSourceItem.
 */
using System;
using System.Collections.Generic;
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
public partial class rpDBDriverDlg : rpDialog
{ 
    protected cListBox oDCRddListBox;
    protected cPushButton oCCOkBtn, oCCCancelBtn;

    public virtual string ClassName 
    { 
        get
        {
            DataSourceItem oDS;
            oDS = (DataSourceItem)__Usual.ToObject(uSelected);
            if (oDS != null)
            {
                return oDS.ClassName;
            }
            return "rpRDDTable";
        }
    } 
    public virtual string Driver 
    { 
        get
        {
            DataSourceItem oDS;
            oDS = (DataSourceItem)__Usual.ToObject(uSelected);
            if (oDS != null)
            {
                return oDS.Driver;
            }
            return "DBFCDX";
        }
    } 

    public virtual bool InitParams(cString cSelDriver, List<DataSourceItem> oDS)
    { 
    // Initialize dialog and show it
        Caption = rpLangString((uint)4100);
        oCCOkBtn.Caption = rpLangString((uint)4005);
        oCCCancelBtn.Caption = rpLangString((uint)4002);

        // A null list shows the shared oDataSourceList instead.
        if (oDS == null)
        { 
    // Add all the data sources to the list box
            oDS = oDataSourceList;
        }

        for (var nFld = 0; nFld <= oDS.Count - 1; nFld++)
        {
            oDCRddListBox.AddItem(oDS[nFld].Name, __Usual.op_Implicit((object)oDS[nFld]));
            // An empty cSelDriver preselects nothing; if several sources share the driver, the
            // last one listed ends up current.
            if (cSelDriver.Length > 0)
            {
                if (cSelDriver == oDS[nFld].Driver)
                { 
    // Found the calling datasource, so select it
                    oDCRddListBox.CurrentItem = oDS[nFld].Name;
                }
            }
        }

        Show();

        // True only for result 1, which EndDialog(1) in OnControlClick sets.
        return Result == 1;
    }


    public override int OnControlClick(cControlClickEvent oEvent)
    {
        // A left double-click on any control in the dialog, not only the list box, accepts it.
        if (oEvent.IsDoubleClick && oEvent.IsLeftButton)
        {
            EndDialog(1);
        }
        return base.OnControlClick(oEvent);
    }
}
}
