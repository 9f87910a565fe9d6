/*
 * Drives a dialog that edits a data source's list of sort fields. The left list shows fields,
 * which can be filtered to one table through the table combo. The right list holds rpSortOrder
 * items whose label is the direction text plus the field name. The direction combo both shows and
 * edits the direction of the selected order; index 1 means descending throughout. Buttons and
 * double-clicks add or remove entries, with EnableControls keeping the buttons consistent with the
 * selections. On close, the right list's items are appended in display order to aOrders, which the
 * Order property returns. Unique comes straight from the checkbox.
 */
using System.Linq;
using Vulcan;
using ERROR = Vulcan.__WinError; //VO SDK - don't remove
using MONTH = Vulcan.__WinBeginMonth; //VO SDK - don't remove
using WEEKDAY = Vulcan.__WinBeginWeekDay; //VO SDK - don't remove
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using VulcanRTFuncs;
using CalvaVex;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    public partial class rpSortOrderDlg : rpDialog
    {
        protected cTextControl oDCFieldText;
        protected cDragDropListBox oDCFieldListBox;
        protected cSpeedButton oCCAddBtn;
        protected cSpeedButton oCCRemoveBtn;
        protected cTextControl oDCOrderText;
        protected cDragDropListBox oDCOrderListBox;
        protected cComboBox oDCTableList;
        protected cComboBox oDCDirectionList;
        protected cCheckBox oDCUnique;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        /// <summary>
        /// The data source's fields, kept so that LoadFieldList can refilter them whenever the
        /// table selection changes.
        /// </summary>
        protected __Array aFlds;
        /// <summary>
        /// Filled only by OnClose.
        /// </summary>
        protected __Array aOrders;

        /// <summary>
        /// After deleting the selected order, it keeps the selection at the same position, or moves
        /// it to the new last item. For example, with three items and the third removed, Min(2, 1)
        /// selects index 1. The direction combo is then synced to the newly selected order.
        /// </summary>
        public virtual void RemoveBtn()
        {
            int nOldItem = oDCOrderListBox.CurrentItemNo;

            if (nOldItem >= 0)
            {
                oDCOrderListBox.DeleteItem((uint)nOldItem);

                if (oDCOrderListBox.ItemCount > 0)
                {
                    // reset the current item to the appropriate value

                    oDCOrderListBox.CurrentItemNo = (int)Min(nOldItem, oDCOrderListBox.ItemCount - 1);

                    rpSortOrder oSortOrder = (rpSortOrder)(oDCOrderListBox.CurrentItemValue);
                    oDCDirectionList.CurrentItemNo = (oSortOrder.lDescending ? 1 : 0);

                }

                // Enable the Add and Remove Buttons

                EnableControls();

            }

        }

        /// <summary>
        /// After adding, it moves the field selection down one row, unless it is on the last row,
        /// so repeated clicks add consecutive fields.
        /// </summary>
        public virtual void AddBtn()
        {
            //  Adds the currently selected field to the list of fields.

            int nCurItem = oDCFieldListBox.CurrentItemNo;

            if (nCurItem >= 0)
            {

                AddField((rpRDDField)(oDCFieldListBox.CurrentItemValue));
                
                if (nCurItem < (oDCFieldListBox.ItemCount - 1))
                {
                    oDCFieldListBox.CurrentItemNo =  nCurItem + 1;
                }
                EnableControls();
            }

        }

        public virtual void EnableControls()
        {
            // Disable columns already in use in the query

            oCCAddBtn.Enabled = (oDCFieldListBox.CurrentItemNo >= 0 && IsAlreadyAdded(oDCFieldListBox.CurrentItem) == false);

            // Check for the columns included in the query...

            if (oDCOrderListBox.CurrentItemNo < 0)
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
        /// The new order takes its direction from the direction combo's current setting, is
        /// appended with a label such as direction text plus field name, and becomes the selected
        /// item.
        /// </summary>
        public virtual void AddField(rpRDDField oFld)
        {
            
                rpSortOrder oSort = new rpSortOrder(oFld.cAbsName, oDCDirectionList.CurrentItemNo == 1);


            string cItem = "";

                if (oSort.lDescending)
                {
                    cItem = rpLangString (4568);
                }
                else
                {
                    cItem = rpLangString(4500);
                }
                cItem = cItem + " " + oSort.cName;

                // Add the sort order to the listbox

                oDCOrderListBox.AddItem(cItem, (oSort));

                oDCOrderListBox.CurrentItemNo = (oDCOrderListBox.ItemCount - 1);

                oDCDirectionList.CurrentItemNo = (oSort.lDescending == true ? 1 : 0);
        }

        /// <summary>
        /// Copies each order list value, index 0 first, into aOrders before the base close runs, so
        /// Order reflects the list's final sequence.
        /// </summary>
        public override int OnClose(cEvent oEvent)
        {
            int nEnd = (oDCOrderListBox.ItemCount - 1);

            for (int nI = 0; nI <= nEnd; nI++)
            {
                AAdd(aOrders, oDCOrderListBox.GetItemValue((uint)nI));
            }


            return base.OnClose(oEvent);
        }


        /// <summary>
        /// Fills the controls from oDataSource and shows the dialog. It returns true only when
        /// Result is 1 once Show returns.
        /// </summary>
        public virtual bool InitParams(rpDataSource oDataSource)
        {

            string cMsg = "";
            
            // Adjust the dialog with its corresponding values.

            cHelpTopic = "Sort Order";

            Caption = rpLangString(4709);

            oDCFieldText.Caption = rpLangString(4659);

            oDCOrderText.Caption = rpLangString(4711);

            oDCUnique.Caption = rpLangString(4712);

            oCCOkBtn.Caption = rpLangString(4005);
            oCCCancelBtn.Caption = rpLangString(4002);

            // Load the table combobox

            oDCTableList.AddItem(rpLangString(4042), __Usual._NIL);

            var aTables = oDataSource.TableNames;
            uint nLen = ALen(aTables);

            for (int nI = 1; nI <= nLen; nI++)
            {
                oDCTableList.AddItem((string)aTables.__GetElement(nI-1), UpperTrim((string)aTables.__GetElement(nI-1)));
            }


            oDCTableList.CurrentItemNo = 0;                  // Select 'All Tables'

            aFlds = oDataSource.Fields;                  // Get all the fields

            LoadFieldList();

            // Get the sort order list

            aTables = oDataSource.aSortOrder;

            nLen = ALen(aTables);

            for (int nI = 1; nI <= nLen; nI++)
            {
                rpSortOrder oSortOrder = (rpSortOrder)(aTables.__GetElement(nI-1));

                if (oSortOrder.lDescending)
                {
                    cMsg = rpLangString (4568);
                }
                else
                {
                    cMsg = rpLangString(4500);
                }
                cMsg = cMsg + " " + oSortOrder.cName;

                // Each existing sort order is listed under the same label format that AddField
                // uses.
                oDCOrderListBox.AddItem(cMsg, (oSortOrder.Clone()));



            }

            // This is set before the item count is checked below, so an empty list simply has no
            // item to sync the direction from.
            oDCOrderListBox.CurrentItemNo = 0;              // Select first one

             
            // Load direction combobox

            oDCDirectionList.AddItem(rpLangString(4708), __Usual._NIL);
            oDCDirectionList.AddItem(rpLangString(4710), __Usual._NIL);
 
            if ((oDCOrderListBox.ItemCount > 0))
            {
                rpSortOrder oSortOrder = (rpSortOrder)(oDCOrderListBox.CurrentItemValue);
                oDCDirectionList.CurrentItemNo = (oSortOrder.lDescending == true ? 1 : 0);
            }
            else
            {
                oDCDirectionList.CurrentItemNo = 0;               // Select 'Ascending'
            }

            // init unique toggle

            oDCUnique.Checked = oDataSource.lUniqueSort;



            EnableControls();

            // Get our clipboard format id

            nCBFormat = (int)cmRegisterClipboardFormat("RPSORTORDERDLGFORMAT");
            EnableDragDrop(true);

            Show();

            return (Result == 1);
        }


        /// <summary>
        /// Compares trimmed, upper-cased names, so " customer.name " matches "CUSTOMER.NAME". It
        /// scans the whole order list on each call.
        /// </summary>
        public virtual bool IsAlreadyAdded(string cFldName)
        {
            cFldName = Upper(AllTrim(cFldName));
            int nEnd = (oDCOrderListBox.ItemCount - 1);
            for (int nI = 0; nI <= nEnd; nI++)
            {
                rpSortOrder oSort = (rpSortOrder) oDCOrderListBox.GetItemValue((uint)nI);
                if (Upper(AllTrim(oSort.cName))==cFldName)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Rebuilds the field list from aFlds. When a table is chosen, only fields whose name
        /// starts with that table name plus a dot are kept. For example, the table "Orders" gives
        /// "ORDERS." (length 7), and "orders.Date" passes because Left(…, 7) upper-trims to
        /// "ORDERS.".
        /// </summary>
        public virtual void LoadFieldList()
        {
            uint nLen;
            uint nI;
            bool lAllTables;
            string cTable="";
            uint nLenTable=0;

            // Clear all items in the listbox

            oDCFieldListBox.Clear();

            nLen = ALen(aFlds);
            lAllTables = IsNil(oDCTableList.CurrentItemValue);

            if (!lAllTables)
            {
                cTable = UpperTrim(oDCTableList.CurrentItem) + ".";
                nLenTable = (uint)cTable.Length;
            }

            for (nI = 1; nI <= nLen; nI++)
            {
                rpRDDField CurFld = (rpRDDField)(aFlds.__GetElement((int)nI - 1));
                if (lAllTables || UpperTrim(Left(CurFld.cAbsName, nLenTable)) == cTable)
                {
                    oDCFieldListBox.AddItem(CurFld.cAbsName, CurFld);
                }
            }

            // The first field is always selected, so Add has a current item right after a reload.
            oDCFieldListBox.CurrentItemNo = 0;

        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {

            
            // function is used for double-clicking from either listbox

            if (oEvent.IsLeftButton==true && oEvent.IsDoubleClick) {     


                // A left double-click on an unused field adds it, and one on an order removes it.
                // The used-field check here matches the check that disables the Add button.
                if (oEvent.Control == oDCFieldListBox && IsAlreadyAdded(oDCFieldListBox.CurrentItem) == false) {
                    AddBtn();
    
                } else if (oEvent.Control == oDCOrderListBox)  {

                    RemoveBtn();
    
                } 
            }

            return base.OnControlClick(oEvent);

        }

        public override int OnIDropTarget_DragLeave()
        {
            // When the drag had been accepted, the insert arrow is reset with -1 as the cursor
            // leaves.
            if (lGoodDrag)
            {
                oDCOrderListBox.DrawInsertArrow(-1);
            }

            return 0;
        }

        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            int showARetVal;
            cControl oControl = (cControl)(oEvent.Control);

            string cMsg = "";

            if (oControl == oDCFieldListBox)
            {
                EnableControls();

            }

                else if (oControl == oDCOrderListBox)
            {
                EnableControls();

                 // Update the sort listbox direction on a click in the listbox
 
                 if (oDCOrderListBox.CurrentItemNo >= 0)
                {
                    rpSortOrder oSortOrder = (rpSortOrder)(oDCOrderListBox.CurrentItemValue);

                    oDCDirectionList.CurrentItemNo = (oSortOrder.lDescending == true ? 1 : 0);

                }


            }

            else if (oControl == oDCDirectionList)
            {


                // Get the current item

                int nCurItem = oDCOrderListBox.CurrentItemNo;

                if (nCurItem >= 0)
                {
                    // The direction is changed on the stored rpSortOrder object itself. Because
                    // the label includes the direction, the item is deleted and re-inserted at the
                    // same index with new text, then reselected.
                    rpSortOrder oSortOrder = (rpSortOrder)(oDCOrderListBox.CurrentItemValue);

                    oSortOrder.lDescending = (oDCDirectionList.CurrentItemNo == 1);

                    if (oSortOrder.lDescending)
                    {
                        cMsg = rpLangString (4568);
                    }
                    else
                    {
                        cMsg = rpLangString(4500);
                    }
                    cMsg = cMsg + " " + oSortOrder.cName;

                    oDCOrderListBox.DeleteItem((uint)nCurItem);

                    oDCOrderListBox.InsertItem(cMsg, nCurItem, oSortOrder);

                    oDCOrderListBox.CurrentItemNo = nCurItem;

                }

            }

            else if (oControl == oDCTableList)
            {
                // Changing the table filter rebuilds the field list, which also resets the field
                // selection to the first item.
                LoadFieldList();
            }
            showARetVal = base.OnListBoxSelect(oEvent);
            return showARetVal;

        }

        public virtual __Array Order
        {
            get
            {
                // Empty until OnClose has run.
                return aOrders;
            }
        }

        public virtual bool Unique
        {
            get { return oDCUnique.Checked; }
        }
    }
}
