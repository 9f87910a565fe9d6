/*
 * Edits a report line's thickness, style and color on a clone of the line, with a live preview.
 * InitParams loads a fixed list of line entries and sets the red, green and blue sliders and edit
 * boxes from the clone's LeftColor, then shows the dialog. The slider and edit handlers keep each
 * slider and its edit box in step, rebuild LineColor from the three slider positions and tint the
 * list. A list selection sets LineThickness and LineStyle. Each change calls RepaintExample, and
 * values left NIL count as untouched.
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
    public class rpDOLineStyleDlg : rpDialog
    {
        /// <summary>
        /// Controls are placed at fixed coordinates by id, with OK and Cancel on ids 1 and 2.
        /// </summary>
        public rpDOLineStyleDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOLineStyleDlg", true))
        {
            oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
            oDCLinesListBox = new rpDOLineListBox(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 120));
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

        protected rpDOExampleControl oDCDOExample;
        protected rpDOLineListBox oDCLinesListBox;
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
        /// These three fields are assigned only by the handlers and ApplyAllBtn, so each stays NIL
        /// until the user changes it.
        /// </summary>
        public __Usual LineThickness;
        public __Usual LineStyle;
        public __Usual LineColor;
        /// <summary>
        /// Clone of the caller's line, and the only object restyled here.
        /// </summary>
        protected rpLine oObject;
        /// <summary>
        /// Guard that is false until InitParams finishes. The slider and edit handlers also clear
        /// it, so that writing a slider position or edit value inside them does not re-enter them.
        /// </summary>
        protected bool lActive;
        /// <summary>
        /// The button is shown only when lPoly is true. Untouched values take the clone's left-side
        /// thickness, style and color before the dialog closes with result 1.
        /// </summary>
        public virtual void ApplyAllBtn()
        {

            if (IsNil(LineThickness))
            {
                LineThickness = (__Usual)oObject.LeftThickness;
            }

            if (IsNil(LineStyle))
            {
                LineStyle = (__Usual)oObject.LeftStyle;
            }

            if (IsNil(LineColor))
            {
                LineColor = (__Usual)oObject.LeftColor;
            }
            EndDialog(1);
        }

        /// <summary>
        /// Builds the color from the three slider positions, each cast to byte. OnEditChange clamps
        /// typed values to 0..255 before moving a slider, so positions 255, 128 and 0 give
        /// RGB(255,128,0).
        /// </summary>
        public virtual uint CurrentColor
        {
            get
            {
                return CalvaVex_Classmate_Gui.Functions.RGB((byte)oDCRedSlider.Position, (byte)oDCGreenSlider.Position, (byte)oDCBlueSlider.Position);
            }
        }

        /// <summary>
        /// When a color slider moves, its edit box shows the new position, LineColor is rebuilt
        /// from all three sliders and the line list is tinted with it. The preview is redrawn for
        /// any slider event while the dialog is active.
        /// </summary>
        public override int OnSliderChange(cSliderChangeEvent oEvent)
        {
            if ((bool)lActive)
            {
                lActive = false;
                cControl oCCControl = (cControl)oEvent.Control;


                if (((object)oCCControl) == ((object)oDCRedSlider))
                {
                    oDCRedEdit.Value = (__Usual)oDCRedSlider.Position;
                    LineColor = (__Usual)CurrentColor;
                    oDCLinesListBox.Color = (uint)LineColor;
                }
                else
                {
                    if (((object)oCCControl) == ((object)oDCGreenSlider))
                    {
                        oDCGreenEdit.Value = (__Usual)oDCGreenSlider.Position;
                        LineColor = (__Usual)CurrentColor;
                        oDCLinesListBox.Color = (uint)LineColor;
                    }
                    else
                    {
                        if (((object)oCCControl) == ((object)oDCBlueSlider))
                        {
                            oDCBlueEdit.Value = (__Usual)oDCBlueSlider.Position;
                            LineColor = (__Usual)CurrentColor;
                            oDCLinesListBox.Color = (uint)LineColor;
                        }
                    }
                }

                RepaintExample();
                lActive = true;
            }
            return base.OnSliderChange(oEvent);
        }

        /// <summary>
        /// Returns true only when the dialog ended with result 1, as read right after Show.
        /// </summary>
        public virtual bool InitParams(rpLine oObject, bool lPoly)
        {
            this.cHelpTopic = "Line Style";
            this.oObject = (rpLine)oObject.Clone();
            oDCDOExample.DrawObject = (rpRectangle)this.oObject;
            this.Caption = rpLangString(4604);
            oDCColorGroupBox.Caption = rpLangString(4583);
            oDCRedText.Caption = rpLangString(4611);
            oDCGreenText.Caption = rpLangString(4600);
            oDCBlueText.Caption = rpLangString(4577);
            oCCOkBtn.Caption = rpLangString(4005);
            oCCCancelBtn.Caption = rpLangString(4002);
            oCCApplyAllBtn.Caption = rpLangString(4533);
            if (!lPoly)
            {
                oCCApplyAllBtn.Hide();
            }
            // The first entry has width 0 and third argument 0. Ten entries labelled 1 to 10
            // follow, with widths 20 to 200 in steps of 20. Last come four text-less width-0
            // entries with third arguments 2, 1, 3 and 4. OnListBoxSelect reads LineWidth and
            // LineStyle from whichever entry is picked.
            oDCLinesListBox.AddLine(rpLangString(5000), 0, 0);
            oDCLinesListBox.AddLine(((string)"1 " + rpLangString(4997)), 20, 0);
            oDCLinesListBox.AddLine(((string)"2 " + rpLangString(4998)), 40, 0);
            oDCLinesListBox.AddLine(((string)"3 " + rpLangString(4998)), 60, 0);
            oDCLinesListBox.AddLine(((string)"4 " + rpLangString(4998)), 80, 0);
            oDCLinesListBox.AddLine(((string)"5 " + rpLangString(4998)), 100, 0);
            oDCLinesListBox.AddLine(((string)"6 " + rpLangString(4998)), 120, 0);
            oDCLinesListBox.AddLine(((string)"7 " + rpLangString(4998)), 140, 0);
            oDCLinesListBox.AddLine(((string)"8 " + rpLangString(4998)), 160, 0);
            oDCLinesListBox.AddLine(((string)"9 " + rpLangString(4998)), 180, 0);
            oDCLinesListBox.AddLine(((string)"10 " + rpLangString(4998)), 200, 0);
            oDCLinesListBox.AddLine("", 0, 2);
            oDCLinesListBox.AddLine("", 0, 1);
            oDCLinesListBox.AddLine("", 0, 3);
            oDCLinesListBox.AddLine("", 0, 4);
            // Selection starts on the first entry whatever the clone's thickness and style are.
            // OnListBoxSelect has no lActive check, so any select event raised here would set
            // LineThickness and LineStyle.
            oDCLinesListBox.CurrentItemNo = 0;
            oDCLinesListBox.Color = this.oObject.LeftColor;
            // The sliders start at the color components of the clone's LeftColor and the edit
            // boxes copy them. lActive is still false, so these writes do no handler work.
            oDCRedSlider.Position = (int)RGBRed(this.oObject.LeftColor);
            oDCGreenSlider.Position = (int)RGBGreen(this.oObject.LeftColor);
            oDCBlueSlider.Position = (int)RGBBlue(this.oObject.LeftColor);
            oDCRedEdit.Value = (__Usual)oDCRedSlider.Position;
            oDCGreenEdit.Value = (__Usual)oDCGreenSlider.Position;
            oDCBlueEdit.Value = (__Usual)oDCBlueSlider.Position;

            lActive = true;
            Show(1);

            return (int)Result == 1;
        }

        /// <summary>
        /// Applies the three values, NIL or not, to the clone through SetLineStyle and redraws the
        /// example.
        /// </summary>
        public virtual void RepaintExample()
        {
            oObject.SetLineStyle(LineThickness, LineStyle, LineColor);
            oDCDOExample.DrawExample();
        }

        /// <summary>
        /// A typed component is clamped to 0..255 before it moves its slider. For example, 300 in
        /// the green box becomes 255 and the slider moves to 255, then the color and list tint are
        /// rebuilt as for a slider move.
        /// </summary>
        public override int OnEditChange(cControlEvent oEvent)
        {
            if ((bool)lActive)
            {
                lActive = false;
                cControl oCCControl = (cControl)oEvent.Control;

                if (((object)oCCControl) == ((object)oDCRedEdit))
                {
                    if (oDCRedEdit.Value > (__Usual)255)
                    {
                        oDCRedEdit.Value = (__Usual)255;
                    }
                    else
                    {
                        if (oDCRedEdit.Value < (__Usual)0)
                        {
                            oDCRedEdit.Value = (__Usual)0;
                        }
                    }

                    oDCRedSlider.Position = (int)oDCRedEdit.Value;
                    LineColor = (__Usual)CurrentColor;
                    oDCLinesListBox.Color = (uint)LineColor;
                }
                else
                {
                    if (((object)oCCControl) == ((object)oDCGreenEdit))
                    {
                        if (oDCGreenEdit.Value > (__Usual)255)
                        {
                            oDCGreenEdit.Value = (__Usual)255;
                        }
                        else
                        {
                            if (oDCGreenEdit.Value < (__Usual)0)
                            {
                                oDCGreenEdit.Value = (__Usual)0;
                            }
                        }

                        oDCGreenSlider.Position = (int)oDCGreenEdit.Value;
                        LineColor = (__Usual)CurrentColor;
                        oDCLinesListBox.Color = (uint)LineColor;
                    }
                    else
                    {
                        if (((object)oCCControl) == ((object)oDCBlueEdit))
                        {
                            if (oDCBlueEdit.Value > (__Usual)255)
                            {
                                oDCBlueEdit.Value = (__Usual)255;
                            }
                            else
                            {
                                if (oDCBlueEdit.Value < (__Usual)0)
                                {
                                    oDCBlueEdit.Value = (__Usual)0;
                                }
                            }

                            oDCBlueSlider.Position = (int)oDCBlueEdit.Value;
                            LineColor = (__Usual)CurrentColor;
                            oDCLinesListBox.Color = (uint)LineColor;
                        }
                    }
                }

                RepaintExample();
                lActive = true;
            }
            return base.OnEditChange(oEvent);
        }

        /// <summary>
        /// Takes the thickness and style from the selected entry and redraws. Unlike the other
        /// handlers, it runs even while lActive is false.
        /// </summary>
        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            LineThickness = (__Usual)oDCLinesListBox.LineWidth;
            LineStyle = (__Usual)oDCLinesListBox.LineStyle;
            RepaintExample();

            return base.OnListBoxSelect(oEvent);
        }
    }
}
