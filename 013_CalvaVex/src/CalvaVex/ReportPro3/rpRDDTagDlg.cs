/*
 * Lets the user pick one order from an index file open in a given work area, and returns the
 * choice. InitParams fills the list from the index and shows the dialog, then reports whether
 * Result is 1. OkBtn and a double-click on the list end the dialog with 1, but only when
 * GetNextItem(-1, 2) finds an item. OnClose copies that item's Value into cTag, or an empty string
 * otherwise. The Tag property hands cTag back to the caller.
 */
using Vulcan;
using Vulcan.VO;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;
using VulcanRTFuncs;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
public partial class rpRDDTagDlg : rpDialog
{
    protected cListView                     oDCTagList;
    protected cPushButton                   oCCOkBtn;
    protected cPushButton                   oCCCancelBtn;
    protected string                        cTag;

    /// <summary>
    /// Orders are read by position starting at 1. The loop stops at the first empty name, or once
    /// the counter passes DBOrderInfo(44). For example, with lAllowNatural true and an index
    /// holding two orders, the list ends up with three rows.
    /// </summary>
    public virtual bool InitParams(int nArea, string cNtxFile, string cTag, bool lAllowNatural)
    {
        uint            nI;
        string          cTagName;

        Caption = rpLangString(4771) + " - " + cNtxFile;
        oCCOkBtn.Caption = rpLangString(4005);
        oCCCancelBtn.Caption = rpLangString(4002);
        oDCTagList.ExtendedListViewStyle = 32;
        var oColumn = new cListViewColumn();
        oColumn.Caption = " ";
        oColumn.Width = 15;
        oDCTagList.AddColumn(oColumn);
        oColumn.Width = 30;
        oDCTagList.AddColumn(oColumn);
        var oItem = new cListViewItem();
        // The optional first row has an empty Value. Choosing it makes Tag return "", the same
        // value Tag gives after a cancel.
        if (lAllowNatural)
        {
            oItem.aText = new Vulcan.__Array(new __Usual[] { rpLangString(4772), "" });
            oItem.Value = "";
            oDCTagList.AddItem(oItem);
        }
        // DBSelect returns the previously selected area, which is restored after the loop. While
        // the loop runs, nArea is current, so the unwrapped DBOrderInfo(44) check reads from
        // nArea.
        var nCurArea = DBSelect(nArea);
        nI = 1;
        while (true)
        {
            // Each runtime call is wrapped in a push/pop of nArea inside try/finally, so the
            // work-area stack is restored even if the call throws.
            VulcanRTFuncs.Functions.__pushWorkarea(nArea);
            try
            {
                cTagName = OrdName(nI, cNtxFile);
            }
            finally
            {
                VulcanRTFuncs.Functions.__popWorkarea();
            }
            if (Empty(cTagName))
            {
                break;
            }
            VulcanRTFuncs.Functions.__pushWorkarea(nArea);
            try
            {
                cTagName = OrdName(nI, cNtxFile);
            }
            finally
            {
                VulcanRTFuncs.Functions.__popWorkarea();
            }
            var ctagnam = cTagName;
            __Usual orderInfo;
            VulcanRTFuncs.Functions.__pushWorkarea(nArea);
            try
            {
                orderInfo = DBOrderInfo(2, cNtxFile, ctagnam);
            }
            finally
            {
                VulcanRTFuncs.Functions.__popWorkarea();
            }

            // The first column shows the name proper-cased. Value keeps the name exactly as
            // OrdName returned it, and that is the string Tag later returns.
            oItem.aText = new Vulcan.__Array(new __Usual[] { Proper(ctagnam), orderInfo });
            oItem.Value = ctagnam;
            oDCTagList.AddItem(oItem);
            nI = nI + 1;
            if (nI > DBOrderInfo(44))
            {
                break;
            }
        }
        DBSelect(nCurArea);
        // The parameter cTag shadows the field here, so the list is searched for the incoming tag
        // name.
        oDCTagList.Seek(-1, cTag, true);
        // Result is read right after Show(1). Within this class it becomes 1 only through
        // EndDialog(1).
        Show(1);
        return Result == 1;
    }

    /// <summary>
    /// Clicking OK while GetNextItem(-1, 2) finds nothing leaves the dialog open.
    /// </summary>
    public override void OkBtn()
    {
        if (oDCTagList.GetNextItem(-1, 2) != null)
        {
            EndDialog(1);
        }
    }

    /// <summary>
    /// This runs before the base close handling. Any result other than 1 clears cTag, so Tag
    /// returns "".
    /// </summary>
    public override int OnClose(cEvent oEvent)
    {
        cListViewItem oItem = null;
        if (Result == 1 && (oItem = oDCTagList.GetNextItem(-1, 2)) != null)
        {
            cTag = (string)oItem.Value;
        }
        else
        {
            cTag = "";
        }
        return base.OnClose(oEvent);
    }

    /// <summary>
    /// A left double-click on the list behaves like OkBtn. The event is still passed to the base
    /// handler afterwards.
    /// </summary>
    public override int OnControlClick(cControlClickEvent oEvent)
    {
        if (oEvent.Control == oDCTagList && oEvent.IsLeftButton && oEvent.IsDoubleClick)
        {
            if (oDCTagList.GetNextItem(-1, 2) != null)
            {
                EndDialog(1);
            }
        }
        return base.OnControlClick(oEvent);
    }

    public virtual string Tag
    {
        get
        {
            return cTag;
        }
    }

    #region INIT
        /// <summary>
        /// The base initialisation runs first, then each field is bound to its resource control ID.
        /// </summary>
        protected virtual void InitControls(uint dwResource, int iCtlFirst, int iCtlLast)
        {
            base.InitControls(dwResource, iCtlFirst, iCtlLast);
            this.AssignControl(this.oCCCancelBtn, 7);
            this.AssignControl(this.oCCOkBtn, 6);
            this.AssignControl(this.oDCTagList, 2009);
        }
    #endregion
}
}
