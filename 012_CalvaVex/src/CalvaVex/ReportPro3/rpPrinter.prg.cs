/*
 * Drives a printer that can also export a report to a file through an export filter object, and
 * saves and loads its printer settings as Base64 DEVMODE and DEVNAMES. PrintExport picks the
 * filter (by class symbol or through a type dialog) and an export window, then shows that window.
 * _ExportStart checks the mode and busy state, gets a target file name, initialises printing, runs
 * _ExportDoc and then terminates, which destroys the filter. Both settings formats, a
 * length-prefixed record and an XML element, reach SetPrinterConfig through _SetPrinterCfg.
 */
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using Functions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
	public class rpPrinter : cPrinter
	{
		private const int SW_SHOWNORMAL = 1;

		public string ReportTitle;

		public __Symbol ExportFilterClass;

		public rpExportBase ExportFilter;

		public __Symbol ExportWindowClass;

		public string ExportCaption;

		public string ExportMessage;

		public string ExportFileName;

		public bool Printed;

		/// <summary>
		/// Lets an rpPrinter be passed where a __Usual is expected, as in the CreateInstance
		/// arguments of PrintExport.
		/// </summary>
		public static implicit operator __Usual(rpPrinter o) { return __Usual.op_Implicit((object)o); }

		/// <summary>rpPrinter([oOwner], [oPrintServer]): the system's default printer, no export filter chosen.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPrintServer" })]
		public rpPrinter(params __Usual[] args) : base(args)
		{
			this.ReportTitle = "";
			this.ExportCaption = "";
			this.ExportMessage = "";
			this.ExportFileName = "";
			// A null symbol here means no class was chosen, and PrintExport tests for exactly that
			// value.
			this.ExportFilterClass = new __Symbol((string)null);
			this.ExportWindowClass = new __Symbol((string)null);
		}

		/// <summary>The printer settings of a report (.rpt): one record of the printer's DEVMODE and DEVNAMES, each in Base64.</summary>
		public virtual bool ExportCfg(rpFileIO oFileIO)
		{
			// Each part is followed by a \x0001 separator. For example, mode "AAAA" and names "BB"
			// give an 8-character payload, which Str pads to a 10-character field, "         8".
			string cData = this.B64DevMode + "\x0001" + this.B64DevNames + "\x0001";
			oFileIO.Write("01");
			oFileIO.Write(VulcanRTFuncs.Functions.Str((__Usual)(uint)cData.Length, (__Usual)10, (__Usual)0));
			oFileIO.Write(cData);
			return true;
		}

		/// <summary>Reads back the record that ExportCfg writes and sets the printer from it.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			// Skips the two-character "01" tag, then reads the 10-character length and exactly
			// that many characters. A trailing separator makes Split return a third, empty part,
			// so a well-formed record yields at least two parts.
			oFileIO.Read(2);
			int nLen = (int)VulcanRTFuncs.Functions.Val(oFileIO.Read(10));
			string[] aParts = oFileIO.Read(nLen).Split('\x0001');
			if (aParts.Length >= 2)
			{
				this._SetPrinterCfg(aParts[0], aParts[1]);
			}
			return true;
		}

		/// <summary>The printer settings of a report (.rptx): a Printer element with the DEVMODE and DEVNAMES in Base64.</summary>
		public virtual XElement ExportCfg2Xml()
		{
			XElement oXml = new XElement("Printer");
			oXml.Add(new XElement("DevMode", this.B64DevMode));
			oXml.Add(new XElement("DevNames", this.B64DevNames));
			return oXml;
		}

		/// <summary>Sets the printer from the element that ExportCfg2Xml writes; a report without one keeps the printer as it is.</summary>
		public virtual bool ImportCfgFromXml(XElement oXml)
		{
			if (oXml != null)
			{
				// A missing DevMode or DevNames child is passed as an empty string rather than
				// causing a null access.
				this._SetPrinterCfg(oXml.Element("DevMode") == null ? "" : oXml.Element("DevMode").Value, oXml.Element("DevNames") == null ? "" : oXml.Element("DevNames").Value);
			}
			return true;
		}

		private void _SetPrinterCfg(string cB64Mode, string cB64Names)
		{
			// The printer is changed only if at least one part is non-empty. When both are empty,
			// the current settings stay as they are.
			if (!VulcanRTFuncs.Functions.Empty(cB64Names) || !VulcanRTFuncs.Functions.Empty(cB64Mode))
			{
				this.SetPrinterConfig(cB64Mode, cB64Names);
			}
		}

		public override unsafe void _InitPageExportDataStructure(RPPageExportData* sPED)
		{
			int nUnitofMeasureBACKUP = this.nUnitofMeasure;
			sPED->nVersion = 1U;
			sPED->hPrinterDC = this.hPrinterDC;
			sPED->nPaperSize = this.PaperSize;
			sPED->nPaperBin = this.DefaultPaperSource;
			sPED->lLandscape = this.LandScape;
			// The unit is switched before the size and margin getters are read, so they report in
			// unit 5. It is then restored, so the caller's unit is unchanged.
			this.nUnitofMeasure = 5;
			sPED->nPaperLength = (int)(long)this.PaperLength;
			sPED->nPaperWidth = (int)(long)this.PaperWidth;
			sPED->nLeftMargin = (int)(long)this.LeftMargin;
			sPED->nTopMargin = (int)(long)this.TopMargin;
			sPED->nRightMargin = (int)(long)this.RightMargin;
			sPED->nBottomMargin = (int)(long)this.BottomMargin;
			this.nUnitofMeasure = nUnitofMeasureBACKUP;
			return ;
		}

		public override bool _Terminate(bool lCallPrintEnd)
		{
			if (true == base._Terminate(lCallPrintEnd))
			{
				{
					// The filter is destroyed and cleared only when the base termination succeeds.
					// On failure the filter is left in place and false is returned.
					if (true == ((object)this.ExportFilter != null))
						this.ExportFilter.Destroy();
				}
				
				this.ExportFilter = null;
				return true;
			}
			
			return false;
		}

		public override bool _PrintStart()
		{
			this.Printed = base._PrintStart();
			return this.Printed;
		}

		public override bool _ExportStart()
		{
			// Export is allowed only from mode 0 or -1, which the log names idle and
			// print-from-preview.
			if (true == ((this.nMode != 0) && (this.nMode != -1)))
			{
				this.nError = 536870920U;
				Functions.WriteLog(false, "  rpPrinter:_ExportStart   failed: selF:nMode == " + this.nMode.ToString() + "   PM_IDLE: " + (this.nMode == 0).ToString() + "   PM_PRINTFROMPREVIEW: " + (this.nMode == -1).ToString());
				return false;
			}
			
			if (true == (this.nBusy > 0))
			{
				this.nError = 536870915U;
				Functions.WriteLog(false, "  rpPrinter:_ExportDoc   failed: IsBusy");
				return false;
			}
			
			bool lAskForFile;
			// The user is asked for a file when no name is set, when PromptForFile is on, or when
			// the given file is not writable.
			if (false == VulcanRTFuncs.Functions.Empty(this.ExportFileName))
			{
				if (false == (this.PromptForFile))
					lAskForFile = !Functions.FileIsWritable(this.ExportFileName);
				else
					lAskForFile = true;
			}
			else
				lAskForFile = true;
			
			if (lAskForFile)
			{
				__Array afilter = this.ExportFilter.FileExtensionFilter;
				cSaveFileDialog oSD = new cSaveFileDialog(this.oPrintWin);
				oSD.File = this.ExportFileName;
				oSD.Filters = afilter;
				if (VulcanRTFuncs.Functions.ALen(afilter) != 0U)
					oSD.DefaultExtension = (string)afilter.__GetElement(new int[2] { 0, 0 });
				// A cancelled dialog or an empty file name ends the job through _Terminate before
				// returning false.
				if (false == (oSD.Show(SW_SHOWNORMAL)) || VulcanRTFuncs.Functions.Empty(oSD.File))
				{
					this._Terminate(true);
					Functions.WriteLog(false, "  rpPrinter:_ExportDoc   failed: File: " + (!VulcanRTFuncs.Functions.Empty(oSD.File)).ToString());
					return false;
				}
				
				this.ExportFileName = oSD.File;
			}
			
			if (false == (this._PrintInit(1000, this.nMode == 0)))
			{
				Functions.WriteLog(false, "  rpPrinter:_ExportDoc   _PrintInit failed");
				return false;
			}
			
			this._ExportDoc();
			// The job is terminated right after the export, which also destroys the export filter.
			this._Terminate(true);
			this.Printed = true;
			return true;
		}

		public override bool PrintExport()
		{
			if (false == (this.lIsValid))
			{
				this.nError = 536870919U;
				return false;
			}
			
			// This method needs mode 0 exactly, while _ExportStart also accepts -1.
			if (true == (this.nMode != 0))
			{
				this.nError = 536870920U;
				return false;
			}
			
			if (this.ExportFilterClass == new __Symbol((string)null))
			{
				if (false == (this.ShowExportDlg()))
					return false;
			}
			else
				this.ExportFilter = (rpExportBase)(object)VulcanRTFuncs.Functions.CreateInstance(new Vulcan.__Usual[1]
					{
						(Vulcan.__Usual)this.ExportFilterClass
					});
			// With no window class set, the default rpExportDlg is used. Otherwise the named class
			// is created with the owner and this printer as its arguments.
			if (this.ExportWindowClass == new __Symbol((string)null))
				this.oPrintWin = new rpExportDlg(this.WindowOwner, this);
			else
				this.oPrintWin = (cWindow)(object)VulcanRTFuncs.Functions.CreateInstance(new Vulcan.__Usual[3]
					{
						(Vulcan.__Usual)this.ExportWindowClass,
						this.WindowOwner,
						this
					});
			this.oPrintWin.Show(SW_SHOWNORMAL);
			return true;
		}

		public override bool ShowExportDlg()
		{
			rpExportTypeDlg exportTypeDlg = new rpExportTypeDlg(this.WindowOwner, __Usual._NIL);
			if (exportTypeDlg.InitParams())
			{
				// The filter comes from the type dialog only when InitParams succeeds. Otherwise
				// false stops PrintExport before any window is created.
				this.ExportFilter = exportTypeDlg.ExportObject;
				return true;
			}
			
			return false;
		}

		public override bool SetPrinterConfig(string cB64Mode, string cB64Names)
		{
			this.B64DevMode = cB64Mode;
			this.B64DevNames = cB64Names;
			this._GetPrinterResolution();
			// The stored paper length and width are zeroed along with the new settings, after the
			// resolution has been read from them.
			this.nPaperLength = 0;
			this.nPaperWidth = 0;
			return true;
		}
	}
}
