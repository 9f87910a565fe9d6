/*
 * Checks the predefined and common control window classes reached through VeltaTro.Functions
 * (aliased W): messages set state that reads back, and simulated mouse and key input reaches the
 * parent as notifications. The static constructor registers the "ControlsParent" class once, with
 * a delegate that forwards to whichever instance is current. Each test's constructor creates a new
 * parent window whose procedure, Parent, records what it is told into told. Controls are created
 * as children of that parent, and Dispose destroys the parent and frees the strings that Psz
 * allocated. Clicks are sent as button-down/up pairs, and pointers travel in lParam cut to 32
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Xunit;
using W = VeltaTro.Functions;

// The predefined and common control classes of the stand-in: state set by their messages reads back, and a
// user's input (the mouse and key messages it sends) reaches the parent as WM_COMMAND / WM_NOTIFY / WM_HSCROLL.
public unsafe class ControlClassesTests : IDisposable
{
    /// <summary>
    /// The procedure shape the library calls: wParam and lParam are 32 bits wide, which is why
    /// pointers are passed as (int)(long).
    /// </summary>
    delegate int WndProc(void* hWnd, uint uMsg, uint wParam, int lParam);

    // what the parent was told: message, code (HIWORD of WM_COMMAND, NMHDR code, LOWORD of WM_HSCROLL), control id, an item
    readonly List<(uint msg, int code, int id, int item)> told = new List<(uint, int, int, int)>();
    /// <summary>
    /// Created anew for each test in the constructor; every control made by Control is its child.
    /// </summary>
    readonly void* hParent;
    /// <summary>
    /// Addresses from String2Mem, freed with MemFree in Dispose.
    /// </summary>
    readonly List<IntPtr> strings = new List<IntPtr>();
    /// <summary>
    /// Static so the one registered procedure can reach the running test's instance; each
    /// constructor reassigns it.
    /// </summary>
    static ControlClassesTests current;                                // the class is registered once, for every test
    /// <summary>
    /// Held in a static field for the life of the process, because the window class keeps only the
    /// function pointer; a collected delegate would leave that pointer dangling.
    /// </summary>
    static readonly WndProc proc = (h, m, w, l) => current.Parent(h, m, w, l);

    static ControlClassesTests()
    {
        // Only the procedure and the class name are set; every other field stays zero.
        var wc = new _winWNDCLASS { lpfnWndProc = (void*)Marshal.GetFunctionPointerForDelegate(proc), lpszClassName = new __Psz("ControlsParent") };
        W.RegisterClass(&wc);
    }

    public ControlClassesTests()
    {
        current = this;
        // A top-level window 400 by 300; the controls are placed at 10,10 inside it.
        hParent = W.CreateWindowEx(0, new __Psz("ControlsParent"), new __Psz(""), 0, 0, 0, 400, 300, null, null, null, null);
    }

    public void Dispose()
    {
        // Only the parent is destroyed explicitly; the test's controls are its children.
        W.DestroyWindow(hParent);
        foreach (IntPtr p in strings) VulcanRTFuncs.Functions.MemFree((void*)p);
    }

    /// <summary>
    /// Records the messages the tests check, then passes every message on to DefWindowProc. For
    /// WM_COMMAND, BN_CLICKED from id 13 arrives as wParam 0x0000000D and is stored as (0x0111, 0,
    /// 13, 0).
    /// </summary>
    int Parent(void* hWnd, uint uMsg, uint wParam, int lParam)
    {
        if (uMsg == 0x0111)                                            // WM_COMMAND
            told.Add((uMsg, (int)(wParam >> 16), (int)(wParam & 0xFFFF), 0));
        else if (uMsg == 0x004E)                                       // WM_NOTIFY
        {
            // lParam holds the NMHDR address cut to 32 bits, as the library passes it, and is
            // widened back to a pointer here.
            _winNMHDR* hdr = (_winNMHDR*)lParam;
            int code = (int)hdr->_code, item = 0;
            if (code == -101 || code == -2)                            // LVN_ITEMCHANGED, NM_CLICK of a list view
                item = ((_winNM_LISTVIEW*)lParam)->iItem;
            if (code == -402)                                          // TVN_SELCHANGED
                item = ((_winNM_TREEVIEW*)lParam)->itemNew.lParam;
            // Scroll messages store the LOWORD request as code and the HIWORD position as item:
            // wParam 0x00010004 becomes (4, id 0, item 1).
            told.Add((uMsg, code, (int)hdr->idFrom, item));
        }
        else if (uMsg == 0x0114 || uMsg == 0x0115)                     // WM_HSCROLL, WM_VSCROLL
            told.Add((uMsg, (int)(wParam & 0xFFFF), 0, (int)(wParam >> 16)));
        else if (uMsg == 0x007B)                                       // WM_CONTEXTMENU: from which control
            told.Add((uMsg, 0, W.GetWindowLong((void*)wParam, -12), 0));
        // Every message, recorded or not, still gets default handling.
        return W.DefWindowProc(hWnd, uMsg, wParam, lParam);
    }

    /// <summary>
    /// 0x50000000 is WS_CHILD | WS_VISIBLE. The id goes in the menu-handle parameter, the Win32 way
    /// of giving a child its id; the height defaults to 100, and the list view asks for 200.
    /// </summary>
    void* Control(string cClass, uint nStyle, int nId, int nHeight = 100) =>
        W.CreateWindowEx(0, new __Psz(cClass), new __Psz(""), 0x50000000 | nStyle, 10, 10, 200, nHeight, hParent, (void*)nId, null, null);

    byte* Psz(string c)                                                // a string in the runtime's memory, as the library's are
    {
        byte* p = (byte*)VulcanRTFuncs.Functions.String2Mem(c);
        strings.Add((IntPtr)p);
        return p;
    }

    int Str(string c) => (int)(long)Psz(c);                            // its address cut to 32 bits, as the library passes it

    static int Send(void* h, uint m, uint w, int l) => W.SendMessage(h, m, w, l);
    /// <summary>
    /// Packs x into the low word and y into the high word, like MAKELPARAM; Point(5, 35) is
    /// 0x00230005. The mask keeps a negative x from spilling into y.
    /// </summary>
    static int Point(int x, int y) => (y << 16) | (x & 0xFFFF);
    /// <summary>
    /// 0x0201 and 0x0202 are WM_LBUTTONDOWN and WM_LBUTTONUP; wParam 1 (MK_LBUTTON) marks the
    /// button as held on the press.
    /// </summary>
    static void Click(void* h, int x, int y) { Send(h, 0x0201, 1, Point(x, y)); Send(h, 0x0202, 0, Point(x, y)); }

    static string Text(void* h)
    {
        // A 256-byte ANSI buffer on the stack; longer text is cut to fit.
        byte* buf = stackalloc byte[256];
        W.GetWindowText(h, (IntPtr)buf, 256);
        return Marshal.PtrToStringAnsi((IntPtr)buf);
    }

    [Fact]
    public void ButtonsCheckAndTellTheirClick()
    {
        // WS_GROUP on the first radio button starts a group that takes in the second.
        void* hCheck = Control("BUTTON", 3, 11);                       // BS_AUTOCHECKBOX
        void* hRadio1 = Control("BUTTON", 9 | 0x20000, 12);            // BS_AUTORADIOBUTTON, WS_GROUP
        void* hRadio2 = Control("BUTTON", 9, 13);
        Send(hRadio1, 0x00F1, 1, 0);                                   // BM_SETCHECK: no notification
        Assert.Equal(1, Send(hRadio1, 0x00F0, 0, 0));
        Assert.Empty(told);
        Click(hCheck, 5, 5);
        Assert.Equal(1, Send(hCheck, 0x00F0, 0, 0));                   // BM_GETCHECK
        Send(hRadio2, 0x00F5, 0, 0);                                   // BM_CLICK
        Assert.Equal(0, Send(hRadio1, 0x00F0, 0, 0));                  // the group's other radio button unchecked
        Assert.Equal(1, Send(hRadio2, 0x00F0, 0, 0));
        // Exactly two entries: the check box click and BM_CLICK. Unchecking radio 12 is not
        // reported.
        Assert.Equal(new[] { (0x0111u, 0, 11, 0), (0x0111u, 0, 13, 0) }, told);   // BN_CLICKED
    }

    [Fact]
    public void EditTakesTypedTextAndTellsTheChange()
    {
        void* hEdit = Control("EDIT", 0x2000, 20);                     // ES_NUMBER
        W.SetWindowText(hEdit, new __Psz("12"));
        // Cleared so only the typed characters' notifications are counted.
        told.Clear();
        // Selection 1..1 puts the caret between "1" and "2", so "3" and "4" are inserted there and
        // give "1342".
        Send(hEdit, 0x00B1, 1, 1);                                     // EM_SETSEL: caret after "1"
        foreach (char c in "3x4")
            Send(hEdit, 0x0102, c, 0);                                 // WM_CHAR: "x" is no digit
        Assert.Equal("1342", Text(hEdit));
        Assert.Equal(1, Send(hEdit, 0x00B8, 0, 0));                    // EM_GETMODIFY
        // Two EN_CHANGE (0x0300) notifications, one per digit; the rejected "x" sends none.
        Assert.Equal(2, told.FindAll(t => t.code == 0x0300 && t.id == 20).Count);   // EN_CHANGE per typed digit
        // Selection 0..-1 selects all the text, so the replacement leaves just "7".
        Send(hEdit, 0x00B1, 0, -1);
        Send(hEdit, 0x00C2, 1, Str("7"));                              // EM_REPLACESEL of all
        Assert.Equal("7", Text(hEdit));
        // wParam 1 on EM_REPLACESEL allowed undo, so EM_UNDO returns 1 and brings back the text
        // from before the replace.
        Assert.Equal(1, Send(hEdit, 0x00C7, 0, 0));                    // EM_UNDO
        Assert.Equal("1342", Text(hEdit));
    }

    [Fact]
    public void ListBoxSelectsByMessageQuietlyAndByClickAloud()
    {
        // With LBS_SORT the items are ordered apple, fig, pear, so "pear" is index 2.
        void* hList = Control("LISTBOX", 1 | 2, 30);                   // LBS_NOTIFY, LBS_SORT
        foreach (string c in new[] { "pear", "apple", "fig" })
            Send(hList, 0x0180, 0, Str(c));                            // LB_ADDSTRING
        Send(hList, 0x019A, 2, 77);                                    // LB_SETITEMDATA of "pear"
        // Index 1 is "fig"; selecting by message sends no LBN_SELCHANGE.
        Assert.Equal(1, Send(hList, 0x0186, 1, 0));                    // LB_SETCURSEL
        Assert.Empty(told);
        // y = 2 × item height + 3 lies inside the third row; with 16-pixel rows that is y 35.
        Click(hList, 5, 2 * Send(hList, 0x01A1, 0, 0) + 3);            // on the third row (LB_GETITEMHEIGHT)
        Assert.Equal(2, Send(hList, 0x0188, 0, 0));                    // LB_GETCURSEL
        // LB_GETITEMDATA of index 2 returns the 77 stored earlier.
        Assert.Equal(77, Send(hList, 0x0199, 2, 0));
        byte* buf = stackalloc byte[32];
        // Returns the text length, 4; the stack buffer's address is cut to 32 bits like Str's.
        Assert.Equal(4, Send(hList, 0x0189, 2, (int)(long)buf));       // LB_GETTEXT into a buffer on the stack
        Assert.Equal("pear", Marshal.PtrToStringAnsi((IntPtr)buf));
        // Only the click produced code 1.
        Assert.Equal(new[] { (0x0111u, 1, 30, 0) }, told.FindAll(t => t.code == 1));   // LBN_SELCHANGE
    }

    [Fact]
    public void ComboBoxShowsTheSelectedItemAndTellsTheKeyedChange()
    {
        // In a drop-down list the window text is the selected item's text.
        void* hCombo = Control("COMBOBOX", 3, 40);                     // CBS_DROPDOWNLIST
        Send(hCombo, 0x0143, 0, Str("red"));                           // CB_ADDSTRING
        Send(hCombo, 0x0143, 0, Str("green"));
        Send(hCombo, 0x014E, 0, 0);                                    // CB_SETCURSEL
        Assert.Equal("red", Text(hCombo));
        // WM_KEYDOWN (0x0100) with VK_DOWN moves the selection to the next item and notifies;
        // CB_GETCURSEL (0x0147) then reads 1.
        Send(hCombo, 0x0100, 0x28, 0);                                 // VK_DOWN
        Assert.Equal(1, Send(hCombo, 0x0147, 0, 0));
        Assert.Equal("green", Text(hCombo));
        Assert.Equal(new[] { (0x0111u, 1, 40, 0) }, told.FindAll(t => t.code == 1));   // CBN_SELCHANGE
    }

    [Fact]
    public void ListViewKeepsColumnsAndItemsAndTellsTheClickedRow()
    {
        void* hList = Control("SysListView32", 1 | 4, 50, 200);        // LVS_REPORT, LVS_SINGLESEL
        // mask 2 | 4 means LVCF_WIDTH | LVCF_TEXT; LVM_INSERTCOLUMNA returns the new column's
        // index.
        var col = new _winLV_COLUMN { mask = 2 | 4, cx = 80, pszText = Psz("Name") };
        Assert.Equal(0, Send(hList, 0x101B, 0, (int)(long)&col));      // LVM_INSERTCOLUMNA
        col.pszText = Psz("Size");
        Assert.Equal(1, Send(hList, 0x101B, 1, (int)(long)&col));
        foreach (int i in new[] { 0, 1 })
        {
            // mask 1 | 4 means LVIF_TEXT | LVIF_PARAM. The same struct is then reused with
            // iSubItem 1 to set the "10 KB" / "20 KB" text of column 1.
            var item = new _winLV_ITEM { mask = 1 | 4, iItem = i, pszText = Psz("file" + i), lParam = 100 + i };
            Assert.Equal(i, Send(hList, 0x1007, 0, (int)(long)&item)); // LVM_INSERTITEMA
            item.iSubItem = 1;
            item.pszText = Psz((i + 1) * 10 + " KB");
            Send(hList, 0x102E, (uint)i, (int)(long)&item);            // LVM_SETITEMTEXTA
        }
        // The header control has one item per inserted column.
        void* hHeader = (void*)Send(hList, 0x101F, 0, 0);              // LVM_GETHEADER
        Assert.Equal(2, Send(hHeader, 0x1200, 0, 0));                  // HDM_GETITEMCOUNT
        byte* buf = stackalloc byte[32];
        var get = new _winLV_ITEM { iSubItem = 1, pszText = buf, cchTextMax = 32 };
        Send(hList, 0x102D, 1, (int)(long)&get);                       // LVM_GETITEMTEXTA
        Assert.Equal("20 KB", Marshal.PtrToStringAnsi((IntPtr)buf));
        told.Clear();
        // y = 20 + 16 + 4 = 40 assumes a header 20 pixels high and rows 16 high, so it lands 4
        // pixels into row 1.
        Click(hList, 10, 20 + 16 + 4);                                 // below the header, on the second row
        // From -1 with flag 2 (LVNI_SELECTED), GETNEXTITEM finds the first selected row.
        Assert.Equal(1, Send(hList, 0x100C, unchecked((uint)-1), 2));  // LVM_GETNEXTITEM LVNI_SELECTED
        Assert.Contains((0x004Eu, -101, 50, 1), told);                 // LVN_ITEMCHANGED of row 1
        Assert.Equal((0x004Eu, -2, 50, 1), told[told.Count - 1]);      // NM_CLICK
    }

    [Fact]
    public void TreeViewLinksItemsAndTellsTheSelection()
    {
        void* hTree = Control("SysTreeView32", 0, 60);
        var ins = new _winTV_INSERTSTRUCT { hParent = (void*)0xFFFF0000u, hInsertAfter = (void*)0xFFFF0002u };   // TVI_ROOT, TVI_LAST
        // mask 1 | 4 means TVIF_TEXT | TVIF_PARAM; lParam comes back as itemNew.lParam in
        // TVN_SELCHANGED.
        ins.item.mask = 1 | 4;
        ins.item.pszText = Psz("root");
        ins.item.lParam = 1;
        // Returns the new item's handle; the struct is reused with that handle as parent to insert
        // the leaf.
        void* hRoot = (void*)Send(hTree, 0x1100, 0, (int)(long)&ins);  // TVM_INSERTITEMA
        ins.hParent = hRoot;
        ins.item.pszText = Psz("leaf");
        ins.item.lParam = 2;
        void* hLeaf = (void*)Send(hTree, 0x1100, 0, (int)(long)&ins);
        Assert.Equal((long)hLeaf, (long)W.TreeView_GetChild(hTree, hRoot));
        Assert.Equal((long)hRoot, (long)W.TreeView_GetParent(hTree, hLeaf));
        Assert.True(W.TreeView_Expand(hTree, hRoot, 2));               // TVE_EXPAND
        // With 16-pixel rows, y 20 falls in the second visible row, which is the leaf now that the
        // root is expanded.
        Click(hTree, 60, 16 + 4);                                      // the second row: the leaf
        Assert.Equal((long)hLeaf, (long)W.TreeView_GetSelection(hTree));
        Assert.Contains((0x004Eu, -402, 60, 2), told);                 // TVN_SELCHANGED, itemNew.lParam 2
        told.Clear();
        // WM_RBUTTONDOWN and WM_RBUTTONUP on the first row: NM_RCLICK comes first, then
        // WM_CONTEXTMENU, whose wParam is the tree, so Parent records its id 60.
        Send(hTree, 0x0204, 2, Point(60, 4));                          // a right click
        Send(hTree, 0x0205, 0, Point(60, 4));
        Assert.Equal(new[] { (0x004Eu, -5, 60, 0), (0x007Bu, 0, 60, 0) }, told);   // NM_RCLICK, then WM_CONTEXTMENU
    }

    [Fact]
    public void TabControlChangesTabOnClick()
    {
        void* hTab = Control("SysTabControl32", 0, 70);
        foreach (string c in new[] { "One", "Two" })
        {
            var item = new _winTC_ITEM { mask = 1, pszText = Psz(c) };
            // Index 9 is past the item count each time, so each tab is added after the ones
            // already there.
            W.TabCtrl_InsertItem(hTab, 9, &item);
        }
        Assert.Equal(0, W.TabCtrl_GetCurSel(hTab));                    // the first tab inserted is selected
        _winRECT rc;
        // TCM_GETITEMRECT fills rc for tab 1, and the click lands 2 pixels inside that rect.
        Send(hTab, 0x130A, 1, (int)(long)&rc);                         // TCM_GETITEMRECT
        Click(hTab, rc.left + 2, rc.top + 2);
        Assert.Equal(1, W.TabCtrl_GetCurSel(hTab));
        Assert.Equal(new[] { -7, -552, -551, -2 }, told.ConvertAll(t => t.code));   // NM_SETFOCUS, TCN_SELCHANGING, TCN_SELCHANGE, NM_CLICK
    }

    [Fact]
    public void RangedControlsKeepPositionsAndScrollTheParent()
    {
        void* hTrack = Control("msctls_trackbar32", 0, 80);
        // wParam 1 asks for a redraw; lParam holds min 10 in the low word and max 100 in the high
        // word.
        Send(hTrack, 0x0406, 1, (100 << 16) | 10);                     // TBM_SETRANGE 10..100
        Send(hTrack, 0x0405, 1, 50);                                   // TBM_SETPOS
        // VK_RIGHT moves one line, from 50 to 51, and a horizontal trackbar reports it as
        // WM_HSCROLL TB_LINEDOWN (1).
        Send(hTrack, 0x0100, 0x27, 0);                                 // VK_RIGHT
        Assert.Equal(51, Send(hTrack, 0x0400, 0, 0));
        void* hSpin = Control("msctls_updown32", 0, 81);
        // wParam is the minimum 0 and lParam the maximum 5.
        Send(hSpin, 0x046F, 0, 5);                                     // UDM_SETRANGE32 0..5
        // A press near the top edge hits the up arrow: position 0 becomes 1, UDN_DELTAPOS goes
        // out, then WM_VSCROLL SB_THUMBPOSITION with the position 1 in the high word.
        Send(hSpin, 0x0201, 1, Point(2, 1));                           // a click on the upper arrow
        Assert.Equal(1, Send(hSpin, 0x0468, 0, 0));                    // UDM_GETPOS
        void* hBar = Control("msctls_progress32", 0, 82);
        // For a progress bar 0x0406 sets range 0..200; then 0x0402 sets position 150 and 0x0408
        // reads it back.
        Send(hBar, 0x0406, 0, 200);                                    // PBM_SETRANGE32
        Send(hBar, 0x0402, 150, 0);
        Assert.Equal(150, Send(hBar, 0x0408, 0, 0));
        // The progress bar adds nothing, so told holds exactly these three entries, in this order.
        Assert.Equal(new[] { (0x0114u, 1, 0, 0), (0x004Eu, -722, 81, 0), (0x0115u, 4, 0, 1) }, told);   // TB_LINEDOWN, UDN_DELTAPOS, SB_THUMBPOSITION
    }

    [Fact]
    public void ToolbarCommandsAndStatusBarParts()
    {
        void* hTool = Control("ToolbarWindow32", 0, 90);
        var buttons = stackalloc _winTBBUTTON[2];
        // TBSTYLE_CHECK makes the click toggle button 901 to checked, on top of sending its
        // command.
        buttons[0] = new _winTBBUTTON { idCommand = 901, fsState = 4, fsStyle = 2 };   // TBSTATE_ENABLED, TBSTYLE_CHECK
        buttons[1] = new _winTBBUTTON { idCommand = 902, fsState = 4 };
        Send(hTool, 0x0414, 2, (int)(long)buttons);                    // TB_ADDBUTTONSA
        _winRECT rc;
        // TB_GETRECT takes the command id, not an index, in wParam.
        Send(hTool, 0x0433, 901, (int)(long)&rc);                      // TB_GETRECT
        Click(hTool, rc.left + 2, rc.top + 2);
        Assert.Equal(1, Send(hTool, 0x040A, 901, 0));                  // TB_ISBUTTONCHECKED
        Assert.Contains((0x0111u, 0, 901, 0), told);                   // the command reaches the parent
        void* hStatus = Control("msctls_statusbar32", 0, 91);
        // Parts are given by right edges: the first ends at x 100, and -1 stretches the second to
        // the window's edge.
        int* parts = stackalloc int[] { 100, -1 };
        Send(hStatus, 0x0404, 2, (int)(long)parts);                    // SB_SETPARTS
        Send(hStatus, 0x0401, 1, Str("Ready"));                        // SB_SETTEXTA part 1
        byte* buf = stackalloc byte[32];
        // SB_GETTEXTA returns the length in the low word, the rest is masked off; "Ready" has 5
        // characters.
        Assert.Equal(5, Send(hStatus, 0x0402, 1, (int)(long)buf) & 0xFFFF);
        Assert.Equal("Ready", Marshal.PtrToStringAnsi((IntPtr)buf));
    }

    delegate int DlgProc(void* hDlg, uint uMsg, uint wParam, int lParam);

    [Fact]
    public void DialogKeysTypeIntoTheEditTabOnAndPressTheDefaultButton()
    {
        string cTyped = null;
        int nTabbedTo = 0;
        DlgProc dlgProc = (hDlg, uMsg, wParam, lParam) =>
        {
            if (uMsg == 0x0110)                                        // WM_INITDIALOG: an edit, a check box, the default button
            {
                // 0x50010000 adds WS_TABSTOP to child and visible. The check box (style 3) is id
                // 11 and the default push button (style 1) is id 12, so Tab moves from the edit to
                // the check box.
                void* hEdit = W.CreateWindowEx(0, new __Psz("EDIT"), new __Psz(""), 0x50010000, 5, 5, 80, 20, hDlg, (void*)10, null, null);
                W.CreateWindowEx(0, new __Psz("BUTTON"), new __Psz("Check"), 0x50010003, 5, 30, 80, 20, hDlg, (void*)11, null, null);
                W.CreateWindowEx(0, new __Psz("BUTTON"), new __Psz("OK"), 0x50010001, 5, 55, 80, 20, hDlg, (void*)12, null, null);
                W.SetFocus(hEdit);
                // The keys are posted, not sent, so they wait in the queue and pass through the
                // dialog's loop after WM_INITDIALOG. The 0x100 bit marks a key release and is
                // masked off the key code; "K" typed without Shift becomes "k".
                foreach (uint nKey in new uint[] { 0x10, 'O', 0x10 | 0x100, 'K', 0x09, 0x0D })   // Shift+O, K, Tab, Enter (0x100: released)
                    W.PostMessage(hEdit, (nKey & 0x100) != 0 ? 0x0101u : 0x0100u, nKey & 0xFF, 0);
                // Returning 0 keeps the dialog from moving focus away from the edit that SetFocus
                // chose.
                return 0;
            }
            if (uMsg == 0x0111 && (wParam & 0xFFFF) == 12)                // the default button's click
            {
                byte* buf = stackalloc byte[32];
                W.GetWindowText(W.GetDlgItem(hDlg, 10), (IntPtr)buf, 32);
                cTyped = Marshal.PtrToStringAnsi((IntPtr)buf);
                // The control that has focus after Tab; EndDialog with 7 makes DialogBoxParam
                // return 7.
                nTabbedTo = W.GetWindowLong(W.GetFocus(), -12);                // GWL_ID
                return W.EndDialog(hDlg, 7) ? 1 : 0;
            }
            return 0;
        };
        int nResult = 0;
        // DialogBoxParam blocks in its modal loop, so it runs on a background thread and the test
        // waits up to 10 s with Join.
        var loop = new System.Threading.Thread(() => nResult = W.DialogBoxParam(null, new __Psz("IDD_KEYS"), null, (void*)Marshal.GetFunctionPointerForDelegate(dlgProc), 0)) { IsBackground = true };
        loop.Start();
        Assert.True(loop.Join(10000), "the dialog's loop did not end");
        Assert.Equal(7, nResult);
        Assert.Equal("Ok", cTyped);                                     // the keys became WM_CHAR before Enter
        Assert.Equal(11, nTabbedTo);
        // Keeps dlgProc alive until here, since the dialog holds only its function pointer.
        GC.KeepAlive(dlgProc);
    }

    [Fact]
    public void DatePickerKeepsTheDateAndTellsTheKeyedChange()
    {
        void* hDate = Control("SysDateTimePick32", 0, 100);
        var st = new _WINSYSTEMTIME { wYear = 2024, wMonth = 2, wDay = 28 };
        // wParam 0 is GDT_VALID, and a successful set returns 1.
        Assert.Equal(1, Send(hDate, 0x1002, 0, (int)(long)&st));       // DTM_SETSYSTEMTIME
        // VK_UP moves one day forward, and this year has a leap day at the end of the month.
        Send(hDate, 0x0100, 0x26, 0);                                  // VK_UP: the next day
        _WINSYSTEMTIME get;
        Assert.Equal(0, Send(hDate, 0x1001, 0, (int)(long)&get));      // GDT_VALID
        // wDayOfWeek is worked out by the control, not copied from the zero left in st.
        Assert.Equal((2024, 2, 29, 4), (get.wYear, get.wMonth, get.wDay, get.wDayOfWeek));
        // One DTN_DATETIMECHANGE, from the key; setting the date by message sends none.
        Assert.Equal(new[] { -759 }, told.ConvertAll(t => t.code));    // DTN_DATETIMECHANGE
    }
}
