/*
 * Runs the frame window of an MDI application around its MDI client window, whose handle is kept
 * in hWndClient and handed out as Handle(4). Unhandled messages go to DefFrameProc, and cascade,
 * tile, arrange and activation are messages sent to the client. The active child is looked up with
 * WM_MDIGETACTIVE each time; it decides which menu gets WM_INITMENU, WM_MENUSELECT and WM_COMMAND
 * and which accelerators run. Closing asks each child in turn and can be stopped by any of them,
 * and destroying the frame posts the quit message.
 */
using System;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class cMDIShell : cWindow
    {
        /// <summary>
        /// The MDI client window; every MDI request and DefFrameProc go through it.
        /// </summary>
        protected unsafe void* hWndClient;
        public override unsafe int _Default(cEvent oEvent)
        {
            return VeltaTro.Functions.DefFrameProc(oEvent.hWnd, this.hWndClient, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
        }
        public virtual unsafe bool ArrangeIcons()
        {
            return VeltaTro.Functions.SendMessage(this.hWndClient, __WindowMessages.WM_MDIICONARRANGE, 0u, 0) != 0;
        }
        public virtual unsafe cMDIChild GetActiveMDIChild()
        {
            void* hWnd;
            cMDIChild _assignTmp;
            // The active child is asked for on every call rather than cached, so the answer
            // follows activation changes at once.
            hWnd = (void*)(IntPtr)VeltaTro.Functions.SendMessage(this.hWndClient, __WindowMessages.WM_MDIGETACTIVE, 0u, 0);
            _assignTmp = (cMDIChild)(object)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hWnd);
            return _assignTmp;
        }
        public override unsafe int Dispatch(cEvent oEvent)
        {
            int xDefaultRet;
            cMDIChild oChild;
            cMenu oMnu;
            // WM_INITMENU carries the menu handle in wParam. It is matched against the open
            // context menu first, then the active child's menu, then the shell's own; the first
            // match gets the OnMenuInit call, and a null menu is passed when none match.
            if (oEvent.uMsg == __WindowMessages.WM_INITMENU)
            {
                if ((this.ActiveContextMenu != null) && ((IntPtr)this.ActiveContextMenu.Handle() == (IntPtr)(int)oEvent.wParam))
                {
                    xDefaultRet = this.OnMenuInit(new cMenuInitEvent(oEvent, this.ActiveContextMenu));
                }
                else
                {
                    oChild = this.GetActiveMDIChild();
                    if ((oChild != null) && ((oMnu = oChild.Menu) != null) && ((IntPtr)oMnu.Handle() == (IntPtr)(int)oEvent.wParam))
                    {
                        xDefaultRet = oChild.OnMenuInit(new cMenuInitEvent(oEvent, oMnu));
                    }
                    else if ((this.oMenu != null) && ((IntPtr)this.oMenu.Handle() == (IntPtr)(int)oEvent.wParam))
                    {
                        xDefaultRet = this.OnMenuInit(new cMenuInitEvent(oEvent, this.oMenu));
                    }
                    else
                    {
                        xDefaultRet = this.OnMenuInit(new cMenuInitEvent(oEvent, (object)null));
                    }
                }
            }
            else if (oEvent.uMsg == __WindowMessages.WM_MENUSELECT)
            {
                // When bit 8192 is set in the high word of wParam, the selection is reported with
                // no menu; otherwise the menu is the context menu, else the active child's menu,
                // else the shell's.
                if (((VulcanRTFuncs.Functions.HiWord(oEvent.wParam) & 8192) == 8192))
                {
                    xDefaultRet = this.OnMenuSelect(new cMenuSelectEvent(oEvent, (object)null));
                }
                else if (this.ActiveContextMenu != null)
                {
                    xDefaultRet = this.OnMenuSelect(new cMenuSelectEvent(oEvent, this.ActiveContextMenu));
                }
                else
                {
                    oChild = this.GetActiveMDIChild();
                    if ((oChild != null) && (oChild.Menu != null))
                    {
                        xDefaultRet = oChild.OnMenuSelect(new cMenuSelectEvent(oEvent, oChild.Menu));
                    }
                    else
                    {
                        xDefaultRet = this.OnMenuSelect(new cMenuSelectEvent(oEvent, this.oMenu));
                    }
                }
            }
            else
            {
                xDefaultRet = base.Dispatch(oEvent);
            }
            return xDefaultRet;
        }
        /// <summary>
        /// Keys go to the MDI system accelerators first. With an active child, the child's answer
        /// is returned as it is; only when no child is active does the shell try its own table and
        /// then dialog navigation.
        /// </summary>
        public override unsafe bool _PreProcessMessage(Vulcan.VO._winMSG* sMsg)
        {
            cMDIChild oChild;
            if (VeltaTro.Functions.TranslateMDISysAccel(this.hWndClient, sMsg))
            {
                return true;
            }
            oChild = this.GetActiveMDIChild();
            if ((oChild != null))
            {
                return oChild._PreProcessMessage(sMsg);
            }
            if ((this.Accelerator != null) && (VeltaTro.Functions.TranslateAccelerator((void*)this.hWnd, this.Accelerator.Handle(), sMsg) != 0))
            {
                return true;
            }
            return VeltaTro.Functions.IsDialogMessage((void*)this.hWnd, sMsg);
        }
        public override cToolbar ActiveToolbar
        {
            get
            {
                cMDIChild oChild;
                cToolbar _assignTmp;
                oChild = this.GetActiveMDIChild();
                // A visible toolbar of the active child wins; with no child, no child toolbar or a
                // hidden one, the shell's own active toolbar is returned.
                if ((oChild == null) || ((_assignTmp = oChild.ToolBar) == null) || !_assignTmp.IsVisible())
                {
                    return base.ActiveToolbar;
                }
                return _assignTmp;
            }
        }
        public virtual unsafe bool CascadeChildWindows(int nFlags)
        {
            return VeltaTro.Functions.SendMessage(this.hWndClient, __WindowMessages.WM_MDICASCADE, (uint)nFlags, 0) != 0;
        }
        public override void EnableEmbedding()
        {
            if (this.oIOleInPlaceFrame == null)
            {
                this.oIOleInPlaceFrame = new cIOleInPlaceFrame(this);
            }
            return;
        }
        public override unsafe void* Handle(uint nHandle)
        {
            // Handle 4 asks for the MDI client; every other number gives the frame window.
            if (nHandle == 4)
            {
                return this.hWndClient;
            }
            else
            {
                return (void*)this.hWnd;
            }
        }
        public override int OnClose(cEvent oEvent)
        {
            Vulcan.__Array aChildren;
            uint nMax;
            uint I;
            cWindow oChild;
            int nRet;
            // Each child gets WM_CLOSE in order. A reply of 1 keeps the shell open. A reply of 2
            // calls TerminateExecWhileEvents and posts WM_CLOSE again, so the close is retried
            // when that message is handled. Any other reply moves on to the next child, and after
            // the last one the base close runs.
            aChildren = this.MDIChildren;
            if ((nMax = VulcanRTFuncs.Functions.ALen(aChildren)) > 0)
            {
                for (I = 1; I <= nMax; I += 1)
                {
                    oChild = (cWindow)Vulcan.__Usual.ToObject(aChildren.__GetElement((int)I - 1));
                    nRet = oChild.SendMessage(__WindowMessages.WM_CLOSE, 0, 0);
                    if (nRet == 1)
                    {
                        return 0;
                    }
                    if (nRet == 2)
                    {
                        CalvaVex_Classmate_Gui.Functions.oApplication.TerminateExecWhileEvents();
                        this.PostMessage(__WindowMessages.WM_CLOSE, 0, 0);
                        return 0;
                    }
                }
            }
            return base.OnClose(oEvent);
        }
        public override int OnCommand(cEvent oEvent)
        {
            cControl oControl;
            cMDIChild oActiveMDIChild;
            // lParam holds the handle of a control that sent the command; such a control handles
            // it itself.
            oControl = (cControl)(object)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((System.IntPtr)oEvent.lParam);
            if ((oControl != null))
            {
                return oControl._ProcessCommandMsg(oEvent);
            }
            // Menu commands then go to the open context menu, then to the active child when it has
            // its own menu, or else to the shell's menu; a command forwarded to the child still
            // reaches DefFrameProc at the end.
            if ((this.ActiveContextMenu != null) && (this.ActiveContextMenu._ProcessCommandMsg(oEvent)))
            {
                return 0;
            }
            oActiveMDIChild = this.GetActiveMDIChild();
            if ((oActiveMDIChild == null) || (oActiveMDIChild.Menu == null))
            {
                if ((this.oMenu != null) && (this.oMenu._ProcessCommandMsg(oEvent)))
                {
                    return 0;
                }
            }
            else
            {
                ((cWindow)oActiveMDIChild).SendMessage(oEvent.uMsg, (int)oEvent.wParam, oEvent.lParam);
            }
            return this._Default(oEvent);
        }
        public override int OnDestroy(cEvent oEvent)
        {
            // Posts WM_QUIT, so the message loop ends when it next reads it.
            VeltaTro.Functions.PostQuitMessage(0);
            return base.OnDestroy(oEvent);
        }
        public override int OnMenuSelect(cMenuSelectEvent oEvent)
        {
            cMenu oMenu;
            cMDIChild oActiveMDIChild;
            cMenuItem oMnuItem;
            // The status bar found is also stored in oStatusBar; menu help text is shown unless
            // the active child is maximized and the item ID is 0.
            if (((oMenu = oEvent.Menu) != null) && ((this.oStatusBar = this.StatusBar) != null))
            {
                oActiveMDIChild = this.GetActiveMDIChild();
                if ((oActiveMDIChild == null) || !oActiveMDIChild.IsZoomed() || (oEvent.MenuID != 0))
                {
                    oMnuItem = oMenu.GetItemAttributes(oEvent.MenuID, oEvent.IsPosition);
                    if (oMnuItem != null)
                    {
                        this.oStatusBar.TemporaryText = oMnuItem.Description;
                    }
                }
            }
            return this._Default(oEvent);
        }
        public virtual unsafe void SetActiveMDIChild(cMDIChild oChild)
        {
            // Sends WM_MDIACTIVATE to the client with the child's window handle, which makes it
            // the active child.
            VeltaTro.Functions.SendMessage(this.Handle(4), __WindowMessages.WM_MDIACTIVATE, (uint)(int)(IntPtr)((cWindow)oChild).Handle(0), 0);
            return;
        }
        public override unsafe bool Show(int nShowState)
        {
            this.AlignControls();
            base.Show(nShowState);
            // Only a normal show brings the frame to the foreground and gives it the keyboard
            // focus.
            if ((nShowState == __WinShowMode.SW_SHOWNORMAL) || (nShowState == __WinShowMode.SW_NORMAL))
            {
                VeltaTro.Functions.SetForegroundWindow((void*)this.hWnd);
                VeltaTro.Functions.SetFocus((void*)this.hWnd);
            }
            return true;
        }
        public virtual unsafe bool TileChildWindows(int nFlags)
        {
            return VeltaTro.Functions.SendMessage(this.hWndClient, __WindowMessages.WM_MDITILE, (uint)nFlags, 0) != 0;
        }
    }
}
