/*
 * The shell window's menu bar, keyboard accelerators and toolbar all refer to commands by the same
 * numeric IDs: 10001 is New Report, 10007 is Open Report and 10011 is Open Report Archive. Each
 * menu item carries its ID, a caption, a description and the name of the Menu_ method it stands
 * for. The accelerator table binds keys to the IDs of the menu items, and the toolbar rows reuse
 * the same IDs. Changing one of these IDs therefore means changing it in all three classes.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /// <summary>The shell window's menu (rpShellWindow): its items stand for the shell's Menu_ methods.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpShellMenu : rpBaseMenu
    {
        /// <summary>
        /// All arguments go straight to rpBaseMenu; the items are built only after the base
        /// constructor has run.
        /// </summary>
        public rpShellMenu(params __Usual[] args) : base(args)
        {
            // The text after a tab in a caption, such as "Ctrl+N", is only shown in the menu; the
            // key itself works only because rpShellMenuAccelerator binds it to the same ID.
            _AddFileMenu(5,
                _Popup("&New",
                    _Item(10001u, "&Report\tCtrl+N", "Creates a new report", "Menu_NewReport"),
                    _Item(10002u, "&Label Report", "Creates a new label report", "Menu_NewLabelReport"),
                    _Item(10003u, "&Cross-Tab Report", "Creates a new cross-tab report", "Menu_NewCrossTabReport")),
                _Popup("&Wizards",
                    _Item(10004u, "&Standard Report Wizard...", "Creates a report with the standard report wizard", "Menu_StandardReportWizard"),
                    _Item(10005u, "&Label Report Wizard...", "Creates a label report with the label wizard", "Menu_LabelReportWizard"),
                    _Item(10006u, "&Cross-Tab Report Wizard...", "Creates a cross-tab report with the cross-tab wizard", "Menu_CrossTabReportWizard")),
                _Item(10007u, "&Open Report...\tCtrl+O", "Opens a report", "Menu_OpenReport"),
                _Item(10011u, "Open Report &Archive...", "Opens a report archive (.RPA)", "Menu_OpenReportArchive"),
                _Item(10013u, "&Configure ReportPro...", "Configures the database drivers", "Menu_ConfigureReportPro"),
                _Separator(),
                _Item(10018u, "E&xit", "Ends ReportPro", "Menu_FileExit"));
            // The Help bar is added after the File menu, so it appears after it.
            _AddBar("&Help",
                _Item(10070u, "&Index", "Shows the help index", "Menu_HelpIndex"),
                _Item(10071u, "&Using Help", "How to use the help", "Menu_HelpUsingHelp"),
                _Item(10072u, "&About ReportPro...", "Shows the version of ReportPro", "Menu_HelpAbout"));
        }
    }

    /// <summary>The shell window's keys.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpShellMenuAccelerator : cAccelerator
    {
        /// <summary>
        /// Only two commands have keys: the IDs of New Report and Open Report.
        /// </summary>
        public rpShellMenuAccelerator()
        {
            // Only the first flag is set, which matches the "Ctrl+N" text in the New Report
            // caption.
            AddAccelerator(10001u, 'N', true, false, false);
            AddAccelerator(10007u, 'O', true, false, false);
        }
    }

    /// <summary>The shell window's toolbar.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpShellToolbar : cToolbar
    {
        /// <summary>
        /// The arguments go to cToolbar unchanged, and the buttons are added once the toolbar
        /// exists.
        /// </summary>
        public rpShellToolbar(params __Usual[] args) : base(args)
        {
            // Each row holds a menu ID, a number and a label; only three of the File menu's IDs
            // get buttons.
            rpToolbarItems.Add(this, new object[,] {
                { 10001, 0, "New Report" }, { 10007, 1, "Open Report" }, { 10011, 3, "Open Report Archive" } });
        }
    }
}
