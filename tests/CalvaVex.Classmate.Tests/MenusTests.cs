using System;
using CalvaVex.Classmate;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// A shell window with a menu, an accelerator table, a toolbar and a status bar; a list view with columns
// and items. Input arrives as the messages a user's mouse and keyboard send.
public unsafe class MenusTests : IDisposable
{
	// a closed shell (cSDI) posts WM_QUIT to this thread: taken here, it would end a later test's loop on it
	public void Dispose()
	{
		Vulcan.VO._winMSG sMsg;
		while (W.PeekMessage(&sMsg, null, 0x0012, 0x0012, 1)) { }
	}

	const uint WM_COMMAND = 0x0111, WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202;
	const uint VK_CONTROL = 0x11, ID_OPEN = 101, ID_SAVE = 102;

	class Shell : cSDI
	{
		public int nOpened, nSaved, nListClicks, nListSelects;

		public void Menu_FileOpen() { nOpened++; }
		public void Menu_FileSave() { nSaved++; }

		public override int OnControlClick(cControlClickEvent oEvent)
		{
			if (oEvent.Control is cListView)
			{
				nListClicks++;
			}
			return base.OnControlClick(oEvent);
		}

		public override int OnListViewItemSelect(cListViewItemSelectEvent oEvent)
		{
			nListSelects++;
			return 0;
		}
	}

	// File > Open, Save: one cMenuItem object, changed and added again as the library's callers do
	static cMenu ShellMenu(Shell oShell)
	{
		var oFile = new cPopupMenu(oShell);
		var oItem = new cMenuItem();
		oItem.MenuID = ID_OPEN; oItem.Caption = "&Open"; oItem.Description = "Opens a file"; oItem.symCommand = new __Symbol("MENU_FILEOPEN");
		oFile.AddItem(oItem);
		oItem.MenuID = ID_SAVE; oItem.Caption = "&Save"; oItem.Description = "Saves the file"; oItem.symCommand = new __Symbol("MENU_FILESAVE");
		oFile.AddItem(oItem);
		var oMenu = new cMenu(oShell);
		var oTop = new cMenuItem();
		oTop.Caption = "&File"; oTop.ChildMenu = oFile;
		oMenu.AddItem(oTop);
		return oMenu;
	}

	static void Click(void* hWnd, int x, int y)
	{
		int lParam = (y << 16) | x;
		W.SendMessage(hWnd, WM_LBUTTONDOWN, 1, lParam);
		W.SendMessage(hWnd, WM_LBUTTONUP, 0, lParam);
	}

	[Fact]
	public void MenuAcceleratorAndToolbarReachTheShellsMenuMethodsAndTheStatusBarShowsItsText()
	{
		var oApp = new cApp();
		var oShell = new Shell();
		oShell.Menu = ShellMenu(oShell);
		var oAccel = new cAccelerator();
		oAccel.AddAccelerator(ID_OPEN, 'O', true, false, false);
		oShell.Accelerator = oAccel;
		var oToolbar = new cToolbar(oShell);
		var oButton = new cToolBarItem();
		oButton.MenuID = (int)ID_SAVE; oButton.ButtonStyle = cToolbar.TBSTYLE_BUTTON; oButton.ButtonState = cToolbar.TBSTATE_ENABLED;
		Assert.True(oToolbar.AddItem(oButton));
		oShell.ToolBar = oToolbar;
		var oStatusBar = new cStatusBar(oShell);
		oShell.StatusBar = oStatusBar;
		oShell.Show(1);

		// the menu command, as Windows sends it when the user chooses File > Open
		W.SendMessage(oShell.Handle(), WM_COMMAND, ID_OPEN, 0);
		Assert.Equal(1, oShell.nOpened);
		Assert.Equal("Opens a file", oShell.Menu.GetItemAttributes(ID_OPEN, false).Description);

		// Ctrl+O typed: the application's loop translates it into the same command
		W.PostMessage(oShell.Handle(), WM_KEYDOWN, VK_CONTROL, 0);
		W.PostMessage(oShell.Handle(), WM_KEYDOWN, 'O', 0);
		W.PostMessage(oShell.Handle(), WM_KEYUP, 'O', 0);
		W.PostMessage(oShell.Handle(), WM_KEYUP, VK_CONTROL, 0);
		oApp.ExecWhileEvents();
		Assert.Equal(2, oShell.nOpened);
		W.PostMessage(oShell.Handle(), WM_KEYDOWN, 'O', 0);          // without Ctrl: no command
		oApp.ExecWhileEvents();
		Assert.Equal(2, oShell.nOpened);

		// a click on the toolbar's button runs the menu command of the button's ID
		Click(oToolbar.Handle(), 5, 5);
		Assert.Equal(1, oShell.nSaved);
		// a menu item disabled in code is disabled on the toolbar too, whose button then does nothing
		oShell.Menu.EnableItem(ID_SAVE, false, false);
		Assert.True(oShell.Menu.IsDisabled(ID_SAVE, false));
		Assert.False(oToolbar.IsEnabled(ID_SAVE));
		Click(oToolbar.Handle(), 5, 5);
		Assert.Equal(1, oShell.nSaved);

		oStatusBar.PermanentText = "Ready";
		Assert.Equal("Ready", oStatusBar.Caption);
		oShell.EndWindow();
	}

	[Fact]
	public void ContextMenuCommandReachesTheItemsObjectWhileTheMenuIsShown()
	{
		var oShell = new Shell();
		var oTarget = new Shell();
		var oPopup = new cPopupMenu(oShell);
		var oItem = new cMenuItem();
		oItem.MenuID = 799; oItem.Caption = "Open"; oItem.InvokeOn = oTarget; oItem.symCommand = new __Symbol("MENU_FILEOPEN");
		oPopup.AddItem(oItem);
		Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", "799");     // the stand-in's user picks item 799
		try
		{
			Assert.True(oPopup.ShowAsPopup(oShell, new cPoint(10, 10)));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_POPUPMENU", null);
		}
		Assert.Equal(1, oTarget.nOpened);
		Assert.Equal(0, oShell.nOpened);
		Assert.Null(oShell.ActiveContextMenu);
		Assert.False(oPopup.ShowAsPopup(oShell, null));                     // nothing picked
		oPopup.Destroy();
		oShell.EndWindow();
		oTarget.EndWindow();
	}

	[Fact]
	public void ListViewKeepsColumnsAndItemsAndTellsItsOwnerOfAClick()
	{
		var oShell = new Shell();
		var oList = new cListView(oShell, 100, new cPoint(0, 0), new cDimension(300, 200));
		foreach (string cCaption in new[] { "Name", "Age" })
		{
			var oCol = new cListViewColumn();
			oCol.Caption = cCaption; oCol.Width = 100;
			oList.AddColumn(oCol);
		}
		var oItem = new cListViewItem();
		oItem.AddText("Anna"); oItem.AddText("31"); oItem.Value = 7;
		oList.AddItem(oItem);
		oItem = new cListViewItem();
		oItem.AddText("Ben"); oItem.AddText("42"); oItem.Value = "b";
		oList.AddItem(oItem);

		Assert.Equal(2, oList.ItemCount);
		Assert.Equal("Age", oList.GetColumn(1).Caption);
		cListViewItem oRead = oList.GetItem(1);
		Assert.Equal("Ben", (string)oRead.aText.__GetElement(0));
		Assert.Equal("42", (string)oRead.aText.__GetElement(1));
		Assert.Equal(7, (int)oList.GetItemValue(0));
		Assert.Equal(1, oList.Seek(-1, "ben", true).ItemIndex);
		Assert.Equal(1, oList.GetNextItem(-1, 2).ItemIndex);          // LVNI_SELECTED

		oShell.nListSelects = 0;
		Click(oList.Handle(), 10, 20 + 4);                             // below the header, on the first row
		Assert.Equal(1, oShell.nListClicks);
		Assert.True(oShell.nListSelects > 0);
		Assert.Equal(0, oList.GetNextItem(-1, 2).ItemIndex);
		oShell.EndWindow();
	}
}
