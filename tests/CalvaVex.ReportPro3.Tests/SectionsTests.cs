/*
 * Builds report objects directly or through the designer window and checks what they produce: the
 * default bands of new sections, the records of a printed .emf page, objects drawn, dragged and
 * lasso-selected with mouse messages, round trips between TWIPS and device units, and hit testing
 * with z-order. xUnit builds one instance per test, so the constructor gives each test its own
 * temporary directory and points WIN32STUB_PRINTER_DIR at it, while the static lInit runs the
 * library's init calls only for the first instance. Records parses the printed page, Pump runs the
 * thread's message loop until a condition holds, and BandTypes and Band read a section's aBands by
 * nBandType.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Vulcan.VO;
using Xunit;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

// The report's sections and their drawn objects: a new section has its default bands; objects of each kind put
// into a section print their text, lines, rectangles, ellipse and picture onto the stand-in printer's page (read
// back from the .emf files of WIN32STUB_PRINTER_DIR); then the rules they rest on: TWIPS and device units, hit
// testing and z-order.
public unsafe class SectionsTests : IDisposable
{
	/// <summary>
	/// The "N" format gives 32 hex digits without hyphens, so each instance gets a directory of its
	/// own and can count the .emf files in it without seeing pages from other tests.
	/// </summary>
	readonly string cDir = Path.Combine(Path.GetTempPath(), "sections-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Static, so the three init calls below run for the first instance of the class only and are
	/// skipped for every later test.
	/// </summary>
	static bool lInit;

	public SectionsTests()
	{
		Directory.CreateDirectory(cDir);
		// Printed pages are written as .emf files into this directory, where
		// ObjectsOfEachKindPrintOntoThePage looks for them.
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", cDir);
		if (!lInit)
		{
			lInit = true;
			// These three calls run in this order, once, before any rpReport or window is created.
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit();
			WelnoRix.Functions.ReportProInit();
		}
	}

	public void Dispose()
	{
		// Setting the variable to null removes it; the directory is then deleted recursively,
		// pages included.
		Environment.SetEnvironmentVariable("WIN32STUB_PRINTER_DIR", null);
		Directory.Delete(cDir, true);
	}

	static int[] BandTypes(rpSection oSection)
	{
		// Band types come back in aBands order; ALen gives a uint, and each element is a __Usual
		// unwrapped with ToObject. A new master section gives { -1, 500, 1001, 1002 }.
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => ((rpBand)__Usual.ToObject(oSection.aBands[i])).nBandType).ToArray();
	}

	static rpBand Band(rpSection oSection, int nType)
	{
		// First throws when no band has type nType, so a request for a missing band fails right
		// here.
		return Enumerable.Range(0, (int)RT.ALen(oSection.aBands)).Select(i => (rpBand)__Usual.ToObject(oSection.aBands[i])).First(b => b.nBandType == nType);
	}

	// The records of an .emf file: their types, and the text of its EMR_EXTTEXTOUTW records.
	static (uint[] aTypes, string cText) Records(string cFile)
	{
		byte[] b = File.ReadAllBytes(cFile);
		var aTypes = new System.Collections.Generic.List<uint>();
		var sText = new StringBuilder();
		// Each EMF record starts with its type and its byte size as little-endian uint32 values at
		// offsets 0 and 4; the loop steps from record to record by that size and stops when fewer
		// than 8 bytes are left.
		for (int nOff = 0; nOff + 8 <= b.Length;)
		{
			uint nType = BitConverter.ToUInt32(b, nOff), nSize = BitConverter.ToUInt32(b, nOff + 4);
			aTypes.Add(nType);
			// In an EMR_EXTTEXTOUTW record, offsets 44 and 48 hold the character count and the
			// string's offset from the start of the record; the UTF-16 text is taken from there
			// and ended with '|', so two texts give "Sales by region|Total|".
			if (nType == 84)
			{
				int nChars = BitConverter.ToInt32(b, nOff + 44), nStart = BitConverter.ToInt32(b, nOff + 48);
				sText.Append(Encoding.Unicode.GetString(b, nOff + nStart, 2 * nChars)).Append('|');
			}
			// Type 14 is the end-of-file record; a size below 8 would never move nOff past the
			// current record, so the walk stops there too.
			if (nType == 14 || nSize < 8) break;
			nOff += (int)nSize;
		}
		return (aTypes.ToArray(), sText.ToString());
	}

	static void Pump(Func<bool> lDone)
	{
		_winMSG sMsg;
		// Waits at most about 10 seconds and then returns without failing; the caller's asserts
		// that follow report a condition that never came true.
		DateTime dEnd = DateTime.Now.AddSeconds(10);
		while (!lDone() && DateTime.Now < dEnd)
		{
			// The last argument 1 is PM_REMOVE: every queued message of this thread is taken off
			// the queue and dispatched, then the loop sleeps 10 ms before checking lDone again.
			while (W.PeekMessage(&sMsg, null, 0, 0, 1))
			{
				W.TranslateMessage(&sMsg);
				W.DispatchMessage(&sMsg);
			}
			System.Threading.Thread.Sleep(10);
		}
	}

	// a 2 x 2 24-bit BMP file
	string SmallBmp()
	{
		// A 14-byte file header plus a 40-byte BITMAPINFOHEADER makes 54 bytes; each row of 2
		// pixels at 3 bytes is padded to 8 bytes, so 2 rows give 16 bytes of pixel data and a file
		// of 70 bytes.
		string cFile = Path.Combine(cDir, "logo.bmp");
		var b = new byte[54 + 16];
		b[0] = (byte)'B'; b[1] = (byte)'M';
		// Header fields at their offsets: 2 file size, 10 pixel data offset (54), 14 info header
		// size (40), 18 and 22 width and height (2), 26 planes (1), 28 bits per pixel (24), 34
		// image size (16); compression at 30 stays 0, and all pixels stay zero.
		BitConverter.GetBytes(b.Length).CopyTo(b, 2);
		BitConverter.GetBytes(54).CopyTo(b, 10);
		BitConverter.GetBytes(40).CopyTo(b, 14);
		BitConverter.GetBytes(2).CopyTo(b, 18);
		BitConverter.GetBytes(2).CopyTo(b, 22);
		BitConverter.GetBytes((short)1).CopyTo(b, 26);
		BitConverter.GetBytes((short)24).CopyTo(b, 28);
		BitConverter.GetBytes(16).CopyTo(b, 34);
		File.WriteAllBytes(cFile, b);
		return cFile;
	}

	[Fact]
	public void NewSectionsHaveTheirDefaultBands()
	{
		var oReport = new rpReport(new __Usual[0]);
		var oMaster = new rpSection(new __Usual[] { oReport, 7 });
		Assert.Equal(new[] { -1, 500, 1001, 1002 }, BandTypes(oMaster));        // header, body, footer, summary
		Assert.True(oMaster.lHdrFtrBands);
		Assert.Equal((int)oReport.oPrinter.PaperLength, oMaster.nPaperLength);

		oMaster.aMargins[1] = 1000;
		var oTriggered = new rpSection(oReport, 6, oMaster);
		Assert.Equal(new[] { 500, 1002 }, BandTypes(oTriggered));
		Assert.Same(oMaster, oTriggered.oParSection);
		Assert.Equal(1000, oTriggered.aMargins[1]);                            // the page set-up of the master

		Assert.Equal(new[] { 500 }, BandTypes(new rpTitleSection(oReport, 7)));
		// With 0 as the second argument the section starts with no bands at all.
		Assert.Empty(BandTypes(new rpSection(new __Usual[] { oReport, 0 })));    // a section being read brings its own
	}

	[Fact]
	public void ObjectsOfEachKindPrintOntoThePage()
	{
		var oReport = new rpReport(new __Usual[0]);
		oReport.cRptFile = Path.Combine(cDir, "Sales.rpt");                    // a report to print has a name
		var oTitle = new rpTitleSection(oReport, 7);
		// Added to aSections so that Print finds the title section.
		RT.AAdd(oReport.aSections, oTitle);
		rpBand oBand = Band(oTitle, 500);
		var oText = new rpText(oBand, new cPoint(0, 0), new cDimension(4320, 400));
		oText.TextValue = "Sales by region";
		var oFixed = new rpFixedField(oBand, new cPoint(0, 500), new cDimension(4320, 400));
		oFixed.TextValue = "Total";
		var oPicture = new rpPicture(oBand, new cPoint(3000, 1200), new cDimension(720, 720));
		oPicture.SetPictureStyle(SmallBmp(), __Usual._NIL, false, false, false, false);
		var oRect = new rpRectangle(oBand, new cPoint(0, 1200), new cDimension(1440, 720));
		oRect.SetBackground(0xC0C0C0u, -1);                                    // filled (solid)
		// All six objects go in through an rpRectangle array, and AddDrawObject adds them in this
		// order, which is the order their texts appear in cText.
		foreach (rpRectangle oObj in new rpRectangle[] { oText, oFixed, new rpLine(oBand, new cPoint(0, 1000), new cDimension(4320, 0)),
			oRect, new rpEllipse(oBand, new cPoint(1500, 1200), new cDimension(1440, 720)), oPicture })
		{
			oBand.AddDrawObject(oObj);
		}

		// Print returning true is not the end of the job: the loop pumps messages until the
		// printer's Mode is back at PM_IDLE before the page files are counted.
		Assert.True(oReport.Print());
		Pump(() => oReport.oPrinter.Mode == cPrinter.PM_IDLE);
		string[] aPages = Directory.GetFiles(cDir, "*.emf");
		// Exactly one page file, since all the objects fit in the title band.
		Assert.Single(aPages);
		var (aTypes, cText) = Records(aPages[0]);
		Assert.Equal("Sales by region|Total|", cText);
		Assert.Contains(54u, aTypes);       // LineTo: the line and the rectangle's sides
		Assert.Contains(43u, aTypes);       // Rectangle: the rectangle's fill
		Assert.Contains(42u, aTypes);       // Ellipse
		Assert.Contains(81u, aTypes);       // StretchDIBits: the picture
	}


	// a table for the report's data source (the open-table dialog takes the file WIN32STUB_FILEDIALOG names)
	string Table()
	{
		string cTable = Path.Combine(cDir, "people.dbf");
		// An empty two-field table made with the DBFCDX driver; DBCreate returns false if the
		// table cannot be created.
		Assert.True(RT.DBCreate(cTable, new __Array(new __Array("NAME", "C", 10, 0), new __Array("AGE", "N", 3, 0)), "DBFCDX"));
		return cTable;
	}

	/// <summary>
	/// Same shape as the Win32 TIMERPROC callback, so the delegate can be marshalled to a function
	/// pointer and passed to SetTimer.
	/// </summary>
	delegate void TimerProc(void* hWnd, uint uMsg, UIntPtr nID, uint nTime);

	/// <summary>
	/// x goes into the low 16 bits and y into the high 16, as mouse messages expect; masking x
	/// keeps a negative x out of the y half. Example: x 100, y 20 gives 0x00140064.
	/// </summary>
	static int MakeLParam(int x, int y) { return (y << 16) | (x & 0xFFFF); }

	[Fact]
	public void ObjectsAreDrawnMovedAndSelectedWithTheMouse()
	{
		const uint WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_MOUSEMOVE = 0x0200, MK_LBUTTON = 1;
		var oShell = new rpBaseMDIShell();
		// File, New report: the data source's driver (DBF (CDX), answered in its dialog) and table (the file dialog's)
		TimerProc fTimer = (h, m, id, t) =>
		{
			// GetWindow with 0 (GW_HWNDFIRST) and then 2 (GW_HWNDNEXT) walks the shell's sibling
			// windows; when the driver dialog is visible, "DBF (CDX)" is picked in its list 100
			// and button 1 (IDOK) is clicked.
			for (void* hWnd = W.GetWindow(oShell.Handle(), 0u); hWnd != null; hWnd = W.GetWindow(hWnd, 2u))
			{
				if (CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd) is rpDBDriverDlg oDlg && W.IsWindowVisible(hWnd))
				{
					var oList = (cListBox)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)W.GetDlgItem(oDlg.Handle(), 100));
					oList.CurrentItemNo = oList.FindStringExact("DBF (CDX)", -1);
					W.SendMessage(W.GetDlgItem(oDlg.Handle(), 1), 0x00F5 /* BM_CLICK */, 0, 0);
				}
			}
		};
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", Table());
		// With no window handle the timer calls fTimer from whatever message loop is running on
		// this thread, including the modal ones that NewReport enters, which is how the dialog
		// gets answered.
		UIntPtr nTimer = W.SetTimer(null, UIntPtr.Zero, 50, (void*)Marshal.GetFunctionPointerForDelegate(fTimer));
		try
		{
			Assert.True(oShell.NewReport(""));
		}
		finally
		{
			W.KillTimer(null, nTimer);
			// Keeps the delegate reachable until the timer is killed, so the function pointer
			// handed to SetTimer stays valid.
			GC.KeepAlive(fTimer);
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		}
		var oDesigner = (rpDesigner)oShell.GetActiveMDIChild();
		rpSection oSection = oDesigner.Section;
		Assert.Equal(new[] { -1, 500, 1001, 1002 }, BandTypes(oSection));
		rpBand oBody = Band(oSection, 500);
		// The start point is 40 pixels right of the work area's left edge and 10 pixels below the
		// top of the body band, in device units.
		int x = oDesigner.WorkArea.Left + 40, y = oBody.nDevicePosition + 10;

		// For each tool: select it by its method name through reflection, press, drag 60 by 30
		// pixels, release; the new object is the last in aObjList, and its width must be
		// DeviceX2TWIPS(60) within 30 TWIPS. x moves 100 pixels each time, so the shapes start at
		// x0, x0 + 100 and x0 + 200 and never overlap.
		foreach (var (cTool, oType) in new[] { ("Menu_SelectToolRectangle", typeof(rpRectangle)), ("Menu_SelectToolEllipse", typeof(rpEllipse)), ("Menu_SelectToolLine", typeof(rpLine)) })
		{
			typeof(rpSection).GetMethod(cTool).Invoke(oSection, null);
			W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, MK_LBUTTON, MakeLParam(x, y));
			W.SendMessage(oDesigner.Handle(), WM_MOUSEMOVE, MK_LBUTTON, MakeLParam(x + 60, y + 30));
			W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x + 60, y + 30));
			var oObj = (rpRectangle)__Usual.ToObject(RT.ATail(oBody.aObjList));
			Assert.Equal(oType, oObj.GetType());
			Assert.InRange(oObj.AbsWidth, WelnoRix.Functions.DeviceX2TWIPS(60) - 30, WelnoRix.Functions.DeviceX2TWIPS(60) + 30);
			x += 100;
		}
		Assert.Equal(3u, RT.ALen(oBody.aObjList));

		oSection.Menu_SelectToolPointer();
		// x is now x0 + 300, so x - 100 + 30 is 30 pixels into the line, which runs from (x0 +
		// 200, y) to (x0 + 260, y + 30); the point (x0 + 230, y + 15) lies exactly on it.
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, MK_LBUTTON, MakeLParam(x - 100 + 30, y + 15));   // on the line drawn last
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x - 100 + 30, y + 15));
		Assert.IsType<rpLine>(oSection.oLastSelected);
		Assert.Equal(1u, RT.ALen(oSection.aSelected));

		// the rectangle drawn first, dragged 48 pixels to the right
		var oRect = (rpRectangle)__Usual.ToObject(oBody.aObjList[0]);
		// x0 is the first shape's start again; two moves of 24 pixels each make the 48-pixel drag.
		int nLeft = oRect.AbsLeft, x0 = oDesigner.WorkArea.Left + 40;
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, MK_LBUTTON, MakeLParam(x0 + 30, y + 15));
		W.SendMessage(oDesigner.Handle(), WM_MOUSEMOVE, MK_LBUTTON, MakeLParam(x0 + 54, y + 15));
		W.SendMessage(oDesigner.Handle(), WM_MOUSEMOVE, MK_LBUTTON, MakeLParam(x0 + 78, y + 15));
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x0 + 78, y + 15));
		Assert.Same(oRect, oSection.oLastSelected);
		Assert.InRange(oRect.AbsLeft - nLeft, WelnoRix.Functions.DeviceX2TWIPS(48) - 30, WelnoRix.Functions.DeviceX2TWIPS(48) + 30);

		// a lasso around all three from an empty place of the band selects them
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONDOWN, MK_LBUTTON, MakeLParam(x0 - 20, y + 50));
		// The lasso runs from (x0 - 20, y + 50) to (x0 + 300, y - 5), enclosing all three shapes,
		// which lie between x0 and x0 + 260 and between y and y + 30.
		W.SendMessage(oDesigner.Handle(), WM_MOUSEMOVE, MK_LBUTTON, MakeLParam(x, y - 5));
		W.SendMessage(oDesigner.Handle(), WM_LBUTTONUP, 0, MakeLParam(x, y - 5));
		Assert.Equal(3u, RT.ALen(oSection.aSelected));
		W.SendMessage(oDesigner.Handle(), 0x000F /* WM_PAINT */, 0, 0);       // paints the section's objects
		oShell.EndWindow();
	}

	[Fact]
	public void TwipsAndDeviceUnitsConvertBothWays()
	{
		// 96 pixels are turned into TWIPS and back, and must give 96 again.
		int nTwips = WelnoRix.Functions.DeviceX2TWIPS(96);
		Assert.Equal(96, WelnoRix.Functions.TWIPS2DeviceX(nTwips));
		var oReport = new rpReport(new __Usual[0]);
		var oSection = new rpSection(new __Usual[] { oReport, 7 });
		rpBand oBand = Band(oSection, 500);
		// With the band at device position 40, the object-to-device translation adds 40 to the
		// converted Y, and XlateDevicePoint2Obj has to take it off again to give back the original
		// TWIPS point.
		oBand.nDevicePosition = 40;
		cPoint oDevice = oSection.XlateObjPoint2Device(oBand, new cPoint(nTwips, nTwips));
		cPoint oBack = oSection.XlateDevicePoint2Obj(oDevice, oBand);
		Assert.Equal(new[] { nTwips, nTwips }, new[] { oBack.X, oBack.Y });
		Assert.Equal(40 + WelnoRix.Functions.TWIPS2DeviceY(nTwips), oDevice.Y);
	}

	[Fact]
	public void HitTestFindsTheTopObjectAndSendToBackChangesIt()
	{
		var oReport = new rpReport(new __Usual[0]);
		var oSection = new rpSection(new __Usual[] { oReport, 7 });
		rpBand oBand = Band(oSection, 500);
		// The rectangle covers 0 to 1440 TWIPS on both axes and the ellipse 720 to 2160; (1000,
		// 1000) lies in both, (100, 100) only in the rectangle, and (5000, 100) in neither.
		var oLower = new rpRectangle(oBand, new cPoint(0, 0), new cDimension(1440, 1440));
		var oUpper = new rpEllipse(oBand, new cPoint(720, 720), new cDimension(1440, 1440));
		oBand.AddDrawObject(oLower);
		oBand.AddDrawObject(oUpper);
		object oHit = null;
		Assert.True(oBand.HitTestObject(new cPoint(1000, 1000), ref oHit));
		Assert.Same(oUpper, oHit);                                  // the later object lies on top
		Assert.True(oBand.HitTestObject(new cPoint(100, 100), ref oHit));
		Assert.Same(oLower, oHit);
		Assert.False(oBand.HitTestObject(new cPoint(5000, 100), ref oHit));

		// Send2Back acts on the selected object, so the ellipse is selected first; after that the
		// rectangle is the one on top at (1000, 1000).
		oUpper.Select(true, null);
		oBand.Send2Back();
		Assert.True(oBand.HitTestObject(new cPoint(1000, 1000), ref oHit));
		Assert.Same(oLower, oHit);
		Assert.Equal(9, oUpper.HitStretchPoint(new cPoint(2160, 2160)));    // bottom-right handle of the selected one
	}
}
