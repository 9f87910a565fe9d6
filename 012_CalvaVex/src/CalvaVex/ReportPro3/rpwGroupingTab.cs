/*
 * Lets the user build a list of groups for a report section: the left list shows fields of the
 * table chosen in the combo box, and the right list holds rpGroup objects with a name, an
 * expression and its compiled block. A field added by button or double-click becomes a group whose
 * expression is the field name; DefineBtn and EditBtn create or change a group through
 * rpDefineGroupDlg. BuildReport passes the groups to the section in list order.
 * OnDataSourceChanged reloads tables and fields and recompiles every group, dropping any whose
 * expression no longer compiles.
 */
namespace CalvaVex.ReportPro3
{
using System.Xml.XPath;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;
using static CalvaVex_Classmate_Function.Functions;

public class rpwGroupingTab : rpwBaseTab
{
    /// <summary>
    /// OLE drop-effect values returned from the drag-over handler.
    /// </summary>
    private const uint DROPEFFECT_NONE = 0;
    private const uint DROPEFFECT_COPY = 1;
    private const uint DROPEFFECT_MOVE = 2;

    protected cTextControl oDCFieldText;

    protected cDragDropListBox oDCFieldList;

    protected cComboBox oDCTableList;

    protected cSpeedButton oCCAddBtn;
    protected cSpeedButton oCCRemoveBtn;

    protected cTextControl oDCGroupText;


    protected cDragDropListBox oDCGroupList;

    protected cSpeedButton oCCDefineBtn;
    protected cSpeedButton oCCEditBtn;

    /// <summary>(oWizard): the wizard's page of the groups: the fields of a table on the left, the groups
    /// (a field or an expression defined in the group dialog) on the right.</summary>
    public rpwGroupingTab(params __Usual[] args) : base(args)
    {
        oDCTableList = new cComboBox(_Ctl(100, 10, 10, 200, 150));
        oDCFieldText = new cTextControl(_Ctl(101, 10, 40, 200, 20));
        oDCFieldList = new cDragDropListBox(_Ctl(102, 10, 60, 200, 220));
        oCCAddBtn = new cSpeedButton(_Ctl(103, 220, 100, 30, 24));
        oCCRemoveBtn = new cSpeedButton(_Ctl(104, 220, 140, 30, 24));
        oDCGroupText = new cTextControl(_Ctl(105, 260, 40, 250, 20));
        oDCGroupList = new cDragDropListBox(_Ctl(106, 260, 60, 250, 220));
        oCCDefineBtn = new cSpeedButton(_Ctl(107, 260, 290, 30, 24));
        oCCEditBtn = new cSpeedButton(_Ctl(108, 300, 290, 30, 24));
        PostInit(oParent, __Usual._NIL);
    }

    public virtual void RemoveBtn()
    {
        int nSel;

        nSel = ((cListBox)oDCGroupList).CurrentItemNo;
        // -1 means nothing is selected. After a delete the same index stays selected, or the last
        // item if the list got shorter: with 3 items, deleting index 2 selects Min(2, 1) = 1;
        // deleting the only item gives -1, and EnableControls then disables Remove and Edit.
        if (nSel > -1)
        {
            ((cListBox)oDCGroupList).DeleteItem((uint)nSel);
            ((cListBox)oDCGroupList).CurrentItemNo = (int)Min(nSel, ((cListBox)oDCGroupList).ItemCount - 1);
            EnableControls();
        }
    }

    public virtual void AddBtn()
    {
        int nField;

        nField = ((cListBox)oDCFieldList).CurrentItemNo;
        if (nField >= 0)
        {
            AddField((rpRDDField)__Usual.ToObject(((cListBox)oDCFieldList).CurrentItemValue));
            // Moves the selection to the next field so repeated clicks add consecutive fields; at
            // the last field the selection stays.
            if (nField < ((cListBox)oDCFieldList).ItemCount-1)
            {
                ((cListBox)oDCFieldList).CurrentItemNo = nField + 1;
            }
        }
    }

    public override cWindow PostInit(cWindow oParent,__Usual uExtra)
    {
        cHelpTopic = "Report Wizard - Grouping Tab";

        this.oDCFieldText.Caption = rpLangString(4659);
        this.oDCGroupText.Caption = rpLangString(4669);

        this.oCCAddBtn.ToolTipText = rpLangString(5021);
        this.oCCRemoveBtn.ToolTipText = rpLangString(5023);
        this.oCCDefineBtn.ToolTipText = rpLangString(4663);
        this.oCCEditBtn.ToolTipText = rpLangString(4665);

        // Registers a named clipboard format and keeps its id in nCBFormat before drag and drop is
        // enabled.
        nCBFormat = (int)cmRegisterClipboardFormat("RPWGROUPTABFORMAT");

        this.EnableDragDrop(true);

        return this;
    }

    public virtual void EditBtn()
    {
        int nSel;
        rpGroup oGroup;
        rpSection oSection;
        rpDefineGroupDlg oDlg;

        nSel = ((cListBox)oDCGroupList).CurrentItemNo;
        // Does nothing without a selected group.
        if (nSel < 0)
        {
            return;
        }

        oSection = Section;
        oGroup = (rpGroup)__Usual.ToObject(((cListBox)oDCGroupList).CurrentItemValue);
        oDlg = new rpDefineGroupDlg(this);
        // The dialog gets the section, all current groups and the group being edited; on false
        // nothing changes.
        if ((bool)oDlg.InitParams(oSection, _GetGroups(), oGroup))
        {
            oGroup.cName = oDlg.Name;
            oGroup.cExp = oDlg.Expression;
            oGroup.bBlk = oDlg.ExpBlock;
            ((cListBox)oDCGroupList).DeleteItem((uint)nSel);
            ((cListBox)oDCGroupList).InsertItem(oGroup.cName, (int)nSel, oGroup);
            ((cListBox)oDCGroupList).CurrentItemNo = nSel;
        }
    }

    public override void EnableControls()
    {
        // Add needs a selected field; Remove and Edit need a selected group. The Define button is
        // not touched here.
        this.oCCAddBtn.Enabled = ((cListBox)oDCFieldList).CurrentItemNo > -1;
        this.oCCRemoveBtn.Enabled = ((cListBox)oDCGroupList).CurrentItemNo > -1;
        this.oCCEditBtn.Enabled = ((cListBox)oDCGroupList).CurrentItemNo > -1;
    }

    /// <summary>
    /// Collects the rpGroup objects in list order; used for unique names, for the dialog and as the
    /// section's groups.
    /// </summary>
    public virtual __Array _GetGroups()
    {
        int nLen,nPos;
        __Array aRes;

        aRes = new __Array(new __Usual[0]);
        nLen = ((cListBox)oDCGroupList).ItemCount - 1;
        for (nPos = 0; nPos <= nLen; nPos += 1)
        {
            AAdd(aRes,((cListBox)oDCGroupList).GetItemValue((uint)(nPos)));
        }

        return aRes;
    }

    public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
    {
        // The right list's order becomes the group order; ConfigureGrouping runs after the groups
        // are assigned.
        oSection.aGroups = _GetGroups();
        oSection.ConfigureGrouping();
    }

    public virtual void AddField(rpRDDField oFld)
    {
        rpSection oSection;
        rpGroup oGroup;

        // add a group
        oSection = Section;
        oGroup = new rpGroup();
        // The name comes from CreateUniqueGroupName, given the field's absolute name and the
        // existing groups.
        oGroup.cName = CreateUniqueGroupName(oFld.cAbsName, _GetGroups());
        oGroup.cExp = oFld.cAbsName;
        // Compiled right away so bBlk matches cExp.
        oGroup.bBlk = oSection.ExpBlk(null, 0, null, 0, oGroup.cExp);
        ((cListBox)oDCGroupList).AddItem(oGroup.cName, oGroup);
        ((cListBox)oDCGroupList).CurrentItemNo = ((cListBox)oDCGroupList).ItemCount - 1;
        EnableControls();
    }

    public virtual void DefineBtn()
    {
        rpSection oSection;
        rpGroup oGroup;
        rpDefineGroupDlg oDlg;

        oSection = Section;
        oDlg = new rpDefineGroupDlg(this);
        // Passing null opens the dialog for a new group.
        if ((bool)oDlg.InitParams(oSection, _GetGroups(), null))
        {
            oGroup = new rpGroup();
            oGroup.cName = oDlg.Name;
            oGroup.cExp = oDlg.Expression;
            oGroup.bBlk = oDlg.ExpBlock;

            ((cListBox)oDCGroupList).AddItem(oGroup.cName, oGroup);
            ((cListBox)oDCGroupList).CurrentItemNo = ((cListBox)oDCGroupList).ItemCount - 1;
            EnableControls();
        }
    }

    public override int OnListBoxSelect(cControlEvent oEvent)
    {
        cControl oControl;
        rpSection oSection;

        oControl = (cControl)oEvent.Control;
        // Choosing a table reloads the field list for that table; any list selection refreshes the
        // buttons.
        if (oControl == oDCTableList)
        {
            oSection = Section;

            LoadFieldsInListBox(oSection.Fields, this.oDCFieldList, (string)this.oDCTableList.CurrentItemValue);
        }
        EnableControls();

        return base.OnListBoxSelect(oEvent);
    }

    public override int OnControlClick(cControlClickEvent oEvent)
    {
        cControl oControl;

        // A left double-click on a field adds it as a group; on a group it removes the selected
        // group.
        if (((oEvent.IsLeftButton) && (oEvent.IsDoubleClick)))
        {
            oControl = oEvent.Control;
            if (oControl == oDCFieldList)
            {
                if (((cListBox)oDCFieldList).CurrentItemNo > -1)
                {
                    AddField((rpRDDField)__Usual.ToObject(((cListBox)oDCFieldList).CurrentItemValue));
                    EnableControls();
                }
            }
            else if (oControl == oDCGroupList)
            {
                RemoveBtn();
            }
        }

        return base.OnControlClick(oEvent);
    }

    public override void OnDataSourceChanged(rpDataSource oDataSource)
    {
        rpSection oSection;
        __Array aTables;
        __Array aFields;
        uint nPos;
        string cTable;
        rpGroup oGroup;

        // fill the field box with the field set belonging to the
        // primary table
        oSection = Section;

        // get the available tables
        aTables = oSection.TableNames;
        aFields = oSection.Fields;

        // find a table selected in the combo box
        cTable = "";
        // Only a selection above index 0 is kept; otherwise cTable stays "".
        if (this.oDCTableList.CurrentItemNo > 0)
        {
            cTable = this.oDCTableList.CurrentItem;
            // is the current selection in the new list?
            for (nPos = ALen(aTables); nPos >= 1; nPos -= 1)
            {
                if (cTable == (string)aTables[(int)nPos-1])
                {
                    break;
                }
            }
            // if the table is not in the new list, use "" as selection
            if (nPos == 0)
            {
                cTable = "";
            }
        }

        LoadFieldsInListBox(aFields, this.oDCFieldList, cTable);

        // fill the controls
        LoadTablesInComboBox(aTables, this.oDCTableList, cTable);

        // remove groups that refer to fields that don't exist any longer
        // there will probably be a table change while the current primary table is still open
        for (nPos = (uint)this.oDCGroupList.ItemCount; nPos >= 1; nPos -= 1)
        {
            oGroup = (rpGroup)__Usual.ToObject(this.oDCGroupList.GetItemValue(nPos-1));
            if (IsNil(oGroup.bBlk = oSection.ExpBlk(null, 0, null, 0, oGroup.cExp)))
            {
                this.oDCGroupList.DeleteItem(nPos-1);
            }
        }

        EnableControls();
    }

    public override int OnIDropTarget_DragLeave()
    {
        // remove the item image from the control
        if (lGoodDrag)
        {
            ((cListBox)oDCGroupList).DrawInsertArrow(-1);
        }

        return 0; // ignore default handler
    }

    public override int OnIDropTarget_DragOver(cDropTargetEvent oEvent)
    {
        if (lGoodDrag)
        {
            // move the item image
            oIDropTarget.DragImage.DragShow(false);
            if (oEvent.WindowUnderMouse == oDCGroupList)
            {
                cPoint oPoint;
                int nItemNo;

                // Converts the drag position from this tab's client coordinates to the group
                // list's own coordinates.
                oPoint = this.oDCGroupList.Screen2Client(this.Client2Screen(oEvent.Position));
                // Moving the probe down half an item height maps a pointer in the lower half of an
                // item to the next item, so the arrow marks the nearer gap.
                oPoint.Y += ((cListBox)oDCGroupList).GetItemHeight() / 2;
                nItemNo = ((cListBox)oDCGroupList).GetItemFromPoint(oPoint);

                // draw the insert arrow
                ((cListBox)oDCGroupList).DrawInsertArrow(nItemNo);

                // Only the group list accepts the drop; elsewhere the list may scroll and the
                // effect is none.
                oEvent.Effect = DROPEFFECT_COPY | DROPEFFECT_MOVE;
            }
            else
            {
                ((cListBox)oDCGroupList).DrawInsertArrow(-1);
                this.DragScrollListBox(this.oDCGroupList, oEvent.Position);
                oEvent.Effect = DROPEFFECT_NONE;
            }
            oIDropTarget.DragImage.DragShow(true);
        }
        else
        {
            oEvent.Effect = DROPEFFECT_NONE;
        }

        return 0; // ignore default handler
    }

    public override void OnTabSelected()
    {
        EnableControls();
    }

}
} // end of namespace CalvaVex.ReportPro3
