/*
 * Makes an MDI child window inside a shell's client area and lets the shell frame show the child's
 * menu and toolbar while the child is active. The constructor climbs from an MDI-child owner to
 * its parent, creates the window in the shell's client (handle 4) and activates it. OnMDIActivate
 * then swaps the frame menu and toolbars on each activation change, and the Menu setter re-sends
 * the activation so that a menu change made while active shows at once. Accelerators, menu
 * selections, the status bar and OLE in-place frame requests fall back to the parent when the
 * child has nothing of its own.
 */
using System;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cMDIChild : cWindow
    {
        /// <summary>
        /// Toolbar kept inside the child; changing it through LocalToolBar offsets the controls by
        /// the change in toolbar height.
        /// </summary>
        protected cToolbar oLocalToolbar;
        protected unsafe void* hLastFocusedControl;
        protected cIOleInPlaceUIWindow oIOleInPlaceUIWindow;
        /// <summary>An MDI child window in the client of its owner, the shell (first argument), or of the shell
        /// of its owner when that is an MDI child; it becomes the active child.</summary>
        public unsafe cMDIChild(params __Usual[] args) : base(args)
        {
            // An MDI-child owner is replaced by its own parent, so the window is created in the
            // shell of that owner.
            if (this.oParent is cMDIChild)
            {
                this.oParent = this.oParent.oParent;
            }
            cMDIShell oShell = this.oParent as cMDIShell;
            // Handle(4) gives the shell's MDI client window; without a shell the window is created
            // with no parent and no activation message is sent.
            void* hClient = oShell == null ? null : oShell.Handle(4);
            _CreateWindow(0x00000040u /*WS_EX_MDICHILD*/, CalvaVex_Classmate_Gui.Functions.__WindowClassName, "",
                0x40000000u | 0x10000000u | 0x04000000u | 0x02000000u | 0x00CF0000u,   // WS_CHILD WS_VISIBLE WS_CLIPSIBLINGS WS_CLIPCHILDREN WS_OVERLAPPEDWINDOW
                0, 0, 400, 300, hClient, null);
            if (hClient != null)
            {
                // WM_MDIACTIVATE sent to the client with this window's handle makes it the active
                // child, which reaches OnMDIActivate below.
                VeltaTro.Functions.SendMessage(hClient, __WindowMessages.WM_MDIACTIVATE, (uint)(IntPtr)this.hWnd, 0);
            }
        }
        /// <summary>The child's accelerators first, then the shell's (a child without a table of its own
        /// still answers the shell's keys).</summary>
        public override unsafe bool _PreProcessMessage(Vulcan.VO._winMSG* sMsg)
        {
            // A key that the child's own accelerators translate stops here; otherwise the parent's
            // table is tried against the parent's main window handle.
            if (base._PreProcessMessage(sMsg))
            {
                return true;
            }
            cWindow oShell = this.oParent;
            return oShell != null && oShell.Accelerator != null && VeltaTro.Functions.TranslateAccelerator(oShell.Handle(0), oShell.Accelerator.Handle(), sMsg) != 0;
        }
        public override unsafe int _Default(cEvent oEvent)
        {
            // Unhandled messages of an MDI child go to DefMDIChildProc, so that maximizing,
            // closing and the window menu work inside the client.
            return VeltaTro.Functions.DefMDIChildProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
        }
        /// <summary>
        /// OLE in-place frame requests and menu-bar redraws are served by the parent, which owns
        /// the frame window.
        /// </summary>
        public override cIOleInPlaceFrame IOleInPlaceFrame
        {
            get
            {
                return (this.oParent.IOleInPlaceFrame);
            }
        }
        public override bool DrawMenuBar()
        {
            return (this.oParent.DrawMenuBar());
        }
        public override cToolbar ActiveToolbar
        {
            get
            {
                return (this.oLocalToolbar);
            }
        }
        /// <summary>
        /// Ends the toolbar window before the base destroy and drops the references to toolbars,
        /// the focused-control handle and the in-place UI window; it returns true whatever the base
        /// returns.
        /// </summary>
        public override unsafe bool Destroy()
        {
            if ((this.oIOleInPlaceUIWindow != null))
            {
                this.oIOleInPlaceUIWindow = null;
            }
            if ((this.oToolBar != null))
            {
                ((cControl)this.oToolBar).EndWindow();
            }
            this.oToolBar = null;
            this.oLocalToolbar = null;
            this.hLastFocusedControl = null;
            this.oIOleInPlaceUIWindow = null;
            base.Destroy();
            return true;
        }
        /// <summary>
        /// The parent's embedding is enabled first, so the frame-level in-place object exists; the
        /// child's own in-place UI window is then created once.
        /// </summary>
        public override void EnableEmbedding()
        {
            if (this.oParent != null)
            {
                this.oParent.EnableEmbedding();
            }
            if (this.oIOleInPlaceUIWindow == null)
            {
                this.oIOleInPlaceUIWindow = new cIOleInPlaceUIWindow(this);
            }
            return;
        }
        public override cIOleInPlaceUIWindow IOleInPlaceUIWindow
        {
            get
            {
                return (this.oIOleInPlaceUIWindow);
            }
        }
        public virtual unsafe cToolbar LocalToolBar
        {
            get
            {
                return (this.oLocalToolbar);
            }
            set
            {
                int nHeightAdjust;
                cDimension sSize;
                // Net height change for the controls: the height of a visible old toolbar is taken
                // off and that of the new one added, so replacing a 28-pixel bar with a 40-pixel
                // one offsets the controls by 12, and clearing a visible 28-pixel bar offsets them
                // by -28.
                nHeightAdjust = 0;
                if ((this.oLocalToolbar != null) && this.oLocalToolbar.IsVisible())
                {
                    sSize = ((cWindow)this.oLocalToolbar).Size;
                    nHeightAdjust -= sSize.Height;
                    this.oLocalToolbar.Hide();
                }
                if ((this.oLocalToolbar = value) != null)
                {
                    // The new toolbar is put at the top of the z-order without moving, sizing,
                    // redrawing or activating it, so it sits above its sibling windows.
                    VeltaTro.Functions.SetWindowPos(((cWindow)this.oLocalToolbar).Handle(0), (void*)(0), 0, 0, 0, 0, __WindowFlags.SWP_NOSIZE | __WindowFlags.SWP_NOMOVE | __WindowFlags.SWP_NOREDRAW | __WindowFlags.SWP_NOACTIVATE | __WindowFlags.SWP_NOSENDCHANGING);
                    this.oLocalToolbar.Show(1);
                    sSize = ((cWindow)this.oLocalToolbar).Size;
                    nHeightAdjust += sSize.Height;
                }
                if (nHeightAdjust != 0)
                {
                    this.OffsetControls(0, nHeightAdjust);
                }
            }
        }
        public override cMenu Menu
        {
            set
            {
                // The menu is stored first. When this child is active, sending itself
                // WM_MDIACTIVATE with its own handle in lParam runs OnMDIActivate as an
                // activation, which puts the new menu on the frame.
                this.oMenu = value;
                if (this == ((cMDIShell)(object)this.oParent).GetActiveMDIChild())
                {
                    ((cWindow)this).SendMessage(__WindowMessages.WM_MDIACTIVATE, 0, (int)(IntPtr)this.hWnd);
                }
            }
        }
        /// <summary>The frame shows the menu and the toolbar of the active child: a child with a menu (a toolbar) puts
        /// it on the frame when it is activated and the shell's own back when it loses the activation.</summary>
        public override unsafe int OnMDIActivate(cEvent oEvent)
        {
            // lParam names the child being activated, so the same handler both installs this
            // child's menu and toolbar and, when another child takes over, puts the shell's back.
            bool lActive = (IntPtr)oEvent.lParam == this.hWnd;
            if (this.oMenu != null && this.oParent != null)
            {
                // Only a child with its own menu changes the frame menu; a null frame menu removes
                // the menu bar.
                cMenu oFrameMenu = lActive ? this.oMenu : this.oParent.Menu;
                VeltaTro.Functions.SetMenu(this.oParent.Handle(0), oFrameMenu == null ? null : oFrameMenu.Handle());
            }
            if (this.oToolBar != null && this.oParent != null)
            {
                // The child's toolbar and the shell's trade places, and the shell re-lays out its
                // controls for the toolbar now shown.
                cToolbar oShown = lActive ? this.oToolBar : this.oParent.ToolBar, oHidden = lActive ? this.oParent.ToolBar : this.oToolBar;
                if (oHidden != null) oHidden.Hide();
                if (oShown != null) oShown.Show(1);
                this.oParent.AlignControls();
            }
            return base.OnMDIActivate(oEvent);
        }
        public override int OnMenuSelect(cMenuSelectEvent oEvent)
        {
            cMenu oMenu;
            cStatusBar oStatusBar;
            cMenuItem oMnuItem;
            if (((oMenu = oEvent.Menu) != null))
            {
                oStatusBar = this.StatusBar;
                if ((oStatusBar != null))
                {
                    // When the child is maximized, an item ID of 0 gives no status text.
                    if ((!this.IsZoomed() || (oEvent.MenuID != 0)))
                    {
                        oMnuItem = oMenu.GetItemAttributes(oEvent.MenuID, oEvent.IsPosition);
                        if ((oMnuItem != null))
                        {
                            oStatusBar.TemporaryText = oMnuItem.Description;
                        }
                    }
                }
                // Selections in the child's own menu go to the shell's default handling, which is
                // DefFrameProc; all others go to DefMDIChildProc.
                if ((oMenu == this.oMenu))
                {
                    return this.oParent._Default(oEvent);
                }
            }
            return this._Default(oEvent);
        }
        public virtual cMDIShell ShellWindow
        {
            get
            {
                return (cMDIShell)(object)this.oParent;
            }
        }
        public override unsafe bool Show(int nShowState)
        {
            this.AlignControls();
            base.Show(nShowState);
            this.SetFocus();
            return true;
        }
        public override cStatusBar StatusBar
        {
            get
            {
                // A child without its own status bar reports the shell's, so menu help text ends
                // up on the frame's bar.
                if (this.oStatusBar == null)
                {
                    return (this.oParent.StatusBar);
                }
                else
                {
                    return (this.oStatusBar);
                }
            }
        }
        public override unsafe cToolbar ToolBar
        {
            set
            {
                cMDIShell oShell;
                // The toolbar lives on the shell frame: it is reparented there and shown only when
                // this child is active and no OLE in-place object is active; otherwise it stays
                // hidden until OnMDIActivate shows it. The old toolbar is hidden first, and the
                // shell re-lays out in every case.
                if ((this.oToolBar != null))
                {
                    this.oToolBar.Hide();
                }
                oShell = (cMDIShell)(object)this.oParent;
                if ((this.oToolBar = value) != null)
                {
                    VeltaTro.Functions.SetParent(((cWindow)this.oToolBar).Handle(0), oShell.Handle(0));
                    if ((this == oShell.GetActiveMDIChild()) && (IntPtr)this.pIOleInPlaceActiveObject == IntPtr.Zero)
                    {
                        this.oToolBar.Show(1);
                    }
                    else
                    {
                        this.oToolBar.Hide();
                    }
                }
                oShell.AlignControls();
            }
        }
    }
}
