/*
 * Draws the row of section tabs and turns clicks on it into section changes for the designer.
 * OnPaint measures each section title and records in aPoints the running right edge of each tab;
 * OnMouseButtonDown walks the same edges to find the tab hit. On a hit it sets SectionNo, keeps
 * the point of a left click, and on a right click in printer mode 0 opens the section's popup
 * menu. nLeftTab is the 1-based first tab drawn, and LeftBtn and RightBtn move it by one and
 * repaint. DisplayMenu keeps the section's options in fields while the popup is up, and its items
 * carry the MENU_SELECT command that Menu_Select reads back.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using System;
    using System.Runtime.InteropServices;

    using Vulcan;

    using CalvaVex.Classmate;

    using static VulcanRTFuncs.Functions;


    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]                                 
    public class rpTabBar : cTextControl                                                     
    {
        /// <summary>
        /// Win32 message and menu flag values used by Dispatch and DisplayMenu.
        /// </summary>
        private const uint WM_NCHITTEST = 0x0084;
        private const uint MF_SEPARATOR = 0x0800;
        private const uint MFS_CHECKED  = 0x0008;

        protected rpDesigner oDesigner;
        protected cSpeedButton oBkGndBtn;
        protected cSpeedButton oLeftBtn;
        protected cSpeedButton oRightBtn;

        /// <summary>
        /// Right edge of each tab in pixels, counted from where the first tab starts; element i-1
        /// belongs to section i. OnPaint rebuilds it each time.
        /// </summary>
        protected __Array      aPoints;
           /// <summary>
           /// 1-based number of the first tab drawn; LeftBtn keeps it at 1 or more.
           /// </summary>
           protected int     nLeftTab;

        protected rpSection   oSection;
        protected __Array      aMenuOptions;

        /// <summary>
        /// Where a left click landed on a tab; OnMouseMove clears it once the pointer moves more
        /// than 3 pixels on either axis with the left button held.
        /// </summary>
        protected cPoint      oDragPoint;

    /// <summary>rpTabBar(oDesigner): the bar of the section tabs along the bottom of the report window, with
    /// the buttons for background mode and for scrolling the tabs (each runs the method of its name).</summary>
    public rpTabBar(params __Usual[] args) : base(new __Usual[] { args[0], (__Usual)103 })
    {
        // args[0] goes to the base along with control ID 103 and is kept as the designer; through
        // "as" the field is null if it is not an rpDesigner.
        this.oDesigner = __Usual.ToObject(args[0]) as rpDesigner;
        this.nLeftTab = 1;
        this.aPoints = new __Array(new __Usual[0]);
        // WS_CHILD | WS_VISIBLE | BS_AUTOCHECKBOX | BS_PUSHLIKE: the background button stays down
        this.oBkGndBtn = new cSpeedButton(new __Usual[] { this, (__Usual)1, new cPoint(new __Usual[] { (__Usual)1, (__Usual)1 }), new cDimension(new __Usual[] { (__Usual)16, (__Usual)16 }), (__Usual)"", (__Usual)0x50001003 });
        this.oBkGndBtn.HyperLabel = new __Symbol("BKGNDBTN");
        ((cPushButton)(this.oBkGndBtn)).Icon = new RPTABBACKUPICON();
        // The three buttons sit side by side at x 1, 17 and 33, each 16 by 16; OnSize later moves
        // the right one to the far end.
        this.oLeftBtn = new cSpeedButton(new __Usual[] { this, (__Usual)2, new cPoint(new __Usual[] { (__Usual)17, (__Usual)1 }), new cDimension(new __Usual[] { (__Usual)16, (__Usual)16 }), (__Usual)"<" });
        this.oLeftBtn.HyperLabel = new __Symbol("LEFTBTN");
        this.oRightBtn = new cSpeedButton(new __Usual[] { this, (__Usual)3, new cPoint(new __Usual[] { (__Usual)33, (__Usual)1 }), new cDimension(new __Usual[] { (__Usual)16, (__Usual)16 }), (__Usual)">" });
        this.oRightBtn.HyperLabel = new __Symbol("RIGHTBTN");
    }

    public virtual void BkGndBtn() 
    {
        // The pressed state is read through a cRadioButton cast and copied into the designer's
        // BackGroundMode, with the icon switched to match.
        if (((cRadioButton)(this.oBkGndBtn)).Pressed) 
        {
            ((cPushButton)(this.oBkGndBtn)).Icon = new RPTABBACKDOWNICON();
            this.oDesigner.BackGroundMode = true;
        }
        else
        {
            ((cPushButton)(this.oBkGndBtn)).Icon = new RPTABBACKUPICON();
            this.oDesigner.BackGroundMode = false;
        }

            return;
        
    }

    public override unsafe int Dispatch(cEvent oEvent) 
    {
        // WM_NCHITTEST goes straight to DefWindowProc and skips the base dispatch; every other
        // message takes the usual path.
        if (oEvent.uMsg == WM_NCHITTEST)
        {
            return VeltaTro.Functions.DefWindowProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
        }

            return base.Dispatch(oEvent);
        
    }

    public override int OnSize(cSizeEvent oEvent) 
    {
        cBoundingBox oCaBox;
        
        oCaBox = this.CanvasArea;
        // Keeps the right button 17 pixels in from the canvas's right edge, its 16-pixel width
        // plus 1, with y at 1.
        this.oRightBtn.Origin = new cPoint(new __Usual[] { (__Usual)(oCaBox.Right - 17), (__Usual)1 });

            return base.OnSize(oEvent);
        
    }
    
    /// <summary>Draws a tab for each section (its name), from the first one shown (nLeftTab) on, between the
    /// scroll buttons; the current section's tab is raised. aPoints keeps where each tab ends, counted from
    /// where the first begins, as a click on the bar reads them.</summary>
    public override unsafe int OnPaint(cEvent oEvent)
    {
        cHDC oHDC = new cHDC(new __Usual[0]);
        oHDC.BeginPaint(this);
        void* hDC = oHDC.hDC;
        __Array aSections = (oDesigner == null || oDesigner.oRpReport == null) ? null : oDesigner.Sections;
        uint nSections = ALen(aSections);
        // Tabs fill the space between the left button's right edge and the right button's left
        // edge, at full canvas height.
        int nLeft = this.oLeftBtn.WindowArea.Right, nRight = this.oRightBtn.WindowArea.Left, nHeight = this.CanvasArea.Bottom;
        int nShift = 0, nEnd = 0;
        this.aPoints = new __Array(new __Usual[0]);
        for (uint i = 1u; i <= nSections; i++)
        {
            rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)i - 1));
            string cTitle = WelnoRix.Functions.DataSourceObjectTitle(oSection);
            IntPtr pTitle = Marshal.StringToHGlobalAnsi(cTitle);
            Vulcan.VO._winSIZE sSize;
            // A width of 8 pixels per character is filled in first, as a fallback before
            // GetTextExtentPoint32 writes the measured size.
            sSize.cx = 8 * cTitle.Length;
            VeltaTro.Functions.GetTextExtentPoint32(hDC, pTitle, cTitle.Length, &sSize);
            int nStart = nEnd;
            // Each tab is the text width plus 12, leaving 6 on each side to match the TextOut
            // offset of 6. Titles 40 and 50 wide give aPoints {52, 114}.
            nEnd = nStart + sSize.cx + 12;
            AAdd(aPoints, nEnd);
            // Tabs before nLeftTab are skipped, and nShift ends at the right edge of the last
            // skipped one. With nLeftTab 2 and the widths above, nShift is 52, so tab 2 starts at
            // nLeft.
            if ((int)i < nLeftTab)
            {
                nShift = nEnd;
            }
            else if (nLeft + nStart - nShift < nRight)
            {
                // The current section's tab starts at y 0 and the others at 2, so it stands 2
                // pixels taller.
                int nX = nLeft + nStart - nShift, nTop = (int)i == oDesigner.SectionNo ? 0 : 2;
                VeltaTro.Functions.Rectangle(hDC, nX, nTop, Math.Min(nLeft + nEnd - nShift, nRight), nHeight);
                VeltaTro.Functions.TextOut(hDC, nX + 6, nTop + 1, pTitle, cTitle.Length);
            }
            // The ANSI copy of the title is freed for every section, whether or not its tab was
            // drawn.
            Marshal.FreeHGlobal(pTitle);
        }
        oHDC.EndPaint(this);
        return 0;
    }

    public virtual void DisplayMenu(rpSection oSection) 
    {
        cPopupMenu oMenu;
        cMenuItem oMenuItem;
        uint nItems;
        uint nItem;
        this.oSection = oSection;
        this.aMenuOptions = oSection.MenuOptions;
        
        nItems = ALen(aMenuOptions);
        // With no options no menu appears. Otherwise a separator (NIL) and the section
        // configuration entry are appended; that entry sends MENU_SECTIONCFG to the designer.
        if (nItems != 0u) 
        {
            AAdd(aMenuOptions, __Usual._NIL);
            AAdd(aMenuOptions, new __Array(new __Usual[] {PririZa.Functions.rpLangString(4844u), oDesigner, new __Symbol("MENU_SECTIONCFG"), false}));
            nItems = ALen(aMenuOptions);
            
            oMenu = new cPopupMenu(new __Usual[] { this });

            // A single cMenuItem serves every entry; MenuID, State and Type are set again on each
            // pass before AddItem.
            oMenuItem = new cMenuItem();
            oMenuItem.InvokeOn = this;
            oMenuItem.symCommand = new __Symbol("MENU_SELECT");

            for (nItem = 1u; nItem <= nItems; nItem++)
            {
                // MenuID is the 1-based index into aMenuOptions, which Menu_Select turns back into
                // an option.
                oMenuItem.MenuID = nItem;
                oMenuItem.State  = 0u;

                if (aMenuOptions.__GetElement((int)nItem - 1) == __Usual._NIL) 
                {
                    oMenuItem.Type = MF_SEPARATOR;
                }
                else
                {
                    oMenuItem.Type    = 0u;
                    oMenuItem.Caption = (string)aMenuOptions.__GetElement(new int[] { (int)nItem - 1, 0 });
				
                    // An option is {caption, receiver, method symbol, checked}; the fourth element
                    // is optional and checks the item when true.
                    if (ALen((__Array)aMenuOptions.__GetElement((int)nItem - 1)) > 3u && (bool)aMenuOptions.__GetElement(new int[] { (int)nItem - 1, 3 }))
                    {
                        oMenuItem.State = MFS_CHECKED;
                    }
                }  

                oMenu.AddItem(oMenuItem);

            }

            // Menu_Select reads aMenuOptions, which is set to null only after ShowAsPopup returns
            // and the menu is destroyed.
            oMenu.ShowAsPopup(this, null);
            oMenu.Destroy();

        }

        this.oSection   = null;
        this.aMenuOptions = null;

            return;
        
    }
    
    public virtual bool BkGndBtnEnabled
    {
    
        // Write-only: enables or disables the background button.
        set
        {
        
            ((cWindow)(this.oBkGndBtn)).Enabled = value;
        }

    }

    public override int OnMouseMove(cMouseEvent oEvent) 
    {
        cPoint oPoint;

        if (oEvent.IsLeftButton && oDragPoint != null)
        {
            oPoint = oEvent.Position;

            if (Abs((__Usual)(oPoint.X - oDragPoint.X)) > (__Usual)3 || Abs((__Usual)(oPoint.Y - oDragPoint.Y)) > (__Usual)3)
            {
                oDragPoint = null;
            }
        }

            return base.OnMouseMove(oEvent);
        
    }

    public override bool Destroy() 
    {  
            // Drops the references to the designer, buttons, section and arrays before the base
            // Destroy.
            this.oDesigner = null;

            this.oBkGndBtn = null;
            this.oLeftBtn  = null;
            this.oRightBtn = null;

            this.oSection = null;
            this.aPoints  = null;
            this.aMenuOptions  = null;

        return base.Destroy();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] {"oMenuEvent"})]
    public virtual void Menu_Select(params __Usual[] args) 
    {

        cEvent oMenuEvent;
        __Usual uMenuEvent = default(__Usual);
        int menuId;
        
        if (args != null && args.Length > 0)
        {
            uMenuEvent = args[0];
        }

        oMenuEvent = (cEvent)__Usual.ToObject(uMenuEvent);
        // The low word of wParam is the 1-based MenuID from DisplayMenu, so menuId - 1 addresses
        // the option.
        menuId = LoWord(oMenuEvent.wParam);

        // Send calls the option's method symbol (element 2) on its receiver (element 1), passing
        // the designer and its Names.
        Send(this.aMenuOptions.__GetElement(new int[] { menuId - 1, 1 }), this.aMenuOptions.__GetElement(new int[] { menuId - 1, 2 }), this.oDesigner, (__Usual)this.oDesigner.Names);

            return;
        
    }

    public virtual void LeftBtn() 
    {

        // Steps the first drawn tab back by one, never below 1, and repaints at once.
        this.nLeftTab = (int)Max((__Usual)1, (__Usual)(this.nLeftTab - 1));
    
		this.Repaint();
        this.UpdateWindow();
            return;
        
    }    

    public override int OnMouseButtonDown(cMouseEvent oEvent) 
    {
        cPoint oPoint;
        cBoundingBox oBBox;
        int nMaxPoint;
        int nPos;
        int idx;
        int nLeft;

        rpPrinter oPrinter;

        oPoint       = oEvent.Position;
        oBBox        = this.oLeftBtn.WindowArea;

        nMaxPoint    = (int)ALen(aPoints);

        // nPos starts as the click's offset from the left button's right edge, the point where
        // aPoints starts counting.
        nPos  = oPoint.X - oBBox.Right;
        nLeft  = 0;

        // With tabs scrolled off, the end of tab nLeftTab-1 is added so nPos is measured in
        // aPoints terms, and the search starts one past that edge. With aPoints {52, 114} and
        // nLeftTab 2, a click 10 pixels right of the button gives nPos 62 and nLeft 53, which hits
        // tab 2.
        if (nLeftTab > 1)
        {
            nPos   += (int)aPoints.__GetElement(nLeftTab - 2);
            nLeft   = (int)aPoints.__GetElement(nLeftTab - 2) + 1;
        }

        for (idx = nLeftTab; idx <= nMaxPoint; idx++)
        {
            if (nPos >= nLeft && nPos <= (int)aPoints.__GetElement(idx - 1))
            {
                // SectionNo is assigned only when the tab hit differs from the current section.
                if (idx != oDesigner.SectionNo)
                {
                    oDesigner.SectionNo = idx;
                }

                if (oEvent.IsLeftButton)
                {
                    oDragPoint = oPoint;
                }
                else if (oEvent.IsRightButton)
                {
                    oPrinter   = oDesigner.Printer;
                    // The section menu opens only when the printer's Mode is 0.
                    if (oPrinter.Mode == 0)
                    {
                        DisplayMenu(oDesigner.Section);
                    }
                }

                break;
            }
            else
            {
                // On a miss the lower bound moves one past that tab's end, so the ranges are
                // inclusive and never overlap; a click past the last tab matches nothing.
                nLeft = (int)aPoints.__GetElement(idx - 1) + 1;
            }
        }
        
            // The base handler runs whether or not a tab was hit.
            return base.OnMouseButtonDown(oEvent);
        
    }

    public virtual void RightBtn() 
    {

        // Moves the first drawn tab on by one; OnPaint then skips the tabs before it.
        this.nLeftTab = (int)((long)this.nLeftTab + 1);

            this.Repaint();
            
            this.UpdateWindow();

            return;
        
    }   

}

}
