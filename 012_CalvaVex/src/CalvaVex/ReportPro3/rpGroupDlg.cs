/*
 * A dialog for editing a section's report groups. It shows the section's fields, filtered by a
 * table combo, beside the list of groups. InitParams fills both lists with clones of the section's
 * groups, shows the dialog and returns true when its Result is 1; the edited list is then read
 * from Groups. Groups can be added from a field (Add button or double-click), created or edited
 * through rpDefineGroupDlg, or removed. After each add or remove, aGroups is rebuilt from the
 * group list box in display order.
 */
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    public class rpGroupDlg : rpDialog
    {
        public rpGroupDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpGroupDlg", true))
        {
            oDCFieldText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCFieldListBox = new cDragDropListBox(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 120));
            oDCTables = new cComboBox(rpDlgLayout.Ctl(this, 102, 10, 162, 300, 150));
            oCCAddBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 103, 10, 188, 300, 24));
            oCCRemoveBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 104, 10, 216, 300, 24));
            oDCGroupText = new cTextControl(rpDlgLayout.Ctl(this, 105, 10, 244, 300, 22));
            oDCGroupListBox = new cDragDropListBox(rpDlgLayout.Ctl(this, 106, 10, 270, 300, 120));
            oCCDefineBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 107, 10, 396, 300, 24));
            oCCEditBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 108, 10, 424, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 452, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 452, 80, 24));
        }

        /// <summary>
        /// OLE drop-effect bits; DragOver offers copy and move together by OR-ing them, which gives
        /// 3.
        /// </summary>
        private const uint DROPEFFECT_NONE = 0;
        private const uint DROPEFFECT_COPY = 1;
        private const uint DROPEFFECT_MOVE = 2;

        // Control Declarations
        protected cTextControl oDCFieldText;
        protected cDragDropListBox oDCFieldListBox;
        protected cComboBox oDCTables;
        protected cSpeedButton oCCAddBtn;
        protected cSpeedButton oCCRemoveBtn;
        protected cTextControl oDCGroupText;
        protected cDragDropListBox oDCGroupListBox;
        protected cSpeedButton oCCDefineBtn;
        protected cSpeedButton oCCEditBtn;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        /// <summary>
        /// The section being edited: its Fields fill aFlds and its ExpBlk compiles each new group
        /// expression.
        /// </summary>
        protected rpSection oSection;
        protected __Array aFlds;
        /// <summary>
        /// Groups in list-box row order, reassigned from _GetGroups after each add or remove, and
        /// passed to CreateUniqueGroupName and rpDefineGroupDlg.
        /// </summary>
        protected __Array aGroups;

        /// <summary>
        /// Deletes the selected group and selects the row that moved into its place, or the last
        /// row. For example, removing index 2 of 3 leaves 2 rows and Min(2, 1) selects index 1;
        /// removing the only row gives Min(0, -1) = -1, which means no selection.
        /// </summary>
        public virtual void RemoveBtn()
        {
            int nItem = oDCGroupListBox.CurrentItemNo;
            if (nItem > -1)
            {
                oDCGroupListBox.DeleteItem((uint)nItem);
                oDCGroupListBox.CurrentItemNo = (int)Min(nItem, oDCGroupListBox.ItemCount - 1);
                aGroups = _GetGroups();
                EnableControls();
            }
        }

        /// <summary>
        /// Adds a group for the selected field, then moves the field selection down one row unless
        /// it is on the last row, so repeated clicks add consecutive fields.
        /// </summary>
        public virtual void AddBtn()
        {
            int nFld = oDCFieldListBox.CurrentItemNo;

            if (nFld > -1)
            {
                AddField((rpRDDField)__Usual.ToObject(oDCFieldListBox.CurrentItemValue));

                if (nFld < (oDCFieldListBox.ItemCount - 1))
                {
                    oDCFieldListBox.CurrentItemNo = nFld + 1;
                }
            }
        }

        /// <summary>
        /// Updates the selected group object in place, then replaces its row at the same index so
        /// the shown text follows the new cName. aGroups needs no rebuild here because it already
        /// holds this same object.
        /// </summary>
        public virtual void EditBtn()
        {
            int nItem = oDCGroupListBox.CurrentItemNo;

            if (nItem > -1)
            {
                rpGroup oGroup = (rpGroup)__Usual.ToObject(oDCGroupListBox.CurrentItemValue);
                rpDefineGroupDlg dlg = new rpDefineGroupDlg(new __Usual[] { this });

                if (dlg.InitParams(oSection, aGroups, oGroup))
                {
                    oGroup.cName = dlg.Name;
                    oGroup.cExp = dlg.Expression;
                    oGroup.bBlk = dlg.ExpBlock;

                    oDCGroupListBox.DeleteItem((uint)nItem);
                    oDCGroupListBox.InsertItem(oGroup.cName, nItem, oGroup);
                    oDCGroupListBox.CurrentItemNo = nItem;
                }
            }
        }

        public virtual void EnableControls()
        {
            oCCAddBtn.Enabled     = oDCFieldListBox.CurrentItemNo > -1;
            oCCRemoveBtn.Enabled  = oDCGroupListBox.CurrentItemNo > -1;
            oCCEditBtn.Enabled    = oDCGroupListBox.CurrentItemNo > -1;
        }

        public virtual __Array Groups
        {
            get { return aGroups; }
        }

        /// <summary>
        /// Builds a new array from the list box's item values in row order; the local aGroups hides
        /// the field, and callers assign the result to the field themselves.
        /// </summary>
        public virtual __Array _GetGroups()
        {
            int nItem, nCount;
            __Array aGroups = __Array.__ArrayNew(0);

            nCount = oDCGroupListBox.ItemCount - 1;
            for (nItem = 0; nItem <= nCount; nItem++)
            {
                AAdd(aGroups, oDCGroupListBox.GetItemValue((uint)nItem));
            }

            return aGroups;
        }

        public virtual bool InitParams(rpSection oSection)
        {
            bool lSuccess;

            cHelpTopic = "Grouping";
            this.oSection = oSection;
            aFlds = oSection.Fields;
            nCBFormat = (int)CalvaVex_Classmate_Function.Functions.cmRegisterClipboardFormat("RPGROUPDLGFORMAT");
            this.EnableDragDrop(true);

            this.Caption = rpLangString(4662);
            oDCFieldText.Caption = rpLangString(4659);
            oDCGroupText.Caption = rpLangString(4669);
            oCCDefineBtn.ToolTipText = rpLangString(4663);
            oCCEditBtn.ToolTipText = rpLangString(4665);
            oCCOkBtn.Caption = rpLangString(4005);
            oCCCancelBtn.Caption = rpLangString(4002);

            // The first entry carries NIL, which LoadFieldList treats as no filter. Each table
            // entry carries the UpperTrim of its name, which is matched against upper-cased field
            // names.
            oDCTables.AddItem(rpLangString(4042), __Usual._NIL);

            __Array aTables = oSection.TableNames;
            string cTable;
            uint nTable, nTables;

            nTables = ALen(aTables);
            for (nTable = 1; nTable <= nTables; nTable++)
            {
                cTable = (string)aTables.__GetElement((int)nTable - 1);

                oDCTables.AddItem(cTable, CalvaVex_Classmate_Function.Functions.UpperTrim(cTable));
            }

            oDCTables.CurrentItemNo = 0;

            aGroups = oSection.aGroups;

            uint nGroup, nGroups;
            nGroups = ALen(aGroups);

            for (nGroup = 1; nGroup <= nGroups; nGroup++)
            {
                rpGroup oGroup = (rpGroup)__Usual.ToObject(aGroups.__GetElement((int)nGroup - 1));

                // Clones are listed, so edits change these copies and not the section's own
                // groups; cOldName keeps each copy's name as it was loaded.
                oGroup = (rpGroup)oGroup.Clone();
                oGroup.cOldName = oGroup.cName;
                oDCGroupListBox.AddItem(oGroup.cName, oGroup);
            }

            aGroups = _GetGroups();
            LoadFieldList();

            EnableControls();

            this.Show(1);
            // Result is read right after Show returns, and success means the dialog ended with
            // result 1.
            lSuccess = (this.Result == 1);

            return lSuccess;
        }

        /// <summary>
        /// Names the new group from the field's absolute name through CreateUniqueGroupName over
        /// the current groups. The field name also becomes the expression, which oSection.ExpBlk
        /// compiles. The group is then appended and selected.
        /// </summary>
        public virtual void AddField(rpRDDField oFld)
        {
            rpGroup oGroup = new rpGroup();

            oGroup.cName = WelnoRix.Functions.CreateUniqueGroupName(oFld.cAbsName, aGroups);
            oGroup.cExp = oFld.cAbsName;
            oGroup.bBlk = oSection.ExpBlk((__Array)null, 0u, (__Array)null, 0u, oGroup.cExp);

            oDCGroupListBox.AddItem(oGroup.cName, oGroup);
            oDCGroupListBox.CurrentItemNo = oDCGroupListBox.ItemCount - 1;

            aGroups = _GetGroups();
            EnableControls();
        }

        /// <summary>
        /// Passes null in place of an existing group. On success, a fresh rpGroup is built from the
        /// dialog's name, expression and block and appended.
        /// </summary>
        public virtual void DefineBtn()
        {
            rpDefineGroupDlg dlg = new rpDefineGroupDlg(new __Usual[] { this });
            if (dlg.InitParams(oSection, aGroups, (rpGroup)null))
            {
                rpGroup oGroup = new rpGroup();
                oGroup.cName = dlg.Name;
                oGroup.cExp = dlg.Expression;
                oGroup.bBlk = dlg.ExpBlock;

                oDCGroupListBox.AddItem(oGroup.cName, oGroup);
                aGroups = _GetGroups();
            }
        }

        /// <summary>
        /// Changing the table combo reloads the field list, and any selection change refreshes the
        /// button states.
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            #region DEFINES
            cControl oControl = (cControl)oEvent.Control;
            #endregion
            if (oControl == oDCTables)
            {
                // handling the selection of a different table
                LoadFieldList();
            }

            EnableControls();

            return base.OnListBoxSelect(oEvent);
        }

        /// <summary>
        /// With a table chosen, keeps only fields whose upper-cased absolute name starts with the
        /// table value plus a dot. For example, CUSTOMER gives the pattern "CUSTOMER." of length 9,
        /// so Customer.Name matches because Upper(Left(name, 9)) is "CUSTOMER.". With NIL, ok is
        /// false, x stays 0 and every field is kept.
        /// </summary>
        public virtual void LoadFieldList()
        {
            uint x = 0, nFld, nCount;
            bool ok;
            string cPattern = "";

            oDCFieldListBox.Clear();

            nCount = ALen(aFlds);
            ok = !IsNil(oDCTables.CurrentItemValue);

            // if we have to filter the fields to be loaded
            if (ok)
            {
                cPattern = (string)(oDCTables.CurrentItemValue + ".");
                x = (uint)cPattern.Length;
            }

            for (nFld = 1; nFld <= nCount; nFld++)
            {
                rpRDDField oFld = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)nFld - 1));

                // if we don't have to filter or if we have a pattern match
                if (!ok || Upper(Left(oFld.cAbsName, x)) == cPattern)
                {
                    oDCFieldListBox.AddItem(oFld.cAbsName, oFld);
                }
            }

            oDCFieldListBox.CurrentItemNo = 0;
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            // A left double-click is a shortcut. In the field list it calls AddField directly, so
            // unlike AddBtn the field selection does not advance. In the group list it removes the
            // selected group.
            if (oEvent.IsLeftButton && oEvent.IsDoubleClick)
            {
                #region DEFINES
                cControl oControl = oEvent.Control;
                #endregion
                if (oControl == oDCFieldListBox)
                {
                    if (oCCAddBtn.Enabled && oDCFieldListBox.CurrentItemNo > -1)
                    {
                        AddField((rpRDDField)__Usual.ToObject(oDCFieldListBox.CurrentItemValue));
                    }
                }
                else if (oControl == oDCGroupListBox)
                {
                    if (oCCRemoveBtn.Enabled)
                    {
                        RemoveBtn();
                    }
                }
            }

            return base.OnControlClick(oEvent);
        }

        public override int OnIDropTarget_DragLeave()
        {
            if (lGoodDrag)
            {
                // Index -1 clears the insertion arrow when an accepted drag leaves the dialog.
                oDCGroupListBox.DrawInsertArrow(-1);
            }

            return 0;
        }

        public override int OnIDropTarget_DragOver(cDropTargetEvent oEvent)
        {
            if (lGoodDrag)
            {
                // The drag image is hidden while the insertion arrow is drawn and shown again
                // afterwards.
                oIDropTarget.DragImage.DragShow(false);

                if (oEvent.WindowUnderMouse == oDCGroupListBox)
                {
                    // convert position to relative to the listbox
                    cPoint pt = oDCGroupListBox.Screen2Client(this.Client2Screen(oEvent.Position));
                    int nItemHeight = oDCGroupListBox.GetItemHeight();

                    // Adding half a row height makes the hit test pick the row boundary nearest
                    // the cursor. For example, a point in the lower half of row 3 maps to row 4,
                    // so the arrow is drawn before row 4.
                    pt.Y += nItemHeight / 2;

                    // determine position of hovering mouse
                    int nItem = oDCGroupListBox.GetItemFromPoint(pt);

                    // draw insertion arrow
                    oDCGroupListBox.DrawInsertArrow(nItem);

                    oEvent.Effect = DROPEFFECT_COPY | DROPEFFECT_MOVE;
                }
                else
                {
                    // Outside the group list, no arrow is drawn, the position is passed to
                    // DragScrollListBox and no drop is allowed.
                    oDCGroupListBox.DrawInsertArrow(-1);

                    DragScrollListBox(oDCGroupListBox, oEvent.Position);

                    oEvent.Effect = DROPEFFECT_NONE;
                }

                oIDropTarget.DragImage.DragShow(true);
            }
            else
            {
                oEvent.Effect = DROPEFFECT_NONE;
            }

            return 0;
        }
    }
}
