/*
 * Checks a data browser bound to an in-memory array server. Record moves flow both ways between
 * the two, an edited cell is written back to the server, and a multi-select browser selects the
 * rows it moves to. Column pictures and automatic widths come from the server. It also checks that
 * registry values round-trip through a file named by an environment variable, which the test
 * resets afterwards, and where the array server's record pointer stops. Each test builds its own
 * server from Rows().
 */
using System;
using System.IO;
using CalvaVex.Classmate;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The data browser on an array server, the array server's navigation and the registry.
public unsafe class BrowserTests
{
	/// <summary>
	/// Message and key codes sent through SendMessage to drive the browser as a user would;
	/// SB_LINEDOWN travels as the wParam of WM_VSCROLL.
	/// </summary>
	const uint WM_KEYDOWN = 0x0100, WM_VSCROLL = 0x0115, VK_RETURN = 0x0D, VK_DOWN = 0x28, SB_LINEDOWN = 1;

	/// <summary>
	/// Five two-field records (name, age). Server record numbers run 1..5 while browser row numbers
	/// run 0..4, so record 5 is row 4. The longest name, at four characters, sets FieldWidth(1).
	/// </summary>
	static __Array Rows()
	{
		return new __Array(
			(__Usual)new __Array("Anna", 31), (__Usual)new __Array("Ben", 42), (__Usual)new __Array("Cleo", 27),
			(__Usual)new __Array("Dan", 55), (__Usual)new __Array("Eve", 19));
	}

	/// <summary>
	/// Owner window the browser lives in; it counts the cell-selection notifications the browser
	/// sends to it.
	/// </summary>
	class Owner : cSDI
	{
		public int nSelectionChanges;

		public override int OnDataBrowserCellSelectionChange(cDataBrowserCellSelectionChangeEvent oEvent)
		{
			nSelectionChanges++;
			return 0;
		}
	}

	/// <summary>
	/// Server is assigned before AutoLayout; after layout the tests expect one column per server
	/// field, as ColumnCount 2 shows.
	/// </summary>
	static cDataBrowser NewBrowser(IDataServer oServer, bool lMultiSelect = false)
	{
		var oOwner = new Owner();
		cDataBrowser oBrowser = lMultiSelect
			? new cMultiSelectDataBrowser(oOwner, 100u, new cPoint(0, 0), new cDimension(300, 200))
			: new cDataBrowser(oOwner, 100u, new cPoint(0, 0), new cDimension(300, 200));
		oBrowser.Server = oServer;
		oBrowser.AutoLayout();
		return oBrowser;
	}

	[Fact]
	public void BrowserShowsTheRowsFollowsTheServerAndWritesEditsBack()
	{
		var oServer = new cArrayServer(Rows());
		cDataBrowser oBrowser = NewBrowser(oServer);

		// GetCellText takes zero-based (row, column); the age is trimmed because the numeric cell
		// text may be padded.
		Assert.Equal(2u, oBrowser.ColumnCount);
		Assert.Equal("Anna", oBrowser.GetCellText(0, 0));
		Assert.Equal("42", oBrowser.GetCellText(1, 1).Trim());
		Assert.Equal("Eve", oBrowser.GetCellText(4, 0));

		// the user moves the browser: the server's record follows
		W.SendMessage(oBrowser.Handle(), WM_KEYDOWN, VK_DOWN, 0);
		// From record 1, VK_DOWN gives record 2; the scroll line then gives record 3, which is
		// zero-based row 2.
		Assert.Equal(2, oServer.RecNo);
		W.SendMessage(oBrowser.Handle(), WM_VSCROLL, SB_LINEDOWN, 0);
		Assert.Equal(3, oServer.RecNo);
		Assert.Equal(2, oBrowser.CurrentRowNo);

		// the program moves the server: the browser follows
		oServer.Goto(5u);
		// The browser is refreshed after the program moves the server, and then reports record 5
		// on its last row, 4.
		oBrowser.Refresh();
		Assert.Equal(5, oBrowser.RecNo);
		Assert.Equal(4, oBrowser.CurrentRowNo);

		// a cell of the focused browser edited and ended with Enter is written to the server
		oBrowser.SetFocus();
		// Focus is set first; the editor opens on the current cell, record 5, column 0.
		Assert.True(oBrowser.EditBegin());
		Assert.NotNull(oBrowser.Edit);
		oBrowser.Edit.TextValue = "Eva";
		W.SendMessage(oBrowser.Edit.Handle(), WM_KEYDOWN, VK_RETURN, 0);
		Assert.Null(oBrowser.Edit);
		Assert.Equal("Eva", (string)oServer.FieldGet(1u));
		Assert.Equal("Eva", oBrowser.GetCellText(4, 0));
	}

	[Fact]
	public void MultiSelectBrowserSelectsTheRecordsItMovesTo()
	{
		var oServer = new cArrayServer(Rows());
		// The cast holds because lMultiSelect true makes NewBrowser create a
		// cMultiSelectDataBrowser.
		var oBrowser = (cMultiSelectDataBrowser)NewBrowser(oServer, true);

		W.SendMessage(oBrowser.Handle(), WM_KEYDOWN, VK_DOWN, 0);
		Assert.Equal(2, oServer.RecNo);
		Assert.True(oBrowser.IsSelected(2));
		Assert.Equal(1u, oBrowser.SelectedItems);
		// SelectAll marks all five records but leaves the server on record 2.
		oBrowser.SelectAll();
		Assert.Equal(5u, oBrowser.SelectedItems);
		Assert.Equal(2, oServer.RecNo);
	}

	[Fact]
	public void RegistryValueWrittenIsReadBack()
	{
		// A unique temporary file per run keeps registry data apart between runs; the environment
		// variable points the registry calls at it.
		string cFile = Path.Combine(Path.GetTempPath(), "classmate-registry-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("WIN32STUB_REGISTRY", cFile);
		try
		{
			void* hKey;
			uint nDisposition;
			var oRegistry = new cRegistry();
			Assert.Equal(0, W.RegCreateKeyEx((void*)unchecked((int)0x80000001), new __Psz(@"Software\CalvaVex\Tests"), 0, IntPtr.Zero, 0, 0, null, &hKey, &nDisposition));
			Assert.True(oRegistry.SetValue(hKey, "LastUser", "Anna"));
			Assert.True(oRegistry.SetValue(hKey, "Count", 42));
			Assert.True(oRegistry.FlushKey(hKey));
			Assert.True(oRegistry.CloseKey(hKey));

			Assert.Equal(0, W.RegCreateKeyEx((void*)unchecked((int)0x80000001), new __Psz(@"Software\CalvaVex\Tests"), 0, IntPtr.Zero, 0, 0, null, &hKey, &nDisposition));
			// The second create on the same path finds the key written above.
			Assert.Equal(2u, nDisposition);                                  // REG_OPENED_EXISTING_KEY
			// The value is found under a lower-case name, so lookup ignores case.
			Assert.Equal("Anna", (string)oRegistry.GetValue(hKey, "lastuser"));
			Assert.Equal(42, (int)oRegistry.GetValue(hKey, "Count"));
			Assert.Equal(1u, oRegistry.GetValueType(hKey, "LastUser"));      // REG_SZ
			Assert.True(VulcanRTFuncs.Functions.IsNil(oRegistry.GetValue(hKey, "Missing")));
			Assert.Equal(2, oRegistry.Error);                                // ERROR_FILE_NOT_FOUND
			oRegistry.CloseKey(hKey);
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_REGISTRY", null);
			File.Delete(cFile);
		}
	}

	[Fact]
	public void ColumnTakesItsPictureAndIsSizedFromTheServerWidth()
	{
		var oServer = new cArrayServer(Rows());
		cDataBrowser oBrowser = NewBrowser(oServer);
		oBrowser.DeleteAllColumns();

		// Size -1 lets the column size itself; the "@!" picture upper-cases, so Anna shows as
		// ANNA.
		var oColumn = new cDataBrowserColumn { Caption = "N", ServerCol = 1u, Picture = "@!", Size = -1 };
		Assert.Equal(0, oBrowser.AddColumn(oColumn));
		oBrowser.GoTop();
		Assert.Equal("ANNA", oBrowser.GetCellText(0, 0));
		// the widest of caption + 2 characters and the server's field width + 2 characters
		int nWidth = CalvaVex_Classmate_Gui.Functions.CalcTextWidth(oBrowser.Handle(), "AAAAAA", oBrowser.Font);
		Assert.Equal(nWidth, oBrowser.GetColumnWidth(0u));
	}

	[Fact]
	public void ArrayServerStopsAtBothEnds()
	{
		var oServer = new cArrayServer(Rows());
		// Skip(-1) on record 1 sets Bof but the record stays 1.
		oServer.Skip(-1);
		Assert.True(oServer.Bof);
		Assert.Equal(1, oServer.RecNo);
		oServer.Skip(2);
		Assert.False(oServer.Bof);
		Assert.Equal(3, oServer.RecNo);
		// From record 3, ten steps run past record 5, so Eof is set and RecNo is the row count
		// plus one.
		oServer.Skip(10);
		Assert.True(oServer.Eof);
		Assert.Equal(6, oServer.RecNo);                                      // past the last row, as a table
		oServer.Skip(-1);
		Assert.Equal(5, oServer.RecNo);
		oServer.GoTop();
		Assert.False(oServer.Eof);
		Assert.Equal(1, oServer.RecNo);
		// Only five records exist, so Goto(6) fails.
		Assert.False(oServer.Goto(6u));
		Assert.Equal(4, oServer.FieldWidth(1u));                             // the longest name
	}
}
