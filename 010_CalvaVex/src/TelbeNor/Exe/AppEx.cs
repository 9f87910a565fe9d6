/*
 * Starts the program by running the init procedures and then CmStart with the symbol CAPPEX, which
 * matches the cAppEx class below. cAppEx.Start reads the command line. Without both the -RPA: and
 * -PDF: switches, it opens the interactive archive viewer dialog. With them, it loads the archive
 * into a windowless viewer control and exports it to the given PDF path. Each step is logged to a
 * file beside the executable.
 */
using System;
using System.IO;
using System.Reflection;

using Vulcan;
using CalvaVex.Classmate;

namespace TelbeNor.Exe
{
	internal sealed class Functions
	{
		private Functions()
		{
		}

		public static void Start()
		{
			Module1.RunInitProcedures();
			CalvaVex_Classmate_Gui.Functions.CmStart(new __Symbol("CAPPEX"));
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}

public class cAppEx : cApp
{
	public cAppEx()
	{
	}

	public override __Usual Start()
	{
		CalvaVex.ReportPro3.RPADialog oDlg;
		CalvaVex.ReportPro3.rpaDummyViewerControl oViewer;
		string cCmdLine = "";
		string cFileName = "";
		string cPdf = "";
		string cFile = "";

		VulcanRTFuncs.Functions.SetDateFormat("dd.MM.yyyy");

		Assembly assem;
		FileInfo info;
		assem = Assembly.GetExecutingAssembly();
		info = new FileInfo(assem.ManifestModule.FullyQualifiedName);
		cFile = info.DirectoryName;
		// A separator is added only when the directory name lacks a trailing one, as a root
		// directory already has.
		if (VulcanRTFuncs.Functions.Right(cFile, 1u) != Path.DirectorySeparatorChar.ToString())
		{
			cFile += Path.DirectorySeparatorChar.ToString();
		}
		cFile += "Rpa2Pdf.log";

		try
		{
			cCmdLine = (string)VulcanRTFuncs.Functions._GetCmdLine();

			AppendLineToFile(cFile, "Start    CmdLine: " + cCmdLine);

			WelnoRix.Functions.ReportProInit();
			VulcanRTFuncs.Functions.SetDateFormat("dd.MM.yyyy");

			// Both switches are needed; if either is missing, the dialog gets an empty name and
			// the user picks the archive.
			if (!cCmdLine.Contains("-RPA:") || !cCmdLine.Contains("-PDF:"))
			{
				oDlg = new CalvaVex.ReportPro3.RPADialog();
				oDlg.InitParams("");
			}
			else
			{
				// For "-RPA:C:\a%0x20%b.rpa -PDF:out.pdf", the 5 characters of "-RPA:" are skipped
				// and the text is cut at the next space, giving "C:\a%0x20%b.rpa", then "C:\a
				// b.rpa". A real space would end the value.
				cFileName = cCmdLine.Substring(cCmdLine.IndexOf("-RPA:") + 5);
				if (cFileName.Contains(" "))
				{
					cFileName = cFileName.Substring(0, cFileName.IndexOf(" "));
				}
				// deal with spaces in path
				cFileName = cFileName.Replace("%0x20%", " ");

				cPdf = cCmdLine.Substring(cCmdLine.IndexOf("-PDF:") + 5);
				if (cPdf.Contains(" "))
				{
					cPdf = cPdf.Substring(0, cPdf.IndexOf(" "));
				}
				// deal with spaces in path
				cPdf = cPdf.Replace("%0x20%", " ");

				AppendLineToFile(cFile, "RPA: [" + cFileName + "]  PDF: [" + cPdf + "]");

				oViewer = new CalvaVex.ReportPro3.rpaDummyViewerControl();
				oViewer.LogFile = cFile;
				if (oViewer.LoadRPA(cFileName))
				{
					AppendLineToFile(cFile, "RPA loaded");

					oViewer.DoExport(cPdf);
				}
				else
				{
					AppendLineToFile(cFile, "RPA load failed");
				}
				// The viewer is destroyed whether or not the load succeeded.
				oViewer.Destroy();

				// The PDF's existence is the only logged sign that the export produced output,
				// since DoExport swallows its errors.
				AppendLineToFile(cFile, "PDF: [" + cPdf + "]  exists: " + VulcanRTFuncs.Functions.File(cPdf).ToString());
			}
			WelnoRix.Functions.ReportProUnInit();
		}
		catch (Exception e)
		{
			// Any exception is logged and Start still returns NIL.
			AppendLineToFile(cFile, e.ToString());
		}

		AppendLineToFile(cFile, "Finished CmdLine: " + cCmdLine);
		return __Usual._NIL;
	}

	//******************************************************************************
	// AppendLineToFile()
	//******************************************************************************
	public static void AppendLineToFile(string cFile, string cData)
	{
		// Each line gets the current time in brackets and ends in CR LF. If the write fails, the
		// error goes to Rpa2Pdf_except.log in the current directory instead, and a failure there
		// propagates.
		try
		{
			File.AppendAllText(cFile, "[" + DateTime.Now.ToString() + "] " + cData + "\r" + "\n");
		}
		catch (Exception oError)
		{
			File.AppendAllText("Rpa2Pdf_except.log", "[" + DateTime.Now.ToString() + "] " + oError.ToString() + "\r" + "\n");
		}
	}
}
