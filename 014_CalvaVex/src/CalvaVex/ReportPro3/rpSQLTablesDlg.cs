/*
 * Shows the tables of an rpSQLConnection in a list box and lets the user choose one. InitParams
 * stores the connection, sets the captions, fills the list through GetTables, selects item 0,
 * shows the dialog and returns true when Result is 1. A double-click on the list acts as the OK
 * button. Table gives the displayed, possibly qualified name and TableName the bare name stored as
 * the item value; once the window handle is zero both return values kept from when the dialog
 * closed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
    public partial class rpSQLTablesDlg : rpDialog 
    {

        protected CalvaVex.Classmate.cTextControl oDCConnectionText;
        protected CalvaVex.Classmate.cTextControl oDCConnectionNameText;
        protected CalvaVex.Classmate.cTextControl oDCTableText;
        protected CalvaVex.Classmate.cListBox oDCTablesListBox;
        protected CalvaVex.Classmate.cPushButton oCCOkBtn;
        protected CalvaVex.Classmate.cPushButton oCCCancelBtn;

        protected rpSQLConnection oConnection; // Connection which has all the tables

        /// <summary>
        /// Fill the list box with tables where Table is the possibly qualified name and TableName is the unqualified name
        /// </summary>
        public virtual void GetTables()
        {
            // Get list of tables
            cPointer oOldPointer = this.Pointer;
            // The previous pointer is kept and restored after the listing is closed.
            this.Pointer = new cPointer((__Usual)(IntPtr)32514);
            rpSQLListTables oTables;
            oTables = new rpSQLListTables(oConnection);
            oTables.Execute(__Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL);
            while (!oTables.Eof)
            {
                // Rows with an empty column 3 are skipped; a nonempty column 2 prefixes the
                // display text. E.g. column 2 "dbo" and column 3 "Orders" show "dbo.Orders" with
                // value "Orders", while an empty column 2 shows "Orders" for both.
                if (!Empty(oTables.FieldGet(3)))
                {
                    if (Empty(oTables.FieldGet(2)))
                    {
                        oDCTablesListBox.AddItem((string)oTables.FieldGet(3), oTables.FieldGet(3));
                    }
                    else
                    {
                        oDCTablesListBox.AddItem((string)(oTables.FieldGet(2) + "." + oTables.FieldGet(3)), oTables.FieldGet(3));
                    }
                }
                oTables.Skip(1);
            }
            oTables.Close();
            this.Pointer = oOldPointer;
        }

        public virtual bool InitParams(rpSQLConnection oConnection)
        {
            this.oConnection             = oConnection;
            this.Caption                 = rpLangString(4067); // Choose table from SQL Database
            oDCConnectionText.Caption    = rpLangString(4065); // Data Source
            oDCConnectionNameText.Caption = oConnection.DataSource;
            oDCTableText.Caption         = rpLangString(4279); // Table
            oCCOkBtn.Caption             = rpLangString(4005); // &OK
            oCCCancelBtn.Caption         = rpLangString(4002); // Cancel
            GetTables();
            // Table and TableName return "" while CurrentItemNo is negative, so selecting item 0
            // lets OK return a table whenever the list has any.
            oDCTablesListBox.CurrentItemNo = 0;
            this.Show(1);
            return this.Result == 1;
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            // Only a double-click on the tables list calls OkBtn; every click still reaches the
            // base handler.
            if (oEvent.IsDoubleClick && oEvent.Control == oDCTablesListBox)
            {
                OkBtn();
            }
            return base.OnControlClick(oEvent);
        }

        public virtual string Table
        {
            get
            {
                if (hWnd == IntPtr.Zero)
                {
                    return cChosenTable;     // kept as the dialog closed (its list goes with its window)
                }
                // A negative CurrentItemNo means no selection and gives an empty string.
                if (oDCTablesListBox.CurrentItemNo < 0)
                {
                    return "";
                }
                else
                {
                    return oDCTablesListBox.CurrentItem;
                }
            }
        }

        public virtual string TableName
        {
            get
            {
                if (hWnd == IntPtr.Zero)
                {
                    return cChosenName;     // kept as the dialog closed (its list goes with its window)
                }
                if (oDCTablesListBox.CurrentItemNo < 0)
                {
                    return "";
                }
                else
                {
                    // The item value is the unqualified column-3 name stored by GetTables.
                    return (string)oDCTablesListBox.CurrentItemValue;
                }
            }
        }

    }

}
