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
    public class rpSQLSelectDlg : rpDialog 
    {

        protected CalvaVex.Classmate.cTabControl oDCTabControl;
        protected rpSQLSelectTab oTPRPSQLSELECTTAB;
        protected rpSQLParamTab oTPRPSQLPARAMTAB;
        protected rpSQLShowSQLTab oTPRPSQLSHOWSQLTAB;
        protected CalvaVex.Classmate.cPushButton oCCTestBtn;
        protected CalvaVex.Classmate.cPushButton oCCOKBtn;
        protected CalvaVex.Classmate.cPushButton oCCCancelBtn;
        protected rpSQLQuery oSQLQuery; // Datasource which calls dialog
        protected __Array aSQLParams; // copy a pointer when OK is pressed

        public override string Delimiter 
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCDelimiterEdit.TextValue);
            }
        }

        /// <summary>
        /// Check DISTINCT button
        /// </summary>
        public override bool Distinct 
        {
            get
            {
                return oTPRPSQLSELECTTAB.oDCDistinctBtn.Checked;
            }
        }

        /// <summary>
        /// Filter statement
        /// </summary>
        public override string Filter
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCFilterEdit.TextValue);
            }
        }

        public override bool InitParams(rpSQLQuery oSQLQuery)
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

        public override string From
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCTablesEdit.TextValue));
            }
        }

        public override string GroupBy
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCGroupByEdit.TextValue));
            }
        }

        public override string Having
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCHavingEdit.TextValue);
            }
        }

        public override bool NullAsDefault
        {
            get
            {
                return oTPRPSQLSELECTTAB.oDCNullAsDefault.Checked;
            }
        }

        /// <summary>
        /// Copy a pointer to the internal array of parameters
        /// </summary>
        public override int OnClose(cEvent oEvent)
        {
            if (this.Result == 1)
            {
                // Parameters may have been changed so we must copy the pointer before the child dlg is destroyed
                aSQLParams = oTPRPSQLPARAMTAB.SQLParams;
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

            if (!oEvent.IsChanging && oDCTabControl.SelectedTabPage == oTPRPSQLSHOWSQLTAB)
            {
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
                cStmt = CreateSQLSelectStatement(false, true, lDistinct, UserCols,
                                                  oSQLQuery.aFlds, From, Where, Filter, GroupBy, Having, SQLUnion,
                                                  cOrderBy, Delimiter, SQLParams, aParams);
                oTPRPSQLSHOWSQLTAB.oDCSQLEdit.TextValue = cStmt;
            }
            return base.OnTabControlSelectionChange(oEvent);
        }

        public override string OrderBy
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCSortEdit.TextValue));
            }
        }

        /// <summary>
        /// Return array of SQL parameters
        /// </summary>
        public override __Array SQLParams 
        {
            get
            {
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

        public override rpSQLQuery SQLQuery
        {
            get
            {
                return oSQLQuery;
            }
        }

        public override string SQLUnion
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCUnionEdit.TextValue);
            }
        }

        /// <summary>
        /// Execute user's statement and inform user
        /// </summary>
        public override void TestBtn()
        {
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
            for (i = 1; i <= nCount; i++)
            {
                oParam = (rpSQLParameter)__Usual.ToObject(aParams.__GetElement((int)i - 1));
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
            cStmt = CreateSQLSelectStatement(false, false, lDistinct, UserCols,
                                              oSQLQuery.aFlds, From, Where, Filter, GroupBy, Having, SQLUnion,
                                              cOrderBy, Delimiter, aParams, aCodeBlocks);
            rpSQLStatement oStmt;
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

        public override string UserCols
        {
            get
            {
                return (AllTrim(oTPRPSQLSELECTTAB.oDCColEdit.TextValue));
            }
        }

        public override string Where
        {
            get
            {
                return AllTrim(oTPRPSQLSELECTTAB.oDCRelEdit.TextValue);
            }
        }

    }

}
