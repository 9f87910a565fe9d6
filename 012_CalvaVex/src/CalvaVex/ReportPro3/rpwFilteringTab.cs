/*
 * Keeps a grid of filter conditions, one row per condition, whose six text cells are connector,
 * opening brackets, field name, operator, value text and closing brackets, and whose item Value
 * holds the typed comparison value. FilterExpression joins all rows into one expression string;
 * Validate compiles that string through the section's ExpBlk, and BuildReport hands it to the
 * section's data source. OnDataSourceChanged refreshes FieldNames and drops rows whose field has
 * gone, which also gates the Add button. The edit events fill each column's pick list, and choose
 * the value column's editor from the row's value type.
 */
namespace CalvaVex.ReportPro3
{
using System.Xml.XPath;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

public class rpwFilteringTab : rpwBaseTab
{
    /// <summary>
    /// Compared with UsualType results; these five are the value types that FilterExpression turns
    /// into text.
    /// </summary>
    private const uint USUALTYPE_LONG = 1;
    private const uint USUALTYPE_DATE = 2;
    private const uint USUALTYPE_FLOAT = 3;
    private const uint USUALTYPE_STRING = 7;
    private const uint USUALTYPE_LOGIC = 8;

    /// <summary>
    /// Windows keyboard message, reposted to the cell editor by OnListViewKeyDown.
    /// </summary>
    private const uint WM_KEYDOWN = 256;

    protected cGrid oDCFilterGrid;

    protected cSpeedButton oCCAddBtn;
    protected cSpeedButton oCCDeleteBtn;

    /// <summary>
    /// Absolute names of the section's fields; they fill the field pick list and are checked
    /// against each row's field cell.
    /// </summary>
    protected __Array FieldNames;

    /// <summary>(oWizard): the wizard's page of the filter: a grid of conditions (connector, brackets,
    /// field, operator, value), the buttons that add and delete one.</summary>
    public rpwFilteringTab(params __Usual[] args) : base(args)
    {
        // Starts empty, so AddBtn has no field to offer until OnDataSourceChanged fills the list.
        FieldNames = new __Array(new __Usual[0]);
        oDCFilterGrid = new cGrid(_Ctl(100, 10, 10, 460, 300));
        oCCAddBtn = new cSpeedButton(_Ctl(101, 480, 10, 30, 24));
        oCCDeleteBtn = new cSpeedButton(_Ctl(102, 480, 40, 30, 24));
        // Runs after the grid and buttons exist, because PostInit adds the grid's columns and sets
        // the button tooltips.
        PostInit(oParent, __Usual._NIL);
    }

    public virtual void AddBtn()
    {
        cListViewItem oItem;

        oItem = new cListViewItem();

        oItem.ItemIndex = -1;
        oItem.ImageIndex = -1;
        oItem.StateImageIndex = -1;
        oItem.OverlayImageIndex = -1;
        oItem.DropTarget = false;
        oItem.Focused = true;
        oItem.Selected = true;
        // use the empty value of the first field
        oItem.Value = EmptyFieldValue((string)FieldNames[0]);

        oItem.aText = ArrayNew(6);
        // Only rows after the first get a connector, so the built expression never starts with
        // ".and.".
        oItem.aText[0] = oDCFilterGrid.ItemCount != 0 ? ".and." : "";
        oItem.aText[1] = "";
        oItem.aText[2] = FieldNames[0];
        oItem.aText[3] = "==";
        oItem.aText[4] = UsualAsString(oItem.Value);
        oItem.aText[5] = "";

        oDCFilterGrid.AddItem(oItem);

        // Moves the grid's current column to the field cell of the new row.
        oDCFilterGrid.ColumnNo = 2;

        EnableControls();
    }

    public override cWindow PostInit(cWindow oParent,__Usual uExtra)
    {
        cListViewColumn oColumn;

        cHelpTopic = "Report Wizard - Filtering Tab";

        // One column object is set up and added six times; the order of AddColumn calls fixes the
        // column numbers 0–5 that the edit handlers switch on and that match the aText indices.
        oColumn = new cListViewColumn();
        oColumn.Caption = " ";
        oColumn.Width = 7;
        oColumn.ColumnIndex = -1;
        oColumn.Alignment = 0;
        oColumn.ExtEditMode = 1;
        oDCFilterGrid.AddColumn(oColumn);

        oColumn.Caption = " ( ";
        oColumn.Width = 3;
        oColumn.Alignment = 2;
        oColumn.ExtEditMode = 1;
        oDCFilterGrid.AddColumn(oColumn);

        oColumn.Caption = rpLangString(5025);
        oColumn.Width = 15;
        oColumn.Alignment = 0;
        oColumn.ExtEditMode = 1;
        oDCFilterGrid.AddColumn(oColumn);

        oColumn.Caption = rpLangString(5026);
        oColumn.Width = 7;
        oColumn.Alignment = 0;
        oColumn.ExtEditMode = 1;
        oDCFilterGrid.AddColumn(oColumn);

        oColumn.Caption = rpLangString(5027);
        oColumn.Width = 13;
        oColumn.Alignment = 0;
        // Only the value column gets edit mode 3, which OnListViewItemChange treats as the date
        // picker; OnListViewItemSelect resets it per row from the value type.
        oColumn.ExtEditMode = 3;
        oDCFilterGrid.AddColumn(oColumn);

        oColumn.Caption = " ) ";
        oColumn.Width = 3;
        oColumn.Alignment = 2;
        oColumn.ExtEditMode = 1;
        oDCFilterGrid.AddColumn(oColumn);

        oCCAddBtn.ToolTipText = rpLangString(5028);
        oCCDeleteBtn.ToolTipText = rpLangString(5029);

        return this;
    }

    public override void EnableControls()
    {
        // Add needs at least one field because AddBtn uses the first one; Delete needs at least
        // one row.
        oCCAddBtn.Enabled = (ALen(FieldNames) != 0);
        ((cWindow)oCCDeleteBtn).Enabled = ((cListView)oDCFilterGrid).ItemCount > 0;
    }

    public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
    {
        rpDataSource oDataSource;

        oDataSource = oSection.oDataSource;

        // Takes the expression as the grid stands when the report is built.
        oDataSource.FilterExpression = FilterExpression;
    }

    public override bool Validate()
    {
        string cExpression;
        rpSection oSection;

        cExpression = "";
        cExpression = FilterExpression;
        // An empty filter passes without compiling; otherwise a NIL result from ExpBlk counts as a
        // compile failure, which shows this tab, reports the error and returns false.
        if (!Empty(cExpression))
        {
            oSection = Section;
            if (IsNil(oSection.ExpBlk(null, 0, null, 0, cExpression)))
            {
                ShowSelf();
                ErrorMsg(this, rpLangString(4203), rpLangString(5030));
                return false;
            }
        }

        return true;
    }

    public virtual void DeleteBtn()
    {
        cListViewItem oItem;

        // Removes the row at the grid's current row number.
        oDCFilterGrid.DeleteItem((uint)oDCFilterGrid.RowNo);

        // If the first row was deleted, the new first row may still carry a connector; it is
        // cleared and written back so the expression stays well formed.
        if (oDCFilterGrid.ItemCount > 0)
        {
            oItem = oDCFilterGrid.GetItem(0);
            oItem.aText[0] = "";
            oDCFilterGrid.SetItemAttributes(oItem);
        }

        EnableControls();
    }

    public virtual __Usual EmptyFieldValue(string cFld)
    {
        rpSection oSection;
        __Usual oBlk;
        __Usual xValue;

        oSection = Section;

        // Compiles the field name as an expression and runs it, so the value's type comes from the
        // field's current data.
        oBlk = oSection.ExpBlk(null, 0, null, 0, cFld);

        // get the current value of the field
        xValue = ExecuteCodeBlock(oBlk);

        // create an empty value depending on the value type
        return EmptyUsual(UsualType(xValue));
    }

    /// <summary>
    /// Walks the rows in grid order, appending each token followed by one space: the connector and
    /// opening brackets only when set, the field and operator always, then the value by type and
    /// the closing brackets. No rows gives ""; otherwise the result ends in a space. Example: rows
    /// (CUST, ==, abc) and (.and., (, AMT, &gt;, 100, )) give CUST == "abc" .and. ( AMT &gt; 100 )
    /// with a trailing space.
    /// </summary>
    public virtual string FilterExpression
    {
       get
        {
            string result = default;
            string cValue;
            string cChar;
            string cRChar;
            cListViewItem oItem;
            int nPos;
            int nLastPos;

            result = "";

            nLastPos = ((cListView)oDCFilterGrid).ItemCount - 1;
            for (nPos = 0; nPos <= nLastPos; nPos += 1)
            {
                oItem = ((cListView)oDCFilterGrid).GetItem((uint)nPos);
                if (!(Empty(oItem.aText[0]))) // connector
                {
                    result += (string)oItem.aText[0] + " ";
                }

                if (!(Empty(oItem.aText[1]))) // brackets open
                {
                    result += (string)oItem.aText[1] + " ";
                }

                result += (string)oItem.aText[2] + " ";

                result += (string)oItem.aText[3] + " ";

                switch (UsualType(oItem.Value))
                {
                case USUALTYPE_STRING:
                    // Text that already starts with a quote keeps it and gets the matching closing
                    // quote if that is missing ('abc becomes 'abc'); any other text is wrapped in
                    // double quotes (abc becomes "abc").
                    cValue = AllTrim((string)oItem.Value);
                    cChar = Left(cValue,1);
                    cRChar = Right(cValue,1);

                    if (cChar == "'" || cChar == "\"")
                    {
                        if (cRChar != cChar)
                        {
                            cValue += cChar;
                        }
                    }
                    else
                    {
                        cValue = "\"" + cValue + "\"";
                    }

                    result += cValue + " ";
                    break;
                case USUALTYPE_FLOAT:
                case USUALTYPE_LONG:
                    // Numbers go in as UsualAsString formats them, with the default picture,
                    // trimmed.
                    result += UsualAsString(oItem.Value) + " ";
                    break;
                case USUALTYPE_LOGIC:
                    result += (((bool)oItem.Value) ? ".t." : ".f.") + " ";
                    break;
                case USUALTYPE_DATE:
                    // Uses the displayed text in aText[4], not Value, inside a ctod call; a value
                    // of any type not listed here adds no value token.
                    result += "ctod(\"" + (string)oItem.aText[4] + "\")" + " ";
                    break;
                }

                if (!(Empty(oItem.aText[5]))) // brackets close
                {
                    result += (string)oItem.aText[5] + " ";
                }
            }

            return result;
        }
    }

    public override void OnDataSourceChanged(rpDataSource oDataSource)
    {
        rpSection oSection;
        __Array fields;
        int nPos;
        rpRDDField oField;
        cListViewItem oItem;

        oSection = Section;

        fields = oSection.Fields;

        FieldNames = new __Array(new __Usual[0]);
        // Loop index is 1-based and read with nPos - 1.
        for (nPos = 1; nPos <= (uint)ALen(fields); nPos += 1)
        {
            oField = (rpRDDField)__Usual.ToObject(fields[nPos - 1]);
            AAdd(FieldNames,oField.cAbsName);
        }

        // remove all filter entries that have fields that don't exist anymore
        for (nPos = oDCFilterGrid.ItemCount - 1; nPos >= 0; nPos -= 1)
        {
            oItem = oDCFilterGrid.GetItem((uint)nPos);
            if (AScan(FieldNames, oItem.aText[2]) == 0)
            {
                oDCFilterGrid.DeleteItem((uint)nPos);
            }
        }

        // Same rule as DeleteBtn: the surviving first row must have no connector.
        if (oDCFilterGrid.ItemCount > 0)
        {
            oItem = oDCFilterGrid.GetItem(0);
            oItem.aText[0] = "";
            oDCFilterGrid.SetItemAttributes(oItem);
        }

        EnableControls();
    }

    public override int OnListViewItemChange(cListViewItemChangeEvent oEvent)
    {
        int result = default;
        cListViewItem oItem;
        int nColumnNo;
        // current column
        cListBox oListBox;
        // available lists while editing
        rpDatePicker oDatePicker;
        // available date  while editing
        cMaskedEdit oMaskedEdit;

        // available edit while editing

        if (oEvent.EditBeginning)
        {
            oItem = oEvent.Item;
            nColumnNo = oDCFilterGrid.ColumnNo;
            // On edit start, columns 0, 1, 3 and 5 offer fixed choices: four connectors, up to
            // three opening brackets, seven operators and up to three closing brackets; column 2
            // offers FieldNames.
            switch (nColumnNo)
            {
            case 0:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oListBox.FillUsing(new __Array(new __Usual[4]{ ".and.", ".and. .not.", ".or.", ".or. .not." }));
                break;
            case 1:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oListBox.FillUsing(new __Array(new __Usual[4]{ "", "(", "((", "(((" }));
                break;
            case 2:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oListBox.FillUsing(FieldNames);
                break;
            case 3:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oListBox.FillUsing(new __Array(new __Usual[7]{ "==", "=", "<>", "<", "<=", ">", ">=" }));
                break;
            case 4:
                // The mode was chosen in OnListViewItemSelect from the row's type: 3 date, 2
                // logic, anything else masked edit.
                switch ((uint)(oDCFilterGrid.ExtEditMode))
                {
                // The picker opens only for date values; the date and its display text are stored
                // only when InitParams returns true.
                case 3:
                    // call date-picker
                    if (UsualType(oItem.Value) == USUALTYPE_DATE)
                    {
                        oDatePicker = new rpDatePicker(this);
                        if ((bool)oDatePicker.InitParams((__VODate)oItem.Value))
                        {
                            oItem.Value = oDatePicker.SelectedDate;
                            oItem.aText[4] = UsualAsString(oItem.Value);
                            oDCFilterGrid.SetItemAttributes(oItem);
                        }
                    }
                    break;
                // Logic values flip as soon as editing begins, with no editor shown.
                case 2:
                    // toggle logic value
                    oItem.Value = !oItem.Value;
                    oItem.aText[4] = UsualAsString(oItem.Value);
                    // set aText also
                    oDCFilterGrid.SetItemAttributes(oItem);
                    break;
                default:
                    oMaskedEdit = (cMaskedEdit)oDCFilterGrid.Edit;
                    // The masked edit gets a picture matching the value's type before it is given
                    // the value.
                    oMaskedEdit.Picture = GetDefaultPictureForUsual(oItem.Value);
                    oMaskedEdit.Value = oItem.Value;
                    break;
                }
                break;
            case 5:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oListBox.FillUsing(new __Array(new __Usual[4]{ "", ")", "))", ")))" }));
                break;
            }
        }
        else if (((oEvent.EditEnding) && (!oEvent.EditCanceled)))
        {
            oItem = oEvent.Item;
            nColumnNo = oDCFilterGrid.ColumnNo;
            switch (nColumnNo)
            {
            // Choosing another field resets the value to that field's empty value, so the value
            // type follows the field.
            case 2:
                oListBox = (cListBox)oDCFilterGrid.ExtEditControl;
                oItem.Value = EmptyFieldValue(oListBox.CurrentItem);

                oItem.aText[4] = UsualAsString(oItem.Value);
                oDCFilterGrid.SetItemAttributes(oItem);
                break;
            case 4:
                // editing case 4, boolean, logic, date, was handled above
                if (oDCFilterGrid.ExtEditMode == 0)
                {
                    oMaskedEdit = (cMaskedEdit)oDCFilterGrid.Edit;
                    oItem.Value = oMaskedEdit.Value;
                    oDCFilterGrid.SetItemAttributes(oItem);
                }
                break;
            }
        }

        // The base handler runs for every event, edited or not.
        result = base.OnListViewItemChange(oEvent);

        return result;
    }

    public override int OnListViewItemSelect(cListViewItemSelectEvent oEvent)
    {
        cControl oControl;
        int nColumnNo;

        oControl = oDCFilterGrid.ExtEditOptionButton;
        nColumnNo = oDCFilterGrid.ColumnNo;
        if (oControl != null)
        {
            // disable edit option button only if an empty filter is selected
            ((cWindow)oControl).Enabled = (oDCFilterGrid.RowNo > 0) || (nColumnNo > 0);
        }

        if (nColumnNo == 4)
        {
            // Picks the value column's editor for this row: 3 for dates, 2 for logic values, 0 for
            // every other type.
            switch (UsualType(((cListView)oDCFilterGrid).GetItemValue((uint)oDCFilterGrid.RowNo)))
            {
            // dateedit
            case USUALTYPE_DATE:
                oDCFilterGrid.SetColumnExtEditOption((uint)(nColumnNo), 3);
                break;
            // checkedit
            case USUALTYPE_LOGIC:
                oDCFilterGrid.SetColumnExtEditOption((uint)(nColumnNo), 2);
                break;
            // masked edit
            default:
                oDCFilterGrid.SetColumnExtEditOption((uint)(nColumnNo), 0);
                break;
            }
        }

        return base.OnListViewItemSelect(oEvent);
    }

    public override int OnListViewKeyDown(cListViewKeyEvent oEvent)
    {
        int nKey;
        cMaskedEdit oEdit;

        if (oDCFilterGrid.ColumnNo == 4)
        {
            // Logic values toggle rather than take typing, so their rows are skipped.
            if (UsualType(((cListView)oDCFilterGrid).GetItemValue((uint)oDCFilterGrid.RowNo)) != USUALTYPE_LOGIC)
            {
                nKey = (int)oEvent.KeyCode;
                // digits, letters, numeric keypad and backspace
                if ((nKey >= 48 && nKey <= 90) || (nKey >= 96 && nKey <= 105) || nKey == 8)
                {
                    oDCFilterGrid.EditCell();
                    oEdit = ((cListView)oDCFilterGrid).Edit;
                    if (oEdit != null)
                    {
                        oEdit.PostMessage(WM_KEYDOWN, (int)oEvent.KeyCode, 0);
                    }
                }
                // space and return
                else if (nKey == 32 || nKey == 13)
                {
                    oDCFilterGrid.EditCell();
                }
            }
        }
        base.OnListViewKeyDown(oEvent);

        // Returns 0 whatever the base handler did.
        return 0; // ignore
    }

    public override void OnTabSelected()
    {
        // enabling DeleteBtn remained undone
        // because the tab changes before the item gets selected
        // therefore we must correct it after the tab is selected
        EnableControls();
    }

    /// <summary>
    /// Formats with the default picture for the value's type and trims the result; used for the
    /// value cell text and numeric values in FilterExpression.
    /// </summary>
    public virtual string UsualAsString(__Usual xValue)
    {
        string result = default;
        string cPict;
        string cRet;

        cPict = GetDefaultPictureForUsual(xValue);
        cRet = Transform(xValue,cPict);

        result = AllTrim(cRet);

        return result;
    }

}
} // end of namespace CalvaVex.ReportPro3
