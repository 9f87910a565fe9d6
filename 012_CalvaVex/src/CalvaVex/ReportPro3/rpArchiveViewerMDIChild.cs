/*
 * An MDI child window that hosts an rpArchiveViewerControl and its rpAViewerToolBar. OnCreate sets
 * up the icon, caption, menu, accelerator and toolbar, then creates the viewer control with the
 * toolbar as its seventh argument and routes toolbar commands to it. Page, print and export menu
 * commands forward to the viewer's OnToolbar methods. Report, wizard and help commands go to the
 * rpBaseMDIShell parent. OnMenuInit copies toolbar enable and check states onto the matching menu
 * items. oViewerControl is set only in OnCreate, so the methods that use it depend on the window
 * having been created.
 */
using System;
using Vulcan;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpArchiveViewerMDIChild : cMDIChild
    {
        /// <summary>rpArchiveViewerMDIChild(oOwner): the archive viewer in the shell.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
        public rpArchiveViewerMDIChild(params __Usual[] args) : base(args)
        {
        }

        protected rpArchiveViewerControl oViewerControl;

        public virtual void Menu_PageFirst()
        {
            oViewerControl.OnToolbarFirstPage();
            return;
        }

        public virtual void Menu_CrossTabReportWizard()
        {
            // The parent must be an rpBaseMDIShell, because this explicit cast throws for any
            // other parent. The same holds for every shell command below.
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.CrossTabReportWizard(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_FileClose()
        {

            EndWindow();
            return;
        }

        public virtual void Menu_LabelReportWizard()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.LabelReportWizard(shell.DefaultDataDict);
            return;
        }

        public virtual bool LoadReportArchive(string cFile)
        {
            if (oViewerControl.LoadRPA(cFile))
            {
                // The caption shows the opened file's name only on success; a failed load leaves
                // the caption as it was.
                Caption = PririZa.Functions.rpLangString(4326u) + " " + oViewerControl.cFileName;
                return true;
            }
            return false;
        }

        public override int OnMenuInit(cMenuInitEvent oEvent)
        {
            // Only the window's own menu is synced, and only when it is about to be shown.
            if (oEvent.Menu == (cMenu)oMenu)
            {
                cToolbar toolBar = ToolBar;
                // Each page menu item mirrors one toolbar id: 10016 to 10019 follow first,
                // previous, next and last (10002 to 10005), and 10021 and 10022 follow single and
                // double.
                oMenu.EnableItem(10016u, toolBar.IsEnabled(10002u), false);
                oMenu.EnableItem(10017u, toolBar.IsEnabled(10003u), false);
                oMenu.EnableItem(10018u, toolBar.IsEnabled(10004u), false);
                oMenu.EnableItem(10019u, toolBar.IsEnabled(10005u), false);
                oMenu.CheckItem(10021u, toolBar.IsChecked(10007u), false);
                oMenu.CheckItem(10022u, toolBar.IsChecked(10008u), false);
                // The auto-size menu item takes both its enabled and its checked state from
                // toolbar item 10009.
                oMenu.EnableItem(10023u, toolBar.IsEnabled(10009u), false);
                oMenu.CheckItem(10023u, toolBar.IsChecked(10009u), false);
            }
            return base.OnMenuInit(oEvent);
        }

        public virtual void Menu_HelpUsingHelp()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.HelpUsingHelp();
            return;
        }

        public virtual void Menu_Print()
        {
            oViewerControl.OnToolbarPrint();
            return;
        }

        public virtual void Menu_WindowTileHorizontal()
        {
            ShellWindow.TileChildWindows(1);
            return;
        }

        public virtual void Menu_FileExit()
        {

            oParent.EndWindow();
            return;
        }

        public virtual void Menu_HelpAbout()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.HelpAbout();
            return;
        }

        public virtual void Menu_PagePrior()
        {
            oViewerControl.OnToolbarPrevPage();
            return;
        }

        public virtual void Menu_HelpIndex()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.HelpIndex();
            return;
        }

        public virtual void Menu_NewCrossTabReport()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.NewCrossTabReport(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_NewLabelReport()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.NewLabelReport(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_NewReport()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.NewReport(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_OpenReport()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.OpenReport(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_PageAutoSize()
        {
            // The check is flipped first because OnToolbarSplitbarLock reads the new state from
            // the toolbar.
            oToolBar.CheckItem(10009u, !oToolBar.IsChecked(10009u));
            oViewerControl.OnToolbarSplitbarLock();
            return;
        }

        public virtual void Menu_PageDouble()
        {
            oViewerControl.OnToolbarDoublePage();
            return;
        }

        public virtual void Menu_PageGoto()
        {
            oViewerControl.OnToolbarGotoPage();
            return;
        }

        public virtual void Menu_PageSingle()
        {
            oViewerControl.OnToolbarSinglePage();
            return;
        }

        public virtual void Menu_PageLast()
        {
            oViewerControl.OnToolbarLastPage();
            return;
        }

        public virtual void Menu_PageNext()
        {
            oViewerControl.OnToolbarNextPage();
            return;
        }

        public virtual void Menu_PrintExport()
        {
            oViewerControl.OnToolbarExport();
            return;
        }

        public virtual void Menu_StandardReportWizard()
        {
            rpBaseMDIShell shell = (rpBaseMDIShell)oParent;
            shell.StandardReportWizard(shell.DefaultDataDict);
            return;
        }

        public virtual void Menu_WindowCascade()
        {
            ShellWindow.CascadeChildWindows(0);
            return;
        }

        public virtual void Menu_WindowTile()
        {
            ShellWindow.TileChildWindows(0);
            return;
        }

        public override int OnCreate(cEvent oEvent)
        {
            int nReturn = 0;
            SetIcon(1, new cPreviewIcon());
            Caption = PririZa.Functions.rpLangString(4326u);
            Menu = new rpPreviewMenu(__Usual.op_Implicit((object)this));
            oMenu.AutoUpdateToolbar = false;
            Accelerator = new rpPreviewMenuAccelerator();
            ToolBar = new rpAViewerToolBar(__Usual.op_Implicit((object)this));
            oToolBar.DeleteItem(0u);
            // The toolbar is passed as the seventh argument so that the control can read its check
            // states and enable its buttons.
            oViewerControl = new rpArchiveViewerControl(__Usual.op_Implicit((object)this), 1000, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit((object)oToolBar));
            oViewerControl.AlignMode = 6;
            // Toolbar commands such as ONTOOLBARNEXTPAGE are handled by the viewer control, not by
            // this window.
            ToolBar.EventHandler = oViewerControl;
            return nReturn;
        }

        public unsafe override int OnMenuSelect(cMenuSelectEvent oEvent)
        {
            // The recent-file list is refreshed when the selection is in the file menu and
            // wParam's low word equals the same 8 that is passed to UpdateQuickFileMenu.
            if (((IntPtr)oEvent.lParam == (IntPtr)oMenu.hFileMenu) && (VulcanRTFuncs.Functions.LoWord(oEvent.wParam) == 8))
            {
                WelnoRix.Functions.UpdateQuickFileMenu(oMenu, 8, (cMDIShell)oParent);
            }
            return base.OnMenuSelect(oEvent);
        }


    }
}
