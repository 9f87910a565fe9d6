/*
 * Edits a drawn object's background color and fill style in a modal dialog with a live preview.
 * InitParams clones the object, loads the fill-style list and the red, green and blue slider and
 * edit pairs from it, then runs the dialog. Each change writes BackColor or BackStyle and repaints
 * the clone in the example control. After InitParams returns true, the caller reads BackColor and
 * BackStyle; either stays NIL if it was never touched, unless Apply All filled it from the clone.
 * lActive keeps a slider and its edit from re-triggering each other.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpDOBackgroundDlg class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpDOBackgroundDlg : rpDialog
    {
        /// <summary>
        /// Places each control by ID and pixel rectangle in one 300-pixel column: preview, style
        /// list, color group, a label, slider and edit for each channel, Apply All, and then OK (ID
        /// 1) beside Cancel (ID 2).
        /// </summary>
        public rpDOBackgroundDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOBackgroundDlg", true))
        {
            oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
            oDCFillStyleListBox = new cListBox(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 120));
            oDCColorGroupBox = new cGroupBox(rpDlgLayout.Ctl(this, 102, 10, 242, 300, 22));
            oDCRedText = new cTextControl(rpDlgLayout.Ctl(this, 103, 10, 268, 300, 22));
            oDCRedSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 104, 10, 294, 300, 22));
            oDCRedEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 105, 10, 320, 300, 22));
            oDCGreenText = new cTextControl(rpDlgLayout.Ctl(this, 106, 10, 346, 300, 22));
            oDCGreenSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 107, 10, 372, 300, 22));
            oDCGreenEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 108, 10, 398, 300, 22));
            oDCBlueText = new cTextControl(rpDlgLayout.Ctl(this, 109, 10, 424, 300, 22));
            oDCBlueSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 110, 10, 450, 300, 22));
            oDCBlueEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 111, 10, 476, 300, 22));
            oCCApplyAllBtn = new cPushButton(rpDlgLayout.Ctl(this, 112, 10, 502, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 530, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 530, 80, 24));
        }

        /// <summary>
        /// InitParams compares Result with this value, and ApplyAllBtn passes it to EndDialog.
        /// </summary>
        private const int DialogOK = 1;
        private const int DialogModal = 1;

        protected rpDOExampleControl oDCDOExample;
        protected cListBox oDCFillStyleListBox;
        protected cGroupBox oDCColorGroupBox;
        protected cTextControl oDCRedText;
        protected cHorizontalSlider oDCRedSlider;
        protected cMaskedEdit oDCRedEdit;
        protected cTextControl oDCGreenText;
        protected cHorizontalSlider oDCGreenSlider;
        protected cMaskedEdit oDCGreenEdit;
        protected cTextControl oDCBlueText;
        protected cHorizontalSlider oDCBlueSlider;
        protected cMaskedEdit oDCBlueEdit;
        protected cPushButton oCCApplyAllBtn;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// Both stay NIL until a handler sets them, so a NIL value tells the caller that this
        /// property was not changed.
        /// </summary>
        public __Usual BackColor;
        public __Usual BackStyle;
        protected rpRectangle oObject;
        /// <summary>
        /// Stays false until InitParams has loaded every control, so the slider and edit values set
        /// there do not write BackColor or repaint. The handlers also clear it while they update
        /// the paired control.
        /// </summary>
        protected bool lActive;

        #region Methods
        /// <summary>
        /// Fills any still-NIL property from the clone, so both values are set. It ends with the
        /// same result value that InitParams tests, so InitParams returns true here as well.
        /// </summary>
        public virtual void ApplyAllBtn()
        {
            if (IsNil(BackColor))
            {
                BackColor = oObject.BackColor;
            }

            if (IsNil(BackStyle))
            {
                BackStyle = oObject.BackStyle;
            }

            this.EndDialog(DialogOK);
        }

        public virtual void GetBackGroundColor()
        {
            // Always rebuilds the whole color from the three slider positions, so an edit reaches
            // BackColor only after its value has been copied to the slider; e.g. positions 255,
            // 128 and 0 give RGB(255, 128, 0).
            BackColor = CalvaVex_Classmate_Gui.Functions.RGB((byte)oDCRedSlider.Position,
                (byte)oDCGreenSlider.Position,
                (byte)oDCBlueSlider.Position);
        }
        
        public virtual bool InitParams(rpRectangle oObj, bool lPoly)
        {
            cHelpTopic = "Object Background";
            this.Caption = rpLangString(4575);

            oDCColorGroupBox.Caption = rpLangString(4583);
            oDCRedText.Caption = rpLangString(4611);
            oDCGreenText.Caption = rpLangString(4600);
            oDCBlueText.Caption = rpLangString(4577);
            oCCOkBtn.Caption = rpLangString(4005);
            oCCCancelBtn.Caption = rpLangString(4002);
            oCCApplyAllBtn.Caption = rpLangString(4533);

            // The preview and every handler work on this copy, not on the object passed in.
            oObject = (rpRectangle)oObj.Clone();
            oDCDOExample.DrawObject = oObject;

            if (!lPoly)
            {
                oCCApplyAllBtn.Hide();
            }

            // Each entry carries its style value, -2 through 5, as the item value, which
            // OnListBoxSelect copies into BackStyle; the line after the list selects the entry
            // matching the object's current style.
            oDCFillStyleListBox.AddItem(rpLangString(4627),-2);
            oDCFillStyleListBox.AddItem(rpLangString(4619),-1);
            oDCFillStyleListBox.AddItem(rpLangString(4571),3);
            oDCFillStyleListBox.AddItem(rpLangString(4572),2);
            oDCFillStyleListBox.AddItem(rpLangString(4630),5);
            oDCFillStyleListBox.AddItem(rpLangString(4602),0);
            oDCFillStyleListBox.AddItem(rpLangString(4628),1);
            oDCFillStyleListBox.AddItem(rpLangString(4584),4);
            oDCFillStyleListBox.CurrentItemValue = oObject.BackStyle;

            var nColor = oObject.BackColor;
            // Each slider and its edit start at the same channel value, taken from the object's
            // color.
            oDCRedSlider.Position = (int)RGBRed(nColor);
            oDCRedEdit.Value = oDCRedSlider.Position;
            oDCGreenSlider.Position = (int)RGBGreen(nColor);
            oDCGreenEdit.Value = oDCGreenSlider.Position;
            oDCBlueSlider.Position = (int)RGBBlue(nColor);
            oDCBlueEdit.Value = oDCBlueSlider.Position;

            lActive = true;
            this.Show(DialogModal);

            return (this.Result == DialogOK);
        }

        public virtual void RepaintExample()
        {
            // Applies the current color and style to the clone, then has the example control
            // repaint at once.
            oObject.SetBackground(BackColor, BackStyle);

            oDCDOExample.DrawExample();
        }
        #endregion

        #region Callback Methods
        /// <summary>
        /// OnChange event for any of the editboxes
        /// </summary>
        public override int OnEditChange(cControlEvent oEvent)
        {
            // Cleared while this handler moves the matching slider, so any change event raised by
            // that update is ignored.
            if (lActive)
            {
                lActive = false;

                var oControl = (cControl)oEvent.Control;
                if (oControl == oDCRedEdit)
                {
                    // Values are clamped to 0..255 before the slider follows; e.g. typing 300 sets
                    // both the edit and the slider to 255.
                    if (oDCRedEdit.Value > 255)
                    {
                        oDCRedEdit.Value = 255;
                    }
                    else if (oDCRedEdit.Value < 0)
                    {
                        oDCRedEdit.Value = 0;
                    }
                    oDCRedSlider.Position = (int)oDCRedEdit.Value;
                    GetBackGroundColor();
                }
                else if (oControl == oDCGreenEdit)
                {
                    if (oDCGreenEdit.Value > 255)
                    {
                        oDCGreenEdit.Value = 255;
                    }
                    else if (oDCGreenEdit.Value < 0)
                    {
                        oDCGreenEdit.Value = 0;
                    }
                    oDCGreenSlider.Position = (int)oDCGreenEdit.Value;
                    GetBackGroundColor();
                }
                else if (oControl == oDCBlueEdit)
                {
                    if (oDCBlueEdit.Value > 255)
                    {
                        oDCBlueEdit.Value = 255;
                    }
                    else if (oDCBlueEdit.Value < 0)
                    {
                        oDCBlueEdit.Value = 0;
                    }
                    oDCBlueSlider.Position = (int)oDCBlueEdit.Value;
                    GetBackGroundColor();
                }
                // Runs on any edit change while active, including edits other than the three
                // channels.
                RepaintExample();
                lActive = true;
            }

            return base.OnEditChange(oEvent);
        }

        /// <summary>
        /// OnSelect event of the listbox
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            // Takes the style value stored with the selected entry by InitParams.
            BackStyle = oDCFillStyleListBox.CurrentItemValue;
            RepaintExample();

            return base.OnListBoxSelect(oEvent);
        }

        /// <summary>
        /// OnSliderChange event for the three sliders
        /// </summary>
        public override int OnSliderChange(cSliderChangeEvent oEvent)
        {
            if (lActive)
            {
                lActive = false;

                var oControl = (cControl)oEvent.Control;
                if (oControl == oDCRedSlider)
                {
                    // The slider's position is copied to the edit, then the color is rebuilt from
                    // all three sliders.
                    oDCRedEdit.Value = oDCRedSlider.Position;
                    GetBackGroundColor();
                }
                else if (oControl == oDCGreenSlider)
                {
                    oDCGreenEdit.Value = oDCGreenSlider.Position;
                    GetBackGroundColor();
                }
                else if (oControl == oDCBlueSlider)
                {
                    oDCBlueEdit.Value = oDCBlueSlider.Position;
                    GetBackGroundColor();
                }
                RepaintExample();
                lActive = true;
            }
            return base.OnSliderChange(oEvent);
        }
        #endregion
    }
}
