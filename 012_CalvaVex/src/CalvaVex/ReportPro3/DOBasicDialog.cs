/*
 * Defines five report-designer dialogs that share one pattern: the constructor lays out the
 * controls through rpDlgLayout, and InitParams (or PostInit for the export progress window) fills
 * in localized captions and starting values. Most of them then call Show(1) and report acceptance
 * as Result == 1. rpDOShadowDlg edits a shadow's offset, colour and style against a cloned
 * rectangle and redraws a live preview after each change. rpDOTextAlignDlg maps four radio buttons
 * to alignment codes, and rpDriversCfgDlg splits and edits a comma-separated driver entry.
 * rpExportTypeDlg picks an exporter and remembers the choice in RpWin.INI, while rpExportDlg
 * starts an export from a timer and lets it be aborted.
 */
namespace CalvaVex.ReportPro3
{
    using System;

    using CalvaVex.Classmate;


    using Vulcan;
    using Vulcan.Internal;

    using static VulcanRTFuncs.Functions;
    using Functions = PririZa.Functions;

    /// <summary>
    /// The rp d o shadow dlg class.
    /// </summary>
    public class rpDOShadowDlg : rpDialog
    {
        /// <summary>
        /// Every control is built with rpDlgLayout.Ctl from this dialog, a control id and four
        /// layout numbers. The controls are stacked by raising the third number; OK and Cancel take
        /// ids 1 and 2, and the other controls are numbered from 100.
        /// </summary>
        public rpDOShadowDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOShadowDlg", true))
        {
            oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
            oDCFillStyleListBox = new cListBox(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 120));
            oCCMoveUpLeftBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 102, 10, 242, 300, 24));
            oCCMoveUpBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 103, 10, 270, 300, 24));
            oCCMoveUpRightBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 104, 10, 298, 300, 24));
            oCCMoveRightBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 105, 10, 326, 300, 24));
            oCCMoveDownRightBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 106, 10, 354, 300, 24));
            oCCMoveDownBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 107, 10, 382, 300, 24));
            oCCMoveDownLeftBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 108, 10, 410, 300, 24));
            oCCMoveLeftBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 109, 10, 438, 300, 24));
            oDCColorGroup = new cGroupBox(rpDlgLayout.Ctl(this, 110, 10, 466, 300, 22));
            oDCRedText = new cTextControl(rpDlgLayout.Ctl(this, 111, 10, 492, 300, 22));
            oDCRedSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 112, 10, 518, 300, 22));
            oDCRedEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 113, 10, 544, 300, 22));
            oDCGreenText = new cTextControl(rpDlgLayout.Ctl(this, 114, 10, 570, 300, 22));
            oDCGreenSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 115, 10, 596, 300, 22));
            oDCGreenEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 116, 10, 622, 300, 22));
            oDCBlueText = new cTextControl(rpDlgLayout.Ctl(this, 117, 10, 648, 300, 22));
            oDCBlueSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 118, 10, 674, 300, 22));
            oDCBlueEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 119, 10, 700, 300, 22));
            oCCSyncBorderBtn = new cPushButton(rpDlgLayout.Ctl(this, 120, 10, 726, 300, 24));
            oCCApplyAllBtn = new cPushButton(rpDlgLayout.Ctl(this, 121, 10, 754, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 782, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 782, 80, 24));
        }

        protected rpDOExampleControl oDCDOExample;

        protected cListBox oDCFillStyleListBox;

        protected cSpeedButton oCCMoveUpLeftBtn;

        protected cSpeedButton oCCMoveUpBtn;

        protected cSpeedButton oCCMoveUpRightBtn;

        protected cSpeedButton oCCMoveRightBtn;

        protected cSpeedButton oCCMoveDownRightBtn;

        protected cSpeedButton oCCMoveDownBtn;

        protected cSpeedButton oCCMoveDownLeftBtn;

        protected cSpeedButton oCCMoveLeftBtn;

        protected cGroupBox oDCColorGroup;

        protected cTextControl oDCRedText;

        protected cHorizontalSlider oDCRedSlider;

        protected cMaskedEdit oDCRedEdit;

        protected cTextControl oDCGreenText;

        protected cHorizontalSlider oDCGreenSlider;

        protected cMaskedEdit oDCGreenEdit;

        protected cTextControl oDCBlueText;

        protected cHorizontalSlider oDCBlueSlider;

        protected cMaskedEdit oDCBlueEdit;

        protected cPushButton oCCSyncBorderBtn;

        protected cPushButton oCCApplyAllBtn;

        protected cPushButton oCCOkBtn;

        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// The pending shadow settings. They stay at their default until a button, slider, edit or
        /// list changes them, and each move handler falls back to the object's current value while
        /// its own field is still NIL.
        /// </summary>
        public __Usual ShadowX;

        public __Usual ShadowY;

        public __Usual ShadowColor;

        public __Usual ShadowStyle;

        /// <summary>
        /// Private clone of the rectangle passed to InitParams. The preview draws it and SetShadow
        /// writes to it, so edits made here do not touch the caller's object.
        /// </summary>
        protected rpRectangle oObject;

        /// <summary>
        /// Re-entrancy guard for the slider and edit handlers. It is false until InitParams has
        /// finished seeding the controls, and it is cleared while one handler updates the paired
        /// control, so a change event raised by that update falls straight through to the base
        /// handler.
        /// </summary>
        protected bool lActive;

        public virtual void MoveDownRightBtn()
        {
            // Offsets move in steps of 20 from the pending value, or from the object's value when
            // nothing is pending. Example: object ShadowX 40 and pending NIL gives 60 after one
            // press and 80 after a second.
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) + 20;
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) + 20;
            RepaintExample();
            return;
        }

        /// <summary>
        /// Makes all four shadow settings concrete, taking any that are still NIL from the cloned
        /// object, so the caller can read every public field after this button. It then ends the
        /// dialog with 1, which makes InitParams return true.
        /// </summary>
        public virtual void ApplyAllBtn()
        {
            if (__Usual.__InexactEquals(ShadowX, __Usual._NIL))
            {
                ShadowX = oObject.@ShadowX;
            }
            if (__Usual.__InexactEquals(ShadowY, __Usual._NIL))
            {
                ShadowY = oObject.@ShadowY;
            }
            if (__Usual.__InexactEquals(ShadowColor, __Usual._NIL))
            {
                ShadowColor = oObject.@ShadowBackColor;
            }
            if (__Usual.__InexactEquals(ShadowStyle, __Usual._NIL))
            {
                ShadowStyle = oObject.@ShadowBackStyle;
            }
            EndDialog(1);
            return;
        }

        /// <summary>
        /// Packs the three slider positions into one colour through RGB. Each position is cast to
        /// byte, so the edits' 0..255 clamping is what keeps the channels in range.
        /// </summary>
        public virtual uint CurrentColor
        {
            get
            {
                return CalvaVex_Classmate_Gui.Functions.RGB(
                    (byte)oDCRedSlider.@Position, 
                    (byte)oDCGreenSlider.@Position, 
                    (byte)oDCBlueSlider.@Position);
            }
        }

        /// <summary>
        /// Copies the moved slider's position into its edit box and rebuilds ShadowColor from all
        /// three sliders. The preview is repainted even when the event came from a slider other
        /// than these three, and the base handler always runs.
        /// </summary>
        public override int OnSliderChange(cSliderChangeEvent oEvent)
        {
            if (lActive)
            {
                lActive = false;
                if ((cControl)((cControlEvent)oEvent).@Control == oDCRedSlider)
                {
                    oDCRedEdit.@Value = oDCRedSlider.@Position;
                    ShadowColor = CurrentColor;
                }
                else
                {
                    if ((cControl)((cControlEvent)oEvent).@Control == oDCGreenSlider)
                    {
                        oDCGreenEdit.@Value = oDCGreenSlider.@Position;
                        ShadowColor = CurrentColor;
                    }
                    else
                    {
                        if ((cControl)((cControlEvent)oEvent).@Control == oDCBlueSlider)
                        {
                            oDCBlueEdit.@Value = oDCBlueSlider.@Position;
                            ShadowColor = CurrentColor;
                        }
                    }
                }
                RepaintExample();
                lActive = true;
            }
            return (int) base.OnSliderChange(oEvent);
        }

        /// <summary>
        /// Must run before the dialog is used, because it creates oObject, which every other
        /// handler dereferences. It also turns on lActive only after the sliders and edits have
        /// been seeded, so their setup raises no colour changes.
        /// </summary>
        public virtual bool InitParams(rpRectangle oObject, bool lPoly)
        {
            this.@cHelpTopic = "Object Shadow";
            this.@Caption = Functions.rpLangString(4616u);
            oDCColorGroup.@Caption = Functions.rpLangString(4583u);
            oDCRedText.@Caption = Functions.rpLangString(4611u);
            oDCGreenText.@Caption = Functions.rpLangString(4600u);
            oDCBlueText.@Caption = Functions.rpLangString(4577u);
            oCCSyncBorderBtn.@Caption = Functions.rpLangString(4934u);
            oCCApplyAllBtn.@Caption = Functions.rpLangString(4533u);
            oCCOkBtn.@Caption = Functions.rpLangString(4005u);
            oCCCancelBtn.@Caption = Functions.rpLangString(4002u);
            // The parameter shares the field's name, so this.oObject is needed here to store the
            // clone rather than reassign the argument.
            this.oObject = (rpRectangle) oObject.@Clone();
            oDCDOExample.@DrawObject = this.oObject;
            // The apply-to-all button exists only when lPoly is true; otherwise the dialog can
            // only be confirmed with OK.
            if (!lPoly)
            {
                oCCApplyAllBtn.@Hide();
            }
            // Each entry pairs a localized label with the style value that ShadowBackStyle uses.
            // CurrentItemValue then selects the entry whose value matches the object's current
            // style.
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4627u), -2);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4619u), -1);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4571u), 3);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4572u), 2);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4630u), 5);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4602u), 0);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4628u), 1);
            oDCFillStyleListBox.@AddItem(Functions.rpLangString(4584u), 4);
            oDCFillStyleListBox.@CurrentItemValue = this.oObject.@ShadowBackStyle;
            oDCRedSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBRed(this.oObject.@ShadowBackColor);
            oDCGreenSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBGreen(this.oObject.@ShadowBackColor);
            oDCBlueSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBBlue(this.oObject.@ShadowBackColor);
            oDCRedEdit.@Value = oDCRedSlider.@Position;
            oDCGreenEdit.@Value = oDCGreenSlider.@Position;
            oDCBlueEdit.@Value = oDCBlueSlider.@Position;
            // Enabled only now, so the seeding above cannot re-enter the change handlers.
            lActive = true;
            this.@Show(1);
            // Returns true only when the dialog ended with result 1, as ApplyAllBtn ends it.
            return this.@Result == 1;
        }

        /// <summary>
        /// Positive Y moves the shadow down in steps of 20, so MoveUpBtn subtracts instead.
        /// </summary>
        public virtual void MoveDownBtn()
        {
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) + 20;
            RepaintExample();
            return;
        }

        /// <summary>
        /// Combines a 20-step move to the left on X with a 20-step move down on Y, each starting
        /// from its own pending or object value.
        /// </summary>
        public virtual void MoveDownLeftBtn()
        {
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) - 20;
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) + 20;
            RepaintExample();
            return;
        }

        /// <summary>
        /// Only X changes here, so ShadowY keeps whatever state it had, including NIL.
        /// </summary>
        public virtual void MoveLeftBtn()
        {
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) - 20;
            RepaintExample();
            return;
        }

        public virtual void MoveRightBtn()
        {
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) + 20;
            RepaintExample();
            return;
        }

        public virtual void MoveUpBtn()
        {
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) - 20;
            RepaintExample();
            return;
        }

        /// <summary>
        /// Both axes drop by 20. Example: object offsets (10, 10) with nothing pending give (-10,
        /// -10); no lower bound is applied.
        /// </summary>
        public virtual void MoveUpLeftBtn()
        {
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) - 20;
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) - 20;
            RepaintExample();
            return;
        }

        public virtual void MoveUpRightBtn()
        {
            ShadowX = (ShadowX != __Usual._NIL ? ShadowX : oObject.@ShadowX) + 20;
            ShadowY = (ShadowY != __Usual._NIL ? ShadowY : oObject.@ShadowY) - 20;
            RepaintExample();
            return;
        }

        /// <summary>
        /// Clamps a typed channel into 0..255 before copying it into the slider. For example, 300
        /// becomes 255 and -5 becomes 0, and the edit itself is rewritten, so the clamped value is
        /// what the user sees.
        /// </summary>
        public override int OnEditChange(cControlEvent oEvent)
        {
            if (lActive)
            {
                lActive = false;
                if ((cControl)oEvent.@Control == oDCRedEdit)
                {
                    if (oDCRedEdit.@Value > 255)
                    {
                        oDCRedEdit.@Value = 255;
                    }
                    else
                    {
                        if (oDCRedEdit.@Value < 0)
                        {
                            oDCRedEdit.@Value = 0;
                        }
                    }
                    oDCRedSlider.@Position = (int)oDCRedEdit.@Value;
                    ShadowColor = CurrentColor;
                }
                else
                {
                    if ((cControl)oEvent.@Control == oDCGreenEdit)
                    {
                        if (oDCGreenEdit.@Value > 255)
                        {
                            oDCGreenEdit.@Value = 255;
                        }
                        else
                        {
                            if (oDCGreenEdit.@Value < 0)
                            {
                                oDCGreenEdit.@Value = 0;
                            }
                        }
                        oDCGreenSlider.@Position = (int)oDCGreenEdit.@Value;
                        ShadowColor = CurrentColor;
                    }
                    else
                    {
                        if ((cControl)oEvent.@Control == oDCBlueEdit)
                        {
                            if (oDCBlueEdit.@Value > 255)
                            {
                                oDCBlueEdit.@Value = 255;
                            }
                            else
                            {
                                if (oDCBlueEdit.@Value < 0)
                                {
                                    oDCBlueEdit.@Value = 0;
                                }
                            }
                            oDCBlueSlider.@Position = (int)oDCBlueEdit.@Value;
                            ShadowColor = CurrentColor;
                        }
                    }
                }
                RepaintExample();
                lActive = true;
            }
            return (int) base.OnEditChange(oEvent);
        }

        /// <summary>
        /// Stores the value paired with the chosen fill-style entry, not its index, as the pending
        /// style, then redraws the preview.
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            ShadowStyle = oDCFillStyleListBox.@CurrentItemValue;
            RepaintExample();
            return (int) base.OnListBoxSelect(oEvent);
        }

        /// <summary>
        /// Pushes all four pending values onto the clone, including any that are still NIL, and
        /// redraws the example control that holds the same clone.
        /// </summary>
        public virtual void RepaintExample()
        {
            oObject.SetShadow(ShadowX, ShadowY, ShadowColor, ShadowStyle);
            oDCDOExample.DrawExample();
            return;
        }

        /// <summary>
        /// Takes the shadow colour from the object's LeftColor, splitting it into the three sliders
        /// and edits so that every control shows the new colour before the preview is redrawn.
        /// </summary>
        public virtual void SyncBorderBtn()
        {
            oDCRedSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBRed(oObject.@LeftColor);
            oDCGreenSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBGreen(oObject.@LeftColor);
            oDCBlueSlider.@Position = (int)CalvaVex_Classmate_Gui.Functions.RGBBlue(oObject.@LeftColor);
            oDCRedEdit.@Value = oDCRedSlider.@Position;
            oDCGreenEdit.@Value = oDCGreenSlider.@Position;
            oDCBlueEdit.@Value = oDCBlueSlider.@Position;
            ShadowColor = oObject.@LeftColor;
            RepaintExample();
            return;
        }
    }
    /// <summary>
    /// The rp d o text align dlg class.
    /// </summary>
    public class rpDOTextAlignDlg : rpDialog
    {
        /// <summary>
        /// Only the first radio button is given an extra style value, which begins the button group
        /// that the other three join.
        /// </summary>
        public rpDOTextAlignDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOTextAlignDlg", true))
        {
            oCCLeftAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22, 0x50030009u));
            oCCCenterAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
            oCCRightAlignmentBtn = new cRadioButton(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
            oCCFullJustifyBtn = new cRadioButton(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 114, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 114, 80, 24));
        }

        protected cGroupBox oDCGroupBox;

        protected cRadioButton oCCLeftAlignmentBtn;

        protected cRadioButton oCCCenterAlignmentBtn;

        protected cRadioButton oCCRightAlignmentBtn;

        protected cRadioButton oCCFullJustifyBtn;

        protected cPushButton oCCOkBtn;

        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// Reads the first pressed button in order and returns 0 for left, 1 for center, 2 for
        /// right or 4 for full justify. Code 3 is never produced, and 0 is also returned when no
        /// button is pressed.
        /// </summary>
        public virtual uint Alignment
        {
            get
            {
                if (oCCLeftAlignmentBtn.@Pressed)
                {
                    return 0u;
                }
                else
                {
                    if (oCCCenterAlignmentBtn.Pressed)
                    {
                        return 1u;
                    }
                    else
                    {
                        if (oCCRightAlignmentBtn.Pressed)
                        {
                            return 2u;
                        }
                        else
                        {
                            if (oCCFullJustifyBtn.Pressed)
                            {
                                return 4u;
                            }
                            else
                            {
                                return 0u;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Presses the button whose code equals nAlignment. Any other value, such as 3, leaves
        /// every button unpressed, and Alignment then reads back 0.
        /// </summary>
        public virtual bool InitParams(uint nAlignment)
        {
            this.@cHelpTopic = "Text Style";
            this.@Caption = Functions.rpLangString(4624u);
            oCCLeftAlignmentBtn.@Caption = Functions.rpLangString(4603u);
            oCCCenterAlignmentBtn.@Caption = Functions.rpLangString(4581u);
            oCCRightAlignmentBtn.@Caption = Functions.rpLangString(4612u);
            oCCFullJustifyBtn.@Caption = Functions.rpLangString(4599u);
            oCCOkBtn.@Caption = Functions.rpLangString(4005u);
            oCCCancelBtn.@Caption = Functions.rpLangString(4002u);
            oCCLeftAlignmentBtn.@Pressed = nAlignment == 0u;
            oCCCenterAlignmentBtn.@Pressed = nAlignment == 1u;
            oCCRightAlignmentBtn.@Pressed = nAlignment == 2u;
            oCCFullJustifyBtn.@Pressed = nAlignment == 4u;
            this.@Show(1);
            return this.@Result == 1;
        }
    }
    /// <summary>
    /// The rp drivers cfg dlg class.
    /// </summary>
    public class rpDriversCfgDlg : rpDialog
    {
        public rpDriversCfgDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDriversCfgDlg", true))
        {
            oDCDescriptionText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCDescription = new cSingleLineEdit(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
            oDCDriverText = new cTextControl(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
            oDCDriver = new cSingleLineEdit(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
            oDCClassNameText = new cTextControl(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 22));
            oDCClassName = new cSingleLineEdit(rpDlgLayout.Ctl(this, 105, 10, 140, 300, 22));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 166, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 166, 80, 24));
        }

        protected cTextControl oDCDescriptionText;

        protected cSingleLineEdit oDCDescription;

        protected cTextControl oDCDriverText;

        protected cSingleLineEdit oDCDriver;

        protected cTextControl oDCClassNameText;

        protected cSingleLineEdit oDCClassName;

        protected cPushButton oCCOkBtn;

        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// The three properties read the edit boxes with leading and trailing blanks trimmed, so
        /// the caller gets the edited values after InitParams returns true.
        /// </summary>
        public virtual string ClassName
        {
            get
            {
                return AllTrim(oDCClassName.@TextValue);
            }
        }

        public virtual string Description
        {
            get
            {
                return AllTrim(oDCDescription.@TextValue);
            }
        }

        public virtual string Driver
        {
            get
            {
                return AllTrim(oDCDriver.@TextValue);
            }
        }

        /// <summary>
        /// cDriver is expected as up to three comma-separated parts: description, driver and class
        /// name. Example: "Main , drv, MyClass" fills the edits with "Main", "drv" and "MyClass".
        /// </summary>
        public virtual bool InitParams(string cDriver)
        {
            this.@Caption = Functions.rpLangString(4560u);
            oDCDescriptionText.@Caption = Functions.rpLangString(4561u);
            oDCDriverText.@Caption = Functions.rpLangString(4562u);
            oDCClassNameText.@Caption = Functions.rpLangString(4563u);
            oCCOkBtn.@Caption = Functions.rpLangString(4005u);
            oCCCancelBtn.@Caption = Functions.rpLangString(4002u);
            // TokenInit and TokenNext share tokenizer state through cDriver passed by reference,
            // so the three TokenNext calls must come in this order.
            Functions.TokenInit(ref cDriver, ",", false);
            oDCDescription.@TextValue = AllTrim(Functions.TokenNext(ref cDriver));
            oDCDriver.@TextValue = AllTrim(Functions.TokenNext(ref cDriver));
            oDCClassName.@TextValue = AllTrim(Functions.TokenNext(ref cDriver));
            this.@Show(1);
            return this.@Result == 1;
        }

        /// <summary>
        /// OK is enabled only while both the description and the driver are non-empty; the class
        /// name may stay blank. The check runs on every edit change, not when the dialog first
        /// opens.
        /// </summary>
        public override int OnEditChange(cControlEvent oEvent)
        {
            if (Empty(oDCDescription.@TextValue) || Empty(oDCDriver.@TextValue))
            {
                oCCOkBtn.@Enabled = false;
            }
            else
            {
                oCCOkBtn.@Enabled = true;
            }
            return (int) base.OnEditChange(oEvent);
        }
    }
    /// <summary>
    /// The rp export dlg class.
    /// </summary>
    public class rpExportDlg : rpDialog
    {
        /// <summary>
        /// Unlike the other dialogs, this one calls PostInit itself, passing the second constructor
        /// argument as the printer whose export it tracks.
        /// </summary>
        public rpExportDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpExportDlg", false))
        {
            oDCUserText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCPageNo = new cTextControl(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
            oCCAbortBtn = new cPushButton(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 24));
            PostInit(oParent, args != null && args.Length > 1 ? args[1] : __Usual._NIL);
        }

        protected cTextControl oDCUserText;

        protected cTextControl oDCPageNo;

        protected cPushButton oCCAbortBtn;

        /// <summary>
        /// Printer that owns the export and supplies the window caption and message. Abort, close
        /// and timer failure all end the export through its Terminate.
        /// </summary>
        protected rpPrinter oPrinter;

        /// <summary>
        /// uExtra must hold an rpPrinter, since its caption and message are read straight away.
        /// </summary>
        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            oPrinter = (rpPrinter) __Usual.ToObject(uExtra);
            this.@Caption = oPrinter.@ExportCaption;
            oDCUserText.@Caption = oPrinter.@ExportMessage;
            oCCAbortBtn.@Caption = Functions.rpLangString(4002u);
            return this;
        }

        public virtual void AbortBtn()
        {
            oPrinter.@Terminate();
            return;
        }

        /// <summary>
        /// One-shot start. The timer is killed first so it cannot fire again, and then the export
        /// begins. If _ExportStart reports false, the printer is terminated.
        /// </summary>
        public override int OnTimer(cEvent oEvent)
        {
            this.@KillTimer();
            if (!oPrinter.@_ExportStart())
            {
                oPrinter.@Terminate();
            }
            return 0;
        }

        /// <summary>
        /// Arms a 100-unit timer before showing the window, so the export starts from OnTimer once
        /// the window is up rather than inside Show.
        /// </summary>
        public override bool Show(int nShowState)
        {
            this.@SetTimer(100);
            return (bool) base.Show(nShowState);
        }

        /// <summary>
        /// Masks off the low four bits of wParam and compares the result with one system-command
        /// code. On a match the export is terminated and 1 is returned without calling the base
        /// handler; every other command goes to the base.
        /// </summary>
        public override int OnSysCommand(cEvent oEvent)
        {
            if ((int)((uint)oEvent.@wParam & 65520u) == 61536)
            {
                oPrinter.@Terminate();
                return 1;
            }
            else
            {
                return (int) base.OnSysCommand(oEvent);
            }
        }

        /// <summary>
        /// Takes the page number as the first of a variable argument list and leaves it at its
        /// default when no argument is passed.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nPage" })]
        public virtual void SetPageNo(params __Usual[] n)
        {
            __Usual nPage = default(__Usual);
            if (n != null && n.Length > 0) nPage = n[0];
            // The label is a localized prefix followed by the page number as text, for example
            // prefix plus "7" for page 7. UpdateWindow repaints it at once, while the export is
            // still running.
            oDCPageNo.@Caption = Functions.rpLangString(4099u) + CalvaVex_Classmate_Function.Functions.Int2Str(
                (int)nPage);
            ((cWindow)oDCPageNo).UpdateWindow();
            return;
        }
    }
    /// <summary>
    /// The rp export type dlg class.
    /// </summary>
    public class rpExportTypeDlg : rpDialog
    {
        public rpExportTypeDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpExportTypeDlg", true))
        {
            oDCMessage = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCExportType = new cComboBox(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 150));
            oCCAdvancedBtn = new cPushButton(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 90, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 90, 80, 24));
        }

        protected cTextControl oDCMessage;

        protected cComboBox oDCExportType;

        protected cPushButton oCCAdvancedBtn;

        protected cPushButton oCCOkBtn;

        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// Exporter that belongs to the entry currently selected in the combo box. The caller reads
        /// it after InitParams returns true.
        /// </summary>
        public rpExportBase ExportObject;

        /// <summary>
        /// Lets the selected exporter show its own options with this dialog passed in; the button
        /// is disabled when the exporter reports no advanced options.
        /// </summary>
        public virtual void AdvancedBtn()
        {
            ExportObject.AdvancedOptions(this);
            return;
        }

        public virtual bool InitParams()
        {
            this.@cHelpTopic = "Export";
            this.@Caption = Functions.rpLangString(4180u);
            oDCMessage.@Caption = Functions.rpLangString(4182u);
            oCCOkBtn.@Caption = Functions.rpLangString(4005u);
            oCCCancelBtn.@Caption = Functions.rpLangString(4002u);
            oCCAdvancedBtn.@Caption = Functions.rpLangString(4181u);
            // Each entry is a two-element array holding a display caption and a new exporter
            // instance. FillUsing shows the captions and keeps the instances as item values, which
            // OnListBoxSelect and InitParams read back.
            __Array aExports = new __Array(new __Usual[]
            {
                new __Array(new __Usual[]
                {
                    Functions.rpLangString(4185u), 
                    new rpExportRTF()
                }), 
                new __Array(new __Usual[]
                {
                    Functions.rpLangString(4186u), 
                    new rpExportHTML()
                }), 
                new __Array(new __Usual[]
                {
                    Functions.rpLangString(4194u), 
                    new rpExportASCII()
                }), 
                new __Array(new __Usual[]
                {
                    "ReportPro " + Functions.rpLangString(4325u), 
                    new rpExportRPA()
                }), 
                new __Array(new __Usual[]
                {
                    "Acrobat PDF", 
                    new rpExportPDF()
                })
            });
            oDCExportType.@FillUsing(aExports);
            // The last chosen caption is stored under section Internal, key ExportLast, in
            // RpWin.INI in the work directory. OkBtn writes it, and here it is read back.
            cIniFile oIni = new cIniFile(WorkDir() + "RpWin.INI");
            oDCExportType.@CurrentItem = oIni.@GetString("Internal", "ExportLast", "");
            // A stored caption that matches no entry, or the empty default, leaves no selection,
            // so the first exporter is chosen instead.
            if (oDCExportType.@CurrentItemNo < 0)
            {
                oDCExportType.@CurrentItemNo = 0;
            }
            ExportObject = (rpExportBase) __Usual.ToObject(oDCExportType.@CurrentItemValue);
            if (ExportObject != null)
            {
                if (!ExportObject.@HasAdvancedOptions)
                {
                    oCCAdvancedBtn.@Enabled = false;
                }
            }
            this.@Show(1);
            return this.@Result == 1;
        }

        /// <summary>
        /// Saves the selected caption, not its index, so the next InitParams can find it again by
        /// name. It then ends the dialog with 1.
        /// </summary>
        public override void OkBtn()
        {
            cIniFile oIni = new cIniFile(WorkDir() + "RpWin.INI");
            oIni.@WriteString("Internal", "ExportLast", oDCExportType.@CurrentItem);
            EndDialog(1);
            return;
        }

        /// <summary>
        /// Keeps ExportObject in step with the combo box and enables the advanced button only for
        /// exporters that report advanced options.
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            ExportObject = (rpExportBase) __Usual.ToObject(oDCExportType.@CurrentItemValue);
            oCCAdvancedBtn.@Enabled = ExportObject.@HasAdvancedOptions;
            return (int) base.OnListBoxSelect(oEvent);
        }
    }
}
