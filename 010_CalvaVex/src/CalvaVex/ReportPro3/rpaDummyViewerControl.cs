/*
 * A viewer control whose layout, page-size and toolbar methods do nothing, used to load a report
 * archive and export it without a visible window. GetMetaPages fills the existing page objects
 * from a start page clamped to the archive's range. DoExport attaches a print server, points the
 * inherited printer at a PDF export file, and pumps application events until the printer's print
 * window is gone. LogFile must be set before DoExport, since each export step and error is
 * appended to it.
 */
using System;

using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
	public partial class rpaDummyViewerControl : rpArchiveViewerControl
	{
		public string LogFile;

		public override void AlignControls()
		{
		}

		public override void GetMetaPages(int nStartAt)
		{
			int nPages;
			rpAViewerPage oPage;

			nPages = (int)VulcanRTFuncs.Functions.ALen(aPages);
			// With 3 page objects and nLastPageNo 10, a start of 9 would run past the end, so it
			// is pulled back to 8 and pages 8 to 10 fill all three objects.
			if (nStartAt + nPages - 1 > nLastPageNo)
			{
				nStartAt = nLastPageNo - nPages + 1;
			}
			// With more page objects than pages, for example 3 objects and 2 pages, the clamp
			// above gives 0, so the start is raised to the first page.
			if (nStartAt < 1)
			{
				nStartAt = 1;
			}

			for (int i = 1; i <= nPages; i++)
			{
				oPage = (rpAViewerPage)__Usual.ToObject(aPages.__GetElement(i - 1));
				oPage.GetMetaPage(nStartAt + i - 1);
			}
			// Sizing, enabling and repainting run only after every page object has loaded its meta
			// page.
			for (int i = 1; i <= nPages; i++)
			{
				oPage = (rpAViewerPage)__Usual.ToObject(aPages.__GetElement(i - 1));
				oPage.CalcPageSize();
				oPage.Enabled = true;
				oPage.Repaint();
				oPage.UpdateWindow();
			}

			this.EnableToolBarButtons();
		}

		public override void CalcPageSizes()
		{
		}

		public override bool Destroy()
		{
			return base.Destroy();
		}

		public override int LastPageNo
		{
			get { return nLastPageNo; }
		}

		public override void EnableToolBarButtons()
		{
		}

		//******************************************************************************
		// DoExport()
		//******************************************************************************
		public virtual void DoExport(string sPDF)
		{
			rpAPrintServer oServer;

			cAppEx.AppendLineToFile(LogFile, "   start export");
			try
			{
				oServer = new rpaDummyPrintServer();

				// PromptForFile is off, so the export writes straight to sPDF without asking for a
				// file name.
				oPrinter.PrintServer = oServer;
				oPrinter.ExportFileName = sPDF;
				oPrinter.ExportFilterClass = new __Symbol("RPEXPORTPDF");
				oPrinter.PromptForFile = false;

				if (oServer.InitParams(this, oPrinter, cRptTitle))
				{
					oPrinter.PrintExport();
					// the export runs from its modeless dialog's timer: its messages are handled until it ends
					while (oPrinter.PrintWindow != null)
					{
						CalvaVex_Classmate_Gui.Functions.GetAppObject().ExecWhileEvents();
						System.Threading.Thread.Sleep(10);
					}
				}
				else
				{
					cAppEx.AppendLineToFile(LogFile, "   DoExport   oServer:InitParams  failed");
				}

				// The server is destroyed whether or not its InitParams succeeded.
				oServer.Destroy();

				oPrinter.PrintServer = null;
			}
			catch (Exception e)
			{
				// Exceptions are logged, not rethrown, so the caller always gets "finished export"
				// and cannot tell success from failure by this call alone.
				cAppEx.AppendLineToFile(LogFile, "   DoExport '" + sPDF + "'  exception: " + e.ToString());
			}

			cAppEx.AppendLineToFile(LogFile, "   finished export");
		}
	}
}
