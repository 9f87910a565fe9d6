/*
 * Draws and handles the bar of band handles beside the report designer. A left press on a band's
 * 18-pixel handle starts a drag, and each move redraws an inverted strip that follows the pointer.
 * The release turns the drag into a new band height and tells the section. A right press opens
 * either the clicked band's menu or a menu that begins with the two unit-of-measure entries.
 * nSelectedBand, nPointerPosition and nBandOffset carry the drag from button down, through the
 * moves, to button up, and band positions are read from the designer's current section on every
 * event.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpBandBar class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class rpBandBar : cTextControl
    {
        private const uint WM_NCHITTEST = 0x0084;
        private const uint MFS_CHECKED = 0x0008;
        private const uint MFT_SEPARATOR = 0x0800;

        protected rpDesigner oDesigner;
        /// <summary>
        /// One-based index into the section's Bands of the band being dragged, or 0 when no drag is
        /// running; the move and button-up handlers do nothing while it is 0. The right-button path
        /// also sets it briefly, to pass the clicked band to DisplayMenu.
        /// </summary>
        protected uint nSelectedBand;
        protected int nPointerPosition;
        /// <summary>
        /// Distance from the top of the grabbed handle to the pointer at the press, so the strip
        /// keeps its grip point; e.g. a press at Y 105 on a handle starting at 100 stores 5.
        /// </summary>
        protected int nBandOffset;

        /// <summary>rpBandBar(oDesigner): the bar of the bands' handles along the left of the report window.</summary>
        public rpBandBar(params __Usual[] args) : base(new __Usual[] { args[0], (__Usual)102 })
        {
            oDesigner = __Usual.ToObject(args[0]) as rpDesigner;
        }

        /// <summary>Inverts the handle being dragged (at the pointer less its offset): painted twice, it is gone.</summary>
        public virtual unsafe void PaintDragButton()
        {
            // Draws on a DC fetched outside any paint message. Each caller pairs an erase with a
            // draw, so nPointerPosition and nBandOffset must not change between the call that
            // draws a strip and the call that removes it.
            void* hDC = GetDC((void*)hWnd);
            if (hDC != null)
            {
                // The strip is the full bar width and 18 pixels tall, the same height the mouse
                // handlers use for a handle, with its top at the pointer less the grip offset.
                PatBlt(hDC, 0, nPointerPosition - nBandOffset, this.Size.Width, 18, 0x00550009u /*DSTINVERT*/);
                ReleaseDC((void*)hWnd, hDC);
            }
        }

        #region Methods
        /// <summary>
        /// The command symbols set in DisplayMenu name this method and Menu_Inches; 1 is the value
        /// DisplayMenu reads as centimeters.
        /// </summary>
        public virtual void Menu_Centimeters()
        {
            SetUnitOfMeasure(1);
        }

        public override bool Destroy()
        {
            oDesigner = null;
            return base.Destroy();
        }

        public virtual void Menu_Inches()
        {
            SetUnitOfMeasure(0);
        }

        /// <summary>
        /// Handle any event that occurs for the window.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override unsafe int Dispatch(cEvent oEvent)
        {
            int nResult;
            switch (oEvent.uMsg)
            {
                // Hit tests bypass base.Dispatch and get the default window procedure's answer;
                // every other message goes through the base class.
                case WM_NCHITTEST:
                    nResult = DefWindowProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
                    break;
                default:
                    nResult = base.Dispatch(oEvent);
                    break;
            }
            return nResult;
        }

        public virtual void DisplayMenu(cPopupMenu oMenu)
        {
            if (oMenu == null)
            {
                oMenu = new cPopupMenu(this);
            }

            // One cMenuItem is reused for every entry, so its fields are reset or overwritten
            // before each AddItem.
            cMenuItem oItem = new cMenuItem();

            oItem.MenuID = 799;
            oItem.InvokeOn = this;
            oItem.State = 0;

            oItem.Caption = rpLangString(4699);
            oItem.Description = rpLangString(4700);
            oItem.symCommand = new __Symbol("MENU_CENTIMETERS");
            // The two tests are complementary, so exactly one of the two unit entries is checked.
            if (nUnitOfMeasure == 1)
            {
                oItem.State = MFS_CHECKED;
            }
            oMenu.AddItem(oItem);

            oItem.MenuID++;
            oItem.State = 0;

            oItem.Caption = rpLangString(4701);
            oItem.Description = rpLangString(4702);
            oItem.symCommand = new __Symbol("MENU_INCHES");
            if (nUnitOfMeasure != 1)
            {
                oItem.State = MFS_CHECKED;
            }
            oMenu.AddItem(oItem);

            rpSection oSection = oDesigner.Section;
            __Array aBands = oSection.Bands;

            // An index in 1..ALen(aBands) means the right click fell on a band's area; e.g. with
            // three bands, 4 means below the last handle and falls to the else branch.
            if (nSelectedBand >= 1 && nSelectedBand <= ALen(aBands))
            {
                // The separator reuses the item with only Type changed. The band's DisplayMenu
                // then gets the menu with the unit entries already in it, and this method neither
                // shows nor destroys it.
                oItem.Type = MFT_SEPARATOR;
                oMenu.AddItem(oItem);

                rpBand oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)nSelectedBand - 1));
                oBand.DisplayMenu(oMenu);
            }
            else
            {
                // With no band chosen, the menu holds only the unit entries and is shown over the
                // designer.
                oMenu.ShowAsPopup(oDesigner, null);
                oMenu.Destroy();
            }
        }

        /// <summary>
        /// Evaluate any mouse button down events.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override int OnMouseButtonDown(cMouseEvent oEvent)
        {
            cPoint oPoint;
            cBoundingBox oBBox;
            rpSection oSection;
            __Array aBands;

            oPoint = oEvent.Position;
            oBBox = this.WindowArea;

            oSection = oDesigner.Section;
            aBands = oSection.Bands;

            // With zero bands neither loop runs, so a left press starts no drag and a right press
            // shows the unit menu only.
            uint nBands = ALen(aBands);
            if (oEvent.IsLeftButton)
            {
                for (uint iBand = 1; iBand <= nBands; iBand++)
                {
                    rpBand oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)iBand - 1));
                    // Converts the band's bottom edge to bar coordinates by subtracting the bar's
                    // top; the handle covers the 18 pixels from there down to nBandHandle
                    // inclusive.
                    int nBandBottom = oBand.nDevicePosition + oBand.nDeviceHeight - oBBox.Top;
                    int nBandHandle = nBandBottom + 18 - 1;

                    // Only the first handle containing the pointer counts. The loop stops there
                    // even when CanSizeBand refuses, so a press on a fixed band's handle does
                    // nothing.
                    if (oPoint.Y >= nBandBottom && oPoint.Y <= nBandHandle)
                    {
                        if (oSection.CanSizeBand(oBand))
                        {
                            nSelectedBand = iBand;
                            nPointerPosition = oPoint.Y;
                            nBandOffset = oPoint.Y - nBandBottom;
                            // Set for the whole drag and cleared in OnMouseButtonUp; the following
                            // PaintDragButton draws the strip exactly over the grabbed handle.
                            this.MouseTrap = true;
                            PaintDragButton();
                        }

                        break;
                    }
                }
            }
            else
            {
                // Starts at 1 and becomes iBand + 1 for each handle whose last pixel is at or
                // above the pointer, so it ends as the band whose area holds the click; e.g. a
                // click between handle 1 and band 2's bottom leaves 2, and a click below the last
                // handle leaves ALen + 1.
                nSelectedBand = 1;
                bool lBandMenu = false;

                for (uint iBand = 1; iBand <= nBands; iBand++)
                {
                    rpBand oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)iBand - 1));
                    int nBandBottom = oBand.nDevicePosition + oBand.nDeviceHeight - oBBox.Top;
                    int nBandHandle = nBandBottom + 18 - 1;

                    if (oPoint.Y >= nBandHandle)
                    {
                        nSelectedBand = iBand + 1;
                    }

                    // A click on a handle opens that band's own menu directly, without the unit
                    // entries.
                    if (oPoint.Y >= nBandBottom && oPoint.Y <= nBandHandle)
                    {
                        oBand.DisplayMenu(null);
                        lBandMenu = true;
                        break;
                    }
                }

                if (!lBandMenu)
                {
                    DisplayMenu(null);
                }

                // Reset so the following move and button-up events do not treat the menu selection
                // as a drag.
                nSelectedBand = 0;
            }

            return 0;
        }

        /// <summary>
        /// Evaluate any mouse button up events.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override int OnMouseButtonUp(cMouseEvent oEvent)
        {
            // Only a left release that ends a drag started in OnMouseButtonDown does anything.
            if ((oEvent.IsLeftButton) && (nSelectedBand != 0))
            {
                PaintDragButton();
                this.MouseTrap = false;

                rpSection oSection = oDesigner.Section;
                cBoundingBox oBBox = this.WindowArea;
                __Array aBands = oSection.Bands;

                rpBand oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)nSelectedBand - 1));

                int nBandType = oBand.nBandType;

                int nOld = oBand.nDevicePosition + oBand.nDeviceHeight - oBBox.Top;
                int nNew = nPointerPosition - nBandOffset;

                // In background mode or a fixed label section, bands of type 0 through 1000, or
                // 1002, are only switched between zero height and the section's TotalLabelHeight.
                if ((oDesigner.BackGroundMode || oSection.FixedLabelSection) &&
                    ((nBandType > -1 && nBandType < 1001) || nBandType == 1002))
                {
                    int nNewHeight = oSection.TotalLabelHeight;

                    // A hidden band (device height below 1) is shown only when dropped more than
                    // 18 pixels below the bar top, and a visible one is hidden by any upward drag;
                    // any other drop leaves the height as it was.
                    if (oBand.nDeviceHeight < 1 && nNew > 18)
                    {
                        oBand.nBandHeight = nNewHeight;
                    }
                    else if (oBand.nDeviceHeight > 0 && nNew < nOld)
                    {
                        oBand.nBandHeight = 0;
                    }
                }
                else
                {
                    // Other bands change by the dragged distance converted from device units to
                    // twips; e.g. dropping the strip 10 pixels above the band's old bottom passes
                    // -10, which shrinks nBandHeight.
                    oBand.nBandHeight = oBand.nBandHeight + DeviceY2TWIPS(nNew - nOld);
                }
                
                nSelectedBand = 0;
                // Called after nSelectedBand is cleared and with the new nBandHeight in place.
                oSection.OnBandSize();
            }
            return 0;
        }

        /// <summary>
        /// Handle mouse move events.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override int OnMouseMove(cMouseEvent oEvent)
        {
            if (oEvent.IsLeftButton)
            {
                if (nSelectedBand != 0)
                {
                    PaintDragButton();

                    cPoint oPoint;
                    cBoundingBox oBBox;
                    rpSection oSection;
                    __Array aBands;
                    int nMin;

                    oPoint = oEvent.Position;
                    oBBox = this.WindowArea;

                    oSection = oDesigner.Section;
                    aBands = oSection.Bands;

                    // The first band's strip may rise to the bar's top edge: with nMin =
                    // nBandOffset the strip top stops at 0.
                    if (nSelectedBand == 1)
                    {
                        nMin = nBandOffset;
                    }
                    else
                    {
                        // For later bands the limit comes from the band before, at index
                        // nSelectedBand - 2 in the zero-based array: the strip top may not rise
                        // above the line just below that band's handle. There is no lower limit.
                        rpBand oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)nSelectedBand - 2));
                        nMin = oBand.nDevicePosition + oBand.nDeviceHeight - oBBox.Top + 18 + nBandOffset;
                    }

                    // e.g. previous band bottom 80 and offset 5 give nMin = 80 + 18 + 5 = 103, so
                    // a pointer at Y 90 is held at 103 and the strip top stays at 98.
                    nPointerPosition = (int)Max(oPoint.Y, nMin);

                    PaintDragButton();
                }
            }
            return 0;
        }
        #endregion
    }
}
