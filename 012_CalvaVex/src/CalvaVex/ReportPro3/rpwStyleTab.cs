/*
 * Runs the report wizard's style page and, at build time, turns its choices into report objects.
 * These are optional title and summary sections, plus a title text and date and page number fields
 * placed in the section's bands. It also holds the fonts and colors for titles, fields and labels.
 * PostInit must run first, since it creates the three fonts and fills the combos the other methods
 * read. Each font button passes a font and a copy of its color to GetFont, which opens the font
 * dialog and on OK changes the font in place. Heights are kept as negative twips and shown as
 * points.
 */
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpwStyleTab : rpwBaseTab
    {
        protected cGroupBox oDCOptionsGroup;
        protected cRadioButton oCCTableViewBtn;
        protected cRadioButton oCCFormViewBtn;
        protected cCheckBox oDCTitleSectionBtn;
        protected cCheckBox oDCSummarySectionBtn;
        protected cCheckBox oDCTitleTextBtn;
        protected cTextControl oDCDateFieldText;
        protected cComboBox oDCDateFieldCombo;
        protected cTextControl PageNoFieldText;
        protected cComboBox oDCPageNoCombo;
        protected cGroupBox oDCFontGroupBox;
        protected cTextControl oDCTitleFontText;
        protected cSingleLineEdit oDCTitleFontEdit;
        protected cSpeedButton oCCTitleFontBtn;
        protected cTextControl oDCFieldFontText;
        protected cSingleLineEdit oDCFieldFontEdit;
        protected cSpeedButton oCCFieldFontBtn;
        protected cTextControl oDCLabelFontText;
        protected cSingleLineEdit oDCLabelFontEdit;
        protected cSpeedButton oCCLabelFontBtn;

        /// <summary>
        /// The three fonts are created in PostInit and stay null until it runs; GetFont changes
        /// them in place. Heights are negative twips, twenty per point, e.g. -200 for 10 points.
        /// </summary>
        protected cFont oTitleFont;
        /// <summary>
        /// Color dwords, turned into cColor for display and passed to SetFont when the report is
        /// built.
        /// </summary>
        protected uint nTitleColor;
        protected cFont oFieldFont;
        protected uint nFieldColor;
        protected cFont oLabelFont;
        protected uint nLabelColor;

        /// <summary>(oWizard): the wizard's page of the report's style: table or form view, title and
        /// summary sections, the title text, the date and page number fields and the fonts.</summary>
        public rpwStyleTab(params Vulcan.__Usual[] args) : base(args)
        {
            oDCOptionsGroup = new cGroupBox(_Ctl(100, 10, 10, 500, 150));
            oCCTableViewBtn = new cRadioButton(new Vulcan.__Usual[] { this, 101, new cPoint(20, 30), new cDimension(230, 20), "", RADIO_GROUP_STYLE });
            oCCFormViewBtn = new cRadioButton(_Ctl(102, 260, 30, 230, 20));
            oDCTitleSectionBtn = new cCheckBox(_Ctl(103, 20, 55, 230, 20));
            oDCSummarySectionBtn = new cCheckBox(_Ctl(104, 260, 55, 230, 20));
            oDCTitleTextBtn = new cCheckBox(_Ctl(105, 20, 80, 230, 20));
            oDCDateFieldText = new cTextControl(_Ctl(106, 20, 105, 110, 20));
            oDCDateFieldCombo = new cComboBox(_Ctl(107, 140, 105, 110, 150));
            PageNoFieldText = new cTextControl(_Ctl(108, 260, 105, 110, 20));
            oDCPageNoCombo = new cComboBox(_Ctl(109, 380, 105, 110, 150));
            oDCFontGroupBox = new cGroupBox(_Ctl(110, 10, 170, 500, 110));
            oDCTitleFontText = new cTextControl(_Ctl(111, 20, 190, 110, 20));
            oDCTitleFontEdit = new cSingleLineEdit(_Ctl(112, 140, 190, 320, 20));
            oCCTitleFontBtn = new cSpeedButton(_Ctl(113, 470, 190, 30, 20));
            oDCFieldFontText = new cTextControl(_Ctl(114, 20, 220, 110, 20));
            oDCFieldFontEdit = new cSingleLineEdit(_Ctl(115, 140, 220, 320, 20));
            oCCFieldFontBtn = new cSpeedButton(_Ctl(116, 470, 220, 30, 20));
            oDCLabelFontText = new cTextControl(_Ctl(117, 20, 250, 110, 20));
            oDCLabelFontEdit = new cSingleLineEdit(_Ctl(118, 140, 250, 320, 20));
            oCCLabelFontBtn = new cSpeedButton(_Ctl(119, 470, 250, 30, 20));
            // PostInit is called last because it sets captions on, and fills, the controls created
            // above.
            PostInit(oParent, Vulcan.__Usual._NIL);
        }

        /// <summary>
        /// Adds the chosen sections, then places the title text, date and page number in the
        /// section's first band and in the band at ALen - 2, its second-to-last. The section
        /// therefore needs at least two bands.
        /// </summary>
        public override unsafe void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars)
        {
            rpSection oTitle, oCmnt;
            Vulcan.__Array aSects;
            rpPrinter oPrinter;
            void* hDC;
            rpBand oBand, oLastBand, oTargetBand;
            rpText oText;
            rpField oField;

            if (oDCTitleSectionBtn.Checked)
            {
                oTitle = new rpTitleSection(new Vulcan.__Usual[] { (Vulcan.__Usual)oReport, (Vulcan.__Usual)7 });
                aSects = oDesigner.Sections;
                // The title section goes to the front: the array grows by one, AIns shifts every
                // entry up, element 0 receives the title, and nSection is incremented alongside
                // that shift.
                VulcanRTFuncs.Functions.ASize(aSects, VulcanRTFuncs.Functions.ALen(aSects) + 1u);
                VulcanRTFuncs.Functions.AIns(aSects, 1u);
                aSects.__SetElement((Vulcan.__Usual)oTitle, 0);
                ++oDesigner.nSection;
            }

            if (oDCSummarySectionBtn.Checked)
            {
                oCmnt = new rpSummarySection(new Vulcan.__Usual[] { (Vulcan.__Usual)oReport, (Vulcan.__Usual)7 });
                aSects = oDesigner.Sections;
                // The summary section is appended after all existing sections.
                VulcanRTFuncs.Functions.AAdd(aSects, (Vulcan.__Usual)oCmnt);
            }

            oPrinter = oDesigner.Printer;
            // The information context is used only for the AutoSize measurements below and is
            // released with DeleteDC at the end.
            hDC = oPrinter.CreatePrinterIC();
            aSects = oSection.aBands;

            // set title and date/pgno
            oBand = (rpBand)Vulcan.__Usual.ToObject(aSects.__GetElement(0));
            oLastBand = (rpBand)Vulcan.__Usual.ToObject(aSects.__GetElement((int)VulcanRTFuncs.Functions.ALen(aSects) - 2));

            if (oDCTitleTextBtn.Checked)
            {
                oText = new rpText(new Vulcan.__Usual[] {
                    (Vulcan.__Usual)oBand,
                    (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }),
                    (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }) });
                // An empty report title falls back to a language string. The text is then centred:
                // with a print width of 8000 and a measured width of 2000, the offset is (8000 -
                // 2000) / 2 = 3000.
                oText.TextValue = VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oReport.cReportTitle) ? PririZa.Functions.rpLangString(4824u) : oReport.cReportTitle;
                oText.SetTextAlign((Vulcan.__Usual)1u);
                oText.SetFont(TitleFont, TitleColor);
                oText.AutoSize(hDC, oSection.PrintAreaWidth, (cFont)null);
                oText.Offset((oSection.PrintAreaWidth - oText.Width) / 2, 0);
                oBand.AddDrawObject(oText);
            }

            // Combo index 0 adds no date field. Indexes 1 and 2 target the first band and 3 to 5
            // the last band. Index 4 is centred, and 2 and 5 are right-aligned at PrintAreaWidth
            // minus the field width. Indexes 1 and 3 stay at x 0.
            if (oDCDateFieldCombo.CurrentItemNo > 0)
            {
                if (oDCDateFieldCombo.CurrentItemNo < 3)
                {
                    oTargetBand = oBand;
                }
                else
                {
                    oTargetBand = oLastBand;
                }
                oField = new rpField(new Vulcan.__Usual[] {
                    (Vulcan.__Usual)oTargetBand,
                    (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }),
                    (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }) });
                oField.Expression = "Today()";
                // ExpBlk is compiled from the expression just set, together with the field and
                // variable arrays.
                oField.ExpBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oField.Expression);
                oField.SetFont(FieldFont, FieldColor);
                oField.AutoSize(hDC, oSection.PrintAreaWidth, (cFont)null);
                if (oDCDateFieldCombo.CurrentItemNo == 4)
                {
                    oField.Offset((oSection.PrintAreaWidth - oField.Width) / 2, 0);
                }
                else if (oDCDateFieldCombo.CurrentItemNo == 2 || oDCDateFieldCombo.CurrentItemNo == 5)
                {
                    oField.Offset(oSection.PrintAreaWidth - oField.Width, 0);
                }
                oTargetBand.AddDrawObject(oField);
            }

            // The page number follows the same index rules as the date field: 0 none, 1 and 2
            // first band, 3 to 5 last band, 4 centred, 2 and 5 right-aligned.
            if (oDCPageNoCombo.CurrentItemNo > 0)
            {
                if (oDCPageNoCombo.CurrentItemNo < 3)
                {
                    oTargetBand = oBand;
                }
                else
                {
                    oTargetBand = oLastBand;
                }
                oField = new rpField(new Vulcan.__Usual[] {
                    (Vulcan.__Usual)oTargetBand,
                    (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }),
                    (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)0 }) });
                oField.Expression = "PgNo()";
                oField.ExpBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oField.Expression);
                oField.SetFont(FieldFont, FieldColor);
                oField.AutoSize(hDC, oSection.PrintAreaWidth, (cFont)null);
                if (oDCPageNoCombo.CurrentItemNo == 4)
                {
                    oField.Offset((oSection.PrintAreaWidth - oField.Width) / 2, 0);
                }
                else if (oDCPageNoCombo.CurrentItemNo == 2 || oDCPageNoCombo.CurrentItemNo == 5)
                {
                    oField.Offset(oSection.PrintAreaWidth - oField.Width, 0);
                }
                oTargetBand.AddDrawObject(oField);
            }

            // The first band only grows to fit its objects and never shrinks. The last band is set
            // exactly to MaxObjectPositionY, so it may become smaller.
            oBand.nBandHeight = (int)VulcanRTFuncs.Functions.Max((Vulcan.__Usual)oBand.nBandHeight, (Vulcan.__Usual)oBand.MaxObjectPositionY);
            oLastBand.nBandHeight = oLastBand.MaxObjectPositionY;

            VeltaTro.Functions.DeleteDC(hDC);
        }

        /// <summary>
        /// Read by BuildReport, with FieldFont, for the date and page number fields.
        /// </summary>
        public virtual uint FieldColor
        {
            get { return nFieldColor; }
        }

        /// <summary>
        /// Works on a copy of the color, so a cancelled dialog leaves nFieldColor unchanged; the
        /// edit box is refreshed only when GetFont reports OK.
        /// </summary>
        public virtual void FieldFontBtn()
        {
            uint nClr = nFieldColor;

            if (GetFont(oFieldFont, ref nClr))
            {
                nFieldColor = nClr;
                SetFontEdit(oDCFieldFontEdit, oFieldFont, nFieldColor);
            }
        }

        /// <summary>
        /// Opens the font dialog with the font's height converted to device units and returns true
        /// only when the user confirms. On OK the font takes the dialog's attributes, and its
        /// height becomes minus the rounded point size times 20 (12 points gives -240). The new
        /// color goes out through nColor, and the dialog's font object is destroyed. On cancel the
        /// saved height is restored and nColor is untouched. The printer context is deleted on both
        /// paths.
        /// </summary>
        public virtual unsafe bool GetFont(cFont oFont, ref uint nColor)
        {
            bool lRet = false;
            cFont oNewFont = null;
            cFontDialog oDialog = null;
            void* hDC;
            rpPrinter oPrinter;

            oPrinter = Designer.Printer;
            hDC = oPrinter.CreatePrinterIC();

            // release font first bedtore values are lost
            oFont._FreeResource();

            // The twips height is saved so a cancel can undo the conversion on the next line.
            int nOldHeight = oFont.Height;
            oFont.Height = WelnoRix.Functions.TWIPS2DeviceY(oFont.Height); // convert to pixels

            oDialog = new cFontDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)this });
            oDialog.Flags = 65858u;
            oDialog.Font = oFont;
            oDialog.Color = new cColor(new Vulcan.__Usual[] { (Vulcan.__Usual)nColor });
            oDialog.PrinterDC = hDC;
            if (oDialog.Show(1))
            {
                oNewFont = oDialog.Font;
                oFont._CopyAttributes(oNewFont);
                oFont.Height = (int)(-VulcanRTFuncs.Functions.Integer(VulcanRTFuncs.Functions.Round((Vulcan.__Usual)(oDialog.PointSize * new Vulcan.__VOFloat(20d, 0, 0)), 0)));
                nColor = oDialog.Color.ColorRef;
                oNewFont.Destroy();
                lRet = true;
            }
            else
            {
                oFont.Height = nOldHeight;
            }
            VeltaTro.Functions.DeleteDC(hDC);
            return lRet;
        }

        public virtual cFont FieldFont
        {
            get { return oFieldFont; }
        }

        public virtual uint LabelColor
        {
            get { return nLabelColor; }
        }

        public virtual cFont LabelFont
        {
            get { return oLabelFont; }
        }

        /// <summary>
        /// Same pattern as FieldFontBtn, for the label font and color.
        /// </summary>
        public virtual void LabelFontBtn()
        {
            uint nClr = nLabelColor;

            if (GetFont(oLabelFont, ref nClr))
            {
                nLabelColor = nClr;
                SetFontEdit(oDCLabelFontEdit, oLabelFont, nLabelColor);
            }
        }

        public override cWindow PostInit(cWindow oParent, Vulcan.__Usual uExtra)
        {
            // set help topic
            cHelpTopic = "Report Wizard - Style Tab";

            // set language dependent labels
            oDCOptionsGroup.Caption = PririZa.Functions.rpLangString(5004u);
            oCCTableViewBtn.Caption = PririZa.Functions.rpLangString(4837u);
            oCCFormViewBtn.Caption = PririZa.Functions.rpLangString(4814u);
            oDCTitleSectionBtn.Caption = PririZa.Functions.rpLangString(4838u);
            oDCSummarySectionBtn.Caption = PririZa.Functions.rpLangString(5006u);
            oDCTitleTextBtn.Caption = PririZa.Functions.rpLangString(5007u);
            oDCDateFieldText.Caption = PririZa.Functions.rpLangString(5008u);
            PageNoFieldText.Caption = PririZa.Functions.rpLangString(5009u);
            oDCFontGroupBox.Caption = PririZa.Functions.rpLangString(5010u);
            oDCTitleFontText.Caption = PririZa.Functions.rpLangString(5011u);
            oDCFieldFontText.Caption = PririZa.Functions.rpLangString(5012u);
            oDCLabelFontText.Caption = PririZa.Functions.rpLangString(5013u);

            // set initial values
            oCCTableViewBtn.Pressed = true;
            // Table view starts selected, so TableView reads true until form view is picked.
            oCCFormViewBtn.Pressed = false;
            oDCTitleTextBtn.Checked = true;

            // set up the date and page# comboboxes
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5014u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5015u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5016u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5017u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5018u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.AddItem(PririZa.Functions.rpLangString(5019u), Vulcan.__Usual._NIL);
            oDCDateFieldCombo.CurrentItemNo = 1; // Date Left

            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5014u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5015u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5016u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5017u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5018u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.AddItem(PririZa.Functions.rpLangString(5019u), Vulcan.__Usual._NIL);
            oDCPageNoCombo.CurrentItemNo = 2; // Page Right

            // set up the fonts
            oTitleFont = new cFont(new Vulcan.__Usual[0]);
            oTitleFont._CopyAttributes(WelnoRix.Functions.oDefaultFont);
            oTitleFont.Bold = true;
            nTitleColor = WelnoRix.Functions.nDefaultFontColor;
            SetFontEdit(oDCTitleFontEdit, oTitleFont, nTitleColor);

            oFieldFont = new cFont(new Vulcan.__Usual[0]);
            oFieldFont._CopyAttributes(WelnoRix.Functions.oDefaultFont);
            nFieldColor = WelnoRix.Functions.nDefaultFontColor;
            SetFontEdit(oDCFieldFontEdit, oFieldFont, nFieldColor);

            oLabelFont = new cFont(new Vulcan.__Usual[0]);
            oLabelFont._CopyAttributes(WelnoRix.Functions.oDefaultFont);
            oLabelFont.Bold = true;
            nLabelColor = WelnoRix.Functions.nDefaultFontColor;
            SetFontEdit(oDCLabelFontEdit, oLabelFont, nLabelColor);

            return this;
        }

        /// <summary>
        /// Describes a font as its face name, its size in points and any of Bold, Italic, Underline
        /// and Strikethru, each after a comma. The size is the absolute height divided by 20 with
        /// one decimal, so a bold font of height -200 shows its face name, 10.0 and Bold. The edit
        /// text is drawn in the given color.
        /// </summary>
        public virtual void SetFontEdit(cSingleLineEdit oEdit, cFont oFont, uint nColor)
        {
            string cValue = "";

            // set the text of the edit box to a description that
            // reflects the font attributes and has the same color
            cValue = oFont.FaceName;
            cValue += ", " + CalvaVex_Classmate_Function.Functions.Float2Str((Vulcan.__VOFloat)VulcanRTFuncs.Functions.Abs((Vulcan.__Usual)oFont.Height) / new Vulcan.__VOFloat(20d, 0, 0), 10u, 1u);
            if (oFont.Bold)
            {
                cValue += ", Bold";
            }
            if (oFont.Italic)
            {
                cValue += ", Italic";
            }
            if (oFont.Underline)
            {
                cValue += ", Underline";
            }
            if (oFont.Strikethru)
            {
                cValue += ", Strikethru";
            }

            // insert the calculated string into the edit box
            oEdit.TextValue = cValue;

            // convert our Client/Server color dword into a VO level
            // cColor object and then set the edit text color in that color.
            oEdit.TextColor = new cColor(new Vulcan.__Usual[] { (Vulcan.__Usual)nColor });
        }

        /// <summary>
        /// True while the table-view radio button is pressed.
        /// </summary>
        public virtual bool TableView
        {
            get { return oCCTableViewBtn.Pressed; }
        }

        /// <summary>
        /// Same pattern as FieldFontBtn, for the title font and color.
        /// </summary>
        public virtual void TitleFontBtn()
        {
            uint nClr = nTitleColor;

            if (GetFont(oTitleFont, ref nClr))
            {
                nTitleColor = nClr;
                SetFontEdit(oDCTitleFontEdit, oTitleFont, nTitleColor);
            }
        }

        /// <summary>
        /// Read by BuildReport for the title text; null before PostInit.
        /// </summary>
        public virtual cFont TitleFont
        {
            get { return oTitleFont; }
        }

        public virtual uint TitleColor
        {
            get { return nTitleColor; }
        }
    }
}
