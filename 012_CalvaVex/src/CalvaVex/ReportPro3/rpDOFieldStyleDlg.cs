/*
 * Edits a report field's display settings on a clone of the field and shows a live preview:
 * expression, picture, text alignment, print duplicates, vertical shrink and RTF stream.
 * InitParams fills the controls while lActive is still false, then sets it and shows the dialog.
 * From then on, the click and edit handlers copy each changed control into its public __Usual
 * field and call RepaintExample, which pushes all six fields into the clone and redraws. A field
 * still NIL marks a setting the user never touched, and ApplyAllBtn fills those in from the clone.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static CalvaVex_Classmate_Gui.Functions;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpDOFieldStyleDlg : rpDialog
    {
        /// <summary>
        /// Each control is placed at fixed coordinates through rpDlgLayout.Ctl under its numeric
        /// id. OK and Cancel use ids 1 and 2, and only the left-alignment radio button is given an
        /// explicit style value.
        /// </summary>
        public rpDOFieldStyleDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOFieldStyleDlg", true))
        {
            oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
            oDCExpressionText = new cTextControl(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 22));
            oDCExpressionEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 102, 10, 142, 300, 22));
            oCCExpressionBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 103, 10, 168, 300, 24));
            oDCPictureText = new cTextControl(rpDlgLayout.Ctl(this, 104, 10, 196, 300, 22));
            oDCPictureEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 105, 10, 222, 300, 22));
            oDCRadioBox = new cGroupBox(rpDlgLayout.Ctl(this, 106, 10, 248, 300, 22));
            oCCLeftAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 107, 10, 274, 300, 22, 0x50030009u));
            oCCCenterAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 108, 10, 300, 300, 22));
            oCCRightAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 109, 10, 326, 300, 22));
            oCCFullJustifyBtn = new cRadioButton(rpDlgLayout.Ctl(this, 110, 10, 352, 300, 22));
            oDCPrintDuplicatesBtn = new cCheckBox(rpDlgLayout.Ctl(this, 111, 10, 378, 300, 24));
            oDCVerticalShrinkBtn = new cCheckBox(rpDlgLayout.Ctl(this, 112, 10, 406, 300, 24));
            oDCRTFStreamBtn = new cCheckBox(rpDlgLayout.Ctl(this, 113, 10, 434, 300, 24));
            oCCApplyAllBtn = new cPushButton(rpDlgLayout.Ctl(this, 114, 10, 462, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 490, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 490, 80, 24));
        }

        protected rpDOExampleControl oDCDOExample;
        protected cTextControl oDCExpressionText;
        protected cSingleLineEdit oDCExpressionEdit;
        protected cSpeedButton oCCExpressionBtn;
        protected cTextControl oDCPictureText;
        protected cSingleLineEdit oDCPictureEdit;
        protected cGroupBox oDCRadioBox;
        protected cRadioButton oCCLeftAlignmentBtn;
        protected cRadioButton oCCCenterAlignmentBtn;
        protected cRadioButton oCCRightAlignmentBtn;
        protected cRadioButton oCCFullJustifyBtn;
        protected cCheckBox oDCPrintDuplicatesBtn;
        protected cCheckBox oDCVerticalShrinkBtn;
        protected cCheckBox oDCRTFStreamBtn;
        protected cPushButton oCCApplyAllBtn;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        /// <summary>
        /// Clone of the field passed to InitParams. The preview draws it and RepaintExample
        /// rewrites its specs, so nothing in this class modifies the caller's field.
        /// </summary>
        protected rpField oObject;
        protected rpBaseSection oSection;
        /// <summary>
        /// Guard that is false until InitParams has loaded every control, so the initial Pressed,
        /// Checked and text assignments are not taken as user edits. OnControlClick also clears it
        /// while it works.
        /// </summary>
        protected bool lActive;
        /// <summary>
        /// These six fields are assigned only by the handlers, ExpressionBtn and ApplyAllBtn, so
        /// each one stays NIL until its setting is changed.
        /// </summary>
        public __Usual Expression;
        public __Usual RTFStream;
        public __Usual Alignment;
        public __Usual Picture;
        public __Usual VerticalShrink;
        public __Usual PrintDuplicates;
        /// <summary>
        /// The button is visible only when InitParams got lPoly true. Every setting still NIL takes
        /// the clone's current value, so all six are filled before the dialog ends with result 1,
        /// which makes InitParams return true.
        /// </summary>
        public virtual void ApplyAllBtn()
        {
            if (IsNil(Expression))
            {
                Expression = (__Usual)oObject.Expression;
            }
            if (IsNil(RTFStream))
            {
                RTFStream = (__Usual)oObject.RTFStream;
            }
            if (IsNil(Alignment))
            {
                Alignment = (__Usual)oObject.TextAlignment;
            }
            if (IsNil(Picture))
            {
                Picture = (__Usual)oObject.Picture;
            }
            if (IsNil(VerticalShrink))
            {
                VerticalShrink = (__Usual)oObject.VertShrink;
            }
            if (IsNil(PrintDuplicates))
            {
                PrintDuplicates = (__Usual)oObject.PrintDups;
            }
            EndDialog(1);
        }

        /// <summary>
        /// The alignment radio buttons and the picture edit can be used only while the RTF checkbox
        /// is unchecked. It reads the checkbox directly, so it can run before or after RTFStream is
        /// stored.
        /// </summary>
        public virtual void EnableForRTF()
        {
            bool n = (!(bool)oDCRTFStreamBtn.Checked);
            oCCLeftAlignmentBtn.@Enabled = n;
            oCCCenterAlignmentBtn.@Enabled = n;
            oCCRightAlignmentBtn.@Enabled = n;
            oCCFullJustifyBtn.@Enabled = n;
            oDCPictureEdit.@Enabled = n;
        }

        /// <summary>
        /// Returns NIL when no expression was entered. Otherwise it asks oSection.ExpBlk to compile
        /// the text of Expression, and this happens on every read, so each RepaintExample compiles
        /// again.
        /// </summary>
        public virtual __Usual ExpBlk
        {
            get
            {
                if (IsNil(Expression))
                {
                    return __Usual._NIL; 
                }
                else
                {
                    return oSection.ExpBlk(null, (uint)0u, null, (uint)0u, (string)Expression);
                }
            }
        }

        /// <summary>
        /// Maps the clicked control to the setting it owns. Alignment codes are 0 left, 1 center, 2
        /// right and 4 full justify, the same as in InitParams, and a radio click counts only if
        /// the button ends up pressed. Checkboxes copy their Checked state. lActive is cleared
        /// meanwhile so that nested click events are ignored. The base handler always runs.
        /// </summary>
        public override int OnControlClick(cControlClickEvent oEvent)
        {
            if ((bool)lActive)
            {
                lActive = false;
                cControl oCCControl = (cControl)oEvent.Control;
                if (((object)oCCControl) == ((object)oCCLeftAlignmentBtn) && (bool)oCCLeftAlignmentBtn.Pressed)
                {
                    Alignment = (__Usual)0u;
                    RepaintExample();
                }
                else
                {
                    if (((object)oCCControl) == ((object)oCCCenterAlignmentBtn) && (bool)oCCCenterAlignmentBtn.Pressed)
                    {
                        Alignment = (__Usual)1u;
                        RepaintExample();
                    }
                    else
                    {
                        if (((object)oCCControl) == ((object)oCCRightAlignmentBtn) && (bool)oCCRightAlignmentBtn.Pressed)
                        {
                            Alignment = (__Usual)2u;
                            RepaintExample();
                        }
                        else
                        {
                            if (((object)oCCControl) == ((object)oCCFullJustifyBtn) && (bool)oCCFullJustifyBtn.Pressed)
                            {
                                Alignment = (__Usual)4u;
                                RepaintExample();
                            }
                            else
                            {
                                if (((object)oCCControl) == ((object)oDCVerticalShrinkBtn))
                                {
                                    VerticalShrink = (__Usual)oDCVerticalShrinkBtn.Checked;
                                    RepaintExample();
                                }
                                else
                                {
                                    if (((object)oCCControl) == ((object)oDCPrintDuplicatesBtn))
                                    {
                                        PrintDuplicates = (__Usual)oDCPrintDuplicatesBtn.Checked;
                                        RepaintExample();
                                    }
                                    else
                                    {
                                        if (((object)oCCControl) == ((object)oDCRTFStreamBtn))
                                        {

                                            EnableForRTF();
                                            RTFStream = (__Usual)oDCRTFStreamBtn.Checked;
                                            RepaintExample();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                lActive = true;
            }
            return base.OnControlClick(oEvent);
        }

        /// <summary>
        /// Opens the expression builder seeded with the clone's Expression and the section's
        /// tables, fields, variables and GenFunctions(). Its result is kept and copied into the
        /// edit box only when InitParams of the builder returns true; otherwise nothing changes.
        /// </summary>
        public virtual void ExpressionBtn()
        {

            rpExpBuilderDlg oDBDialog;
            oDBDialog = new rpExpBuilderDlg(this);

            if (oDBDialog.InitParams(rpLangString(4644),
                    oSection, oObject.Expression, true, false, 0, true, oSection.Tables, oSection.Fields, GenFunctions(),
                                     oSection.Variables, null, true))
            {
                Expression = (__Usual)oDBDialog.Expression;
                oDCExpressionEdit.TextValue = (string)Expression;
            }
        }

        /// <summary>
        /// Text typed into the expression box or the picture box is stored as typed. The preview is
        /// redrawn for an edit change from any control while the dialog is active, and 0 is
        /// returned whatever the base handler returns.
        /// </summary>
        public override int OnEditChange(cControlEvent oEvent)
        {
            if ((bool)lActive)
            {
                cControl oCCControl = (cControl)oEvent.Control;
                if (((object)oCCControl) == ((object)oDCExpressionEdit))
                {
                    Expression = (__Usual)oDCExpressionEdit.TextValue;
                }
                else
                {
                    if (((object)oCCControl) == ((object)oDCPictureEdit))
                    {
                        Picture = (__Usual)oDCPictureEdit.TextValue;
                    }
                }
                RepaintExample();
            }
            base.OnEditChange(oEvent);
            return 0;
        }

        /// <summary>
        /// Returns true only when the dialog ended with result 1. Result is read right after Show,
        /// so it reflects how the dialog was closed.
        /// </summary>
        public virtual bool InitParams(rpField oObject, rpBaseSection oSection, bool lPoly)
        {

            this.cHelpTopic = "Field Style";
            this.Caption = rpLangString(4593);
            oDCExpressionText.Caption = rpLangString(4591);
            oDCPictureText.Caption = rpLangString(4605);
            oDCRadioBox.Caption = rpLangString(4623);
            oCCLeftAlignmentBtn.Caption = rpLangString(4603);
            oCCCenterAlignmentBtn.Caption = rpLangString(4581);
            oCCRightAlignmentBtn.Caption = rpLangString(4612);
            oCCFullJustifyBtn.Caption = rpLangString(4599);
            oDCPrintDuplicatesBtn.Caption = rpLangString(4608);
            oDCVerticalShrinkBtn.Caption = rpLangString(4629);
            oDCRTFStreamBtn.Caption = rpLangString(4615);
            oCCApplyAllBtn.Caption = rpLangString(4533);
            oCCOkBtn.Caption = rpLangString(4005);
            oCCCancelBtn.Caption = rpLangString(4002);
            // The field is cloned before anything else, so the preview and every later
            // SetFieldSpecs call work on the copy.
            this.oObject = (rpField)oObject.Clone();
            oDCDOExample.DrawObject = (rpRectangle)this.oObject;
            this.oSection = oSection;
            if (!lPoly)
            {
                oCCApplyAllBtn.Hide();
            }
            oDCExpressionEdit.Caption = this.oObject.Expression;

            oDCPictureEdit.TextValue = this.oObject.Picture;

            // A TextAlignment other than 0, 1, 2 or 4 leaves no radio button pressed.
            if (this.oObject.TextAlignment == 0u)
            {
                oCCLeftAlignmentBtn.Pressed = true;
            }
            else
            {
                if (this.oObject.TextAlignment == 1u)
                {
                    oCCCenterAlignmentBtn.Pressed = true;
                }
                else
                {
                    if (this.oObject.TextAlignment == 2u)
                    {
                        oCCRightAlignmentBtn.Pressed = true;
                    }
                    else
                    {
                        if (this.oObject.TextAlignment == 4u)
                        {
                            oCCFullJustifyBtn.Pressed = true;
                        }
                    }
                }
            }

            oDCPrintDuplicatesBtn.Checked = this.oObject.PrintDups;

            oDCVerticalShrinkBtn.Checked = this.oObject.VertShrink;

            oDCRTFStreamBtn.Checked = this.oObject.RTFStream;

            // This runs after the RTF checkbox is set and before the fixed-field block. In the
            // other order, with RTF off, it would re-enable the picture edit that the block
            // disables.
            EnableForRTF();

            // The type test uses the caller's field. For a fixed field, alignment (while RTF is
            // off), vertical shrink and the expression edit box stay editable.
            if (IsInstanceOf(oObject, "RPFIXEDFIELD"))
            {
                oCCExpressionBtn.Enabled = false;
                oDCPictureEdit.Enabled = false;
                oDCPrintDuplicatesBtn.Enabled = false;
                oDCRTFStreamBtn.Enabled = false;
            }

            lActive = true;
            Show(1);

            return (int)Result == 1;
        }

        /// <summary>
        /// Passes all six settings, including any still NIL, plus the compiled ExpBlk to the clone,
        /// then redraws the example control from it.
        /// </summary>
        public virtual void RepaintExample()
        {
            oObject.SetFieldSpecs(Expression,
                                  ExpBlk,
                                  RTFStream,
                                  Alignment,
                                  Picture,
                                  VerticalShrink,
                                  PrintDuplicates);
            oDCDOExample.DrawExample();
        }
    }
}
