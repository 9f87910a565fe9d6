/*
 * A dockable field picker: the user chooses a data source in a combo box and drags entries from
 * the field list below it, and a button opens a value browser for the selected field. Refresh
 * reads the parent designer's current section, fills the combo through IniDataSetList and then
 * fills the field list through IniFieldList. The combo holds table objects followed by three
 * entries whose values are the integers 1, 2 and 3, and IniFieldList branches on that stored
 * value. InitParams must run before the first resize, because OnGetMinMaxInfo computes the minimum
 * size from the size that InitParams records.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The owner (oParent) is cast to rpDesigner in CloseBtn, OnListBoxSelect and Refresh, so this
    /// dialog must be created with an rpDesigner as its parent.
    /// </summary>
    public class rpFieldWizardDlg : rpDialog
    {
        /// <summary>
        /// Creates the controls with ids 100-104 at starting positions; PositionControls later
        /// moves the combo, list and buttons whenever the dialog is shown or resized.
        /// </summary>
        public rpFieldWizardDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpFieldWizardDlg", false))
        {
            oDCTableText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCTableList = new cComboBox(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 150));
            oDCFieldList = new cDragDropListBox(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 120));
            oCCBrowseBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 103, 10, 188, 300, 24));
            oCCCloseBtn = new cPushButton(rpDlgLayout.Ctl(this, 104, 10, 216, 80, 24));
        }

        /// <summary>
        /// Standard Win32 cursor resource ids for the arrow and the wait cursor, wrapped in IntPtr
        /// for cPointer in BrowseBtn.
        /// </summary>
        private const int IDC_ARROW = 32512;
        private const int IDC_WAIT = 32514;
        /// <summary>
        /// The extended window style that gives a tool window its small caption; InitParams ORs it
        /// in.
        /// </summary>
        private const uint WS_EX_TOOLWINDOW = 0x00000080;
        /// <summary>
        /// System-menu command id for close, compared in OnSysCommand.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;

        // Control declarations
        protected cTextControl oDCTableText;
        protected cComboBox oDCTableList;
        protected cDragDropListBox oDCFieldList;
        protected cSpeedButton oCCBrowseBtn;
        protected cPushButton oCCCloseBtn;
        /// <summary>
        /// Size recorded in InitParams; OnGetMinMaxInfo subtracts 50 and 100 from it to get the
        /// minimum tracking size.
        /// </summary>
        protected cDimension oOriginalSize;

        /// <summary>
        /// Acts only when the selected list item holds an object, which means a real rpRDDField;
        /// header, function and variable rows store booleans and are ignored. The wait cursor
        /// covers fetching the browser and opening rpFldBrowseDlg, and the arrow is restored
        /// afterwards.
        /// </summary>
        public virtual void BrowseBtn()
        {
            __Usual selectedObj;
            selectedObj = oDCFieldList.CurrentItemValue;
            if (IsObject(selectedObj))
            {
                rpRDDField currentField = (rpRDDField)__Usual.ToObject(selectedObj);
                Pointer = new cPointer(new __Usual[] { new IntPtr(IDC_WAIT) });
                rpRDDFieldBrowser browser = currentField.Browser;
                if (browser == null)
                {
                    // If the field has no browser, an information message is shown instead of the
                    // browse dialog.
                    InfoMsg(this, rpLangString(4204), rpLangString(4205));
                }
                else
                {
                    new rpFldBrowseDlg(new __Usual[] { this }).InitParams(currentField.cAbsName, browser);
                }
                Pointer = new cPointer(new __Usual[] { new IntPtr(IDC_ARROW) });
            }
        }

        /// <summary>
        /// Closing is delegated to the designer through FieldWizardShow(false); OnSysCommand also
        /// routes the caption's close box here.
        /// </summary>
        public override void CloseBtn()
        {
            rpDesigner designer = (rpDesigner)oParent;
            designer.FieldWizardShow(false);
        }

        /// <summary>
        /// When the combo selection changes, the field list is rebuilt from the designer's current
        /// section, or emptied if there is none. When the field-list selection changes, the browse
        /// button is enabled only for object items.
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            #region DEFINES
            cControl oControl = (cControl)oEvent.Control;
            #endregion
            if (oControl == oDCTableList)
            {
                rpDesigner designer = (rpDesigner)oParent;
                rpSection section = designer.Section;

                if (section == null)
                {
                    oDCFieldList.Clear();
                }
                else
                {
                    IniFieldList(section);
                }
            }
            else if (oControl == oDCFieldList)
            {
                oCCBrowseBtn.Enabled = IsObject(oDCFieldList.CurrentItemValue);
            }

            return base.OnListBoxSelect(oEvent);
        }

        /// <summary>
        /// Adds one entry per section table, each carrying its table object, then three entries
        /// carrying 1, 2 and 3. For example, tables A and B give A, B and the three numeric entries
        /// at positions 2 to 4, and A at position 0 is selected; with no tables, the value-1 entry
        /// is selected.
        /// </summary>
        public virtual void IniDataSetList(rpSection oSection)
        {
            oDCTableList.Clear();

            __Array aTables = oSection.Tables;
            uint x = ALen(aTables);

            for (uint i = 1; i <= x; i++)
            {
                // The loop counter is 1-based, like ALen, while element access is 0-based, hence i
                // - 1.
                rpRDDTable oTable = (rpRDDTable)__Usual.ToObject(aTables.__GetElement((int)i - 1));

                oDCTableList.AddItem(oTable.cAbsName, oTable);
            }

            oDCTableList.AddItem(rpLangString(4042), 1);
            oDCTableList.AddItem(rpLangString(4641), 2);
            oDCTableList.AddItem(rpLangString(4642), 3);
            oDCTableList.CurrentItemNo = 0;
        }

        public virtual bool InitParams()
        {
            cHelpTopic = "Field Wizard";
            // The size is captured here, before any resize, so OnGetMinMaxInfo has a fixed
            // reference.
            oOriginalSize = this.Size;
            this.Caption = rpLangString(4658);
            oDCTableText.Caption = rpLangString(4051);
            oCCBrowseBtn.Caption = rpLangString(4657);
            oCCCloseBtn.Caption = rpLangString(4004);

            nCBFormat = (int)CalvaVex_Classmate_Function.Functions.cmRegisterClipboardFormat("RPFLDWIZARDFORMAT");
            // A bitwise OR adds the tool-window style and keeps every extended style already set.
            this.WindowStyleExtended = this.WindowStyleExtended | WS_EX_TOOLWINDOW;
            // After the style change, the window area grows by one pixel in each direction and is
            // written back, which changes the window's size.
            cBoundingBox box = this.WindowArea;
            box.Width += 1;
            box.Height += 1;
            this.WindowArea = box;
            return true;
        }

        /// <summary>
        /// Rebuilds the list from the combo's current value. A table object lists the fields
        /// returned into aFlds by AddFields2List. Value 1 lists the section's fields, then a
        /// functions header with PgNo(), Time() and Today(), then a variables header and the
        /// section's variables. Value 2 gives only the functions block and value 3 only the
        /// variables block. Fields store their rpRDDField, headers store false, and functions and
        /// variables store true.
        /// </summary>
        public virtual void IniFieldList(rpSection oSection)
        {
            uint nCount, x;
            rpRDDField oFld;
            __Array aFlds = __Array.__ArrayNew(0);
            __Array aVariables = __Array.__ArrayNew(0);
            rpRDDTable oTable;
            __Usual curUsualValue;

            oDCFieldList.Clear();
            curUsualValue = oDCTableList.CurrentItemValue;
            if (IsObject(curUsualValue))
            {
                oTable = (rpRDDTable)__Usual.ToObject(curUsualValue);

                oTable.AddFields2List(aFlds);

                nCount = ALen(aFlds);

                for (x = 1; x <= nCount; x++)
                {
                    oFld = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)x - 1));
                    oDCFieldList.AddItem(oFld.cAbsName, oFld);
                }
            }
            else
            {
                // A non-object value other than 1, 2 or 3 matches none of the tests below, so the
                // list stays empty.
                if (curUsualValue == 1)
                {
                    aFlds = oSection.Fields;

                    nCount = ALen(aFlds);

                    for (x = 1; x <= nCount; x++)
                    {
                        oFld = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)x - 1));
                        oDCFieldList.AddItem(oFld.cAbsName, oFld);
                    }
                }

                if ((curUsualValue == 1) || (curUsualValue == 2))
                {
                    // Header rows carry false: they are not objects and only label the block that
                    // follows.
                    oDCFieldList.AddItem("<" + rpLangString(4641) + ">", false);
                    // Built-in expressions carry true, so IsObject is false for them and the
                    // browse button stays disabled.
                    oDCFieldList.AddItem("PgNo()", true);
                    oDCFieldList.AddItem("Time()", true);
                    oDCFieldList.AddItem("Today()", true);
                }

                if ((curUsualValue == 1) || (curUsualValue == 3))
                {
                    oDCFieldList.AddItem("<" + rpLangString(4642) + ">", false);

                    aVariables = oSection.Variables;

                    nCount = ALen(aVariables);

                    for (x = 1; x <= nCount; x++)
                    {
                        rpVariable oVariable = (rpVariable)__Usual.ToObject(aVariables.__GetElement((int)x - 1));

                        oDCFieldList.AddItem(oVariable.cName, true);
                    }
                }

                oDCFieldList.CurrentItemNo = 0;
            }
        }

        /// <summary>
        /// lParam points to the Win32 MINMAXINFO structure, and ptMinTrackSize limits how small the
        /// user can drag the window. For example, an original size of 320x260 gives a minimum of
        /// 270x160.
        /// </summary>
        public override unsafe int OnGetMinMaxInfo(cEvent oEvent)
        {
            Vulcan.VO._winMINMAXINFO* pMinMax;

            pMinMax = (Vulcan.VO._winMINMAXINFO*)oEvent.lParam;

            pMinMax->ptMinTrackSize.x = (oOriginalSize.Width - 50);
            pMinMax->ptMinTrackSize.y = (oOriginalSize.Height - 100);

            return base.OnGetMinMaxInfo(oEvent);
        }

        public override int OnSize(cSizeEvent oEvent)
        {
            // The base class handles the resize first; the controls are then laid out for the new
            // canvas and the base result is returned.
            int iResult = base.OnSize(oEvent);
            PositionControls();
            return iResult;
        }

        public override int OnSysCommand(cEvent oEvent)
        {
            // The low four bits of a WM_SYSCOMMAND wParam are used by the system, so they are
            // masked off before the comparison. A close request goes to CloseBtn and returns 1
            // without reaching the base handler.
            uint extraFlags = oEvent.wParam & 0xFFF0;

            if (extraFlags == SC_CLOSE)
            {
                CloseBtn();

                return 1;
            }

            return base.OnSysCommand(oEvent);
        }

        /// <summary>
        /// Lays out the controls inside the canvas with a 5-pixel margin. The combo keeps its top
        /// and height but spans the full width. The field list runs from 5 pixels below the combo
        /// down to leave room for a button row. The browse button sits at the left of that row and
        /// the close button at its right.
        /// </summary>
        public virtual void PositionControls()
        {
            // Guards against a call that arrives before the constructor body has assigned the
            // controls.
            if (oDCTableList == null)
            {
                return;
            }

            cBoundingBox bounds = this.CanvasArea;
            bounds.Left += 5;
            bounds.Right -= 5;
            bounds.Bottom -= 5;

            cBoundingBox boundsTable = oDCTableList.WindowArea;
            boundsTable.Left = bounds.Left;
            boundsTable.Right = bounds.Right;
            oDCTableList.WindowArea = boundsTable;

            cDimension cCloseSize = oCCCloseBtn.Size;
            bounds.Top = boundsTable.Bottom + 5;
            // Leaves room below the list for the close button's height plus a 5-pixel gap.
            bounds.Bottom -= cCloseSize.Height + 5;
            oDCFieldList.WindowArea = bounds;

            oCCBrowseBtn.Origin = new cPoint(new __Usual[] { 5, bounds.Bottom + 5 });
            oCCCloseBtn.Origin = new cPoint(new __Usual[] { bounds.Right - cCloseSize.Width, bounds.Bottom + 5 });
        }

        /// <summary>
        /// Reloads both lists from the designer's current section, or clears both when there is
        /// none. IniFieldList runs after IniDataSetList so that it reads the freshly selected first
        /// combo entry.
        /// </summary>
        public virtual void Refresh()
        {
            rpDesigner designer = (rpDesigner)oParent;
            rpSection section = designer.Section;

            if (section == null)
            {
                oDCTableList.Clear();
                oDCFieldList.Clear();
            }
            else
            {
                IniDataSetList(section);
                IniFieldList(section);
            }
        }

        public override bool Show(int nShowState)
        {
            base.Show(nShowState);

            // Layout runs after the base class shows the window so the controls fit the shown
            // size; true is returned whatever the base returned.
            PositionControls();

            this.Repaint();

            return true;
        }
    }
}
