/*
 * Runs one report section at print time and in the layout designer. For printing, a page goes
 * through the header, body and footer methods. The body loop walks the data source one record at a
 * time, closes and opens group bands as values change, and pushes child sections whose trigger
 * fires onto the report's section stack. The printing methods share the report's X/Y pen position,
 * the aVars variable list and the data source cursor, so every method resyncs with
 * SetReportVariables before it prints. For design, the methods finish a drag-to-draw action into a
 * real band object, scroll the view in quarter-inch steps and apply string attributes.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using System;
    using System.Linq;
    using CalvaVex.Classmate;
    using VulcanRTFuncs;

    public partial class rpSection
    {
        /// <summary>
        /// Prints body bands until the page is full or the records run out. It returns -1 when a
        /// pending header, footer or body band does not fit, and -2 when child trigger sections
        /// were pushed. Otherwise it returns PrintPostBody's result.
        /// </summary>
        public virtual int PrintPageBody(cPrinter oPrinter)
        {
            int nResult = -1;
            rpBand oBand;
            int nStart = 0;

            lTriggeredSection = false;

            // If this section's data is already exhausted, the whole report ends only when no
            // section is stacked, or when exactly one is stacked and that one has no data source.
            if (lEOF)
            {
                if (oRpReport.nStacked != 0u)
                {
                    if (oRpReport.nStacked == 1u)
                    {
                        object cStack = Vulcan.__Usual.ToObject(oRpReport.aSectionStack.__GetElement(0));
                        if (Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(cStack, "oDataSource")) == null)
                        {
                            oRpReport.lEOF = true;
                        }
                    }
                }
                else
                {
                    oRpReport.lEOF = true;
                }
            }

            // Footers left pending from the previous page must finish before any new body record
            // is printed.
            if (nGroups != 0u)
            {
                if (!PrintPendingGroupFooters(oPrinter))
                {
                    return nResult;
                }
            }

            oBand = oBodyBand;
            while (!lEOF)
            {
                SetReportVariables();

                // A band that declines to print skips straight to advancing the record, so the
                // filters in OK2Print act per record.
                if (oBand.OK2Print())
                {
                    if (nGroups != 0u)
                    {
                        if (!PrintPendingGroupHeaders(oPrinter))
                        {
                            nResult = -1;
                            return nResult;
                        }
                    }

                    if (!BandWillFit(oBand))
                    {
                        nResult = -1;
                        return nResult;
                    }

                    // Running variables are updated once per record. Extra column copies
                    // (nPrintedOnRec > 0) and band reprints carried to a new page must not count
                    // the record twice.
                    if (oBand.nPrintedOnRec == 0 && !oBand.lRePrint)
                    {
                        PririZa.Functions.VariablesUpdate(aVars, new Vulcan.__Symbol("BODYBAND"));
                    }

                    PrintBand(oBand, true);
                    // Continuing without skipping prints the same record again until nColsPerRec
                    // copies exist. For example, with 3 columns the band prints three times before
                    // nPrintedOnRec is reset and the cursor moves.
                    if (oBand.nPrintedOnRec < nColsPerRec)
                    {
                        continue;
                    }
                }
                oBand.nPrintedOnRec = 0;

                // SkipNext reports whether a record was reached, so a false result ends the loop
                // after the footers and triggers for the last record are handled.
                lEOF = !oDataSource.SkipNext(oPrinter);

                if (nGroups != 0u)
                {
                    // ValidateGrouping runs after the move so that group changes are judged
                    // against the new current record.
                    ValidateGrouping();
                }

                if (nSections != 0u)
                {
                    // A fired trigger stops this section at once with -2, because ProcessTriggers
                    // has already pushed the sections that must print next.
                    if (ProcessTriggers(oPrinter))
                    {
                        nResult = -2;
                        return nResult;
                    }
                }

                // This repeats the report-EOF rule from the top of the method for the record just
                // reached.
                if (lEOF)
                {
                    if (oRpReport.nStacked != 0u)
                    {
                        if (oRpReport.nStacked == 1u)
                        {
                            object cStack1 = Vulcan.__Usual.ToObject(oRpReport.aSectionStack.__GetElement(0));
                            if (Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(cStack1, "oDataSource")) == null)
                            {
                                oRpReport.lEOF = true;
                            }
                        }
                    }
                    else
                    {
                        oRpReport.lEOF = true;
                    }
                }
                if (nGroups != 0u)
                {
                    if (!PrintPendingGroupFooters(oPrinter))
                    {
                        nResult = -1;
                        return nResult;
                    }
                }

                // Every GetYieldRate records the loop checks whether the printer job was asked to
                // quit, and unwinds by throwing. The counter restarts at zero after each check.
                if (!lEOF && ++nStart > PririZa.Functions.GetYieldRate())
                {
                    if (oPrinter.Quit)
                    {
                        throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
                    }
                    nStart = 0;
                }
            }

            // The loop exits only at end of data, so the summary band is printed from here.
            nResult = PrintPostBody();
            return nResult;
        }

        /// <summary>
        /// Pins the report-level footer band to the bottom of the print area, whatever the current
        /// Y position is.
        /// </summary>
        public virtual int PrintPageFooter()
        {
            rpBand oBand;

            oBand = oRpReport.oFooterBand;
            SetReportVariables();
            if (oBand != null && oBand.OK2Print())
            {
                PririZa.Functions.VariablesUpdate(aVars, new Vulcan.__Symbol("PAGE"));
                // The band's top is placed so its bottom meets the end of the print area. For
                // example, an area length of 10000 and a band height of 600 print the footer at Y
                // 9400.
                oRpReport.nYPosition = nPrintAreaLength - oBand.nBandHeight;
                oRpReport.nXPosition = 0;
                PrintBand(oBand, false);
            }
            // The result is -1 on every path, printed or not.
            return -1;
        }

        /// <summary>
        /// Losing focus ends any in-place text edit so the typed text is committed before focus
        /// moves elsewhere. The result is always 0.
        /// </summary>
        public virtual int OnControlFocusChange(cControlFocusChangeEvent oEvent)
        {
            cControlFocusChangeEvent oCtlFocusEvt = oEvent;

            if (!oCtlFocusEvt.GotFocus)
            {
                EditTextEnd();
            }
            return 0;
        }

        /// <summary>
        /// Starts a new page: it resets page-scoped variables, draws the background band and then
        /// the header band from the top-left corner, and repeats the group headers.
        /// </summary>
        public virtual int PrintPageHeader()
        {
            rpBand oBand;

            SetReportVariables();

            PririZa.Functions.VariablesReset(aVars, new Vulcan.__Symbol("PAGE"));

            // The background band is drawn from the origin, and the position is reset again before
            // the header so that both bands overlay the same page area.
            oRpReport.nYPosition = 0;
            oRpReport.nXPosition = 0;

            oBand = oRpReport.oBkGndBand;
            if (oBand != null && oBand.OK2Print())
            {
                PrintBand(oBand, false);
            }

            oRpReport.nYPosition = 0;
            oRpReport.nXPosition = 0;

            oBand = oRpReport.oHeaderBand;
            if (oBand != null && oBand.OK2Print())
            {
                PrintBand(oBand, false);
            }

            // Only X is reset here, so Y keeps the position left after the header band and the
            // group headers follow below it.
            oRpReport.nXPosition = 0;

            PrintPageGroupHeaders();

            // The result is -1 on every path.
            return -1;
        }

        /// <summary>
        /// Applies an attribute given as text and returns false for an unknown attribute id, or for
        /// a data source attribute when no data source is set.
        /// </summary>
        public virtual bool SetStringAttribute(uint nAttribute, string cValue)
        {
            const uint DO_FILTER = 12001u;
            const uint REPORT_LANDSCAPE = 12002u;
            const uint DO_ORDER = 12009u;
            const uint DO_UNIQUE = 12010u;
            const uint DO_ACROSS = 12021u;

            // The data source must be set before we can set the filter and/or sort order
            switch (nAttribute)
            {
                case DO_FILTER:
                    if (oDataSource == null)
                    {
                        return false;
                    }
                    oDataSource.FilterExpression = cValue;
                    break;

                case DO_ORDER:
                    if (oDataSource == null)
                    {
                        return false;
                    }
                    oDataSource.SortOrderText = cValue;
                    break;

                case DO_UNIQUE:
                    if (oDataSource == null)
                    {
                        return false;
                    }
                    // Only a value that uppercases to exactly "Y" counts as true, so "y" turns the
                    // option on but "yes" leaves it off.
                    oDataSource.SortOrderUnique = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
                    break;

                case REPORT_LANDSCAPE:
                    bool isLandscape = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
                    // Width and length swap only when the orientation actually changes, so setting
                    // landscape twice does not rotate the paper back.
                    if (lLandscape != isLandscape)
                    {
                        int nSwap = nPaperWidth;
                        nPaperWidth = nPaperLength;
                        nPaperLength = nSwap;
                    }
                    lLandscape = isLandscape;
                    break;

                case DO_ACROSS:
                    lColPrintAcross = VulcanRTFuncs.Functions.Upper(cValue) == "Y";
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Selects the tool id 14, the same value DrawEnd checks to create a graph object, and
        /// returns NIL.
        /// </summary>
        public virtual Vulcan.__Usual Menu_SelectToolGraph()
        {
            const int IDM_GRAPH_BAND = 14;

            SelectTool(IDM_GRAPH_BAND);
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Closes finished groups from the innermost (highest index) out to the outermost, so
        /// nested footers print in the reverse order of their headers. It returns false when a
        /// footer does not fit or must be reprinted. That leaves lPrintPending set, so the next
        /// call retries the same footer.
        /// </summary>
        public virtual bool PrintPendingGroupFooters(cPrinter oPrinter)
        {
            rpGroup oGroup;
            rpBand oBand;
            uint nGroupId;

            SetReportVariables();

            for (nGroupId = nGroups; nGroupId >= 1u; nGroupId--)
            {
                oGroup = (rpGroup)Vulcan.__Usual.ToObject(aGroups.__GetElement((int)nGroupId - 1));
                oBand = oGroup.oFooter;
                if (oBand.lPrintPending)
                {
                    // The cursor is moved back one record so the footer prints with the last
                    // record of the closing group. lBackedUp stops a retried footer from moving
                    // the cursor back a second time.
                    if (!oBand.lBackedUp)
                    {
                        oDataSource.SkipPrior();
                        oBand.lBackedUp = true;
                    }
                    if (oBand.OK2Print())
                    {
                        if (!BandWillFit(oBand))
                        {
                            return false;
                        }

                        PririZa.Functions.VariablesUpdate(aVars, oGroup.symName);
                        PrintBand(oBand, true);

                        // A band that needs reprinting returns while still backed up, so the
                        // following call prints it again without moving the cursor.
                        if (oBand.lRePrint)
                        {
                            return false;
                        }
                    }

                    // The cursor is restored to the record that opened the new group, and the
                    // group is reinitialised before any later footer is examined.
                    oDataSource.SkipNext(oPrinter);
                    oBand.lBackedUp = false;
                    oGroup.PrintInit();
                }
            }
            return true;
        }

        /// <summary>
        /// Calls the base teardown first, then destroys the background band and every band, empties
        /// the band and group lists, destroys the child sections with the same names array, and
        /// drops the report and designer references.
        /// </summary>
        public override bool Destroy(Vulcan.__Array aNames)
        {
            base.Destroy(aNames);
            rpBand oBand;
            rpSection oSection;
            uint nSection;
            uint nBand;
            uint nBands;
            uint nSectionCount;

            if (oBkGndBand != null)
            {
                oBkGndBand.Destroy();
            }

            nBands = VulcanRTFuncs.Functions.ALen(aBands);
            for (nBand = 1u; nBand <= nBands; nBand++)
            {
                oBand = (rpBand)Vulcan.__Usual.ToObject(aBands.__GetElement((int)nBand - 1));
                oBand.Destroy();
            }

            oBkGndBand = null;
            VulcanRTFuncs.Functions.ASize(aBands, 0u);
            VulcanRTFuncs.Functions.ASize(aGroups, 0u);

            nSectionCount = VulcanRTFuncs.Functions.ALen(aSections);
            // Child sections are destroyed one after another before the section list is emptied,
            // so a nested section tree is torn down from this section downward.
            for (nSection = 1u; nSection <= nSectionCount; nSection++)
            {
                oSection = (rpSection)Vulcan.__Usual.ToObject(aSections.__GetElement((int)nSection - 1));
                oSection.Destroy(aNames);
            }

            VulcanRTFuncs.Functions.ASize(aSections, 0u);
            oRpReport = null;
            oDesigner = null;
            return true;
        }

        /// <summary>
        /// Opens groups from the outermost (index 1) to the innermost. Group variables are reset
        /// before printing even when the band itself declines to print. It returns false on a band
        /// that does not fit or needs reprinting, and in that case lPrintPending stays set.
        /// </summary>
        public virtual bool PrintPendingGroupHeaders(cPrinter oPrinter)
        {
            rpBand oBand;
            uint nGroupId;

            SetReportVariables();

            for (nGroupId = 1u; nGroupId <= nGroups; nGroupId++)
            {
                rpGroup oGroup = (rpGroup)Vulcan.__Usual.ToObject(aGroups.__GetElement((int)nGroupId - 1));
                oBand = oGroup.oHeader;
                if (oBand.lPrintPending)
                {
                    PririZa.Functions.VariablesReset(aVars, oGroup.symName);
                    if (oBand.OK2Print())
                    {
                        if (!BandWillFit(oBand))
                        {
                            return false;
                        }
                        PrintBand(oBand, true);
                        if (oBand.lRePrint)
                        {
                            return false;
                        }
                    }
                    // The pending flag is cleared only after a successful print or a deliberate
                    // skip, which is what makes a retry after a page break possible.
                    oBand.lPrintPending = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ends a mouse drawing session. When the dragged rectangle is large enough, it replaces
        /// the rectangle with a real object of the current tool type, placed in the band under the
        /// rectangle's origin. It always returns true.
        /// </summary>
        public virtual unsafe bool DrawEnd()
        {
            const uint DRAW_NOTHING = 0u;
            const uint DRAW_UNKNOWNRGN = 1u;
            const uint DRAW_FIELD = 2u;
            const uint DRAW_FIXED_BITS = 3u;
            const uint DRAW_UNBOUND_BITMAP = 4u;
            const uint DRAW_LINES = 5u;
            const uint DRAW_TEXT = 6u;
            const uint DRAW_EMBEDDEDOBJ = 7u;
            const uint DRAW_GRAPH_BAND = 14u;
            const uint DRAW_PICTURE = 99u;

            // Drawing session has ended
            bool lResult = true;
            rpRectangle oWorkObj;

            oWorkObj = this.oWorkObj;

            // Work state and the mouse capture are cleared before anything else, so later dialogs
            // and repaints run outside an active drag.
            this.oWorkObj = null;
            oWorkBoundry = null;
            nWorkAction = DRAW_NOTHING;

            oDesigner.MouseTrap = false;

            if (oWorkObj != null)
            {
                PaintDrawObject(oWorkObj);

                // A rectangle whose width and height are both 120 units or less is only repainted
                // and never turned into an object.
                if (oWorkObj.AbsWidth > 120 || oWorkObj.AbsHeight > 120) // Don't create object unless we have something significant to put on the form
                {
                    cBoundingBox oDesObjBB;
                    rpBand oBand;

                    // The rectangle goes through device coordinates to find the band under its
                    // origin, falling back to the band it was drawn in, and is then translated
                    // into that band's own coordinates.
                    oDesObjBB = XlateObjBB2Device(oWorkObj.Owner, oWorkObj);
                    oBand = GetBandFromDevicePoint(oDesObjBB.Origin);
                    if (oBand == null)
                    {
                        oBand = oWorkObj.Owner;
                    }
                    oDesObjBB = XlateDeviceBB2Obj(oDesObjBB, oBand);

                    uint nWorkTool;
                    rpRectangle oNewObj;

                    nWorkTool = oDesigner.nWorkTool;
                    // The temporary work rectangle is destroyed as soon as the real object exists.
                    // Tools that need user input keep the new object only if the user completes
                    // the dialog.
                    oNewObj = (rpRectangle)WelnoRix.Functions.CreateRpDrawObject((int)nWorkTool, oBand,
                                                oDesObjBB.Origin, oDesObjBB.Size, null);
                    oWorkObj.Destroy();
                    if (nWorkTool == DRAW_UNKNOWNRGN)
                    {
                        oBand.AddDrawObject(oNewObj);
                    }
                    else if (nWorkTool == DRAW_FIELD)
                    {
                        // A field is somewhat special in that it is an object that we only will add once the user
                        // as selected the data source to tie it too.  Should he press cancel, we have a bit of house keeping
                        // to take care of.

                        rpField oField;
                        oField = (rpField)oNewObj;
                        if (oField.GetExpression(oDesigner, this))
                        {
                            oBand.AddDrawObject(oField);
                            cPrinter oPrinter = oDesigner.Printer;
                            // Autosizing needs a printer information context for measuring text.
                            // The context is deleted right after, so it never outlives this call.
                            void* hMetaDC = oPrinter.CreatePrinterIC();
                            oField.AutoSize(hMetaDC, nPaperWidth, null);
                            VeltaTro.Functions.DeleteDC(hMetaDC);
                        }
                        else
                        {
                            // On cancel, the object's area is repainted before it is destroyed and
                            // oNewObj is cleared, so the selection step below is skipped.
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oField.Owner, oField.FullBoundingBox));
                            oField.Destroy();
                            oNewObj = null;
                        }
                    }
                    else if (nWorkTool == DRAW_FIXED_BITS)
                    {
                        oBand.AddDrawObject(oNewObj);
                    }
                    else if (nWorkTool == DRAW_UNBOUND_BITMAP)
                    {
                        // A bound bitmap is another object that we only want to add it once a valid use has choosen a bitmap
                        // to drag around.  Should he press cancel we need to do some house keeping

                        rpPicture oPicture;
                        oPicture = (rpPicture)oNewObj;
                        if (oPicture.GetPictureSource(oDesigner, this))
                        {
                            oBand.AddDrawObject(oPicture);
                        }
                        else
                        {
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oPicture.Owner, oPicture.FullBoundingBox));
                            oPicture.Destroy();
                            oNewObj = null;
                        }
                    }
                    else if (nWorkTool == DRAW_PICTURE)
                    {
                        oBand.AddDrawObject(oNewObj);
                    }
                    else if (nWorkTool == DRAW_LINES)
                    {
                        oBand.AddDrawObject(oNewObj);
                    }
                    else if (nWorkTool == DRAW_TEXT)
                    {
                        // A new text object goes straight into in-place editing after it is added
                        // to the band.
                        oBand.AddDrawObject(oNewObj);
                        EditTextBegin((rpText)oNewObj);
                    }
                    else if (nWorkTool == DRAW_EMBEDDEDOBJ)
                    {
                        rpEmbeddedSectionObj oObj;
                        oObj = (rpEmbeddedSectionObj)oNewObj;
                        if (oObj.GetSection(oDesigner))
                        {
                            oBand.AddDrawObject(oObj);
                        }
                        else
                        {
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oObj.Owner, oObj.FullBoundingBox));
                            oObj.Destroy();
                            oNewObj = null;
                        }
                    }
                    else if (nWorkTool == DRAW_GRAPH_BAND)
                    {
                        rpGraph oGraph;
                        oGraph = (rpGraph)oNewObj;
                        if (oGraph.GraphWizard(oDesigner, oDesigner))
                        {
                            oBand.AddDrawObject(oGraph);
                        }
                        else
                        {
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oGraph.Owner, oGraph.FullBoundingBox));
                            oGraph.Destroy();
                            oNewObj = null;
                        }
                    }

                    // A kept object becomes the only selection and LastSelected. The view, menus,
                    // modified state and position display are then refreshed.
                    if (oNewObj != null)
                    {
                        DeselectAllObjects();
                        VulcanRTFuncs.Functions.AAdd(aSelected, oNewObj);
                        oNewObj.Select(true, null);
                        LastSelected = oNewObj;
                        oDesigner.ForcePaint();
                        oDesigner.MenuInitialize();
                        oDesigner.ReportUpdated();
                        ShowObjectPosition();
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Prints the summary band, which must be the last entry in aBands to be recognised. It
        /// returns -2 normally and -1 when the summary does not fit.
        /// </summary>
        public virtual int PrintPostBody()
        {
            const int DESIGN_BAND_SUMMARY = 1002;

            int nResult = -2;
            rpBand oBand = (rpBand)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.ATail(aBands));

            SetReportVariables();

            if (oBand.nBandType == DESIGN_BAND_SUMMARY && oBand.OK2Print())
            {
                if (!BandWillFit(oBand))
                {
                    return -1;
                }
                PrintBand(oBand, true);
            }
            return nResult;
        }

        /// <summary>
        /// Rewinds the section for a new print pass. Report-scoped variables are reset both before
        /// and after GoTop, so they reflect the first record when a data source exists. The method
        /// returns true every time.
        /// </summary>
        public virtual bool PrintRestart(cPrinter oPrinter)
        {
            SetReportVariables();

            PririZa.Functions.VariablesReset(aVars, new Vulcan.__Symbol("REPORT"));
            if (oDataSource != null)
            {
                oDataSource.GoTop(oPrinter);
                PririZa.Functions.VariablesReset(aVars, new Vulcan.__Symbol("REPORT"));
            }

            lTriggeredSection = false;

            return true;
        }

        /// <summary>
        /// Finds the child sections whose trigger block now gives a value different from their
        /// stored uTriggerValue. If any fired, it pushes this section and then each fired section
        /// onto the report stack, and returns true.
        /// </summary>
        public virtual bool ProcessTriggers(cPrinter oPrinter)
        {
            uint nTrigger, nTriggers;
            rpSection oSection;

            Vulcan.__Array aFiredTriggers = Vulcan.__Array.__ArrayNew(0);

            nTrigger = nSections;
            // The scan runs from the last section to the first, so aFiredTriggers holds fired
            // sections in descending index order.
            while (nTrigger >= 1u)
            {
                oSection = (rpSection)Vulcan.__Usual.ToObject(aSections.__GetElement((int)nTrigger - 1));
                if (oSection.uTriggerValue !=
                        PririZa.Functions.ExecuteCodeBlock(oSection.bTriggerBlk))
                {
                    VulcanRTFuncs.Functions.AAdd(aFiredTriggers, oSection);
                }
                nTrigger -= 1u;
            }

            nTriggers = VulcanRTFuncs.Functions.ALen(aFiredTriggers);
            if (nTriggers != 0u)
            {
                lTriggeredSection = true;
                oRpReport.PushSection(this);
                // The cursor is moved back one record so this section resumes, after the triggered
                // sections, on the record that caused the trigger.
                oDataSource.SkipPrior();

                for (nTrigger = 1u; nTrigger <= nTriggers; nTrigger++)
                {
                    oSection = (rpSection)Vulcan.__Usual.ToObject(aFiredTriggers.__GetElement((int)nTrigger - 1));
                    // Each fired section refreshes its own data and is pushed right after it, in
                    // the collected order. The lowest-index fired section is pushed last.
                    oSection.RefreshDataOnTrigger(oPrinter);
                    oRpReport.PushSection(oSection);
                }
            }
            return lTriggeredSection;
        }

        /// <summary>
        /// The result is 0 when nQtrUnits is 0 or the view is already at the requested limit.
        /// </summary>
        public virtual int VQtrUnitScroll(int nQtrUnits)
        {
            /*
                Params:
                    nQtrUnits     - amount of user scroll to (+) is down (-) is up

                Returns:
                    The number of device pixels the view was scrolled
            */
            cScrollBar oScroller = oDesigner.WindowVerticalScrollBar;
            cRange oRange = oScroller.Range;
            int nScrollPos = oScroller.Position;
            int nScrollChg = 0;

            if (nQtrUnits != 0)
            {
                // The position is clamped to the scrollbar range. Reaching either end scrolls by
                // the full remaining distance instead of a whole number of quarter inches.
                nScrollPos = Math.Max(Math.Min(nScrollPos + nQtrUnits, oRange.Max), oRange.Min);
                oScroller.Position = nScrollPos;

                if (nScrollPos == oRange.Min)
                {
                    nScrollChg = -nPixels2Top;
                }
                else if (nScrollPos == oRange.Max)
                {
                    nScrollChg = RemainingVerticalScrollDistanceDevice;
                }
                else
                {
                    // A quarter inch in device pixels is scaled by the unit count. For example, at
                    // 96 pixels per inch, 3 units give 72 pixels, capped at the remaining distance
                    // when scrolling down and at the distance to the top when scrolling up.
                    int nPixels = (WelnoRix.Functions.nDevicePixelsPerInchY / 4) * nQtrUnits;
                    if (nQtrUnits > 0)
                    {
                        nScrollChg = Math.Min(nPixels, Math.Max(0, RemainingVerticalScrollDistanceDevice));
                    }
                    else
                    {
                        nScrollChg = Math.Max(nPixels, -nPixels2Top);
                    }
                }
            }

            if (nScrollChg != 0)
            {
                // Since we are repainting the band bar we need to force an end to any active edit sessions
                // before repainting the windows so that the repaint functions get a chance to be performed on the selected objects
                EditTextEnd();

                // The band positions are recalculated from the new offset before the work area and
                // band bar are shifted, so both move by the same pixel amount.
                nPixels2Top += nScrollChg;
                CalcBandPosition();

                oDesigner.ScrollDC(0, -nScrollChg, oDesigner.WorkArea);
                oDesigner.oBandBar.ScrollDC(0, -nScrollChg, null);

                oDesigner.ForcePaint();
            }

            return nScrollChg;
        }

        /// <summary>
        /// Looks up a variable with a linear search that ignores case and surrounding blanks, so "
        /// total " finds a variable named "Total". It returns the first match, or null if there is
        /// none.
        /// </summary>
        public virtual rpVariable _GetVar(string cVariableName)
        {
            uint nVar, nVariables;

            cVariableName = CalvaVex_Classmate_Function.Functions.UpperTrim(cVariableName);

            nVariables = VulcanRTFuncs.Functions.ALen(aVars);
            for (nVar = 1u; nVar <= nVariables; nVar++)
            {
                rpVariable oVariable = (rpVariable)Vulcan.__Usual.ToObject(aVars.__GetElement((int)nVar - 1));
                if (CalvaVex_Classmate_Function.Functions.UpperTrim(oVariable.cName) == cVariableName)
                {
                    return oVariable;
                }
            }
            return null;
        }
    }
}
