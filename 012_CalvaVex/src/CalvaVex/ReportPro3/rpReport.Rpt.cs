// rpReport: the .RPT reader. It reads back what WriteRpt2File writes through rpFileIO: the format tag, the
// password (length + 5, then the password, both encrypted), the printer's record, the report header
// (title, comments, print file, grid units, grid sizes, grid/snap/proof/1-of-N flags, data dictionary,
// each ended by U+0001), the number of top sections and each top section (its class name, length 5 wide,
// then what the section's ExportCfg writes, read by its ImportCfg).
using System;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpReport
	{
		public static implicit operator __Usual(rpReport o) { return __Usual.op_Implicit((object)o); }

		/// <summary>
		/// Loads a .RPT into this report and returns true on success. It shows a message and
		/// returns false for a bad format or for an error raised while reading.
		/// </summary>
		public virtual Vulcan.__Usual _LoadReportFromRPT(string cFile, string cDataDictionary)
		{
			bool lSuccess = false;
			rpFileIO oFile = new rpFileIO();
			string cReportPath = CalvaVex_Classmate_Function.Functions.cmParseFilePath(cFile);

			PririZa.Functions.SetReportProErrorSuppression(false);
			PririZa.Functions.SetReportProState(0U);
			// A file that will not open returns false before any global setting is changed, so
			// nothing needs restoring.
			if (!oFile.FileOpen(cFile, 0U))
			{
				return false;
			}
			if (!oFile.IsValidFormat)
			{
				oFile.FileClose();
				PririZa.Functions.ErrorMsg(__Usual.op_Implicit(this.oParent), PririZa.Functions.rpLangString(4056U), PririZa.Functions.rpLangString(4057U));
				return false;
			}

			// 46 is the period, so numbers in the file parse the same whatever the user's decimal
			// separator; the old separator and ANSI setting are restored after the try.
			uint nOldDecimalSep = RT.SetDecimalSep(46U);
			bool lOldAnsi = RT.SetAnsi(true);
			PririZa.Functions.IncErrorTrapCount();
			try
			{
				// The stored value is the password length plus 5: "13" means an 8-character
				// password, and 5 or less means none.
				int nPwLen = (int)RT.Val(oFile.Read(10, true, false)) - 5;
				this.cPassword = nPwLen > 0 ? oFile.Read(nPwLen, true, false) : "";
				// Encryption of the reads that follow is switched on only for a report that has a
				// password.
				oFile.Encrypt = this.cPassword.Length != 0;
				this.oPrinter.ImportCfg(oFile);
				PririZa.Functions.SetReportProState(4126U);

				// A header with fewer than 11 fields raises an error, which the catch below shows
				// before false is returned.
				string[] aHeader = oFile.Read((int)RT.Val(oFile.Read(10))).Split('\x0001');
				if (aHeader.Length < 11)
				{
					Vulcan.Error oError = new Vulcan.Error();
					oError.Description = PririZa.Functions.rpLangString(4057U);
					throw oError;
				}
				this.cReportTitle = aHeader[0];
				this.cReportComments = aHeader[1];
				this.cPrintFile = aHeader[2];
				this.lGridPixels = aHeader[3] != "Y";
				this.nHGrid = (int)RT.Val(aHeader[4]);
				this.nVGrid = (int)RT.Val(aHeader[5]);
				// A grid size below 1 falls back to a quarter inch: at 96 pixels per inch that is
				// 24 pixels, or 360 TWIPS.
				if (this.nHGrid < 1)
					this.nHGrid = WelnoRix.Functions.DeviceX2TWIPS(WelnoRix.Functions.nDevicePixelsPerInchX / 4);
				if (this.nVGrid < 1)
					this.nVGrid = WelnoRix.Functions.DeviceY2TWIPS(WelnoRix.Functions.nDevicePixelsPerInchY / 4);
				this.lGridOn = aHeader[6] == "Y";
				this.lSnapOn = aHeader[7] == "Y";
				this.lProofOn = aHeader[8] == "Y";
				this.lSupport1ofN = aHeader[9] == "Y";
				this.cDataDict = WelnoRix.Functions.FindDD(aHeader[10], this.cDefaultDataPath, cReportPath);
				// A data dictionary passed in by the caller overrides the one found from the file.
				if (cDataDictionary != "")
				{
					this.cDataDict = cDataDictionary;
				}

				// Scale 1.0 reads the sections at the size stored in the file.
				__VOFloat nScaleX = new __VOFloat(1.0, 0, 0);
				__VOFloat nScaleY = new __VOFloat(1.0, 0, 0);
				uint nSections = (uint)RT.Val(oFile.Read(10));
				for (uint n = 1U; n <= nSections; n++)
				{
					PririZa.Functions.SetReportProState(4127U);
					string cClassName = oFile.Read((int)RT.Val(oFile.Read(5)));
					rpSection oSection;
					try
					{
						// Type 0 with no parent creates the section without bands, so it takes
						// them from the file.
						oSection = (rpSection)RT.CreateInstance(RT.String2Symbol("CalvaVex.ReportPro3." + cClassName), __Usual.op_Implicit(this), (__Usual)0, __Usual._NIL);
					}
					catch
					{
						Vulcan.Error oError = new Vulcan.Error();
						oError.Description = PririZa.Functions.rpLangString(4033U) + cClassName;
						throw oError;
					}
					// Added before its ImportCfg, so a top section comes before the sections that
					// its ImportCfg appends to aSections.
					RT.AAdd(this.aSections, __Usual.op_Implicit(oSection));
					oSection.ImportCfg(oFile, nScaleX, nScaleY, this.cDefaultDataPath, cReportPath, this.cDataDict);
				}
				// The file name is stored only after every section has been read.
				this.cRptFile = cFile;
				lSuccess = true;
			}
			catch (Vulcan.Error oError)
			{
				PririZa.Functions.ShowErrorDlg(oError, true);
			}
			// This cleanup runs both after success and after a caught Vulcan.Error.
			oFile.FileClose();
			PririZa.Functions.DecErrorTrapCount();
			RT.SetDecimalSep(nOldDecimalSep);
			RT.SetAnsi(lOldAnsi);
			PririZa.Functions.SetReportProErrorSuppression(false);
			PririZa.Functions.SetReportProState(0U);
			return lSuccess;
		}
	}
}
