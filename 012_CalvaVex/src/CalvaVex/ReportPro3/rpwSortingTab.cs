/*
 * Runs the report wizard's sorting page. The user picks a table, then moves its fields from the
 * field list into an ordered sort list by button, double-click or drag and drop. Each sort entry
 * is set ascending or descending through the direction combo. Every order-list item carries an
 * rpSortOrder whose label is rebuilt when its direction changes, and the combo is kept in step
 * with the selected entry. OnDataSourceChanged reloads tables and fields and drops sort entries
 * whose field has vanished. BuildReport copies the list, in displayed order, into the section's
 * data source with the unique flag.
 */
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpwSortingTab : rpwBaseTab
    {
        protected cTextControl oDCFieldText;
        /// <summary>
        /// Items carry an rpRDDField as their value; AddBtn and the double-click handler cast
        /// CurrentItemValue to that type.
        /// </summary>
        protected cDragDropListBox oDCFieldList;
        protected cSpeedButton oCCAddBtn;
        protected cSpeedButton oCCRemoveBtn;
        protected cTextControl oDCOrderText;
        /// <summary>
        /// Items carry an rpSortOrder as their value; every method that reads this list casts to
        /// that type, so anything added here must carry one.
        /// </summary>
        protected cDragDropListBox oDCOrderList;
        protected cComboBox oDCTableList;
        /// <summary>
        /// Index 0 means ascending and index 1 descending; AddField, RemoveBtn and the select
        /// handler all use this mapping.
        /// </summary>
        protected cComboBox oDCDirectionList;
        protected cCheckBox oDCUnique;

        /// <summary>(oWizard): the wizard's page of the sort order: the fields of a table on the left, the
        /// sort fields (each ascending or descending) on the right.</summary>
        public rpwSortingTab(params Vulcan.__Usual[] args) : base(args)
        {
            oDCTableList = new cComboBox(_Ctl(100, 10, 10, 200, 150));
            oDCFieldText = new cTextControl(_Ctl(101, 10, 40, 200, 20));
            oDCFieldList = new cDragDropListBox(_Ctl(102, 10, 60, 200, 220));
            oCCAddBtn = new cSpeedButton(_Ctl(103, 220, 100, 30, 24));
            oCCRemoveBtn = new cSpeedButton(_Ctl(104, 220, 140, 30, 24));
            oDCOrderText = new cTextControl(_Ctl(105, 260, 40, 250, 20));
            oDCOrderList = new cDragDropListBox(_Ctl(106, 260, 60, 250, 220));
            oDCDirectionList = new cComboBox(_Ctl(107, 260, 10, 250, 100));
            oDCUnique = new cCheckBox(_Ctl(108, 10, 290, 300, 20));
            // PostInit runs after every control exists because it sets captions on them and fills
            // the direction combo.
            PostInit(oParent, Vulcan.__Usual._NIL);
        }

        /// <summary>
        /// Deletes the selected sort entry and selects its neighbour. With three entries, removing
        /// index 2 gives Min(2, 1) and selects index 1, while removing index 0 keeps index 0
        /// selected. The direction combo then shows the new selection's direction. Without a
        /// selection nothing happens.
        /// </summary>
        public virtual void RemoveBtn()
        {
            int nCurr;
            rpSortOrder oOrder;

            nCurr = oDCOrderList.CurrentItemNo;
            if (nCurr < 0)
            {
                return;
            }

            oDCOrderList.DeleteItem((uint)nCurr);
            if (oDCOrderList.ItemCount > 0)
            {
                oDCOrderList.CurrentItemNo = (int)VulcanRTFuncs.Functions.Min((Vulcan.__Usual)nCurr, (Vulcan.__Usual)(oDCOrderList.ItemCount - 1));
                oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(oDCOrderList.CurrentItemValue);
                oDCDirectionList.CurrentItemNo = oOrder.lDescending ? 1 : 0;
            }
            EnableControls();
        }

        /// <summary>
        /// Adds the selected field as a sort entry and moves the field selection one down, so
        /// repeated clicks walk the list; on the last item the selection stays put. It does no
        /// duplicate check of its own: EnableControls disables the add button when the selected
        /// field is already in the order list.
        /// </summary>
        public virtual void AddBtn()
        {
            int nCurr;
            rpRDDField oField;

            nCurr = oDCFieldList.CurrentItemNo;
            if (nCurr < 0)
            {
                return;
            }

            oField = (rpRDDField)Vulcan.__Usual.ToObject(oDCFieldList.CurrentItemValue);

            AddField(oField);

            if (nCurr < oDCFieldList.ItemCount - 1)
            {
                oDCFieldList.CurrentItemNo = nCurr + 1;
            }
            EnableControls();
        }

        public override cWindow PostInit(cWindow oParent, Vulcan.__Usual uExtra)
        {
            // set help topic
            cHelpTopic = "Report Wizard - Sorting Tab";

            // set language dependent labels
            oDCFieldText.Caption = PririZa.Functions.rpLangString(4659u);
            oDCOrderText.Caption = PririZa.Functions.rpLangString(4711u);
            oCCAddBtn.ToolTipText = PririZa.Functions.rpLangString(5021u);
            oCCRemoveBtn.ToolTipText = PririZa.Functions.rpLangString(5023u);
            oDCUnique.Caption = PririZa.Functions.rpLangString(4712u);

            // Item order matters: AddField treats index 1 as descending, so the second item added
            // here is the descending label.
            oDCDirectionList.AddItem(PririZa.Functions.rpLangString(4708u), Vulcan.__Usual._NIL);
            oDCDirectionList.AddItem(PririZa.Functions.rpLangString(4710u), Vulcan.__Usual._NIL);
            oDCDirectionList.CurrentItemNo = 0;

            // The registered format number is stored in nCBFormat before drag and drop is switched
            // on for the page.
            nCBFormat = (int)CalvaVex_Classmate_Function.Functions.cmRegisterClipboardFormat("RPWSORTINGTABFORMAT");
            EnableDragDrop(true);

            return this;
        }

        public override void EnableControls()
        {
            // Add is enabled only for a selected field that IsAlreadyAdded does not find in the
            // order list.
            oCCAddBtn.Enabled = oDCFieldList.CurrentItemNo < 0 ? false : (IsAlreadyAdded(oDCFieldList.CurrentItem) ? false : true);

            // Remove and direction both act on the current order-list item, so both need a
            // selected sort entry.
            if (oDCOrderList.CurrentItemNo < 0)
            {
                oCCRemoveBtn.Enabled = false;
                oDCDirectionList.Enabled = false;
            }
            else
            {
                oCCRemoveBtn.Enabled = true;
                oDCDirectionList.Enabled = true;
            }
        }

        /// <summary>
        /// Creates an rpSortOrder from the field's cAbsName, descending when the direction combo is
        /// on index 1. It appends the entry labelled with a direction string, a space and the name.
        /// The new entry becomes the selection, and the combo is set back to its direction.
        /// </summary>
        public virtual void AddField(rpRDDField oFld)
        {
            rpSortOrder oOrder;
            string cLabel = "";

            oOrder = new rpSortOrder(new Vulcan.__Usual[] {
                (Vulcan.__Usual)oFld.cAbsName, (Vulcan.__Usual)(oDCDirectionList.CurrentItemNo == 1) });

            // set the label based on the sort order
            if (oOrder.lDescending)
            {
                cLabel = PririZa.Functions.rpLangString(4568u);
            }
            else
            {
                cLabel = PririZa.Functions.rpLangString(4500u);
            }
            cLabel += " " + oOrder.cName;

            oDCOrderList.AddItem(cLabel, (Vulcan.__Usual)oOrder);
            oDCOrderList.CurrentItemNo = oDCOrderList.ItemCount - 1;
            oDCDirectionList.CurrentItemNo = oOrder.lDescending ? 1 : 0;
        }

        public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars)
        {
            Vulcan.__Array aOrder;

            aOrder = Vulcan.__Array.__ArrayNew(0);
            // Item values are copied in displayed order, so the top entry becomes the first
            // element of aSortOrder.
            for (int x = 0; x <= oDCOrderList.ItemCount - 1; x++)
            {
                VulcanRTFuncs.Functions.AAdd(aOrder, oDCOrderList.GetItemValue((uint)x));
            }
            oSection.oDataSource.aSortOrder = aOrder;
            oSection.oDataSource.lUniqueSort = oDCUnique.Checked;
        }

        public virtual bool IsAlreadyAdded(string cFldName)
        {
            // strip off any blanks and convert to uppercase
            rpSortOrder oSort;

            // Both sides are trimmed and upper-cased before comparing, so ' Name ' and 'NAME'
            // count as the same; an empty order list returns false.
            cFldName = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(cFldName));

            // look for sort order with rpSortOrder.cName = cFldName
            for (int x = 0; x <= oDCOrderList.ItemCount - 1; x++)
            {
                oSort = (rpSortOrder)Vulcan.__Usual.ToObject(oDCOrderList.GetItemValue((uint)x));
                if (VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(oSort.cName)) == cFldName)
                {
                    return true;
                }
            }

            return false;
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            // Only a left double-click acts here; every click still goes on to the base handler
            // below.
            if (oEvent.IsLeftButton && oEvent.IsDoubleClick)
            {
                if (oEvent.Control == oDCFieldList)
                {
                    // Unlike AddBtn, this path checks for a duplicate itself before adding.
                    if (oDCFieldList.CurrentItemNo >= 0 && !IsAlreadyAdded(oDCFieldList.CurrentItem))
                    {
                        AddField((rpRDDField)Vulcan.__Usual.ToObject(oDCFieldList.CurrentItemValue));
                    }
                    EnableControls();
                }
                else
                {
                    if (oEvent.Control == oDCOrderList)
                    {
                        // Double-clicking a sort entry removes it the same way the remove button
                        // does.
                        RemoveBtn();
                    }
                }
            }

            return base.OnControlClick(oEvent);
        }

        public override void OnDataSourceChanged(rpDataSource oDataSource)
        {
            rpSection oSect;
            Vulcan.__Array aTableNames, aFldNames;

            // expect to be called when one of the other panes fires change
            // event

            // the oDataSource passed is the dataSource of the change event

            // when a data/index change, alter the drop down fields in the
            // available fields - might have to alter the sorting fields...

            oSect = Section;
            aTableNames = oSect.TableNames;
            aFldNames = oSect.Fields;

            string cAlias = "";
            // The current alias is kept only if it is still among the section's table names;
            // selection 0 or a vanished alias leaves it empty.
            if (oDCTableList.CurrentItemNo > 0)
            {
                cAlias = oDCTableList.CurrentItem;
                uint x;
                // The search runs from the end. x reaches 0 only when no name matched, including
                // an empty table array, and the x >= 1u test stops the loop before the unsigned
                // value would wrap.
                for (x = VulcanRTFuncs.Functions.ALen(aTableNames); x >= 1u; x--)
                {
                    if ((Vulcan.__Usual)cAlias == aTableNames.__GetElement((int)x - 1))
                    {
                        break;
                    }
                }
                if (x == 0u)
                {
                    cAlias = "";
                }
            }

            // Both lists are reloaded with the surviving alias.
            WelnoRix.Functions.LoadFieldsInListBox(aFldNames, oDCFieldList, cAlias);
            WelnoRix.Functions.LoadTablesInComboBox(aTableNames, oDCTableList, cAlias);

            // Counting down lets entries be deleted without shifting indexes still to be visited.
            // Each sort entry whose cName equals no field's cAbsName is removed; as above, j ends
            // at 0 only when nothing matched.
            for (uint h = (uint)oDCOrderList.ItemCount; h >= 1u; h--)
            {
                rpSortOrder oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(oDCOrderList.GetItemValue(h - 1u));
                uint j;
                for (j = VulcanRTFuncs.Functions.ALen(aFldNames); j >= 1u; j--)
                {
                    rpRDDField oField = (rpRDDField)Vulcan.__Usual.ToObject(aFldNames.__GetElement((int)j - 1));
                    if (oField.cAbsName == oOrder.cName)
                    {
                        break;
                    }
                }
                if (j == 0u)
                {
                    oDCOrderList.DeleteItem(h - 1u);
                }
            }
            EnableControls();
        }

        public override int OnIDropTarget_DragLeave()
        {
            // Only when lGoodDrag is set is DrawInsertArrow called on the order list with -1; the
            // return value is 0 in every case.
            if (lGoodDrag)
            {
                oDCOrderList.DrawInsertArrow(-1);
            }
            return 0;
        }

        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            cControl cl;
            rpSortOrder oOrder;
            int x;
            string cLabel = "";

            cl = oEvent.Control as cControl;
            if (cl == oDCFieldList)
            {
                EnableControls();
            }
            else if (cl == oDCOrderList)
            {
                EnableControls();
                if (oDCOrderList.CurrentItemNo >= 0)
                {
                    oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(oDCOrderList.CurrentItemValue);
                    oDCDirectionList.CurrentItemNo = oOrder.lDescending ? 1 : 0;
                }
            }
            else if (cl == oDCDirectionList)
            {
                EnableControls();
                x = oDCOrderList.CurrentItemNo;
                if (x >= 0)
                {
                    oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(oDCOrderList.CurrentItemValue);
                    // The selected rpSortOrder is changed in place, so BuildReport later reads the
                    // new direction from the same object.
                    oOrder.lDescending = oDCDirectionList.CurrentItemNo == 1;
                    // set the label based on the sort order
                    if (oOrder.lDescending)
                    {
                        cLabel = PririZa.Functions.rpLangString(4568u);
                    }
                    else
                    {
                        cLabel = PririZa.Functions.rpLangString(4500u);
                    }
                    cLabel += " " + oOrder.cName;

                    // delete and insert the new sort order entry into the list box
                    oDCOrderList.DeleteItem((uint)x);
                    oDCOrderList.InsertItem(cLabel, x, (Vulcan.__Usual)oOrder);
                    // Reselecting x keeps the rebuilt entry current, so further direction changes
                    // still target it.
                    oDCOrderList.CurrentItemNo = x;
                }
            }
            else if (cl == oDCTableList)
            {
                rpSection oDS = Section;
                // Choosing a table reloads only the field list, using the chosen item's value as
                // alias; existing sort entries are left as they are.
                WelnoRix.Functions.LoadFieldsInListBox(oDS.Fields, oDCFieldList, (string)oDCTableList.CurrentItemValue);
            }
            return base.OnListBoxSelect(oEvent);
        }

        public override void OnTabSelected()
        {
            // Brings the button states up to date whenever the page is shown.
            EnableControls();
        }
    }
}
