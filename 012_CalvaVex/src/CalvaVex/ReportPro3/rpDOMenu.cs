/*
 * Runs the report designer's context menu for a set of selected report objects and carries out the
 * chosen command on them. Show builds a popup whose items point back at this instance with a
 * command symbol. It offers cut, copy, paste and delete when allowed and, when objects are given,
 * alignment, position and the menu options that every selected object shares. Execute instead
 * sends one named command straight to this instance. Both first seed oRepaintArea with the last
 * object's device box; a Menu_ handler grows that area by joining boxes before and after each
 * change and sets lChanged, which then triggers ReportUpdated and a repaint.
 */
namespace CalvaVex.ReportPro3
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Vulcan;
    using CalvaVex.Classmate;

    /// <summary>
    /// Special class for handling context menu of designer.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpDOMenu
    {
        /// <summary>
        /// GUI window this menu should run on.
        /// </summary>
        protected CalvaVex.Classmate.cWindow oWindow;

        /// <summary>
        /// The designer this menu belongs to.
        /// </summary>
        protected CalvaVex.ReportPro3.rpDesigner oDesigner;

        /// <summary>
        /// Array of all objects menu applies to.
        /// </summary>
        protected Vulcan.__Array aObjects;

        /// <summary>
        /// Is cut and paste allowed?
        /// </summary>
        protected bool lAllowCutAndPaste;

        /// <summary>
        /// Indicates whether section has been changed by running menu action.
        /// </summary>
        protected bool lChanged;

        /// <summary>
        /// Area to request for repainting.
        /// </summary>
        protected CalvaVex.Classmate.cBoundingBox oRepaintArea;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="oWindow">GUI window this menu should run on.</param>
        /// <param name="oDesigner">The designer this menu belongs to.</param>
        /// <param name="aObjects">Array of all objects menu applies to.</param>
        /// <param name="lAllowCutAndPaste">Is cut and paste allowed?</param>
        [Vulcan.Internal.ClipperCallingConventionAttribute(
            new string[] {
                "oWindow", "oDesigner", "aObjects", "lAllowCutAndPaste"
                }
        )]
        public rpDOMenu(params __Usual[] args)
        {
            // Arguments arrive by position under the Clipper calling convention; any position the
            // caller leaves out becomes NIL before the casts below.
            __Usual oWindow = args?.Length > 0 ? args[0] : __Usual._NIL;
            __Usual oDesigner = args?.Length > 1 ? args[1] : __Usual._NIL;
            __Usual aObjects = args?.Length > 2 ? args[2] : __Usual._NIL;
            __Usual lAllowCutAndPaste = args?.Length > 3 ? args[3] : __Usual._NIL;
            {
                // aObjects briefly holds an empty array and is then replaced by AClone of the
                // caller's array, so this menu keeps its own clone.
                this.aObjects = __Array.__ArrayNew(0);
                this.oWindow = (CalvaVex.Classmate.cWindow)__Usual.ToObject(oWindow);
                this.oDesigner = (CalvaVex.ReportPro3.rpDesigner)__Usual.ToObject(oDesigner);
                this.aObjects = VulcanRTFuncs.Functions.AClone((Vulcan.__Array)aObjects);
                // The fourth argument is cast straight to bool. It decides whether Show offers the
                // edit items, and whether Show may run at all with an empty selection.
                this.lAllowCutAndPaste = (bool)lAllowCutAndPaste;
                // lChanged starts false; only a handler that sets it makes Execute or Show report
                // the update and repaint.
                this.lChanged = false;
            }

        }

        /// <summary>
        /// Make the horizontal space between objects even.
        /// </summary>
        public virtual void EvenHorizontalSpacing()
        {
            // Works on each band's own SelectedObjectList rather than on aObjects, so objects in
            // different bands are spaced independently per band.
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            __Array aBands = oSection.Bands;
            int x;
            for (x = 1; x <= VulcanRTFuncs.Functions.ALen(aBands); x++)
            {
                CalvaVex.ReportPro3.rpBand oBand = (CalvaVex.ReportPro3.rpBand)__Usual.ToObject(aBands.__GetElement(x - 1));
                __Array aSelectedObjects = oBand.SelectedObjectList;
                int nLength;
                nLength = (int)VulcanRTFuncs.Functions.ALen(aSelectedObjects);
                // A band needs at least two selected objects: with fewer there is no gap to share,
                // and the divisor nLength - 1 below would be zero.
                if (nLength > 1)
                {
                    // The list is sorted in place with CompareRectanglesBlock. After sorting,
                    // element 0 is the object whose left edge stays fixed, and the others are laid
                    // out after it in array order.
                    VulcanRTFuncs.Functions.ASort(new __Usual[] { aSelectedObjects, __Usual._NIL, __Usual._NIL, (Vulcan.Codeblock)new Codeblocks.CompareRectanglesBlock() });
                    // The first pass sums the widths of all selected objects and finds the
                    // right-most right edge among them.
                    int nTotalWidth = 0;
                    int nRightMax = 0;
                    int i;
                    for (i = 1; i <= nLength; i++)
                    {
                        CalvaVex.ReportPro3.rpRectangle oRect = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aSelectedObjects.__GetElement(i - 1));
                        nTotalWidth += oRect.AbsWidth;
                        if (oRect.AbsRight > nRightMax)
                        {
                            nRightMax = oRect.AbsRight;
                        }
                    }
                    CalvaVex.ReportPro3.rpRectangle oRectangle;
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aSelectedObjects.__GetElement(0));
                    // nRightMax becomes the span from the first object's left edge to the
                    // right-most edge. Example: lefts 0, 100 and 400 with width 50 each give a
                    // total width of 150 and a span of 450.
                    nRightMax -= oRectangle.AbsLeft;
                    int halfGap;
                    // Free space inside the span is divided by the number of gaps using integer
                    // division, then passed through MapObjPixelX2DevicePixel. In the example, (450
                    // - 150) / 2 = 150 before the mapping.
                    halfGap = WelnoRix.Functions.MapObjPixelX2DevicePixel((int)(nRightMax - nTotalWidth) / (nLength - 1));
                    int nLeft;
                    // The first object keeps its left edge; each following object starts where the
                    // previous one now ends, plus the gap.
                    nLeft = oRectangle.AbsLeft;
                    for (i = 1; i <= nLength; i++)
                    {
                        oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aSelectedObjects.__GetElement(i - 1));
                        // Joining the box both before and after the move makes the repaint area
                        // cover the old and the new position. oRepaintArea must already exist, as
                        // Execute and Show arrange before a handler runs.
                        this.oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                        // Only a horizontal offset is applied. With the example numbers the
                        // objects land at lefts 0, 200 and 400, before the mapping of each next
                        // left edge.
                        oRectangle.Offset(nLeft - oRectangle.AbsLeft, 0);
                        this.oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                        // The next left edge is this object's new right edge plus the gap, mapped
                        // through the same function used for the gap.
                        nLeft = WelnoRix.Functions.MapObjPixelX2DevicePixel(oRectangle.AbsRight + halfGap);
                    }
                }
            }

        }

        /// <summary>
        /// Execute a menu command send to a number of selected objects.
        /// </summary>
        /// <param name="symMethod">Menu command to execute.</param>
        /// <returns>Indicates whether section has been changed by executing this method.</returns>
        public virtual bool Execute(
            Vulcan.__Symbol symMethod)
        {
            bool Result;
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Execute relies on at least one selected object: the device box of the last one seeds
            // oRepaintArea, which handlers then extend with Join.
            CalvaVex.ReportPro3.rpRectangle oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            this.oRepaintArea = oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox);
            // Send calls the method named by the symbol on this instance, so symMethod must name
            // one of the handlers in this class. That handler sets lChanged when it altered
            // anything.
            VulcanRTFuncs.Functions.Send(new __Usual((object)this), symMethod);
            if (this.lChanged)
            {
                // The report is flagged as updated before repainting. Execute also calls
                // UpdateWindow so the collected area is painted at once, which Show does not do.
                this.oDesigner.ReportUpdated();
                if (this.oRepaintArea != null)
                {
                    this.oDesigner.RepaintBoundingBox(this.oRepaintArea);
                    this.oDesigner.UpdateWindow();
                }
            }
            Result = this.lChanged;
            return Result;
        }

        /// <summary>
        /// Copy the selected objects to clip board.
        /// </summary>
        public virtual void Menu_Copy()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Copying acts on the section's current selection rather than on aObjects. It still
            // sets lChanged, so the caller reports an update and repaints the seeded box.
            oSection.ObjCopySelected();
            this.lChanged = true;
        }

        /// <summary>
        /// Cut the selected objects to clip board.
        /// </summary>
        public virtual void Menu_Cut()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Cutting goes through the section's selection; lChanged makes Execute or Show repaint
            // the area seeded from the last object.
            oSection.ObjCutSelected();
            this.lChanged = true;
        }

        /// <summary>
        /// Delete the selected objects.
        /// </summary>
        public virtual void Menu_Delete()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Deletion is done by the section on its own selection with argument 3; this handler
            // does not set lChanged itself.
            oSection.ObjDeleteSelected(3);
        }

        /// <summary>
        /// Show the context menu and send message to right objects when one of the menu commands is selected.
        /// </summary>
        /// <returns>Indicates whether section has been changed by interacting with menu.</returns>
        public virtual bool Show()
        {
            bool Result;
            // obs carries the option array being filtered and the current index, and is handed to
            // MatchesMenuItemBlock so the block can see which option is under test.
            ElementOptions obs = new ElementOptions();
            // With no objects and no edit items there is nothing to offer, so Show returns false
            // without creating a menu.
            if (VulcanRTFuncs.Functions.ALen(this.aObjects) == 0 && !this.lAllowCutAndPaste)
            {
                Result = false;
                return Result;
            }
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // The popup is created for this call only and destroyed right after ShowAsPopup
            // returns.
            CalvaVex.Classmate.cPopupMenu oMenu = new CalvaVex.Classmate.cPopupMenu(this.oWindow);
            // A single cMenuItem is refilled and passed to AddItem for every entry. Fields that
            // are not set again keep their previous values, which is why Type and State are reset
            // before each later group.
            CalvaVex.Classmate.cMenuItem oItem = new CalvaVex.Classmate.cMenuItem();
            // InvokeOn points every item back at this menu object, and each item's symCommand
            // names the handler method to run on it.
            oItem.InvokeOn = this;
            if (this.lAllowCutAndPaste)
            {
                // Each edit item gets State 0 only when CanPerformAllEditActions accepts all
                // objects for that action code, otherwise State 3. The codes 1, 4, 2 and 3 go with
                // cut, copy, paste and delete.
                oItem.State = (uint)(WelnoRix.Functions.CanPerformAllEditActions(this.aObjects, 1, oSection) ? 0 : 3); // Cut
                // Caption and description both come from rpLangString by number, with the
                // description id following the caption id.
                oItem.MenuID = 1000; oItem.Caption = PririZa.Functions.rpLangString(5509); oItem.Description = PririZa.Functions.rpLangString(5510); oItem.symCommand = new Vulcan.__Symbol("MENU_CUT"); oMenu.AddItem(oItem);
                oItem.State = (uint)(WelnoRix.Functions.CanPerformAllEditActions(this.aObjects, 4, oSection) ? 0 : 3); // Copy
                oItem.MenuID = 1001; oItem.Caption = PririZa.Functions.rpLangString(5507); oItem.Description = PririZa.Functions.rpLangString(5508); oItem.symCommand = new Vulcan.__Symbol("MENU_COPY"); oMenu.AddItem(oItem);
                // Paste checks the clipboard contents instead of the selection: the clipboard must
                // be non-empty and its objects must all allow action 2 in this section. The &&
                // short-circuits, so an empty clipboard skips the second check.
                oItem.State = (uint)(VulcanRTFuncs.Functions.ALen(WelnoRix.Functions.GetClipBoard()) > 0U && WelnoRix.Functions.CanPerformAllEditActions(WelnoRix.Functions.GetClipBoard(), 2, oSection) ? 0 : 3); // Paste
                oItem.MenuID = 1002; oItem.Caption = PririZa.Functions.rpLangString(5515); oItem.Description = PririZa.Functions.rpLangString(5516); oItem.symCommand = new Vulcan.__Symbol("MENU_PASTE"); oMenu.AddItem(oItem);
                oItem.State = (uint)(WelnoRix.Functions.CanPerformAllEditActions(this.aObjects, 3, oSection) ? 0 : 3); // Delete
                oItem.MenuID = 1003; oItem.Caption = PririZa.Functions.rpLangString(5511); oItem.Description = PririZa.Functions.rpLangString(5512); oItem.symCommand = new Vulcan.__Symbol("MENU_DELETE"); oMenu.AddItem(oItem);
                // The separator after the edit items is added only when object items follow it.
                if (VulcanRTFuncs.Functions.ALen(this.aObjects) > 0)
                {
                    oItem.Type = (uint)2048; oItem.State = 0; oMenu.AddItem(oItem); // ---
                }
            }
            // Object items appear only with a selection. With edit items but no objects, the menu
            // holds just cut, copy, paste and delete.
            if (VulcanRTFuncs.Functions.ALen(this.aObjects) > 0)
            {
                // Type and State are reset here because the previous AddItem may have been a
                // separator.
                oItem.Type = 0; oItem.State = 0; 
                // Alignment and position are offered for any non-empty selection, with the fixed
                // ids 1020 and 1021.
                oItem.MenuID = 1020; oItem.Caption = PririZa.Functions.rpLangString(5569); oItem.Description = PririZa.Functions.rpLangString(4986); oItem.symCommand = new Vulcan.__Symbol("MENU_SETALIGNMENT"); oMenu.AddItem(oItem);
                oItem.MenuID = 1021; oItem.Caption = PririZa.Functions.rpLangString(4745); oItem.Description = PririZa.Functions.rpLangString(4928); oItem.symCommand = new Vulcan.__Symbol("MENU_SETPOSITION"); oMenu.AddItem(oItem);
                oItem.Type = (uint)2048; oItem.State = 0; oMenu.AddItem(oItem); // ---

                CalvaVex.ReportPro3.rpRectangle oObject;
                // Filtering starts from the last object's MenuOptions. Every other object then
                // removes options it does not also offer, leaving only the options shared by the
                // whole selection.
                oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
                obs.aOptions = oObject.MenuOptions;
                int j;
                // The loop visits every object except the last, which already supplied the
                // starting list.
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects) - 1; j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(j - 1));
                    __Array aOptions;
                    aOptions = oObject.MenuOptions;
                    // obs.ElementIndex itself is the loop counter, so MatchesMenuItemBlock reads
                    // the option currently being tested.
                    for (obs.ElementIndex = 1; obs.ElementIndex <= VulcanRTFuncs.Functions.ALen(obs.aOptions); obs.ElementIndex++)
                    {
                        // AScan returns 0 when no entry in this object's options matches the
                        // option under test, so that option is dropped.
                        if (VulcanRTFuncs.Functions.AScan(aOptions, (Vulcan.Codeblock)new Codeblocks.MatchesMenuItemBlock(obs)) == 0)
                        {
                            VulcanRTFuncs.Functions.ADel(obs.aOptions, obs.ElementIndex);
                            // ADel shifts the later elements left and leaves a NIL at the end;
                            // ASize then trims that slot.
                            VulcanRTFuncs.Functions.ASize(obs.aOptions, VulcanRTFuncs.Functions.ALen(obs.aOptions) - 1);
                            // Stepping the index back makes the loop re-test the slot that now
                            // holds the next option; otherwise that option would be skipped.
                            // Example: with A, B, C and B missing, B is deleted at 2, C moves to
                            // 2, the index falls to 1 and advances back to 2 to test C.
                            obs.ElementIndex -= 1;
                        }
                    }
                }
                // The shared options are sorted with CompareFirstLessBlock before they become menu
                // items.
                VulcanRTFuncs.Functions.ASort(new __Usual[] { obs.aOptions, __Usual._NIL, __Usual._NIL, (Vulcan.Codeblock)new Codeblocks.CompareFirstLessBlock() });
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(obs.aOptions); j++)
                {
                    // Each option row is read by column: 0 caption, 1 command symbol and 2
                    // description. Ids run from 1051 for the first option upward.
                    oItem.Type = 0; oItem.MenuID = (uint)(1050 + j); oItem.Caption = (string)obs.aOptions.__GetElement(j - 1, 0); oItem.symCommand = (Vulcan.__Symbol)obs.aOptions.__GetElement(j - 1, 1); oItem.Description = (string)obs.aOptions.__GetElement(j - 1, 2);
                    // Column 3 is a logical flag; when it is true the item gets State 8 instead of
                    // 0.
                    if (obs.aOptions.__GetElement(j - 1, 3))
                    {
                        oItem.State = (uint)8;
                    }
                    else
                    {
                        oItem.State = 0;
                    }
                    oMenu.AddItem(oItem);
                }
                // The repaint area is seeded from the last object here, so handlers run from the
                // popup can Join into it. With no objects this step is skipped.
                oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
                this.oRepaintArea = oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox);
            }

            // Execution waits here until an item is chosen or the menu is dismissed. A chosen
            // item's handler runs during this call and may set lChanged.
            oMenu.ShowAsPopup(this.oWindow, (CalvaVex.Classmate.cPoint)null);
            oMenu.Destroy();
            // This is the same follow-up as in Execute, but without UpdateWindow.
            if (this.lChanged)
            {
                this.oDesigner.ReportUpdated();
                if (this.oRepaintArea != null)
                {
                    this.oDesigner.RepaintBoundingBox(this.oRepaintArea);
                }
            }
            Result = this.lChanged;
            return Result;
        }

        /// <summary>
        /// Have report writer to automatically size or shrink the selected objects.
        /// </summary>
        public virtual unsafe void Menu_AutoSize()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpPrinter oPrinter = this.oDesigner.Printer;
            // A printer information context is created for measuring and released with DeleteDC
            // only after every object has been sized.
            void* hPrinterIC = oPrinter.CreatePrinterIC();
            // The paper width is the largest width any object may grow to.
            int nWidthMax = (int)oPrinter.PaperWidth;
            int j;
            for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
            {
                CalvaVex.ReportPro3.rpRectangle oObject;
                oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                // The box before resizing is joined so that a shrunken object's old area is
                // repainted, and the box after covers any growth.
                this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                oObject.AutoSize(hPrinterIC, nWidthMax, (CalvaVex.Classmate.cFont)null);
                this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
            }
            VeltaTro.Functions.DeleteDC(hPrinterIC);
            // lChanged is set whether or not any object actually changed size.
            this.lChanged = true;
            return;
        }

        /// <summary>
        /// Bring selected objects to the front of all overlapping objects.
        /// </summary>
        public virtual void Menu_BringToFront()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Acts on the section's selection, not on aObjects; lChanged makes the caller repaint
            // the last object's seeded box.
            oSection.ObjSend2Front();
            this.lChanged = true;
        }

        /// <summary>
        /// Paste the stuff in clip board into cutting location.
        /// </summary>
        public virtual void Menu_Paste()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Pastes the clipboard contents through the section. The repaint area still holds only
            // the box seeded from the last selected object.
            oSection.ObjPaste();
            this.lChanged = true;
        }

        /// <summary>
        /// Set borders to the selected object.
        /// </summary>
        public virtual void Menu_SetBorder()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpRectangle oObject;
            // The last selected object supplies the current border values that seed the dialog.
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOBorderDlg oDialog = new CalvaVex.ReportPro3.rpDOBorderDlg(this.oWindow);
            // The dialog is told whether more than one object is selected. Only when InitParams
            // returns true are the settings applied and lChanged set; otherwise nothing changes.
            if (oDialog.InitParams(oObject, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                    // All four sides, the rounding and the ellipse sizes from the dialog replace
                    // each selected object's own border settings.
                    oObject.SetBorder(oDialog.LeftThickness, oDialog.LeftStyle, oDialog.LeftColor, oDialog.TopThickness, oDialog.TopStyle, oDialog.TopColor, oDialog.RightThickness, oDialog.RightStyle, oDialog.RightColor, oDialog.BottomThickness, oDialog.BottomStyle, oDialog.BottomColor, oDialog.Rounded, oDialog.EllipseWidth, oDialog.EllipseHeight);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set shadows to the selected object.
        /// </summary>
        public virtual void Menu_SetShadow()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpRectangle oObject;
            // The shadow dialog is seeded from the last selected object, as with the other dialog
            // handlers.
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOShadowDlg oDialog = new CalvaVex.ReportPro3.rpDOShadowDlg(this.oWindow);
            if (oDialog.InitParams(oObject, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                    oObject.SetShadow(oDialog.ShadowX, oDialog.ShadowY, oDialog.ShadowColor, oDialog.ShadowStyle);
                    // A non-zero shadow on either axis, combined with BackStyle -2, forces the
                    // fixed back color and style below. A zero shadow leaves the background as the
                    // object had it.
                    if ((VulcanRTFuncs.Functions.Abs(oObject.ShadowX) > 0 || VulcanRTFuncs.Functions.Abs(oObject.ShadowY) > 0) && oObject.BackStyle == -2)
                    {
                        oObject.BackColor = 16777215; oObject.BackStyle = -1;
                    }
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Send the selected objects to the bottom of all the overlapping objects.
        /// </summary>
        public virtual void Menu_SendToBack()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // Reordering is done by the section on its own selection; lChanged triggers the update
            // and repaint.
            oSection.ObjSend2Back();
            this.lChanged = true;
        }

        /// <summary>
        /// Set the size and alignment of the selected objects relative to the last selected object.
        /// </summary>
        public virtual void Menu_SetAlignment()
        {
            // nTotal > 1 is passed to the dialog to say whether several objects are selected.
            int nTotal = (int)VulcanRTFuncs.Functions.ALen(aObjects);
            CalvaVex.ReportPro3.rpDOAlignDlg oDialog = new CalvaVex.ReportPro3.rpDOAlignDlg(this.oWindow);
            // If the dialog returns false, nothing has changed yet. Past this point lChanged is
            // true even if no option was ticked.
            if (!oDialog.InitParams(nTotal > 1))
            {
                return;
            }
            lChanged = true;
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            int i;
            CalvaVex.ReportPro3.rpRectangle oRectangle;
            // The last selected object is the size reference. Its height and width are read once
            // here, before any resizing.
            oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            int nHeight;
            nHeight = oRectangle.AbsHeight;
            int nWidth;
            nWidth = oRectangle.AbsWidth;
            // Options are applied in this fixed order, each working on the result of the previous
            // ones: sizes, band edges, reference edges, reference centers, band centering, then
            // even spacing. Several options can be combined in one run.
            if (oDialog.SameSize) // Same Size
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.AbsHeight = nHeight;
                    oRectangle.AbsWidth = nWidth;
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.SameHorizontal) // Same Horizontal Size
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.AbsWidth = nWidth;
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.SameVertical) // Same Vertical Size
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.AbsHeight = nHeight;
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandTop) // Align top to band top
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    // Offsetting by minus the top moves the object to top 0 of its band.
                    oRectangle.Offset(0, -oRectangle.AbsTop); // Move Up
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandBottom) // Align bottom to band bottom
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    CalvaVex.ReportPro3.rpBand oBand;
                    oBand = oRectangle.Owner;
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                    // The bottom lands one device pixel, converted to twips by DeviceY2TWIPS,
                    // above the band height. Example: with a band height of 1440, a bottom of 900
                    // and one pixel taken as 15 twips, the offset is 525.
                    oRectangle.Offset(0, oBand.nBandHeight - oRectangle.AbsBottom - WelnoRix.Functions.DeviceY2TWIPS(1)); // Move down
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandLeft) // Align left to band left
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(-oRectangle.AbsLeft, 0); // Move left
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandRight) // Align right to band right
            {
                int nPaperWidth;
                // The right edge is measured against the section's PrintAreaWidth, the same for
                // every object, less one device pixel in twips.
                nPaperWidth = oSection.PrintAreaWidth;
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(nPaperWidth - oRectangle.AbsRight - WelnoRix.Functions.DeviceX2TWIPS(1), 0); // Move right
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            // The reference box is read from the last object after the size and band moves above,
            // so the relative alignments use its updated position.
            oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.Classmate.cBoundingBox oBB;
            oBB = oRectangle.BoundingBox;
            if (oDialog.Left) // Align left to last selected object's left x
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(oBB.AbsLeft - oRectangle.AbsLeft, 0); // Move left
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.Right) // Align right to last selected object's right x
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(oBB.AbsRight - oRectangle.AbsRight, 0); // Move right
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.Top) // Align top to last selected object's top
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(0, oBB.AbsTop - oRectangle.AbsTop); // Move up
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.Bottom) // Align bottom to last selected object's bottom
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(0, oBB.AbsBottom - oRectangle.AbsBottom); // Move down
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.HorizontalCenter) // Align center x to last selected object's center x
            {
                int nAbsCenter; 
                // The center uses integer halving. Example: a reference left of 1000 and width of
                // 500 give 1250. An object at left 200 with width 300 has center 350, so it moves
                // right by 900 to left 1100.
                nAbsCenter = oBB.AbsLeft + oBB.AbsWidth / 2;
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(nAbsCenter - (oRectangle.AbsLeft + oRectangle.AbsWidth / 2), 0); // Move center
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.VerticalCenter) // Align center y to last selected object's center y
            {
                int nAbsCenter;
                // The same halving applies vertically, using the reference top and height.
                nAbsCenter = oBB.AbsTop + oBB.AbsHeight / 2;
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                    oRectangle.Offset(0, nAbsCenter - (oRectangle.AbsTop + oRectangle.AbsHeight / 2)); // Move center
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oRectangle.Owner, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandCenterVertical) // Move to band's vertical center
            {
                for (i = 1; i <= nTotal; i++)
                {
                    oRectangle = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(aObjects.__GetElement(i - 1));
                    CalvaVex.ReportPro3.rpBand oBand;
                    oBand = oRectangle.Owner;
                    int nCenter;
                    // The band center is half the band height. It is computed per object because
                    // the selected objects may sit in different bands.
                    nCenter = oBand.nBandHeight / 2;
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                    oRectangle.Offset(0, nCenter - (oRectangle.AbsTop + oRectangle.AbsHeight / 2)); // Move center
                    // An object taller than its band would end up above the band's top, so it is
                    // pushed back to top 0. Example: band 400, top 100, height 600 give center 200
                    // against 400, offset -200, top -100, then a move to 0.
                    if (oRectangle.AbsTop < 0)
                    {
                        oRectangle.Offset(0, -oRectangle.AbsTop);
                    }
                    oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oRectangle.FullBoundingBox));
                }
            }
            if (oDialog.BandCenterHorizontal) // Move to band's horizontal center
            {
                // Horizontal band centering is left to the section's ObjCenter, and nothing is
                // joined to oRepaintArea for it here.
                oSection.ObjCenter();
            }
            if (oDialog.EvenHorizontal) // Make the horizontal space between objects even
            {
                // Even spacing runs last, on positions already changed above, and works from each
                // band's selection list.
                EvenHorizontalSpacing();
            }

        }

        /// <summary>
        /// Set background color/style to the selected object.
        /// </summary>
        public virtual void Menu_SetBackground()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpRectangle oObject;
            // The background dialog is seeded from the last selected object's current color and
            // style.
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOBackgroundDlg oDialog = new CalvaVex.ReportPro3.rpDOBackgroundDlg(this.oWindow);
            if (oDialog.InitParams(oObject, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                    oObject.SetBackground(oDialog.BackColor, oDialog.BackStyle);
                    // This mirrors the shadow rule: if the object has a shadow back style other
                    // than -2 and ends up with BackStyle -2, the fixed back color and style are
                    // restored.
                    if (oObject.ShadowBackStyle != -2 && oObject.BackStyle == -2)
                    {
                        oObject.BackColor = 16777215; oObject.BackStyle = -1;
                    }
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set text alignment (left/right/center justified) for strins inside the selected object.
        /// </summary>
        public virtual void Menu_SetTextAlignment()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpRectangle oObject;
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOTextAlignDlg oDialog = new CalvaVex.ReportPro3.rpDOTextAlignDlg(this.oWindow);
            // The dialog is seeded with the last object's current text alignment only.
            if (oDialog.InitParams(oObject.TextAlignment))
            {
                uint nAlignment;
                nAlignment = oDialog.Alignment;
                oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    // Every selected object receives the same alignment, and its box is joined to
                    // the repaint area after the change.
                    oObject.SetTextAlign(nAlignment);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set attributes for data fields.
        /// </summary>
        public virtual void Menu_SetFieldSpecs()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpField oObject;
            // Every selected object is cast to rpField, so this command needs a selection made up
            // only of fields; any other type makes the explicit cast throw.
            oObject = (CalvaVex.ReportPro3.rpField)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOFieldStyleDlg oDialog = new CalvaVex.ReportPro3.rpDOFieldStyleDlg(this.oWindow);
            // Besides the reference field and the several-selected flag, the dialog also receives
            // the section.
            if (oDialog.InitParams(oObject, oSection, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpField)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    // Expression, compiled block, RTF stream, alignment, picture, shrink and
                    // duplicate settings from the dialog overwrite each field's own.
                    oObject.SetFieldSpecs(oDialog.Expression, oDialog.ExpBlk, oDialog.RTFStream, oDialog.Alignment, oDialog.Picture, oDialog.VerticalShrink, oDialog.PrintDuplicates);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set fonto for the selected objects. If a selected object is a field, then font installation applies to RTF type field.
        /// </summary>
        public virtual void Menu_SetFont()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            // SetObjectFont handles the whole array itself; the loop afterwards only joins each
            // object's box into the repaint area.
            oSection.SetObjectFont(this.aObjects);
            int j;
            for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
            {
                CalvaVex.ReportPro3.rpRectangle oObject;
                oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox));
            }
            // lChanged is set without any check of whether a font was actually changed.
            this.lChanged = true;
        }

        /// <summary>
        /// Set line style for the selected line object's border.
        /// </summary>
        public virtual void Menu_SetLineStyle()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpLine oObject;
            // All selected objects are treated as rpLine. The casts to rpRectangle below reach
            // FullBoundingBox through the rectangle type.
            oObject = (CalvaVex.ReportPro3.rpLine)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOLineStyleDlg oDialog = new CalvaVex.ReportPro3.rpDOLineStyleDlg(this.oWindow);
            if (oDialog.InitParams(oObject, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpLine)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                    // Thickness, style and color from the dialog replace each line's own settings.
                    oObject.SetLineStyle(oDialog.LineThickness, oDialog.LineStyle, oDialog.LineColor);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set picture style to the selected picture objecs. Including fileneme expression and handle to pixel map.
        /// </summary>
        public virtual void Menu_SetPictureSpec()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpPicture oObject;
            // Every selected object is cast to rpPicture, and the section is passed to the dialog
            // together with the reference picture.
            oObject = (CalvaVex.ReportPro3.rpPicture)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpDOPictureStyleDlg oDialog = new CalvaVex.ReportPro3.rpDOPictureStyleDlg(this.oWindow);
            if (oDialog.InitParams(oObject, oSection, VulcanRTFuncs.Functions.ALen(this.aObjects) > 1))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpPicture)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                    // Source, source expression, expression and the three flags from the dialog
                    // replace each picture's own settings.
                    oObject.SetPictureStyle(oDialog.Source, oDialog.SourceExp, oDialog.Expression, oDialog.ExpIsFile, oDialog.RetainAspectRatio, oDialog.EmbedPicture);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set position to horizontal and vertical coordinates for the selected object.
        /// </summary>
        public virtual void Menu_SetPosition()
        {
            CalvaVex.ReportPro3.rpRectangle oObject;
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.Classmate.cBoundingBox oBB;
            // The dialog is seeded with the last object's bounding box.
            oBB = oObject.BoundingBox;
            CalvaVex.ReportPro3.rpDOPositionDlg oDialog = new CalvaVex.ReportPro3.rpDOPositionDlg(this.oWindow);
            if (oDialog.InitParams(oBB))
            {
                CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
                CalvaVex.Classmate.cBoundingBox oRange;
                oRange = new CalvaVex.Classmate.cBoundingBox();
                // The allowed column range runs from minus margin element 1 up to the paper width
                // plus that margin. Example: a margin of 360 and a paper width of 12240 give -360
                // to 12600, so col is clamped to -360 through 12599.
                oRange.Left = -oSection.aMargins[1];
                oRange.Right = oSection.nPaperWidth - oRange.Left;
                Vulcan.__Usual col;
                col = oDialog.Left;
                // A NIL column skips the clamping and reaches SetPosition as NIL.
                if (!VulcanRTFuncs.Functions.IsNil(col))
                {
                    if (col < oRange.Left)
                    {
                        col = (Vulcan.__Usual)oRange.Left;
                    }
                    if (col > oRange.Right - 1)
                    {
                        col = (Vulcan.__Usual)oRange.Right - 1;
                    }
                }
                Vulcan.__Usual row;
                int j;
                // The column is clamped once for all objects, but the row is clamped inside the
                // loop against each object's own band, to the range 0 through nBandHeight - 1.
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    CalvaVex.ReportPro3.rpBand oBand;
                    oBand = oObject.Owner;
                    row = oDialog.Top;
                    if (!VulcanRTFuncs.Functions.IsNil(row))
                    {
                        if (row < 0)
                        {
                            row = (Vulcan.__Usual)0;
                        }
                        if (row > oBand.nBandHeight - 1)
                        {
                            row = (Vulcan.__Usual)oBand.nBandHeight - 1;
                        }
                    }
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oObject.FullBoundingBox));
                    // Width and Height from the dialog go to SetPosition without any clamping.
                    oObject.SetPosition(col, row, oDialog.Width, oDialog.Height);
                    this.oRepaintArea.Join(oSection.XlateObjBB2Device(oBand, oObject.FullBoundingBox));
                }
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Set the expression that determines whether the selected object should be printed.
        /// </summary>
        public virtual void Menu_SetPrintWhen()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpRectangle oObject;
            oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            CalvaVex.ReportPro3.rpExpBuilderDlg oDialog = new CalvaVex.ReportPro3.rpExpBuilderDlg(this.oWindow);
            // The expression builder is seeded with the last object's PrintWhenExp and given the
            // section's tables, fields, variables and the general function list.
            if (oDialog.InitParams(PririZa.Functions.rpLangString(4751), oSection, oObject.PrintWhenExp, true, true, 1, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true))
            {
                int j;
                for (j = 1; j <= VulcanRTFuncs.Functions.ALen(this.aObjects); j++)
                {
                    oObject = (CalvaVex.ReportPro3.rpRectangle)__Usual.ToObject(this.aObjects.__GetElement(j - 1));
                    // Every selected object receives the same expression text.
                    oObject.PrintWhenExp = oDialog.Expression;
                    // An empty expression clears the compiled block to NIL. Otherwise the text is
                    // compiled through the section's ExpBlk and stored beside it.
                    if (VulcanRTFuncs.Functions.Empty(oObject.PrintWhenExp))
                    {
                        oObject.PrintWhenBlk = __Usual._NIL;
                    }
                    else
                    {
                        oObject.PrintWhenBlk = oSection.ExpBlk((Vulcan.__Array)null, 0, (Vulcan.__Array)null, 0, oDialog.Expression);
                    }
                }
                // No box is joined here, so only the seeded box of the last object is repainted.
                this.lChanged = true;
            }
        }

        /// <summary>
        /// Show the wizard for setting chart types, data displayed and etc. for the selected graph.
        /// </summary>
        public virtual void Menu_ShowGraphWizard()
        {
            CalvaVex.ReportPro3.rpSection oSection = this.oDesigner.Section;
            CalvaVex.ReportPro3.rpGraph oObject;
            // Only the last selected object is used, and it must be an rpGraph; the other selected
            // objects are left untouched.
            oObject = (CalvaVex.ReportPro3.rpGraph)__Usual.ToObject(VulcanRTFuncs.Functions.ATail(this.aObjects));
            if (oObject.GraphWizard(this.oWindow, this.oDesigner))
            {
                // The graph's box is joined only after the wizard returns true, and then lChanged
                // is set.
                this.oRepaintArea.Join(oSection.XlateObjBB2Device(oObject.Owner, ((CalvaVex.ReportPro3.rpRectangle)oObject).FullBoundingBox));
                this.lChanged = true;
            }
        }
    }

}
