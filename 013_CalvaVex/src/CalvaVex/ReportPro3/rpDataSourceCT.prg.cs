using Vulcan;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static CalvaVex_Classmate_Function.Functions;

using System;
using System.Linq;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan.Internal;
using System.Xml.Linq;

namespace CalvaVex.ReportPro3
{
	// This class displays the data in 2 dimensions, based on the values
	// in bColDataBlk and bRowDataBlk.
	public partial class rpDataSourceCT : rpDataSource
	{
		protected string cColTableName; // Name of the temporary table
		protected string cColIndexName; // Name of the index on temporary table
		protected uint nColArea; // workarea of temp table for Columns.
		protected string cRowTableName; // Name of the temporary table
		protected string cRowIndexName; // Name of the index on temporary table
		protected uint nRowArea; // workarea of temp table for Rows.
		public string cColDataExp; // Expression to extract the column headers from the database
		public __Usual bColDataBlk; // Codeblock to extract the column headers from the database
		public string cColDisplayExp; // Expression to use for the Column header (transform the header to the printable format)
		public __Usual bColDisplayBlk; // Codeblock to transform the Column header for printing
		public string cColDisplayPicture; // Picture clause for the Column headers
		public string cRowDataExp; // Expression to extract the row contents from the database
		public __Usual bRowDataBlk; // Codeblock to extract the row contents from the database
		public string cRowDisplayExp; // Expression to use for the row title(transform the row to the printable format)
		public __Usual bRowDisplayBlk; // Codeblock to transform the row title for printing
		public string cRowDisplayPicture; // Picture clause for the row heading
		public uint nFunction; // Type of calculation to perform
		public string cFunctionDataExp; // Expression to calculate the value which will be summarized
		public __Usual bFunctionDataBlk; // Codeblock to calculate the value to summarize
		public string cFunctionDisplayPicture; // Picture to use to display the summary
		public bool lCalcColSummary; // Indicates if an extra column with the given function added up will be calculated
		public bool lCalcRowSummary; // Indicates if a row with the given function added up will be calculated
		protected bool lBuildingCT; // Indicates if the crosstab is being calculated/rebuilt
		protected uint nCTDataField; // Which field will hold the summary info


		// Property accessor for cColArea/Table
		public virtual string ColumnSummary
		{
			get {
				__pushWorkarea(nColArea);
				__Usual retVal_ = FieldGet(nCTDataField);
				__popWorkarea();

				__Usual tmp = retVal_;
				if(nFunction == 1u) { // Display the average
					__pushWorkarea(nColArea);
					__Usual temp = FieldGet(8u);
					__popWorkarea();
					int nCount = (int)(temp);
					if(nCount > 0) {
						tmp = (__Usual)((__VOFloat)tmp / (__VOFloat)nCount); // Calculate the average
					} else {
						tmp = 0; // Cannot divide by zero, so it's empty.
					}
				}
				return Transform(tmp, cFunctionDisplayPicture);
			}
		}


		// Skips back one object. This can be Column or Row contents.
		// Returns TRUE if able to skip. Sets BOF() to TRUE if
		// unable to skip.
		public override bool SkipPrior()
		{
			string cCurRowTitle = "";

			// Due to the recursive nature of this system, a temp table was inevitable
			// This class, though looks easier to manage, is the ultimate resource hogger
			// of them all.

			// Need to check if record pointer is at BOF(), since SkipPrior() needs to be called
			// when not at EOF()...
			__pushWorkarea(nRowArea);
			bool bTemp = VulcanRTFuncs.Functions.BOF();
			__popWorkarea();
			if(bTemp) {
				this.BOF = true;
				return false;
			}

			SetReportProState(4113u);

			__pushWorkarea(nRowArea);
			__Usual temp = FieldGet(2u);
			__popWorkarea();
			cCurRowTitle = temp;

			// Search for previous record with a row of different title
			// We want to display the row of an earlier title
			while(true) {
				__pushWorkarea(nRowArea);
				__Usual retVal_ = FieldGet(2u);
				__popWorkarea();
				bool lSameTitle = (retVal_ == cCurRowTitle);
				if(lSameTitle) {
					__pushWorkarea(nRowArea);
					lSameTitle = !VulcanRTFuncs.Functions.BOF();
					__popWorkarea();
				}
				if(!lSameTitle) {
					break;
				}
				__pushWorkarea(nRowArea);
				VODBSkip(-(1));

				__popWorkarea();
			}

			// Set BOF() and EOF()
			__pushWorkarea(nRowArea);
			bool temp1 = VulcanRTFuncs.Functions.BOF();
			__popWorkarea();
			this.BOF = temp1;

			__pushWorkarea(nRowArea);
			bool temp2 = VulcanRTFuncs.Functions.EOF();
			__popWorkarea();
			this.EOF = temp2;

			return true;
		}


		// TagUsedFields()
		// Tag the used fields
		public override void TagUsedFields(__Array aFlds, uint nFlds)
		{
			// Build the list of used fields in oSection.lBlankCurrent array.
			base.TagUsedFields(aFlds, nFlds); // Inherited object

			PririZa.Functions.TagUsedFields(aFlds, nFlds, cColDataExp);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cColDisplayExp);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cRowDataExp);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cRowDisplayExp);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cFunctionDataExp);
		}


		public virtual bool BuildCrossTab(cPrinter oPrinter)
		{
			bool lResult = true;
			Codeblock oCodeblock;
			if (nFunction == 3u)
			{
				oCodeblock = new Codeblocks.MaxSelector();
			}
			else if (nFunction == 4u)
			{
				oCodeblock = new Codeblocks.MinSelector();
			}
			else if (nFunction == 5u || nFunction == 1u) // Sum or Average
			{
				oCodeblock = new Codeblocks.AddBlock();
			}
			else
			{
				oCodeblock = new Codeblocks.FirstBlock();
			}
			IncErrorTrapCount();
			try
			{
				// Build the crosstab from getting the record source's contents
				
				string cRowDataTemp, cColumnDataTemp, cValueTemp;
				__Usual uNewValue;
				int nYield = 0;
				cRowDataTemp = "";
				cColumnDataTemp = "";
				cValueTemp = "";
				
				// Important that these working areas are not in other tables/databases
				cValueTemp = Space(64u);
				if(lCalcRowSummary) { // Display a row with a summary of all the rows.
					// Add the pseudo row
					__pushWorkarea(nColArea);
					VODBAppend(true);
					__popWorkarea();
					__pushWorkarea(nColArea);
					VODBFieldPut(1u, "1"); // Programmatic flag
					__popWorkarea();
					__pushWorkarea(nColArea);
					VODBFieldPut(4u, FunctionName);
					__popWorkarea();
				}
				base.GoTop(oPrinter);
				while(!(EOF)) {

					// Get the row title and column title
					cRowDataTemp = PadR(ExecuteTransformCodeBlock(bRowDataBlk, ""), 64);
					cColumnDataTemp = PadR(ExecuteTransformCodeBlock(bColDataBlk, ""), 64);

					// Add column, if not there
					// Need to find *an entry for the column*, not necessarily a specific row/column
					__Usual nColLookup = ExecuteCodeBlock(bFunctionDataBlk);

					__pushWorkarea(nColArea);
					VODBSeek("0"+cColumnDataTemp, false);

					__popWorkarea();
					__pushWorkarea(nColArea);
					bool temp3 = Found();
					__popWorkarea();
					if(!(temp3)) {

						__pushWorkarea(nColArea);
						VODBAppend(true);
						__popWorkarea();

						__pushWorkarea(nColArea);
						VODBFieldPut(1u, "0"); // Programmatic flag
						__popWorkarea();

						__pushWorkarea(nColArea);
						VODBFieldPut(3u, cColumnDataTemp);
						__popWorkarea();

						__pushWorkarea(nColArea);
						VODBFieldPut(4u, ExecuteTransformCodeBlock(bColDisplayBlk, cColDisplayPicture));
						__popWorkarea();

					}

					// Set the count of columns
					if(lCalcColSummary) {

						__pushWorkarea(nColArea);
						__Usual temp4 = FieldGet(8u);
						__popWorkarea();
						int nCount = (int)(temp4);

						__pushWorkarea(nColArea);
						VODBFieldPut(8u, (nCount + 1));
						__popWorkarea();

                        __pushWorkarea(nColArea);
                        __Usual temp10 = FieldGet(nCTDataField);
                        __popWorkarea();

                        __Usual temp9 = (temp10);

						uNewValue = Eval(oCodeblock, temp9, nColLookup, (__Usual)(nCount < 1)); // Calculate the new value

						__pushWorkarea(nColArea);
						VODBFieldPut(nCTDataField, uNewValue);
						__popWorkarea();

						// Update the Row summary counter too.
						if(lCalcRowSummary) {

							__pushWorkarea(nColArea);
							VODBGoBottom();
							__popWorkarea();

							__pushWorkarea(nColArea);
							__Usual temp5 = FieldGet(8u);
							__popWorkarea();
							nCount = (int)(temp5);

							__pushWorkarea(nColArea);
							VODBFieldPut(8u, (nCount + 1));
							__popWorkarea();

                            __pushWorkarea(nColArea);
                            __Usual temp11 = FieldGet(nCTDataField);
                            __popWorkarea();

                            __Usual temp9_1 = (temp11);

							uNewValue = Eval(oCodeblock, temp9_1, nColLookup, (__Usual)(nCount < 1)); // Calculate the new value

							__pushWorkarea(nColArea);
							VODBFieldPut(nCTDataField, uNewValue);
							__popWorkarea();
						}
					}
					
					// Add Row, if not there
					// Need to find *an entry for the row*, not necessarily a specific row/column
					__pushWorkarea(nRowArea);
					VODBSeek(cRowDataTemp+"0"+cColumnDataTemp, false);

					__popWorkarea();
					__pushWorkarea(nRowArea);
					bool temp6 = Found();
					__popWorkarea();
					if(!(temp6)) {

						__pushWorkarea(nRowArea);
						VODBAppend(true);
						__popWorkarea();

						__pushWorkarea(nRowArea);
						VODBFieldPut(1u, "0"); // Programmatic flag
						__popWorkarea();

						__pushWorkarea(nRowArea);
						VODBFieldPut(2u, cRowDataTemp);
						__popWorkarea();

						__pushWorkarea(nRowArea);
						VODBFieldPut(3u, cColumnDataTemp);
						__popWorkarea();

						__pushWorkarea(nRowArea);
						VODBFieldPut(4u, ExecuteTransformCodeBlock(bRowDisplayBlk, cRowDisplayPicture));
						__popWorkarea();

					}
					
					// Update the value
					__pushWorkarea(nRowArea);
					__Usual temp7 = FieldGet(8u);
					__popWorkarea();
					int nCount1 = (int)(temp7);

					__pushWorkarea(nRowArea);
					VODBFieldPut(8u, (nCount1 + 1));
					__popWorkarea();

                    __pushWorkarea(nRowArea);
                    __Usual temp12 = FieldGet(nCTDataField);
                    __popWorkarea();

                    __Usual temp8 = (temp12);

					uNewValue = Eval(oCodeblock, temp8, nColLookup, (__Usual)(nCount1 < 1)); // Calculate the new value

					__pushWorkarea(nRowArea);
					VODBFieldPut(nCTDataField, uNewValue);
					__popWorkarea();
					
					// Update the summary row of the database
					if(lCalcRowSummary) {
						__pushWorkarea(nRowArea);
						VODBSeek(cRowDataTemp+"1"+cValueTemp, false); // Row is cRowDataTemp, lHeaderRow = true, Column is empty
						__popWorkarea();
						__pushWorkarea(nRowArea);
						bool temp13 = Found();
						__popWorkarea();
						if(!(temp13)) {

							__pushWorkarea(nRowArea);
							VODBAppend(true);
							__popWorkarea();

							__pushWorkarea(nRowArea);
							VODBFieldPut(1u, "1"); // Programmatic flag
							__popWorkarea();

							__pushWorkarea(nRowArea);
							VODBFieldPut(2u, cRowDataTemp);
							__popWorkarea();

							__pushWorkarea(nRowArea);
							VODBFieldPut(4u, ExecuteTransformCodeBlock(bRowDisplayBlk, cRowDisplayPicture));
							__popWorkarea();

						}
						
						// Update the value
						__pushWorkarea(nRowArea);
						__Usual temp14 = FieldGet(8u);
						__popWorkarea();
						nCount1 = (int)(temp14);

						__pushWorkarea(nRowArea);
						VODBFieldPut(8u, (nCount1 + 1));
						__popWorkarea();

                        __pushWorkarea(nRowArea);
                        __Usual temp15 = FieldGet(nCTDataField);
                        __popWorkarea();

                        __Usual temp8_1 = (temp15);

						uNewValue = Eval(oCodeblock, temp8_1, nColLookup, (__Usual)(nCount1 < 1)); // Calculate the new value

						__pushWorkarea(nRowArea);
						VODBFieldPut(nCTDataField, uNewValue);
						__popWorkarea();
					}
					
					base.SkipNext(oPrinter);
					
					// Look for the Cancel flag.
					++(nYield);
					if(nYield > nYieldRate) {
						if(oPrinter.Quit) {
							lResult = false;
							break;
						}
						nYield = 0;
					}
				}
			}
			catch {
				lResult = false;
			}
			DecErrorTrapCount();

			if(lResult == true) {
				// Go back to top once done
				GoTop(oPrinter);
			}
			else // User cancelled
			{
				// Empty the temporary tables
				__pushWorkarea(nColArea);
				VODBZap();
				__popWorkarea();

				__pushWorkarea(nRowArea);
				VODBZap();
				__popWorkarea();

				this.BOF = true;
				this.EOF = true;
			}
			
			return lResult;
		}


		// Property accessor for cRowArea/Table
		public virtual string RowDisplayValue
		{
			get {
				__pushWorkarea(nRowArea);
				__Usual retVal_ = FieldGet(4u);
				__popWorkarea();
				return retVal_;
			}
		}


		// Property accessor for cColArea/Table
		public virtual string SummaryDisplayValue
		{
			get {
				__pushWorkarea(nRowArea);
				__Usual temp = FieldGet(nCTDataField);
				__popWorkarea();

				__Usual retVal_ = (temp);

				__pushWorkarea(nColArea);
				__Usual temp2 = FieldGet(1u);
				__popWorkarea();

				bool lShowValue = (temp2 == "1");
				if(!lShowValue) {
					__pushWorkarea(nColArea);
					__Usual cColValue = FieldGet(3u);
					__popWorkarea();
					__pushWorkarea(nRowArea);
					__Usual cRowValue = FieldGet(3u);
					__popWorkarea();
					lShowValue = (cColValue == cRowValue);
				}

				if(lShowValue) {
					if(nFunction == 1u) { // Display the average
						__pushWorkarea(nRowArea);
						__Usual temp3 = FieldGet(8u);
						__popWorkarea();
						int nCount = (int)(temp3);
						if(nCount > 0) {
							retVal_ = (__Usual)((__VOFloat)retVal_ / (__VOFloat)nCount); // Calculate the average
						} else {
							retVal_ = 0; // Cannot divide by zero, so it's empty.
						}
					}
					return Transform(retVal_, cFunctionDisplayPicture);
				} else {
					return "";
				}
			}
		}


		// Close()
		// Close the records source
		public override bool Close(__Array aNames)
		{
			base.Close(aNames); // Inherited object

			if(nColArea != 0u) { // Deletes the temporary tables, etc
				__pushWorkarea(nColArea);
				VODBCloseArea();
				__popWorkarea();
			}
			if(!(Empty(cColTableName))) {
				cmDeleteFile(cColTableName);
			}
			if(!(Empty(cColIndexName))) {
				cmDeleteFile(cColIndexName);
			}
			if(nRowArea != 0u) {
				__pushWorkarea(nRowArea);
				VODBCloseArea();
				__popWorkarea();
			}
			if(!(Empty(cRowTableName))) {
				cmDeleteFile(cRowTableName);
			}
			if(!(Empty(cRowIndexName))) {
				cmDeleteFile(cRowIndexName);
			}
			
			nColArea=0u;
			cColTableName="";
			cColIndexName="";
			
			nRowArea=0u;
			cRowTableName="";
			cRowIndexName="";
			
			return true;
		}


		public override bool GoTop(cPrinter oPrinter)
		{
			if(lBuildingCT) { // Beware of the recursion here!
				return base.GoTop(oPrinter); // Call base function, not this function
			} else { // Position TOP in the CT.
				__pushWorkarea(nColArea);
				VODBGoTop();
				__popWorkarea();
				
				__pushWorkarea(nRowArea);
				VODBGoTop();
				__popWorkarea();
				
				__pushWorkarea(nRowArea);
				bool temp = VulcanRTFuncs.Functions.EOF();
				__popWorkarea();
				this.EOF = temp;
				return !(EOF);
			}
		}


		// Property accessor for cColArea/Table
		public virtual string ColumnTitle
		{
			get {
				__pushWorkarea(nColArea);
				__Usual retVal_ = FieldGet(4u);
				__popWorkarea();
				return retVal_;
			}
		}


		public override bool ExportCfg(rpFileIO oFileIO, [DefaultParameterValue("rpDataSource", 0)] string cClassName)
		{
			return base.ExportCfg(oFileIO, "rpDataSourceCT"); // Inherited code
		}


		// Property accessor for cColArea/Table
		public virtual string FunctionName
		{
			get {
				if(nFunction == 1u) {
					return rpLangString(4009u);
				} else if(nFunction == 2u) {
					return rpLangString(4010u);
				} else if(nFunction == 3u) {
					return rpLangString(4011u);
				} else if(nFunction == 4u) {
					return rpLangString(4012u);
				} else if(nFunction == 5u) {
					return rpLangString(4013u);
				} else {
					return "Internal Error: Please notify Example Corp Technical Support (55)";
				}
			}
		}


		// Goes to the first column
		public virtual bool FirstColumn()
		{
			// Goes to the first column record and sets the related row to
			// the first record of the same column

			// Go TOP in the column table
			__pushWorkarea(nColArea);
			VODBGoTop();
			__popWorkarea();
			
			// Position the row table on the current row title
			__pushWorkarea(nRowArea);
			__pushWorkarea(nRowArea);
			__Usual temp = FieldGet(2u);
			__popWorkarea();VODBSeek(temp, true);
			__popWorkarea();
			return true;
		}


		// Read class variables for report template
		public override bool InitExpressions(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars )
		{
			base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars); // Inherited object
			
			if(!(Empty(cColDataExp)) && (bColDataBlk = this.oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cColDataExp))==__Usual._NIL) {
				var e = new Error();
				e.Description = rpLangString(4021u) + cColDataExp;
				ShowErrorDlg(e, true);
			}
			if(!(Empty(cColDisplayExp)) && (bColDisplayBlk = this.oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cColDisplayExp))==__Usual._NIL) {
				var e1 = new Error();
				e1.Description = rpLangString(4021u) + cColDisplayExp;
				ShowErrorDlg(e1, true);
			}
			if(!(Empty(cRowDataExp)) && (bRowDataBlk = this.oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cRowDataExp))==__Usual._NIL) {
				var e2 = new Error();
				e2.Description = rpLangString(4032u) + cRowDataExp;
				ShowErrorDlg(e2, true);
			}
			if(!(Empty(cRowDisplayExp)) && (bRowDisplayBlk = this.oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cRowDisplayExp))==__Usual._NIL) {
				var e3 = new Error();
				e3.Description = rpLangString(4032u) + cRowDisplayExp;
				ShowErrorDlg(e3, true);
			}
			if(nFunction != 2u) {
				if(!(Empty(cFunctionDataExp)) && (bFunctionDataBlk = this.oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cFunctionDataExp))==__Usual._NIL) {
					var e4 = new Error();
					e4.Description = rpLangString(4034u) + cFunctionDataExp;
					ShowErrorDlg(e4, true);
				}
			}
			return true;
		}


		// Goes to the next column
		public virtual bool NextColumn()
		{
			string cRowTitle;
			// Goes to the next column record and sets the related row to
			// the same row of the same row title
			__pushWorkarea(nColArea);
			VODBSkip(1);
			
			__popWorkarea();
			__pushWorkarea(nColArea);
			bool temp = VulcanRTFuncs.Functions.EOF();
			__popWorkarea();
			if(temp) {
				return false;
			} else { // Is it a summary line?
				__pushWorkarea(nColArea);
				__Usual temp2 = FieldGet(1u);
				__popWorkarea();

				bool lMoveRow = false;
				if(temp2=="1") {
					__pushWorkarea(nRowArea);
					__Usual cRowFlag = FieldGet(1u);
					__popWorkarea();
					lMoveRow = (cRowFlag != "1");
				}
				if(!lMoveRow) {
					__pushWorkarea(nColArea);
					__Usual cColValue = FieldGet(3u);
					__popWorkarea();
					__pushWorkarea(nRowArea);
					__Usual cRowValue = FieldGet(3u);
					__popWorkarea();
					lMoveRow = (cColValue > cRowValue);
				}

				if(lMoveRow) {
					__pushWorkarea(nRowArea);
					__Usual temp3 = FieldGet(2u);
					__popWorkarea();
					cRowTitle = temp3;

					__pushWorkarea(nRowArea);
					VODBSkip(1);
					__popWorkarea();

					__Usual temp4 = (__Usual)cRowTitle;

					__pushWorkarea(nRowArea);
					__Usual temp5 = FieldGet(2u);
					__popWorkarea();
					if(temp4!=temp5) { // Skipped to another row
						__pushWorkarea(nRowArea);
						VODBSkip(-(1));
						__popWorkarea();
					}
				}
			}
			return true;
		}


		public override bool PrepareData(bool lSample, cPrinter oPrinter)
		{
			string cType;
			SetReportProState(4109u);

			__pushWorkarea(nColArea);
			VODBZap();
			__popWorkarea();

			__pushWorkarea(nRowArea);
			VODBZap();
			__popWorkarea();
			
			cType = ValType(ExecuteCodeBlock(bFunctionDataBlk));
			if(cType == "D") {
				nCTDataField = 7u;
			} else if(cType == "N") {
				nCTDataField = 5u;
			} else if(nFunction == 2u) {
				nCTDataField = 8u;
			} else {
				nCTDataField = 6u;
			}
			
			lBuildingCT = true;
			var bPrepareResult = base.PrepareData(lSample, oPrinter);
			lBuildingCT = false;
			if(bPrepareResult && !(lSample)) { // Build the crosstab only if return data, and user didn't cancel
				return BuildCrossTab(oPrinter);
			}
			return bPrepareResult;
		}


		public override bool RefreshDataOnTrigger(cPrinter oPrinter)
		{
			SetReportProState(4109u);
			
			__pushWorkarea(nColArea);
			VODBZap();
			__popWorkarea();

			__pushWorkarea(nRowArea);
			VODBZap();
			__popWorkarea();
			
			lBuildingCT = true;
			base.RefreshDataOnTrigger(oPrinter); // Don't bother to check if function worked
			lBuildingCT = false;
			
			return BuildCrossTab(oPrinter);
		}


		// Skips to the next row object. This can be Column or Row contents.
		// Returns TRUE if able to skip. Sets EOF() to TRUE if
		// unable to skip.
		public override bool SkipNext(cPrinter oPrinter)
		{
			string cRowTitle;
			SetReportProState(4112u);
			__pushWorkarea(nRowArea);
			__Usual temp = FieldGet(2u);
			__popWorkarea();
			cRowTitle = temp;

			// Search for next record with a row of different title
			// Don't display any rows of the same title
			while(true) {
				__pushWorkarea(nRowArea);
				__Usual retVal_ = FieldGet(2u);
				__popWorkarea();
				bool lSameTitle = (retVal_ == cRowTitle);
				if(lSameTitle) {
					__pushWorkarea(nRowArea);
					lSameTitle = !VulcanRTFuncs.Functions.EOF();
					__popWorkarea();
				}
				if(!lSameTitle) {
					break;
				}
				__pushWorkarea(nRowArea);
				VODBSkip(1);
				__popWorkarea();
			}
			this.BOF = false;

			__pushWorkarea(nRowArea);
			bool temp2 = VulcanRTFuncs.Functions.EOF();
			__popWorkarea();
			this.EOF = temp2;

			return !(EOF);
		}

        public override bool ImportCfgFromXml( XElement oXml )
        {
            cColDataExp = ( oXml.Attribute("ColDataExp") != null ) ? oXml.Attribute("ColDataExp").Value : "";
            cColDisplayExp = ( oXml.Attribute("ColDisplayExp") != null ) ? oXml.Attribute("ColDisplayExp").Value : "";
            cColDisplayPicture = ( oXml.Attribute("ColDisplayPicture") != null ) ? oXml.Attribute("ColDisplayPicture").Value : "";
            cRowDataExp = ( oXml.Attribute("RowDataExp") != null ) ? oXml.Attribute("RowDataExp").Value : "";
            cRowDisplayExp = ( oXml.Attribute("RowDisplayExp") != null ) ? oXml.Attribute("RowDisplayExp").Value : "";
            cRowDisplayPicture = ( oXml.Attribute("RowDisplayPicture") != null ) ? oXml.Attribute("RowDisplayPicture").Value : "";
            nFunction = (uint)(Val( ( oXml.Attribute("Function") != null ) ? oXml.Attribute("Function").Value : "0" ));
            cFunctionDataExp = ( oXml.Attribute("FunctionDataExp") != null ) ? oXml.Attribute("FunctionDataExp").Value : "";
            cFunctionDisplayPicture = ( oXml.Attribute("FunctionDisplayPicture") != null ) ? oXml.Attribute("FunctionDisplayPicture").Value : "";
            lCalcColSummary = ( ( oXml.Attribute("CalcColSummary") != null ) ? oXml.Attribute("CalcColSummary").Value : "false" ) == "true";
            lCalcRowSummary = ( ( oXml.Attribute("CalcRowSummary") != null ) ? oXml.Attribute("CalcRowSummary").Value : "false" ) == "true";

            return true;
        }

        public override XElement ExportCfg2Xml([DefaultParameterValue("rpDataSourceCT", 0)] string cClassname)
        {
            XElement oElmnt = base.ExportCfg2Xml(cClassname);
            oElmnt.Add(new XAttribute("ColDataExp", cColDataExp));
            oElmnt.Add(new XAttribute("ColDisplayExp", cColDisplayExp));
            oElmnt.Add(new XAttribute("ColDisplayPicture", cColDisplayPicture));
            oElmnt.Add(new XAttribute("RowDataExp", cRowDataExp));
            oElmnt.Add(new XAttribute("RowDisplayExp", cRowDisplayExp));
            oElmnt.Add(new XAttribute("RowDisplayPicture", cRowDisplayPicture));
            oElmnt.Add(new XAttribute("Function", nFunction.ToString()));
            oElmnt.Add(new XAttribute("FunctionDataExp", cFunctionDataExp));
            oElmnt.Add(new XAttribute("FunctionDisplayPicture", cFunctionDisplayPicture));

            if(lCalcColSummary == true) {
                oElmnt.Add(new XAttribute("CalcColSummary", "true"));
            }

            if(lCalcRowSummary == true) {
                oElmnt.Add(new XAttribute("CalcRowSummary", "true"));
            }

            return oElmnt;
        }

	}
}
