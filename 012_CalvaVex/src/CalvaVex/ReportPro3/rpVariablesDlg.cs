/*
 * Implements a dialog for editing a report section's variables, plus the base class for report
 * wizard tabs. InitParams fills the list with clones of the section's variables, points
 * oSection.aVars at those clones and fills both level combo boxes. It then shows the dialog and
 * returns whether it ended with result 1. While the dialog is open, the Validate* methods check
 * the entry at nCurrentEle and write into it before the selection may move or the dialog may
 * close. OnClose restores the section's original array and leaves the edited list in Variables.
 * rpwBaseTab reaches its wizard, designer, report and section through its parent window and
 * supplies empty hooks for subclasses to override.
 */
using Vulcan;
using CalvaVex.Classmate;

using System.Runtime.InteropServices;

using RTFuncs = VulcanRTFuncs.Functions;
using RpFuncs = PririZa.Functions;
using CmFuncs = CalvaVex_Classmate_Function.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpVariablesDlg : rpDialog
	{
		public rpVariablesDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpVariablesDlg", true))
		{
			// Controls form one column at x 10, each row 26 units below the previous one. OK and
			// Cancel take ids 1 and 2 and share the bottom row.
			oDCVariableList = new cDragDropListBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 120));
			oDCNameText = new cTextControl(rpDlgLayout.Ctl(this, 101, 10, 136, 300, 22));
			oDCNameEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 102, 10, 162, 300, 22));
			oDCResetText = new cTextControl(rpDlgLayout.Ctl(this, 103, 10, 188, 300, 22));
			oDCResetLevel = new cComboBox(rpDlgLayout.Ctl(this, 104, 10, 214, 300, 150));
			oDCInitText = new cTextControl(rpDlgLayout.Ctl(this, 105, 10, 240, 300, 22));
			oDCInitialValueEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 106, 10, 266, 300, 22));
			oCCIniExpBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 107, 10, 292, 300, 24));
			oDCUpdateText = new cTextControl(rpDlgLayout.Ctl(this, 108, 10, 320, 300, 22));
			oDCUpdateLevel = new cComboBox(rpDlgLayout.Ctl(this, 109, 10, 346, 300, 150));
			oDCExpText = new cTextControl(rpDlgLayout.Ctl(this, 110, 10, 372, 300, 22));
			oDCExpressionEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 111, 10, 398, 300, 22));
			oCCExpBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 112, 10, 424, 300, 24));
			oCCNewBtn = new cPushButton(rpDlgLayout.Ctl(this, 113, 10, 452, 300, 24));
			oCCDeleteBtn = new cPushButton(rpDlgLayout.Ctl(this, 114, 10, 480, 300, 24));
			oCCOKBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 508, 80, 24));
			oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 508, 80, 24));
		}

		protected cDragDropListBox oDCVariableList;
		protected cTextControl oDCNameText;
		protected cSingleLineEdit oDCNameEdit;
		protected cTextControl oDCResetText;
		protected cComboBox oDCResetLevel;
		protected cTextControl oDCInitText;
		protected cSingleLineEdit oDCInitialValueEdit;
		protected cSpeedButton oCCIniExpBtn;
		protected cTextControl oDCUpdateText;
		protected cComboBox oDCUpdateLevel;
		protected cTextControl oDCExpText;
		protected cSingleLineEdit oDCExpressionEdit;
		protected cSpeedButton oCCExpBtn;
		protected cPushButton oCCNewBtn;
		protected cPushButton oCCDeleteBtn;
		protected cPushButton oCCOKBtn;
		protected cPushButton oCCCancelBtn;
		protected rpSection oSection;
		protected Vulcan.__Array aSaveVars;
		protected int nCurrentEle;
        public virtual void EnableControls()
		{
            // The update expression and its builder button are off when the update level is
            // CONSTANT, because ValidateVar clears the update expression in that case.
            bool lEnable = !(oDCUpdateLevel.CurrentItemValue == (__Usual)new Vulcan.__Symbol("CONSTANT"));
            oDCExpressionEdit.Enabled = lEnable;
            oCCExpBtn.Enabled = lEnable;
        }
        public virtual void IniExpBtn()
		{
            // The name must pass validation before the builder opens. The builder's result is
            // written back only when its InitParams returns true, and it is not checked until the
            // next validation.
            if (ValidateName())
            {
                rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg((__Usual)this);
                if (oExpBuilderDlg.InitParams(RpFuncs.rpLangString(4917u), (rpBaseSection)oSection, oDCInitialValueEdit.TextValue, true, false, 0, false, oSection.Tables, oSection.Fields, RpFuncs.GenFunctions(), oSection.Variables, null, true))
                {
                    oDCInitialValueEdit.TextValue = oExpBuilderDlg.Expression;
                }
            }
        }
        /// <summary>
        /// Rebuilds the working array in list-box display order and stores each variable's 1-based
        /// position in nIniPos. For three items A, B, C, their nIniPos values become 1, 2 and 3.
        /// ValidateName indexes oSection.aVars by list position, so callers reassign oSection.aVars
        /// from this method after any add or delete.
        /// </summary>
        public virtual Vulcan.__Array _GetVars()
		{
            Vulcan.__Array oCurrentVariableArray = Vulcan.__Array.__ArrayNew(0);
            for (int i = 0; i <= (oDCVariableList.ItemCount - 1); i++)
			{
                rpVariable aVariable = (rpVariable)__Usual.ToObject(oDCVariableList.GetItemValue((uint)i));
                RTFuncs.AAdd(oCurrentVariableArray, __Usual.op_Implicit((object)aVariable));
                aVariable.nIniPos = (uint)RTFuncs.ALen(oCurrentVariableArray);
			}
            return oCurrentVariableArray;
        }
        public virtual void AddBlankVar()
		{
            // The new item has empty display text and a fresh variable built from the section's
            // nID. Selecting it and loading the edits puts the empty name straight into the
            // editor.
            oDCVariableList.AddItem("", __Usual.op_Implicit((object)new rpVariable((__Usual)oSection.nID)));
            oSection.aVars = _GetVars();
            nCurrentEle = oDCVariableList.ItemCount - 1;
            oDCVariableList.CurrentItemNo = nCurrentEle;
            LoadEdits();
            oDCNameEdit.SetFocus();
        }
        public virtual void DeleteBtn()
		{
            int nCurrentRec = oDCVariableList.CurrentItemNo;
            // CurrentItemNo is -1 when nothing is selected. The entry being deleted is not
            // validated first.
            if (nCurrentRec > -1)
			{
                oDCVariableList.DeleteItem((uint)nCurrentRec);
                if (oDCVariableList.ItemCount == 0)
				{
                    AddBlankVar();
				}
                else
				{
                    oSection.aVars = _GetVars();
                    // Keeps the same index, clamped to the new last item. With three items and
                    // index 2 deleted, two remain and the selection becomes min(1, 2) = 1.
                    nCurrentEle =(int) RTFuncs.Min((__Usual)(oDCVariableList.ItemCount - 1), (__Usual)nCurrentRec);
                    oDCVariableList.CurrentItemNo = this.nCurrentEle;
                    LoadEdits();
				}
			}
        }
        public virtual void ExpBtn()
		{
            // A valid name and a valid initial expression are both required before the update
            // expression can be built.
            if(ValidateName() && ValidateIniExp())
            {
                rpExpBuilderDlg oExpBuilderDlg = new rpExpBuilderDlg((__Usual)this);
                if (oExpBuilderDlg.InitParams(RpFuncs.rpLangString(4911u), (rpBaseSection)oSection, oDCExpressionEdit.TextValue, true, false, 0, false, oSection.Tables, oSection.Fields, RpFuncs.GenFunctions(), oSection.Variables, null, true))
                {
                    oDCExpressionEdit.TextValue = oExpBuilderDlg.Expression;
                }
            }
        }
        public virtual bool InitParams(rpSection oSection)
		{
            Vulcan.__Array aGroups = Vulcan.__Array.__ArrayNew(0);
            bool bActivate;

            this.cHelpTopic = "Variables";
            Caption = RpFuncs.rpLangString(4912u);
            oDCNameText.Caption = RpFuncs.rpLangString(4919u);
            oDCResetText.Caption = RpFuncs.rpLangString(4924u);
            oDCInitText.Caption = RpFuncs.rpLangString(4918u);
            oDCUpdateText.Caption = RpFuncs.rpLangString(5075u);
            oDCExpText.Caption = RpFuncs.rpLangString(4914u);
            oCCNewBtn.Caption = RpFuncs.rpLangString(4922u);
            oCCDeleteBtn.Caption = RpFuncs.rpLangString(4536u);
            oCCOKBtn.Caption = RpFuncs.rpLangString(4005u);
            oCCCancelBtn.Caption = RpFuncs.rpLangString(4002u);
            
            // The clipboard format is registered under a fixed string, which gives this dialog its
            // own drag-and-drop format for reordering list items.
            nCBFormat = (int)CmFuncs.cmRegisterClipboardFormat("RPVARDLGFORMAT");
            EnableDragDrop(true);

            this.oSection = oSection;
            // The section's original array is kept in aSaveVars. The list gets clones, so edits
            // touch only the copies until OnClose swaps the arrays.
            aSaveVars = this.oSection.aVars;
            Vulcan.__Array aVar = aSaveVars;
            uint nVarCount = (uint)RTFuncs.ALen(aVar);
            uint i = 1;
            while (i <= nVarCount)
            {
                rpVariable rpvar = (rpVariable)__Usual.ToObject(aVar.__GetElement((int)i - 1));
                rpvar = (rpVariable)rpvar.Clone();
                oDCVariableList.AddItem(rpvar.cName, __Usual.op_Implicit((object)rpvar));
                i++;
            }

            // From here on, oSection.aVars holds the clones. The expression builder and the name
            // checks therefore see the entries being edited, not the saved originals.
            this.oSection.aVars = _GetVars();
            oDCResetLevel.AddItem(RpFuncs.rpLangString(4103u), (__Usual)new Vulcan.__Symbol("REPORT"));
            oDCResetLevel.AddItem(RpFuncs.rpLangString(4104u), (__Usual)new Vulcan.__Symbol("SECTION"));
            oDCResetLevel.AddItem(RpFuncs.rpLangString(4102u), (__Usual)new Vulcan.__Symbol("PAGE"));
            oDCUpdateLevel.AddItem(RpFuncs.rpLangString(4318u), (__Usual)new Vulcan.__Symbol("CONSTANT"));
            oDCUpdateLevel.AddItem(RpFuncs.rpLangString(4321u), (__Usual)new Vulcan.__Symbol("PAGE"));
            oDCUpdateLevel.AddItem(RpFuncs.rpLangString(4319u), (__Usual)new Vulcan.__Symbol("BODYBAND"));

            // Each group adds one entry to both combo boxes, keyed by the symbol "_" + group name.
            // For a group named Region, the symbol is built from "_Region".
            aGroups = this.oSection.aGroups;
            uint nGroupCount = (uint)RTFuncs.ALen(aGroups);
            uint j = 1;
            while (j <= nGroupCount)
            {
                rpGroup gr = (rpGroup)__Usual.ToObject(aGroups.__GetElement((int)j - 1));
                Vulcan.__Symbol gSym = RTFuncs.String2Symbol("_" + gr.cName);
                oDCResetLevel.AddItem(RpFuncs.rpLangString(4060u) + " " + gr.cName, (__Usual)gSym);
                oDCUpdateLevel.AddItem(RpFuncs.rpLangString(4059u) + " " + gr.cName, (__Usual)gSym);
                j++;
            }

            // An empty section still opens with one blank entry ready to edit.
            if (oDCVariableList.ItemCount == 0)
            {
                AddBlankVar();
            }
            else
            {
                nCurrentEle = 0;
                oDCVariableList.CurrentItemNo = nCurrentEle;
                LoadEdits();
            }
            
            Show(1); 
            // The return value is true only when Result is 1, the value OkBtn passes to EndDialog.
            bActivate = Result == 1;
            return bActivate;
        }
        public virtual void LoadEdits()
		{
            // CurrentItemValue is cast to a variable and null-checked. When it is null, the edits
            // keep their old contents.
            rpVariable oVariable = (rpVariable)__Usual.ToObject(oDCVariableList.CurrentItemValue);
            if (oVariable != null)
            {
                oDCNameEdit.TextValue = oVariable.cName;
                oDCResetLevel.CurrentItemValue = (__Usual)oVariable.symResetAt;
                // A stored level symbol that has no matching combo entry, such as a group that no
                // longer exists, leaves CurrentItemNo below zero. The code then falls back to
                // SECTION for reset and BODYBAND for update.
                if (oDCResetLevel.CurrentItemNo < 0)
                {
                    oDCResetLevel.CurrentItemValue = (__Usual)new Vulcan.__Symbol("SECTION");
                }
                oDCInitialValueEdit.TextValue = oVariable.cIniExp;
                oDCUpdateLevel.CurrentItemValue = (__Usual)oVariable.symUpdateAt;
                if (oDCUpdateLevel.CurrentItemNo < 0)
                {
                    oDCUpdateLevel.CurrentItemValue = (__Usual)new Vulcan.__Symbol("BODYBAND");
                }
                oDCExpressionEdit.TextValue = oVariable.cUpdateExp;
                EnableControls();
            }
        }
        public virtual void NewBtn()
		{
            // The current entry must validate before a new blank one is added.
            if (ValidateVar())
            {
                AddBlankVar();
            }
        }
        public override void OkBtn()
		{
            string cHdrName = "";
            cHdrName = oDCNameEdit.TextValue;
            // When the selection is on the last item and its name is empty, the dialog closes
            // without validation. OnClose then drops that trailing blank entry.
            if ((oDCVariableList.ItemCount-1 == oDCVariableList.CurrentItemNo) && (RTFuncs.Empty((__Usual)cHdrName)))
			{
                EndDialog(1);
			}
            else
			{
                if (ValidateVar())
				{
                    EndDialog(1);
				}
			}
        }
        public override int OnClose(cEvent oEvent)
		{
            // The section gets its original array back whichever button closed the dialog. The
            // edited clones become aSaveVars, which callers read through Variables.
            oSection.aVars = aSaveVars;
            aSaveVars = _GetVars();
            rpVariable aVariable = (rpVariable)__Usual.ToObject(RTFuncs.ATail(aSaveVars));
            // Only the last entry is checked for an empty name. The list always holds at least one
            // item, so ATail has an entry to return.
            if (RTFuncs.Empty((__Usual)aVariable.cName))
			{
                RTFuncs.ASize(aSaveVars, RTFuncs.ALen(aSaveVars) - 1u);
			}
            return base.OnClose(oEvent);
        }
        public override int OnControlFocusChange(cControlFocusChangeEvent oEvent)
		{
            // When the name edit loses focus, its raw text, untrimmed and unvalidated, goes into
            // the current variable. The list item is deleted and reinserted so its display text
            // matches, and the selection is restored afterwards.
            if ((!oEvent.GotFocus) && (oEvent.Control == oDCNameEdit))
			{
                rpVariable oVariable = (rpVariable)__Usual.ToObject(oDCVariableList.CurrentItemValue);
                oVariable.cName = oDCNameEdit.TextValue;
                int nCurRec = oDCVariableList.CurrentItemNo;
                oDCVariableList.DeleteItem((uint)nCurRec);
                oDCVariableList.InsertItem(oVariable.cName, nCurRec, __Usual.op_Implicit((object)oVariable));
                oDCVariableList.CurrentItemNo = nCurRec;
			}
            int nResult = base.OnControlFocusChange(oEvent);
            return nResult;
        }
        public override int OnIDropTarget_DragLeave()
		{
            // An arrow index of -1 removes any insert arrow left by DragOver.
            if (lGoodDrag)
			{
                oDCVariableList.DrawInsertArrow(-1);
			}
            return 0;
        }
        public override int OnIDropTarget_DragOver(cDropTargetEvent oEvent)
		{
            if (lGoodDrag)
			{
                // The drag image is hidden while the insert arrow is drawn and shown again
                // afterwards.
                oIDropTarget.DragImage.DragShow(false);
                if (oEvent.WindowUnderMouse == oDCVariableList)
				{
                    Vulcan.__Usual ptWhere = __Usual.op_Implicit((object)oDCVariableList.Screen2Client(Client2Screen(oEvent.Position)));
                    // Moving Y down by half an item height snaps the arrow to the nearest gap.
                    // With 16-unit items, a point at y 20 maps to 28 and stays on item 1, while y
                    // 26 maps to 34 and moves to item 2.
                    RTFuncs.IVarPut(__Usual.ToObject(ptWhere), "Y", RTFuncs.IVarGet(__Usual.ToObject(ptWhere), "Y") + (__Usual)(oDCVariableList.GetItemHeight() / 2));
                    oDCVariableList.DrawInsertArrow(oDCVariableList.GetItemFromPoint((cPoint)__Usual.ToObject(ptWhere)));
                    // Over the list the drop effect is 2; anywhere else it is 0, and the list box
                    // may scroll toward the pointer.
                    oEvent.Effect = 2u;
				}
                else
				{
                    oDCVariableList.DrawInsertArrow(-1);
                    DragScrollListBox(oDCVariableList, oEvent.Position);
                    oEvent.Effect = 0u;
				}
                oIDropTarget.DragImage.DragShow(true);
			}
            else
			{
                oEvent.Effect = 0u;
			}
            int nResult = 0;
            return nResult;
        }
        public override int OnListBoxSelect(cControlEvent oEvent)
		{
            cControl oCtrl = (cControl)oEvent.Control;
            if (oCtrl == oDCVariableList)
			{
                // Moving to a different item first validates the entry that is being left. On
                // failure the validators reset CurrentItemNo to nCurrentEle, so the selection
                // snaps back to the invalid entry.
                if (oDCVariableList.CurrentItemNo != nCurrentEle)
				{
                    if (ValidateVar())
					{
                        nCurrentEle = oDCVariableList.CurrentItemNo;
                        LoadEdits();
					}
				}
			}
            else
			{
                if (oCtrl == oDCUpdateLevel)
				{
                    EnableControls();
				}
			}
            int nResult = base.OnListBoxSelect(oEvent);
            return nResult;
        }
        public virtual bool ValidateAssignExp()
		{
            if (RTFuncs.Empty((__Usual)oDCExpressionEdit.TextValue))
			{
                oDCVariableList.CurrentItemNo = nCurrentEle;
                RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4909u));
                oDCExpressionEdit.SetFocus();
                return false;
			}
            string cExp = "";
            rpVariable aVar = (rpVariable)__Usual.ToObject(oDCVariableList.GetItemValue((uint)nCurrentEle));
            // The update expression is trimmed before comparison, so an unchanged expression is
            // not compiled again.
            cExp = RTFuncs.AllTrim(oDCExpressionEdit.TextValue);
            if (aVar.cUpdateExp != cExp)
			{
                // ExpBlk returns NIL when the expression cannot be compiled. In that case the
                // variable keeps its previous text and block.
                Vulcan.__Usual bUpd = oSection.ExpBlk(null, 0u, null, 0u, cExp);
                if (bUpd == __Usual._NIL)
				{
                    oDCVariableList.CurrentItemNo = nCurrentEle;
                    RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4910u));
                    oDCExpressionEdit.SetFocus();
                    return false;
				}
                aVar.cUpdateExp = cExp;
                aVar.bUpdateBlk = bUpd;
			}
            return true;
        }
        public virtual bool ValidateIniExp()
		{
            if (RTFuncs.Empty((__Usual)oDCInitialValueEdit.TextValue))
			{
                oDCVariableList.CurrentItemNo = nCurrentEle;
                RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4915u));
                oDCInitialValueEdit.SetFocus();
                return false;
			}
            string cExp = "";
            rpVariable aVar = (rpVariable)__Usual.ToObject(oDCVariableList.GetItemValue((uint)nCurrentEle));
            // Unlike the update expression, the initial expression is compared and stored without
            // trimming.
            cExp = oDCInitialValueEdit.TextValue;
            if (aVar.cIniExp != cExp)
			{
                Vulcan.__Usual bUpd = oSection.ExpBlk(null, 0u, null, 0u, cExp);
                if (bUpd == __Usual._NIL)
				{
                    oDCVariableList.CurrentItemNo = nCurrentEle;
                    RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4916u));
                    oDCInitialValueEdit.SetFocus();
                    return false;
				}
                aVar.cIniExp = cExp;
                aVar.bIniBlk = bUpd;
                // The initial block is run immediately and its result stored in uValue, so a
                // compiled initial expression also has a current value.
                aVar.uValue = RpFuncs.ExecuteCodeBlock(bUpd);
			}
            return true;
        }
        public virtual bool ValidateName()
		{
            string cName = "";
            // Names are compared trimmed and in upper case. For example, "Total" and " TOTAL"
            // count as duplicates.
            cName = RTFuncs.Upper(RTFuncs.AllTrim(oDCNameEdit.TextValue));
            if (RTFuncs.Empty((__Usual)cName))
			{
                oDCVariableList.CurrentItemNo = nCurrentEle;
                RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4920u));
                oDCNameEdit.SetFocus();
                return false;
			}
            int iMax = (int)RTFuncs.ALen(oSection.aVars);
            rpVariable iVar = (rpVariable)__Usual.ToObject(oSection.aVars.__GetElement(nCurrentEle + 1 - 1));
            // Positions are 1-based, so the current entry is skipped at i = nCurrentEle + 1. This
            // only works while oSection.aVars is in list order.
            for (int i = 1; i <= iMax; i++)
			{
                rpVariable aVar = (rpVariable)__Usual.ToObject(oSection.aVars.__GetElement(i - 1));
                if ((i != (nCurrentEle + 1)) && (RTFuncs.Upper(RTFuncs.AllTrim(aVar.cName)) == cName))
				{
                    oDCVariableList.CurrentItemNo = nCurrentEle;
                    RpFuncs.ErrorMsg((__Usual)this, RpFuncs.rpLangString(4912u), RpFuncs.rpLangString(4921u));
                    oDCNameEdit.SetFocus();
                    return false;
				}
			}
            // The stored name keeps the user's casing and is only trimmed. The list item is
            // rebuilt only when that stored name actually changes.
            cName = RTFuncs.AllTrim(oDCNameEdit.TextValue);
            if (iVar.cName != cName)
			{
                iVar.cName = cName;
                int nTemp = oDCVariableList.CurrentItemNo;
                oDCVariableList.DeleteItem((uint)nCurrentEle);
                oDCVariableList.InsertItem(iVar.cName, nCurrentEle, __Usual.op_Implicit((object)iVar));
                oDCVariableList.CurrentItemNo = nTemp;
			}
            return true;
        }
        public virtual bool ValidateVar()
		{
            // Checks run in a fixed order: name, initial expression, then update expression. The
            // reset and update levels are written into the variable as each stage passes, so a
            // later failure still leaves the earlier fields updated.
            rpVariable oVariable = (rpVariable)__Usual.ToObject(oDCVariableList.GetItemValue((uint)nCurrentEle));
            if ((!ValidateName()))
			{
                return false;
			}
            oVariable.symResetAt = (__Symbol)oDCResetLevel.CurrentItemValue;
            if ((!ValidateIniExp()))
			{
                return false;
			}
            oVariable.symUpdateAt = (__Symbol)oDCUpdateLevel.CurrentItemValue;
            // CONSTANT variables keep no update expression or block. Any other level needs a valid
            // update expression.
            if (oVariable.symUpdateAt == new Vulcan.__Symbol("CONSTANT"))
			{
                oVariable.cUpdateExp = "";
                oVariable.bUpdateBlk = __Usual._NIL;
			}
            else
			{ 
                if (!ValidateAssignExp()) 
                { 
                    return false; 
                } 
            } 
            return true;
        }
        public virtual Vulcan.__Array Variables
		{
            get
			{
                // Before OnClose this is the section's original array. After OnClose it is the
                // edited list, minus any trailing entry with an empty name.
                return this.aSaveVars;
			}
		}
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class rpwBaseTab : rpBaseSectionCFGDlg
    {
        public virtual void EnableControls(){}
        public virtual rpDesigner Designer
        {
            get
            {
                rpBaseWizard oWizard = this.BaseWizard;
                // The designer is reached through the parent window, so the parent must be an
                // rpBaseWizard.
                return oWizard.oDesigner;
            }

        }
        public virtual rpBaseWizard BaseWizard
        {
            get
            {
                return (rpBaseWizard)oParent;
            }
        }
        public virtual void OnDataSourceChanged(rpDataSource oDataSource){}
        public virtual void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars){}
        /// <summary>
        /// The default always allows the tab. Subclasses can override it to refuse.
        /// </summary>
        public virtual bool Validate(){return true;}
        public virtual cWindow GetTab(__Symbol symName)
        {
            rpBaseWizard oWizard = this.BaseWizard;
            return oWizard.GetTab(symName);
        }
        public virtual void  OnTabSelected(){}
        public virtual rpReport Report
        {
            get
            {
                rpDesigner oTemp = this.Designer;
                return oTemp.oRpReport;
            }

        }
        public virtual rpSection Section
        {
            get
            {
                rpDesigner oTemp = this.Designer;
                return oTemp.Section;
            }

        }
        public virtual void ShowSelf()
        {
            rpBaseWizard oWizard = this.BaseWizard;
            // Tabs are selected by a symbol made from the runtime class name, so a subclass is
            // found under its own class name.
            oWizard.SelectTab((__Symbol)RTFuncs.ClassName((object)this));
        }
    }
}
