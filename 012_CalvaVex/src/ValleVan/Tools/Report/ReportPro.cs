/*
 * A facade over a single rpReport object, for callers that pass window and connection handles as
 * integers. LoadReport must come first: it closes any earlier report and creates and loads a new
 * one. Every other member works on that report. Each report-dependent member returns false, an
 * empty string or null when no report is loaded, instead of failing. Close releases the report,
 * and later calls then behave as unloaded.
 */
namespace ValleVan.Tools.Report
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using CalvaVex.ReportPro3;
	using static VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ReportPro
	{
		/// <summary>
		/// Null until LoadReport runs, and null again after Close. Every report-dependent member
		/// checks it first.
		/// </summary>
		private rpReport __report;

		/// <summary>
		/// Initialises the GUI library and the report runtime once for each instance, before any
		/// report is created.
		/// </summary>
		public ReportPro()
		{
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit(String2Symbol(""));
			WelnoRix.Functions.ReportProInit();
		}

		/// <summary>
		/// Points export at the given file and turns off the file prompt. It then selects the PDF
		/// export filter class by symbol and runs the same export that PrintExport runs.
		/// </summary>
		public virtual bool Print2PDF(string sFullFilename)
		{
			if (__report == null)
			{
				return false;
			}

			__report.Printer.ExportFileName = sFullFilename;
			__report.Printer.PromptForFile = false;

			__report.Printer.ExportFilterClass = new __Symbol("RPEXPORTPDF");
			return __report.PrintExport();
		}

		public virtual void SetParent(uint hParent)
		{
			if (__report == null)
			{
				return;
			}
			// The handle is widened through long to build an IntPtr. The printer's window owner is
			// set to the same window as the report parent.
			__report.oParent = new WindowFromHandle((IntPtr)(long)hParent);
			__report.oPrinter.WindowOwner = __report.oParent;
		}

		public virtual void Close()
		{
			if (__report != null)
			{
				// The report is closed before the field is cleared, so a repeated Close does
				// nothing.
				__report.Close();
				__report = null;
			}
		}

		public virtual Printer Printer
		{
			get
			{
				if (__report == null)
				{
					return null;
				}

				// Each read returns a new Printer that wraps the report's current printer.
				Printer p2 = new Printer(__report.Printer);

				return p2;
			}
		}

		public virtual string GetPrinttFile()
		{
			if (__report == null)
			{
				// Without a report this returns "", the same value as an empty print-file name, so
				// it can't tell the two cases apart.
				return "";
			}

			return __report.cPrintFile;
		}

		public virtual bool PrintExport()
		{
			if (__report == null)
			{
				return false;
			}

			return __report.PrintExport();
		}

		public virtual bool LoadReport(int pParent, string sReportFilename, string sDataDictionary)
		{
			// Any report loaded before is closed first, so one instance never holds two reports.
			this.Close();
			__report = new rpReport(new __Usual[] { __Usual.op_Implicit((object)new WindowFromHandle((IntPtr)pParent)) });
			// The data dictionary is set before loading, so that LoadReport can use it. The result
			// of LoadReport is returned, but the new report stays in the field even when loading
			// fails.
			__report.cDataDict = sDataDictionary;
			bool bRes = __report.LoadReport(sReportFilename);

			return bRes;
		}

		public virtual bool SetVariableValue_String(uint nSection, string sVariableName, string sValue)
		{
			if (__report == null)
			{
				return false;
			}
			// The string, int, date, logic and float variants each wrap their value in a __Usual
			// and call the same SetVariableValue.
			return __report.SetVariableValue(nSection, sVariableName, (__Usual)sValue);
		}

		public virtual void AddAdsConnectionHandle(uint hConnection, string sPath, string sSymbolicName)
		{
			// Doesn't need a loaded report. It registers the connection with the shared
			// AdsConnections instance, converting the handle through int.
			AdsConnections.GetInst().AddConnection((IntPtr)(int)hConnection, sPath, sSymbolicName);
		}

		public virtual bool SetSectionStringAttribute(uint nSection, uint nAttribute, string sValue)
		{
			if (__report == null)
			{
				return false;
			}
			return __report.SetSectionStringAttribute(nSection, nAttribute, sValue);
		}

		public virtual bool GetSectionIntAttribute(uint nSection, uint nAttribute, ref int nResult)
		{
			if (__report == null)
			{
				return false;
			}
			// When no report is loaded, nResult is left as the caller passed it. The same holds
			// for every Get member with a ref result.
			return __report.GetSectionIntAttribute(nSection, nAttribute, ref nResult);
		}

		public virtual bool Preview()
		{
			if (__report == null)
			{
				return false;
			}
			return __report.Preview();
		}

		public virtual bool Print()
		{
			if (__report == null)
			{
				return false;
			}

			return __report.Print();
		}

		public virtual bool Connect2Source()
		{
			if (__report == null)
			{
				return false;
			}

			return __report.Connect2Source();
		}

		public virtual bool SetReportFile(string s)
		{
			if (__report == null)
			{
				return false;
			}
			// Only stores the file name. Nothing is loaded or checked, so the call always succeeds
			// once a report exists.
			__report.cRptFile = s;
			return true;
		}

		public virtual bool GetReportIntAttribute(uint nAttribute, ref int nResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetReportIntAttribute(nAttribute, ref nResult);
		}

		public virtual bool SetDataDict(string s)
		{
			if (__report == null)
			{
				return false;
			}
			// Stores the name only. LoadReport sets this same field itself before loading.
			__report.cDataDict = s;
			return true;
		}

		public virtual bool SetReportIntAttribute(uint nAttribute, int nValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetReportIntAttribute(nAttribute, nValue);
		}

		public virtual bool GetReportStringAttribute(uint nAttribute, ref string sResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetReportStringAttribute(nAttribute, ref sResult);
		}

		public virtual bool GetSectionStringAttribute(uint nSection, uint nAttribute, ref string sResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetSectionStringAttribute(nSection, nAttribute, ref sResult);
		}

		public virtual bool GetTableIntAttribute(uint nSection, string sTableName, uint nAttribute, ref int nResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetTableIntAttribute(nSection, sTableName, nAttribute, ref nResult);
		}

		public virtual bool GetTableStringAttribute(uint nSection, string sTableName, uint nAttribute, ref string sResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetTableStringAttribute(nSection, sTableName, nAttribute, ref sResult);
		}

		public virtual bool GetVariableStringAttribute(uint nSection, string sVariableName, uint nAttribute, ref string sResult)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.GetVariableStringAttribute(nSection, sVariableName, nAttribute, ref sResult);
		}

		public virtual bool SetReportStringAttribute(uint nAttribute, string sValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetReportStringAttribute(nAttribute, sValue);
		}

		public virtual bool SetSectionIntAttribute(uint nSection, uint nAttribute, int nValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetSectionIntAttribute(nSection, nAttribute, nValue);
		}

		public virtual bool SetTableIntAttribute(uint nSection, string sTableName, uint nAttribute, int nValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetTableIntAttribute(nSection, sTableName, nAttribute, nValue);
		}

		public virtual bool SetTableStringAttribute(uint nSection, string sTableName, uint nAttribute, string sValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetTableStringAttribute(nSection, sTableName, nAttribute, sValue);
		}

		public virtual bool SetVariableStringAttribute(uint nSection, string sVariableName, uint nAttribute, string sValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetVariableStringAttribute(nSection, sVariableName, nAttribute, sValue);
		}

		public virtual bool SetVariableValue_Int(uint nSection, string sVariableName, int nValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetVariableValue(nSection, sVariableName, (__Usual)nValue);
		}

		public virtual bool SetReportDescription(string s)
		{
			if (__report == null)
			{
				return false;
			}
			// A plain field assignment. It returns true whenever a report exists, whatever the
			// text.
			__report.cReportComments = s;
			return true;
		}

		public virtual bool SetVariableValue_Date(uint nSection, string sVariableName, DateTime dValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetVariableValue(nSection, sVariableName, (__Usual)dValue);
		}

		public virtual bool SetVariableValue_Logic(uint nSection, string sVariableName, bool bValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetVariableValue(nSection, sVariableName, (__Usual)bValue);
		}

		public virtual bool SetVariableValue_Float(uint nSection, string sVariableName, float nValue)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.SetVariableValue(nSection, sVariableName, (__Usual)nValue);
		}

		public virtual bool ShowPrintDlg(int nUpdateSectionPaperInfo = 0)
		{
			if (__report == null)
			{
				return false;
			}

			// The flag is handed on unchanged. Its meaning is up to rpReport.ShowPrintDlg, as it
			// is for the setup dialog and UpdateSectionPaperSize.
			return __report.ShowPrintDlg(nUpdateSectionPaperInfo);
		}

		public virtual bool SetReportTitle(string s)
		{
			if (__report == null)
			{
				return false;
			}
			__report.cReportTitle = s;
			return true;
		}

		public virtual bool ShowPrinterSetupDlg(int nUpdateSectionPaperInfo = 0)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.ShowPrinterSetupDlg(nUpdateSectionPaperInfo);
		}

		public virtual string GetReportTitle()
		{
			if (__report == null)
			{
				return "";
			}

			return __report.cReportTitle;
		}

		public virtual bool UpdateSectionPaperSize(int nUpdateSectionPaperInfo = 0)
		{
			if (__report == null)
			{
				return false;
			}

			return __report.UpdateSectionPaperSize(nUpdateSectionPaperInfo);
		}

		public virtual bool IsValid()
		{
			if (__report == null)
			{
				return false;
			}

			// False both when no report is loaded and when the loaded report reports itself as not
			// valid.
			return __report.IsValid;
		}

		public virtual bool SetPrintFile(string s)
		{
			if (__report == null)
			{
				return false;
			}
			// Only replaces the stored print-file name. GetPrinttFile reads it back.
			__report.cPrintFile = s;
			return true;
		}

		public virtual string GetDataDict()
		{
			if (__report == null)
			{
				return "";
			}

			return __report.cDataDict;
		}

		public virtual string GetReportDescription()
		{
			if (__report == null)
			{
				return "";
			}

			return __report.cReportComments;
		}

		public virtual string GetReportFile()
		{
			if (__report == null)
			{
				return "";
			}

			// Returns the report file name most recently set through SetReportFile, or the value
			// rpReport set itself while loading.
			return __report.cRptFile;
		}
	}
}
