/*
 * Implements a report section whose data source is a cross-tab source (rpDataSourceCT) and keeps
 * that source's row, column and summary settings in step with the designer. SelectSource replaces
 * and registers the data source; when prompting, it then runs ConfigureCrossTab, which copies the
 * dialog's expressions into the source and compiles each one. For a top-level section,
 * CreateCTObjects then places the row, column, sum, tag and total fields in the section's bands.
 * ExportCfg and ImportCfg write and read the same eleven settings after the base section's data,
 * so their field order must match. The menu members build the section's context menu and route the
 * configure command back to ConfigureCrossTab.
 */
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.ReportPro3;
using CalvaVex;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using System.Runtime.InteropServices;
using Usual = Vulcan.__Usual;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
	public class rpCrossTabSection : rpSection
	{

		/// <summary>(oReport, nType, oParent): a cross-tab section (see rpSection).</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oParent" })]
		public rpCrossTabSection(params Usual[] args) : base(args)
		{
		}

		/// <summary>
		/// Wraps the typed arguments into the Usual array that the Clipper-convention constructor
		/// takes; a null parent is passed as NIL rather than as a null object.
		/// </summary>
		internal rpCrossTabSection(rpReport oReport, int nType, object oParent)
			: this(new Usual[] { Usual.op_Implicit((object)oReport), nType, oParent == null ? Usual._NIL : Usual.op_Implicit(oParent) })
		{
		}

		/// <summary>
		/// Forwards an rpSection parent to the object overload above.
		/// </summary>
		internal rpCrossTabSection(rpReport oReport, int nType, rpSection oParent) : this(oReport, nType, (object)oParent)
		{
		}

		public override string AbstractName { get {
			var n = "";
			// Str pads the number to width 3 and AllTrim strips the padding, so section 2 gives
			// character 167, a space, "2: " and language string 4848.
			n = Functions.Chr(167) + " " + Functions.AllTrim(Functions.Str(this.SectionNo, 3, 0)) + ": " + rpLangString(4848);
			return n;	
		}
	}


		public virtual bool ConfigureCrossTab(cWindow oWindow) {
			var n = default(bool);
			var oDlg = new rpCrossTabDlg(oWindow);
			// When InitParams returns false, nothing on the data source changes and the method
			// returns false.
			if( oDlg.InitParams(this) ) {
				var aFields = this.Fields;
				var nFields = ALen(aFields);
				var aVariables = this.Variables;
				var nVariables = ALen(aVariables);
				// The cast relies on the section's data source being an rpDataSourceCT, which is
				// the type SelectSource creates.
				var oCTDS = (rpDataSourceCT)this.oDataSource;
				oCTDS.cColDataExp = oDlg.ColumnDataExp;
				// Each expression text is stored and then compiled against the section's current
				// fields and variables, so the text that ExportCfg writes and the block used at
				// run time come from the same dialog value.
				oCTDS.bColDataBlk = ExpBlk(aFields,nFields,aVariables,nVariables,oCTDS.cColDataExp);
				oCTDS.cColDisplayExp = oDlg.ColumnDisplayExp;
				oCTDS.bColDisplayBlk = ExpBlk(aFields,nFields,aVariables,nVariables,oCTDS.cColDisplayExp);
				oCTDS.cColDisplayPicture = oDlg.ColumnDisplayPict;
				oCTDS.cRowDataExp = oDlg.RowDataExp;
				oCTDS.bRowDataBlk = ExpBlk(aFields,nFields,aVariables,nVariables,oCTDS.cRowDataExp);
				oCTDS.cRowDisplayExp = oDlg.RowDisplayExp;
				oCTDS.bRowDisplayBlk = ExpBlk(aFields,nFields,aVariables,nVariables,oCTDS.cRowDisplayExp);
				oCTDS.cRowDisplayPicture = oDlg.RowDisplayPict;
				// The function type is kept as an unsigned code; ExportCfg writes it as a number
				// and ImportCfg reads it back with Val.
				oCTDS.nFunction = (uint)oDlg.FunctionType;
				oCTDS.cFunctionDataExp = oDlg.FunctionDataExp;
				oCTDS.bFunctionDataBlk = ExpBlk(aFields,nFields,aVariables,nVariables,oCTDS.cFunctionDataExp);
				oCTDS.cFunctionDisplayPicture = oDlg.FunctionDisplayPict;
				oCTDS.lCalcColSummary = oDlg.CalcColSummary;
				oCTDS.lCalcRowSummary = oDlg.CalcRowSummary;
				var oPrinter = this.oDesigner.Printer;
				// Data is prepared again with the new settings before the designer is told that
				// the report changed.
				oCTDS.PrepareData(true, oPrinter);
				this.oDesigner.ReportUpdated();
				n = true;
			}
				else
			{
				n = false;
			}
			return n;
		}
		
		public virtual unsafe bool CreateCTObjects() {
			var n = default(bool);
			var oPrinter = this.oDesigner.Printer;
			// An information context on the designer's printer is used to measure the fields and
			// is released with DeleteDC before the band layout is recalculated.
			var hDC = oPrinter.CreatePrinterIC();
			var nWidth = this.PrintAreaWidth;
			var oCTDS = (rpDataSourceCT)this.oDataSource;
			// RowField
			var oBand = (rpBand)Usual.ToObject(this.aBands.__GetElement(1));
			var oRowField = new rpRowField(oBand,new cPoint(0,0),new cDimension(0,0),this.oDataSource);
			oRowField.AutoSize(hDC, nWidth, null);
			oBand.nBandHeight = oRowField.Height;
			oBand.AddDrawObject(oRowField);
			// This is the right edge of the row field; the column, sum and total fields all start
			// one unit past it, so they line up in one column to its right.
			var nMaxRowField_AbsRight = (uint)oRowField.AbsRight;
			// ColField
			oBand = (rpBand)Usual.ToObject(this.aBands.__GetElement(0));
			var oColField = new rpColField(oBand,new cPoint(nMaxRowField_AbsRight+1,0),new cDimension(0,0),this.oDataSource);
			oColField.AutoSize(hDC, nWidth, null);
			// Pushes the column field to the bottom of band 0: with a band 40 high and a field 15
			// high, the field moves down 25.
			oColField.Offset(0,oBand.nBandHeight-oColField.Height);
			oBand.AddDrawObject(oColField);
			// SumField
			oBand = (rpBand)Usual.ToObject(this.aBands.__GetElement(1));
			var oSumField = new rpSumField(oBand,new cPoint(nMaxRowField_AbsRight+1,0),new cDimension(0,0),this.oDataSource);
			// The sum field takes the row field's height so that both sit on the same line of band
			// 1.
			oSumField.Height = oRowField.Height;
			oBand.AddDrawObject(oSumField);
			// TagField
			oBand = (rpBand)Usual.ToObject(this.aBands.__GetElement(3));
			// The tag field sits in band 3 under the row field, starting at the row field's left
			// edge; after AutoSize it is forced back to the row field's width, and band 3 takes
			// the tag's height.
			var oTagField = new rpTagField(oBand,new cPoint(oRowField.AbsLeft,0),new cDimension(oRowField.AbsWidth,1),this.oDataSource);
			oTagField.AutoSize(hDC, nWidth, null);
			oTagField.Width = oRowField.AbsWidth;
			oBand.nBandHeight = oTagField.Height;
			oBand.AddDrawObject(oTagField);
			// TotalField
			oBand = (rpBand)Usual.ToObject(this.aBands.__GetElement(3));
			// The total field shares band 3 with the tag field and sits in the column to the right
			// of the row field.
			var oTotalField = new rpTotalField(oBand,new cPoint(nMaxRowField_AbsRight+1,0),new cDimension(1,1),this.oDataSource);
			oTotalField.AutoSize(hDC, nWidth, null);
			oBand.AddDrawObject(oTotalField);
			// All three fields in that column get the widest of their widths; for example, widths
			// 60, 45 and 80 give 80 each.
			var nMaxWidth = (uint)Max(oColField.AbsWidth,Max(oSumField.AbsWidth,oTotalField.AbsWidth));
			oColField.Width  = (int)nMaxWidth;
			oSumField.Width  = (int)nMaxWidth;
			oTotalField.Width = (int)nMaxWidth;
			VeltaTro.Functions.DeleteDC(hDC);
			// Band positions are recalculated after the field sizes are set; the designer repaints
			// only when this section is the one shown.
			this.CalcBandPosition();
			if( this.oDesigner.Section == this ) {
				this.oDesigner.Repaint();
			}
			n = true;
			return n;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] {"oWindow","aNames"})]
		public virtual Usual Menu_ConfigureCrossTab (params Usual[] paramList) {
			var oWindow = default(Usual);
			if( paramList != null && paramList.Length > 0 ) {
				oWindow = paramList[0];
			}
			// Only the first argument is used, as the owner window for the dialog; aNames is
			// ignored.
			return this.ConfigureCrossTab((cWindow)Usual.ToObject(oWindow));
		}
		public override bool DragEnd(bool lStayInBand) {
			// AScan returns the 1-based position of the first selected object that the
			// FixedFieldTypeBlock codeblock accepts, or 0, so the base receives true whenever any
			// such object is selected, whatever lStayInBand was.
			return base.DragEnd(AScan(this.aSelected, (Codeblock)new Codeblocks.FixedFieldTypeBlock()) != 0);
		}
		public override bool ExportCfg(rpFileIO oFileIO, string cClassName="") {
			var cText=default(string);
			// Subclasses can pass their own class name; otherwise this class's name goes to the
			// base.
			if( Empty(cClassName) ) {
				cClassName  = "rpCrossTabSection";
			}
			base.ExportCfg(oFileIO, cClassName );
			var oCTDS = (rpDataSourceCT)this.oDataSource;
			// Eleven settings are joined with character 1 after each one, the last included, in
			// the same order that ImportCfg reads them back.
			cText  = oCTDS.cColDataExp + "\x1";
			cText += oCTDS.cColDisplayExp + "\x1";
			cText += oCTDS.cColDisplayPicture + "\x1";
			cText += oCTDS.cRowDataExp + "\x1";
			cText += oCTDS.cRowDisplayExp + "\x1";
			cText += oCTDS.cRowDisplayPicture + "\x1";
			cText += CalvaVex_Classmate_Function.Functions.Int2Str((int)oCTDS.nFunction) + "\x1";
			cText += oCTDS.cFunctionDataExp + "\x1";
			cText += oCTDS.cFunctionDisplayPicture + "\x1";
			cText += ( (oCTDS.lCalcColSummary) ? "Y" : "N" ) + "\x1";
			cText += ( (oCTDS.lCalcRowSummary) ? "Y" : "N" ) + "\x1";
			// After the base data comes this record: the tag "01", the text length as a
			// 10-character number, then the text itself.
			oFileIO.Write("01");
			oFileIO.Write(Str((uint)cText.Length,10,0));
			oFileIO.Write(cText);
			return true;
		}

		/// <summary>Reads back what ExportCfg writes: the section (base), then "01", the length (10) and the
		/// cross-tab settings of its data source.</summary>
		public override bool ImportCfg(rpFileIO oFileIO, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict) {
			// Returns false if the base data can't be read or if the next two characters are not
			// the "01" tag that ExportCfg writes.
			if( !base.ImportCfg(oFileIO, nXScale, nYScale, cDfltPath, cRptPath, cDataDict) || oFileIO.Read(2) != "01" ) {
				return false;
			}
			// Reads the 10-character length, then that many characters, and splits them on
			// character 1; because every setting is followed by the separator, eleven settings
			// give twelve pieces, the last one empty.
			var a = oFileIO.Read((int)Val(oFileIO.Read(10))).Split('\x1');
			var oCTDS = this.oDataSource as rpDataSourceCT;
			// With a data source that is not a cross-tab source, or with fewer than eleven pieces,
			// the text is still consumed and true is returned, but no setting changes.
			if( oCTDS != null && a.Length >= 11 ) {
				oCTDS.cColDataExp = a[0];
				oCTDS.cColDisplayExp = a[1];
				oCTDS.cColDisplayPicture = a[2];
				oCTDS.cRowDataExp = a[3];
				oCTDS.cRowDisplayExp = a[4];
				oCTDS.cRowDisplayPicture = a[5];
				oCTDS.nFunction = (uint)Val(a[6]);
				oCTDS.cFunctionDataExp = a[7];
				oCTDS.cFunctionDisplayPicture = a[8];
				// Only an exact "Y" sets a summary flag; any other text clears it.
				oCTDS.lCalcColSummary = a[9] == "Y";
				oCTDS.lCalcRowSummary = a[10] == "Y";
			}
			return true;
		}
		/// <summary>
		/// Both arguments are ignored, and the base is always called with false, false.
		/// </summary>
		public override bool MenuInitialize(bool lSortOrder, bool lGrouping) {
			var aSelectedSaved = new __Array(new Usual[0]);
			// When any selected object matches FixedFieldTypeCheckBlock, the selection is emptied
			// for the base call and restored afterwards, so the base works as if nothing were
			// selected.
			if( AScan(this.aSelected, (Codeblock)new Codeblocks.FixedFieldTypeCheckBlock())  != 0 ) {
				aSelectedSaved = this.aSelected;
				this.aSelected = new __Array(new Usual[0]);
				base.MenuInitialize(false,false);
				this.aSelected = aSelectedSaved;
			} else {
				base.MenuInitialize(false,false);
			}
			return true;
		}
		public override __Array MenuOptions { get {
			var aOptionsArray = default(__Array);
			var oMO = new ReportOptions();
			var aSections = this.oDesigner.Sections;
			oMO.aOptions = new __Array(new Usual[0]);
			var aMenuDummy = new __Array(new Usual[0]);
			// Each entry is {caption, target, method symbol, checked flag}; NIL entries are added
			// between groups of entries.
			AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4852),this,new __Symbol("MENU_ADDSECTION"),false}));
			// check for other top-level sections
			var nTopLevel = 0;
			var nSections = ALen(aSections);
			for (var i = 1u; i <= nSections ; i++) {
				var oSection = (rpSection)Usual.ToObject(aSections.__GetElement((int)i - 1));
				if( oSection.oParSection == null && !IsInstanceOf(oSection, "RPTITLESECTION") && !IsInstanceOf(oSection, "RPSUMMARYSECTION") ) {
					nTopLevel++;
				}
			}
			// can only delete if something else exists
			if( nTopLevel>1 || this.oParSection != null ) {
				AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4853),this,new __Symbol("MENU_DELETESECTION"),false}));
			}
			AAdd(oMO.aOptions, Usual._NIL);
			// The checked flag is true while a print-when expression is set.
			AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4856),this,new __Symbol("MENU_SETPRINTWHEN"),(!Empty(this.cPrintWhen))}));
			if( this.oParSection != null ) {
				AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4855),this,new __Symbol("MENU_SETTRIGGER"),(!Empty(this.cTriggerExp))}));
			}
			if( this.lHdrFtrBands ) {
				AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4857),this,new __Symbol("MENU_SETUPPAGE"),false}));
			}
			// The data source's own options are appended, after a NIL entry and each through
			// AddOptionBlock, only when it returns any.
			if( this.oDataSource != null ) {
				aMenuDummy = this.oDataSource.MenuOptions;
				if( ALen(aMenuDummy) > 0 ) {
					AAdd(oMO.aOptions, Usual._NIL);
					AEval(aMenuDummy, (Codeblock)new Codeblocks.AddOptionBlock(oMO));
				}
			}
			// The configure entry always comes last; its symbol names Menu_ConfigureCrossTab.
			AAdd(oMO.aOptions, new __Array(new Usual[] {rpLangString(4585),this,new __Symbol("MENU_CONFIGURECROSSTAB"),false}));
			aOptionsArray = oMO.aOptions;
			return aOptionsArray;
		}
	}
		public override bool SelectSource(cWindow oWindow, string cDataDict, __Array aNames, bool lPrompt) {
			// Any previous data source is closed and its registration dropped before a new
			// cross-tab source replaces it.
			if( this.oDataSource != null ) {
				this.oDataSource.Close(aNames);
				UnRegisterObject(this.nDSID);
			}
			this.oDataSource = new rpDataSourceCT(this, cDataDict);
			// nDSID keeps the registration handle for the UnRegisterObject call made the next time
			// a source is selected.
			this.nDSID = RegisterObject(this.oDataSource);
			var lOk = this.oDataSource.SelectSource(oWindow, aNames);
			if( lOk ) {
				var oPrinter = this.oDesigner.Printer;
				var aFields = this.Fields;
				var aVariables = this.Variables;
				// Expressions are compiled against the new source's fields and variables, and data
				// is prepared before the configure dialog runs.
				this.oDataSource.InitExpressions(this, aFields,ALen(aFields), aVariables,ALen(aVariables));
				this.oDataSource.PrepareData(true, oPrinter);
				// With lPrompt, the result becomes the configure dialog's answer, so cancelling
				// returns false while the new source stays in place; without lPrompt, a successful
				// selection returns true and no fields are created.
				if( lPrompt && (lOk = this.ConfigureCrossTab(oWindow)) ) {
					// Only a top-level section gets the row, column, sum, tag and total fields.
					if( this.oParSection == null ) {
						this.CreateCTObjects();
					}
				}
			}
			return lOk;
		}

		/// <summary>Export settings to XML Element</summary>
		public override System.Xml.Linq.XElement ExportCfg2Xml([Vulcan.Internal.DefaultParameterValue("rpCrossTabSection", 0)]  string cClassName) {
			if( Empty(cClassName) ) {
				cClassName  = "rpCrossTabSection";
			}
			// The base section's element is nested inside a CrossTabSection element.
			var xeCT = new System.Xml.Linq.XElement("CrossTabSection");
			xeCT.Add(base.ExportCfg2Xml(cClassName));
			var oCTDS = (rpDataSourceCT)this.oDataSource;
			return xeCT;
		}
	}
	
}
