/*
 * Drives a dialog that edits how a child table is related to its parent table in a report.
 * InitParams loads the child table's parent and child expressions, index, tag and join type into
 * the controls, then shows the dialog. The button handlers change those controls. Picking an index
 * or a tag replaces the child expression with that order's key and disables free editing of it,
 * and Clear undoes this. The caller reads the results through the read-only properties, which come
 * straight from the control captions. oSection, oParentTbl and oChildTbl are set only in
 * InitParams, so every handler depends on InitParams having run first.
 */
using System;
using System.Collections.Generic;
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
    public partial class rpRDDRelationshipDlg : rpDialog
    {
        protected cGroupBox oDCParentGroup;
        protected cTextControl oDCParentRelText;
        protected cSpeedButton oCCChangeParentBtn;
        protected cGroupBox oDCChildGroup;
        protected cTextControl oDCChildRelText;
        protected cSpeedButton oCCChangeChildBtn;
        protected cTextControl oDCRelTypeText;
        protected cComboBox oDCRelTypeCombo;
        protected cGroupBox oDCIndexGroup;
        protected cTextControl oDCIndexText;
        protected cSpeedButton oCCChangeIndexBtn;
        protected cSpeedButton oCCClearBtn;
        protected cGroupBox oDCTagGroup;
        protected cTextControl oDCTagText;
        protected cSpeedButton oCCChangeTagBtn;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        /// <summary>
        /// Set in InitParams and passed to the expression builder, so that both expression editors
        /// work in the context of this report section.
        /// </summary>
        protected rpBaseSection oSection = null;
        protected rpRDDTable oParentTbl = null;
        protected rpRDDTable oChildTbl = null;
        /// <summary>
        /// Lets the user pick the child's index and tag, then shows that order's key expression as
        /// the child expression. With no data dictionary, the user picks a file in a file dialog.
        /// With a data dictionary, the user picks an index and tag from a list.
        /// </summary>
        public virtual void ChangeIndexBtn()
        {
            var cNtxExt = "";
            
            string cFile;
            var cNtxTag = "";
            string cFileFilter;
            // Both branches and the expression lookup below use the child table's work area, which
            // this context carries.
            var context = new WorkAreaContext();
            context.nArea = (uint)oChildTbl.nArea;
            
            // let the user choose the index file (or tag file for DBT, CDX and ADT tables)

            var cDataDict = oChildTbl.oDataSource.cDataDict;
            
            if (cDataDict == "")

            {
                // The index extension comes from the driver name. For example, "DBFNTX" gives "Ntx
                // …" as the filter label and "*.NTX" as the filter. ADSADT is handled separately
                // because its index files end in .adi.
                if (oChildTbl.cDriver == "ADSADT")
                {
                    cFileFilter = "*.adi";
                    cNtxExt = "ADI " + rpLangString(4649);
                }

                else
                {
                    cNtxExt = Proper(Right(oChildTbl.cDriver, 3)) + " " + rpLangString(4649);
                    cFileFilter = "*." + Upper(Right(oChildTbl.cDriver, 3));
                }

                var oDlg = new cOpenFileDialog(this);
                oDlg.Caption = rpLangString(4763) + " " + oChildTbl.cAbsName;
                oDlg.InitialDirectory = cmParseFilePath(oChildTbl.cTable);

                oDlg.Filters = new __Array(new __Usual[]
                {
                    new __Array(new __Usual[] {cNtxExt, cFileFilter}),
                    new __Array(new __Usual[] {rpLangString(4053), "*.*"})

                    // All files
                });

                // The validation codeblock is bound to the child's work area, so the chosen file
                // is checked against that area before the dialog closes.
                oDlg.CBValid = (Codeblock)new Codeblocks.IndexValidCodeblockAlt(context);
           
              
                if (!oDlg.Show())
                {
                    
                    // If they Cancel, don't change
                    return;

                }

                cFile = oDlg.File;

                // Order functions act on the current work area, so each lookup is wrapped in a
                // push and pop of the child area; this leaves the caller's selected area as it
                // was.
                __pushWorkarea(context.nArea);

                // The tag shown is the name of order 1 in the child area, in proper case.
                cNtxTag = Proper(OrdName(1));
                __popWorkarea();
            }


              // Let the user choose INDEX and TAG from the list.

            else

            {

                var oDlg = new rpDDIndexSelectDlg(this);

                // InitParams returning false is treated as a cancel, so nothing changes.
                if (!oDlg.InitParams(cDataDict, oChildTbl.cOrgName))
                {
                    return;
                }

                // If they hit cancel

                // Make sure indexes are all open

                if (!OpenRDDIndexValid(oDlg.Index, context.nArea))
                {
                    return;
                }

                cFile = oDlg.Index;
                cNtxTag = oDlg.Tag;

                __pushWorkarea(context.nArea);
                // Makes the chosen tag of the chosen index the active order, so the child area is
                // ordered by the picked tag.
                OrdSetFocus(cNtxTag, cFile);
                __popWorkarea();

            }


              // Refresh the text controls



            oDCIndexText.Caption = cFile;

            oDCTagText.Caption = cNtxTag;

            __pushWorkarea(context.nArea);
            // The child relation expression is replaced with the key expression of the chosen
            // order, which is why the manual Change Child button is disabled on the next line.
            oDCChildRelText.Caption = (string)DBOrderInfo(DBOI_EXPRESSION, cFile, cNtxTag);
            __popWorkarea();

                oCCChangeChildBtn.Enabled = false;

            oCCClearBtn.Enabled = true;

            // Tags are only offered for compound-index extensions, and only without a data
            // dictionary. For example, "sales.cdx" gives "CDX", which is found in the list, so the
            // tag button is enabled; "sales.ntx" leaves it disabled.
            oCCChangeTagBtn.Enabled = (InStr(Upper(Right(cFile, 3)), "CDX,MDX,ADI")
                                    && cDataDict == "");
        }

        public virtual string Index
        {
            get { return oDCIndexText.Caption; }
        }

        /// <summary>
        /// Opens the expression builder on the child table's fields, seeded with the current child
        /// expression, and keeps the new text only when the builder returns true.
        /// </summary>
        public virtual void ChangeChildBtn()
        {
      

            // Create the oCols object and pass it as a reference (or by pointer) so the
            // oExpBuilder() object can addtional custom fields to the list.

            __Array oCols = __Array.__ArrayNew(0);
            oChildTbl.AddFields2List(oCols);

            var oExpBuilder = new rpExpBuilderDlg(this);

            if (oExpBuilder.InitParams(rpLangString(4758),
                                       this.oSection, 
                                       oDCChildRelText.Caption, 
                                       true,
                                       false,
                                       0,
                                       false, 
                                       new __Array(new __Usual[] { oChildTbl }),
                                       oCols,
                                       GenFunctions(),
                                       null,
                                       null,
                                       true) == true)
            {
                oDCChildRelText.Caption = oExpBuilder.Expression;
            }

        }

        /// <summary>
        /// Lets the user pick another tag within the current index. On confirmation, it reloads the
        /// child expression from that tag's key in the child work area and locks manual editing of
        /// it, as ChangeIndexBtn does.
        /// </summary>
        public virtual void ChangeTagBtn()
        {
            int nArea = this.oChildTbl.nArea;

            var oDlg = new rpRDDTagDlg(this);

            if (oDlg.InitParams(nArea, oDCIndexText.Caption, oDCTagText.Caption, false) == true)
            {
                oDCTagText.Caption = Proper(oDlg.Tag);

                __pushWorkarea(nArea);

                oDCChildRelText.Caption = (string)DBOrderInfo(DBOI_EXPRESSION, oDCIndexText.Caption, oDCTagText.Caption);

                __popWorkarea();

                oCCChangeChildBtn.Enabled = false;

                oCCClearBtn.Enabled = true;

            }

        }

        /// <summary>
        /// Does the same as ChangeChildBtn for the parent side: it offers only the parent table's
        /// fields and writes back to the parent expression text.
        /// </summary>
        public virtual void ChangeParentBtn()
        {
     

            // Create the oCols object and pass it as a reference (or by pointer) so the
            // oExpBuilder() object can addtional custom fields to the list.

            __Array oCols = __Array.__ArrayNew(0);
            oParentTbl.AddFields2List(oCols);

            var oExpBuilder = new rpExpBuilderDlg(this);

            if (oExpBuilder.InitParams(rpLangString(4762),
                                       this.oSection,
                                       oDCParentRelText.Caption,
                                       true,
                                       false,
                                       0,
                                       false,
                                       new __Array(new __Usual[] { oParentTbl }), 
                                       oCols, 
                                       GenFunctions(),
                                       null,
                                       null,
                                       true) == true)
            {
                oDCParentRelText.Caption = oExpBuilder.Expression;
            }

        }

        
    public virtual string ChildRelationExpression
        {
            get { return oDCChildRelText.Caption; }
        }

        /// <summary>
        /// Fills the dialog from oChildTable and shows it. It returns true only when Result is 1
        /// once Show returns. lAllowNtx false turns off every index-related button, whatever the
        /// earlier checks decided.
        /// </summary>
        public virtual bool InitParams(rpBaseSection oSection, rpRDDTable oParentTable, rpRDDTable oChildTable, bool lAllowNtx)
        {
            cHelpTopic = "Table Relationships";
            this.oSection = oSection;

            oParentTbl = oParentTable;
            oChildTbl = oChildTable;
            
            // Translate dialog
            
            Caption = rpLangString(4757);

            this.oDCParentGroup.Caption = rpLangString(4762) + "  (" + oParentTbl.cAbsName + ")";

            this.oDCChildGroup.Caption = rpLangString(4758) + "  (" + oChildTbl.cAbsName + ")";

            oDCRelTypeText.Caption = rpLangString(4765);

            this.oDCIndexGroup.Caption = rpLangString(4759);

            this.oDCTagGroup.Caption = rpLangString(4764);

            this.oCCChangeIndexBtn.Caption = rpLangString(4539);

            this.oCCClearBtn.Caption = rpLangString(4535);

            this.oCCChangeTagBtn.Caption = rpLangString(4534);

            this.oCCOkBtn.Caption = rpLangString(4005);

            this.oCCCancelBtn.Caption = rpLangString(4002);

            // Set control values

            oDCParentRelText.Caption = oChildTbl.cParentExp;

            oDCChildRelText.Caption = oChildTbl.cRelationExp;

            oDCIndexText.Caption = oChildTbl.cNtx;

            oDCTagText.Caption = oChildTbl.cNtxTag;

            // The combo item values "1" and "0" are what the child table's cJoinType is matched
            // against to preselect the join type.
            oDCRelTypeCombo.AddItem(rpLangString(4761), "1");
            oDCRelTypeCombo.AddItem(rpLangString(4760), "0");

            oDCRelTypeCombo.CurrentItemValue = oChildTable.cJoinType;

            // Determine level of control based on driver type, and whether or not TAG makes sense
            // for an FoxPro index

            if ((!Empty(oDCIndexText.Caption) == true && InStr(Upper(Right(oChildTbl.cDriver, 3)), "CDX,MDX,ADT")))
            {
                oCCChangeTagBtn.Enabled = true;
                if (Empty(oDCTagText.Caption))
                {
                    oDCTagText.Caption = rpLangString(4772);
                }
            }
              else
            {
                oCCChangeTagBtn.Enabled = false;
              }
 


            // Gray the Change Child button when a tag is set

            if ((Empty(oDCTagText.Caption) || oDCTagText.Caption == rpLangString(4772)))
            {
                oCCChangeChildBtn.Enabled = true;
            }
            
            else
            {
                oCCChangeChildBtn.Enabled = false;
            }

            // And gray the Clear button unless THEY HAVE SET an index.

            if ((Empty(oDCIndexText.Caption) || oDCTagText.Caption == rpLangString(4772)))
            {
                oCCClearBtn.Enabled = false;
            }

            else
            {
                oCCClearBtn.Enabled = true;
            }


            // This runs after the checks above so that it overrides them.
            if (!lAllowNtx)
            {
                oCCChangeIndexBtn.Enabled = false;
                oCCClearBtn.Enabled = false;
                oCCChangeTagBtn.Enabled = false;
            }

            // Hide TAG choosing when using Data Dictionary RDD
            if (oChildTbl.oDataSource.cDataDict != "")
            {
                oCCChangeTagBtn.Hide();
            }

            Show();

            return (Result == 1);

        }

        /// <summary>
        /// Drops the user's index and tag choice and reverts to the child table's default index via
        /// SetDfltIndex. Only the index text is reloaded from the table; the tag stays empty, or
        /// becomes the placeholder when a default index exists. Manual child expression editing is
        /// re-enabled.
        /// </summary>
        public virtual void ClearBtn()
        {

            oDCIndexText.Caption = "";
            oDCTagText.Caption = "";
            oChildTbl.SetDfltIndex();

            oDCIndexText.Caption = oChildTbl.cNtx;
            if (Empty(oDCIndexText.Caption))
            {
                oCCChangeTagBtn.Enabled = false;
            }
            else
            {
                if (Empty(oDCTagText.Caption))
                {
                    oDCTagText.Caption = rpLangString(4772);
                }
            }

            oCCChangeChildBtn.Enabled = true;
            oCCClearBtn.Enabled = false;

        }


        public virtual string ParentRelationExpression
        {
            get { return oDCParentRelText.Caption; }
        }

        public virtual string RelationType
        {
            get { return (string)uRelationType; }
        }

        /// <summary>
        /// Turns the placeholder caption back into an empty string, so callers never receive the
        /// localized placeholder as a tag name.
        /// </summary>
        public virtual string Tag
        {
            get
            {
                if (oDCTagText.Caption == rpLangString(4772))
                {
                    return "";
                }
                else
                {
                    return oDCTagText.Caption;
                }
            }
        }
    }
}
