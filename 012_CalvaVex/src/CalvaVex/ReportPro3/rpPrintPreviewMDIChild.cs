/*
 * Hosts a report preview as an MDI child window. OnCreate builds the menu, the accelerators and an
 * rpPreviewToolBar, then creates the rpPreviewControl, which receives that toolbar and becomes its
 * event handler. Page, print and view commands are forwarded to that control, report and help
 * commands go to the parent cast to rpBaseMDIShell, and window arrangement goes through
 * ShellWindow. Because the menu's automatic toolbar updating is turned off, OnMenuInit copies the
 * toolbar buttons' enabled and checked states onto the matching menu items each time the main menu
 * opens.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
//===========================================================================
public class rpPrintPreviewMDIChild : cPrintPreviewMDIChild
{
        /// <summary>rpPrintPreviewMDIChild(oOwner, oPrinter).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPrinter" })]
        public rpPrintPreviewMDIChild(params __Usual[] args) : base(args)
        {
        }

    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageFirst()
    {
        // Page commands from the menu are handed to the preview control's toolbar handlers, so
        // menu and toolbar share one code path.
        oPreviewControl.OnToolbarFirstPage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_CrossTabReportWizard()
    {
        rpBaseMDIShell
        oRPM;

        // This cast needs oParent to be an rpBaseMDIShell; any other parent makes it throw. Each
        // wizard and new or open command receives the shell's DefaultDataDict.
        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.CrossTabReportWizard(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_FileClose()
    {
        // Menu_FileClose ends only this child window, while Menu_FileExit ends the parent shell
        // window.
        this.EndWindow();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_LabelReportWizard()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.LabelReportWizard(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_NewCrossTabReport()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.NewCrossTabReport(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_FileExit()
    {
        // This ends the parent window rather than this child.
        this.oParent.EndWindow();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_HelpAbout()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.HelpAbout();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PagePrior()
    {
        oPreviewControl.OnToolbarPrevPage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_HelpIndex()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.HelpIndex();

        return __Usual._NIL;
    }
 
 
    //-------------------------------------------------------------------------
    public virtual __Usual Menu_HelpUsingHelp()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.HelpUsingHelp();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_Print()
    {
        oPreviewControl.OnToolbarPrint();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_WindowTileHorizontal()
    {
        // Horizontal tiling passes 1 to TileChildWindows, while Menu_WindowTile passes 0.
        this.ShellWindow.TileChildWindows(1);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_NewLabelReport()
    {
        rpBaseMDIShell
        oBaseMDI;
    
        oBaseMDI = (rpBaseMDIShell)this.oParent;
        oBaseMDI.NewLabelReport(oBaseMDI.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_NewReport()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.NewReport(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_OpenReport()
    {
        rpBaseMDIShell
        oRPM;

        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.OpenReport(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageAutoSize()
    {
        // The menu item doesn't go through the toolbar button, so the check on button 10009 is
        // flipped here first, leaving it as a click would. The same lock handler then runs.
        oToolBar.CheckItem(10009, !oToolBar.IsChecked(10009));
        oPreviewControl.OnToolbarSplitbarLock();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageDouble()
    {
        oPreviewControl.OnToolbarDoublePage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageGoto()
    {
        oPreviewControl.OnToolbarGotoPage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageSingle()
    {
        oPreviewControl.OnToolbarSinglePage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageLast()
    {
        oPreviewControl.OnToolbarLastPage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PageNext()
    {
        oPreviewControl.OnToolbarNextPage();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_PrintExport()
    {
        rpPreviewControl
        oPreview;
    
        // Only this handler casts to rpPreviewControl before calling. The cast holds because
        // OnCreate stored an rpPreviewControl in this field.
        oPreview = (rpPreviewControl)this.oPreviewControl;
        oPreview.OnToolbarExport();

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_StandardReportWizard()
    {
        rpBaseMDIShell
        oRPM;
    
        oRPM = (rpBaseMDIShell)this.oParent;
        oRPM.StandardReportWizard(oRPM.DefaultDataDict);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_WindowCascade()
    {
        this.ShellWindow.CascadeChildWindows(0);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public virtual __Usual Menu_WindowTile()
    {
        this.ShellWindow.TileChildWindows(0);

        return __Usual._NIL;
    }


    //-------------------------------------------------------------------------
    public override int OnCreate(cEvent oEvent)
    {
        // OnCreate always returns 0.
        int
        nRetVal = 0;

        //=========================================================================
        this.SetIcon(0 /* ICON_SMALL */, new cPreviewIcon());

        //=========================================================================
        this.Caption = this.oPrinter.PreviewCaption;
        this.Menu    = new rpPreviewMenu(this);
        // Automatic toolbar updating is switched off; OnMenuInit keeps the menu in step with the
        // toolbar by hand instead.
        this.oMenu.AutoUpdateToolbar = false;

        this.Accelerator = new rpPreviewMenuAccelerator();

        this.ToolBar = new rpPreviewToolBar(this);

             
        // The toolbar has to exist before this line because it is passed into the control's
        // constructor. The toolbar's EventHandler is then set to this control, so that assignment
        // has to follow the constructor call.
        this.oPreviewControl = new rpPreviewControl(this, 1000, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(this.oPrinter), this.oToolBar);


        // REPOSITION
        this.ToolBar .EventHandler   = this.oPreviewControl;
        ((cBaseWindow)this.oPreviewControl).AlignMode = 6;

        return nRetVal;
    }


    //-------------------------------------------------------------------------
    public override int OnMenuInit(cMenuInitEvent oEvent)
    {
        // Only the main menu is synced; any other menu goes straight to the base handler.
        if (oEvent.Menu == this.oMenu)
        {
            cToolbar
            oTB;

            oTB = this.ToolBar;
            // Toolbar IDs map to menu IDs as 10002–10005 to 10016–10019, 10007 to 10021, 10008 to
            // 10022 and 10009 to 10023. Item 10023 copies both the enabled and the checked state.
            this.oMenu.EnableItem(10016, oTB.IsEnabled(10002), false);
            this.oMenu.EnableItem(10017, oTB.IsEnabled(10003), false);
            this.oMenu.EnableItem(10018, oTB.IsEnabled(10004), false);
            this.oMenu.EnableItem(10019, oTB.IsEnabled(10005), false);
            this.oMenu.CheckItem( 10021, oTB.IsChecked(10007), false);
            this.oMenu.CheckItem( 10022, oTB.IsChecked(10008), false);
            this.oMenu.EnableItem(10023, oTB.IsEnabled(10009), false);
            this.oMenu.CheckItem( 10023, oTB.IsChecked(10009), false);
        }

        return base.OnMenuInit(oEvent);
    }


    //-------------------------------------------------------------------------
    public override unsafe int OnMenuSelect(cMenuSelectEvent oEvent)
    {
        // The quick file list is refreshed only when the selection comes from the File menu handle
        // and the low word of wParam is 8. The same 8 is passed on to UpdateQuickFileMenu.
        if (((IntPtr)oEvent.lParam == (IntPtr)this.oMenu.hFileMenu) && (VulcanRTFuncs.Functions.LoWord(oEvent.wParam) == 8))
        {
            // The parent is cast to cMDIShell for this call.
            WelnoRix.Functions.UpdateQuickFileMenu(this.oMenu, 8, (cMDIShell)this.oParent);
        }

        return base.OnMenuSelect(oEvent);
    }


    //-------------------------------------------------------------------------
    public override void RestartPreview()
    {
        rpPreviewControl
        oPreview;

        // Restarting is left to the rpPreviewControl created in OnCreate, the same way the dialog
        // does it.
        oPreview = (rpPreviewControl)this.oPreviewControl;
        oPreview.RestartPreview();
    }
}
}
