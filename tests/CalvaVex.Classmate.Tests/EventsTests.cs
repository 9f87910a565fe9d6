/*
 * Exercises the library's common dialogs, its INI file, its message decoding and its bounding box,
 * with a cSDI subclass whose overrides record the last event of each kind. The message tests send
 * a raw Windows message with SendMessage and then read the decoded fields back from that subclass.
 * The file dialogs are steered through the process-wide WIN32STUB_FILEDIALOG variable, which is
 * cleared in a finally block so the dialogs that follow take their cancelling path. MakeLParam
 * packs two coordinates into an lParam the way the decoders unpack them.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The common dialogs, the INI file, and the rules under them: the decoding of the messages into
// events and the bounding box arithmetic.
public unsafe class EventsTests
{
	const uint WM_KEYDOWN = 0x0100, WM_CHAR = 0x0102, WM_HSCROLL = 0x0114, WM_MOUSEMOVE = 0x0200, WM_LBUTTONUP = 0x0202;
	const uint MK_RBUTTON = 0x0002, MK_SHIFT = 0x0004, VK_F2 = 0x71;
	const uint SB_LINEUP = 0, SB_PAGEDOWN = 3, SB_THUMBTRACK = 5, WM_DROPFILES = 0x0233;

	// the shell's part of a drop (stubs/win32/shell32.c): an HDROP naming the files
	[DllImport("libwin32.so")]
	static extern IntPtr W32StubDropFiles(IntPtr hWnd, string cFiles, int x, int y);

	/// <summary>
	/// Each override stores its event and returns 0. A field holds only the latest event of its
	/// kind, so each assertion must follow the SendMessage that produced it.
	/// </summary>
	class Shell : cSDI
	{
		public cMouseEvent oMouse;
		public cKeyEvent oKey;
		public __Array aDropped;
		public int nToPosition = -1;
		public int nType = -1;

		public override int OnMouseButtonUp(cMouseEvent oEvent) { oMouse = oEvent; return 0; }
		public override int OnMouseMove(cMouseEvent oEvent) { oMouse = oEvent; return 0; }
		public override int OnKeyDown(cKeyEvent oEvent) { oKey = oEvent; return 0; }
		public override int OnKeyChar(cKeyEvent oEvent) { oKey = oEvent; return 0; }
		public override int OnDropFiles(cFileDropEvent oEvent) { aDropped = oEvent.Files; return 0; }

		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{
			nType = oEvent.Type;
			nToPosition = oEvent.ToPosition;
			return 0;
		}
	}

	/// <summary>
	/// The low word is masked to 16 bits, so a negative x keeps only its two's-complement low half.
	/// For example, MakeLParam(-5, 300) gives 0x012CFFFB, and the decoder must sign-extend 0xFFFB
	/// back to -5.
	/// </summary>
	static int MakeLParam(int nLow, int nHigh)
	{
		return (nLow & 0xFFFF) | (nHigh << 16);
	}

	[Fact]
	public void FileDialogsReturnTheChosenFileTheOthersAnswerAsACancellingUser()
	{
		var oShell = new Shell();
		string cFile = Path.Combine(Path.GetTempPath(), "EventsTests", "Report 1.rpt");
		// While the variable is set, both file dialogs return this path as the user's choice,
		// replacing whatever File held before ("old.rpt" for the save dialog).
		Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", cFile);
		try
		{
			var oOpen = new cOpenFileDialog(oShell);
			oOpen.Caption = "Open report";
			oOpen.InitialDirectory = Path.GetTempPath();
			oOpen.Filters = new __Array((__Usual)new __Array("Reports", "*.rpt"), (__Usual)new __Array("All files", "*.*"));
			Assert.True(oOpen.Show());
			Assert.Equal(cFile, oOpen.File);

			var oSave = new cSaveFileDialog(oShell);
			oSave.DefaultExtension = ".rpt";
			oSave.File = "old.rpt";
			Assert.True(oSave.Show(1));
			Assert.Equal(cFile, oSave.File);

			// With the variable cleared, the dialog answers as cancelled, so Show returns false.
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
			Assert.False(new cOpenFileDialog(oShell).Show());
		}
		finally
		{
			// This is cleared again here even when an assertion failed, because the variable is
			// process-wide and would make later dialogs in the run succeed.
			Environment.SetEnvironmentVariable("WIN32STUB_FILEDIALOG", null);
		}

		// the caller's cancel path: nothing chosen, no error, the values it gave stay
		var oColorDlg = new cColorDialog(oShell);
		// cColor(255, 0, 0) has ColorRef 0x0000FF because a COLORREF keeps red in its low byte.
		// After the cancelled Show the colour is unchanged and Error stays 0, which tells a cancel
		// apart from a failure.
		oColorDlg.Color = new cColor(255, 0, 0);
		Assert.False(oColorDlg.Show(1));
		Assert.Equal(0u, oColorDlg.Error);
		Assert.Equal(0x0000FFu, oColorDlg.Color.ColorRef);

		var oFont = new cFont(__Usual._NIL, 8, "MS Sans Serif");
		var oFontDlg = new cFontDialog(oShell);
		oFontDlg.Font = oFont;
		Assert.False(oFontDlg.Show(1));
		// This checks for the same object, not an equal one: the cancelled font dialog keeps the
		// very cFont it was given.
		Assert.Same(oFont, oFontDlg.Font);

		Assert.False(new cFindDialog(oShell).Show(1));
		Assert.False(new cReplaceDialog(oShell).Show(1));

		var oFolderDlg = new cBrowseFolderDialog(oShell);
		oFolderDlg.Directory = "/tmp";
		Assert.False(oFolderDlg.Show());
		Assert.Equal("/tmp", oFolderDlg.Directory);
	}

	[Fact]
	public void IniFileWritesAndReadsBackValuesAndSections()
	{
		// A fresh folder per run means a file left by an earlier run cannot supply values.
		string cDir = Path.Combine(Path.GetTempPath(), "EventsTests" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(cDir);
		try
		{
			var oIni = new cIniFile(Path.Combine(cDir, "RpWin.INI"));
			Assert.True(oIni.WriteString("Environment", "SetAnsi", "ON"));
			oIni.WriteString("Environment", "SetEpoch", "1980");
			oIni.WriteString("Environment", "UnitOfMeasure", "cm");
			oIni.WriteString("QuickFiles", "QF1", "a.rpt");
			oIni.WriteString("QuickFiles", "QF2", "b.rpt");
			// Writing a key again replaces its value, so SetAnsi reads back as OFF.
			oIni.WriteString("Environment", "SetAnsi", "OFF");

			// the same file under another case of its name, sections and keys in any case
			var oRead = new cIniFile(Path.Combine(cDir, "RPWIN.ini"));
			// The file name, section and key are all matched regardless of case, so this reader
			// sees the file written above.
			Assert.False(oRead.GetLogic("ENVIRONMENT", "setansi", true));
			// An absent key gives the default passed in, here true; GetInt and GetString below do
			// the same for a missing section or key.
			Assert.True(oRead.GetLogic("Environment", "WarnOnExit", true));
			Assert.Equal(1980, oRead.GetInt("Environment", "SetEpoch", 1950));
			Assert.Equal(100, oRead.GetInt("Engine", "Yield", 100));
			// GetStringUpper upper-cases the stored "cm".
			Assert.Equal("CM", oRead.GetStringUpper("Environment", "UnitOfMeasure", ""));
			Assert.Equal("x", oRead.GetString("Environment", "TempPath", "x"));

			// GetSection returns one row per key, with the key in column 0 and the value in column
			// 1, in the order written, so row 1 is QF2.
			__Array aFiles = oRead.GetSection("QuickFiles");
			Assert.Equal(2u, VulcanRTFuncs.Functions.ALen(aFiles));
			Assert.Equal("QF2", (string)aFiles.__GetElement(1, 0));
			Assert.Equal("b.rpt", (string)aFiles.__GetElement(1, 1));

			// Deleting a section leaves an empty array for it and keeps the keys of the other
			// sections.
			Assert.True(oIni.DeleteSection("QuickFiles"));
			Assert.Equal(0u, VulcanRTFuncs.Functions.ALen(oIni.GetSection("QuickFiles")));
			Assert.Equal(1980, oIni.GetInt("Environment", "SetEpoch", 0));
		}
		finally
		{
			Directory.Delete(cDir, true);
		}
	}

	[Fact]
	public void MouseKeyAndDropMessagesDecodeIntoTheirEvents()
	{
		var oShell = new Shell();
		// SendMessage reaches the shell's window procedure synchronously, so the recorded event is
		// already set when each call below returns.
		void* h = oShell.Handle();

		// a release of the left button left of the client area: signed position, the button of the message
		W.SendMessage(h, WM_LBUTTONUP, 0, MakeLParam(-5, 300));
		Assert.Equal(-5, oShell.oMouse.Position.X);
		Assert.Equal(300, oShell.oMouse.Position.Y);
		// The button comes from the message itself, a left-button release; wParam is 0 here.
		Assert.True(oShell.oMouse.IsLeftButton);
		Assert.False(oShell.oMouse.IsRightButton);

		// For a move, the buttons come from wParam's MK_ flags: right button and Shift are set,
		// left is not.
		W.SendMessage(h, WM_MOUSEMOVE, MK_RBUTTON | MK_SHIFT, MakeLParam(7, 8));
		Assert.False(oShell.oMouse.IsLeftButton);
		Assert.True(oShell.oMouse.IsRightButton);
		Assert.True(oShell.oMouse.IsShiftButton);

		W.SendMessage(h, WM_KEYDOWN, VK_F2, 0x003C0003);   // repeat count 3, scan code 0x3C
		Assert.Equal(VK_F2, oShell.oKey.KeyCode);
		Assert.Equal(3, oShell.oKey.RepeatCount);
		W.SendMessage(h, WM_CHAR, 'a', 1);
		Assert.Equal((uint)'a', oShell.oKey.ASCIIChar);

		// The stub builds an HDROP from newline-separated paths. Both names, including the one
		// with a space, come back in order in aDropped.
		IntPtr hDrop = W32StubDropFiles(IntPtr.Zero, "/tmp/a.rpt\n/tmp/Report 2.rpt", 10, 10);
		W.SendMessage(h, WM_DROPFILES, (uint)(long)hDrop, 0);
		Assert.Equal(2u, VulcanRTFuncs.Functions.ALen(oShell.aDropped));
		Assert.Equal("/tmp/Report 2.rpt", (string)oShell.aDropped.__GetElement(1));
	}

	[Fact]
	public void ScrollMessagesGiveThePositionTheScrollBarMovesTo()
	{
		var oShell = new Shell();
		// The bar has range 0..50, page size 10 and position 20. Each event reports the position
		// the bar would move to, worked out from the bar's current position.
		var oBar = new cHorizontalScrollBar(oShell, 10u, new cPoint(0, 0), new cDimension(200, 17));
		oBar.Range = new cRange(0, 50);
		oBar.PageSize = 10;
		oBar.Position = 20;
		int hBar = (int)(IntPtr)oBar.Handle();

		W.SendMessage(oShell.Handle(), WM_HSCROLL, SB_PAGEDOWN, hBar);
		// SB_PAGEDOWN is type 3, and 20 plus the page size of 10 gives 30.
		Assert.Equal(3, oShell.nType);
		Assert.Equal(30, oShell.nToPosition);
		W.SendMessage(oShell.Handle(), WM_HSCROLL, SB_LINEUP, hBar);
		// The page-down event did not change the bar's Position, so a line up goes from 20 to 19.
		Assert.Equal(19, oShell.nToPosition);
		// For SB_THUMBTRACK the target position, 45, travels in the high word of wParam.
		W.SendMessage(oShell.Handle(), WM_HSCROLL, SB_THUMBTRACK | (45u << 16), hBar);
		Assert.Equal(45, oShell.nToPosition);

		oBar.Position = 45;
		// From 45, a page down would give 55, which is clamped to the range's top of 50.
		W.SendMessage(oShell.Handle(), WM_HSCROLL, SB_PAGEDOWN, hBar);
		Assert.Equal(50, oShell.nToPosition);                 // kept within the range
	}

	[Fact]
	public void BoundingBoxArithmeticOnAReversedBox()
	{
		// spanned by a drag from bottom right to top left
		var oBox = new cBoundingBox();
		// Left is 100, Top 80, Right 20 and Bottom 10. The Abs properties give the normalized box,
		// 20..100 by 10..80, while Width keeps the sign: 20 - 100 = -80.
		oBox.Set(100, 80, 20, 10);
		Assert.Equal(20, oBox.AbsLeft);
		Assert.Equal(10, oBox.AbsTop);
		Assert.Equal(80, oBox.AbsWidth);
		Assert.Equal(70, oBox.AbsHeight);
		Assert.Equal(-80, oBox.Width);
		// PointInside uses the edges as stored, so a reversed box contains nothing; AbsPointInside
		// tests the normalized box.
		Assert.False(oBox.PointInside(new cPoint(50, 50)));
		Assert.True(oBox.AbsPointInside(new cPoint(50, 50)));

		oBox.AbsWidth = 30;                                     // moves the right-most edge, here Left
		// The left-most edge stays at 20, and the right-most one, stored in Left, becomes 20 + 30
		// = 50.
		Assert.Equal(50, oBox.Left);
		Assert.Equal(20, oBox.Right);

		// The join works on a clone, so oBox is left unchanged for the Normalize below.
		var oJoined = (cBoundingBox)oBox.Clone();
		// The union comes out normalized. x spans min(20, 0) = 0 to max(50, 10) = 50, and y spans
		// min(10, 60) = 10 to max(80, 60 + 40) = 100.
		oJoined.Join(new cBoundingBox(new cPoint(0, 60), new cDimension(10, 40)));
		Assert.Equal(new[] { 0, 10, 50, 100 }, new[] { oJoined.Left, oJoined.Top, oJoined.Right, oJoined.Bottom });

		oBox.Normalize();
		Assert.Equal(new[] { 20, 10, 50, 80 }, new[] { oBox.Left, oBox.Top, oBox.Right, oBox.Bottom });
		// Once normalized, the bottom-right corner (50, 80) counts as inside.
		Assert.True(oBox.PointInside(new cPoint(50, 80)));
		Assert.Equal(30, oBox.Size.Width);
		Assert.Equal(20, oBox.Origin.X);
	}
}
