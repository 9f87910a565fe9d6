/*
 * Builds the designer's menu bars, keyboard accelerators and toolbar in code. _Item and _Separator
 * make the items, _Popup wraps them in a popup, and _AddBar adds each popup to the bar and records
 * it in aBarItems. A derived constructor calls _AddFileMenu before any other bar. SetQuickFiles
 * later rebuilds aBarItems[0] as the File popup and sets FileMenuPos to 0. The File items stay in
 * aFileItems, so _FileItems can rebuild that popup with a recent-files popup inserted at
 * nQuickFilePos, whose items invoke on a shell window. Accelerators and toolbar buttons refer to
 * items by the menu IDs set here.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The base of the designer's menu bars, built in code: popups of items, each item standing for the
    /// Menu_ method of the same name on the window that owns the menu. The File menu holds at one position
    /// the popup of the recently used reports (UpdateQuickFileMenu fills it when it is opened; its items
    /// are the commands 445.. that the shell's _Menu_OpenQuickFile takes).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpBaseMenu : cMenu
    {
        /// <summary>
        /// Item type that _Separator sets; a separator item is given no ID, caption or command.
        /// </summary>
        public const uint MF_SEPARATOR = 0x0800u;
        /// <summary>
        /// Recent-file items take IDs from one above this: the first file gets 445 and the third
        /// 447, so _FileItems never gives this value itself to an item.
        /// </summary>
        public const uint QUICKFILE_BASE = 444u;

        /// <summary>
        /// The bar's popup items in the order they were added; SetQuickFiles adds them all again to
        /// the new menu, replacing only index 0.
        /// </summary>
        protected List<cMenuItem> aBarItems = new List<cMenuItem>();
        /// <summary>
        /// The File menu's own items without the recent-files popup; _FileItems copies this list on
        /// every rebuild and leaves it unchanged.
        /// </summary>
        protected List<cMenuItem> aFileItems = new List<cMenuItem>();
        /// <summary>
        /// Index among the File items where the recent-files popup goes; it is -1 until
        /// _AddFileMenu sets it, and while it is -1 SetQuickFiles returns at once.
        /// </summary>
        protected int nQuickFilePos = -1;

        public rpBaseMenu(params __Usual[] args) : base(args)
        {
        }

        /// <summary>An item for the owner's method cMethod (a symbol such as MENU_SAVE).</summary>
        protected static cMenuItem _Item(uint nMenuID, string cCaption, string cDescription, string cMethod)
        {
            cMenuItem oItem = new cMenuItem();
            oItem.MenuID = nMenuID;
            oItem.Caption = cCaption;
            oItem.Description = cDescription;
            // The name is upper-cased, so the symbol is the same however the caller cased the
            // method name.
            oItem.symCommand = new __Symbol(cMethod.ToUpperInvariant());
            return oItem;
        }

        protected static cMenuItem _Separator()
        {
            cMenuItem oItem = new cMenuItem();
            oItem.Type = MF_SEPARATOR;
            return oItem;
        }

        /// <summary>A popup item (cCaption) whose menu holds aItems.</summary>
        protected cMenuItem _Popup(string cCaption, params cMenuItem[] aItems)
        {
            cPopupMenu oPopup = new cPopupMenu(new __Usual(oParent));
            foreach (cMenuItem oItem in aItems)
            {
                oPopup.AddItem(oItem);
            }
            // A popup is nested by wrapping it in a plain item whose ChildMenu is the popup; New
            // and Wizards in the File menu are nested this way.
            cMenuItem oPopupItem = new cMenuItem();
            oPopupItem.Caption = cCaption;
            oPopupItem.ChildMenu = oPopup;
            return oPopupItem;
        }

        /// <summary>Adds a popup of the menu bar.</summary>
        protected void _AddBar(string cCaption, params cMenuItem[] aItems)
        {
            cMenuItem oBarItem = _Popup(cCaption, aItems);
            // Kept in aBarItems as well as added, so that SetQuickFiles can add the same popups
            // again to a new menu handle.
            aBarItems.Add(oBarItem);
            AddItem(oBarItem);
        }

        /// <summary>Adds the File menu (first on the bar) with the recent files' popup at nQuickPos.</summary>
        protected void _AddFileMenu(int nQuickPos, params cMenuItem[] aItems)
        {
            // The items are stored rather than added, because the File popup is always built
            // through _FileItems.
            aFileItems.AddRange(aItems);
            nQuickFilePos = nQuickPos;
            // The first build passes no files and no shell, so the recent-files popup starts
            // empty.
            _AddBar("&File", _FileItems(new __Array(new __Usual[0]), null));
            // The File popup is bar index 0 only because _AddBar above ran before any other bar
            // was added, as both constructors below arrange.
            FileMenuPos = 0;
        }

        // the File menu's items with the popup of the recent files aFiles at nQuickFilePos, whose commands
        // go to the shell oShell
        protected cMenuItem[] _FileItems(__Array aFiles, cWindow oShell)
        {
            // A copy, so inserting the recent-files popup leaves aFileItems alone and each rebuild
            // starts from the same list.
            List<cMenuItem> aItems = new List<cMenuItem>(aFileItems);
            // The position must lie in 0..Count, where Count puts the popup last; outside that
            // range the File menu is built without it.
            if (nQuickFilePos >= 0 && nQuickFilePos <= aItems.Count)
            {
                uint nFiles = VulcanRTFuncs.Functions.ALen(aFiles);
                cMenuItem[] aQuick = new cMenuItem[nFiles];
                // The loop counts from 1 for the number shown in the caption and reads element i -
                // 1.
                for (uint i = 1; i <= nFiles; i++)
                {
                    string cFile = (string)aFiles.__GetElement((int)i - 1);
                    // For i = 2 and the file Sales.rpt, the item gets ID 446, the caption "&2
                    // Sales.rpt" (2 is its mnemonic key) and the file name as its description.
                    aQuick[i - 1] = _Item(QUICKFILE_BASE + i, "&" + i.ToString() + " " + cFile, cFile, "_Menu_OpenQuickFile");
                    // Each recent-file item invokes on oShell, not on the window that owns the
                    // menu.
                    aQuick[i - 1].InvokeOn = oShell;
                }
                // The popup is inserted even for an empty aFiles, so the entry is present at that
                // position whenever the position is in range.
                aItems.Insert(nQuickFilePos, _Popup("&Recent Reports", aQuick));
            }
            return aItems.ToArray();
        }

        /// <summary>Puts the files aFiles into the recent files' popup (at nPos), their commands for the shell
        /// oShell: the File menu is made anew with
        /// them, and the menu bar with it, which the owner window then shows.</summary>
        public virtual unsafe void SetQuickFiles(int nPos, __Array aFiles, cWindow oShell)
        {
            // Only a menu built through _AddFileMenu has a recent-files popup; any other menu is
            // left unchanged.
            if (nQuickFilePos < 0)
            {
                return;
            }
            // The new position is stored before _FileItems reads it. An nPos past the item count
            // leaves the popup out of this build, and a negative one also makes every later call
            // return at once.
            nQuickFilePos = nPos;
            // the old bar is not destroyed: its popups (but the File menu) live on in the new one
            hMenu = VeltaTro.Functions.CreateMenu();
            // The base menu's item and child-menu lists are emptied, so the AddItem calls below
            // list each bar popup once, for the new handle.
            aItems.Clear();
            aChildMenus.Clear();
            // Only the File popup is made anew and keeps its old caption; it sits at index 0
            // because _AddFileMenu added it first.
            aBarItems[0] = _Popup(aBarItems[0].Caption, _FileItems(aFiles, oShell));
            foreach (cMenuItem oBarItem in aBarItems)
            {
                AddItem(oBarItem);
            }
            // Set again because the rebuilt File popup is again the first bar item.
            FileMenuPos = 0;
            cWindow oOwner = oParent as cWindow;
            // The menu is assigned again only when it is the one the owner shows, so the owner
            // takes up the new handle; a menu that is not on show is left as it is.
            if (oOwner != null && oOwner.Menu == this)
            {
                oOwner.Menu = this;
            }
        }
    }

    /// <summary>The report window's menu (rpDesigner).</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpReportMenu : rpBaseMenu
    {
        public rpReportMenu(params __Usual[] args) : base(args)
        {
            // The recent-files popup goes at index 13 of the 15 File items: after Export and
            // before the separator above Exit.
            _AddFileMenu(13,
                _Popup("&New",
                    _Item(10001u, "&Report", "Creates a new report", "Menu_NewReport"),
                    _Item(10002u, "&Label Report", "Creates a new label report", "Menu_NewLabelReport"),
                    _Item(10003u, "&Cross-Tab Report", "Creates a new cross-tab report", "Menu_NewCrossTabReport")),
                _Popup("&Wizards",
                    _Item(10004u, "&Standard Report Wizard...", "Creates a report with the standard report wizard", "Menu_StandardReportWizard"),
                    _Item(10005u, "&Label Report Wizard...", "Creates a label report with the label wizard", "Menu_LabelReportWizard"),
                    _Item(10006u, "&Cross-Tab Report Wizard...", "Creates a cross-tab report with the cross-tab wizard", "Menu_CrossTabReportWizard")),
                _Item(10007u, "&Open Report...\tCtrl+O", "Opens a report", "Menu_OpenReport"),
                _Item(10008u, "&Close", "Closes the report", "Menu_FileClose"),
                _Separator(),
                _Item(10009u, "&Save\tCtrl+S", "Saves the report", "Menu_Save"),
                _Item(10010u, "Save &As...", "Saves the report under a new name", "Menu_SaveAs"),
                _Separator(),
                _Item(10012u, "&Report Properties...", "Title, comments, grid and password of the report", "Menu_ConfigureReport"),
                _Item(10014u, "Printer Set&up...", "Selects the printer and its settings", "Menu_PrinterSetup"),
                _Item(10015u, "&Print...\tCtrl+P", "Prints the report", "Menu_Print"),
                _Item(10016u, "Print Pre&view", "Shows the report as it will print", "Menu_PrintPreview"),
                _Item(10017u, "&Export...", "Exports the report to a file", "Menu_PrintExport"),
                _Separator(),
                _Item(10018u, "E&xit", "Ends ReportPro", "Menu_FileExit"));
            // The IDs do not follow caption order (Select All is 10031, after Delete at 10027).
            // The accelerator and toolbar classes below name these IDs, so an ID changed here must
            // be changed there too.
            _AddBar("&Edit",
                _Item(10023u, "&Undo\tCtrl+Z", "Undoes the last change", "Menu_Undo"),
                _Separator(),
                _Item(10024u, "Cu&t", "Cuts the selected objects to the clipboard", "Menu_CutSelectedObjects"),
                _Item(10025u, "&Copy", "Copies the selected objects to the clipboard", "Menu_CopySelectedObjects"),
                _Item(10026u, "&Paste", "Pastes the objects of the clipboard", "Menu_PasteObjects"),
                _Item(10027u, "&Delete", "Deletes the selected objects", "Menu_DeleteSelectedObjects"),
                _Item(10031u, "Select &All", "Selects all objects of the section", "Menu_SelectAll"),
                _Separator(),
                _Item(10028u, "Bring to &Front", "Brings the selected objects to the front", "Menu_Send2Front"),
                _Item(10029u, "Send to &Back", "Sends the selected objects to the back", "Menu_Send2Back"),
                _Item(10030u, "Ce&nter", "Centers the selected objects between the margins", "Menu_CenterObjects"),
                _Item(10032u, "F&ont...", "Sets the font of the selected objects", "Menu_SetFont"));
            _AddBar("&View",
                _Item(10048u, "&Grid", "Shows or hides the grid", "Menu_ToggleGrid"),
                _Item(10049u, "&Snap to Grid", "Objects snap to the grid", "Menu_ToggleSnap"),
                _Item(10050u, "&Proof Mode", "Shows or hides the proof bands", "Menu_ProofMode"),
                _Item(10051u, "&Field List", "Shows or hides the field list", "Menu_FieldWizard"),
                _Item(10052u, "&Object Inspector...", "Lists the objects of the section", "Menu_ObjectInspector"));
            _AddBar("&Report",
                _Item(10033u, "&Sections...", "Configures the sections of the report", "Menu_SectionCFG"),
                _Item(10054u, "&Add Section...", "Adds a section", "Menu_AddSection"),
                _Item(10055u, "&Delete Section", "Deletes the section", "Menu_DeleteSection"),
                _Item(10056u, "Page &Header and Footer", "Adds or removes the section's page header and footer", "Menu_ToggleHdrFtrBands"),
                _Item(10057u, "&Page Setup...", "Paper and margins of the section", "Menu_SetupPage"),
                _Item(10058u, "&Columns...", "Columns and labels of the section", "Menu_SetupColumns"),
                _Item(10037u, "Print &When...", "When the section prints", "Menu_SetPrintWhen"),
                _Item(10038u, "&Trigger...", "What triggers the section", "Menu_SetTrigger"),
                _Separator(),
                _Item(10034u, "Sort &Order...", "Sets the order of the section's records", "Menu_SetSortOrder"),
                _Item(10035u, "&Grouping...", "Groups the section's records", "Menu_SelectGrouping"),
                _Item(10036u, "&Filter...", "Sets the filter of the section's records", "Menu_SetFilter"),
                _Item(10053u, "&Variables...", "Specifies the section's variables", "Menu_SpecifyVariables"),
                _Separator(),
                _Item(10013u, "&Configure ReportPro...", "Configures the database drivers", "Menu_ConfigureReportPro"));
            _AddBar("&Tools",
                _Item(10039u, "&Pointer", "Selects and moves objects", "Menu_SelectToolPointer"),
                _Item(10044u, "&Text", "Draws a text", "Menu_SelectToolText"),
                _Item(10043u, "&Field", "Draws a field", "Menu_SelectToolField"),
                _Item(10040u, "&Line", "Draws a line", "Menu_SelectToolLine"),
                _Item(10041u, "&Rectangle", "Draws a rectangle", "Menu_SelectToolRectangle"),
                _Item(10042u, "&Ellipse", "Draws an ellipse", "Menu_SelectToolEllipse"),
                _Item(10045u, "P&icture", "Draws a picture", "Menu_SelectToolPicture"),
                _Item(10046u, "E&mbedded Section", "Draws an embedded section", "Menu_SelectToolEmbeddedSection"),
                _Item(10047u, "&Graph", "Draws a graph", "Menu_SelectToolGraph"));
            _AddBar("&Window",
                _Item(10060u, "&Tile", "Arranges the windows side by side", "Menu_WindowTile"),
                _Item(10061u, "Tile &Horizontal", "Arranges the windows one above the other", "Menu_WindowTileHorizontal"),
                _Item(10062u, "&Cascade", "Arranges the windows overlapping", "Menu_WindowCascade"));
            // Bar index of the Window popup (File 0, Edit 1, View 2, Report 3, Tools 4, Window 5);
            // it must follow any change in the order of the bars above.
            WindowMenuPos = 5;
            _AddBar("&Help",
                _Item(10070u, "&Index", "Shows the help index", "Menu_HelpIndex"),
                _Item(10071u, "&Using Help", "How to use the help", "Menu_HelpUsingHelp"),
                _Item(10072u, "&About ReportPro...", "Shows the version of ReportPro", "Menu_HelpAbout"));
        }
    }

    /// <summary>The report window's keys.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpReportMenuAccelerator : cAccelerator
    {
        public rpReportMenuAccelerator()
        {
            // Each of these four IDs is an item whose caption shows the same Ctrl key: Open 10007,
            // Save 10009, Print 10015 and Undo 10023.
            AddAccelerator(10007u, 'O', true, false, false);
            AddAccelerator(10009u, 'S', true, false, false);
            AddAccelerator(10015u, 'P', true, false, false);
            AddAccelerator(10023u, 'Z', true, false, false);
        }
    }

    /// <summary>The report window's toolbar: a button for each of the commonest menu commands and each drawing tool.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpReportToolbar : cToolbar
    {
        public rpReportToolbar(params __Usual[] args) : base(args)
        {
            // Each row is menu ID, image index and tool tip, and {0, 0, ""} rows are separators.
            // The IDs are rpReportMenu items (10001 New Report, 10051 Field List, 10039..10047 the
            // drawing tools). The numbers must stay int literals, since rpToolbarItems.Add unboxes
            // them as int.
            rpToolbarItems.Add(this, new object[,] {
                { 10001, 0, "New Report" }, { 10007, 1, "Open Report" }, { 10009, 2, "Save" }, { 0, 0, "" },
                { 10015, 5, "Print" }, { 10016, 6, "Print Preview" }, { 10017, 4, "Export" }, { 0, 0, "" },
                { 10023, 7, "Undo" }, { 10051, 8, "Field List" }, { 0, 0, "" },
                { 10039, 9, "Pointer" }, { 10044, 10, "Text" }, { 10043, 11, "Field" }, { 10040, 12, "Line" }, { 10041, 13, "Rectangle" },
                { 10042, 14, "Ellipse" }, { 10045, 15, "Picture" }, { 10046, 16, "Embedded Section" }, { 10047, 17, "Graph" } });
        }
    }

    /// <summary>The print preview's and the archive viewer's menu.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpPreviewMenu : rpBaseMenu
    {
        public rpPreviewMenu(params __Usual[] args) : base(args)
        {
            // Index 8 of the 9 File items puts the recent-files popup between the last separator
            // and Exit.
            _AddFileMenu(8,
                _Popup("&New",
                    _Item(10101u, "&Report", "Creates a new report", "Menu_NewReport"),
                    _Item(10102u, "&Label Report", "Creates a new label report", "Menu_NewLabelReport"),
                    _Item(10103u, "&Cross-Tab Report", "Creates a new cross-tab report", "Menu_NewCrossTabReport")),
                _Popup("&Wizards",
                    _Item(10104u, "&Standard Report Wizard...", "Creates a report with the standard report wizard", "Menu_StandardReportWizard"),
                    _Item(10105u, "&Label Report Wizard...", "Creates a label report with the label wizard", "Menu_LabelReportWizard"),
                    _Item(10106u, "&Cross-Tab Report Wizard...", "Creates a cross-tab report with the cross-tab wizard", "Menu_CrossTabReportWizard")),
                _Item(10107u, "&Open Report...\tCtrl+O", "Opens a report", "Menu_OpenReport"),
                _Item(10108u, "&Close", "Closes the preview", "Menu_FileClose"),
                _Separator(),
                _Item(10001u, "&Print...\tCtrl+P", "Prints the report", "Menu_Print"),
                _Item(5000u, "&Export...", "Exports the report to a file", "Menu_PrintExport"),
                _Separator(),
                _Item(10118u, "E&xit", "Ends ReportPro", "Menu_FileExit"));
            // The IDs 10016..10019 are the ones that rpPreviewMenuAccelerator binds to Home, PgUp,
            // PgDn and End. They are distinct from rpReportMenu's use of 10016 for Print Preview,
            // since each menu is its own.
            _AddBar("&Page",
                _Item(10016u, "&First Page\tHome", "Shows the first page", "Menu_PageFirst"),
                _Item(10017u, "&Previous Page\tPgUp", "Shows the previous page", "Menu_PagePrior"),
                _Item(10018u, "&Next Page\tPgDn", "Shows the next page", "Menu_PageNext"),
                _Item(10019u, "&Last Page\tEnd", "Shows the last page", "Menu_PageLast"),
                _Item(10020u, "&Go to Page...", "Shows the page of a number", "Menu_PageGoto"),
                _Separator(),
                _Item(10021u, "&Single Page", "Shows one page at a time", "Menu_PageSingle"),
                _Item(10022u, "&Two Pages", "Shows two pages side by side", "Menu_PageDouble"),
                _Item(10023u, "&Auto Size", "Sizes the pages to the window", "Menu_PageAutoSize"));
            _AddBar("&Window",
                _Item(10160u, "&Tile", "Arranges the windows side by side", "Menu_WindowTile"),
                _Item(10161u, "Tile &Horizontal", "Arranges the windows one above the other", "Menu_WindowTileHorizontal"),
                _Item(10162u, "&Cascade", "Arranges the windows overlapping", "Menu_WindowCascade"));
            // The Window popup is bar index 2: File 0, Page 1, Window 2.
            WindowMenuPos = 2;
            _AddBar("&Help",
                _Item(10170u, "&Index", "Shows the help index", "Menu_HelpIndex"),
                _Item(10171u, "&Using Help", "How to use the help", "Menu_HelpUsingHelp"),
                _Item(10172u, "&About ReportPro...", "Shows the version of ReportPro", "Menu_HelpAbout"));
        }
    }

    /// <summary>The print preview's and the archive viewer's keys.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpPreviewMenuAccelerator : cAccelerator
    {
        /// <summary>
        /// Windows virtual-key codes for Page Up, Page Down, End and Home.
        /// </summary>
        private const uint VK_PRIOR = 0x21, VK_NEXT = 0x22, VK_END = 0x23, VK_HOME = 0x24;

        public rpPreviewMenuAccelerator()
        {
            // Ctrl+O opens a report (10107) and Ctrl+P prints (10001, the Print item of
            // rpPreviewMenu), matching the shortcuts shown in those captions.
            AddAccelerator(10107u, 'O', true, false, false);
            AddAccelerator(10001u, 'P', true, false, false);
            // The page keys work with no modifier, so all three flags are false.
            AddAccelerator(10016u, VK_HOME, false, false, false);
            AddAccelerator(10017u, VK_PRIOR, false, false, false);
            AddAccelerator(10018u, VK_NEXT, false, false, false);
            AddAccelerator(10019u, VK_END, false, false, false);
        }
    }

    /// <summary>Fills a toolbar: rows of menu command, image index and tool tip; a command 0 is a separator.
    /// A button stands for the menu command of its ID.</summary>
    public static class rpToolbarItems
    {
        /// <summary>
        /// Rows are added in array order, so separators fall exactly where the rows place them.
        /// </summary>
        public static void Add(cToolbar oToolbar, object[,] aButtons)
        {
            cToolBarItem oItem = new cToolBarItem();
            for (int i = 0; i < aButtons.GetLength(0); i++)
            {
                // Each cell is unboxed, so columns 0 and 1 must hold int and column 2 a string; a
                // long or uint cell would throw InvalidCastException.
                oItem.MenuID = (int)aButtons[i, 0];
                oItem.ImageIndex = (int)aButtons[i, 1];
                oItem.ToolTip = (string)aButtons[i, 2];
                // ID 0 marks a separator; any other ID becomes a button for the menu command with
                // that ID.
                oItem.ButtonStyle = oItem.MenuID == 0 ? cToolbar.TBSTYLE_SEP : cToolbar.TBSTYLE_BUTTON;
                // Every row, separators included, is added with the enabled state.
                oItem.ButtonState = cToolbar.TBSTATE_ENABLED;
                oToolbar.AddItem(oItem);
            }
        }
    }
}
