/*
 * Drives a ReportPro report: it keeps the loaded sections in aSections, owns an rpPrinter that
 * receives this report as its print server, and offers numbered get/set attribute methods that
 * route to the report, its printer, a section, a table or a variable. A report is loaded from an
 * .RPTX XML file or another format, connected to its data sources once through Connect2Source, and
 * saved with WriteRpt2File or WriteRpt2Xml. Before a print, preview or export, the printer is
 * configured from the first section. During printing, top-level sections are stacked in reverse so
 * they pop off in file order, while oSection, the band fields and the X/Y positions track the
 * section and place being printed. CloseReport resets this state, and Close also destroys the
 * printer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// The rpReport class
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public partial class rpReport : cPrintServer
	{


		/// <summary>
		/// The oParent
		/// </summary>
		public cWindow oParent;
		/// <summary>
		/// The oPrinter
		/// </summary>
		public rpPrinter oPrinter;
		/// <summary>
		/// The cDataDict
		/// </summary>
		public string cDataDict;
		/// <summary>
		/// The lConnected
		/// </summary>
		public bool lConnected;
		/// <summary>
		/// The aSections
		/// </summary>
		public __Array aSections;
		/// <summary>
		/// The aNames
		/// </summary>
		public __Array aNames;
		/// <summary>
		/// The cDefaultDataPath
		/// </summary>
		public string cDefaultDataPath;

		/// <summary>
		/// The cRptFile
		/// </summary>
		public string cRptFile;
		/// <summary>
		/// The cPassword
		/// </summary>
		public string cPassword;
		/// <summary>
		/// The cReportTitle
		/// </summary>
		public string cReportTitle;
		/// <summary>
		/// The cReportComments
		/// </summary>
		public string cReportComments;
		/// <summary>
		/// The cPrintFile
		/// </summary>
		public string cPrintFile;
		/// <summary>
		/// The lGridPixels
		/// </summary>
		public bool lGridPixels;
		/// <summary>
		/// The nHGrid
		/// </summary>
		public int nHGrid;
		/// <summary>
		/// The nVGrid
		/// </summary>
		public int nVGrid;
		/// <summary>
		/// The lGridOn
		/// </summary>
		public bool lGridOn;
		/// <summary>
		/// The lSnapOn
		/// </summary>
		public bool lSnapOn;
		/// <summary>
		/// The lProofOn
		/// </summary>
		public bool lProofOn;
		/// <summary>
		/// The lSupport1ofN
		/// </summary>
		public bool lSupport1ofN;
		/// <summary>
		/// The oSection
		/// </summary>
		public rpSection oSection;
		/// <summary>
		/// The aSectionStack
		/// </summary>
		public __Array aSectionStack;
		/// <summary>
		/// The nStacked
		/// </summary>
		public uint nStacked;
		/// <summary>
		/// The lSectionEnded
		/// </summary>
		protected bool lSectionEnded;
		/// <summary>
		/// The lEOF
		/// </summary>
		public bool lEOF;
		/// <summary>
		/// The nXPosition
		/// </summary>
		public int nXPosition;
		/// <summary>
		/// The nYPosition
		/// </summary>
		public int nYPosition;
		/// <summary>
		/// The oBkGndBand
		/// </summary>
		public rpBand oBkGndBand;
		/// <summary>
		/// The oHeaderBand
		/// </summary>
		public rpBand oHeaderBand;
		/// <summary>
		/// The oFooterBand
		/// </summary>
		public rpBand oFooterBand;
		/// <summary>
		/// The nPageNo
		/// </summary>
		public int nPageNo;




		public rpReport(params __Usual[] args)
		{
			// Only the first argument is read, as the parent window; with no arguments it stays
			// NIL.
			__Usual parent = (args != null && args.Length > 0) ? args[0] : Vulcan.__Usual._NIL;
			// These assignments run before the initialization check, so even the error path leaves
			// empty strings and zero-length arrays rather than nulls.
			this.cDataDict = "";
			this.aSections = __Array.__ArrayNew(0);
			this.aNames = __Array.__ArrayNew(0);
			this.cDefaultDataPath = "";
			this.cRptFile = "";
			this.cPassword = "";
			this.cReportTitle = "";
			this.cReportComments = "";
			this.cPrintFile = "";
			this.aSectionStack = __Array.__ArrayNew(0);
			VulcanRTFuncs.Functions.Default(ref parent, __Usual._NIL);
			// Without a prior ReportProInit call the count is below 1; the constructor then only
			// shows a message and leaves oParent and oPrinter null, and Close and CloseReport test
			// oPrinter for null while most other members read it directly.
			if (WelnoRix.Functions.nInitCount < 1)
			{
				PririZa.Functions.ErrorMsg(parent, "Initialization Error!", "You must call the ReportProInit() function before using ReportPro.  See 'Initializing ReportPro' in the developer's help.");
			}
			else
			{
				// The parent is cast to cWindow, so a first argument that is another kind of
				// object throws an invalid cast here.
				this.oParent = (cWindow)Vulcan.__Usual.ToObject(parent);
				this.cDataDict = "";
				this.lConnected = false;
				this.lSupport1ofN = false;
				this.lGridPixels = false;
				// Grid spacing defaults to 360 in each direction; in TWIPS, at 1440 per inch, that
				// is a quarter inch, the same spacing the RPTX loader falls back to when the
				// mapped grid is below 1.
				this.nHGrid = 360;
				this.nVGrid = 360;
				this.lGridOn = false;
				this.lSnapOn = false;
				// Proof mode starts on here, while CloseReport later resets it to false.
				this.lProofOn = true;
				// This report is handed to the printer as its print server, the same role the
				// Printer setter assigns through PrintServer.
				this.oPrinter = new rpPrinter(parent, __Usual.op_Implicit(this));
				((cHDC)this.oPrinter).UnitOfMeasure = 5;   // TWIPS, as the sections read the paper and margins
				// An invalid printer is only reported; construction still completes and IsValid
				// will report false.
				if (!(this.oPrinter.IsValid))
				{
					PririZa.Functions.ErrorMsg((__Usual)this.oParent, PririZa.Functions.rpLangString(4203U), PririZa.Functions.rpLangString(4317U));
				}
			}
		}

		/// <summary>
		/// The rpReport::WriteRpt2File method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool WriteRpt2File(string cFile)
		{
			bool result;
			PageCounter counter = new PageCounter();
			rpFileIO file = null;
			uint oldDecimalSep, sectionCount, index;
			bool success, oldAnsi;
			string header = "";
			// When FileCreate fails the method returns false at once, before the decimal separator
			// and ANSI settings are touched, so nothing has to be restored on that path.
			file = new rpFileIO();
			if (!(file.FileCreate(cFile)))
			{
				result = false;
			}
			else
			{
				success = true;
				// Numbers are written with a period (46) as decimal separator and with ANSI mode
				// on, whatever the caller had set; both old values are restored after the file is
				// closed.
				oldDecimalSep = VulcanRTFuncs.Functions.SetDecimalSep(46U);
				oldAnsi = VulcanRTFuncs.Functions.SetAnsi(true);
				try
				{
					// The first record is Str(password length + 5, 10, 0), a right-aligned
					// 10-character number; an empty password writes nine spaces and "5", followed
					// by the empty password itself.
					file.Write(VulcanRTFuncs.Functions.Str((__Usual)(uint)(this.cPassword.Length + 5), (__Usual)10, (__Usual)0), true, false);
					file.Write(this.cPassword, true, false);
					// Encrypt is set only after the length and password records, and only when the
					// password is non-empty; every later write happens with that setting.
					file.Encrypt = this.cPassword.Length != 0;
					this.oPrinter.ExportCfg(file);
					// The header is one string of eleven fields, each followed by \x0001: trimmed
					// title and comments, print file, grid-pixels flag, horizontal and vertical
					// grid, grid-on, snap-on, proof-on, 1-of-N flag and data dictionary path.
					header = VulcanRTFuncs.Functions.AllTrim(this.cReportTitle) + "\x0001";
					header = header + VulcanRTFuncs.Functions.AllTrim(this.cReportComments) + "\x0001";
					header = header + this.cPrintFile + "\x0001";
					header = header + ((!(this.lGridPixels)) ? "Y" : "N") + "\x0001";
					header = header + VulcanRTFuncs.Functions.Str((__Usual)this.nHGrid, (__Usual)10, (__Usual)0) + "\x0001";
					header = header + VulcanRTFuncs.Functions.Str((__Usual)this.nVGrid, (__Usual)10, (__Usual)0) + "\x0001";
					header = header + ((!(this.lGridOn)) ? "N" : "Y") + "\x0001";
					header = header + ((!(this.lSnapOn)) ? "N" : "Y") + "\x0001";
					header = header + ((!(this.lProofOn)) ? "N" : "Y") + "\x0001";
					header = header + ((!(this.lSupport1ofN)) ? "N" : "Y") + "\x0001";
					header = header + this.cDataDict + "\x0001";
					// The header is preceded by its own length as a 10-wide number, so a reader
					// can take exactly that many characters.
					file.Write(VulcanRTFuncs.Functions.Str((__Usual)(uint)header.Length, (__Usual)10, (__Usual)0));
					file.Write(header);
					counter.nCount = 0U;
					// CounterBlock is evaluated over every section in aSections, and the count it
					// leaves in counter is written before the section records.
					VulcanRTFuncs.Functions.AEval(aSections, (Vulcan.Codeblock)(new Codeblocks.CounterBlock(counter)));
					file.Write(VulcanRTFuncs.Functions.Str((__Usual)counter.nCount, (__Usual)10, (__Usual)0));
					sectionCount = VulcanRTFuncs.Functions.ALen(aSections);
					// Only top-level sections are exported in this loop: those without a parent
					// section that are not of either embedded section class.
					for (index = 1U; !(index > sectionCount); index = index + 1U)
					{
						rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
						if ((section.oParSection == null) && !VulcanRTFuncs.Functions.IsInstanceOf(section, "RPEMBEDDEDSECTION") && !VulcanRTFuncs.Functions.IsInstanceOf(section, "RPEMBEDDEDCTSECTION"))
						{
							section.ExportCfg(file, "");
						}
					}
				}
				catch
				{
					// Any exception, not only a Vulcan.Error, stops the write, shows a message and
					// makes the result false; the partly written file is still closed below.
					success = false;
					PririZa.Functions.ErrorMsg(__Usual.op_Implicit(this), PririZa.Functions.rpLangString(4843U), PririZa.Functions.rpLangString(4841U));
				}
				// Closing the file and restoring the two settings happen on both the success and
				// the failure path.
				file.FileClose();
				VulcanRTFuncs.Functions.SetDecimalSep(oldDecimalSep);
				VulcanRTFuncs.Functions.SetAnsi(oldAnsi);
				result = success;
			}
			return result;
		}

		/// <summary>
		/// The rpReport::Close method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool Close()
		{
			// CloseReport runs first, while oPrinter is still set, since it may Terminate an
			// active printer job before the printer is destroyed.
			this.CloseReport();
			if (((this.oPrinter != null)))
			{
				this.oPrinter.Destroy();
			}
			// After this, members that read oPrinter need a printer assigned again through the
			// Printer property.
			this.oParent = null;
			this.oPrinter = null;
			return true;
		}

		/// <summary>
		/// The rpReport::Printer Property
		/// </summary>
		/// <value>Return a rpPrinter object</value>
		public virtual rpPrinter Printer
		{
			get
			{
				return this.oPrinter;
			}
			set
			{
				// The new printer is bound back to this report and to the current parent window; a
				// null value throws on the next line.
				this.oPrinter = value;
				this.oPrinter.PrintServer = this;
				this.oPrinter.WindowOwner = oParent;
			}
		}

		/// <summary>
		/// The rpReport::CloseReport method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool CloseReport()
		{
			if (((this.oPrinter != null)))
			{
				// A non-zero printer Mode leads to Terminate before any section is destroyed.
				if (((this.oPrinter.Mode != 0)))
				{
					this.oPrinter.Terminate();
				}
			}
			uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
			// Sections are destroyed from last to first, and only top-level, non-embedded ones,
			// each receiving the shared aNames array; counting down with a uint stops at 0, so an
			// empty array runs no iteration.
			for (uint index = sectionCount; !(index < 1U); index = index - 1U)
			{
				rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
				if ((((section.oParSection == null)) && (!section.Embedded)))
				{
					section.Destroy(this.aNames);
				}
			}
			// The arrays are resized in place rather than replaced, so any other holder of these
			// same array objects sees them emptied as well.
			VulcanRTFuncs.Functions.ASize(this.aSections, 0U);
			VulcanRTFuncs.Functions.ASize(this.aNames, 0U);
			VulcanRTFuncs.Functions.ASize(this.aSectionStack, 0U);
			this.lConnected = false;
			this.cDefaultDataPath = "";
			this.cRptFile = "";
			this.cPassword = "";
			this.cReportTitle = "";
			this.cReportComments = "";
			this.cPrintFile = "";
			this.lGridPixels = false;
			// Grid spacing becomes 0 here, not the constructor's 360.
			this.nHGrid = 0;
			this.nVGrid = 0;
			this.lGridOn = false;
			this.lSnapOn = false;
			this.lProofOn = false;
			this.lSupport1ofN = false;
			this.oSection = null;
			this.nStacked = 0U;
			this.lSectionEnded = false;
			this.lEOF = false;
			this.nXPosition = 0;
			this.nYPosition = 0;
			this.oBkGndBand = null;
			this.oHeaderBand = null;
			this.oFooterBand = null;
			this.nPageNo = 0;
			return true;
		}

		/// <summary>
		/// The rpReport::ExpressionBuilder method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool ExpressionBuilder(cWindow oOwner, uint nSection, string cCaption, ref string cExpression, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lAllowEmpty, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nEnforceType, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lEnableFuncs, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lEnableVars, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lValidate)
		{
			bool result;
			// An unknown section number returns false and leaves cExpression untouched.
			rpSection section = this._GetSection(nSection);
			if (((section == null)))
			{
				result = false;
			}
			else
			{
				// Connect2Source runs before the section's Tables and Fields are read; its return
				// value is not checked, so the dialog opens even when connecting failed.
				this.Connect2Source();
				// Disabled functions or variables are passed as null rather than as empty arrays.
				__Array functions = lEnableFuncs ? PririZa.Functions.GenFunctions() : null;
				__Array variables = lEnableVars ? section.Variables : null;
				rpExpBuilderDlg dialog = new rpExpBuilderDlg((__Usual)oOwner);
				// Only when InitParams returns true is cExpression replaced with the dialog's
				// expression.
				if (dialog.InitParams(cCaption, section, cExpression, lValidate, lAllowEmpty, nEnforceType, false, section.Tables, section.Fields, functions, variables, null, true))
				{
					cExpression = dialog.Expression;
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// The rpReport::_GetSection method
		/// </summary>
		/// <returns>A rpSection object</returns>
		public virtual rpSection _GetSection(uint nSection)
		{
			// Section numbers are 1-based: with three sections, 1 to 3 map to aSections[0] to [2],
			// while 0 or 4 return null, which every per-section wrapper turns into false.
			if (((nSection != 0U) && (nSection <= VulcanRTFuncs.Functions.ALen(this.aSections))))
			{
				return (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)nSection - 1]);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The rpReport::Connect2Source method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool Connect2Source()
		{
			// Once a connection pass has succeeded, later calls return true without reconnecting
			// until CloseReport clears lConnected.
			if (((this.lConnected)))
			{
				return true;
			}
			else
			{
				bool success = false;
				// Error suppression and ReportPro state are reset, and the error trap count is
				// raised for the duration, paired with the decrement after the catch.
				PririZa.Functions.SetReportProErrorSuppression(false);
				PririZa.Functions.SetReportProState(0U);
				PririZa.Functions.IncErrorTrapCount();
				try
				{
					uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
					// All sections connect in this first pass and prepare their data in a second,
					// so no section's PrepareData runs before a later section has connected.
					for (uint index = 1U; !(index > sectionCount); index++)
					{
						rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
						// Each section gets the default data path, the folder parsed from cRptFile
						// and the shared aNames array.
						section.Connect2Source(this.oParent, this.cDefaultDataPath, CalvaVex_Classmate_Function.Functions.cmParseFilePath(this.cRptFile), this.aNames);
					}
					for (uint index = 1U; !(index > sectionCount); index++)
					{
						rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
						section.PrepareData(true, this.oPrinter);
					}
					// Expressions are validated only after all data is prepared; if any step
					// raises a Vulcan.Error, lConnected stays false and the next call repeats the
					// whole pass.
					ValidateExpressions();
					this.lConnected = true;
					success = true;
				}
				catch (Vulcan.Error error)
				{
					// The error is shown and the method returns false.
					PririZa.Functions.ShowErrorDlg(error, true);
				}
				PririZa.Functions.DecErrorTrapCount();
				return success;
			}
		}

		/// <summary>
		/// The rpReport::GetReportIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual unsafe bool GetReportIntAttribute(uint nAttribute, ref int nResult)
		{
			// nResult is cleared first, so an unknown attribute code returns false with 0.
			nResult = 0;
			// Codes are compared one at a time: 10004 is answered from the section count, 11032
			// and 10010 from runtime settings, and the others from oPrinter.
			if (nAttribute == 10004U)
			{
				nResult = (int)VulcanRTFuncs.Functions.ALen(this.aSections);
				return true;
			}
			if (nAttribute == 11032U)
			{
				nResult = PririZa.Functions.GetYieldRate();
				return true;
			}
			if (nAttribute == 11002U)
			{
				nResult = this.oPrinter.Copies;
				return true;
			}
			if (nAttribute == 11003U)
			{
				nResult = this.oPrinter.DefaultPaperSource;
				return true;
			}
			if (nAttribute == 11005U)
			{
				nResult = this.oPrinter.Duplex;
				return true;
			}
			if (nAttribute == 11009U)
			{
				nResult = this.oPrinter.FromPage;
				return true;
			}
			if (nAttribute == 11031U)
			{
				nResult = this.oPrinter.ToPage;
				return true;
			}
			if (nAttribute == 11011U)
			{
				nResult = this.oPrinter.MaxPage;
				return true;
			}
			if (nAttribute == 11012U)
			{
				nResult = this.oPrinter.MinPage;
				return true;
			}
			if (nAttribute == 11037U)
			{
				// The preview placement is read through a pointer, which is why the method is
				// marked unsafe; its unsigned showCmd is cast to int.
				nResult = (int)(*this.oPrinter.PreviewPlacement).showCmd;
				return true;
			}
			if (nAttribute == 11019U)
			{
				nResult = this.oPrinter.PreviewZoomMode;
				return true;
			}
			if (nAttribute == 11018U)
			{
				nResult = (int)this.oPrinter.PreviewPageCount;
				return true;
			}
			if (nAttribute == 10010U)
			{
				nResult = (int)VulcanRTFuncs.Functions.SetEpoch();
				return true;
			}
			return false;
		}

		/// <summary>
		/// The rpReport::SetReportIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual unsafe bool SetReportIntAttribute(uint nAttribute, int nValue)
		{
			// The codes mirror GetReportIntAttribute, except that 10004 has no setter; any
			// unlisted code is refused with false.
			if (nAttribute == 11002U)
			{
				this.oPrinter.Copies = nValue;
				return true;
			}
			if (nAttribute == 11032U)
			{
				PririZa.Functions.SetYieldRate(nValue);
				return true;
			}
			if (nAttribute == 11003U)
			{
				this.oPrinter.DefaultPaperSource = nValue;
				return true;
			}
			if (nAttribute == 11005U)
			{
				this.oPrinter.Duplex = nValue;
				return true;
			}
			if (nAttribute == 11009U)
			{
				this.oPrinter.FromPage = nValue;
				return true;
			}
			if (nAttribute == 11031U)
			{
				this.oPrinter.ToPage = nValue;
				return true;
			}
			if (nAttribute == 11011U)
			{
				this.oPrinter.MaxPage = nValue;
				return true;
			}
			if (nAttribute == 11012U)
			{
				this.oPrinter.MinPage = nValue;
				return true;
			}
			if (nAttribute == 11037U)
			{
				(*this.oPrinter.PreviewPlacement).showCmd = (uint)nValue;
				return true;
			}
			if (nAttribute == 11019U)
			{
				this.oPrinter.PreviewZoomMode = nValue;
				return true;
			}
			if (nAttribute == 11018U)
			{
				// The preview page count is clamped to 1..2: 0 or a negative value becomes 1, and
				// 5 becomes 2.
				this.oPrinter.PreviewPageCount = (uint)VulcanRTFuncs.Functions.Max((__Usual)1, VulcanRTFuncs.Functions.Min((__Usual)2, (__Usual)nValue));
				return true;
			}
			if (nAttribute == 10010U)
			{
				// The value is cast to uint and stored as the runtime epoch setting, which
				// GetReportIntAttribute code 10010 reads back.
				VulcanRTFuncs.Functions.SetEpoch((uint)nValue);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The rpReport::GetSectionIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetSectionIntAttribute(uint nSection, uint nAttribute, ref int nResult)
		{
			// The result is cleared before the lookup, so a missing section yields 0 together with
			// false.
			nResult = 0;
			rpSection section = this._GetSection(nSection);
			if (((section == null)))
			{
				return false;
			}
			else
			{
				return section.GetIntAttribute(nAttribute, ref nResult);
			}
		}

		/// <summary>
		/// The rpReport::Preview method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool Preview()
		{
			// IsValid needs a loaded report file name and a valid printer; otherwise no preview is
			// shown.
			if (((!(this.IsValid))))
			{
				return false;
			}
			else
			{
				// Printer settings come from the first section only; with no sections the printer
				// keeps its current setup.
				if (VulcanRTFuncs.Functions.ALen(this.aSections) != 0U)
				{
					this._InitPrinterFromSection((rpSection)Vulcan.__Usual.ToObject(this.aSections[0]));
				}
				// The owner is set again on each preview, so a parent changed after construction
				// is used.
				oPrinter.WindowOwner = this.oParent;
				this.oPrinter.Preview();
				return true;
			}
		}

		/// <summary>
		/// The rpReport::GetSectionStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetSectionStringAttribute(uint nSection, uint nAttribute, ref string cResult)
		{
			// Same lookup as the int version, with "" on failure.
			cResult = "";
			rpSection section = this._GetSection(nSection);
			if (((section == null)))
			{
				return false;
			}
			else
			{
				return section.GetStringAttribute(nAttribute, ref cResult);
			}
		}

		/// <summary>
		/// The rpReport::GetReportStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetReportStringAttribute(uint nAttribute, ref string cResult)
		{
			// Boolean settings come back as "Y" or "N"; unknown codes return false with "".
			cResult = "";
			if (nAttribute == 10000U)
			{
				cResult = (!(this.lConnected)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 10005U)
			{
				cResult = (!(this.lSupport1ofN)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 10002U)
			{
				cResult = this.cRptFile;
				return true;
			}
			if (nAttribute == 10003U)
			{
				cResult = this.cReportTitle;
				return true;
			}
			if (nAttribute == 10001U)
			{
				cResult = this.cReportComments;
				return true;
			}
			if (nAttribute == 10011U)
			{
				cResult = this.cDefaultDataPath;
				return true;
			}
			if (nAttribute == 10012U)
			{
				cResult = this.cDataDict;
				return true;
			}
			if (nAttribute == 11016U)
			{
				cResult = (!(this.oPrinter.PreviewModal)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11015U)
			{
				cResult = this.oPrinter.PreviewCaption;
				return true;
			}
			if (nAttribute == 11017U)
			{
				cResult = (!(this.oPrinter.PreviewNoZoom)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11020U)
			{
				cResult = this.oPrinter.PrintCaption;
				return true;
			}
			if (nAttribute == 11021U)
			{
				cResult = this.oPrinter.PrintJobTitle;
				return true;
			}
			if (nAttribute == 11022U)
			{
				cResult = this.oPrinter.PrintMessage1;
				return true;
			}
			if (nAttribute == 11023U)
			{
				cResult = this.oPrinter.PrintMessage2;
				return true;
			}
			if (nAttribute == 11029U)
			{
				cResult = (!(this.oPrinter.PromptForFile)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11030U)
			{
				cResult = (!(this.oPrinter.PromptForPrintDlg)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11036U)
			{
				// With no export filter class set, cResult stays "". Otherwise the first 8
				// characters, the length of the "rpExport" prefix that SetReportStringAttribute
				// adds, are dropped so only the filter name after that prefix is returned.
				if (this.oPrinter.ExportFilterClass != new __Symbol((string)null))
				{
					cResult = VulcanRTFuncs.Functions.Symbol2String(this.oPrinter.ExportFilterClass);
					cResult = VulcanRTFuncs.Functions.Right(cResult, (uint)(cResult.Length - 8));
				}
				return true;
			}
			if (nAttribute == 11007U)
			{
				cResult = this.oPrinter.ExportFileName;
				return true;
			}
			if (nAttribute == 11006U)
			{
				cResult = this.oPrinter.ExportCaption;
				return true;
			}
			if (nAttribute == 11008U)
			{
				cResult = this.oPrinter.ExportMessage;
				return true;
			}
			if (nAttribute == 11000U)
			{
				cResult = (!(this.oPrinter.Allpages)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11001U)
			{
				cResult = (!(this.oPrinter.CollateCopies)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11014U)
			{
				cResult = (!(this.oPrinter.PageNums)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11024U)
			{
				cResult = (!(this.oPrinter.Print2File)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11026U)
			{
				cResult = (this.oPrinter.PrinterDriver);
				return true;
			}
			if (nAttribute == 11027U)
			{
				cResult = (this.oPrinter.PrinterName);
				return true;
			}
			if (nAttribute == 11028U)
			{
				cResult = (this.oPrinter.PrinterPort);
				return true;
			}
			if (nAttribute == 11004U)
			{
				cResult = (!(this.oPrinter.DisablePrint2File)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11010U)
			{
				cResult = (!(this.oPrinter.HidePrint2File)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11013U)
			{
				cResult = (!(this.oPrinter.NoPageNums)) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 11025U)
			{
				cResult = (this.cPrintFile);
				return true;
			}
			if (nAttribute == 10006U)
			{
				// These four read process-wide runtime settings, not values kept by this report.
				cResult = (!(VulcanRTFuncs.Functions.SetAnsi())) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 10007U)
			{
				cResult = (!(VulcanRTFuncs.Functions.SetCentury())) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 10008U)
			{
				cResult = (!(VulcanRTFuncs.Functions.SetDeleted())) ? "N" : "Y";
				return true;
			}
			if (nAttribute == 10009U)
			{
				// Collation is returned as whatever AsString makes of the current setting.
				cResult = VulcanRTFuncs.Functions.AsString((__Usual)VulcanRTFuncs.Functions.SetCollation());
				return true;
			}
			return false;
		}

		/// <summary>
		/// The rpReport::GetTableIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetTableIntAttribute(uint nSection, string cTableName, uint nAttribute, ref int nResult)
		{
			// Table names are upper-cased and trimmed before the lookup, so " orders " and
			// "ORDERS" are looked up as the same name.
			cTableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cTableName);
			nResult = 0;
			rpRDDTable table = this._GetTable(nSection, cTableName);
			if (((table == null)))
			{
				return false;
			}
			else
			{
				return table.GetIntAttribute(nAttribute, ref nResult);
			}
		}

		/// <summary>
		/// The rpReport::GetTableStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetTableStringAttribute(uint nSection, string cTableName, uint nAttribute, ref string cResult)
		{
			cTableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cTableName);
			cResult = "";
			rpRDDTable table = this._GetTable(nSection, cTableName);
			if (((table == null)))
			{
				return false;
			}
			else
			{
				// For attribute 2015 only, the report is connected if it is not yet, and
				// TagUsedFields runs before the table is asked.
				if ((nAttribute == 2015U))
				{
					if (!this.lConnected) this.Connect2Source();
					this.TagUsedFields();
				}
				return table.GetStringAttribute(nAttribute, ref cResult);
			}
		}

		/// <summary>
		/// The rpReport::GetVariableStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool GetVariableStringAttribute(uint nSection, string cVariableName, uint nAttribute, ref string cResult)
		{
			cVariableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cVariableName);
			cResult = "";
			// The lookup result is stored in the oSection field, not in a local, so this call
			// replaces the section reference that printing treats as current.
			if ((((oSection = this._GetSection(nSection))) == null))
			{
				return false;
			}
			else
			{
				return oSection.GetVariableStringAttribute(cVariableName, nAttribute, ref cResult);
			}
		}

		/// <summary>
		/// The rpReport::SetVariableValue method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetVariableValue(uint nSection, string cVariableName, __Usual xValue)
		{
			cVariableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cVariableName);
			// As in GetVariableStringAttribute, the looked-up section is stored in oSection.
			if ((((oSection = this._GetSection(nSection))) == null))
			{
				return false;
			}
			else
			{
				return oSection.SetVariableValue(cVariableName, xValue);
			}
		}

		/// <summary>
		/// The rpReport::_LoadReport method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool _LoadReport(string cFile, string cDataDictionary)
		{
			bool result;
			// The last five characters are compared after upper-casing, so "x.rptx" and "X.RPTX"
			// both take the XML path; every other name goes to _LoadReportFromRPT.
			if (VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.Right(cFile, 5U)) == ".RPTX")
			{
				result = (bool)this._LoadReportFromRPTX(cFile, cDataDictionary);
			}
			else
			{
				result = (bool)this._LoadReportFromRPT(cFile, cDataDictionary);
			}
			return result;
		}

		/// <summary>
		/// The rpReport::IsValid method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool IsValid
		{
			get
			{
				// The printer is consulted only when cRptFile is non-empty; the RPTX loader sets
				// cRptFile only on a completed load, and CloseReport clears it.
				return ((!(VulcanRTFuncs.Functions.Empty(this.cRptFile)))) && (this.oPrinter.IsValid);
			}
		}

		/// <summary>
		/// The rpReport::SetLanguageDLL method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetLanguageDLL(string cDLL)
		{
			// Captions are refreshed from the new language strings only when the DLL was accepted
			// and a printer exists; PrintCaption and ExportCaption get no file name here, while
			// _InitPrinterFromSection appends cRptFile when the parent is a designer.
			bool result = PririZa.Functions.SetRPLangDLL(cDLL);
			if ((result) && (this.oPrinter != null))
			{
				this.oPrinter.PreviewCaption = PririZa.Functions.rpLangString(4748U) + this.cRptFile;
				this.oPrinter.PrintCaption = PririZa.Functions.rpLangString(4746U);
				this.oPrinter.PrintMessage1 = PririZa.Functions.rpLangString(4739U);
				this.oPrinter.ExportCaption = PririZa.Functions.rpLangString(5071U);
				this.oPrinter.ExportMessage = PririZa.Functions.rpLangString(4739U);
			}
			return result;
		}

		/// <summary>
		/// The rpReport::ShowPrintDlg method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool ShowPrintDlg([Vulcan.Internal.DefaultParameterValue(0, 0)] int nUpdateSectionPaperInfo)
		{
			// With no sections there is nothing to take paper settings from, so the dialog is not
			// shown.
			if (VulcanRTFuncs.Functions.ALen(this.aSections) < 1U)
			{
				return false;
			}
			rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[0]);
			this._InitPrinterFromSection(section);
			// Section paper fields change only when ShowPrintDlg returns true, and then only as
			// nUpdateSectionPaperInfo selects.
			if (this.oPrinter.ShowPrintDlg())
			{
				UpdateSectionPaperSize(nUpdateSectionPaperInfo);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The rpReport::LoadReport method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool LoadReport(string cFile)
		{
			// The current cDataDict is passed as the override, so a dictionary set through
			// attribute 10012 before loading replaces, when non-empty, the one found from the
			// file.
			return _LoadReport(cFile, cDataDict);
		}

		/// <summary>
		/// The rpReport::ValidateExpressions method
		/// </summary>
		public virtual void ValidateExpressions()
		{
			uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
			// When the first section is a title section the loop starts at 2, skipping it here.
			// aSections[0] is read without a length check, so at least one section must be loaded.
			for (uint index = (uint)(((!(VulcanRTFuncs.Functions.IsInstanceOf((rpSection)Vulcan.__Usual.ToObject(this.aSections[0]), "RPTITLESECTION")))) ? (1) : (2)); !(index > sectionCount); index = index + 1U)
			{
				rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
				// Child and embedded sections are not initialized directly here.
				if ((((section.oParSection == null)) && (!section.Embedded)))
				{
					__Array fields = section.Fields;
					uint fieldCount = VulcanRTFuncs.Functions.ALen(fields);
					__Array variables = section.Variables;
					uint variableCount = VulcanRTFuncs.Functions.ALen(variables);
					section.InitExpressions(fields, fieldCount, variables, variableCount);
				}
			}
			// The title section's expressions are set up after those of every other top-level
			// section.
			rpSection titleSection = (rpSection)Vulcan.__Usual.ToObject(this.aSections[0]);
			if ((VulcanRTFuncs.Functions.IsInstanceOf(titleSection, "RPTITLESECTION")))
			{
				__Array fields = titleSection.Fields;
				uint fieldCount = VulcanRTFuncs.Functions.ALen(fields);
				__Array variables = titleSection.Variables;
				uint variableCount = VulcanRTFuncs.Functions.ALen(variables);
				titleSection.InitExpressions(fields, fieldCount, variables, variableCount);
			}
		}

		/// <summary>
		/// The rpReport::Print method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool Print()
		{
			if (((!(this.IsValid))))
			{
				return false;
			}
			else
			{
				// Same preparation as Preview and PrintExport: validity check, printer set from
				// the first section, then the printer runs.
				if (VulcanRTFuncs.Functions.ALen(this.aSections) != 0U)
				{
					this._InitPrinterFromSection((rpSection)Vulcan.__Usual.ToObject(this.aSections[0]));
				}
				this.oPrinter.Print();
				return true;
			}
		}

		/// <summary>
		/// The rpReport::PopSection method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool PopSection(bool lInitSection)
		{
			// Sections are taken from the end of aSectionStack, its top; each popped entry is
			// removed by shrinking the array to nStacked, keeping count and length equal.
			while ((this.nStacked != 0U))
			{
				this.oSection = (rpSection)Vulcan.__Usual.ToObject(this.aSectionStack[(int)this.nStacked - 1]);
				this.nStacked = this.nStacked - 1U;
				VulcanRTFuncs.Functions.ASize(this.aSectionStack, this.nStacked);
				// A section whose Ok2Print returns false is dropped and the next one is tried:
				// with stack [C, B, A] and A refusing, B becomes oSection.
				if ((this.oSection.Ok2Print(this.oPrinter)))
				{
					if ((lInitSection))
					{
						// PrintPageBody passes false and calls PrintInit itself after its own
						// deferral check.
						this.oSection.PrintInit(this.oPrinter, 0, 0, 0, 0);
					}
					this.lSectionEnded = false;
					return true;
				}
			}
			// An exhausted stack ends the report: no current section, section ended and EOF set.
			this.oSection = null;
			this.lSectionEnded = true;
			this.lEOF = true;
			return false;
		}

		/// <summary>
		/// The rpReport::PrintExport method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool PrintExport()
		{
			if (((!(this.IsValid))))
			{
				return false;
			}
			// With no sections the printer keeps its current setup and the export still runs.
			if (VulcanRTFuncs.Functions.ALen(this.aSections) != 0U)
			{
				this._InitPrinterFromSection((rpSection)Vulcan.__Usual.ToObject(this.aSections[0]));
			}
			this.oPrinter.PrintExport();
			return true;
		}

		/// <summary>
		/// The rpReport::SetConnection method
		/// </summary>
		/// <returns>A bool value</returns>
		unsafe public virtual bool SetConnection(uint nType, string cName, void *hHandle1, void *hHandle2)
		{
			// The raw handles are passed on as IntPtr; this method keeps no state of its own.
			return PririZa.Functions.SetConnection(nType, cName, (IntPtr)hHandle1, (IntPtr)hHandle2);
		}

		/// <summary>
		/// The rpReport::_GetTable method
		/// </summary>
		/// <returns>A rpRDDTable object</returns>
		public virtual rpRDDTable _GetTable(uint nSection, string cName)
		{
			if (((nSection == 0U) || (nSection > VulcanRTFuncs.Functions.ALen(this.aSections))))
			{
				return null;
			}
			else
			{
				rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)nSection - 1]);
				// The section's own tables are searched first; only when none matches are its
				// bands scanned.
				rpRDDTable table = section.FindTable(cName);
				if (((table != null)))
				{
					return table;
				}
				else
				{
					uint bandCount = VulcanRTFuncs.Functions.ALen(section.aBands);
					for (uint bandIndex = 1U; !(bandIndex > bandCount); bandIndex++)
					{
						rpBand band = (rpBand)Vulcan.__Usual.ToObject(section.aBands[(int)bandIndex - 1]);
						uint objectCount = VulcanRTFuncs.Functions.ALen(band.aObjList);
						for (uint objectIndex = 1U; !(objectIndex > objectCount); objectIndex++)
						{
							rpRectangle reportObject = (rpRectangle)Vulcan.__Usual.ToObject(band.aObjList[(int)objectIndex - 1]);
							// Objects with ObjType 14 are cast to rpGraph and their own section,
							// when present, is searched; the first match in band and object order
							// wins.
							if ((reportObject.ObjType == 14U))
							{
								rpGraph graph = (rpGraph)reportObject;
								if (((graph.oSection != null)))
								{
									table = graph.oSection.FindTable(cName);
									if (((table != null)))
									{
										return table;
									}
								}
							}
						}
					}
					return null;
				}
			}
		}

		/// <summary>
		/// The rpReport::SetReportStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetReportStringAttribute(uint nAttribute, string cValue)
		{
			int separatorPos;
			string printerName, printerPort;
			printerName = "";
			printerPort = "";
			// Yes/no values are upper-cased first, so "y" and "Y" both mean true and anything else
			// means false.
			if (nAttribute == 10005U)
			{
				this.lSupport1ofN = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 10011U)
			{
				this.cDefaultDataPath = cValue;
				return true;
			}
			if (nAttribute == 10012U)
			{
				this.cDataDict = cValue;
				return true;
			}
			if (nAttribute == 11035U)
			{
				// Window classes are stored as symbols built from the given name.
				this.oPrinter.PreviewWindowClass = VulcanRTFuncs.Functions.String2Symbol(cValue);
				return true;
			}
			if (nAttribute == 11016U)
			{
				this.oPrinter.PreviewModal = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11015U)
			{
				this.oPrinter.PreviewCaption = cValue;
				return true;
			}
			if (nAttribute == 11017U)
			{
				this.oPrinter.PreviewNoZoom = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11034U)
			{
				this.oPrinter.PrintWindowClass = VulcanRTFuncs.Functions.String2Symbol(cValue);
				return true;
			}
			if (nAttribute == 11020U)
			{
				this.oPrinter.PrintCaption = cValue;
				return true;
			}
			if (nAttribute == 11021U)
			{
				this.oPrinter.PrintJobTitle = cValue;
				return true;
			}
			if (nAttribute == 11022U)
			{
				this.oPrinter.PrintMessage1 = cValue;
				return true;
			}
			if (nAttribute == 11023U)
			{
				this.oPrinter.PrintMessage2 = cValue;
				return true;
			}
			if (nAttribute == 11029U)
			{
				this.oPrinter.PromptForFile = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11030U)
			{
				this.oPrinter.PromptForPrintDlg = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11036U)
			{
				// The export filter is stored as the symbol for "rpExport" plus the trimmed value.
				this.oPrinter.ExportFilterClass = VulcanRTFuncs.Functions.String2Symbol(("rpExport" + VulcanRTFuncs.Functions.AllTrim(cValue)));
				return true;
			}
			if (nAttribute == 11007U)
			{
				this.oPrinter.ExportFileName = cValue;
				return true;
			}
			if (nAttribute == 11006U)
			{
				this.oPrinter.ExportCaption = cValue;
				return true;
			}
			if (nAttribute == 11008U)
			{
				this.oPrinter.ExportMessage = cValue;
				return true;
			}
			if (nAttribute == 11000U)
			{
				this.oPrinter.Allpages = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11001U)
			{
				this.oPrinter.CollateCopies = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11014U)
			{
				this.oPrinter.PageNums = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11024U)
			{
				this.oPrinter.Print2File = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11027U)
			{
				// The value may be "name;port". At returns a 1-based position, so for "HP;LPT1:"
				// it gives 3, the name is the 2 characters before it and the port the 5 after,
				// both trimmed; without ";" the whole value is the name and the port is empty. The
				// result comes from SetPrinterByName.
				separatorPos = (int)VulcanRTFuncs.Functions.At(";", cValue);
				if (separatorPos > 0)
				{
					printerName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Left(cValue, (uint)(separatorPos - 1)));
					printerPort = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Right(cValue, (uint)(cValue.Length - separatorPos)));
				}
				else
				{
					printerName = cValue;
					printerPort = "";
				}
				return this.oPrinter.SetPrinterByName(printerName, printerPort);
			}
			if (nAttribute == 11004U)
			{
				this.oPrinter.DisablePrint2File = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11010U)
			{
				this.oPrinter.HidePrint2File = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11013U)
			{
				this.oPrinter.NoPageNums = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
				return true;
			}
			if (nAttribute == 11025U)
			{
				this.cPrintFile = cValue;
				return true;
			}
			if (nAttribute == 10006U)
			{
				// Unlike the printer flags, these compare with "Y" case-sensitively, so "y" turns
				// the setting off.
				VulcanRTFuncs.Functions.SetAnsi(cValue == "Y");
				return true;
			}
			if (nAttribute == 10007U)
			{
				VulcanRTFuncs.Functions.SetCentury(cValue == "Y");
				return true;
			}
			if (nAttribute == 10008U)
			{
				VulcanRTFuncs.Functions.SetDeleted(cValue == "Y");
				return true;
			}
			if (nAttribute == 10009U)
			{
				// Only "CLIPPER" after trimming and upper-casing selects Clipper collation; any
				// other value, empty included, selects "WINDOWS".
				VulcanRTFuncs.Functions.SetCollation((CalvaVex_Classmate_Function.Functions.UpperTrim(cValue)) == "CLIPPER" ? "CLIPPER" : "WINDOWS");
				return true;
			}
			// Codes handled only by GetReportStringAttribute, such as the connection flag, file
			// name, title, comments, driver and port, fall through to false.
			return false;
		}

		/// <summary>
		/// The rpReport::SetSectionIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetSectionIntAttribute(uint nSection, uint nAttribute, int nValue)
		{
			rpSection section = this._GetSection(nSection);
			if (((section == null)))
			{
				return false;
			}
			else
			{
				return section.SetIntAttribute(nAttribute, nValue);
			}
		}

		/// <summary>
		/// The rpReport::SetSectionStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetSectionStringAttribute(uint nSection, uint nAttribute, string cValue)
		{
			rpSection section = this._GetSection(nSection);
			if (((section == null)))
			{
				return false;
			}
			else
			{
				return section.SetStringAttribute(nAttribute, cValue);
			}
		}

		/// <summary>
		/// The rpReport::PrintSetPage method
		/// </summary>
		/// <returns>A int value</returns>
		public override int PrintSetPage(int nPageNo)
		{
			// Page 1 starts a fresh run: EOF cleared, page number reset, stack rebuilt and popped;
			// if no section can print, -2 is returned.
			if (nPageNo == 1)
			{
				this.lEOF = false;
				this.nPageNo = 1;
				this.CreateSectionStack();
				if (((!(this.PopSection(true)))))
				{
					return -2;
				}
			}
			else
			{
				// On later pages a new section is popped only when the previous page ended its
				// section; otherwise the current section continues and -1 is returned.
				if (((this.lSectionEnded)) && (((!(this.PopSection(true))))))
				{
					return -2;
				}
			}
			return -1;
		}

		/// <summary>
		/// The rpReport::SetTableIntAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetTableIntAttribute(uint nSection, string cTableName, uint nAttribute, int nValue)
		{
			// Same name normalization and lookup as GetTableIntAttribute.
			cTableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cTableName);
			rpRDDTable table = this._GetTable(nSection, cTableName);
			if (((table == null)))
			{
				return false;
			}
			else
			{
				return table.SetIntAttribute(nAttribute, nValue);
			}
		}

		/// <summary>
		/// The rpReport::SetTableStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetTableStringAttribute(uint nSection, string cTableName, uint nAttribute, string cValue)
		{
			cTableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cTableName);
			rpRDDTable table = this._GetTable(nSection, cTableName);
			if (((table == null)))
			{
				return false;
			}
			else
			{
				return table.SetStringAttribute(nAttribute, cValue);
			}
		}

		/// <summary>
		/// The rpReport::SetVariableStringAttribute method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SetVariableStringAttribute(uint nSection, string cVariableName, uint nAttribute, string cValue)
		{
			cVariableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cVariableName);
			// The looked-up section is again stored in oSection.
			if ((((oSection = this._GetSection(nSection))) == null))
			{
				return false;
			}
			else
			{
				return oSection.SetVariableStringAttribute(cVariableName, nAttribute, cValue);
			}
		}

		/// <summary>
		/// The rpReport::ShowPrinterSetupDlg method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool ShowPrinterSetupDlg([Vulcan.Internal.DefaultParameterValue(0, 0)] int nUpdateSectionPaperInfo)
		{
			// Same flow as ShowPrintDlg, using the printer setup dialog.
			if (VulcanRTFuncs.Functions.ALen(this.aSections) < 1U)
			{
				return false;
			}
			rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[0]);
			this._InitPrinterFromSection(section);
			if (this.oPrinter.ShowSetupDlg())
			{
				UpdateSectionPaperSize(nUpdateSectionPaperInfo);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The rpReport::SuccessfulCompletion method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool SuccessfulCompletion
		{
			get
			{
				// True whenever the printer's Quit flag is not set, including before any print has
				// run.
				return ((!(this.oPrinter.Quit)));
			}
		}

		/// <summary>
		/// The rpReport::UpdateSectionPaperSize method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool UpdateSectionPaperSize([Vulcan.Internal.DefaultParameterValue(0, 0)] int nUpdateSectionPaperInfo)
		{
			bool result;
			// Mode 0 changes nothing; mode 2 compares and asks first; any other non-zero mode
			// copies the printer's paper settings into the sections without asking.
			if (nUpdateSectionPaperInfo == 0)
			{
				result = false;
			}
			else
			{
				uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
				if (sectionCount < 1U)
				{
					result = false;
				}
				else
				{
					uint index;
					rpSection section;
					if (nUpdateSectionPaperInfo == 2)
					{
						section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[0]);
						// Paper size, orientation and bin must match exactly, while width and
						// length may differ by up to 4: a section width of 12240 against a printer
						// width of 12243 counts as unchanged, and then nothing is copied and false
						// is returned.
						bool unchanged = ((section.nPaperSize == this.oPrinter.PaperSize) && ((section.lLandscape == this.oPrinter.LandScape) && ((section.nPaperBin == this.oPrinter.DefaultPaperSource) && ((VulcanRTFuncs.Functions.Abs((__Usual)(section.nPaperWidth - (int)this.oPrinter.PaperWidth)) < 5) && (VulcanRTFuncs.Functions.Abs((__Usual)(section.nPaperLength - (int)this.oPrinter.PaperLength)) < 5)))));
						if ((unchanged))
						{
							return false;
						}
						// When settings differ the user is asked; a no keeps the sections as they
						// are and returns false.
						if ((!(PririZa.Functions.YesNo((__Usual)this.oParent, PririZa.Functions.rpLangString(4867U), PririZa.Functions.rpLangString(4868U)))))
						{
							return false;
						}
					}
					sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
					// Every section, child and embedded ones included, receives the printer's
					// values and recalculates its band positions.
					for (index = 1U; !(index > sectionCount); index = index + 1U)
					{
						section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
						section.nPaperSize = this.oPrinter.PaperSize;
						section.lLandscape = this.oPrinter.LandScape;
						section.nPaperBin = this.oPrinter.DefaultPaperSource;
						section.nPaperWidth = (int)this.oPrinter.PaperWidth;
						section.nPaperLength = (int)this.oPrinter.PaperLength;
						section.CalcBandPosition();
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// The rpReport::_InitPrinterFromSection method
		/// </summary>
		public virtual void _InitPrinterFromSection(rpSection oSection)
		{
			((cHDC)this.oPrinter).UnitOfMeasure = 5;
			// Print2FileName defaults to the title plus ".PRN" only while it is empty, and a
			// non-empty cPrintFile overrides it afterwards: title "Sales" with no print file gives
			// "Sales.PRN".
			this.oPrinter.ReportTitle = this.cReportTitle;
			if ((VulcanRTFuncs.Functions.Empty(this.oPrinter.Print2FileName)) &&
				(!(VulcanRTFuncs.Functions.Empty(this.cReportTitle))))
			{
				this.oPrinter.Print2FileName = this.cReportTitle + ".PRN";
			}
			// Only a parent of the designer class gets captions that include the report file name
			// and a fixed job title.
			if ((VulcanRTFuncs.Functions.IsInstanceOf(this.oParent, "RPDESIGNER")))
			{
				this.oPrinter.PreviewCaption = PririZa.Functions.rpLangString(4748U) +
					this.cRptFile;
				this.oPrinter.PrintCaption = PririZa.Functions.rpLangString(4746U) +
					this.cRptFile;
				this.oPrinter.PrintMessage1 = PririZa.Functions.rpLangString(4739U);
				this.oPrinter.PrintJobTitle = "ReportPro Report";
				this.oPrinter.ExportCaption = PririZa.Functions.rpLangString(5071U) +
					this.cRptFile;
				this.oPrinter.ExportMessage = PririZa.Functions.rpLangString(4739U);
			}
			if (!(VulcanRTFuncs.Functions.Empty(this.cPrintFile)))
			{
				this.oPrinter.Print2FileName = this.cPrintFile;
			}
			// NoSelection is always set, and the 1-of-N flag is copied from the report.
			this.oPrinter.NoSelection = true;
			this.oPrinter.Support1ofN = this.lSupport1ofN;
			this.oPrinter.PaperSize = oSection.nPaperSize;
			this.oPrinter.LandScape = oSection.lLandscape;
			this.oPrinter.DefaultPaperSource = oSection.nPaperBin;
			// aMargins is read in the order top, left, bottom, right.
			this.oPrinter.TopMargin = (Vulcan.__VOFloat)(oSection.aMargins[0]);
			this.oPrinter.LeftMargin = (Vulcan.__VOFloat)(oSection.aMargins[1]);
			this.oPrinter.BottomMargin = (Vulcan.__VOFloat)(oSection.aMargins[2]);
			this.oPrinter.RightMargin = (Vulcan.__VOFloat)(oSection.aMargins[3]);
			// For paper size code 256 the section's width and length, in TWIPS, are converted to
			// tenths of a millimetre using 1440 twips and 254 tenths per inch: 12240 twips gives
			// 12240 * 254 / 1440 = 2159, with integer division truncating.
			if ((oSection.nPaperSize == 256))
			{
				this.oPrinter.DMPaperWidth = (oSection.nPaperWidth * 254 / 1440);
				this.oPrinter.DMPaperLength = (oSection.nPaperLength * 254 / 1440);
			}
		}

		/// <summary>
		/// The rpReport::CreateSectionStack method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool CreateSectionStack()
		{
			// The stack is emptied first, so a rebuild never keeps sections from an earlier run.
			VulcanRTFuncs.Functions.ASize(this.aSectionStack, 0U);
			bool result;
			rpSection section;
			uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
			// Top-level, non-embedded sections are added from last to first, so the first ends up
			// on top: sections A, B, C give [C, B, A] and PopSection returns A first.
			for (uint index = sectionCount; !(index < 1U); index = index - 1U)
			{
				section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
				if ((((section.oParSection == null)) && (((!(section.Embedded))))))
				{
					VulcanRTFuncs.Functions.AAdd(this.aSectionStack, section);
				}
			}
			// Every section, child and embedded ones included, is restarted in file order.
			for (uint index = 1U; !(index > sectionCount); index = index + 1U)
			{
				section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
				section.PrintRestart(this.oPrinter);
			}
			this.oSection = null;
			this.oHeaderBand = null;
			this.oFooterBand = null;
			this.oBkGndBand = null;
			// nStacked is set from the array length, keeping the two in step for PopSection.
			this.nStacked = VulcanRTFuncs.Functions.ALen(this.aSectionStack);
			this.lSectionEnded = false;
			result = true;
			return result;
		}

		/// <summary>
		/// The rpReport::OnPrintDlgShow method
		/// </summary>
		public override void OnPrintDlgShow()
		{
			// Mode 2 compares the printer with the first section and asks before copying paper
			// settings.
			this.UpdateSectionPaperSize(2);
		}

		/// <summary>
		/// The rpReport::PushSection method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool PushSection(rpSection oSection)
		{
			// The pushed section goes on top, so the next PopSection returns it; PrintPageBody
			// uses this to move a section to the next page.
			VulcanRTFuncs.Functions.AAdd(this.aSectionStack, __Usual.op_Implicit(oSection));
			this.nStacked = this.nStacked + 1U;
			bool result = true;
			return result;
		}

		/// <summary>
		/// The rpReport::PrintEnd method
		/// </summary>
		/// <returns>A int value</returns>
		public override int PrintEnd()
		{
			// The parent is notified before any section ends.
			if (this.oParent != null)
			{
				this.oParent.OnReportEnd(this);
			}
			// The trap count is raised around the section calls and lowered after the catch; a
			// Vulcan.Error is shown, and -1 is returned in every case.
			PririZa.Functions.IncErrorTrapCount();
			try
			{
				uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
				for (uint index = 1U; !(index > sectionCount); index = index + 1U)
				{
					rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
					section.PrintEnd(this.oPrinter);
				}
				this.oSection = null;
				this.oHeaderBand = null;
				this.oFooterBand = null;
				this.oBkGndBand = null;
				// The stack is emptied, so the next run depends on CreateSectionStack from
				// PrintSetPage.
				VulcanRTFuncs.Functions.ASize(this.aSectionStack, 0U);
			}
			catch (Vulcan.Error error)
			{
				PririZa.Functions.ShowErrorDlg(error, false);
			}
			PririZa.Functions.DecErrorTrapCount();
			return -1;
		}

		/// <summary>
		/// The rpReport::PrintStart method
		/// </summary>
		/// <returns>A int value</returns>
		public override int PrintStart()
		{
			// State and error suppression are reset at the start of each print run.
			PririZa.Functions.SetReportProState(0U);
			PririZa.Functions.SetReportProErrorSuppression(false);
			int status = -1;
			if (this.oParent != null)
			{
				this.oParent.OnReportStart(this);
			}
			PririZa.Functions.IncErrorTrapCount();
			try
			{
				((cHDC)this.oPrinter).UnitOfMeasure = 5;
				// The shared page, EOF and group values are reset before sections start, so values
				// from an earlier run do not carry over.
				WelnoRix.Functions.nRptPageNo = 1;
				WelnoRix.Functions.lRptEOF = false;
				WelnoRix.Functions.lRptSectionEOF = false;
				WelnoRix.Functions.aRptGroups = new __Array(new __Usual[0]);
				// Connection happens only if needed, while fields are tagged on every run.
				if (!this.lConnected) this.Connect2Source();
				this.TagUsedFields();
				uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
				for (uint index = 1U; !(index > sectionCount); index++)
				{
					rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
					section.PrintStart(this.oPrinter);
				}
			}
			catch (Vulcan.Error error)
			{
				// When the user has quit, the error is not shown; either way -3 is returned.
				if (!(this.oPrinter.Quit))
				{
					PririZa.Functions.ShowErrorDlg(error, false);
				}
				status = -3;
			}
			PririZa.Functions.DecErrorTrapCount();
			return status;
		}

		/// <summary>
		/// The rpReport::PrintPageBody method
		/// </summary>
		/// <returns>A int value</returns>
		public override int PrintPageBody()
		{
			int status = -1;
			PririZa.Functions.IncErrorTrapCount();
			try
			{
				// The shared page number is updated before the header prints.
				WelnoRix.Functions.nRptPageNo = this.nPageNo;
				// A header result of -3 sets the status and throws to leave the try block.
				if (this.oSection.PrintPageHeader() == -3)
				{
					status = -3;
					throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
				}
				// Each page starts at X 0, and the section's body starts at the current Y in
				// column 1.
				this.nXPosition = 0;
				this.oSection.nStartY = this.nYPosition;
				this.oSection.nCol = 1U;
				while (true)
				{
					// The loop keeps filling the page while the body returns -2 and sections
					// remain stacked; any other status, or an empty stack, leaves it.
					status = this.oSection.PrintPageBody(this.oPrinter);
					if (!(status == -2 && this.nStacked != 0U))
					{
						break;
					}
					// previousSection keeps the finished section so its column layout can be
					// continued, or it can be restored as current.
					rpSection previousSection = this.oSection;
					if ((this.PopSection(false)))
					{
						// A popped section with header/footer bands is moved to the next page when
						// the page already has content (Y above 0), unless it is triggered: it is
						// pushed back, the previous section stays current and -1 ends the page,
						// with lSectionEnded set so PrintSetPage pops it next.
						if (this.oSection.lHdrFtrBands && this.nYPosition > 0)
						{
							if (!(this.oSection.lTriggeredSection))
							{
								this.PushSection(this.oSection);
								this.lSectionEnded = true;
								this.oSection = previousSection;
								status = -1;
								break;
							}
						}
						// The new section is initialized; at the top of the page a header/footer
						// section prints its header at once.
						this.oSection.PrintInit(this.oPrinter, 0, 0, 0, 0);
						if ((this.oSection.lHdrFtrBands) && ((this.nYPosition == 0)))
						{
							if ((this.oSection.PrintPageHeader() == -3))
							{
								status = -3;
								throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
							}
						}
						else
						{
							// When the previous section used columns, the new one continues in the
							// same column and from the same start Y only if all six column
							// settings match.
							if ((previousSection.nColCount != 0U))
							{
								if (((((((previousSection.nColCount == this.oSection.nColCount) &&
									(previousSection.nColHeight == this.oSection.nColHeight)) &&
									(previousSection.nColWidth == this.oSection.nColWidth)) &&
									(previousSection.nColHGap == this.oSection.nColHGap)) &&
									(previousSection.nColVGap == this.oSection.nColVGap)) &&
									(previousSection.lColPrintAcross == this.oSection.lColPrintAcross)))
								{
									this.oSection.nCol = previousSection.nCol;
									this.oSection.nStartY = previousSection.nStartY;
								}
								else
								{
									// After labels printed across with a different layout, a
									// partly filled row (column above 1) is closed by moving Y
									// down one label height, and the new section starts at column
									// 1 on the left.
									if ((previousSection.lColPrintAcross))
									{
										if (previousSection.nCol > 1U)
										{
											this.nYPosition += previousSection.TotalLabelHeight;
										}
										this.nXPosition = 0;
										this.oSection.nCol = 1U;
										this.oSection.nStartY = this.nYPosition;
									}
									else
									{
										// With columns printed down, the new section continues in
										// the previous column when that was column 1 or the column
										// counts match; X is the column offset, e.g. width 3000,
										// gap 200, column 3 gives (3000 + 200) * 2 = 6400.
										if (((previousSection.nCol == 1U) ||
											(previousSection.nColCount == this.oSection.nColCount)))
										{
											this.oSection.nStartY = previousSection.nStartY;
											this.oSection.nCol = previousSection.nCol;
											this.nXPosition = (this.oSection.nColWidth + this.oSection.nColHGap) *
												(int)(this.oSection.nCol - 1U);
										}
										else
										{
											// Otherwise Y is moved to the end of the print area,
											// less the footer band height when a footer band is
											// set.
											rpBand footerBand = this.oFooterBand;
											if (footerBand == null)
											{
												this.nYPosition = this.oSection.nPrintAreaLength;
											}
											else
											{
												this.nYPosition = this.oSection.nPrintAreaLength -
													footerBand.nBandHeight;
											}
										}
									}
								}
							}
							else
							{
								// After a section without columns, the new one starts at the
								// current Y in column 1.
								this.oSection.nStartY = this.nYPosition;
								this.oSection.nCol = 1U;
							}
						}
					}
					else
					{
						// When no stacked section is printable, the previous one is restored as
						// current and the page ends with -2.
						this.oSection = previousSection;
						status = -2;
						this.lSectionEnded = true;
						break;
					}
				}
				// -2 with nothing left on the stack marks the end of the report.
				if ((status == -2 && (this.nStacked == 0U)))
				{
					this.lEOF = true;
				}
				// The footer prints after the loop for whatever section is current; a -3 from it
				// overrides the status.
				if (this.oSection.PrintPageFooter() == -3)
				{
					status = -3;
				}
				// The page number advances only when the body finished without an exception.
				this.nPageNo++;
			}
			catch (Vulcan.Error error)
			{
				// As in PrintStart, the error is not shown after the user quit, and -3 is
				// returned.
				if (!(this.oPrinter.Quit))
				{
					PririZa.Functions.ShowErrorDlg(error, false);
				}
				status = -3;
			}
			PririZa.Functions.DecErrorTrapCount();
			return status;
		}

		/// <summary>
		/// The rpReport::WriteRpt2Xml method
		/// </summary>
		/// <returns>A bool value</returns>
		public virtual bool WriteRpt2Xml(string cFile)
		{
			bool trueValue = true;
			bool result;
			RecordCounter counter = new RecordCounter();
			XElement report, sections;
			System.Xml.XmlWriter writer;
			uint oldDecimalSep, index, sectionCount;
			bool success, oldAnsi;
			success = true;
			// As in WriteRpt2File, the period separator and ANSI mode are forced for the write and
			// restored at the end.
			oldDecimalSep = VulcanRTFuncs.Functions.SetDecimalSep(46U);
			oldAnsi = VulcanRTFuncs.Functions.SetAnsi(true);
			report = new XElement("Report");
			// The root carries Version "3.6"; _LoadReportFromRPTX requires this attribute and
			// fails without it.
			report.Add(new XAttribute("Version", "3.6"));
			try
			{
				report.Add(this.oPrinter.ExportCfg2Xml());
				report.Add(new XElement("Title", VulcanRTFuncs.Functions.AllTrim(cReportTitle)));
				report.Add(new XElement("Comments", VulcanRTFuncs.Functions.AllTrim(cReportComments)));
				report.Add(new XElement("PrintFile", VulcanRTFuncs.Functions.AllTrim(cPrintFile)));
				// Flags are written as attributes only when true, and the loader reads a missing
				// attribute as false, so false and absent read back the same.
				if (lGridPixels == trueValue)
					report.Add(new XAttribute("GridPixels", "true"));

				// Grid sizes are written as plain integer strings.
				report.Add(new XAttribute("Grid-Horizontal", nHGrid.ToString()));
				report.Add(new XAttribute("Grid-Vertical", nVGrid.ToString()));
				if (lGridOn == trueValue)
					report.Add(new XAttribute("GridOn", "true"));
				if (lSnapOn == trueValue)
					report.Add(new XAttribute("SnapOn", "true"));
				if (lProofOn == trueValue)
					report.Add(new XAttribute("ProofOn", "true"));
				if (lSupport1ofN == trueValue)
					report.Add(new XAttribute("Support1ofN", "true"));
				report.Add(new XElement("DataDict", VulcanRTFuncs.Functions.AllTrim(cDataDict)));
				counter.nCount = 0U;
				VulcanRTFuncs.Functions.AEval(aSections, (Vulcan.Codeblock)(new Codeblocks.EmbeddedSectionCounter(counter)));
				sections = new XElement("Sections");
				sectionCount = VulcanRTFuncs.Functions.ALen(aSections);
				// Only top-level sections are exported, as in WriteRpt2File; a section whose
				// ExportCfg2Xml returns null is left out.
				for (index = 1U; !(index > sectionCount); index = index + 1U)
				{
					rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
					if ((section.oParSection == null) && !VulcanRTFuncs.Functions.IsInstanceOf(section, "RPEMBEDDEDSECTION") && !VulcanRTFuncs.Functions.IsInstanceOf(section, "RPEMBEDDEDCTSECTION"))
					{
						XElement sectionElement = section.ExportCfg2Xml("");
						if (sectionElement != null)
							sections.Add(sectionElement);
					}
				}
				report.Add(sections);
			}
			catch
			{
				// On an exception a message is shown and false is returned, while the XML built so
				// far is still written below.
				success = false;
				PririZa.Functions.ErrorMsg(__Usual.op_Implicit(this), PririZa.Functions.rpLangString(4843U), PririZa.Functions.rpLangString(4841U));
			}
			// XmlWriter.Create and WriteTo run outside the try block, so an exception from them
			// propagates to the caller.
			writer = System.Xml.XmlWriter.Create(cFile);
			report.WriteTo(writer);
			writer.Close();
			VulcanRTFuncs.Functions.SetDecimalSep(oldDecimalSep);
			VulcanRTFuncs.Functions.SetAnsi(oldAnsi);
			result = success;
			return result;
		}
		/// <summary>
		/// The rpReport:TagUsedFields method
		/// </summary>
		public virtual void TagUsedFields()
		{
			// The state value is set for the tagging pass and not reset here.
			PririZa.Functions.SetReportProState(4114U);

			uint sectionCount = VulcanRTFuncs.Functions.ALen(this.aSections);
			for (uint index = 1U; !(index > sectionCount); index++)
			{
				rpSection section = (rpSection)Vulcan.__Usual.ToObject(this.aSections[(int)index - 1]);
				// Only top-level, non-embedded sections are tagged, each with its own fields.
				if ((((section.oParSection == null)) && (!section.Embedded)))
				{
					__Array fields = section.Fields;
					uint fieldCount = VulcanRTFuncs.Functions.ALen(fields);
					section.TagUsedFields(fields, fieldCount);
				}
			}
		}

		/// <summary>
		/// Builds the report from an XML file in the layout WriteRpt2Xml produces: printer
		/// settings, report fields, then one section object per Section element, created from its
		/// ClassName; returns false after showing an error when anything fails.
		/// </summary>
		public virtual Vulcan.__Usual _LoadReportFromRPTX(string cFile, string cDataDictionary)
		{
			Vulcan.__Usual result;
			bool success, oldAnsi;
			XDocument document;
			XElement root, sectionsElement;
			ushort oldDecimalSep;
			string version = "";
			string className = "";
			string reportPath = "";

			// Format the numbers on input
			success = false;
			// Error suppression and state are cleared, and the period separator and ANSI mode
			// forced, before parsing; all of them are restored after the catches on every path.
			PririZa.Functions.SetReportProErrorSuppression(false);
			PririZa.Functions.SetReportProState(0U);
			oldDecimalSep = (ushort)VulcanRTFuncs.Functions.SetDecimalSep(46U);
			oldAnsi = VulcanRTFuncs.Functions.SetAnsi(true);
			PririZa.Functions.IncErrorTrapCount();
			try
			{
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTD processing is prohibited and no resolver is set, so a document that contains
				// a DTD throws while loading and ends in the generic catch.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(cFile, readerSettings))
				{
					document = XDocument.Load(reader);
				}
				root = document.Root;
				// A missing Version attribute throws here, so the load fails.
				version = root.Attribute("Version").Value;
				// Both scale factors are 1.0, so sections import their coordinates unscaled.
				Vulcan.__VOFloat scaleX = new Vulcan.__VOFloat(1.0, 0, 0);
				Vulcan.__VOFloat scaleY = new Vulcan.__VOFloat(1.0, 0, 0);
				// Printer settings are imported before any report field.
				this.oPrinter.ImportCfgFromXml(root.Element("Printer"));
				// reportPath, the folder of the file, is used to find the data dictionary and is
				// passed to each section.
				reportPath = CalvaVex_Classmate_Function.Functions.cmParseFilePath(cFile);
				PririZa.Functions.SetReportProState(4126U);

				// Missing Title, Comments or PrintFile elements become "".
				this.cReportTitle = ((root.Element("Title") == null) ? "" : root.Element("Title").Value);
				this.cReportComments = ((root.Element("Comments") == null) ? "" : root.Element("Comments").Value);
				this.cPrintFile = ((root.Element("PrintFile") == null) ? "" : root.Element("PrintFile").Value);
				this.lGridPixels = ((root.Attribute("GridPixels") == null) ? "false" : root.Attribute("GridPixels").Value) == "true";
				// Missing grid sizes read as 0 and are mapped from object to device pixels; a
				// result below 1 is replaced by a quarter inch, nDevicePixelsPerInch / 4 converted
				// to TWIPS.
				this.nHGrid = (int)VulcanRTFuncs.Functions.Val(((root.Attribute("Grid-Horizontal") == null) ? "0" : root.Attribute("Grid-Horizontal").Value));
				this.nVGrid = (int)VulcanRTFuncs.Functions.Val(((root.Attribute("Grid-Vertical") == null) ? "0" : root.Attribute("Grid-Vertical").Value));
				this.nHGrid = WelnoRix.Functions.MapObjPixelX2DevicePixel(this.nHGrid);
				this.nVGrid = WelnoRix.Functions.MapObjPixelY2DevicePixel(this.nVGrid);

				if (this.nHGrid < 1)
					this.nHGrid = WelnoRix.Functions.DeviceX2TWIPS(WelnoRix.Functions.nDevicePixelsPerInchX / 4);
				if (this.nVGrid < 1)
					this.nVGrid = WelnoRix.Functions.DeviceY2TWIPS(WelnoRix.Functions.nDevicePixelsPerInchY / 4);

				this.lGridOn = ((root.Attribute("GridOn") == null) ? "false" : root.Attribute("GridOn").Value) == "true";
				this.lSnapOn = ((root.Attribute("SnapOn") == null) ? "false" : root.Attribute("SnapOn").Value) == "true";
				this.lProofOn = ((root.Attribute("ProofOn") == null) ? "false" : root.Attribute("ProofOn").Value) == "true";
				this.lSupport1ofN = ((root.Attribute("Support1ofN") == null) ? "false" : root.Attribute("Support1ofN").Value) == "true";
				// The data dictionary is located from the file's DataDict, the default data path
				// and the report folder; a non-empty cDataDictionary argument then replaces the
				// result.
				this.cDataDict = WelnoRix.Functions.FindDD(((root.Element("DataDict") == null) ? "" : root.Element("DataDict").Value), this.cDefaultDataPath, reportPath);
				if ((cDataDictionary != ""))
				{
					cDataDict = cDataDictionary;
				}
				sectionsElement = root.Element("Sections");
				if (((sectionsElement != null)))
				{
					// Sections are created in document order, each from its ClassName attribute
					// taken as a class name in this namespace; a missing ClassName throws.
					List<XElement> sectionElements = new List<XElement>();
					sectionElements.AddRange(sectionsElement.Elements("Section"));
					for (int i = 0; i < sectionElements.Count; i++)
					{
						PririZa.Functions.SetReportProState(4127U);

						XElement sectionElement = sectionElements[i];
						className = sectionElement.Attribute("ClassName").Value;
						rpSection section;
						try
						{
							// Any creation failure becomes a Vulcan.Error naming the class, which
							// the outer catch shows.
							section = (rpSection)VulcanRTFuncs.Functions.CreateInstance(VulcanRTFuncs.Functions.String2Symbol("CalvaVex.ReportPro3." + className), __Usual.op_Implicit(this), (__Usual)0, __Usual._NIL);
						}
						catch
						{
							Vulcan.Error error = new Vulcan.Error();
							error.Description = PririZa.Functions.rpLangString(4033U) + className;
							throw error;
						}
						// Each section is added to aSections before it imports its configuration,
						// appended after whatever aSections already holds.
						VulcanRTFuncs.Functions.AAdd(this.aSections, __Usual.op_Implicit(section));
						section.ImportCfgFromXml(sectionElement, scaleX, scaleY, this.cDefaultDataPath, reportPath, this.cDataDict);
					}

				}
				// cRptFile is set only after every section has imported, so a failed load leaves
				// it unchanged.
				this.cRptFile = cFile;
				success = true;
			}
			catch (Vulcan.Error ex)
			{
				// Vulcan errors are shown as they are, other exceptions are wrapped with their
				// message; both leave the result false.
				PririZa.Functions.ShowErrorDlg((Vulcan.Error)ex, true);
			}
			catch (Exception ex)
			{
				Vulcan.Error error = new Vulcan.Error();
				error.Description = ex.Message;
				PririZa.Functions.ShowErrorDlg(error, true);
			}
			// Cleanup runs after either catch, restoring the previous decimal separator, kept as a
			// ushort, and ANSI mode.
			PririZa.Functions.DecErrorTrapCount();
			VulcanRTFuncs.Functions.SetDecimalSep((uint)oldDecimalSep);
			VulcanRTFuncs.Functions.SetAnsi(oldAnsi);
			PririZa.Functions.SetReportProErrorSuppression(false);
			PririZa.Functions.SetReportProState(0U);
			result = success;
			return result;
		}
	}
}
