/*
 * Lets the user edit the parts of an SQL SELECT for an rpSQLQuery on a set of tabs, preview the
 * generated statement, and run it as a test. InitParams sets the captions, hands the query to the
 * statement and parameter tabs, shows the dialog and returns true only when Result is 1. The
 * statement parts are read as trimmed text from the statement tab's edit controls. Distinct,
 * NullAsDefault and SQLParams read the live controls while the window handle exists, and
 * afterwards return the values OnClose saved. The SQL preview and TestBtn build the statement the
 * same way, deriving ORDER BY from the data source's sort when no sort text is typed.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static BrariRo.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
    public partial class rpSQLSelectDlg : rpDialog 
    {

        /// <summary>
        /// Pages 0, 1 and 2 get their captions in InitParams; OnTabControlSelectionChange checks
        /// whether the selected page is the SQL tab to refresh the preview.
        /// </summary>
        protected CalvaVex.Classmate.cTabControl oDCTabControl;
        protected rpSQLSelectTab oTPRPSQLSELECTTAB;
        protected rpSQLParamTab oTPRPSQLPARAMTAB;
        protected rpSQLShowSQLTab oTPRPSQLSHOWSQLTAB;
        protected CalvaVex.Classmate.cPushButton oCCTestBtn;
        protected CalvaVex.Classmate.cPushButton oCCOKBtn;
        protected CalvaVex.Classmate.cPushButton oCCCancelBtn;
        /// <summary>
        /// Set by InitParams; its oDataSource, aFlds, cSQLColDelim and oConnection feed both
        /// statement building and TestBtn.
        /// </summary>
        protected rpSQLQuery oSQLQuery; // Datasource which calls dialog
        /// <summary>
        /// Null after a cancelled close; SQLParams returns it once the window handle is zero.
        /// </summary>
        protected __Array aSQLParams; // copy a pointer when OK is pressed
        /// <summary>
        /// Check box states saved by OnClose when Result is 1, so Distinct and NullAsDefault can
        /// answer after the window is gone; false until then.
        /// </summary>
        protected bool lKeptDistinct, lKeptNullAsDefault;

        public virtual string Delimiter 
        {
            get
            {
                // Passed to CreateSQLSelectStatement and briefly put into oSQLQuery.cSQLColDelim
                // while the sort clause is built.
                return AllTrim(oTPRPSQLSELECTTAB.oDCDelimiterEdit.TextValue);
            }
        }

        /// <summary>
        /// Check DISTINCT button
        /// </summary>
        public virtual bool Distinct 
        {
            get
            {
                // With no window handle the saved lKeptDistinct is returned instead of the check
                // box.
                return hWnd == IntPtr.Zero ? lKeptDistinct : oTPRPSQLSELECTTAB.oDCDistinctBtn.Checked;
            }
        }

        /// <summary>
        /// Filter statement
        /// </summary>
        public virtual string Filter
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCFilterEdit.TextValue);
            }
        }

        /// <summary>
        /// The query must be stored and passed to both tabs before Show; the return value is true
        /// only when Result is 1, the same value OnClose treats as OK.
        /// </summary>
        public virtual bool InitParams(rpSQLQuery oSQLQuery)
        {
            cHelpTopic               = "SQL Select Statement";
            this.Caption             = rpLangString(4873);             // SQL Select Statement
            oCCTestBtn.Caption       = rpLangString(4890);             // &Test statement
            oCCOKBtn.Caption         = rpLangString(4005);             // &OK
            oCCCancelBtn.Caption     = rpLangString(4002);             // Cancel
            oDCTabControl.SetTabCaption(0, rpLangString(5052));  // &Statement
            oDCTabControl.SetTabCaption(1, rpLangString(5053));  // &Parameters
            oDCTabControl.SetTabCaption(2, rpLangString(5054));  // SQL
            this.oSQLQuery = oSQLQuery;
            oTPRPSQLSELECTTAB.InitParams(oSQLQuery);
            oTPRPSQLPARAMTAB.InitParams(oSQLQuery);
            this.Show(1);
            return this.Result == 1;
        }

        public virtual string From
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCTablesEdit.TextValue));
            }
        }

        public virtual string GroupBy
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCGroupByEdit.TextValue));
            }
        }

        public virtual string Having
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCHavingEdit.TextValue);
            }
        }

        public virtual bool NullAsDefault
        {
            get
            {
                // With no window handle the saved lKeptNullAsDefault is returned instead of the
                // check box.
                return hWnd == IntPtr.Zero ? lKeptNullAsDefault : oTPRPSQLSELECTTAB.oDCNullAsDefault.Checked;
            }
        }

        /// <summary>
        /// Copy a pointer to the internal array of parameters
        /// </summary>
        public override int OnClose(cEvent oEvent)
        {
            // On OK the parameter array and both check box states are saved before base.OnClose
            // runs; on any other Result the array is dropped, so SQLParams later returns null.
            if (this.Result == 1)
            {
                // Parameters may have been changed so we must copy the pointer before the child dlg is destroyed
                aSQLParams = oTPRPSQLPARAMTAB.SQLParams;
                lKeptDistinct = Distinct;               // the check boxes go with the window
                lKeptNullAsDefault = NullAsDefault;
            }
            else
            {
                aSQLParams = null;
            }
            return base.OnClose(oEvent);
        }

        public override int OnTabControlSelectionChange(cTabControlSelectionChangeEvent oEvent)
        {

            string cOrderBy, cDelim, cStmt;
            bool lDistinct;
            rpDataSource oDataSource;
            __Array aParams = __Array.__ArrayNew(0);

            // Acts only once the switch has finished (not while IsChanging) and only when the SQL
            // tab is the newly selected page, rebuilding the preview each time it is shown.
            if (!oEvent.IsChanging && oDCTabControl.SelectedTabPage == oTPRPSQLSHOWSQLTAB)
            {
                cOrderBy = OrderBy;
                // With no typed sort, and this query as its data source's primary with a nonempty
                // aSortOrder, the sort comes from the data source; e.g. an empty Sort box,
                // lUniqueSort true and a nonempty built clause give DISTINCT even with the
                // Distinct box unchecked. A typed sort uses only the box.
                if (Empty(cOrderBy))
                {
                    lDistinct   = false;
                    oDataSource = oSQLQuery.oDataSource;
                    if (oDataSource.oPrimary == oSQLQuery && ALen(oDataSource.aSortOrder) != 0)
                    {
                        // The dialog's delimiter replaces the query's cSQLColDelim only for the
                        // BuildOptimizedSort call and is then put back, leaving the query's
                        // setting unchanged.
                        cDelim = oSQLQuery.cSQLColDelim;
                        oSQLQuery.cSQLColDelim = Delimiter;
                        cOrderBy = oSQLQuery.BuildOptimizedSort(oDataSource.aSortOrder, oDataSource.lUniqueSort);
                        oSQLQuery.cSQLColDelim = cDelim;
                        if (!Empty(cOrderBy))
                        {
                            lDistinct = oDataSource.lUniqueSort;
                        }
                    }
                    // A checked Distinct box forces DISTINCT whatever the sort's uniqueness.
                    if (Distinct)
                    {
                        lDistinct = true;
                    }
                }
                else
                {
                    lDistinct = Distinct;
                }
                // The second flag is true here and false in TestBtn; the final array is a fresh
                // empty one not read afterwards.
                cStmt = CreateSQLSelectStatement(false, true, lDistinct, UserCols,
                                                  oSQLQuery.aFlds, From, Where, Filter, GroupBy, Having, SQLUnion,
                                                  cOrderBy, Delimiter, SQLParams, aParams);
                oTPRPSQLSHOWSQLTAB.oDCSQLEdit.TextValue = cStmt;
            }
            return base.OnTabControlSelectionChange(oEvent);
        }

        public virtual string OrderBy
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCSortEdit.TextValue));
            }
        }

        /// <summary>
        /// Return array of SQL parameters
        /// </summary>
        public virtual __Array SQLParams 
        {
            get
            {
                // While the dialog is open this is the parameter tab's live array; after closing
                // it is the pointer saved by OnClose.
                if (hWnd == IntPtr.Zero)
                {
                    return aSQLParams;
                }
                else
                {
                    return oTPRPSQLPARAMTAB.SQLParams;
                }
            }
        }

        public virtual rpSQLQuery SQLQuery
        {
            get
            {
                return oSQLQuery;
            }
        }

        public virtual string SQLUnion
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCUnionEdit.TextValue);
            }
        }

        /// <summary>
        /// Execute user's statement and inform user
        /// </summary>
        public virtual void TestBtn()
        {
            // Sets every parameter's value, builds the statement the same way as the SQL preview,
            // runs it on a new rpSQLStatement over the query's connection, and reports success or
            // the error's description.
            __Array aParams = __Array.__ArrayNew(0);
            __Array aCodeBlocks = __Array.__ArrayNew(0);
            uint i, nCount;
            rpSQLParameter oParam;
            string cOrderBy, cDelim, cStmt;
            bool lDistinct;
            rpDataSource oDataSource;

            // Initialize code blocks in case they are used
            oDataSource = oSQLQuery.oDataSource;
            aParams = SQLParams;
            nCount  = ALen(aParams);
            // The loop counts from 1 and converts to a 0-based index for __GetElement; with no
            // parameters it does not run.
            for (i = 1; i <= nCount; i++)
            {
                oParam = (rpSQLParameter)__Usual.ToObject(aParams.__GetElement((int)i - 1));
                // Each parameter's value comes from executing its bBlk code block before the
                // statement text is created.
                oParam.SetValue(ExecuteCodeBlock(oParam.bBlk), 0);
            }

            // Create statement
            cOrderBy = OrderBy;
            if (Empty(cOrderBy))
            {
                lDistinct   = false;
                oDataSource = oSQLQuery.oDataSource;
                if (oDataSource.oPrimary == oSQLQuery && ALen(oDataSource.aSortOrder) != 0)
                {
                    cDelim = oSQLQuery.cSQLColDelim;
                    oSQLQuery.cSQLColDelim = Delimiter;
                    cOrderBy = oSQLQuery.BuildOptimizedSort(oDataSource.aSortOrder, oDataSource.lUniqueSort);
                    oSQLQuery.cSQLColDelim = cDelim;
                    if (!Empty(cOrderBy))
                    {
                        lDistinct = oDataSource.lUniqueSort;
                    }
                }
                if (Distinct)
                {
                    lDistinct = true;
                }
            }
            else
            {
                lDistinct = Distinct;
            }
            // Unlike the preview, this call gets the parameter array taken from SQLParams and an
            // aCodeBlocks array that is later passed to Execute.
            cStmt = CreateSQLSelectStatement(false, false, lDistinct, UserCols,
                                              oSQLQuery.aFlds, From, Where, Filter, GroupBy, Having, SQLUnion,
                                              cOrderBy, Delimiter, aParams, aCodeBlocks);
            rpSQLStatement oStmt;
            // The previous pointer is kept and restored after the statement is closed, so the
            // dialog's pointer ends as it started.
            cPointer oOldPointer = this.Pointer;
            this.Pointer = new cPointer((__Usual)(IntPtr)32514);
            oStmt = new rpSQLStatement(oSQLQuery.oConnection);
            oStmt.SetStatementOption(1, 1);

            if (oStmt.Execute(cStmt, aCodeBlocks))
            {
                InfoMsg(this, rpLangString(5063), rpLangString(4876)); // Test SQL Statement, Statement is OK
            }
            else
            {
                Error oError;
                oError = oStmt.Error;
                ErrorMsg(this, rpLangString(5063), oError.Description); // Test SQL Statement
            }
            oStmt.Close();
            this.Pointer = oOldPointer;
        }

        public virtual string UserCols
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCColEdit.TextValue));
            }
        }

        public virtual string Where
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCRelEdit.TextValue);
            }
        }

    }

}
