/*
 * Implements a report section's data source: a root table with child tables beneath it, a list of
 * sort orders, a uniqueness flag, a filter expression, and BOF/EOF cursor state that the report
 * engine walks. Designer actions (menu handlers and dialogs) add, remove and configure tables, and
 * RebuildTableList then refreshes the flattened table and field lists. Before printing,
 * PrepareData or RefreshDataOnTrigger asks the root table for an index sort expression; if none
 * comes back but sort orders exist, CreateForeignSort builds a temporary table of record numbers
 * and sort values, and navigation then runs through that table. Filtering is a compiled code block
 * that GoTop and SkipNext apply while walking the root table. Configuration is written to XML or a
 * length-prefixed stream and read back from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    public partial class rpDataSource : rpBaseDataSourceItem
     {
        /// <summary>
        /// Owning section; its ExpBlk compiles the filter expression, and Close sets it to null.
        /// </summary>
        public rpBaseSection oSection;

        /// <summary>
        /// Root table of the table tree; child tables hang off its aChildTables. Null means no data
        /// source is configured, and most methods return early in that case.
        /// </summary>
        public rpRDDTable oPrimary;

        /// <summary>
        /// Flattened list of every table in the tree, rebuilt from oPrimary by RebuildTableList;
        /// CreateForeignSort and TableNames iterate it.
        /// </summary>
        public Vulcan.__Array aTables;

        /// <summary>
        /// Flattened list of the tree's fields, rebuilt alongside aTables; FindSortField resolves
        /// sort orders against it.
        /// </summary>
        public Vulcan.__Array aFlds;

        /// <summary>
        /// Ordered list of rpSortOrder objects, each with a name and a descending flag.
        /// </summary>
        public Vulcan.__Array aSortOrder;

        public bool lUniqueSort;

        public string cFilterExp;

        /// <summary>
        /// Compiled filter; a record passes when executing this block yields true. Until a real
        /// expression is compiled it holds an always-true block.
        /// </summary>
        public Vulcan.__Usual bFilterBlk;

        /// <summary>
        /// EOF and BOF start true and stay true while no data is prepared; navigation methods keep
        /// them in step with the underlying table.
        /// </summary>
        public bool EOF;

        public bool BOF;

        /// <summary>
        /// Temporary table holding the sorted record numbers, or null when the root table can sort
        /// on its own. When set, GoTop, SkipNext and SkipPrior move through it instead of oPrimary.
        /// </summary>
        protected rpRDDTable oForeign;

        /// <summary>
        /// Tables whose record numbers fill columns 1..nForeign of each oForeign row, in column
        /// order; ForeignPos relies on that order.
        /// </summary>
        protected Vulcan.__Array aForeign;

        protected uint nForeign;

        /// <summary>
        /// Data dictionary name; when non-empty, AddTable offers tables from it instead of asking
        /// for a driver.
        /// </summary>
        public string cDataDict;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oSection", "cDataDictionary" })]
        public rpDataSource(params Vulcan.__Usual[] d) : 
                base()
        {
            // Arguments are positional and optional: a missing or null argument array gives NIL
            // for both.
            Vulcan.__Usual oSection = (d != null && d.Length >= 1 ? d[0] : Vulcan.__Usual._NIL);
            Vulcan.__Usual cDataDictionary = (d != null && d.Length >= 2 ? d[1] : Vulcan.__Usual._NIL);
            this.aTables = new Vulcan.__Array();
            this.aFlds = new Vulcan.__Array();
            this.aSortOrder = new Vulcan.__Array();
            this.cFilterExp = "";
            this.cDataDict = "";
            this.@oSection = (rpBaseSection)Vulcan.__Usual.ToObject(oSection);
            // Start with an always-true filter so navigation works before any expression is
            // compiled.
            this.@bFilterBlk = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.AlwaysTrueBlock();
            this.@BOF = true;
            this.@EOF = true;
            // Only a non-empty string is taken; any other value leaves the dictionary empty, which
            // switches AddTable to the driver dialog.
            if (VulcanRTFuncs.Functions.@IsString(cDataDictionary) && !VulcanRTFuncs.Functions.@Empty(cDataDictionary))
            {
                this.@cDataDict = (string)cDataDictionary;
            }
            else
            {
                this.@cDataDict = "";
            }
        }

        public override string AbstractName
        {
            get
            {
                // Display name comes from the localized string table.
                return PririZa.Functions.@rpLangString(4933);
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual Vulcan.__Usual Menu_SetSortOrder(params Vulcan.__Usual[] d)
        {
            Vulcan.__Usual oWindow = (d != null && d.Length >= 1 ? d[0] : Vulcan.__Usual._NIL);
            Vulcan.__Usual aNames = (d != null && d.Length >= 2 ? d[1] : Vulcan.__Usual._NIL);
            // Opens the sort order dialog on the given window; the result value is always NIL.
            this.@SetSortOrder((cWindow)Vulcan.__Usual.ToObject(oWindow));
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Asks the user for a source, creates the matching table class and attaches it either as
        /// the new root (oParent null) or as a child of oParent. Returns the table, or null when
        /// the dialog is cancelled, the class can't be created or SelectSource fails.
        /// </summary>
        public virtual rpRDDTable AddTable(cWindow oWindow, string cDriver, rpRDDTable oParent, Vulcan.__Array aNames)
        {
            rpRDDTable oTable = null;
            string oDSIDLLName;
            string cTableName;
            string cFile;
            Vulcan.Error oError;
            // Without a data dictionary the user picks a driver, and file and table name stay
            // empty for SelectSource to fill. With one, the dialog supplies class, driver, file
            // and table name together.
            if (this.@cDataDict == "")
            {
                var oDriverDlg = new rpDBDriverDlg(oWindow);
                if (!(oDriverDlg.InitParams(cDriver, null)))
                {
                    return null;
                }
                oDSIDLLName = oDriverDlg.ClassName;
                cDriver = oDriverDlg.Driver;
                cFile = "";
                cTableName = "";
            }
            else
            {
                var oDataDictDlg = new rpDDTableSelectDlg(oWindow);
                if (!(oDataDictDlg.InitParams(this.@cDataDict, "", "")))
                {
                    return null;
                }
                oDSIDLLName = oDataDictDlg.ClassName;
                cDriver = oDataDictDlg.Driver;
                cFile = oDataDictDlg.Table;
                cTableName = oDataDictDlg.TableName;
            }
            // The table class is looked up by name in the ReportPro3 namespace after its DLL is
            // loaded. Creation errors are caught here and shown in a dialog, leaving oTable null.
            PririZa.Functions.@LoadDataSourceClassDLL(oDSIDLLName);
            // The increment and decrement bracket the creation call so both run whether or not it
            // throws.
            PririZa.Functions.@IncErrorTrapCount();
            try
            {
                oTable = (rpRDDTable)VulcanRTFuncs.Functions.@CreateInstance(VulcanRTFuncs.Functions.@String2Symbol("CalvaVex.ReportPro3."+oDSIDLLName), this, "", "", oParent);
            }
            catch 
            {
                oError = new Vulcan.Error();
                oError.@Description = (PririZa.Functions.@rpLangString(4035) + oDSIDLLName);
                PririZa.Functions.@ShowErrorDlg(oError, true);
            }
            PririZa.Functions.@DecErrorTrapCount();
            if (oTable != null && oTable.SelectSource(oWindow, cDriver, cFile, cTableName, aNames))
            {
                // A new root replaces the old one, and the old root is closed first. A child is
                // appended to its parent's list.
                if (oParent == null)
                {
                    if (this.@oPrimary != null)
                    {
                        this.@oPrimary.Close(aNames, true);
                    }
                    this.@oPrimary = oTable;
                }
                else
                {
                    VulcanRTFuncs.Functions.@AAdd(oParent.@aChildTables, oTable);
                }
                // The flattened lists must be rebuilt before AutoSelectRelation runs, so the new
                // table's fields are visible.
                this.@RebuildTableList();
                oTable.AutoSelectRelation();
                return oTable;
            }
            return null;
        }

        /// <summary>
        /// Opens the expression builder seeded with the current filter and the section's tables,
        /// fields, functions and variables. On OK it assigns through FilterExpression, which also
        /// compiles the block.
        /// </summary>
        public virtual bool SetFilter(cWindow oWindow)
        {
            var oDlg = new rpExpBuilderDlg(oWindow);
            if (oDlg.InitParams(PririZa.Functions.@rpLangString(4650), this.@oSection, this.@cFilterExp, true, true, 1, true, this.@oSection.Tables, this.@oSection.Fields, PririZa.Functions.@GenFunctions(), this.@oSection.Variables, (Vulcan.__Array)null, true))
            {
                this.@FilterExpression = (string)oDlg.Expression;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Releases everything: deletes the temporary sort table, closes the table tree, detaches
        /// the section and empties the lists. Always returns true.
        /// </summary>
        public virtual bool Close(Vulcan.__Array aNames)
        {
            if (this.@oForeign != null)
            {
                // The temporary table is deleted, not just closed, and the three foreign fields
                // are reset together so navigation falls back to oPrimary.
                this.@oForeign.DeleteTable();
                this.@oForeign = null;
                this.@aForeign = null;
                this.@nForeign = 0;
            }
            if (this.@oPrimary != null)
            {
                this.@oPrimary.Close(aNames, true);
            }
            this.@oSection = null;
            this.@oPrimary = null;
            VulcanRTFuncs.Functions.@ASize(this.@aTables, 0);
            VulcanRTFuncs.Functions.@ASize(this.@aFlds, 0);
            VulcanRTFuncs.Functions.@ASize(this.@aSortOrder, 0);
            return true;
        }

        /// <summary>
        /// Joins the sort orders as "name ASC" or "name DESC" with ", " between them. For example,
        /// orders A (ascending) and B (descending) give "A ASC, B DESC"; an empty list gives "".
        /// </summary>
        public virtual string SortOrderText
        {
            get
            {
                string cRetVal;
                int nPos;
                rpSortOrder oOrder;
                cRetVal = "";
                var nMax = VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
                for (nPos = 1; nPos <= nMax; nPos++)
                {
                    oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement(nPos - 1));
                    cRetVal = ((string)((string)((string)((string)cRetVal) + oOrder.@cName) + ((oOrder.@lDescending) ? " DESC" : " ASC")));
                    if (nPos < nMax)
                    {
                        cRetVal = ((string)((string)cRetVal) + ", ");
                    }
                }
                return cRetVal;
            }
            set
            {
                // "Table.Field ASC, Table.Field DESC", as the getter gives it
                VulcanRTFuncs.Functions.@ASize(this.@aSortOrder, 0);
                // For "Cust.Name DESC, Cust.Id" the parts become Cust.Name descending and Cust.Id
                // ascending, since a part with no suffix counts as ascending. Blank parts are
                // skipped, so "" clears the list. A null value throws from Split.
                foreach (string cPart in value.Split(','))
                {
                    string cKey = cPart.Trim();
                    // The suffix check is case-insensitive and needs a space before the keyword,
                    // so a bare "DESC" stays a key name.
                    bool lDesc = cKey.ToUpper().EndsWith(" DESC");
                    if (lDesc || cKey.ToUpper().EndsWith(" ASC"))
                    {
                        cKey = cKey.Substring(0, cKey.LastIndexOf(' ')).Trim();
                    }
                    if (cKey != "")
                    {
                        VulcanRTFuncs.Functions.@AAdd(this.@aSortOrder, new rpSortOrder(cKey, lDesc));
                    }
                }
            }
        }

        /// <summary>
        /// Tree children are just the root table: zero or one element.
        /// </summary>
        public override Vulcan.__Array Children
        {
            get
            {
                if (this.@oPrimary == null)
                {
                    return new Vulcan.__Array();
                }
                return new Vulcan.__Array(new Vulcan.__Usual[] { this.@oPrimary });
            }
        }

        /// <summary>
        /// Replaces both lists with new arrays rather than clearing them, so arrays taken earlier
        /// from Tables or Fields keep their old contents. Always returns true.
        /// </summary>
        public virtual bool RebuildTableList()
        {
            this.@aTables = new Vulcan.__Array();
            this.@aFlds = new Vulcan.__Array();
            if (this.@oPrimary == null)
            {
                return true;
            }
            this.@oPrimary.AllAddTables2List(this.@aTables);
            this.@oPrimary.AllAddFields2List(this.@aFlds);
            return true;
        }

        /// <summary>
        /// Reconnects the table tree to data under the given paths, then rebuilds the lists.
        /// Returns true when there is no root table.
        /// </summary>
        public virtual bool Connect2Source(cWindow oWindow, string cDataPath, string cRptPath, Vulcan.__Array aNames)
        {
            var lSuccess = true;
            PririZa.Functions.@SetReportProState(4106);
            if (this.@oPrimary != null)
            {
                lSuccess = this.@oPrimary.Connect2Source(oWindow, cDataPath, cRptPath, aNames);
            }
            this.@RebuildTableList();
            return lSuccess;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual Vulcan.__Usual Menu_AddTable(params Vulcan.__Usual[] d)
        {
            Vulcan.__Usual oWindow = (d != null && d.Length >= 1 ? d[0] : Vulcan.__Usual._NIL);
            Vulcan.__Usual aNames = (d != null && d.Length >= 2 ? d[1] : Vulcan.__Usual._NIL);
            rpRDDTable oTable;
            // Always adds a root table. On success the designer tree is updated, but only when the
            // window is a section configuration dialog.
            oTable = this.@AddTable((cWindow)Vulcan.__Usual.ToObject(oWindow), "", null, (Vulcan.__Array)aNames);
            if (oTable != null)
            {
                if (VulcanRTFuncs.Functions.@IsInstanceOf(Vulcan.__Usual.ToObject(oWindow), "RPBASESECTIONCFGDLG"))
                {
                    rpBaseSectionCFGDlg oDlg = (rpBaseSectionCFGDlg)Vulcan.__Usual.ToObject(oWindow);
                    oDlg.AddChild((rpBaseDataSourceItem)this.@oSection, oTable, -1, true);
                }
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Builds a temporary DBFCDX table for a sort the root table couldn't express as an index.
        /// Each row stores a record number per table (columns Table1..TableN, numeric 10,0)
        /// followed by the sort field values (Sort columns), indexed on an expression over those
        /// columns. Throws if no sort field can be resolved, or a wrapped exception if the printer
        /// signals Quit.
        /// </summary>
        public virtual bool CreateForeignSort(cPrinter oPrinter)
        {
            AliasContext oLocalStruct;
            string cSort;
            uint nPos;
            uint nMax;
            rpSortOrder oOrder;
            rpRDDField oFld;
            Vulcan.__Array aFld;
            rpRDDTable oTable;
            rpRDDTable oForeign;
            bool lDesc;
            Vulcan.__Array aFlds;
            Vulcan.__Array aTablesOri;
            Vulcan.__Array aFldsOri;
            int nSelect;
            uint nTableCount;
            uint nFieldCount;
            int nCount;
            bool lDICT;
            bool lAnsi;
            Vulcan.Error oError;
            oLocalStruct = new AliasContext();
            oLocalStruct.cAlias = "";
            PririZa.Functions.@SetReportProState(4283);
            aFlds = new Vulcan.__Array();
            aTablesOri = new Vulcan.__Array();
            aFldsOri = new Vulcan.__Array();
            nMax = VulcanRTFuncs.Functions.@ALen(this.@aTables);
            // Each table in the list contributes its result-set table, added only when AScan with
            // the alias-matching block finds no column with that alias yet.
            for (nPos = 1; nPos <= nMax; nPos++)
            {
                oTable = (rpRDDTable)Vulcan.__Usual.ToObject(this.@aTables.__GetElement((int)nPos - 1));
                oTable = oTable.@ResultSetTable;
                oLocalStruct.cAlias = ((string)("Table")) + CalvaVex_Classmate_Function.Functions.@Int2Str((int)nPos);
                if (VulcanRTFuncs.Functions.@AScan(aFlds, (Vulcan.Codeblock)new Codeblocks.AliasMatchBlock(oLocalStruct)) == 0)
                {
                    VulcanRTFuncs.Functions.@AAdd(aFlds, new Vulcan.__Array(new Vulcan.__Usual[] { oLocalStruct.@cAlias, "N", 10, 0 }));
                    VulcanRTFuncs.Functions.@AAdd(aTablesOri, oTable);
                }
            }
            cSort = "";
            lDesc = PririZa.Functions.@HasDescendingSort(this.@aSortOrder);
            nMax = VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
            // Sort columns are numbered by position in aSortOrder, so an unresolved order leaves a
            // gap: with three orders and the second unresolved, the columns are Sort1 and Sort3.
            for (nPos = 1; nPos <= nMax; nPos++)
            {
                oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement((int)nPos - 1));
                oFld = (rpRDDField)PririZa.Functions.@FindSortField(oOrder, this.@aFlds);
                if (oFld != null)
                {
                    aFld = new Vulcan.__Array(new Vulcan.__Usual[] { ((string)("Sort")) + CalvaVex_Classmate_Function.Functions.@Int2Str((int)nPos), oFld.@FieldType, oFld.@FieldLength, oFld.@FieldDecimals });
                    VulcanRTFuncs.Functions.@AAdd(aFlds, aFld);
                    VulcanRTFuncs.Functions.@AAdd(aFldsOri, oFld);
                    // If any order is descending, every term is wrapped in _rpSKD(...) or
                    // _rpSKA(...) so directions can mix. Otherwise the plain field expressions are
                    // concatenated. Each term is followed by "+".
                    if (lDesc)
                    {
                        cSort = ((string)cSort) + ((oOrder.@lDescending) ? "_rpSKD" : "_rpSKA");
                        cSort = ((string)cSort) + "(" + PririZa.Functions.@xFld2String((string)aFld.__GetElement(0), (string)aFld.__GetElement(1), (ushort)aFld.__GetElement(2), (ushort)aFld.__GetElement(3)) + ")";
                    }
                    else
                    {
                        cSort = ((string)cSort) + PririZa.Functions.@xFld2String((string)aFld.__GetElement(0), (string)aFld.__GetElement(1), (ushort)aFld.__GetElement(2), (ushort)aFld.__GetElement(3));
                    }
                    cSort = ((string)cSort) + "+";
                }
            }
            if (cSort.Length != 0)
            {
                // Drops the trailing "+": "x1+x2+" becomes "x1+x2".
                cSort = VulcanRTFuncs.Functions.@AllTrim(VulcanRTFuncs.Functions.@Left(cSort, (uint)(cSort.Length - 1)));
            }
            else
            {
                oError = new Vulcan.Error();
                oError.@Description = PririZa.Functions.@rpLangString(4145);
                throw oError;
            }
            // The current work area is saved and restored so creating and indexing the temporary
            // table doesn't change the caller's selection.
            nSelect = (int)VulcanRTFuncs.Functions.@VODBGetSelect();
            oForeign = new rpRDDTable(this, "DBFCDX", PririZa.Functions.@TempFile("DBF"), Vulcan.__Usual._NIL);
            VulcanRTFuncs.Functions.@DBCreate(oForeign.cTable, aFlds, "DBFCDX");
            oForeign.Use(Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false, false, false);
            VulcanRTFuncs.Functions.@VODBSetSelect(oForeign.nArea);
            oForeign.cTempNtx = (string)((Vulcan.__Usual)CalvaVex_Classmate_Function.Functions.@cmParseAllWoExt(((string)oForeign.cTable)) + VulcanRTFuncs.Functions.@DBOrderInfo(8));
            // The index helper reports whether it used binary collation; that result decides
            // whether dictionary and ANSI settings are turned off while rows are written.
            oForeign.lBinCollation = PririZa.Functions.@rpCreateBinaryIndex(oForeign.nArea, ((string)oForeign.cTempNtx), cSort, this.@lUniqueSort);
            oForeign.SetIndexTag("TEMP", oForeign.cTempNtx);
            VulcanRTFuncs.Functions.@VODBSetSelect(nSelect);
            nCount = 0;
            nTableCount = VulcanRTFuncs.Functions.@ALen(aTablesOri);
            nFieldCount = VulcanRTFuncs.Functions.@ALen(aFldsOri);
            // The original dictionary and ANSI settings are captured once and restored after each
            // row.
            lDICT = VulcanRTFuncs.Functions.@_SetDict();
            lAnsi = VulcanRTFuncs.Functions.@SetAnsi();
            // oForeign is still unset here (callers delete it first), so this walk goes through
            // the filtered root table, not the table being filled.
            this.@GoTop(oPrinter);
            while (!this.@EOF)
            {
                if (oForeign.lBinCollation)
                {
                    VulcanRTFuncs.Functions.@_SetDict(false);
                    VulcanRTFuncs.Functions.@SetAnsi(false);
                }
                // Each append and field write switches to the temporary area and back, leaving the
                // current area unchanged.
                VulcanRTFuncs.Functions.@__pushWorkarea(oForeign.nArea);
                VulcanRTFuncs.Functions.@VODBAppend(true);
                VulcanRTFuncs.Functions.@__popWorkarea();
                for (nPos = 1; nPos <= nTableCount; nPos++)
                {
                    oTable = (rpRDDTable)Vulcan.__Usual.ToObject(aTablesOri.__GetElement((int)nPos - 1));
                    VulcanRTFuncs.Functions.@__pushWorkarea(oForeign.nArea);
                    // Column nPos receives what FieldGet(0) returns for table nPos; ForeignPos
                    // later reads it back as a record number.
                    VulcanRTFuncs.Functions.@VODBFieldPut(nPos, oTable.@FieldGet(0));
                    VulcanRTFuncs.Functions.@__popWorkarea();
                }
                for (nPos = 1; nPos <= nFieldCount; nPos++)
                {
                    oFld = (rpRDDField)Vulcan.__Usual.ToObject(aFldsOri.__GetElement((int)nPos - 1));
                    VulcanRTFuncs.Functions.@__pushWorkarea(oForeign.nArea);
                    // Sort values follow the table columns, so sort field nPos goes to column
                    // nTableCount + nPos.
                    VulcanRTFuncs.Functions.@VODBFieldPut(nTableCount + nPos, oFld.@Value);
                    VulcanRTFuncs.Functions.@__popWorkarea();
                }
                if (oForeign.lBinCollation)
                {
                    VulcanRTFuncs.Functions.@_SetDict(lDICT);
                    VulcanRTFuncs.Functions.@SetAnsi(lAnsi);
                }
                this.@SkipNext(oPrinter);
                nCount++;
                // Quit is checked once every nYieldRate + 1 rows, not on every row.
                if (nCount > PririZa.Functions.@nYieldRate)
                {
                    if (oPrinter.@Quit)
                    {
                        throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
                    }
                    nCount = 0;
                }
            }
            // Navigation switches to the temporary table only after it is fully built.
            this.@oForeign = oForeign;
            this.@aForeign = aTablesOri;
            this.@nForeign = nTableCount;
            return true;
        }

        /// <summary>
        /// After a yes/no confirmation, removes a table: the root clears oPrimary, a child is taken
        /// out of its parent's list. The table is then closed, the lists rebuilt and the designer
        /// tree updated. Returns false only when the user declines.
        /// </summary>
        public virtual bool DeleteItem(cWindow oWindow, rpRDDTable oTable, Vulcan.__Array aNames)
        {
            rpRDDTable oParent;
            uint nPos;
            rpBaseSectionCFGDlg oDlg;
            if (!(PririZa.Functions.@YesNo(oWindow, PririZa.Functions.@rpLangString(4631), PririZa.Functions.@rpLangString(4632) + oTable.@cAbsName + PririZa.Functions.@rpLangString(4633))))
            {
                return false;
            }
            oParent = oTable.@oParent;
            if (oParent == null)
            {
                // oPrimary is cleared before Close, so a failure while closing still leaves the
                // data source without a root.
                this.@oPrimary = null;
                oTable.Close(aNames, true);
                this.@RebuildTableList();
                if (VulcanRTFuncs.Functions.@IsInstanceOf(oWindow, "RPBASESECTIONCFGDLG"))
                {
                    oDlg = (rpBaseSectionCFGDlg)oWindow;
                    oDlg.DeleteChild((rpBaseDataSourceItem)this.@oSection, 0, true);
                }
            }
            else
            {
                nPos = VulcanRTFuncs.Functions.@AScan(oParent.@aChildTables, oTable);
                if (nPos != 0)
                {
                    // ADel shifts the later elements down and leaves an empty slot at the end,
                    // which ASize then cuts off.
                    VulcanRTFuncs.Functions.@ADel(oParent.@aChildTables, nPos);
                    VulcanRTFuncs.Functions.@ASize(oParent.@aChildTables, VulcanRTFuncs.Functions.@ALen(oParent.@aChildTables) - 1);
                    oTable.Close(aNames, true);
                    this.@RebuildTableList();
                    if (VulcanRTFuncs.Functions.@IsInstanceOf(oWindow, "RPBASESECTIONCFGDLG"))
                    {
                        oDlg = (rpBaseSectionCFGDlg)oWindow;
                        // AScan is 1-based while the tree dialog takes a 0-based index, hence
                        // nPos-1.
                        oDlg.DeleteChild(oParent, (int)(nPos-1), false);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Produces a DataSource element with a ClassName attribute, a UniqueSort attribute only
        /// when true, a FilterExp element, a SortOrders list whose entries carry Descending only
        /// when true, and the root table's own XML when present.
        /// </summary>
        public virtual XElement ExportCfg2Xml(string cClassName = "rpDataSource")
        {
            bool lYes = true;
            PririZa.Functions.@SetReportProState(4107);
            #pragma warning disable
            var oXml = new XElement("DataSource");
            #pragma warning restore
            oXml.Add(new XAttribute("ClassName", cClassName));
            if(this.@lUniqueSort == lYes)
            {
                oXml.Add(new XAttribute("UniqueSort", "true"));
            }
            oXml.Add(new XElement("FilterExp", this.@cFilterExp));
            #pragma warning disable
            XElement oSortsXml = new XElement("SortOrders");
            #pragma warning restore
            var nMax = (uint)VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
            for (uint nPos = 1; nPos <= nMax; nPos++)
            {
                var oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement((int)nPos - 1));
                #pragma warning disable
                var oSortXml = new XElement("SortOrder");
                #pragma warning restore
                oSortXml.Add(new XAttribute("Name", oOrder.@cName));
                if (oOrder.@lDescending == lYes)
                {
                    oSortXml.Add(new XAttribute("Descending", "true"));
                }
                oSortsXml.Add(oSortXml);
            }
            oXml.Add(oSortsXml);
            if (!(this.@oPrimary == null))
            {
                oXml.Add(this.@oPrimary.ExportCfg2Xml());
            }
            return oXml;
        }

        public virtual bool ExportCfg(rpFileIO oFileIO, string cClassName = "rpDataSource")
        {
            string cIO;
            PririZa.Functions.@SetReportProState(4107);
            cIO = cClassName;
            oFileIO.Write(VulcanRTFuncs.Functions.@Str((uint)cIO.Length, 5, 0));
            oFileIO.Write(cIO);
            // Fixed two-character marker written between the class name and the settings block.
            oFileIO.Write("02");
            cIO = ((string)((string)this.@cFilterExp) + "\u0001");
            cIO = ((string)((string)cIO) + ((this.@lUniqueSort) ? "Y" : "N") + "\u0001");
            oFileIO.Write(VulcanRTFuncs.Functions.@Str((uint)cIO.Length, 10, 0));
            oFileIO.Write(cIO);
            var nMax = (uint)VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
            // The number of sort entries comes first so a reader knows how many length-prefixed
            // entries follow.
            oFileIO.Write(VulcanRTFuncs.Functions.@Str(nMax, 5, 0));
            for (uint nPos = 1; nPos <= nMax; nPos++)
            {
                var oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement((int)nPos - 1));
                cIO = ((string)((string)oOrder.@cName) + "\u0001");
                cIO = ((string)((string)cIO) + ((!(oOrder.@lDescending)) ? "N" : "Y") + "\u0001");
                oFileIO.Write(VulcanRTFuncs.Functions.@Str((uint)cIO.Length, 10, 0));
                oFileIO.Write(cIO);
            }
            // A 0 or 1 count tells whether the root table's configuration follows.
            if (this.@oPrimary == null)
            {
                oFileIO.Write(VulcanRTFuncs.Functions.@Str(0, 5, 0));
            }
            else
            {
                oFileIO.Write(VulcanRTFuncs.Functions.@Str(1, 5, 0));
                this.@oPrimary.ExportCfg(oFileIO);
            }
            return true;
        }

        public virtual rpRDDTable FindTable(string cName)
        {
            if (this.@oPrimary == null)
            {
                return null;
            }
            return this.@oPrimary.FindTable(cName);
        }

        public virtual Vulcan.__Array Fields
        {
            get
            {
                return this.@aFlds;
            }
        }

        /// <summary>
        /// Re-reads data for a trigger, using the same sort setup as PrepareData. If the root table
        /// reports no refresh, returns true and leaves the cursor where it was. Otherwise it
        /// discards the old temporary sort, builds a new one if needed and moves to the first
        /// record that passes the filter.
        /// </summary>
        public virtual bool RefreshDataOnTrigger(CalvaVex.Classmate.cPrinter oPrinter)
        {
            string cSort;
            PririZa.Functions.@SetReportProState(4109);
            if (this.@oPrimary == null)
            {
                this.@BOF = true;
                this.@EOF = true;
                return false;
            }
            if (VulcanRTFuncs.Functions.@ALen(this.@aSortOrder) != 0)
            {
                // BuildOptimizedSort returns an empty string when the root table can't sort
                // itself; that empty result together with existing orders is what triggers
                // CreateForeignSort below.
                cSort = (string)this.@oPrimary.BuildOptimizedSort(this.@aSortOrder, this.@lUniqueSort);
            }
            else
            {
                cSort = "";
            }
            if(this.@oPrimary.RefreshDataOnTrigger(cSort, this.@lUniqueSort))
            {
                if (this.@oForeign != null)
                {
                    this.@oForeign.DeleteTable();
                    this.@oForeign = null;
                    this.@aForeign = null;
                    this.@nForeign = 0;
                }
                if (VulcanRTFuncs.Functions.@Empty(cSort) && (VulcanRTFuncs.Functions.@ALen(this.@aSortOrder) != 0))
                {
                    this.@CreateForeignSort(oPrinter);
                }
                this.@BOF = false;
                this.@EOF = false;
                return this.@GoTop(oPrinter);
            }
            return true;
        }

        /// <summary>
        /// Setting the filter stores the text and recompiles the block. If there is no connected
        /// root table, the block stays always-true until InitExpressions or a later assignment
        /// compiles it.
        /// </summary>
        public virtual string FilterExpression
        {
            get
            {
                return this.@cFilterExp;
            }
            set
            {
                PririZa.Functions.@SetReportProErrorSuppression(false);
                PririZa.Functions.@SetReportProState(4132);
                this.@cFilterExp = value;
                this.@bFilterBlk = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.AlwaysTrueCheckBlock();
                if ((this.@oPrimary == null) || (!(this.@oPrimary.Connected)))
                {
                    return;
                }
                if (!(VulcanRTFuncs.Functions.@Empty(this.@cFilterExp)))
                {
                    this.@bFilterBlk = this.@oSection.ExpBlk(null, 0, null, 0, (string)this.@cFilterExp);
                    // The compiled block is tried once: a NIL block, or a result whose usual type
                    // isn't 8, is replaced by an always-true block and reported in an error
                    // dialog, so printing continues unfiltered.
                    if (this.@bFilterBlk == Vulcan.__Usual._NIL || (VulcanRTFuncs.Functions.@UsualType(PririZa.Functions.@ExecuteCodeBlock(this.@bFilterBlk)) != 8))
                    {
                        this.@bFilterBlk = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.AlwaysTrueGuardBlock();
                        Vulcan.Error oError = new Vulcan.Error();
                        oError.@Description = (PririZa.Functions.@rpLangString(4023) + this.@cFilterExp);
                        PririZa.Functions.@ShowErrorDlg(oError, true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves back one row without applying the filter. Returns false only when already at BOF;
        /// otherwise it clears both flags and returns true.
        /// </summary>
        public virtual bool SkipPrior()
        {
            if (this.@BOF)
            {
                return false;
            }
            PririZa.Functions.@SetReportProState(4113);
            this.@BOF = false;
            this.@EOF = false;
            if (this.@oForeign != null)
            {
                this.@oForeign.SkipPrior();
                // With a temporary sort, every source table is repositioned to the record numbers
                // stored in the new row.
                this.@ForeignPos();
            }
            else
            {
                this.@oPrimary.SkipPrior();
            }
            return true;
        }

        /// <summary>
        /// Marks the fields used by the sort orders and the filter in the caller's field array,
        /// then lets the table tree mark its own. Does nothing without a root table.
        /// </summary>
        public virtual void TagUsedFields(Vulcan.__Array aFlds, uint nFlds)
        {
            rpSortOrder oOrder;
            uint nPos;
            if (this.@oPrimary == null)
            {
                return;
            }
            var nMax = (uint)VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
            for (nPos = 1; nPos <= nMax; nPos++)
            {
                oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement((int)nPos - 1));
                PririZa.Functions.@TagUsedFields(aFlds, nFlds, oOrder.@cName);
            }
            PririZa.Functions.@TagUsedFields(aFlds, nFlds, this.@cFilterExp);
            this.@oPrimary.TagUsedFields(aFlds, nFlds);
        }

        /// <summary>
        /// For each of the first nForeign columns of the current temporary row, reads the stored
        /// value and moves the matching table in aForeign to that record.
        /// </summary>
        public virtual bool ForeignPos()
        {
            Vulcan.__Usual nRec = default(Vulcan.__Usual);
            uint nPos;
            rpRDDTable oTable;
            for (nPos = 1; nPos <= this.@nForeign; nPos++)
            {
                oTable = (rpRDDTable)Vulcan.__Usual.ToObject(this.@aForeign.__GetElement((int)nPos - 1));
                VulcanRTFuncs.Functions.@__pushWorkarea(this.@oForeign.nArea);
                VulcanRTFuncs.Functions.@VODBFieldGet(nPos, ref nRec);
                VulcanRTFuncs.Functions.@__popWorkarea();
                oTable.GoTo((int)nRec);
            }
            return true;
        }

        /// <summary>
        /// Moves to the first row and sets BOF true. With a temporary sort, EOF comes from that
        /// table; otherwise it comes from the root table, and without a root both flags stay true
        /// and it returns false. Then it skips the root table until the filter passes, the data
        /// ends or the printer quits. Returns true when positioned on a row.
        /// </summary>
        public virtual bool GoTop(CalvaVex.Classmate.cPrinter oPrinter)
        {
            int nCount;
            PririZa.Functions.@SetReportProState(4110);
            this.@BOF = true;
            this.@EOF = false;
            if (this.@oForeign != null)
            {
                this.@oForeign.GoTop();
                this.@ForeignPos();
                this.@EOF = this.@oForeign.EOF;
            }
            else if (this.@oPrimary == null)
            {
                this.@BOF = true;
                this.@EOF = true;
                return false;
            }
            else
            {
                this.@oPrimary.GoTop();
                this.@EOF = this.@oPrimary.EOF;
            }
            nCount = 0;
            // Quit is checked once every nYieldRate + 1 skipped rows; a quit ends the scan as EOF.
            while ((!(this.@EOF)) && (!(PririZa.Functions.@ExecuteCodeBlock(this.@bFilterBlk))))
            {
                if (this.@oPrimary.SkipNext(false))
                {
                    nCount++;
                    if (nCount > PririZa.Functions.@nYieldRate)
                    {
                        if (oPrinter.@Quit)
                        {
                            this.@EOF = true;
                            break;
                        }
                        nCount = 0;
                    }
                }
                else
                {
                    this.@EOF = true;
                    break;
                }
            }
            return !(this.@EOF);
        }

        /// <summary>
        /// Compiles the filter against the given field and variable arrays, using this object's
        /// oSection, then passes the same arguments to the table tree. Returns true even when
        /// compilation fails, because the always-true fallback keeps printing possible.
        /// </summary>
        public virtual bool InitExpressions(rpBaseSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars)
        {
            PririZa.Functions.@SetReportProState(4132);
            this.@bFilterBlk = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.AlwaysTrueFlagBlock();
            if (this.@oPrimary == null)
            {
                return true;
            }
            if (!(VulcanRTFuncs.Functions.@Empty(this.@cFilterExp)))
            {
                this.@bFilterBlk = this.@oSection.ExpBlk(aFlds, nFlds, aVars, nVars, (string)this.@cFilterExp);
                if (this.@bFilterBlk == Vulcan.__Usual._NIL || (VulcanRTFuncs.Functions.@UsualType(PririZa.Functions.@ExecuteCodeBlock(this.@bFilterBlk)) != 8))
                {
                    this.@bFilterBlk = (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.AlwaysTrueTestBlock();
                    Vulcan.Error oError = new Vulcan.Error();
                    oError.@Description = (PririZa.Functions.@rpLangString(4023) + this.@cFilterExp);
                    PririZa.Functions.@ShowErrorDlg(oError, true);
                }
            }
            this.@oPrimary.InitExpressions(oSection, aFlds, nFlds, aVars, nVars);
            return true;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual Vulcan.__Usual Menu_SetFilter(params Vulcan.__Usual[] d)
        {
            Vulcan.__Usual oWindow = (d != null && d.Length >= 1 ? d[0] : Vulcan.__Usual._NIL);
            Vulcan.__Usual aNames = (d != null && d.Length >= 2 ? d[1] : Vulcan.__Usual._NIL);
            // Opens the filter dialog on the given window; the result value is always NIL.
            this.@SetFilter((cWindow)Vulcan.__Usual.ToObject(oWindow));
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Each option is {caption, target, method symbol, flag}; the symbols name the Menu_
        /// methods above. Without a root table only the add-table entry is offered. Otherwise the
        /// sort and filter entries are flagged when sort orders exist or a filter is set.
        /// </summary>
        public override Vulcan.__Array MenuOptions
        {
            get
            {
                Vulcan.__Array aOptions;
                aOptions = new Vulcan.__Array();
                if (this.@oPrimary == null)
                {
                    VulcanRTFuncs.Functions.@AAdd(aOptions, new Vulcan.__Array(new Vulcan.__Usual[] { PririZa.Functions.@rpLangString(4773), this, new Vulcan.__Symbol("MENU_ADDTABLE"), false }));
                    return aOptions;
                }
                VulcanRTFuncs.Functions.@AAdd(aOptions, new Vulcan.__Array(new Vulcan.__Usual[] { PririZa.Functions.@rpLangString(4634), this, new Vulcan.__Symbol("MENU_SETSORTORDER"), (VulcanRTFuncs.Functions.@ALen(this.@aSortOrder) != 0) }));
                VulcanRTFuncs.Functions.@AAdd(aOptions, new Vulcan.__Array(new Vulcan.__Usual[] { PririZa.Functions.@rpLangString(4636), this, new Vulcan.__Symbol("MENU_SETFILTER"), ((!VulcanRTFuncs.Functions.@Empty(this.@cFilterExp))) }));
                return aOptions;
            }
        }

        /// <summary>
        /// Prepares the data before printing: drops any earlier temporary sort, then readies the
        /// root table. Sample mode skips sorting and filtering and leaves the cursor before the
        /// first row. A full run sorts (by index or temporary table) and ends with GoTop. Returns
        /// false without a root table.
        /// </summary>
        public virtual bool PrepareData(bool lSample, CalvaVex.Classmate.cPrinter oPrinter)
        {
            string cSort;
            PririZa.Functions.@SetReportProState(4109);
            if (this.@oForeign != null)
            {
                this.@oForeign.DeleteTable();
                this.@oForeign = null;
                this.@aForeign = null;
                this.@nForeign = 0;
            }
            if (this.@oPrimary == null)
            {
                this.@BOF = true;
                this.@EOF = true;
                return false;
            }
            if (lSample)
            {
                // Sample data takes no sort and no uniqueness, and GoTop isn't called, so BOF
                // stays true and EOF false.
                this.@oPrimary.PrepareData(lSample, "", false);
                this.@BOF = true;
                this.@EOF = false;
            }
            else
            {
                if (VulcanRTFuncs.Functions.@ALen(this.@aSortOrder) != 0)
                {
                    cSort = (string)this.@oPrimary.BuildOptimizedSort(this.@aSortOrder, this.@lUniqueSort);
                }
                else
                {
                    cSort = "";
                }
                this.@oPrimary.PrepareData(lSample, cSort, this.@lUniqueSort);
                if (VulcanRTFuncs.Functions.@Empty(cSort) && (VulcanRTFuncs.Functions.@ALen(this.@aSortOrder) != 0))
                {
                    this.@CreateForeignSort(oPrinter);
                }
                this.@BOF = false;
                this.@EOF = false;
                return this.@GoTop(oPrinter);
            }
            return true;
        }

        /// <summary>
        /// Picks a new root table; true when one was attached.
        /// </summary>
        public virtual bool SelectSource(cWindow oWindow, Vulcan.__Array aNames)
        {
            rpRDDTable oTable;
            oTable = this.@AddTable(oWindow, "", null, aNames);
            return (!(oTable == null));
        }

        /// <summary>
        /// The dialog's order and uniqueness replace the current ones only when it is confirmed.
        /// </summary>
        public virtual bool SetSortOrder(cWindow oWindow)
        {
            var oDlg = new rpSortOrderDlg(oWindow);
            if (oDlg.InitParams(this))
            {
                this.@aSortOrder = (Vulcan.__Array)oDlg.Order;
                this.@lUniqueSort = (bool)oDlg.Unique;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Advances one row, clearing BOF first. With a temporary sort it moves through that table
        /// and repositions the source tables, and the filter isn't applied again there. Otherwise
        /// it skips the root table and keeps skipping until the filter passes, the data ends or the
        /// printer quits.
        /// </summary>
        public virtual bool SkipNext(CalvaVex.Classmate.cPrinter oPrinter)
        {
            int nCount;
            this.@BOF = false;
            if (this.@EOF)
            {
                return false;
            }
            PririZa.Functions.@SetReportProState(4112);
            if (this.@oForeign != null)
            {
                this.@oForeign.SkipNext(true);
                this.@EOF = this.@oForeign.EOF;
                // ForeignPos also runs when the skip reaches EOF; it then reads whatever row the
                // temporary table is positioned on.
                this.@ForeignPos();
            }
            else
            {
                if (!(this.@oPrimary.SkipNext(true)))
                {
                    this.@EOF = true;
                    return false;
                }
                // Fast path: most rows pass the filter, so the yield loop is entered only after a
                // rejected row.
                if ((bool)PririZa.Functions.@ExecuteCodeBlock(this.@bFilterBlk))
                {
                    return !(this.@EOF);
                }
                nCount = 0;
                while ((!(this.@EOF)) && (!(PririZa.Functions.@ExecuteCodeBlock(this.@bFilterBlk))))
                {
                    if (this.@oPrimary.SkipNext(false))
                    {
                        nCount++;
                        if (nCount > PririZa.Functions.@nYieldRate)
                        {
                            if (oPrinter.@Quit)
                            {
                                this.@EOF = true;
                                break;
                            }
                            nCount = 0;
                        }
                    }
                    else
                    {
                        this.@EOF = true;
                    }
                }
            }
            return !(this.@EOF);
        }

        public virtual bool SortOrderUnique
        {
            get
            {
                return this.@lUniqueSort;
            }
            set
            {
                this.@lUniqueSort = value;
            }
        }

        /// <summary>
        /// Builds a multi-line summary separated by carriage returns: a localized title, then the
        /// sort order names joined by " + ", then the filter text.
        /// </summary>
        public override string StatusInfo
        {
            get
            {
                string cRetVal;
                rpSortOrder oOrder;
                uint nPos;
                cRetVal = ((string)PririZa.Functions.@rpLangString(4704) + PririZa.Functions.@rpLangString(4847) + "\r") + PririZa.Functions.@rpLangString(4639);
                var nMax = (uint)VulcanRTFuncs.Functions.@ALen(this.@aSortOrder);
                for (nPos = 1; nPos <= nMax; nPos++)
                {
                    if (nPos > 1)
                    {
                        cRetVal = ((string)((string)cRetVal) + " + ");
                    }
                    oOrder = (rpSortOrder)Vulcan.__Usual.ToObject(this.@aSortOrder.__GetElement((int)nPos - 1));
                    cRetVal = ((string)((string)cRetVal) + oOrder.@cName);
                }
                cRetVal = ((string)((string)cRetVal) + "\r") + PririZa.Functions.@rpLangString(4638) + this.@cFilterExp;
                return cRetVal;
            }
        }

        /// <summary>
        /// Returns a new array of cAbsName values in aTables order, so changing it doesn't affect
        /// the table list.
        /// </summary>
        public virtual Vulcan.__Array TableNames
        {
            get
            {
                Vulcan.__Array aNames;
                uint nMax;
                uint nPos;
                rpRDDTable oTable;
                aNames = new Vulcan.__Array();
                nMax = VulcanRTFuncs.Functions.@ALen(this.@aTables);
                for (nPos = 1; nPos <= nMax; nPos++)
                {
                    oTable = (rpRDDTable)Vulcan.__Usual.ToObject(this.@aTables.__GetElement((int)nPos - 1));
                    VulcanRTFuncs.Functions.@AAdd(aNames, oTable.@cAbsName);
                }
                return aNames;
            }
        }

        public virtual Vulcan.__Array Tables
        {
            get
            {
                return this.@aTables;
            }
        }

        #pragma warning disable
        /// <summary>
        /// Reads the DataSource XML shape that ExportCfg2Xml writes. A missing FilterExp gives an
        /// empty filter, and UniqueSort or Descending count only when exactly "true". Existing sort
        /// orders are cleared first. If a Table child is present, its ClassName attribute must
        /// exist (Value on a missing attribute throws). The class is then created and becomes the
        /// root before its own configuration is read. A creation failure throws an error rather
        /// than showing a dialog. Always returns true otherwise.
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml)
        {
            XElement oSortsXml;
            var oSortOrders = new List<XElement>();
            int nNumSorts;
            int nSortLoop;
            XElement oTableNode;
            rpRDDTable oChildTable;
            var cClassName = "";
            bool lRetVal;

            PririZa.Functions.SetReportProState(4118);

            this.cFilterExp = (oXml.Element("FilterExp") == null ? "" : oXml.Element("FilterExp").Value);

            this.lUniqueSort = ((oXml.Attribute("UniqueSort") == null ? "false" : oXml.Attribute("UniqueSort").Value) == "true");

            VulcanRTFuncs.Functions.ASize(this.aSortOrder, 0);
            oSortsXml = oXml.Element("SortOrders");
            if (!(oSortsXml == null))
            {
                oSortOrders.AddRange(oSortsXml.Elements("SortOrder"));
                nNumSorts = oSortOrders.Count;
                for (nSortLoop = 1; nSortLoop <= nNumSorts; nSortLoop++)
                {
                    var oOrder = new rpSortOrder();
                    oOrder.cName = (oSortOrders[nSortLoop - 1].Attribute("Name") == null ? "" : oSortOrders[nSortLoop - 1].Attribute("Name").Value);

                    oOrder.lDescending = ((oSortOrders[nSortLoop - 1].Attribute("Descending") == null ? "false" : oSortOrders[nSortLoop - 1].Attribute("Descending").Value) == "true");

                    VulcanRTFuncs.Functions.AAdd(this.aSortOrder, oOrder);
                }
            }

            oTableNode = oXml.Element("Table");
            if (!(oTableNode == null))
            {
                cClassName = oTableNode.Attribute("ClassName").Value;
                PririZa.Functions.LoadDataSourceClassDLL(cClassName);
                try
                {
                    oChildTable = (rpRDDTable)VulcanRTFuncs.Functions.CreateInstance(VulcanRTFuncs.Functions.String2Symbol("CalvaVex.ReportPro3." + cClassName), this, "", "", Vulcan.__Usual._NIL);
                }
                catch 
                {
                    Vulcan.Error oError = new Vulcan.Error();
                    oError.Description = PririZa.Functions.rpLangString(4035) + cClassName;
                    throw oError;
                }

                // oPrimary is assigned before the child imports, so the table is already the root
                // while its own configuration is read.
                oPrimary = oChildTable;

                oChildTable.ImportCfgFromXml(oTableNode);
            }

            lRetVal = true;
            return lRetVal;
        }
        #pragma warning restore
    
    }
}
