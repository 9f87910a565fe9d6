/*
 * Edits a report expression in a resizable dialog. The operator buttons and the tab pages all
 * insert text at the edit box's current selection, and the tab pages reach it through ExpEdit.
 * InitParams stores the validation settings, builds only the tab pages whose source arrays were
 * supplied, loads the starting text and shows the dialog. OkBtn and TestBtn both compile
 * Expression through oSection.ExpBlk, run the result and check its type against nEnforceType.
 * OkBtn closes with result 1 only when the checks pass or are waived, while TestBtn only reports.
 */
using System;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.VO;
using static CalvaVex_Classmate_Gui.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;

using cString = global::System.String;
using cDate = global::System.DateTime;


namespace CalvaVex.ReportPro3
{
public partial class rpExpBuilderDlg : rpDialog
{
    // Control declarations
    protected cTabControl oDCTabControl;
    protected cMultiLineEdit oDCExpEditBox;
    protected cPushButton oCCTestBtn, oCCClearBtn, oCCOkBtn, oCCCancelBtn;
    /// <summary>
    /// And, Or and Not insert their own caption, which InitParams switches to lower-case words when
    /// lXBase is false, so the inserted text follows the caption.
    /// </summary>
    protected cSpeedButton oCCEQBtn, oCCLTBtn, oCCGTBtn, oCCPLBtn, oCCMNBtn, oCCMTBtn, oCCDVBtn, oCCOPBtn, oCCCPBtn, oCCAndBtn, oCCOrBtn, oCCNotBtn;

    // Tab objects
    protected rpExpBldrFieldTab oExpBldrFieldTab;
    protected rpExpBldrFunctionTab oExpBldrFunctionTab;
    protected rpExpBldrVariablesTab oExpBldrVariablesTab;
    protected rpExpBldrParamsTab oExpBldrParamsTab;

    /// <summary>
    /// Set only in InitParams; OkBtn and TestBtn call ExpBlk on it, so both need InitParams to have
    /// run first.
    /// </summary>
    protected rpBaseSection oSection;
    protected bool lValidate;
    protected bool lAllowNull;
    protected uint nEnforceType;
    protected bool lDeferCheck;


    public virtual void AndBtn()
    {
        oDCExpEditBox.SelectedText = oCCAndBtn.Caption;
    }

    public virtual int CBFormat 
    { 
        get
        {
            return nCBFormat;
        }
    } 


    public virtual void ClearBtn()
    {
        this.oDCExpEditBox.TextValue = "";
    }

    public virtual void CPBtn()
    {
        oDCExpEditBox.SelectedText = ")";
    }

    public virtual void GTBtn()
    {
        oDCExpEditBox.SelectedText = ">";
    }

    /// <summary>
    /// Leading and trailing blanks are removed, so text of spaces only counts as empty in OkBtn.
    /// </summary>
    public virtual string Expression 
    { 
        get
        {
            return AllTrim(this.oDCExpEditBox.TextValue);
        }
    } 


    public virtual void DVBtn()
    {
        oDCExpEditBox.SelectedText = "/";
    }

    public virtual void EQBtn()
    {
        oDCExpEditBox.SelectedText = "=";
    }

    /// <summary>
    /// Tab pages use this, through their oExpBldr member, to insert their text.
    /// </summary>
    public virtual cMultiLineEdit ExpEdit 
    { 
        get
        {
            return oDCExpEditBox;
        }
    } 


    /// <summary>
    /// Returns true only when the dialog ended with result 1, which comes from OkBtn.
    /// </summary>
    public virtual bool InitParams(cString cTitle, rpBaseSection oSection, cString cExp, bool lValidate, bool lAllowNull, int nEnforce, bool lDeferCheck, __Array aTables, __Array aFlds, __Array aFunctions, __Array aVariables, __Array aParams, bool lXBase)
    { 
    // Initialize dialog and show it
        bool InitParams_result;
        this.cHelpTopic = "Expression Builder";

        this.oSection = oSection;
        this.lValidate = lValidate;
        this.lAllowNull = lAllowNull;
        this.nEnforceType = (uint)nEnforce;
        this.lDeferCheck = lDeferCheck;
    
        // An empty title leaves the caption as the bare text; otherwise " - " and the title follow
        // it.
        Caption = rpLangString((uint)4043) + (Empty(cTitle) ? "" 
            : " - " + cTitle); 
        oCCTestBtn.Caption = rpLangString((uint)4006);
        oCCClearBtn.Caption = rpLangString((uint)4003);
        oCCOkBtn.Caption = rpLangString((uint)4005);
        oCCCancelBtn.Caption = rpLangString((uint)4002);




        //// Dynamically generate the tabs and controls
        if (aTables != null || aFlds != null)
        {
            // The field tab appears when either tables or fields were passed; each other tab needs
            // its own array, so passing null for all of them gives a dialog with no tabs.
            oExpBldrFieldTab = new rpExpBldrFieldTab(this);
            oExpBldrFieldTab.InitParams(aTables, aFlds);
            oDCTabControl.AddTab(rpLangString((uint)4049), oExpBldrFieldTab, 0);
        }
        if (aFunctions != null)
        {
            oExpBldrFunctionTab = new rpExpBldrFunctionTab(this);
            oExpBldrFunctionTab.InitParams(aFunctions);
            oDCTabControl.AddTab(rpLangString((uint)4050), oExpBldrFunctionTab, 0);
        }
        if (aVariables != null)
        {
            oExpBldrVariablesTab = new rpExpBldrVariablesTab(this);
            oExpBldrVariablesTab.InitParams(aVariables);
            oDCTabControl.AddTab(rpLangString((uint)4052), oExpBldrVariablesTab, 0);
        }
        if (aParams != null)
        {
            oExpBldrParamsTab = new rpExpBldrParamsTab(this);
            oExpBldrParamsTab.InitParams(aParams);
            oDCTabControl.AddTab(rpLangString((uint)4278), oExpBldrParamsTab, 0);
        }



        this.oDCExpEditBox.InsertModeOverride = 1; // true
        this.oDCExpEditBox.TextValue = cExp;
        this.oDCExpEditBox.Selection = new cSelection((uint)cExp.Length + 1, (uint)cExp.Length + 1);// +1 to place cursor at end of text
        if (!lValidate)
        {
            oCCTestBtn.Hide();
        }
        if (!lXBase)
        {
            oCCAndBtn.Caption = "and";
            oCCOrBtn.Caption = "or";
            oCCNotBtn.Caption = "not";
        }
        // The id is kept in nCBFormat and exposed through CBFormat, which stays zero until this
        // line runs; drag and drop is enabled after it is set.
        nCBFormat = (int)cmRegisterClipboardFormat("RPEXPBUILDERDLGFORMAT");
        EnableDragDrop();

        Show();

        InitParams_result = Result == 1;
        return InitParams_result;

    }


    public virtual void LTBtn()
    {
        this.oDCExpEditBox.SelectedText = "<";
    }

    /// <summary>
    /// Without validation the dialog closes with 1, and with lAllowNull an empty expression closes
    /// with 1. Otherwise a failed compile either asks the user when lDeferCheck is set and closes
    /// with 1 on yes, or shows an error and stays open. A compiled expression closes with 1 only if
    /// its result passes CheckEnforceType; if not, the type message is shown and the dialog stays
    /// open.
    /// </summary>
    public override void OkBtn()
    {
        if (lValidate)
        { 
    // Test expression for correct syntax and return type
            if (lAllowNull && Empty(Expression)) 
            {
                EndDialog(1);
            }
            else
            { 
                __Usual oCB;
                __Usual nResult;

                // An empty expression reaches this call when lAllowNull is false, so it is checked
                // like any other text.
                oCB = oSection.ExpBlk(null, 0, null, 0, Expression);
                if (oCB == __Usual._NIL)
                {
                    if (lDeferCheck) // Prompt them, but allow expression to save if OK
                    {
                        if ( YesNo(this, rpLangString((uint)4043), rpLangString((uint)4046)) )
                        {
                            EndDialog(1);
                        
                        }
                    }
                    else // No chance to defer checking it
                    {
                        ErrorMsg(this, rpLangString((uint)4043), rpLangString((uint)4044));
                    }
                }
                else
                {
                    nResult = ExecuteCodeBlock(oCB);
                    if (CheckEnforceType((int)nEnforceType, nResult))
                    {
                        EndDialog(1);
                    }
                    else
                    {
                        ErrorMsg(this, rpLangString((uint)4043), DescribeEnforceType((int)nEnforceType, nResult));
                    }
                }
            }
        }
        else
        {
            EndDialog(1);
        }
    }

    public virtual void MnBtn()
    {
        this.oDCExpEditBox.SelectedText = "-";
    }

    public virtual void MtBtn()
    {
        this.oDCExpEditBox.SelectedText = "*";
    }

    public virtual void NotBtn()
    {
        oDCExpEditBox.SelectedText = oCCNotBtn.Caption;
    }

    public virtual void PLBtn()
    {
        this.oDCExpEditBox.SelectedText = "+";
    }

    public virtual void OPBtn()
    {
        oDCExpEditBox.SelectedText = "(";
    }

    public virtual void OrBtn()
    {
        oDCExpEditBox.SelectedText = oCCOrBtn.Caption;
    }

    /// <summary>
    /// Runs the same compile, execute and type checks as OkBtn but never closes the dialog and
    /// ignores lAllowNull and lDeferCheck; a compile failure adds the message from
    /// ExpBlkGetLastError.
    /// </summary>
    public virtual void TestBtn()
    {
        __Usual oCB;
        __Usual nResult;
        Exception oError = null;

        oCB = oSection.ExpBlk(null, 0, null, 0, Expression);
        if (oCB == __Usual._NIL)
        {
            oError = ExpBlkGetLastError();
            InfoMsg(this, rpLangString((uint)4043), rpLangString((uint)4044) + "\r\n\r\n" + oError.Message);
        }
        else
        {
            nResult = ExecuteCodeBlock(oCB);
            if (!CheckEnforceType((int)nEnforceType, nResult))
            {
                InfoMsg(this, rpLangString((uint)4043), DescribeEnforceType((int)nEnforceType, nResult));
            }
            else
            {
                InfoMsg(this, rpLangString((uint)4043), rpLangString((uint)4048));
            }
        }
    }
    // Only allow the user to resize so small
    public override unsafe int OnGetMinMaxInfo(cEvent oEvent)
    {
        // lParam points at the Win32 MINMAXINFO structure, which is written in place before the
        // base handler runs.
        _winMINMAXINFO* p;
        p = (_winMINMAXINFO*)oEvent.lParam;
        p->ptMinTrackSize.x = 510;
        p->ptMinTrackSize.y = 377;
        return base.OnGetMinMaxInfo(oEvent);
    }
    // Position and size the controls
    public override int OnSize(cSizeEvent oEvent)
    {
        // The edit box is 10 narrower and 250 shorter than the canvas. Buttons are laid out from
        // the right: Cancel sits 5 in from the bottom-right corner, and each later button is
        // placed left of the one before, so these lines must keep their order. Example: with
        // canvas Right 600 and buttons 80 wide, Cancel lands at X 515 and Ok at 433.
        oDCExpEditBox.Size = new cDimension(CanvasArea.AbsWidth - 10, CanvasArea.AbsHeight - 250);
        oCCCancelBtn.Origin = new cPoint(CanvasArea.Right - oCCCancelBtn.Size.Width - 5, CanvasArea.Bottom - oCCCancelBtn.Size.Height - 5);
        oCCOkBtn.Origin = new cPoint(oCCCancelBtn.Origin.X - oCCOkBtn.Size.Width - 2, oCCCancelBtn.Origin.Y);
        // Clear leaves a gap of 8 from Ok, against 2 between the other pairs.
        oCCClearBtn.Origin = new cPoint(oCCOkBtn.Origin.X - oCCClearBtn.Size.Width - 8, oCCCancelBtn.Origin.Y);
        oCCTestBtn.Origin = new cPoint(oCCClearBtn.Origin.X - oCCTestBtn.Size.Width - 2, oCCCancelBtn.Origin.Y);

        return base.OnSize(oEvent);
    }
}

#region Tab Class Declarations
public partial class rpExpBldrFunctionTab : rpExpBldrBaseTab
{ 
    protected cDragDropListBox oDCFunctionListBox;
    public virtual void InitParams(__Array aFunctions)
    {
        oDCFunctionListBox.FillUsing(aFunctions);
        oDCFunctionListBox.CurrentItemNo = 0;
    }
   
    public override int OnControlClick(cControlClickEvent oEvent)
    {
        // Any double-click on the list, with either button, inserts the current function text at
        // the editor's selection.
        if (oEvent.IsDoubleClick && oEvent.Control == oDCFunctionListBox)
        {
            oExpBldr.ExpEdit.SelectedText = oDCFunctionListBox.CurrentItem;
        }
        return base.OnControlClick(oEvent);
    }
}


public partial class rpExpBldrParamsTab : rpExpBldrBaseTab
{  
    protected cDragDropListBox oDCParamListBox;

    /// <summary>
    /// Adds each parameter's cName with a NIL value; the list is disabled when there are none.
    /// </summary>
    public virtual void InitParams(__Array aParams)
    { 
        uint i, nCnt;
        nCnt = ALen(aParams);
        for (i = 1; i <= nCnt; i++)
        {
            // The loop runs 1..nCnt while __GetElement gets i - 1, so three parameters are read at
            // indexes 0, 1 and 2.
            var params_key = i;
            params_key -= 1;
            var parameters = (rpRDDParameter)__Usual.ToObject(aParams.__GetElement((int)params_key));
            oDCParamListBox.AddItem(parameters.cName, __Usual._NIL);
        }
        // Assigns Enabled and tests the assigned value: an empty array disables the list and skips
        // selecting, otherwise the first item is made current.
        if (oDCParamListBox.Enabled = nCnt != 0)
        {
            oDCParamListBox.CurrentItemNo = 0;
        }
    }

    public override int OnControlClick(cControlClickEvent oEvent)
    {
        if (oEvent.IsDoubleClick && oEvent.Control == oDCParamListBox)
        {
            // A parameter named Region is inserted as %Region%.
            oExpBldr.ExpEdit.SelectedText = "%" + oDCParamListBox.CurrentItem + "%";
        }
        return base.OnControlClick(oEvent);
    }
}
}
#endregion
