/*
 * Builds a dialog holding one control of each kind and checks that values set in code read back
 * through the controls' properties. It then drives the controls with window messages, the way a
 * user's typing and clicks arrive, and checks the dialog's overridden handlers in order through
 * the strings they append to aEvents. Further tests put a list box through inserts, deletes and
 * selection in both single and multiple selection styles. The last test runs a masked edit through
 * typing, backspace, cut and a numeric picture, tracing the text character by character.
 */
using System;
using System.Collections.Generic;
using CalvaVex.Classmate;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The controls of a dialog window: values set in code read back, a user's input reaches the owner's
// handlers; then the list box selection and masked edit picture rules.
public unsafe class ControlsTests
{
	/// <summary>
	/// LBN_SELCHANGE and CBN_SELCHANGE are notification codes; Notify puts them in the high word of
	/// WM_COMMAND's wParam.
	/// </summary>
	const uint WM_KEYDOWN = 0x0100, WM_CHAR = 0x0102, WM_COMMAND = 0x0111, BM_CLICK = 0x00F5, LB_SETCURSEL = 0x0186,
		CB_SETCURSEL = 0x014E, TCM_SETCURSEL = 0x130C, LBN_SELCHANGE = 1, CBN_SELCHANGE = 1, VK_BACK = 0x08;
	/// <summary>
	/// Style bit ORed into the second list box's style so that it allows multiple selection.
	/// </summary>
	const uint LBS_MULTIPLESEL = 0x0008;

	/// <summary>
	/// Dialog whose controls carry ids 101..110; these ids are what the logged events name.
	/// </summary>
	public class TestDialog : cDialog
	{
		public cSingleLineEdit oDCNameEdit;
		public cMaskedEdit oDCPhoneEdit;
		public cMultiLineEdit oDCNotesEdit;
		public cPushButton oCCOkBtn;
		public cCheckBox oDCActiveCheck;
		public cRadioButton oCCSmallBtn;
		public cRadioButton oCCLargeBtn;
		public cListBox oDCColorList;
		public cComboBox oDCSizeCombo;
		public cTabControl oDCTabs;
		/// <summary>
		/// Entries read "edit id", "click id", "select id" or "tab", in arrival order, so tests can
		/// compare exact sequences.
		/// </summary>
		public List<string> aEvents = new List<string>();
		public int nOk;

		public TestDialog() : base(__Usual._NIL, "CONTROLSTESTDLG", false)
		{
			oDCNameEdit = new cSingleLineEdit(this, 101, new cPoint(10, 10), new cDimension(120, 20));
			oDCPhoneEdit = new cMaskedEdit(this, 102, new cPoint(10, 40), new cDimension(120, 20));
			oDCNotesEdit = new cMultiLineEdit(this, 103, new cPoint(10, 70), new cDimension(120, 60));
			oCCOkBtn = new cPushButton(this, 104, new cPoint(150, 10), new cDimension(80, 24), "OK");
			oDCActiveCheck = new cCheckBox(this, 105, new cPoint(150, 40), new cDimension(80, 20), "Active");
			oCCSmallBtn = new cRadioButton(this, 106, new cPoint(150, 70), new cDimension(80, 20), "Small", 0x50030009u);
			oCCLargeBtn = new cRadioButton(this, 107, new cPoint(150, 95), new cDimension(80, 20), "Large");
			oDCColorList = new cListBox(this, 108, new cPoint(10, 140), new cDimension(120, 80));
			oDCSizeCombo = new cComboBox(this, 109, new cPoint(150, 140), new cDimension(80, 100));
			oDCTabs = new cTabControl(this, 110, new cPoint(10, 230), new cDimension(220, 60));
		}

		/// <summary>
		/// Run when the push button named oCCOkBtn is clicked; nOk counts the runs.
		/// </summary>
		public void OkBtn() { nOk++; }

		/// <summary>
		/// Each override logs and then calls the base, so the default handling still happens.
		/// </summary>
		public override int OnEditChange(cControlEvent oEvent) { aEvents.Add("edit " + oEvent.Control.ControlID); return base.OnEditChange(oEvent); }
		public override int OnControlClick(cControlClickEvent oEvent) { aEvents.Add("click " + oEvent.Control.ControlID); return base.OnControlClick(oEvent); }
		public override int OnListBoxSelect(cControlEvent oEvent) { aEvents.Add("select " + oEvent.Control.ControlID); return base.OnListBoxSelect(oEvent); }
		public override int OnTabControlSelectionChange(cTabControlSelectionChangeEvent oEvent) { aEvents.Add("tab"); return base.OnTabControlSelectionChange(oEvent); }
	}

	/// <summary>
	/// One WM_CHAR per character, with lParam 1, so the text goes through the control's own key
	/// handling rather than being assigned.
	/// </summary>
	static void Type(cControl oControl, string cKeys)
	{
		foreach (char c in cKeys)
		{
			W.SendMessage(oControl.Handle(), WM_CHAR, c, 1);
		}
	}

	// the notification that a user's pick sends to the owner: WM_COMMAND (code, id) from the control
	static void Notify(cWindow oOwner, cControl oControl, uint nCode)
	{
		// Example: list id 108 with code 1 gives wParam 108 | 1<<16 = 0x1006C; lParam carries the
		// control's handle.
		W.SendMessage(oOwner.Handle(), WM_COMMAND, (uint)oControl.ControlID | (nCode << 16), (int)(IntPtr)oControl.Handle());
	}

	[Fact]
	public void DialogControlsKeepTheirValuesAndTellTheOwnerWhatTheUserDid()
	{
		var oDlg = new TestDialog();

		// values set in code read back
		oDlg.oDCNameEdit.TextValue = "Anna";
		// The picture is set before the value; "@R" shows the literal while Value stays
		// unformatted, so "123456" displays as "123-456".
		oDlg.oDCPhoneEdit.Picture = "@R 999-999";
		oDlg.oDCPhoneEdit.Value = "123456";
		oDlg.oDCNotesEdit.TextValue = "one\r\ntwo";
		oDlg.oDCActiveCheck.Checked = true;
		oDlg.oCCLargeBtn.Pressed = true;
		oDlg.oDCColorList.FillUsing(new __Array((__Usual)new __Array("Red", 1), (__Usual)new __Array("Green", 2), (__Usual)new __Array("Blue", 3)));
		// Selecting by value: 2 is Green's value, at index 1.
		oDlg.oDCColorList.CurrentItemValue = 2;
		oDlg.oDCSizeCombo.AddItem("S", "small");
		oDlg.oDCSizeCombo.AddItem("L", "large");
		// Selecting by value "large" makes the displayed item "L".
		oDlg.oDCSizeCombo.CurrentItemValue = "large";
		var oPage1 = new cDialog(oDlg, "PAGE1", false);
		var oPage2 = new cDialog(oDlg, "PAGE2", false);
		oDlg.oDCTabs.AddTab("First", oPage1, -1);
		oDlg.oDCTabs.AddTab("Second", oPage2, -1);

		Assert.Equal("Anna", oDlg.oDCNameEdit.TextValue);
		Assert.Equal("123-456", oDlg.oDCPhoneEdit.TextValue);
		Assert.Equal("123456", (string)oDlg.oDCPhoneEdit.Value);
		Assert.Equal(2, oDlg.oDCNotesEdit.LineCount);
		Assert.True(oDlg.oDCActiveCheck.Checked);
		Assert.True(oDlg.oCCLargeBtn.Pressed);
		Assert.False(oDlg.oCCSmallBtn.Pressed);
		Assert.Equal("Green", oDlg.oDCColorList.CurrentItem);
		Assert.Equal(1, oDlg.oDCColorList.CurrentItemNo);
		Assert.Equal("L", oDlg.oDCSizeCombo.CurrentItem);
		Assert.Equal(2, oDlg.oDCTabs.TabCount);
		Assert.Same(oPage1, oDlg.oDCTabs.SelectedTabPage);
		// The selection takes start inclusive and end exclusive, so (1, 3) covers characters 1 and
		// 2 of "Anna", "nn".
		oDlg.oDCNameEdit.Selection = new cSelection(1, 3);
		Assert.Equal("nn", oDlg.oDCNameEdit.SelectedText);
		var oIconCtl = new cIconControl(oDlg, 111, new cPoint(240, 140), new cDimension(32, 32));
		oIconCtl.Icon = null;                                       // no icon: the control is emptied
		Assert.Null(oIconCtl.Icon);

		// a user's input reaches the owner's handlers
		oDlg.aEvents.Clear();
		oDlg.oDCNameEdit.TextValue = "";
		// Cleared again after emptying the field, so only events raised by the two typed
		// characters are compared, whatever assigning TextValue raised.
		oDlg.aEvents.Clear();
		Type(oDlg.oDCNameEdit, "Bo");
		Assert.Equal("Bo", oDlg.oDCNameEdit.TextValue);
		Assert.Equal(new[] { "edit 101", "edit 101" }, oDlg.aEvents);

		W.SendMessage(oDlg.oCCOkBtn.Handle(), BM_CLICK, 0, 0);
		Assert.Equal(1, oDlg.nOk);                                  // the push button runs the owner's method
		// The check box was checked in code, so the click clears it.
		W.SendMessage(oDlg.oDCActiveCheck.Handle(), BM_CLICK, 0, 0);
		Assert.False(oDlg.oDCActiveCheck.Checked);
		W.SendMessage(oDlg.oCCSmallBtn.Handle(), BM_CLICK, 0, 0);
		Assert.True(oDlg.oCCSmallBtn.Pressed);
		Assert.False(oDlg.oCCLargeBtn.Pressed);                    // its group's other button is released
		Assert.Contains("click 105", oDlg.aEvents);
		Assert.Contains("click 106", oDlg.aEvents);

		oDlg.aEvents.Clear();
		// The selection is moved by message and the change is then announced as a notification;
		// index 2 is Blue, with value 3.
		W.SendMessage(oDlg.oDCColorList.Handle(), LB_SETCURSEL, 2, 0);
		Notify(oDlg, oDlg.oDCColorList, LBN_SELCHANGE);
		Assert.Equal(new[] { "select 108" }, oDlg.aEvents);
		Assert.Equal(3, (int)oDlg.oDCColorList.CurrentItemValue);

		oDlg.aEvents.Clear();
		// Index 0 is "S", whose value is "small".
		W.SendMessage(oDlg.oDCSizeCombo.Handle(), CB_SETCURSEL, 0, 0);
		Notify(oDlg, oDlg.oDCSizeCombo, CBN_SELCHANGE);
		Assert.Equal(new[] { "select 109" }, oDlg.aEvents);
		Assert.Equal("small", (string)oDlg.oDCSizeCombo.CurrentItemValue);

		oDlg.aEvents.Clear();
		oDlg.oDCTabs.SelectedTab = 1;
		Assert.Same(oPage2, oDlg.oDCTabs.SelectedTabPage);
		Assert.True(oPage2.IsVisible());
		Assert.False(oPage1.IsVisible());
		Vulcan.VO._winRECT sRect;
		// The first tab's rectangle is read so that the click lands two pixels inside its top-left
		// corner; MAKELPARAM packs x low and y high.
		W.TabCtrl_GetItemRect(oDlg.oDCTabs.Handle(), 0, &sRect);     // a click on the first tab
		W.SendMessage(oDlg.oDCTabs.Handle(), 0x0201, 1, W.MAKELPARAM((ushort)(sRect.left + 2), (ushort)(sRect.top + 2)));
		Assert.Equal(new[] { "tab" }, oDlg.aEvents);
		Assert.True(oPage1.IsVisible());
		Assert.False(oPage2.IsVisible());
	}

	[Fact]
	public void ListBoxSelectionFollowsItsItemsInSingleAndMultipleSelection()
	{
		var oDlg = new TestDialog();
		cListBox oMulti = new cListBox(oDlg, 120, new cPoint(0, 0), new cDimension(100, 100), __Usual._NIL, 0x50A10001u | LBS_MULTIPLESEL);
		// Both lists get the same items and checks, so the item and value bookkeeping is tested in
		// each selection style.
		foreach (cListBox oList in new[] { oDlg.oDCColorList, oMulti })
		{
			oList.AddItem("a", "A");
			oList.AddItem("b", "B");
			oList.AddItem("c", "C");
			// Inserting "x" at index 1 shifts b to index 2 along with its value.
			oList.InsertItem("x", 1, "X");                          // a, x, b, c
			Assert.Equal("B", (string)oList.GetItemValue(2u));
			// Deleting index 0 shifts every later item, and its value, down by one.
			Assert.True(oList.DeleteItem(0u));                      // x, b, c: the values move with their items
			Assert.Equal("X", (string)oList.GetItemValue(0u));
			Assert.Equal("C", (string)oList.GetItemValue(2u));
			Assert.Equal(0, oList.SelectedItemCount);
			oList.CurrentItemNo = 2;
			Assert.Equal(2, oList.CurrentItemNo);
			Assert.Equal("c", oList.CurrentItem);
			Assert.Equal(1, oList.FindStringExact("b", -1));
		}

		// single selection: one item at most
		oDlg.oDCColorList.SelectedItems = new __Array(0, 1);
		Assert.Equal(new object[] { 0 }, ToList(oDlg.oDCColorList.SelectedItems));

		// multiple selection: the items chosen, in list order, with their values
		oMulti.ClearSelection();
		// Indexes given as 2, 0 are read back in list order, 0 then 2, with values X and C.
		oMulti.SelectedItems = new __Array(2, 0);
		Assert.Equal(2, oMulti.SelectedItemCount);
		Assert.Equal(new object[] { 0, 2 }, ToList(oMulti.SelectedItems));
		Assert.Equal(new object[] { "X", "C" }, ToList(oMulti.SelectedItemsValue));
		// Setting the current item on a multiple-selection list replaces the whole selection with
		// that item.
		oMulti.CurrentItemNo = 1;                                   // one item chosen alone
		Assert.Equal(new object[] { 1 }, ToList(oMulti.SelectedItems));
		oMulti.ClearSelection();
		Assert.Equal(0, oMulti.SelectedItemCount);
	}

	/// <summary>
	/// Turns an __Array into a List of strings and ints so that Assert.Equal can compare it with an
	/// object array; any element that is not a string is cast to int.
	/// </summary>
	static List<object> ToList(__Array a)
	{
		var l = new List<object>();
		for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(a); i++)
		{
			__Usual u = a.__GetElement(i);
			l.Add(VulcanRTFuncs.Functions.IsString(u) ? (object)(string)u : (object)(int)u);
		}
		return l;
	}

	[Fact]
	public void MaskedEditTakesOnlyWhatItsPictureAllows()
	{
		var oDlg = new TestDialog();
		cMaskedEdit oEdit = oDlg.oDCPhoneEdit;
		// 9 positions take digits and '-' is a literal; unfilled positions read as spaces.
		oEdit.Picture = "999-999";
		oEdit.CursorPosition = 0;

		// Trace: 1 and 2 fill positions 0 and 1, a is refused, 3 fills position 2, and the cursor
		// skips the literal at 3 to land on 4.
		Type(oEdit, "12a3");                                        // a letter is refused in a 9 position
		Assert.Equal("123-   ", oEdit.TextValue);                   // the literal is skipped
		Assert.Equal(4, oEdit.CursorPosition);
		Type(oEdit, "45");
		Assert.Equal("123-45 ", oEdit.TextValue);
		Assert.True(oEdit.Modified);

		// The cursor sits at 6 after typing 45, so backspace removes position 5.
		W.SendMessage(oEdit.Handle(), WM_KEYDOWN, VK_BACK, 0);      // deletes the 5
		Assert.Equal("123-4  ", oEdit.TextValue);
		oEdit.CursorPosition = 4;
		// With the cursor at 4, backspace passes the literal at 3 and deletes the 3 at position 2;
		// the 4 moves into position 2 and the literal stays put.
		W.SendMessage(oEdit.Handle(), WM_KEYDOWN, VK_BACK, 0);      // over the literal: deletes the 3, the 4 moves up
		Assert.Equal("124-   ", oEdit.TextValue);

		oEdit.Picture = "!!!";                                      // ! takes any character, upper-cased
		oEdit.CursorPosition = 0;
		Type(oEdit, "ab1");
		Assert.Equal("AB1", oEdit.TextValue);
		Type(oEdit, "z");                                           // the picture is full
		Assert.Equal("AB1", oEdit.TextValue);
		// Selection (1, 2) covers only B; after the cut the tail shifts left and the last position
		// becomes a space.
		oEdit.Selection = new cSelection(1, 2);
		oEdit.Cut();                                                // the selected B goes, the 1 moves up
		Assert.Equal("A1 ", oEdit.TextValue);

		oEdit.Picture = "999.999";                                  // a number: typed over all, the point
		oEdit.Value = 0;                                            // right-justifies the whole part
		oEdit.Selection = new cSelection(0, 7);
		// Typing replaces all seven selected positions: 12 lands right-justified in the
		// three-digit whole part as " 12", then the point and 5, with the unused positions left as
		// spaces.
		Type(oEdit, "12.5");
		Assert.Equal(" 12.5  ", oEdit.TextValue);
		Assert.Equal(12.5, (double)oEdit.Value);
	}
}
