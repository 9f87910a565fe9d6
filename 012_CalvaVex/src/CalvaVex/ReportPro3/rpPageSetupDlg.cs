/*
 * Edits a report section's page setup: four margins, paper size, paper source, orientation and an
 * optional custom size. InitParams copies the section's values into the controls, converting twips
 * to the user's unit of measure. It fills the size and source combos from the section's printer,
 * shows the dialog modally and returns whether it ended with result 1. The getters then convert
 * the edited margins and paper dimensions back to twips. Paper size code 256 means a custom size,
 * and EnableControls switches between the size combo and the width and length edits depending on
 * the custom-size check box.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using WelnoRix;
using PririZa;
using System;
using System.Xml.Serialization;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    public class rpPageSetupDlg : rpDialog
    {
        public rpPageSetupDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpPageSetupDlg", true))
        {
            oDCMarginsGroup = new cGroupBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCLeftMarginText = new cTextControl(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
            oDCLeftMarginEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
            oDCTopMarginText = new cTextControl(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
            oDCTopMarginEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 22));
            oDCRightMarginText = new cTextControl(rpDlgLayout.Ctl(this, 105, 10, 140, 300, 22));
            oDCRightMarginEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 106, 10, 166, 300, 22));
            oDCBottomMarginText = new cTextControl(rpDlgLayout.Ctl(this, 107, 10, 192, 300, 22));
            oDCBottomMarginEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 108, 10, 218, 300, 22));
            oDCPageSizeGroup = new cGroupBox(rpDlgLayout.Ctl(this, 109, 10, 244, 300, 22));
            oDCPaperSizes = new cComboBox(rpDlgLayout.Ctl(this, 110, 10, 270, 300, 150));
            oDCPaperSource = new cComboBox(rpDlgLayout.Ctl(this, 111, 10, 296, 300, 150));
            oCCPortraitBtn = new cRadioButton(rpDlgLayout.Ctl(this, 112, 10, 322, 300, 22, 0x50030009u));
            oCCLandscapeBtn = new cRadioButton(rpDlgLayout.Ctl(this, 113, 10, 348, 300, 22));
            oDCCustomSizeBtn = new cCheckBox(rpDlgLayout.Ctl(this, 114, 10, 374, 300, 24));
            oDCPageWidthText = new cTextControl(rpDlgLayout.Ctl(this, 115, 10, 402, 300, 22));
            oDCPaperWidthEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 116, 10, 428, 300, 22));
            oDCPageLengthText = new cTextControl(rpDlgLayout.Ctl(this, 117, 10, 454, 300, 22));
            oDCPaperLengthEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 118, 10, 480, 300, 22));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 506, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 506, 80, 24));
        }

        protected cGroupBox oDCMarginsGroup;
        protected cTextControl oDCLeftMarginText;
        protected cMaskedEdit oDCLeftMarginEdit;
        protected cTextControl oDCTopMarginText;
        protected cMaskedEdit oDCTopMarginEdit;
        protected cTextControl oDCRightMarginText;
        protected cMaskedEdit oDCRightMarginEdit;
        protected cTextControl oDCBottomMarginText;
        protected cMaskedEdit oDCBottomMarginEdit;
        protected cGroupBox oDCPageSizeGroup;
        protected cComboBox oDCPaperSizes;
        protected cComboBox oDCPaperSource;
        protected cRadioButton oCCPortraitBtn;
        protected cRadioButton oCCLandscapeBtn;
        protected cCheckBox oDCCustomSizeBtn;
        protected cTextControl oDCPageWidthText;
        protected cMaskedEdit oDCPaperWidthEdit;
        protected cTextControl oDCPageLengthText;
        protected cMaskedEdit oDCPaperLengthEdit;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        protected cPrinter oPrinter;
        /// <summary>
        /// The printer's paper list, one row per size combo item. GetPaperSize reads column 2 as
        /// the width and column 3 as the length in portrait, swapped for landscape, both in tenths
        /// of a millimetre.
        /// </summary>
        protected __Array aPapers;
        /// <summary>
        /// False until InitParams has filled the controls, and cleared while OnControlClick handles
        /// a click. A click arriving in either state skips the custom handling.
        /// </summary>
        protected bool lActive;

        public virtual void EnableControls()
        {
            if (oDCCustomSizeBtn.Checked)
            {
                oDCPaperSizes.Enabled = false;
                oDCPaperWidthEdit.Enabled = true;
                oDCPaperLengthEdit.Enabled = true;
            }
            else
            {
                oDCPaperSizes.Enabled = true;
                oDCPaperWidthEdit.Enabled = false;
                oDCPaperLengthEdit.Enabled = false;
            }
        }

        public virtual int BottomMargin
        {
            get
            {
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCBottomMarginEdit.Value);
            }
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            int RetVal__;
            // str_local: clicked : cControl
            cControl clicked;
            if (lActive)
            {
                lActive = false;
                clicked = ((cControlNotifyEvent)oEvent).Control;
                if ((object)clicked == (object)oCCLandscapeBtn || (object)clicked == (object)oCCPortraitBtn)
                {
                    // Switching orientation reloads width and length, so the listed dimensions are
                    // exchanged for landscape.
                    this.GetPaperSize();
                }
                else
                {
                    if ((object)clicked == (object)oDCCustomSizeBtn)
                    {
                        // Checking custom size selects the combo entry with value 256 and unlocks
                        // the width and length edits, keeping the current dimensions. Unchecking
                        // locks them again, selects the entry with value 1 and reloads width and
                        // length from that paper.
                        if (oDCCustomSizeBtn.Checked)
                        {
                            oDCPaperSizes.CurrentItemValue = 256;
                            this.EnableControls();
                        }
                        else
                        {
                            this.EnableControls();
                            oDCPaperSizes.CurrentItemValue = 1;
                            this.GetPaperSize();
                        }
                    }
                }
                lActive = true;
            }
            RetVal__ = base.OnControlClick(oEvent);
            return RetVal__;
        }

        public virtual bool Landscape
        {
            get
            {
                return oCCLandscapeBtn.Pressed;
            }
        }

        public virtual int LeftMargin
        {
            get
            {
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCLeftMarginEdit.Value);
            }
        }

        public virtual void GetPaperSize()
        {
            // str_local: lLand : Logic
            int lLand;
            // str_local: nPapInd : Int32
            int nPapInd;
            // Nothing is recomputed for a custom size or when the combo has no selection
            // (CurrentItemNo -1), so dimensions the user typed stay as they are.
            if (oDCCustomSizeBtn.Checked == false && oDCPaperSizes.CurrentItemNo >= 0)
            {
                lLand = oCCLandscapeBtn.Pressed ? 1 : 0;
                nPapInd = oDCPaperSizes.CurrentItemNo + 1;
                // For the first combo item nPapInd is 1, so row 0 is read. In portrait the width
                // takes column 2 and the length column 3; in landscape the two are exchanged. Both
                // are converted from tenths of a millimetre into user units.
                oDCPaperWidthEdit.Value = WelnoRix.Functions.TenthsMM2User((int)(lLand == 0 ? aPapers.__GetElement(new int[] { nPapInd - 1, 2 }) : aPapers.__GetElement(new int[] { nPapInd - 1, 3 })));
                oDCPaperLengthEdit.Value = WelnoRix.Functions.TenthsMM2User((int)(lLand == 0 ? aPapers.__GetElement(new int[] { nPapInd - 1, 3 }) : aPapers.__GetElement(new int[] { nPapInd - 1, 2 })));
            }
        }

        public virtual bool InitParams(rpSection oSection)
        {
            // str_local: lOk : Logic
            Boolean lOk;
            cHelpTopic = "Page Properties";
            this.Caption = PririZa.Functions.rpLangString(4857U);
            oDCMarginsGroup.Caption = PririZa.Functions.rpLangString(4698U) + " (" + WelnoRix.Functions.UnitOfMeasureCaption() + ")";
            oDCLeftMarginText.Caption = PririZa.Functions.rpLangString(4690U);
            oDCTopMarginText.Caption = PririZa.Functions.rpLangString(4903U);
            oDCRightMarginText.Caption = PririZa.Functions.rpLangString(4783U);
            oDCBottomMarginText.Caption = PririZa.Functions.rpLangString(4508U);
            oDCPageSizeGroup.Caption = PririZa.Functions.rpLangString(4717U) + " (" + WelnoRix.Functions.UnitOfMeasureCaption() + ")";
            oCCPortraitBtn.Caption = PririZa.Functions.rpLangString(4866U);
            oCCLandscapeBtn.Caption = PririZa.Functions.rpLangString(4865U);
            oDCCustomSizeBtn.Caption = PririZa.Functions.rpLangString(4559U);
            oDCPageWidthText.Caption = PririZa.Functions.rpLangString(4927U);
            oDCPageLengthText.Caption = PririZa.Functions.rpLangString(4694U);
            oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005U);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002U);
            // aMargins is ordered top, left, bottom, right, so the left, right, top and bottom
            // edits are filled from indices 1, 3, 0 and 2.
            oDCLeftMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[1]);
            oDCRightMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[3]);
            oDCTopMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[0]);
            oDCBottomMarginEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.aMargins[2]);
            oPrinter = oSection.oRpReport.oPrinter;
            aPapers = oPrinter.GetPaperSizes();
            oDCPaperSizes.FillUsing(aPapers);
            oDCPaperSizes.CurrentItemValue = oSection.nPaperSize;
            // A stored size the printer does not list is reported and replaced by the first paper,
            // unless it is the custom code 256, which the check box covers instead. A paper bin
            // that is not found further down falls back to the first entry without a message.
            if (oDCPaperSizes.CurrentItemNo < 0 && oSection.nPaperSize != 256)
            {
                PririZa.Functions.InfoMsg(oParent, PririZa.Functions.rpLangString(4143U), PririZa.Functions.rpLangString(5064U));
                oDCPaperSizes.CurrentItemNo = 0;
            }
            __Array aBins = oPrinter.GetPaperBins();
            oDCPaperSource.FillUsing(aBins);
            oDCPaperSource.CurrentItemValue = oSection.nPaperBin;
            if (oDCPaperSource.CurrentItemNo < 0)
            {
                oDCPaperSource.CurrentItemNo = 0;
            }
            oCCPortraitBtn.Pressed = oSection.lLandscape ? false : true;
            oCCLandscapeBtn.Pressed = oSection.lLandscape;
            oDCCustomSizeBtn.Checked = oSection.nPaperSize == 256;
            // Width and length come from the section even for a standard size. They are recomputed
            // from aPapers only when GetPaperSize runs after an orientation change, an unchecking
            // of custom size or a new combo selection.
            oDCPaperWidthEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.nPaperWidth);
            oDCPaperLengthEdit.Value = WelnoRix.Functions.TWIPS2User(oSection.nPaperLength);
            // The controls are enabled to match the check box first, and only then is click
            // handling switched on through lActive.
            this.EnableControls();
            this.lActive = true;
            this.Show(1);
            lOk = this.Result == 1;
            return lOk;
        }

        public override int OnListBoxSelect(cControlEvent oEvent)
        {
            int RetVal__;
            // str_local: oCtl : cControl
            cControl oCtl;
            oCtl = (cControl)oEvent.Control;
            // Selecting a paper in the size combo reloads width and length for that paper in the
            // current orientation.
            if ((object)oCtl == (object)oDCPaperSizes)
            {
                this.GetPaperSize();
                this.EnableControls();
            }
            RetVal__ = base.OnListBoxSelect(oEvent);
            return RetVal__;
        }

        public virtual int PaperBin
        {
            get
            {
                // With no paper source selected, 7 is returned in place of a combo value.
                if (oDCPaperSource.CurrentItemNo < 0)
                {
                    return 7;
                }
                else
                {
                    return (int)oDCPaperSource.CurrentItemValue;
                }
            }
        }

        public virtual int PaperLength
        {
            get
            {
                // Converts the edit's value from user units back to twips, the unit InitParams
                // read nPaperLength in.
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCPaperLengthEdit.Value);
            }
        }

        public virtual int PaperSize
        {
            get
            {
                // A checked custom-size box overrides the combo and reports 256, the code that
                // InitParams and OnControlClick also use for a custom size.
                if (oDCCustomSizeBtn.Checked)
                {
                    return 256;
                }
                else
                {
                    return (int)oDCPaperSizes.CurrentItemValue;
                }
            }
        }

        public virtual int PaperWidth
        {
            get
            {
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCPaperWidthEdit.Value);
            }
        }

        public virtual int RightMargin
        {
            get
            {
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCRightMarginEdit.Value);
            }
        }

        public virtual int TopMargin
        {
            get
            {
                return WelnoRix.Functions.User2TWIPS((__VOFloat)oDCTopMarginEdit.Value);
            }
        }
    }
}
