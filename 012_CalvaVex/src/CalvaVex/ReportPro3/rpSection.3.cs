/*
 * Loads a report section's layout from XML, exposes its paper, margin, column and data settings
 * through numeric attribute IDs, and drives the mouse-driven moving of objects in the designer.
 * ImportCfgFromXml reads this section's own attributes, hands the common parts to the base class,
 * then builds the background band, bands, groups, variables and triggered child sections,
 * recursing into each child. DragStart, OnMouseMove and StretchEnd share nWorkAction, oWorkObj and
 * oLastDragPoint. DragStart creates an outline clone and sets ACTION_DRAG, OnMouseMove dispatches
 * each move on nWorkAction, and StretchEnd clears that state and applies the outline's final
 * position to the selected object.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using CalvaVex.Classmate;
using System.Xml.Linq;

namespace CalvaVex.ReportPro3{
public partial class  /**/ rpSection : rpBaseSection

{
    /// <summary>
    /// State codes passed to SetReportProState. Import switches to the loading state while it reads
    /// this section and each triggered section, and to the designing state between those steps.
    /// </summary>
    private const uint   STATE_LOADING_FILE           = 4127;
    private const uint   STATE_DESIGNING_FORM         = 4117;

    /// <summary>
    /// Message IDs looked up through rpLangString, for the invalid-class error and for the four
    /// variants of AbstractName.
    /// </summary>
    private const uint   LANG_INVALID_CLASS           = 4033;
    private const uint   LANG_TRIGGERED_MULTICOL      = 4863;
    private const uint   LANG_TRIGGERED_ONECOL        = 4862;
    private const uint   LANG_MASTER_MULTICOL         = 4851;
    private const uint   LANG_MASTER_ONECOL           = 4859;

    /// <summary>
    /// Attribute IDs shared by GetIntAttribute, SetIntAttribute and GetStringAttribute. Filter,
    /// index key, index unique, landscape, alias and column flow are read only as strings; the rest
    /// go through the int accessors.
    /// </summary>
    private const uint   ATTR_MARGIN_BOTTOM           = 12000;
    private const uint   ATTR_FILTER                  = 12001;
    private const uint   ATTR_LANDSCAPE               = 12002;
    private const uint   ATTR_MARGIN_LEFT             = 12003;
    private const uint   ATTR_PAPERBIN                = 12004;
    private const uint   ATTR_PAPERHEIGHT             = 12005;
    private const uint   ATTR_PAPERSIZE               = 12006;
    private const uint   ATTR_PAPERWIDTH              = 12007;
    private const uint   ATTR_MARGIN_RIGHT            = 12008;
    private const uint   ATTR_INDEXKEY                = 12009;
    private const uint   ATTR_INDEXUNIQUE             = 12010;
    private const uint   ATTR_MARGIN_TOP              = 12011;
    private const uint   ATTR_NUM_VARIABLES           = 12012;
    private const uint   ATTR_ALIAS                   = 12014;
    private const uint   ATTR_NUM_COLUMNS             = 12015;
    private const uint   ATTR_COL_HEIGHT              = 12016;
    private const uint   ATTR_COL_WIDTH               = 12017;
    private const uint   ATTR_COL_H_SPACING           = 12018;
    private const uint   ATTR_COL_V_SPACING           = 12019;
    private const uint   ATTR_COLS_PER_RECORD         = 12020;
    private const uint   ATTR_COL_FLOW                = 12021;

    /// <summary>
    /// Attribute IDs understood by SetVariableStringAttribute.
    /// </summary>
    private const uint   VAR_INITIALIZATION           = 13001;
    private const uint   VAR_RESET                    = 13003;
    private const uint   VAR_UPDATE                   = 13004;
    private const uint   VAR_UPDATE_AT                = 13005;

    /// <summary>
    /// Values held in nWorkAction. The sizing actions fill the inclusive range
    /// ACTION_SIZE_FIRST..ACTION_SIZE_LAST, which OnMouseMove tests as a range. TOOL_SELECT is
    /// compared with the designer's nWorkTool.
    /// </summary>
    private const uint   ACTION_IDLE                  = 0;
    private const uint   ACTION_DRAW                  = 1;
    private const uint   ACTION_DRAG                  = 2;
    private const uint   ACTION_SIZE_FIRST            = 3;
    private const uint   ACTION_SIZE_LAST             = 11;
    private const uint   ACTION_LASSO                 = 12;
    private const uint   TOOL_SELECT                  = 99;

    /// <summary>
    /// Packs 128 into each of the three low bytes, giving 0x808080, and is used for all four edges
    /// of the drag outline.
    /// </summary>
    private const uint   WORK_OBJ_COLOR               = 128*65536 + 128*256 + 128;
    /// <summary>
    /// Assigned as the RasterOperation of the drag outline in DragStart.
    /// </summary>
    private const int    WORK_OBJ_RASTER_OP           = 7;
    /// <summary>
    /// Paper size that SetIntAttribute stores without asking the printer for dimensions.
    /// </summary>
    private const int    PAPER_USER_DEFINED           = 256;
    /// <summary>
    /// Cursor resource IDs cast to IntPtr for cPointer: size-all while dragging, arrow once
    /// StretchEnd runs.
    /// </summary>
    private const int    CURSOR_SIZEALL               = 32646;
    private const int    CURSOR_ARROW                 = 32512;

    //----------------------------------------------------------------//
    public override bool ImportCfgFromXml(XElement oXml, Vulcan.__VOFloat nXScale, Vulcan.__VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict) {
        // Nothing in the method sets this to false, so it always returns true. A failure shows up
        // as a thrown Vulcan.Error instead.
        bool lRetVal = true;
        uint nCount, I;
        List<XElement> aList;
        string cClassName = "";

        PririZa.Functions.SetReportProState(STATE_LOADING_FILE);
        // aMargins is indexed 0=top, 1=left, 2=bottom, 3=right, matching the attribute accessors.
        // A missing attribute reads as "0" and so becomes 0, e.g. Margin-Left="720" gives
        // aMargins[1]=720.
        this.aMargins[1]    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Margin-Left")  == null) ? "0" : oXml.Attribute("Margin-Left").Value);
        this.aMargins[0]    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Margin-Top")   == null) ? "0" : oXml.Attribute("Margin-Top").Value );
        this.aMargins[3]    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Margin-Right") == null) ? "0" : oXml.Attribute("Margin-Right").Value);
        this.aMargins[2]    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Margin-Bottom")== null) ? "0" : oXml.Attribute("Margin-Bottom").Value);
        this.nPaperSize     = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("PaperSize")    == null) ? "0" : oXml.Attribute("PaperSize").Value);
        this.nPaperLength   = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("PaperLength")  == null) ? "0" : oXml.Attribute("PaperLength").Value);
        this.nPaperWidth    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("PaperWidth")   == null) ? "0" : oXml.Attribute("PaperWidth").Value);
        // Only the exact text "true" sets the flag. A missing attribute or any other spelling
        // leaves it false.
        this.lLandscape     = ((oXml.Attribute("Landscape")     == null) ? "false" : oXml.Attribute("Landscape").Value) == "true";
        this.cColLabelName  = ((oXml.Attribute("ColLabelName")  == null) ? ""      : oXml.Attribute("ColLabelName").Value);
        this.nColCount      = (uint)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColCount")        == null) ? "0" : oXml.Attribute("ColCount").Value);
        this.nColHeight     = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColHeight")        == null) ? "0" : oXml.Attribute("ColHeight").Value);
        this.nColWidth      = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColWidth")         == null) ? "0" : oXml.Attribute("ColWidth").Value);
        this.nColHGap       = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColHGap")          == null) ? "0" : oXml.Attribute("ColHGap").Value);
        this.nColVGap       = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColVGap")          == null) ? "0" : oXml.Attribute("ColVGap").Value);
        this.lColPrintAcross= ((oXml.Attribute("ColPrintAcross")  == null) ? "false" : oXml.Attribute("ColPrintAcross").Value) == "true";
        this.nColsPerRec    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("ColsPerRec")       == null) ? "0" : oXml.Attribute("ColsPerRec").Value);
        this.nPixels2Top    = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Pixels2Top")       == null) ? "0" : oXml.Attribute("Pixels2Top").Value);
        this.nPixels2Left   = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("Pixels2Left")      == null) ? "0" : oXml.Attribute("Pixels2Left").Value);
        this.nPaperBin      = (int)VulcanRTFuncs.Functions.Val((oXml.Attribute("PaperBin")         == null) ? "0" : oXml.Attribute("PaperBin").Value);
        // The trigger and print-when expressions come from child elements, not attributes, and are
        // empty when those elements are absent.
        this.cTriggerExp    =     ((oXml.Element("TriggerExp")   == null) ? ""      : oXml.Element("TriggerExp").Value);
        this.cPrintWhen     =     ((oXml.Element("PrintWhen")    == null) ? ""      : oXml.Element("PrintWhen").Value);

        // Map legacy column label names
        if (cColLabelName == "Standard Report (No Columns)")
            cColLabelName = WelnoRix.Functions.STANDARD_REPORT;
        else if (cColLabelName == "User Defined Format")
            cColLabelName = WelnoRix.Functions.USERDEFINED_REPORT;

        // Import the common parts via the parent object
        base.ImportCfgFromXml(oXml, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);

        // Be sure common stuff is allocated properly when constructed and imported
        PririZa.Functions.SetReportProState(STATE_DESIGNING_FORM);

        // Create the background band, match the VO constructor order of creation an assign the NEW of oBkGndBand after the import
        this.oBkGndBand = new rpBand(this, 0, "", 0);
        // The band gets its settings from the BackgroundBand child element.
        this.oBkGndBand.ImportCfgFromXml(oXml.Element("BackgroundBand"), this, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);

        // Puts the designing state back once the background band has been imported, before the
        // bands, groups and variables are built.
        PririZa.Functions.SetReportProState(STATE_DESIGNING_FORM);

        // Be sure bands are built in order
        if (oXml.Element("Bands") != null) {
            aList = new List<XElement>(oXml.Element("Bands").Elements());
            nCount = (uint)aList.Count;
            for (I=1; I<=nCount; I++) {
                rpBand oBand = new rpBand(this, 0, "", 0);
                oBand.ImportCfgFromXml(aList[(int)I-1], this, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
                VulcanRTFuncs.Functions.AAdd(aBands, oBand);
            }
        }
        // AScan returns the 1-based position of the first band for which the codeblock is true, or
        // 0 when there is none. The flag is therefore true as soon as any band matches.
        this.lHdrFtrBands = VulcanRTFuncs.Functions.AScan(new Vulcan.__Usual[]{(Vulcan.__Usual)aBands, (Vulcan.__Usual)(Vulcan.Codeblock)new Codeblocks.NoBandTypeCodeblock()}) != 0;

        // Fix up groups
        if (oXml.Element("Groups") != null) {
            aList = new List<XElement>(oXml.Element("Groups").Elements());
            nCount = (uint)aList.Count;
            for (I=1; I<=nCount; I++) {
                // Each Groups child element becomes one rpGroup, appended to aGroups in order.
                rpGroup oGroup = new rpGroup();
                oGroup.ImportCfgFromXml(aList[(int)I-1]);
                VulcanRTFuncs.Functions.AAdd(this.aGroups, oGroup);
            }
        }

        // Fix up variables
        if (oXml.Element("Variables") != null) {
            aList = new List<XElement>(oXml.Element("Variables").Elements());
            nCount = (uint)aList.Count;
            for (I=1; I<=nCount; I++) {
                // Each variable is built with this section's nID. A variable whose imported name
                // is empty is discarded, not added to aVars.
                rpVariable oVar = new rpVariable(this.nID); oVar.ImportCfgFromXml(aList[(int)I-1]);
                if (!VulcanRTFuncs.Functions.Empty(oVar.cName))
                    VulcanRTFuncs.Functions.AAdd(this.aVars, oVar);
            }
        }

        // Fix up any child/trigger sections
        if (oXml.Element("TriggeredSections") != null) {
            aList = new List<XElement>(oXml.Element("TriggeredSections").Elements());
            nCount = (uint)aList.Count;
            for (I=1; I<=nCount; I++) {
                // The loading state is set again for every trigger, because the previous trigger's
                // recursive import ends in the designing state.
                PririZa.Functions.SetReportProState(STATE_LOADING_FILE);
                // The ClassName attribute is read outside the try. If it is missing, .Value on the
                // null attribute throws before the guarded creation.
                cClassName = aList[(int)I-1].Attribute("ClassName").Value;
                rpSection oTrigger;
                try {
                    // The class is resolved by prefixing "CalvaVex.ReportPro3." to the name and
                    // creating it by symbol, with the report, 0 and this section as parent. Any
                    // failure, including the cast, is replaced by a Vulcan.Error made of the
                    // invalid-class text followed by the class name.
                    oTrigger = (rpSection) (object) VulcanRTFuncs.Functions.CreateInstance(new Vulcan.__Usual[] { (Vulcan.__Usual)(VulcanRTFuncs.Functions.String2Symbol("CalvaVex.ReportPro3." + cClassName)), (Vulcan.__Usual)this.oRpReport, (Vulcan.__Usual)0, this });
                } catch {
                    Vulcan.Error oErr = new Vulcan.Error();
                    oErr.Description = PririZa.Functions.rpLangString(LANG_INVALID_CLASS) + cClassName;
                    throw oErr;
                }
                // The trigger is registered with both this section and the report before its own
                // import runs. The report's aSections therefore lists each parent ahead of the
                // children it imports recursively.
                VulcanRTFuncs.Functions.AAdd(this.aSections, oTrigger);
                VulcanRTFuncs.Functions.AAdd(oRpReport.aSections, oTrigger);
                oTrigger.ImportCfgFromXml(aList[(int)I-1], nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
            }
        }
        
        return lRetVal;
    }

    //----------------------------------------------------------------//
    public virtual rpBand GetBandFromDevicePoint(cPoint oPoint) {
        // Scans the bands in order and returns the first whose device rows
        // nDevicePosition..nDevicePosition+nDeviceHeight-1 contain the point's Y, e.g. position
        // 100 and height 50 cover Y 100 to 149. X is ignored, and null comes back when no band
        // matches.
        Vulcan.__Array aBands = this.Bands;
        uint nCount = VulcanRTFuncs.Functions.ALen(aBands);
        for (int I = 1; I<=nCount; I++) {
            rpBand oBand = (rpBand) Vulcan.__Usual.ToObject(aBands.__GetElement(I-1));
            if (oPoint.Y >= oBand.nDevicePosition && oPoint.Y <= (oBand.nDevicePosition + oBand.nDeviceHeight - 1)) // y axis is down
                return oBand;
        }
        return null;
    }

    //----------------------------------------------------------------//
    public virtual bool GetIntAttribute(uint nAttribute, ref int nResult) {
        // Returns false for any ID not listed and leaves nResult untouched. ATTR_NUM_VARIABLES is
        // computed from aVars and has no setter.
        switch (nAttribute) {
            case ATTR_MARGIN_LEFT:
                nResult = aMargins[1];
                return true;
            case ATTR_MARGIN_TOP:
                nResult = aMargins[0];
                return true;
            case ATTR_MARGIN_RIGHT:
                nResult = aMargins[3];
                return true;
            case ATTR_MARGIN_BOTTOM:
                nResult = aMargins[2];
                return true;
            case ATTR_PAPERSIZE:
                nResult = this.nPaperSize;
                return true;
            case ATTR_PAPERBIN:
                nResult = this.nPaperBin;
                return true;
            case ATTR_PAPERHEIGHT:
                nResult = this.nPaperLength;
                return true;
            case ATTR_PAPERWIDTH:
                nResult = this.nPaperWidth;
                return true;
            case ATTR_NUM_VARIABLES:
                nResult = (int)VulcanRTFuncs.Functions.ALen(this.aVars);
                return true;

            case ATTR_NUM_COLUMNS:
                nResult = (int)this.nColCount;
                return true;
            case ATTR_COL_HEIGHT:
                nResult = this.nColHeight;
                return true;
            case ATTR_COL_WIDTH:
                nResult = this.nColWidth;
                return true;
            case ATTR_COL_H_SPACING:
                nResult = this.nColHGap;
                return true;
            case ATTR_COL_V_SPACING:
                nResult = this.nColVGap;
                return true;
            case ATTR_COLS_PER_RECORD:
                nResult = this.nColsPerRec;
                return true;

        }
        return false;
    }

    //----------------------------------------------------------------//
    public virtual bool GetStringAttribute(uint nAttribute, ref string cResult) {
        // Filter, index key and index unique need a data source. Without one they return false and
        // leave cResult as it was. Flags are reported as "Y" or "N".
        switch (nAttribute) {
            case ATTR_FILTER:
                if (this.oDataSource == null) {
                    return false;
                } else {
                    cResult = this.oDataSource.FilterExpression;
                }
                return true;
            case ATTR_INDEXKEY:
                if (this.oDataSource == null) {
                    return false;
                } else {
                    cResult = this.oDataSource.SortOrderText;
                }
                return true;
            case ATTR_INDEXUNIQUE:
                if (this.oDataSource == null) {
                    return false;
                } else {
                    cResult = this.oDataSource.SortOrderUnique ? "Y" : "N";
                }
                return true;
            case ATTR_LANDSCAPE:
                cResult = this.lLandscape ? "Y" : "N";
                return true;
            case ATTR_ALIAS:
                // Unlike the filter cases, alias succeeds with an empty string when there is no
                // data source or no primary table.
                if (this.oDataSource == null) {
                    cResult = "";
                    return true;
                } else {
                    rpRDDTable oTable = this.oDataSource.oPrimary;
                    if (oTable == null) {
                        cResult = "";
                        return true;
                    } else {
                        cResult = oTable.cAbsName;
                    }
                }
                return true;
            case ATTR_COL_FLOW:
                cResult = this.lColPrintAcross ? "Y" : "N";
                return true;
           
        }
        return false;
    }

    //----------------------------------------------------------------//
    public virtual bool AddTitleSection(cWindow oWindow) {
        // The new section is inserted at the front of the designer's Sections. ASize grows the
        // array by one empty slot, AIns at position 1 shifts every element right into that slot,
        // and element 0 is then set. SectionNo is 0 during the insert and 1 afterwards.
        rpTitleSection oTitleSection = new rpTitleSection(this.oRpReport, 7);
        this.oDesigner.SectionNo = 0;
        Vulcan.__Array aSections = this.oDesigner.Sections;
        VulcanRTFuncs.Functions.ASize(aSections, VulcanRTFuncs.Functions.ALen(aSections) + 1);
        VulcanRTFuncs.Functions.AIns(aSections, 1);
        aSections.__SetElement(oTitleSection, 0);
        this.oDesigner.SectionNo = 1;

        // The dialog is refreshed only when the window is an RPBASESECTIONCFGDLG. The method
        // returns true in every case.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oWindow, "RPBASESECTIONCFGDLG")) {
            rpBaseSectionCFGDlg oMSF = (rpBaseSectionCFGDlg)(object)oWindow;
            oMSF.Refresh();
        }
        this.oDesigner.ReportUpdated();
        return true;
    }

    //----------------------------------------------------------------//
    public virtual unsafe int OnMouseMove(cMouseEvent oEvent) {
        // Acts only while the designer window holds the mouse capture and the left button is down.
        // The return value is always 0.
        if ((nint)VeltaTro.Functions.GetCapture() == (nint) ((cWindow)this.oDesigner).Handle(0)) {
            if (oEvent.IsLeftButton) {
                cPoint oPoint = oEvent.Position;
                // Dispatches on the action that DragStart, or another starter, put in nWorkAction.
                if (nWorkAction == ACTION_DRAW) {
                    DrawObject(oPoint, true, true);
                } else if (this.nWorkAction == ACTION_DRAG) {
                    DragObject(oPoint);
                } else if (this.nWorkAction == ACTION_LASSO) {
                    LassoObjects(oPoint);
                } else if (this.nWorkAction >= ACTION_SIZE_FIRST && this.nWorkAction <= ACTION_SIZE_LAST) {
                    StretchDrawObject(oPoint);
                } else if (this.oLastSelected != null  &&  this.oDesigner.nWorkTool == TOOL_SELECT) {
                    // Start dragging when a selected object is found and the mouse moves more than one unit
                    if (oLastPoint == null || VulcanRTFuncs.Functions.Abs(oLastPoint.X - oPoint.X) > 1 
                                           || VulcanRTFuncs.Functions.Abs(oLastPoint.Y - oPoint.Y) > 1) {
                        // Reached when no action is running, an object is selected and the select
                        // tool is active. Drag starts once the pointer moves more than one unit on
                        // either axis from oLastPoint, or when oLastPoint is null, e.g. (10,10) to
                        // (12,10) starts but (11,11) does not. DragStart sets ACTION_DRAG, so
                        // later moves take the drag branch.
                        DragStart(oLastDragPoint ?? oPoint);
                        DragObject(oPoint);
                    }
                }
            }
        }
        return 0;
    }


    //----------------------------------------------------------------//
    public virtual bool GetVariableValue(string cVariableName, ref Vulcan.__Usual xResult) {
        // Returns false when _GetVar finds no variable with that name, leaving xResult unchanged.
        rpVariable oVariable = this._GetVar(cVariableName);
        if (oVariable == null)
            return false;
        xResult = oVariable.uValue;
        return true;
    }


    //----------------------------------------------------------------//
    public virtual bool DragStart(cPoint oPoint) {
        // works with device coords against selected object   
        cBoundingBox oSelectedArea = CalcSelectedObjectBoundingArea();
        // With nothing selected, no drag state is changed.
        if (oSelectedArea == null)
            return false;

        // The target band is found from the top-left corner of the selection's absolute box. If
        // that corner lies in no band, the method returns false before nWorkAction is set.
        rpBand oBand = GetBandFromDevicePointAbsolute(new cPoint(new Vulcan.__Usual[]{(Vulcan.__Usual)oSelectedArea.AbsLeft, (Vulcan.__Usual)oSelectedArea.AbsTop}));
        if (oBand == null)
            return false;

        // From here on, the drag state is shared with OnMouseMove and StretchEnd.
        nWorkAction = ACTION_DRAG;
        oLastDragPoint = oPoint;
        // Converts the selection box from device coordinates into coordinates of the band just
        // found.
        oSelectedArea = XlateDeviceBB2Obj(oSelectedArea, oBand);

        // Create a clone selected object
        if (((VulcanRTFuncs.Functions.ALen(this.aSelected) == 1) ? VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(this.aSelected.__GetElement(0)), "RPLINE") : false)) {
            // A single selected line is cloned as an rpLine from the unnormalized box. Any other
            // selection is outlined by an rpRectangle built from the normalized box.
            oWorkObj = new rpLine(oBand, oSelectedArea.Origin, oSelectedArea.Size);
        } else {
            oSelectedArea.Normalize();
            oWorkObj = new rpRectangle(oBand, oSelectedArea.Origin, oSelectedArea.Size);
        }

        // Reset to sane defaults
        oWorkObj.LeftColor      = WORK_OBJ_COLOR;
        // All four edges take the same packed colour as the left edge.
        oWorkObj.TopColor       = oWorkObj.LeftColor;
        oWorkObj.RightColor     = oWorkObj.LeftColor;
        oWorkObj.BottomColor    = oWorkObj.LeftColor;
        oWorkObj.RasterOperation= WORK_OBJ_RASTER_OP;

        // Prepare for dragging
        this.oOrgOrigin         = XlateObjPoint2Device(this.oWorkObj.Owner, this.oWorkObj.Origin);
        this.oOrgOrigin         = XlateDevicePoint2Obj(this.oOrgOrigin, (rpBand) Vulcan.__Usual.ToObject(this.Bands.__GetElement(1-1)));
        // Draw the clone and off we go
        PaintDrawObject(oWorkObj);
        ((cWindow)this.oDesigner).Pointer  = new cPointer((System.IntPtr)CURSOR_SIZEALL);
        ((cWindow)this.oDesigner).MouseTrap= true;
        // The size-all cursor and MouseTrap stay in force until StretchEnd restores them.
        return true;
    }

    //----------------------------------------------------------------//
    public virtual bool SetIntAttribute(uint nAttribute, int nValue) {

        // Returns false for unlisted IDs. This includes ATTR_NUM_VARIABLES, which is read-only
        // here.
        switch (nAttribute) {
            case ATTR_MARGIN_LEFT:
                aMargins[1] = nValue;
                return true;
            case ATTR_MARGIN_TOP:
                aMargins[0] = nValue;
                return true;
            case ATTR_MARGIN_RIGHT:
                aMargins[3] = nValue;
                return true;
            case ATTR_MARGIN_BOTTOM:
                aMargins[2] = nValue;
                return true;
            case ATTR_PAPERSIZE:
                // A user-defined size is stored as is, and the current width and length are kept.
                if (nValue == PAPER_USER_DEFINED) {
                    this.nPaperSize = nValue;
                    return true;
                }
                // Other sizes are looked up from the printer. An unknown size returns false and
                // leaves nPaperSize unchanged. Dimensions go through TenthsMM2Twips, with the
                // height becoming the width when lLandscape is set.
                cDimension oDimension = this.oRpReport.oPrinter.GetPaperSize(nValue);
                if (oDimension == null)
                    return false;
                this.nPaperSize = nValue;
                if (this.lLandscape) {
                    this.nPaperWidth    = WelnoRix.Functions.TenthsMM2Twips(oDimension.Height);
                    this.nPaperLength   = WelnoRix.Functions.TenthsMM2Twips(oDimension.Width);
                } else {
                    this.nPaperWidth    = WelnoRix.Functions.TenthsMM2Twips(oDimension.Width);
                    this.nPaperLength   = WelnoRix.Functions.TenthsMM2Twips(oDimension.Height);
                }
                return true;
            case ATTR_PAPERBIN:
                this.nPaperBin = nValue;
                return true;
            case ATTR_PAPERHEIGHT:
                this.nPaperLength = nValue;
                return true;
            case ATTR_PAPERWIDTH:
                this.nPaperWidth = nValue;
                return true;

            case ATTR_NUM_COLUMNS:
                // The int is cast to uint, so a negative value such as -1 is stored as 4294967295.
                this.nColCount = (uint)nValue;
                return true;
            case ATTR_COL_HEIGHT:
                this.nColHeight = nValue;
                return true;
            case ATTR_COL_WIDTH:
                this.nColWidth = nValue;
                return true;
            case ATTR_COL_H_SPACING:
                this.nColHGap = nValue;
                return true;
            case ATTR_COL_V_SPACING:
                this.nColVGap = nValue;
                return true;
            case ATTR_COLS_PER_RECORD:
                this.nColsPerRec = nValue;
                return true;
        }
        return false;
    }


    //----------------------------------------------------------------//
    public virtual int CalcNextHGridLoc(int nCurrentX, int nDirection) {
        // Moves to the next grid line in the given direction, strictly past the current X. With
        // step 10 and X=25, positive gives 30 and non-positive gives 20; with X=20, positive gives
        // 30 and negative gives 10. Integer division truncates, so X=-5 going negative gives -10.
        // A zero step throws DivideByZeroException.
        int nStep = this.oDesigner.GridHResolution;
        int nPos = (int)(nCurrentX / nStep);
        int nLoc = nStep * nPos;
        if (nDirection > 0) {
            if (nLoc <= nCurrentX) {
                nPos++;
                nLoc = nStep * nPos;
            }
        } else {
            if (nLoc >= nCurrentX) {
                nPos--;
                nLoc = nStep * nPos;
            }
        }
        // Past the right limit, the result steps back one grid line.
        if (nLoc > this.nPaperWidth - this.aMargins[1]) {       // aMargins[1]=left margin, nLoc range is [-aMargins[1]:nPaperWidth - aMargins[1]]
            nPos--;
            nLoc = nStep * nPos;
        }
        // Below the left limit, the result is clamped to exactly -left margin rather than to a
        // grid line.
        if (nLoc < -this.aMargins[1]) {        // aMargins[1]=left margin
            nLoc = - this.aMargins[1];
        }
        return nLoc;
    }

    //----------------------------------------------------------------//
    public virtual bool CanSizeBand(rpBand oBand) {
        // Only the background band is refused, compared by reference. Every other band can be
        // sized.
        return oBand != this.oBkGndBand;
    }

    //----------------------------------------------------------------//
    public virtual bool SetVariableStringAttribute(string cVariableName, uint nAttribute, string cValue) {
        // An unknown variable name returns false before any attribute is touched.
        rpVariable oVariable = this._GetVar(cVariableName);
        if (oVariable == null)
            return false;

        switch (nAttribute) {
            case VAR_INITIALIZATION:
                oVariable.cIniExp = cValue;
                // The expression text is always stored, but it is compiled into a codeblock only
                // while the report is connected.
                if (this.oRpReport.lConnected)
                    oVariable.bIniBlk = this.ExpBlk(null, 0, null, 0, oVariable.cIniExp);
                return true;
            case VAR_UPDATE:
                oVariable.cUpdateExp = cValue;
                if (this.oRpReport.lConnected)
                    oVariable.bUpdateBlk = ExpBlk(null, 0, null, 0, oVariable.cUpdateExp);
                return true;
            case VAR_RESET:
                // REPORT, SECTION and PAGE are kept as given. Any other value is stored with a
                // leading underscore, e.g. "Customer" becomes the symbol "_Customer".
                oVariable.symResetAt = VulcanRTFuncs.Functions.String2Symbol(cValue);
                if (oVariable.symResetAt != new Vulcan.__Symbol("REPORT") && oVariable.symResetAt != new Vulcan.__Symbol("SECTION") && oVariable.symResetAt != new Vulcan.__Symbol("PAGE"))
                    oVariable.symResetAt = VulcanRTFuncs.Functions.String2Symbol("_" + cValue);
                return true;
            case VAR_UPDATE_AT:
                // The same mapping as reset, with CONSTANT, PAGE and BODYBAND kept and any other
                // value prefixed with "_".
                oVariable.symUpdateAt =  VulcanRTFuncs.Functions.String2Symbol(cValue);
                if (oVariable.symUpdateAt != new Vulcan.__Symbol("CONSTANT") && oVariable.symUpdateAt != new Vulcan.__Symbol("PAGE") && oVariable.symUpdateAt != new Vulcan.__Symbol("BODYBAND"))
                    oVariable.symUpdateAt = VulcanRTFuncs.Functions.String2Symbol("_" + cValue);
                return true;
        }
        return false;
    }

    //----------------------------------------------------------------//
    public virtual bool StretchEnd() {
        // The outline is taken before the drag state, cursor and mouse trap are reset. The
        // designer is therefore idle even when there is no outline to apply.
        rpRectangle oWorkObjFinalPosition = oWorkObj;
        oWorkObj       = null;
        oWorkBoundry   = null;
        oLastDragPoint = null;
        nWorkAction    = ACTION_IDLE;
        ((cWindow)this.oDesigner).Pointer  = new cPointer((System.IntPtr)CURSOR_ARROW);
        ((cWindow)this.oDesigner).MouseTrap= false;

        // With no outline there is nothing to repaint or move.
        if (oWorkObjFinalPosition == null)
            return true;
        PaintDrawObject(oWorkObjFinalPosition);         // erase the outline

        // A zero-width, zero-height outline, or one with no selected object, is discarded without
        // changing anything.
        if ((oWorkObjFinalPosition.Width != 0 || oWorkObjFinalPosition.Height != 0) && this.oLastSelected != null) {
            // Clear the selected one
            cBoundingBox oSelected =  XlateObjBB2Device(this.oLastSelected.Owner, this.oLastSelected.FullBoundingBox);
            // paint the moved one
            cBoundingBox oMove = XlateObjBB2Device(oWorkObjFinalPosition.Owner, oWorkObjFinalPosition);
            // The final box is routed through device space into the selected object's current
            // owner, so the object keeps that owner band.
            this.oLastSelected.BoundingBox = XlateDeviceBB2Obj(oMove, this.oLastSelected.Owner);
            // The repaint area is the union of the old and new full boxes in device coordinates.
            oSelected.Join(XlateObjBB2Device(this.oLastSelected.Owner, this.oLastSelected.FullBoundingBox));

            ((cWindow)this.oDesigner).RepaintBoundingBox(oSelected);
            this.oDesigner.ForcePaint();            // get rid of artifacts
            // Refreshes the shown position and marks the report as changed after the move.
            ShowObjectPosition();
            this.oDesigner.ReportUpdated();
        }

        return true;
    }

    //----------------------------------------------------------------//
    public override string AbstractName {
        get {
            string cRetVal = "";
            // Builds the prefix from character 167, a space, the section number and ": ", e.g.
            // section 3 gives Chr(167)+" 3: ". The message appended depends on whether oParSection
            // is set (triggered or master) and whether nColCount is non-zero (multi-column or one
            // column).
            cRetVal = VulcanRTFuncs.Functions.Chr(167) + " " + CalvaVex_Classmate_Function.Functions.Int2Str((int)this.SectionNo) + ": ";
            if (this.oParSection != null) {
                if (this.nColCount != 0)
                    return (cRetVal + PririZa.Functions.rpLangString(LANG_TRIGGERED_MULTICOL));
                else
                    return (cRetVal + PririZa.Functions.rpLangString(LANG_TRIGGERED_ONECOL));
            } else {
                if (this.nColCount != 0)
                    return (cRetVal + PririZa.Functions.rpLangString(LANG_MASTER_MULTICOL));
                else
                    return (cRetVal + PririZa.Functions.rpLangString(LANG_MASTER_ONECOL));
            }
        }
    } 

} // end class


} // end namespace
