/*
 * This code drives the interactive report designer for one section and the print-time steps of
 * that section. Keyboard and mouse handlers act on the shared selection state (oLastSelected,
 * aSelected, nWorkAction). Plain arrows move the whole selection, Shift+arrows resize one object,
 * and button-down and button-up start and end draw, drag, lasso or stretch actions. The
 * scroll-range methods split the content that does not fit the work area into quarter-inch cells
 * and keep nPixels2Left and nPixels2Top inside that range, with CalcBandPosition rerun whenever
 * the vertical offset changes. At print time Ok2Print positions the section's data source and
 * evaluates child-section trigger blocks, SetReportVariables publishes printer state into static
 * fields, and SetNextPrintColumn steps across label columns.
 */
using System;
using CalvaVex.Classmate;
using Vulcan;
using DesignerFunctions = WelnoRix.Functions;
using RddFunctions = PririZa.Functions;
using GuiFunctions = CalvaVex_Classmate_Gui.Functions;
using Win32Functions = VeltaTro.Functions;
using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
public partial class rpSection : rpBaseSection
{
#region DEFINES
    /// <summary>
    /// Virtual-key codes compared with cKeyEvent.KeyCode; the Shift state is polled through
    /// IsKeyPressed instead of being read from the event.
    /// </summary>
    private const int VK_SHIFT = 16;
    private const int VK_LEFT = 37;
    private const int VK_UP = 38;
    private const int VK_RIGHT = 39;
    private const int VK_DOWN = 40;
    private const int VK_DELETE = 46;

    /// <summary>
    /// Object type codes matched against ObjType; double-click picks a menu command from them, and
    /// a line gets its own keyboard resize rules.
    /// </summary>
    private const int REPORT_OBJECT_BOX = 1;
    private const int REPORT_OBJECT_FIELD = 2;
    private const int REPORT_OBJECT_LINE = 3;
    private const int REPORT_OBJECT_PICTURE = 4;
    private const int REPORT_OBJECT_SHAPE = 5;
    private const int REPORT_OBJECT_TEXT = 6;
    private const int REPORT_OBJECT_ARRAY = 8;
    private const int REPORT_OBJECT_TEXTBOX = 9;
    private const int REPORT_OBJECT_TABLE = 10;
    private const int REPORT_OBJECT_TABLEFIELD = 11;
    private const int REPORT_OBJECT_ARRAYFIELD = 12;
    private const int REPORT_OBJECT_SUBREPORT = 13;
    private const int REPORT_OBJECT_GWGRAPH = 14;

    /// <summary>
    /// Tool ids stored in oDesigner.nWorkTool; TOOL_ARROW selects and drags, TOOL_T edits text, and
    /// any other tool starts drawing on mouse down.
    /// </summary>
    private const int TOOL_ARROW = 99;
    private const int TOOL_BOX = 1;
    private const int TOOL_LINE = 2;
    private const int TOOL_HOTSPOT = 3;
    private const int TOOL_ELLIPSE = 4;
    private const int TOOL_PICTURE = 5;
    private const int TOOL_T = 6;
    private const int TOOL_INSERT = 7;
    private const int TOOL_GWG = 14;

    /// <summary>
    /// Menu ids paired with the tool ids in SelectTool, so the checked item follows the active
    /// tool.
    /// </summary>
    private const int MENU_ARROW = 10039;
    private const int MENU_HOTSPOT = 10040;
    private const int MENU_PICTURE = 10041;
    private const int MENU_BOX = 10042;
    private const int MENU_LINE = 10043;
    private const int MENU_T = 10044;
    private const int MENU_ELLIPSE = 10045;
    private const int MENU_INSERT = 10046;
    private const int MENU_GWGRAPH = 10047;

    /// <summary>
    /// nWorkAction values; every value from STRETCH_FIRST through STRETCH_LAST counts as a stretch,
    /// which is why OnMouseButtonUp tests a range.
    /// </summary>
    private const int DESIGNER_ACTION_DRAW = 1;
    private const int DESIGNER_ACTION_DRAG = 2;
    private const int DESIGNER_ACTION_STRETCH_FIRST = 3;
    private const int DESIGNER_ACTION_STRETCH_LAST = 11;
    private const int DESIGNER_ACTION_LASSO = 12;

    private const int DROPEFFECT_NONE = 0;
    private const int DROPEFFECT_COPY = 1;

    private const int DELETE_SELECTED_OBJS = 3;

    private const int UOM_TWIPS = 5;
    private const int TRANSPARENT = 1;
    private const int IDC_ARROW = 32512;
    private const int IDC_CROSS = 32515;
    private const int WS_THUMBTRACK = 1;

    /// <summary>
    /// Band type codes looked up by SelectLabelType to size the header, detail and footer bands of
    /// inserted columns.
    /// </summary>
    private const int BAND_NAME_INS_COL_HEADER = -1;
    private const int BAND_NAME_INS_COL_DETAIL = 500;
    private const int BAND_NAME_INS_COL_FOOTER = 1001;

    private const int TEXT_TRIGGER = 4864;

    /// <summary>
    /// Extra device pixels allowed below the last band when the vertical scroll distance is
    /// computed.
    /// </summary>
    private const int SCROLL_BOTTOM_MARGIN_DEVICE = 18;
#endregion

#region Override methods
    /// <summary>
    /// A triggered section only advances one record with SkipNext, refreshes each child's trigger
    /// value and returns true without consulting bPrintWhen or EOF. Any other section rewinds with
    /// GoTop and returns bPrintWhen's result only while not at EOF. Example: an empty data source
    /// sets lEOF true after GoTop, so the method returns false even if the print-when block yields
    /// true.
    /// </summary>
    public virtual bool Ok2Print(cPrinter oPrinter)
    {
        /*
        Is it Ok to print the section
        */
        uint n;
        uint s;
        rpSection x;

        // Reset first so a section without a data source never reports EOF.
        lEOF = false;
        if (lTriggeredSection)
        {
            if (oDataSource != null)
            {
                oDataSource.SkipNext(oPrinter);
                lEOF = oDataSource.EOF;
            }

            // Each child's uTriggerValue is evaluated after the record move, so it reflects the
            // record just reached; aSections is walked 1-based.
            n = RuntimeFunctions.ALen(aSections);
            for (s = 1; s <= n; s++)
            {
                x = (rpSection)__Usual.ToObject(aSections.__GetElement((int)s - 1));

                x.uTriggerValue = RddFunctions.ExecuteCodeBlock(x.bTriggerBlk);
            }

            return true;
        }

        // Published before the SECTION variables are reset, and published again after GoTop so
        // lRptSectionEOF matches the EOF just read.
        SetReportVariables();

        RddFunctions.VariablesReset(aVars, new __Symbol("SECTION"));

        if (oDataSource != null)
        {
            oDataSource.GoTop(oPrinter);
            lEOF = oDataSource.EOF;
            SetReportVariables();
            RddFunctions.VariablesReset(aVars, new __Symbol("SECTION"));
        }

        n = RuntimeFunctions.ALen(aSections);
        for (s = 1; s <= n; s++)
        {
            x = (rpSection)__Usual.ToObject(aSections.__GetElement((int)s - 1));

            x.uTriggerValue = RddFunctions.ExecuteCodeBlock(x.bTriggerBlk);
        }

        return (bool)RddFunctions.ExecuteCodeBlock(bPrintWhen) && !lEOF;
    }

    /// <summary>
    /// Band positions are recalculated before the vertical range, because that range is derived
    /// from the last band's device position and height.
    /// </summary>
    public virtual bool OnBandSize()
    {
        CalcBandPosition();

        SetVScrollRange(false);
        oDesigner.oBandBar.Repaint();
        oDesigner.RepaintWorkArea();
        oDesigner.ForcePaint();

        oDesigner.ReportUpdated();

        ShowObjectPosition();
        return true;
    }

    public virtual int OnIDropTarget_DragLeave()
    {
        return 0;
    }

    /// <summary>
    /// COPY is offered only while lGoodDrag is set and the pointer is over a band; every other case
    /// reports NONE.
    /// </summary>
    public virtual int OnIDropTarget_DragOver(cDropTargetEvent oEvent)
    {
        rpBand x;

        if (lGoodDrag)
        {
            x = GetBandFromDevicePoint(oEvent.Position);
            if (x == null)
            {
                oEvent.Effect = DROPEFFECT_NONE;
            }
            else
            {
                oEvent.Effect = DROPEFFECT_COPY;
            }
        }
        else
        {
            oEvent.Effect = DROPEFFECT_NONE;
        }

        return 0;
    }

    /// <summary>
    /// With Shift held, oLastSelected grows or shrinks by one device pixel converted to twips; a
    /// line moves its Right or Top end, other objects move AbsRight or AbsBottom. Without Shift the
    /// whole selection is moved through RepositionSelectedObjects. No arrow branch calls
    /// ReportUpdated; OnKeyUp does that on release.
    /// </summary>
    public virtual int OnKeyDown(cKeyEvent oEvent)
    {
        uint kKey;
        cBoundingBox oWS;
        rpBand oBand;
        int n;

        kKey = oEvent.KeyCode;

        if (GuiFunctions.IsKeyPressed(VK_SHIFT))
        {
            if (kKey == VK_LEFT)
            {
                // resize an object using SHIFT(arrow) (keypad or not)
                if (oLastSelected != null)
                {
                    if (oLastSelected.ObjType == REPORT_OBJECT_LINE)
                    {
                        // Uses the same lower limit, -aMargins[1], that the plain left nudge
                        // clamps AbsLeft to.
                        if (oLastSelected.Right > -aMargins[1])
                        {
                            // The box is captured before shrinking so the repaint covers the old,
                            // larger area; the grow branches repaint the new box instead, since it
                            // encloses the old one.
                            oWS = oLastSelected.FullBoundingBox;
                            oLastSelected.Right -= DesignerFunctions.DeviceX2TWIPS(1);
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oWS));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                    else
                    {
                        // Shrinking stops once the width is no longer above 1.
                        if (oLastSelected.AbsWidth > 1)
                        {
                            oWS = oLastSelected.FullBoundingBox;
                            oLastSelected.AbsRight -= DesignerFunctions.DeviceX2TWIPS(1);
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oWS));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                }
            }
            else if (kKey == VK_RIGHT)
            {
                // resize an object using SHIFT(keypad or not)
                if (oLastSelected != null)
                {
                    if (oLastSelected.ObjType == REPORT_OBJECT_LINE)
                    {
                        // Same right limit, nPaperWidth - aMargins[1], as the plain right nudge.
                        if (oLastSelected.Right < nPaperWidth - aMargins[1])
                        {
                            oLastSelected.Right += DesignerFunctions.DeviceX2TWIPS(1);

                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                    else
                    {
                        if (oLastSelected.AbsRight < nPaperWidth - aMargins[1])
                        {
                            oLastSelected.AbsRight += DesignerFunctions.DeviceX2TWIPS(1);

                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                }
            }
            else if (kKey == VK_UP)
            {
                // resize an object using SHIFT(keypad or not)
                if (oLastSelected != null)
                {
                    oBand = oLastSelected.Owner;
                    if (oLastSelected.ObjType == REPORT_OBJECT_LINE)
                    {
                        if (oLastSelected.Top > 0)
                        {
                            oWS = oLastSelected.FullBoundingBox;
                            oLastSelected.Top -= DesignerFunctions.DeviceY2TWIPS(1);
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oWS));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                    else
                    {
                        if (oLastSelected.AbsHeight > 1)
                        {
                            oWS = oLastSelected.FullBoundingBox;
                            oLastSelected.AbsBottom -= DesignerFunctions.DeviceY2TWIPS(1);
                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oWS));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                }
            }
            else if (kKey == VK_DOWN)
            {
                // resize an object using SHIFT(keypad or not)
                if (oLastSelected != null)
                {
                    oBand = oLastSelected.Owner;
                    if (oLastSelected.ObjType == REPORT_OBJECT_LINE)
                    {
                        // Vertical limits are in band coordinates, so the band's nBandHeight
                        // bounds the bottom edge.
                        if (oLastSelected.Top < oBand.nBandHeight)
                        {
                            oLastSelected.Top += DesignerFunctions.DeviceY2TWIPS(1);

                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                    else
                    {
                        if (oLastSelected.AbsBottom < oBand.nBandHeight)
                        {
                            oLastSelected.AbsBottom += DesignerFunctions.DeviceY2TWIPS(1);

                            oDesigner.RepaintBoundingBox(XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox));
                            oDesigner.UpdateWindow();
                            ShowObjectPosition();
                        }
                    }
                }
            }
        }
        else
        {
            if (kKey == VK_LEFT)
            {
                // shift an object using arrow (keypad or not)
                oWS = CalcSelectedObjectBoundingArea();
                // A null area means nothing is selected and the key is ignored.
                if (oWS != null)
                {
                    // Translated into the band of oLastSelected so the limits compare in twips
                    // with the margins and the paper width.
                    oWS = XlateDeviceBB2Obj(oWS, oLastSelected.Owner);

                    if (oDesigner.SnapIsOn)
                    {
                        // With snap on, the step is the distance to the grid line on the left; for
                        // example, AbsLeft 1500 with the grid answering 1440 moves the selection
                        // 60 twips.
                        n = oWS.AbsLeft - CalcNextHGridLoc(oWS.AbsLeft, -1);
                    }
                    else
                    {
                        // A held key (RepeatCount above 1) steps 360 twips instead of one pixel.
                        // The clamp keeps AbsLeft from passing -aMargins[1]: with AbsLeft 100 and
                        // aMargins[1] 200, n = min(360, 300) = 300.
                        n = oEvent.RepeatCount <= 1 ? DesignerFunctions.DeviceX2TWIPS(1) : 360;
                        n = Math.Min(n, aMargins[1] + oWS.AbsLeft);
                    }

                    // n is zero or negative when the selection already sits at its limit, so
                    // nothing moves.
                    if (n > 0)
                    {
                        RepositionSelectedObjects(-n, 0, true);
                    }
                }
            }
            else if (kKey == VK_RIGHT)
            {
                // shift an object using arrow (keypad or not)
                oWS = CalcSelectedObjectBoundingArea();
                if (oWS != null)
                {
                    oWS = XlateDeviceBB2Obj(oWS, oLastSelected.Owner);

                    if (oDesigner.SnapIsOn)
                    {
                        n = CalcNextHGridLoc(oWS.AbsLeft, 1) - oWS.AbsLeft;
                    }
                    else
                    {
                        n = oEvent.RepeatCount <= 1 ? DesignerFunctions.DeviceX2TWIPS(1) : 360;
                        // Example: paper 12240, aMargins[1] 1440 and AbsRight 10700 leave 100
                        // twips, so a held key moves only 100.
                        n = Math.Min(n, nPaperWidth - aMargins[1] - oWS.AbsRight);
                    }

                    if (n > 0)
                    {
                        RepositionSelectedObjects(n, 0, true);
                    }
                }
            }
            else if (kKey == VK_UP)
            {
                // shift an object using arrow (keypad or not)
                oWS = CalcSelectedObjectBoundingArea();
                if (oWS != null)
                {
                    // Vertical moves use the band under the selection's top-left corner; the area
                    // is translated into that band so its top and height can bound the move.
                    oBand = GetBandFromDevicePointAbsolute(new cPoint(new __Usual[] { (__Usual)oWS.AbsLeft, (__Usual)oWS.AbsTop }));
                    oWS = XlateDeviceBB2Obj(oWS, oBand);

                    if (oDesigner.SnapIsOn)
                    {
                        n = oWS.AbsTop - CalcNextVGridLoc(oWS.AbsTop, -1, oBand);
                    }
                    else
                    {
                        // A held key steps a quarter inch in pixels before conversion, e.g. 96 / 4
                        // = 24 pixels.
                        n = DesignerFunctions.DeviceY2TWIPS(oEvent.RepeatCount <= 1 ? 1 : DesignerFunctions.nDevicePixelsPerInchY / 4);
                        // Keeps the top from moving above the band's top at 0.
                        n = Math.Min(n, oWS.AbsTop);
                    }
                    if (n > 0)
                    {
                        RepositionSelectedObjects(0, -n, true);
                    }
                }
            }
            else if (kKey == VK_DOWN)
            {
                // shift an object using arrow (keypad or not)
                oWS = CalcSelectedObjectBoundingArea();
                if (oWS != null)
                {
                    oBand = GetBandFromDevicePointAbsolute(new cPoint(new __Usual[] { (__Usual)oWS.AbsLeft, (__Usual)oWS.AbsTop }));
                    oWS = XlateDeviceBB2Obj(oWS, oBand);

                    if (oDesigner.SnapIsOn)
                    {
                        n = CalcNextVGridLoc(oWS.AbsTop, 1, oBand) - oWS.AbsTop;
                    }
                    else
                    {
                        n = DesignerFunctions.DeviceY2TWIPS(oEvent.RepeatCount <= 1 ? 1 : DesignerFunctions.nDevicePixelsPerInchY / 4);
                        // Keeps AbsTop at most nBandHeight - 1; with a band 720 high and AbsTop
                        // 700, n is at most 19.
                        n = Math.Min(n, oBand.nBandHeight - oWS.AbsTop - 1);
                    }

                    if (n > 0)
                    {
                        RepositionSelectedObjects(0, n, true);
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Delete acts only when there is a selection and oWorkObj and oEditObj are both null. An arrow
    /// release marks the report changed once, not once per auto-repeated key down.
    /// </summary>
    public virtual int OnKeyUp(cKeyEvent oEvent)
    {
        uint kKey;

        kKey = oEvent.KeyCode;

        if (kKey == VK_DELETE)
        {
            if (RuntimeFunctions.ALen(aSelected) > 0 && oWorkObj == null && oEditObj == null)
            {
                ObjDeleteSelected(DELETE_SELECTED_OBJS);
            }
        }
        else if (kKey == VK_LEFT ||
                 kKey == VK_RIGHT ||
                 kKey == VK_UP ||
                 kKey == VK_DOWN)
        {
            if (oLastSelected != null)
            {
                // if an object has been resized using the keyboard
                oDesigner.ReportUpdated();
            }
        }

        return 0;
    }

    /// <summary>
    /// Acts only under the arrow tool. A text object switches to the text tool and starts inline
    /// editing. Any other object gets an rpDOMenu built over a one-element array holding it, and
    /// the command chosen by its type is run. An ObjType outside the listed codes builds the menu
    /// but runs nothing.
    /// </summary>
    public virtual int OnMouseButtonDoubleClick(cMouseEvent oEvent)
    {
        int tType;
        rpDOMenu oMenu;

        if (oDesigner.nWorkTool == TOOL_ARROW)
        {
            // editing field specs
            if (oLastSelected != null)
            {
                tType = oLastSelected.ObjType;
                if (tType == REPORT_OBJECT_TEXT)
                {
                    // SelectTool calls EditTextEnd, so it must run before EditTextBegin or it
                    // would end the edit just started.
                    SelectTool(TOOL_T);
                    EditTextBegin((rpText)oLastSelected);
                }
                else
                {
                    oMenu = new rpDOMenu(new __Usual[] {
                        new __Usual(oDesigner),
                        new __Usual(oDesigner),
                        (__Usual)new __Array(new __Usual[] { new __Usual(oLastSelected) }),
                        (__Usual)false });

                    if (tType == REPORT_OBJECT_SHAPE ||
                        tType == REPORT_OBJECT_BOX)
                    {
                        oMenu.Execute(new __Symbol("MENU_SETBORDER"));
                    }
                    else if (tType == REPORT_OBJECT_FIELD)
                    {
                        oMenu.Execute(new __Symbol("MENU_SETFIELDSPECS"));
                    }
                    else if (tType == REPORT_OBJECT_LINE)
                    {
                        oMenu.Execute(new __Symbol("MENU_SETLINESTYLE"));
                    }
                    else if (tType == REPORT_OBJECT_PICTURE)
                    {
                        oMenu.Execute(new __Symbol("MENU_SETPICTURESPEC"));
                    }
                    else if (tType == REPORT_OBJECT_GWGRAPH)
                    {
                        oMenu.Execute(new __Symbol("MENU_SHOWGRAPHWIZARD"));
                    }
                    else if (tType == REPORT_OBJECT_TEXTBOX ||
                             tType == REPORT_OBJECT_ARRAY ||
                             tType == REPORT_OBJECT_TABLEFIELD ||
                             tType == REPORT_OBJECT_TABLE ||
                             tType == REPORT_OBJECT_SUBREPORT ||
                             tType == REPORT_OBJECT_ARRAYFIELD)
                    {
                        oMenu.Execute(new __Symbol("MENU_SETTEXTALIGNMENT"));
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Responds only when GetCapture returns the designer window's handle, then ends whichever
    /// action nWorkAction records.
    /// </summary>
    public virtual unsafe int OnMouseButtonUp(cMouseEvent oEvent)
    {
        if ((IntPtr)Win32Functions.GetCapture() == (IntPtr)oDesigner.Handle(0u))
        {
            if (nWorkAction == DESIGNER_ACTION_DRAW)
            {
                DrawEnd();
            }
            else if (nWorkAction == DESIGNER_ACTION_DRAG)
            {
                DragEnd(false);
            }
            else if (nWorkAction == DESIGNER_ACTION_LASSO)
            {
                LassoEnd();
            }
            else if (nWorkAction >= DESIGNER_ACTION_STRETCH_FIRST &&
                     nWorkAction <= DESIGNER_ACTION_STRETCH_LAST)
            {
                StretchEnd();
            }
        }
        return 0;
    }

    /// <summary>
    /// Under the arrow tool, a hit updates the selection through SelectObject, and a plain click on
    /// a stretch handle starts a stretch; a Shift click never stretches. A miss inside the work
    /// area starts a lasso. Under the text tool a click on a text object edits it; every other case
    /// ends text editing and starts drawing.
    /// </summary>
    public virtual bool OnMouseLButtonDown(cMouseEvent oEvent)
    {
        cPoint pPoint = oEvent.Position;
        cBoundingBox oWS;
        int nHandle;

        oWS = oDesigner.WorkArea;

        if (oDesigner.nWorkTool == TOOL_ARROW)
        {
            // Stored before selection so a later drag can measure movement from this point.
            oLastDragPoint = pPoint;
            EditTextEnd();
            if (SelectObject(pPoint, oEvent.IsShiftButton))
            {
                if (!oEvent.IsShiftButton)
                {
                    // The hit test runs in the selected object's band coordinates; a result above
                    // 0 names a handle.
                    nHandle = oLastSelected.HitStretchPoint(XlateDevicePoint2Obj(pPoint, oLastSelected.Owner));
                    if (nHandle > 0)
                    {
                        StretchStart(pPoint, nHandle);
                    }
                }
            }
            else if (oWS.PointInside(pPoint))
            {
                LassoStart(pPoint);
            }
        }
        else if (oDesigner.nWorkTool == TOOL_T && SelectObject(pPoint, false) && oLastSelected.ObjType == REPORT_OBJECT_TEXT)
        {
            EditTextBegin((rpText)oLastSelected);
        }
        else
        {
            EditTextEnd();
            DrawStart(pPoint);
        }

        return true;
    }

    /// <summary>
    /// The change is measured in scroll cells as target minus current position; a zero change is
    /// ignored.
    /// </summary>
    public virtual int OnScrollBarChange(cScrollBarChangeEvent oEvent)
    {
        cScrollBar oScrollBar;
        int nAmount;

        oScrollBar = (cScrollBar)oEvent.Control;

        if ((object)oScrollBar == (object)oDesigner.WindowHorizontalScrollBar)
        {
            nAmount = oEvent.ToPosition - oScrollBar.Position;
            if (nAmount != 0)
            {
                HQtrUnitScroll(nAmount);
            }
        }
        else if ((object)oScrollBar == (object)oDesigner.WindowVerticalScrollBar)
        {
            nAmount = oEvent.ToPosition - oScrollBar.Position;
            if (nAmount != 0)
            {
                VQtrUnitScroll(nAmount);
            }
        }
        return 0;
    }

    /// <summary>
    /// Both ranges are refreshed with repaint, since a new window size changes how much content
    /// fits.
    /// </summary>
    public virtual int OnSize(cSizeEvent oEvent)
    {
        CalcBandPosition();

        SetHScrollRange(true);
        SetVScrollRange(true);
        return 0;
    }

    /// <summary>
    /// Paints one object straight onto the designer window's DC in twips, with a transparent
    /// background. The horizontal origin combines the left margin with the work-area left edge
    /// minus nPixels2Left, so the object follows horizontal scrolling. The vertical offset is the
    /// band's device position converted to twips, and the object is drawn as selected only when it
    /// is oLastSelected.
    /// </summary>
    public virtual unsafe bool PaintDrawObject(rpRectangle oObj)
    {
        cBoundingBox oWS;
        cHDC oDC;
        rpBand oBand;

        oWS = oDesigner.WorkArea;

        oDC = new cHDC(new __Usual[0]);
        oDC.GetDC(oDesigner);
        oDC.UnitOfMeasure = UOM_TWIPS;
        oDC.SetOriginOffset((__VOFloat)(DesignerFunctions.MapObjPixelX2DevicePixel(aMargins[1]) + DesignerFunctions.DeviceX2TWIPS(oWS.Left - nPixels2Left)), new __VOFloat(0d, 0, 0));

        Win32Functions.SetBkMode(oDC.hDC, (void*)TRANSPARENT);

        oBand = oObj.Owner;
        oObj.Paint(oDC,
                   DesignerFunctions.DeviceY2TWIPS(oBand.nDevicePosition),
                   (object)oLastSelected == (object)oObj,
                   oDesigner.ProofIsOn, true, "");

        // The DC obtained above is released before returning.
        oDC.ReleaseDC(oDesigner);
        return true;
    }

    public virtual int PaperWidthDevice
    {
        get
        {
            return DesignerFunctions.TWIPS2DeviceX(nPaperWidth);
        }
    }

    /// <summary>
    /// Paper length minus aMargins[0] and aMargins[2], which SelectLabelType fills with the top and
    /// bottom margins; e.g. 15840 - 1440 - 1440 = 12960.
    /// </summary>
    public virtual int PrintAreaHeight
    {
        get
        {
            return nPaperLength - aMargins[0] - aMargins[2];
        }
    }

    /// <summary>
    /// When the label dialog's InitParams returns true, paper size, orientation, dimensions,
    /// margins and column layout are copied from it. The inserted-column header and footer bands
    /// collapse to 0 and the detail band gets a fixed TotalLabelHeight. Otherwise the method
    /// returns false and changes nothing.
    /// </summary>
    public virtual bool SelectLabelType(cWindow oWindow)
    {
        rpLabelListDlg o;
        rpBand n;

        o = new rpLabelListDlg(new __Usual[] { new __Usual(oWindow) });
        if (o.InitParams())
        {
            nPaperSize = o.PaperSize;
            lLandscape = o.LandScape;

            nPaperWidth = o.PaperWidth;
            nPaperLength = o.PaperLength;

            // Set the left,right, top and bottom margins
            aMargins[1] = o.LeftMargin;
            aMargins[0] = o.TopMargin;
            aMargins[3] = o.RightMargin;
            aMargins[2] = o.BottomMargin;

            // Insert column setup
            nColCount = (uint)o.Columns;
            cColLabelName = o.LabelName;
            nColWidth = o.ColWidth;
            nColHeight = o.ColHeight;
            nColHGap = o.HColGap;
            nColVGap = o.VColGap;

            n = GetForegroundBandFromType(BAND_NAME_INS_COL_HEADER);
            if (n != null)
            {
                n.nBandHeight = 0;
            }

            n = GetForegroundBandFromType(BAND_NAME_INS_COL_DETAIL);
            if (n != null)
            {
                // The twips-to-device-to-twips round trip makes the height a whole number of
                // device pixels.
                n.nBandHeight = DesignerFunctions.DeviceY2TWIPS(DesignerFunctions.TWIPS2DeviceY(TotalLabelHeight));
                n.lFixedSize = true;
            }

            n = GetForegroundBandFromType(BAND_NAME_INS_COL_FOOTER);
            if (n != null)
            {
                n.nBandHeight = 0;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The last band's device bottom plus the margin, minus the work-area bottom. It is negative
    /// when everything fits and 0 with no bands. Example: band at 400 with height 200, margin 18
    /// and work bottom 500 gives 118.
    /// </summary>
    public virtual int RemainingVerticalScrollDistanceDevice
    {
        get
        {
            __Array aBands = Bands;
            uint nBands;
            rpBand n;
            cBoundingBox oWS;

            nBands = RuntimeFunctions.ALen(aBands);
            if (nBands == 0)
            {
                return 0;
            }

            n = (rpBand)__Usual.ToObject(aBands.__GetElement((int)nBands - 1));
            oWS = oDesigner.WorkArea;
            return n.nDevicePosition + n.nDeviceHeight + SCROLL_BOTTOM_MARGIN_DEVICE - oWS.Bottom;
        }
    }

    /// <summary>
    /// Repaints only the band controls; bands without a control are skipped.
    /// </summary>
    public virtual bool Repaint()
    {
        __Array aBands = Bands;
        uint i, nBands;
        rpBand n;

        nBands = RuntimeFunctions.ALen(aBands);
        for (i = 1; i <= nBands; i++)
        {
            n = (rpBand)__Usual.ToObject(aBands.__GetElement((int)i - 1));
            if (n.oControl != null)
            {
                n.oControl.Repaint();
            }
        }
        return true;
    }

    /// <summary>
    /// 1-based position of this section in oDesigner.Sections, found with AScan; 0 when it is
    /// absent.
    /// </summary>
    public virtual uint SectionNo
    {
        get
        {
            return RuntimeFunctions.AScan(new __Usual[] { (__Usual)oDesigner.Sections, new __Usual(this) });
        }
    }

    /// <summary>
    /// The device area is translated into each band, and the band adds its hits to aObjs and
    /// returns their box. Boxes are translated back to device units and joined. The result is null
    /// when no band matched anything.
    /// </summary>
    public virtual cBoundingBox SelectObjectsFromDeviceArea(cBoundingBox oArea, __Array aObjs)
    {
        cBoundingBox oBB;
        cBoundingBox oReturn = null;
        rpBand oBand;
        __Array aBands = Bands;
        uint nBands, n;

        nBands = RuntimeFunctions.ALen(aBands);
        for (n = 1; n <= nBands; n++)
        {
            oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)n - 1));
            oBB = XlateDeviceBB2Obj(oArea, oBand);
            oBB = oBand.SelectObjectsFromObjectArea(oBB, aObjs);

            if (oBB != null)
            {
                if (oReturn == null)
                {
                    oReturn = XlateObjBB2Device(oBand, oBB);
                }
                else
                {
                    oReturn.Join(XlateObjBB2Device(oBand, oBB));
                }
            }
        }

        return oReturn;
    }

    /// <summary>
    /// Exactly the menu item paired with nTool is checked; an unknown id leaves all unchecked and
    /// shows the crosshair pointer.
    /// </summary>
    public virtual void SelectTool(int nTool)
    {
        EditTextEnd();

        cMenu oMenu = oDesigner.Menu;

        oMenu.CheckItem(MENU_ARROW,   nTool == TOOL_ARROW,   false);
        oMenu.CheckItem(MENU_BOX,     nTool == TOOL_BOX,     false);
        oMenu.CheckItem(MENU_LINE,    nTool == TOOL_LINE,    false);
        oMenu.CheckItem(MENU_HOTSPOT, nTool == TOOL_HOTSPOT, false);
        oMenu.CheckItem(MENU_ELLIPSE, nTool == TOOL_ELLIPSE, false);
        oMenu.CheckItem(MENU_PICTURE, nTool == TOOL_PICTURE, false);
        oMenu.CheckItem(MENU_T,       nTool == TOOL_T,       false);
        oMenu.CheckItem(MENU_INSERT,  nTool == TOOL_INSERT,  false);
        oMenu.CheckItem(MENU_GWGRAPH, nTool == TOOL_GWG,     false);

        oDesigner.nWorkTool = (uint)nTool;
        if (nTool == TOOL_ARROW)
        {
            oDesigner.Pointer = new cPointer(new __Usual[] { (__Usual)(IntPtr)IDC_ARROW });
        }
        else
        {
            oDesigner.Pointer = new cPointer(new __Usual[] { (__Usual)(IntPtr)IDC_CROSS });
        }
    }

    /// <summary>
    /// A section without header and footer bands turns background mode off and disables the
    /// background button. Positions and scroll ranges are then refreshed without repainting.
    /// </summary>
    public virtual bool SetFocus()
    {
        if (!lHdrFtrBands)
        {
            if (oDesigner.BackGroundMode)
            {
                oDesigner.BackGroundMode = false;
            }
            oDesigner.oTabBar.BkGndBtnEnabled = false;
        }
        else
        {
            oDesigner.oTabBar.BkGndBtnEnabled = true;
        }

        CalcBandPosition();

        SetHScrollRange(false);
        SetVScrollRange(false);

        return true;
    }

    /// <summary>
    /// Quarter-inch cells: position 1 means no offset, and the last position snaps the offset to
    /// exactly nExcess. Example: paper 816 px and work width 600 give excess 216 and cell 24, so
    /// nMaximum = 9 + 1 = 10. An offset of 100 maps to round(4.17) + 1 = 5. Positions between the
    /// ends keep nPixels2Left unchanged.
    /// </summary>
    public virtual bool SetHScrollRange(bool lRepaint)
    {
        cBoundingBox oWS;
        int nExcess;
        int nSmallChange;
        int nMaximum;
        int nAdjPos;
        cScrollBar oHScroll;
        rpSection n;

        // if drawing the other section,
        // don't do anything
        n = oDesigner.Section;
        // Only the section the designer shows owns the scroll bars.
        if ((object)n != (object)this)
        {
            return true;
        }

        oWS = oDesigner.WorkArea;

        nExcess = Math.Max(0, PaperWidthDevice - oWS.Width);

        // nSmall is in device units
        nSmallChange = DesignerFunctions.nDevicePixelsPerInchX / 4;

        // nMaximum is in cells
        nMaximum = (int)Math.Ceiling((double)nExcess / nSmallChange) + 1;

        // nAdjPos is in cells
        nAdjPos = Math.Min(nMaximum, (int)Math.Round((double)nPixels2Left / nSmallChange, MidpointRounding.AwayFromZero) + 1);

        // If rounding lands on an end cell, the offset is forced to that end so the first cell
        // shows the left edge and the last shows the right edge.
        if (nAdjPos == 1)
        {
            if (nPixels2Left != 0)
            {
                nPixels2Left = 0;
                if (lRepaint)
                {
                    oDesigner.Repaint();
                }
            }
        }
        else if (nAdjPos == nMaximum)
        {
            if (nPixels2Left != nExcess)
            {
                nPixels2Left = nExcess;
                if (lRepaint)
                {
                    oDesigner.Repaint();
                }
            }
        }

        oHScroll = oDesigner.WindowHorizontalScrollBar;
        // A single cell means no excess, so the bar is hidden.
        if (nMaximum == 1)
        {
            oHScroll.Hide();
        }
        else
        {
            oHScroll.Show(WS_THUMBTRACK);

            oHScroll.Range = new cRange(new __Usual[] { (__Usual)1, (__Usual)nMaximum });
            oHScroll.PageSize = 1;
            oHScroll.Position = nAdjPos;
        }

        return true;
    }

    /// <summary>
    /// On the last column, the column resets to 1 and X to 0, returning false. If Y still equals
    /// nStartY, it returns false with nothing changed. Otherwise it moves to the next column and
    /// sends Y back to nStartY. Example: nColWidth 3600 and gap 180 move column 1 to 2 with X 3780.
    /// </summary>
    public virtual bool SetNextPrintColumn()
    {
        if (nCol >= nColCount)
        {
            nCol = 1;
            oRpReport.nXPosition = 0;

            return false;
        }
        else if (oRpReport.nYPosition == nStartY)
        {
            return false;
        }
        else
        {
            // send the y position back to the top of the section
            nCol++;
            oRpReport.nXPosition += (nColWidth + nColHGap);
            oRpReport.nYPosition = nStartY;
            return true;
        }
    }

    /// <summary>
    /// The values go to static fields on DesignerFunctions, so each call overwrites whatever
    /// another section published before.
    /// </summary>
    public virtual bool SetReportVariables()
    {
        rpPrinter o;

        o = oRpReport.oPrinter;

        DesignerFunctions.icPrinter = o;
        DesignerFunctions.nRptPageNo = o.CurrentPageNumber;
        DesignerFunctions.nRptPageCount = o.TotalPageCount;
        DesignerFunctions.lRptEOF = oRpReport.lEOF;
        DesignerFunctions.lRptSectionEOF = lEOF;
        DesignerFunctions.aRptGroups = aGroups;
        return true;
    }

    /// <summary>
    /// The builder is seeded with cTriggerExp and the parent section's tables, fields and
    /// variables. On OK the expression is stored, compiled into bTriggerBlk, which Ok2Print runs
    /// for child sections, and the report is marked changed. On cancel nothing changes and false is
    /// returned.
    /// </summary>
    public virtual bool SetTrigger(cWindow oWindow)
    {
        rpExpBuilderDlg o;

        o = new rpExpBuilderDlg(new __Usual[] { new __Usual(oWindow) });
        if (o.InitParams(RddFunctions.rpLangString(TEXT_TRIGGER), oParSection, cTriggerExp, true, true, 0, true, oParSection.Tables, oParSection.Fields, RddFunctions.GenFunctions(), oParSection.Variables, null, true))
        {
            cTriggerExp = o.Expression;
            bTriggerBlk = oParSection.ExpBlk(null, 0u, null, 0u, cTriggerExp);

            oDesigner.ReportUpdated();

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same cell scheme as SetHScrollRange. The excess adds nPixels2Top back to the remaining
    /// distance, so it counts all content beyond the work area from the unscrolled top.
    /// </summary>
    public virtual bool SetVScrollRange(bool lRepaint)
    {
        int nExcess;
        int nSmall;
        int nMaximum;
        int nAdjPos;
        cScrollBar oVScroll;
        rpSection n;

        // if drawing the other section,
        // don't do anything
        n = oDesigner.Section;
        if ((object)n != (object)this)
        {
            return true;
        }

        nExcess = Math.Max(0, RemainingVerticalScrollDistanceDevice + nPixels2Top);

        // nSmall is in device units
        nSmall = DesignerFunctions.nDevicePixelsPerInchY / 4;

        // nMaximum is in cells
        nMaximum = (int)Math.Ceiling((double)nExcess / nSmall) + 1;

        // nAdjPos is in cells
        nAdjPos = Math.Min(nMaximum, (int)Math.Round((double)nPixels2Top / nSmall, MidpointRounding.AwayFromZero) + 1);

        if (nAdjPos == 1)
        {
            if (nPixels2Top != 0)
            {
                nPixels2Top = 0;
                // Band device positions depend on the vertical offset, so they are recomputed
                // whenever nPixels2Top is forced.
                CalcBandPosition();
                if (lRepaint)
                {
                    oDesigner.Repaint();
                }
            }
        }
        else if (nAdjPos == nMaximum)
        {
            if (nPixels2Top != nExcess)
            {
                nPixels2Top = nExcess;
                CalcBandPosition();
                if (lRepaint)
                {
                    oDesigner.Repaint();
                }
            }
        }

        oVScroll = oDesigner.WindowVerticalScrollBar;
        if (nMaximum == 1)
        {
            oVScroll.Hide();
        }
        else
        {
            oVScroll.Show(WS_THUMBTRACK);

            oVScroll.Range = new cRange(new __Usual[] { (__Usual)1, (__Usual)nMaximum });
            oVScroll.PageSize = 1;
            oVScroll.Position = nAdjPos;
        }

        return true;
    }
#endregion
}

}
