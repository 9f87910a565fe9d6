/*
 * Two modal settings dialogs for the report designer, each filled and shown by its InitParams and
 * reporting OK through Result compared with DialogOk. DriverConfigDialog loads environment,
 * data-driver and font choices from RpWin.INI in the work directory. The user can edit the driver
 * list through a nested driver dialog and pick the default font through a printer font dialog. On
 * OK it checks the epoch, writes everything back to RpWin.INI and reinitialises the environment.
 * rpColSetupDlg edits a section's column/label layout from the section's values and a label preset
 * table, and callers read the result through its properties after InitParams returns true.
 */
using System;
using CalvaVex.Classmate;
using RtFuncs = VulcanRTFuncs.Functions;
using RddFuncs = PririZa.Functions;
using DesignerFuncs = WelnoRix.Functions;
using ClassmateFuncs = CalvaVex_Classmate_Function.Functions;
using GuiFuncs = CalvaVex_Classmate_Gui.Functions;
using Win32Funcs = VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
	public class DriverConfigDialog : rpDialog
	{
		/// <summary>
		/// Controls are stacked in one column at 10 pixels from the left; OK and Cancel take IDs 1
		/// and 2, the Win32 IDOK and IDCANCEL values, and sit side by side at the bottom.
		/// </summary>
		public DriverConfigDialog(params Vulcan.__Usual[] args) : base(rpDlgLayout.DlgArgs(args, "DriverConfigDialog", true))
		{
			oDCSetAnsiBtn = new cCheckBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 24));
			oDCSetDeletedBtn = new cCheckBox(rpDlgLayout.Ctl(this, 101, 10, 38, 300, 24));
			oDCSetCenturyBtn = new cCheckBox(rpDlgLayout.Ctl(this, 102, 10, 66, 300, 24));
			oDCMetricBtn = new cCheckBox(rpDlgLayout.Ctl(this, 103, 10, 94, 300, 24));
			oDCWarnOnExitBtn = new cCheckBox(rpDlgLayout.Ctl(this, 104, 10, 122, 300, 24));
			oDCCollationText = new cTextControl(rpDlgLayout.Ctl(this, 105, 10, 150, 300, 22));
			oDCCollationBox = new cComboBox(rpDlgLayout.Ctl(this, 106, 10, 176, 300, 150));
			oDCEpochText = new cTextControl(rpDlgLayout.Ctl(this, 107, 10, 202, 300, 22));
			oDCSetEpochEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 108, 10, 228, 300, 22));
			oDCDefRptDirText = new cTextControl(rpDlgLayout.Ctl(this, 109, 10, 254, 300, 22));
			oDCDefRptDirEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 110, 10, 280, 300, 22));
			oDCDbasePathText = new cTextControl(rpDlgLayout.Ctl(this, 111, 10, 306, 300, 22));
			oDCDbasePathEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 112, 10, 332, 300, 22));
			oDCTempPathText = new cTextControl(rpDlgLayout.Ctl(this, 113, 10, 358, 300, 22));
			oDCTempPathEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 114, 10, 384, 300, 22));
			oDCRDDGroup = new cGroupBox(rpDlgLayout.Ctl(this, 115, 10, 410, 300, 22));
			oDCRDDSListBox = new cListBox(rpDlgLayout.Ctl(this, 116, 10, 436, 300, 120));
			oCCAddBtn = new cPushButton(rpDlgLayout.Ctl(this, 117, 10, 562, 300, 24));
			oCCEditBtn = new cPushButton(rpDlgLayout.Ctl(this, 118, 10, 590, 300, 24));
			oCCDeleteBtn = new cPushButton(rpDlgLayout.Ctl(this, 119, 10, 618, 300, 24));
			oCCFontBtn = new cPushButton(rpDlgLayout.Ctl(this, 120, 10, 646, 300, 24));
			oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 674, 80, 24));
			oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 674, 80, 24));
		}

		/// <summary>
		/// Passed to EndDialog by OkBtn and compared with Result by InitParams; any other result
		/// counts as cancelled.
		/// </summary>
		private const int DialogOk = 1;

		/// <summary>
		/// Win32 ChooseFont flags: list printer fonts, start from the font handed in, show effects
		/// and colour, and reject names of fonts that do not exist.
		/// </summary>
		private const uint CF_PRINTERFONTS = 0x00000002;
		private const uint CF_INITTOLOGFONTSTRUCT = 0x00000040;
		private const uint CF_EFFECTS = 0x00000100;
		private const uint CF_FORCEFONTEXIST = 0x00010000;

		protected cCheckBox oDCSetAnsiBtn;
		protected cCheckBox oDCSetDeletedBtn;
		protected cCheckBox oDCSetCenturyBtn;
		protected cCheckBox oDCMetricBtn;
		protected cCheckBox oDCWarnOnExitBtn;
		protected cTextControl oDCCollationText;
		protected cComboBox oDCCollationBox;
		protected cTextControl oDCEpochText;
		protected cMaskedEdit oDCSetEpochEdit;
		protected cTextControl oDCDefRptDirText;
		protected cSingleLineEdit oDCDefRptDirEdit;
		protected cTextControl oDCDbasePathText;
		protected cSingleLineEdit oDCDbasePathEdit;
		protected cTextControl oDCTempPathText;
		protected cSingleLineEdit oDCTempPathEdit;
		protected cGroupBox oDCRDDGroup;
		protected cListBox oDCRDDSListBox;
		protected cPushButton oCCAddBtn;
		protected cPushButton oCCEditBtn;
		protected cPushButton oCCDeleteBtn;
		protected cPushButton oCCFontBtn;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;

		/// <summary>
		/// An empty string asks the driver dialog for a new entry. On confirm the item text is
		/// "Description, Driver", plus ", ClassName" only when the class name is not empty. With
		/// Description "Sales", Driver "X" and no class this gives "Sales, X". The new last item is
		/// selected, and Edit and Delete are re-enabled because an empty list has them disabled.
		/// </summary>
		public virtual void AddBtn()
		{
			rpDriversCfgDlg oRpDriversCfgDlg;

			oRpDriversCfgDlg = new rpDriversCfgDlg(new Vulcan.__Usual[] { this });

			if (oRpDriversCfgDlg.InitParams(""))
			{
				oDCRDDSListBox.AddItem(oRpDriversCfgDlg.Description + ", " + oRpDriversCfgDlg.Driver + (RtFuncs.Empty(oRpDriversCfgDlg.ClassName) ? "" : ", " + oRpDriversCfgDlg.ClassName), Vulcan.__Usual._NIL);
				oDCRDDSListBox.CurrentItemNo = oDCRDDSListBox.ItemCount - 1;
				oCCEditBtn.Enabled = true;
				oCCDeleteBtn.Enabled = true;
			}
		}

		/// <summary>
		/// The current item text is handed to the driver dialog to prefill it. On confirm the item
		/// is deleted and the new text inserted at the same index, so list order and selection stay
		/// put. The text format matches AddBtn.
		/// </summary>
		public virtual void EditBtn()
		{
			rpDriversCfgDlg oRpDriversCfgDlg;

			oRpDriversCfgDlg = new rpDriversCfgDlg(new Vulcan.__Usual[] { this });

			if (oRpDriversCfgDlg.InitParams(oDCRDDSListBox.CurrentItem))
			{
				uint nItem = (uint)oDCRDDSListBox.CurrentItemNo;
				oDCRDDSListBox.DeleteItem(nItem);
				oDCRDDSListBox.InsertItem(oRpDriversCfgDlg.Description + ", " + oRpDriversCfgDlg.Driver + (RtFuncs.Empty(oRpDriversCfgDlg.ClassName) ? "" : ", " + oRpDriversCfgDlg.ClassName), (int)nItem, Vulcan.__Usual._NIL);
				oDCRDDSListBox.CurrentItemNo = (int)nItem;
			}
		}

		/// <summary>
		/// Removes the current item and moves the selection to the item that took its place, or to
		/// the new last item. With 3 items and index 2 deleted, Min(1, 2) selects index 1. If the
		/// list becomes empty, Edit and Delete are disabled and the selection becomes Min(-1, 0) =
		/// -1.
		/// </summary>
		public virtual void DeleteBtn()
		{
			int nItem = oDCRDDSListBox.CurrentItemNo;

			oDCRDDSListBox.DeleteItem((uint)nItem);

			if (oDCRDDSListBox.ItemCount < 1)
			{
				oCCEditBtn.Enabled = false;
				oCCDeleteBtn.Enabled = false;
			}

			oDCRDDSListBox.CurrentItemNo = Math.Min(oDCRDDSListBox.ItemCount - 1, nItem);
		}

		/// <summary>
		/// Reads the Environment and DataDrivers sections of RpWin.INI into the controls;
		/// InitParams must fill the collation combo before this runs.
		/// </summary>
		public virtual void ReadValues()
		{
			cIniFile oIniFile;
			string cValue = "";
			Vulcan.__Array aData;
			uint nCount;
			oIniFile = new cIniFile(RtFuncs.WorkDir() + "RpWin.INI");

			oDCWarnOnExitBtn.Checked = oIniFile.GetLogic("Environment", "WarnOnExit", false);
			oDCSetAnsiBtn.Checked = oIniFile.GetLogic("Environment", "SetAnsi", false);
			// Inverted: the box is checked when the INI value is false. SaveValues writes "OFF"
			// for a checked box, so the pair round-trips.
			oDCSetDeletedBtn.Checked = oIniFile.GetLogic("Environment", "SetDeleted", false) ? false : true;
			oDCSetCenturyBtn.Checked = oIniFile.GetLogic("Environment", "SetCentury", false);

			// GetStringUpper makes the match case-insensitive; "CM" or "METRIC" means metric, and
			// anything else, including a missing key, means inches.
			cValue = oIniFile.GetStringUpper("Environment", "UnitOfMeasure", "");
			if (cValue == "CM" || cValue == "METRIC")
			{
				oDCMetricBtn.Checked = true;
			}
			else
			{
				oDCMetricBtn.Checked = false;
			}

			// Only "CLIPPER" selects item 0; any other value, or none, selects item 1, which
			// InitParams fills as "Windows".
			cValue = oIniFile.GetStringUpper("Environment", "SetCollation", "");
			if (cValue == "CLIPPER")
			{
				oDCCollationBox.CurrentItemNo = 0;
			}
			else
			{
				oDCCollationBox.CurrentItemNo = 1;
			}

			// Defaults to 1950 when the key is missing; OkBtn refuses values below 1900.
			oDCSetEpochEdit.Value = oIniFile.GetInt("Environment", "SetEpoch", 1950);

			oDCDefRptDirEdit.TextValue = oIniFile.GetString("Environment", "RptPath", "");
			oDCDbasePathEdit.TextValue = oIniFile.GetString("Environment", "DataPath", "");
			oDCTempPathEdit.TextValue = oIniFile.GetString("Environment", "TempPath", "");

			// Each row of the section array is read at element 1, the value; key names are ignored
			// and empty values skipped. SaveValues renumbers the keys on save.
			aData = oIniFile.GetSection("DataDrivers");
			nCount = RtFuncs.ALen(aData);

			// The loop counter is 1-based, so the array row is n - 1.
			for (uint n = 1; n <= nCount; n++)
			{
				if (!RtFuncs.Empty(aData.__GetElement(new int[] { (int)n - 1, 1 })))
				{
					oDCRDDSListBox.AddItem((string)aData.__GetElement(new int[] { (int)n - 1, 1 }), Vulcan.__Usual._NIL);
				}
			}

			// Selects the first driver, or disables Edit and Delete when the section gave none.
			if (oDCRDDSListBox.ItemCount > 0)
			{
				oDCRDDSListBox.CurrentItemNo = 0;
			}
			else
			{
				oCCDeleteBtn.Enabled = false;
				oCCEditBtn.Enabled = false;
			}
		}

		/// <summary>
		/// The printer information context lets the font dialog list printer fonts under
		/// CF_PRINTERFONTS. The dialog starts from a copy of the default font, so cancelling leaves
		/// the default font as it was.
		/// </summary>
		public virtual unsafe void FontBtn()
		{
			rpPrinter oPrinter;
			void* hDC;
			cFont oFont;
			cFontDialog oFontDlg;
			oPrinter = new rpPrinter(new Vulcan.__Usual[] { this });
			hDC = oPrinter.CreatePrinterIC();
			oFont = new cFont(new Vulcan.__Usual[0]);

			// The default font's height is stored in twips and converted to device units for the
			// dialog.
			oFont._CopyAttributes(DesignerFuncs.oDefaultFont);
			// convert from Twips
			oFont.Height = DesignerFuncs.TWIPS2DeviceY(DesignerFuncs.oDefaultFont.Height);
			oFontDlg = new cFontDialog(new Vulcan.__Usual[] { this });
			oFontDlg.Flags = CF_PRINTERFONTS | CF_INITTOLOGFONTSTRUCT | CF_EFFECTS | CF_FORCEFONTEXIST;
			oFontDlg.Font = oFont;
			oFontDlg.Color = new cColor(new Vulcan.__Usual[] { DesignerFuncs.nDefaultFontColor });
			oFontDlg.PrinterDC = hDC;
			// On OK the old default font is destroyed and replaced by the dialog's font. Its
			// height is stored back as negative twips, PointSize × 20: 10.5 pt gives -210.
			// SaveValues divides the absolute value by 20.
			if (oFontDlg.Show(1))
			{
				DesignerFuncs.oDefaultFont.Destroy();
				DesignerFuncs.oDefaultFont = oFontDlg.Font;
				DesignerFuncs.oDefaultFont.Height = (int)-Math.Round((double)oFontDlg.PointSize * 20, 0, MidpointRounding.AwayFromZero);
				DesignerFuncs.nDefaultFontColor = oFontDlg.Color.ColorRef;
			}

			// Cleanup runs whether the dialog was confirmed or cancelled: printer context, printer
			// object and working font copy are released.
			Win32Funcs.DeleteDC(hDC);
			oPrinter.Destroy();

			oFont.Destroy();
			DesignerFuncs.oDefaultFont._FreeResource();
		}

		/// <summary>
		/// Sets captions from the language table, fills the collation combo, loads the INI values
		/// and shows the dialog. Returns true only when OkBtn ended it with DialogOk.
		/// </summary>
		public virtual bool InitParams()
		{
			cHelpTopic = "";

			this.Caption = RddFuncs.rpLangString(4788);
			oDCSetAnsiBtn.Caption = RddFuncs.rpLangString(4794);
			oDCSetDeletedBtn.Caption = RddFuncs.rpLangString(4796);
			oDCSetCenturyBtn.Caption = RddFuncs.rpLangString(4795);
			oDCMetricBtn.Caption = RddFuncs.rpLangString(4791);
			oDCDefRptDirText.Caption = RddFuncs.rpLangString(4797);
			oDCDbasePathText.Caption = RddFuncs.rpLangString(4798);
			oDCTempPathText.Caption = RddFuncs.rpLangString(4799);
			oDCCollationText.Caption = RddFuncs.rpLangString(4789);
			oDCEpochText.Caption = RddFuncs.rpLangString(4790);
			oDCRDDGroup.Caption = RddFuncs.rpLangString(4793);
			oCCAddBtn.Caption = RddFuncs.rpLangString(4532);
			oCCDeleteBtn.Caption = RddFuncs.rpLangString(4536);
			oCCEditBtn.Caption = RddFuncs.rpLangString(4665);
			oCCFontBtn.Caption = RddFuncs.rpLangString(4537);
			oDCWarnOnExitBtn.Caption = RddFuncs.rpLangString(5065);

			oCCOkBtn.Caption = RddFuncs.rpLangString(4005);
			oCCCancelBtn.Caption = RddFuncs.rpLangString(4002);

			// The order matters: ReadValues and SaveValues treat item 0 as Clipper and item 1 as
			// Windows.
			oDCCollationBox.AddItem("Clipper", Vulcan.__Usual._NIL);
			oDCCollationBox.AddItem("Windows", Vulcan.__Usual._NIL);

			this.ReadValues();

			// Result is read only after Show returns, so the return value reflects how the dialog
			// was closed.
			this.Show(1);

			return this.Result == DialogOk;
		}

		/// <summary>
		/// An epoch below 1900 shows an error and leaves the dialog open with nothing saved;
		/// otherwise values are saved before the dialog closes.
		/// </summary>
		public override void OkBtn()
		{
			if (oDCSetEpochEdit.Value < 1900)
			{
				RddFuncs.ErrorMsg(this, RddFuncs.rpLangString(4203), RddFuncs.rpLangString(5020));
			}
			else
			{
				this.SaveValues();

				this.EndDialog(DialogOk);
			}
		}

		/// <summary>
		/// Writes ON/OFF strings that ReadValues reads back with GetLogic, then saves the driver
		/// list and default font and reinitialises the environment.
		/// </summary>
		public virtual void SaveValues()
		{
			cIniFile oIniFile;
			int nCount = oDCRDDSListBox.ItemCount;

			oIniFile = new cIniFile(RtFuncs.WorkDir() + "RpWin.INI");

			oIniFile.WriteString("Environment", "SetAnsi", oDCSetAnsiBtn.Checked ? "ON" : "OFF");
			oIniFile.WriteString("Environment", "WarnOnExit", oDCWarnOnExitBtn.Checked ? "ON" : "OFF");
			// Inverted to match ReadValues: a checked box is stored as "OFF".
			oIniFile.WriteString("Environment", "SetDeleted", oDCSetDeletedBtn.Checked ? "OFF" : "ON");
			oIniFile.WriteString("Environment", "SetCentury", oDCSetCenturyBtn.Checked ? "ON" : "OFF");
			// Writes "CM" or "INCHES"; on reading, anything but "CM" or "METRIC" counts as inches.
			oIniFile.WriteString("Environment", "UnitOfMeasure", oDCMetricBtn.Checked ? "CM" : "INCHES");
			oIniFile.WriteString("Environment", "SetCollation", oDCCollationBox.CurrentItemNo == 0 ? "CLIPPER" : "WINDOWS");
			// The epoch is saved as its trimmed text, not the numeric value checked in OkBtn.
			oIniFile.WriteString("Environment", "SetEpoch", RtFuncs.AllTrim(oDCSetEpochEdit.TextValue));

			oIniFile.WriteString("Environment", "RptPath", RtFuncs.AllTrim(oDCDefRptDirEdit.TextValue));
			oIniFile.WriteString("Environment", "DataPath", RtFuncs.AllTrim(oDCDbasePathEdit.TextValue));
			oIniFile.WriteString("Environment", "TempPath", RtFuncs.AllTrim(oDCTempPathEdit.TextValue));

			// The whole section is cleared first so removed drivers do not remain. Entries are
			// then rewritten as RDD1 to RDDn in list order, reading item n - 1 for key n.
			oIniFile.DeleteSection("DataDrivers");

			for (int n = 1; n <= nCount; n++)
			{
				oIniFile.WriteString("DataDrivers", "RDD" + ClassmateFuncs.Int2Str(n),
					RtFuncs.AllTrim(oDCRDDSListBox.GetItemText(n - 1)));
			}

			oIniFile.WriteString("Default Font", "FontName", DesignerFuncs.oDefaultFont.FaceName);
			// Converts the negative twips height back to points: -210 becomes 10.5, formatted with
			// width 10 and 3 decimals.
			oIniFile.WriteString("Default Font", "FontSize", ClassmateFuncs.Float2Str(Math.Abs(DesignerFuncs.oDefaultFont.Height) / 20.0, 10, 3));
			oIniFile.WriteString("Default Font", "FontCharSet", ClassmateFuncs.Int2Str((int)DesignerFuncs.oDefaultFont.CharSet));
			oIniFile.WriteString("Default Font", "FontBold", ClassmateFuncs.Logic2Str(DesignerFuncs.oDefaultFont.Bold));
			oIniFile.WriteString("Default Font", "FontItalic", ClassmateFuncs.Logic2Str(DesignerFuncs.oDefaultFont.Italic));
			oIniFile.WriteString("Default Font", "FontUnderline", ClassmateFuncs.Logic2Str(DesignerFuncs.oDefaultFont.Underline));
			oIniFile.WriteString("Default Font", "FontStrikeout", ClassmateFuncs.Logic2Str(DesignerFuncs.oDefaultFont.Strikethru));
			// The colour is stored as separate red, green and blue components.
			oIniFile.WriteString("Default Font", "FontColorRed", ClassmateFuncs.Int2Str((int)GuiFuncs.RGBRed(DesignerFuncs.nDefaultFontColor)));
			oIniFile.WriteString("Default Font", "FontColorGreen", ClassmateFuncs.Int2Str((int)GuiFuncs.RGBGreen(DesignerFuncs.nDefaultFontColor)));
			oIniFile.WriteString("Default Font", "FontColorBlue", ClassmateFuncs.Int2Str((int)GuiFuncs.RGBBlue(DesignerFuncs.nDefaultFontColor)));

			// Assuming everything was initialized using the old setup, now we have to
			// reset back to the new settings
			DesignerFuncs.InitDBFEnvironment();
			RddFuncs.InitDataSourceList();
			DesignerFuncs.InitDesignerEnvironment();
		}
	}

	/// <summary>
	/// Dialog for a section's column and label layout; selecting a preset in the label combo copies
	/// its margins and sizes.
	/// </summary>
	public class rpColSetupDlg : rpDialog
	{
		public rpColSetupDlg(params Vulcan.__Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpColSetupDlg", true))
		{
			oDCLabelNameList = new cComboBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 150));
			oCCLeft2RightBtn = new cRadioButton(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22, 0x50030009u));
			oCCTop2BottomBtn = new cRadioButton(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
			oDCLabelsText = new cTextControl(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
			oDCColsPerRecEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 22));
			oDCColumnsText = new cTextControl(rpDlgLayout.Ctl(this, 105, 10, 140, 300, 22));
			oDCColsEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 106, 10, 166, 300, 22));
			oDCColWidthText = new cTextControl(rpDlgLayout.Ctl(this, 107, 10, 192, 300, 22));
			oDCWidthEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 108, 10, 218, 300, 22));
			oDCColHeightText = new cTextControl(rpDlgLayout.Ctl(this, 109, 10, 244, 300, 22));
			oDCHeightEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 110, 10, 270, 300, 22));
			oDCHGapText = new cTextControl(rpDlgLayout.Ctl(this, 111, 10, 296, 300, 22));
			oDCHGapEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 112, 10, 322, 300, 22));
			oDCVGapText = new cTextControl(rpDlgLayout.Ctl(this, 113, 10, 348, 300, 22));
			oDCVGapEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 114, 10, 374, 300, 22));
			oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 400, 80, 24));
			oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 400, 80, 24));
		}

		private const int DialogOk = 1;

		protected cComboBox oDCLabelNameList;
		protected cGroupBox oDCtheGroupBox1;
		protected cRadioButton oCCLeft2RightBtn;
		protected cRadioButton oCCTop2BottomBtn;
		protected cTextControl oDCLabelsText;
		protected cMaskedEdit oDCColsPerRecEdit;
		protected cTextControl oDCColumnsText;
		protected cMaskedEdit oDCColsEdit;
		protected cTextControl oDCColWidthText;
		protected cMaskedEdit oDCWidthEdit;
		protected cTextControl oDCColHeightText;
		protected cMaskedEdit oDCHeightEdit;
		protected cTextControl oDCHGapText;
		protected cMaskedEdit oDCHGapEdit;
		protected cTextControl oDCVGapText;
		protected cMaskedEdit oDCVGapEdit;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;
		/// <summary>
		/// Section being edited; it supplies the starting values and the fallback margins when the
		/// custom entry is chosen.
		/// </summary>
		protected rpSection oSection;

		/// <summary>
		/// Margins in twips, taken from the section or from a preset row, and read back through the
		/// margin properties.
		/// </summary>
		protected int nTopMargin, nLeftMargin, nBottomMargin, nRightMargin;
		/// <summary>
		/// Preset rows from LoadLabelList, parallel to the combo items. Columns 0–3 are margins in
		/// inches, 4–7 are width, height, horizontal gap and vertical gap in inches, and 8 is the
		/// column count.
		/// </summary>
		protected Vulcan.__Array aColInfo;

		public virtual int BottomMargin
		{
			get { return this.nBottomMargin; }
		}

		/// <summary>
		/// Returned unconverted, unlike the size properties, which convert user units to twips.
		/// </summary>
		public virtual int ColsPerRec
		{
			get { return (int)oDCColsPerRecEdit.Value; }
		}

		public virtual int ColCount
		{
			get { return (int)oDCColsEdit.Value; }
		}

		public virtual int ColHeight
		{
			get { return DesignerFuncs.User2TWIPS((Vulcan.__VOFloat)this.oDCHeightEdit.Value); }
		}

		public virtual int ColHGap
		{
			get { return DesignerFuncs.User2TWIPS((Vulcan.__VOFloat)this.oDCHGapEdit.Value); }
		}

		public virtual string ColLabelName
		{
			get { return this.oDCLabelNameList.CurrentItem; }
		}

		public virtual int ColWidth
		{
			get { return DesignerFuncs.User2TWIPS((Vulcan.__VOFloat)this.oDCWidthEdit.Value); }
		}

		/// <summary>
		/// CurrentItemNo is made 1-based, with no selection (-1) treated as item 0. The test is
		/// strictly less than the row count, so the last row is never copied. With 5 rows, items
		/// 0–3 load their preset, margins into twips and sizes into user units, while item 4
		/// restores the section's margins and keeps the typed sizes.
		/// </summary>
		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			int nSelected = Math.Max(0, this.oDCLabelNameList.CurrentItemNo) + 1;

			if ((uint)nSelected < RtFuncs.ALen(aColInfo))
			{
				this.nTopMargin = DesignerFuncs.Inches2TWIPS((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 0 }));
				this.nLeftMargin = DesignerFuncs.Inches2TWIPS((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 1 }));
				this.nBottomMargin = DesignerFuncs.Inches2TWIPS((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 2 }));
				this.nRightMargin = DesignerFuncs.Inches2TWIPS((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 3 }));
				this.oDCColsEdit.Value = aColInfo.__GetElement(new int[] { nSelected - 1, 8 });
				this.oDCWidthEdit.Value = DesignerFuncs.Inches2User((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 4 }));
				this.oDCHeightEdit.Value = DesignerFuncs.Inches2User((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 5 }));
				this.oDCHGapEdit.Value = DesignerFuncs.Inches2User((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 6 }));
				this.oDCVGapEdit.Value = DesignerFuncs.Inches2User((Vulcan.__VOFloat)aColInfo.__GetElement(new int[] { nSelected - 1, 7 }));
			}
			else
			{
				this.nTopMargin = this.oSection.aMargins[0];
				this.nLeftMargin = this.oSection.aMargins[1];
				this.nBottomMargin = this.oSection.aMargins[2];
				this.nRightMargin = this.oSection.aMargins[3];
			}

			this.EnableEdits();
			return base.OnListBoxSelect(oEvent);
		}

		public virtual bool ColPrintAcross
		{
			get { return this.oCCLeft2RightBtn.Pressed; }
		}

		public virtual int ColVGap
		{
			get { return DesignerFuncs.User2TWIPS((Vulcan.__VOFloat)this.oDCVGapEdit.Value); }
		}

		public virtual void EnableEdits()
		{
			// Only the last combo item, the one OnListBoxSelect does not fill from presets,
			// unlocks the count and size edits. Item 0 also locks the columns-per-record edit and
			// the direction buttons.
			if (oDCLabelNameList.CurrentItemNo == (int)(RtFuncs.ALen(aColInfo) - 1))
			{
				oDCColsEdit.Enabled = true;
				oDCWidthEdit.Enabled = true;
				oDCHeightEdit.Enabled = true;
				oDCHGapEdit.Enabled = true;
				oDCVGapEdit.Enabled = true;
			}
			else
			{
				oDCColsEdit.Enabled = false;
				oDCWidthEdit.Enabled = false;
				oDCHeightEdit.Enabled = false;
				oDCHGapEdit.Enabled = false;
				oDCVGapEdit.Enabled = false;
			}

			if (oDCLabelNameList.CurrentItemNo == 0)
			{
				oDCColsPerRecEdit.Enabled = false;
				oCCTop2BottomBtn.Enabled = false;
				oCCLeft2RightBtn.Enabled = false;
			}
			else
			{
				oDCColsPerRecEdit.Enabled = true;
				oCCTop2BottomBtn.Enabled = true;
				oCCLeft2RightBtn.Enabled = true;
			}
		}

		/// <summary>
		/// Fills the controls from the section and shows the dialog; callers read the properties
		/// only when this returns true.
		/// </summary>
		public virtual bool InitParams(rpSection oSection)
		{
			Vulcan.__Array aName = Vulcan.__Array.__ArrayNew(0);
			Vulcan.__Array aNameInfo = Vulcan.__Array.__ArrayNew(0);

			cHelpTopic = "Column/Label Properties";

			this.oSection = oSection;

			this.Caption = RddFuncs.rpLangString(4858);
			oCCTop2BottomBtn.Caption = RddFuncs.rpLangString(4750);
			oCCLeft2RightBtn.Caption = RddFuncs.rpLangString(4747);
			oDCLabelsText.Caption = RddFuncs.rpLangString(4689);
			oDCColumnsText.Caption = RddFuncs.rpLangString(4542);
			oDCColWidthText.Caption = RddFuncs.rpLangString(4927);
			oDCColHeightText.Caption = RddFuncs.rpLangString(4674);
			oDCHGapText.Caption = RddFuncs.rpLangString(4676);
			oDCVGapText.Caption = RddFuncs.rpLangString(4925);

			oCCOkBtn.Caption = RddFuncs.rpLangString(4005);
			oCCCancelBtn.Caption = RddFuncs.rpLangString(4002);

			// Fills the names and their preset rows in parallel; the fourth argument is true when
			// the section has a parent section.
			DesignerFuncs.LoadLabelList(aName, aNameInfo, true, this.oSection.oParSection != null, true);

			this.oDCLabelNameList.FillUsing(aName);

			// Selects the section's saved label by its text.
			this.oDCLabelNameList.CurrentItem = this.oSection.cColLabelName;

			this.aColInfo = aNameInfo;

			// The two radio buttons mirror the one flag, which ColPrintAcross reads back from the
			// left-to-right button.
			this.oCCTop2BottomBtn.Pressed = !this.oSection.lColPrintAcross;
			this.oCCLeft2RightBtn.Pressed = this.oSection.lColPrintAcross;
			this.oDCColsPerRecEdit.Value = this.oSection.nColsPerRec;
			this.oDCColsEdit.Value = this.oSection.nColCount;
			// Section sizes are kept in twips and shown in user units; the size properties convert
			// them back.
			this.oDCWidthEdit.Value = DesignerFuncs.TWIPS2User(this.oSection.nColWidth);
			this.oDCHeightEdit.Value = DesignerFuncs.TWIPS2User(this.oSection.nColHeight);
			this.oDCHGapEdit.Value = DesignerFuncs.TWIPS2User(this.oSection.nColHGap);
			this.oDCVGapEdit.Value = DesignerFuncs.TWIPS2User(this.oSection.nColVGap);

			// Margins start from the section, not the selected preset; preset margins are loaded
			// only when the selection changes.
			this.nTopMargin = this.oSection.aMargins[0];
			this.nLeftMargin = this.oSection.aMargins[1];
			this.nBottomMargin = this.oSection.aMargins[2];
			this.nRightMargin = this.oSection.aMargins[3];

			this.EnableEdits();

			this.Show(1);

			return this.Result == DialogOk;
		}

		public virtual int LeftMargin
		{
			get { return this.nLeftMargin; }
		}

		public virtual int RightMargin
		{
			get { return this.nRightMargin; }
		}

		public virtual int TopMargin
		{
			get { return this.nTopMargin; }
		}
	}
}
