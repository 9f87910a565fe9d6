#pragma warning disable 1591

using System;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using Functions = VulcanRTFuncs.Functions;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{

#region rpSection.cs

/// <summary>
/// The rpSection class.
/// </summary>
public partial class rpSection : rpBaseSection
{
    /// <summary>
    /// Stretches the start.
    /// </summary>
    /// <param name="oPoint">The o point.</param>
    /// <param name="nType">Type of the n.</param>
    /// <returns><c>true</c> if a selected object is being stretched; otherwise, <c>false</c>.</returns>
    public virtual bool StretchStart(cPoint oPoint, int nType) 
    {
        if (oLastSelected == null) 
        {
            return false;
        }
        else 
        {
            var oBand = (rpBand)oLastSelected.Owner;

            // oLastSelected Checked above

            this.oLastDragPoint = oPoint;   // Required for DragOver() initialization.
            this.nWorkAction    = (uint)nType;

            // Set global boundaries for StretchObject() limiting rectangle
            // Limited to the Band.
            this.oWorkBoundry = oDesigner.WorkArea;
            this.oWorkBoundry.Top    = oBand.nDevicePosition;                 // Set the top edge
            this.oWorkBoundry.Height = oBand.nDeviceHeight;                   // Limit the height.

            var oBB = new cBoundingBox();                // A work object

            switch (nType) 
            {
            case 7:     // Upper left corner

                if (oLastSelected.ObjType == 3)     // Line object
                {
                    oBB.Set(oLastSelected.Right, oLastSelected.Bottom, oLastSelected.Left, oLastSelected.Top);
                    oDesigner.Pointer = new cPointer(32515);     // IDC_CROSS
                }
                else 
                {
                    oBB.Set(oLastSelected.AbsRight, oLastSelected.AbsBottom, oLastSelected.AbsLeft, oLastSelected.AbsTop);
                    oDesigner.Pointer = new cPointer(32642);     // IDC_SIZENWSE
                }
                break;

            case 11:    // Upper edge
                oBB.Set(oLastSelected.AbsLeft, oLastSelected.AbsBottom, oLastSelected.AbsRight, oLastSelected.AbsTop);
                oDesigner.Pointer = new cPointer(32645);     // IDC_SIZENS
                break;

            case 10:    // Upper right corner
                oBB.Set(oLastSelected.AbsLeft, oLastSelected.AbsBottom, oLastSelected.AbsRight, oLastSelected.AbsTop);
                oDesigner.Pointer = new cPointer(32643);     // IDC_SIZENESW
                break;

            case 8:     // Right edge
                oBB.Set(oLastSelected.AbsLeft, oLastSelected.AbsTop, oLastSelected.AbsRight, oLastSelected.AbsBottom);
                oDesigner.Pointer = new cPointer(32644);     // IDC_SIZEWE
                break;

            case 9:     // Lower right corner

                if (oLastSelected.ObjType == 3)     // Line object
                {
                    oBB.Set(oLastSelected.Left, oLastSelected.Top, oLastSelected.Right, oLastSelected.Bottom);
                    oDesigner.Pointer = new cPointer(32515);     // IDC_CROSS
                }
                else 
                {
                    oBB.Set(oLastSelected.AbsLeft, oLastSelected.AbsTop, oLastSelected.AbsRight, oLastSelected.AbsBottom);
                    oDesigner.Pointer = new cPointer(32642);     // IDC_SIZENWSE
                }
                break;

            case 4:     // Lower edge
                oBB.Set(oLastSelected.AbsLeft, oLastSelected.AbsTop, oLastSelected.AbsRight, oLastSelected.AbsBottom);
                oDesigner.Pointer = new cPointer(32645);     // IDC_SIZENS
                break;

            case 6:     // Lower left corner
                oBB.Set(oLastSelected.AbsRight, oLastSelected.AbsTop, oLastSelected.AbsLeft, oLastSelected.AbsBottom);
                oDesigner.Pointer = new cPointer(32643);     // IDC_SIZENESW
                break;

            case 5:     // Left edge
                oBB.Set(oLastSelected.AbsRight, oLastSelected.AbsTop, oLastSelected.AbsLeft, oLastSelected.AbsBottom);
                oDesigner.Pointer = new cPointer(32644);     // IDC_SIZEWE
                break;
            }

            if (oLastSelected.ObjType == 3)     // Line object
            {
                this.oWorkObj = new rpLine(oBand, oBB.Origin, oBB.Size);
            }
            else 
            {
                this.oWorkObj = new rpRectangle(oBand, oBB.Origin, oBB.Size);
            }

            // Setup the default colors to ensure we see it OK.

            oWorkObj.LeftColor   = 0x808080u;
            oWorkObj.TopColor    = 0x808080u;
            oWorkObj.RightColor  = 0x808080u;
            oWorkObj.BottomColor = 0x808080u;
            oWorkObj.RasterOperation = 7;       // R2_XORPEN

            // Now draw it!

            PaintDrawObject(oWorkObj);
            oDesigner.MouseTrap = true;

            return true;
        }
    }

    /// <summary>
    /// Shows the object position.
    /// </summary>
    /// <returns>Always <c>true</c>.</returns>
    public virtual bool ShowObjectPosition() 
    {
        cStatusBar oStatusBar = oDesigner.StatusBar;
        string cText = "";

        if (oStatusBar != null) 
        {
            var oObj = oLastSelected;

            if ((oObj == null) || (Functions.ALen(aSelected) > 1)) 
            {
                oStatusBar.PermanentText = "";
            }
            else 
            {
                cText = "(" + Float2Str(TWIPS2User(oObj.AbsLeft), 10, 3) + ", " + Float2Str(TWIPS2User(oObj.AbsTop), 10, 3) + ") "
                      + rpLangString(4902) + " (" + Float2Str(TWIPS2User(oObj.AbsRight), 10, 3) + ", " + Float2Str(TWIPS2User(oObj.AbsBottom), 10, 3) + ")  "
                      + "(" + Float2Str(TWIPS2User(oObj.AbsWidth), 10, 3) + " x " + Float2Str(TWIPS2User(oObj.AbsHeight), 10, 3) + ")";

                if (IsInstanceOf(oObj, "RPFIELD")) 
                {
                    var oField = (rpField)oObj;
                    cText += "   Exp: " + oField.Expression;
                }

                oStatusBar.PermanentText = cText;
            }
        }

        return true;
    }

    /// <summary>
    /// Gets the status info.
    /// </summary>
    /// <value>The status info.</value>
    public override string StatusInfo 
    {
        get 
        {
            if (oDataSource == null) 
            {
                return rpLangString(4704) + rpLangString(4847) + "\r";
            }
            else 
            {
                return oDataSource.StatusInfo;
            }
        }
    }

    /// <summary>
    /// Total height of label and vertical gap
    /// </summary>
    /// <value>The total height of the label.</value>
    public virtual int TotalLabelHeight 
    {
        get 
        {
            return nColHeight + nColVGap;
        }
    }

    /// <summary>
    /// Stretches the draw object.
    /// </summary>
    /// <param name="oPoint">The o point.</param>
    /// <returns>The result of drawing the work object.</returns>
    public virtual bool StretchDrawObject(cPoint oPoint) 
    {
        cPoint oPointo;

        if (nWorkAction == 5 || nWorkAction == 8)       // Left or right edge
        {
            oPointo = XlateDevicePoint2Obj(oPoint, oWorkObj.Owner);   // TWIPS relative to band LBB
            oPointo.Y = oWorkObj.Bottom;                                 // Use last bottom
            oPoint = XlateObjPoint2Device(oWorkObj.Owner, oPointo);   // Devicelative to band LBB

            return DrawObject(oPoint, true, false);                   // Has no Y value!

        }
        else if (nWorkAction == 11 || nWorkAction == 4)     // Upper or lower edge
        {
            oPointo = XlateDevicePoint2Obj(oPoint, oWorkObj.Owner);   // TWIPS relative to band LBB
            oPointo.X = oWorkObj.Right;                                 // Use last right
            oPoint = XlateObjPoint2Device(oWorkObj.Owner, oPointo);   // Devicelative to band LBB
            return DrawObject(oPoint, false, true);                   // Has no X value!
        }
        else 
        {
            return DrawObject(oPoint, true, true);                   // Has both X and Y!
        }
    }

    /// <summary>
    /// Tags the used fields.
    /// </summary>
    /// <param name="aFlds">The a FLDS.</param>
    /// <param name="nFlds">The n FLDS.</param>
    public override void TagUsedFields(__Array aFlds, uint nFlds) 
    {
        oBkGndBand.TagUsedFields(aFlds, nFlds);

        UInt32 nBands = (uint)Functions.ALen(aBands);
        for (UInt32 x = 1 ; x <= nBands ; x++) 
        {
            var oBand = (rpBand)aBands[(int)(x - 1)];
            oBand.TagUsedFields(aFlds, nFlds);
        }

        UInt32 nGroups = (uint)Functions.ALen(aGroups);
        for (UInt32 x = 1 ; x <= nGroups ; x++) 
        {
            var oGroup = (rpGroup)__Usual.ToObject(aGroups[(int)(x - 1)]);
            oGroup.TagUsedFields(aFlds, nFlds);
        }

        base.TagUsedFields(aFlds, nFlds);
    }

    /// <summary>
    /// Updates the window.
    /// </summary>
    public virtual void UpdateWindow() 
    {
        var aBands = this.Bands;
        uint nBands = (uint)Functions.ALen(aBands);

        for (UInt32 x = 1 ; x <= nBands ; x++) 
        {
            var oBand = (rpBand)aBands[(int)(x - 1)];

            if (oBand.oControl != null) 
            {
                oBand.oControl.UpdateWindow();
            }

        }
    }

    /// <summary>
    /// Validates the grouping.
    /// </summary>
    /// <returns><c>true</c> if no group has changed; otherwise, <c>false</c>.</returns>
    public virtual bool ValidateGrouping() 
    {
        bool bValue = true;
        UInt32 pOffset = 1;

        // This little trick allows us to manage the groups as an unlimited stack.
        // At the end of the data source (EOF()) it forces resets all down the stack.
        // NOTE: But we have to manage nMembers (count) differently.

        for ( ; pOffset <= nGroups ; pOffset++) 
        {
            var oGroup = (rpGroup)__Usual.ToObject(aGroups[(int)(pOffset - 1)]);

            if (pOffset == nGroups) 
            {
                oGroup.nMembers++;			            // Track the beginning group members so far.
            }

            // The group changes when its value changes or we run out of data.
            if (bValue == false || lEOF
                || oGroup.xValue != ExecuteCodeBlock(oGroup.bBlk)
                ) 
            {
                if (oGroup.oHeader.lPrintPending == false) 
                {
                    oGroup.oHeader.lPrintPending = true;
                    oGroup.oFooter.lPrintPending = true;
                }

                if (pOffset > 1) 
                {
                    oGroup = (rpGroup)__Usual.ToObject(aGroups[(int)(pOffset - 1 - 1)]);   // Get the next higher group
                    oGroup.nMembers++;			                // Track the ending group members so far.
                }

                bValue = false;
            }
        }

        return bValue;
    }

    /// <summary>
    /// Xes the late device point2 obj.
    /// </summary>
    /// <param name="oPoint">The o point (device pixel location of cursor)</param>
    /// <param name="oBand">The band object it resides in.</param>
    /// <returns>cPoint relative to band LBB (TWIPS)</returns>
    public virtual cPoint XlateDevicePoint2Obj(cPoint oPoint, rpBand oBand) 
    {
        int nLeftMarginDevice = LeftMarginDevice + 18 - nPixels2Left;     // 18 = LBB offset

        return (new cPoint(DeviceX2TWIPS(oPoint.X - nLeftMarginDevice), DeviceY2TWIPS(oPoint.Y - oBand.nDevicePosition)));
    }

    /// <summary>
    /// Xes the late obj BB2 device.
    /// </summary>
    /// <param name="oBand">The o band.</param>
    /// <param name="oBB">The o BB.</param>
    /// <returns>A cBoundingBox with pixel values relative to the LBB</returns>
    public virtual cBoundingBox XlateObjBB2Device(rpBand oBand, cBoundingBox oBB) 
    {
        int nLeftMarginDevice = LeftMarginDevice + 18 - nPixels2Left;     // 18 = LBB offset

        var oBBo = new cBoundingBox();

        oBBo.Left   = TWIPS2DeviceX(oBB.Left) + nLeftMarginDevice;
        oBBo.Right  = TWIPS2DeviceX(oBB.Right) + nLeftMarginDevice;
        oBBo.Top    = TWIPS2DeviceY(oBB.Top) + oBand.nDevicePosition;
        oBBo.Bottom = TWIPS2DeviceY(oBB.Bottom) + oBand.nDevicePosition;

        return oBBo;
    }

    /// <summary>
    /// Xes the late obj point2 device.
    /// </summary>
    /// <param name="oBand">The o band.</param>
    /// <param name="oPoint">The o point.</param>
    /// <returns>cPoint relative to LBB</returns>
    public virtual cPoint XlateObjPoint2Device(rpBand oBand, cPoint oPoint) 
    {
        int nLeftMarginDevice = LeftMarginDevice + 18 - nPixels2Left;     // 18 = LBB offset

        return new cPoint(TWIPS2DeviceX(oPoint.X) + nLeftMarginDevice, TWIPS2DeviceY(oPoint.Y) + oBand.nDevicePosition);
    }

    /// <summary>
    /// Exports the CFG to XML.
    /// </summary>
    /// <param name="cClassName">Name of the c class.</param>
    /// <returns>A System.Xml.Linq.XElement.</returns>
    public override XElement ExportCfg2Xml(string cClassName = "") 
    {
        bool bool_true = true;

		if (Functions.Empty(cClassName))
		{
			cClassName = "rpSection";
		}

        // Export using Base class funcs

        XElement oXmlObj = base.ExportCfg2Xml();
        oXmlObj.Name = "Section";

        oXmlObj.Add (new XAttribute("ClassName", cClassName) );
        oXmlObj.Add (new XAttribute("Margin-Left", aMargins[1].ToString()) );
        oXmlObj.Add (new XAttribute("Margin-Top", aMargins[0].ToString()) );
        oXmlObj.Add (new XAttribute("Margin-Right", aMargins[3].ToString()) );
        oXmlObj.Add (new XAttribute("Margin-Bottom", aMargins[2].ToString()) );

        oXmlObj.Add (new XAttribute("PaperSize", nPaperSize.ToString()) );
        oXmlObj.Add (new XAttribute("PaperLength", nPaperLength.ToString()) );
        oXmlObj.Add (new XAttribute("PaperWidth", nPaperWidth.ToString()) );

        if (lLandscape == bool_true)          // True only
        {
            oXmlObj.Add (new XAttribute("Landscape", "true") );
        }

        oXmlObj.Add (new XAttribute("ColLabelName", cColLabelName != null ? cColLabelName : "") );
        oXmlObj.Add (new XAttribute("ColCount", nColCount.ToString()) );
        oXmlObj.Add (new XAttribute("ColHeight", nColHeight.ToString()) );
        oXmlObj.Add (new XAttribute("ColWidth", nColWidth.ToString()) );
        oXmlObj.Add (new XAttribute("ColHGap", nColHGap.ToString()) );
        oXmlObj.Add (new XAttribute("ColVGap", nColVGap.ToString()) );

        if (lColPrintAcross == bool_true)     // True only
        {
            oXmlObj.Add (new XAttribute("ColPrintAcross", "true") );
        }

        oXmlObj.Add (new XAttribute("ColsPerRec", nColsPerRec.ToString()) );
        oXmlObj.Add (new XAttribute("Pixels2Top", nPixels2Top.ToString()) );
        oXmlObj.Add (new XAttribute("Pixels2Left", nPixels2Left.ToString()) );
        oXmlObj.Add (new XAttribute("PaperBin", nPaperBin.ToString()) );

        // Now export elements in the order they appear

        // The script expressions

        oXmlObj.Add (new XElement("TriggerExp", cTriggerExp == null ? "" : cTriggerExp) );
        oXmlObj.Add (new XElement("PrintWhen", cPrintWhen == null ? "" : cPrintWhen) );

        // The background band

        oXmlObj.Add (new XElement("BackgroundBand", oBkGndBand.ExportCfg2Xml()));

        // The display bands

        var xmlBands = new XElement("Bands");
        uint nElem = (uint)Functions.ALen(aBands);

        for (UInt32 x = 1 ; x <= nElem ; x++) 
        {
            var oBand = (rpBand)aBands[(int)(x - 1)];

            xmlBands.Add(oBand.ExportCfg2Xml());
        }

        oXmlObj.Add (xmlBands);

        // The groups

        var xmlGroups = new XElement("Groups");
        nElem = (uint)Functions.ALen(aGroups);

        for (UInt32 x = 1 ; x <= nElem ; x++) 
        {
            var oGroup = (rpGroup)__Usual.ToObject(aGroups[(int)(x - 1)]);

            xmlGroups.Add(oGroup.ExportCfg2Xml());
        }

        oXmlObj.Add (xmlGroups);

        // The variables

        var xmlVars = new XElement("Variables");
        nElem = (uint)Functions.ALen(aVars);

        for (UInt32 x = 1 ; x <= nElem ; x++) 
        {
            var oVar = (rpVariable)aVars[(int)(x - 1)];

            xmlVars.Add(oVar.ExportCfg2Xml());
        }

        oXmlObj.Add (xmlVars);

        // The triggered sections

        var xmlTriggerd = new XElement("TriggeredSections");
        nElem = (uint)Functions.ALen(aSections);

        for (UInt32 x = 1 ; x <= nElem ; x++) 
        {
            var oSum = (rpSection)aSections[(int)(x - 1)];

            xmlTriggerd.Add(oSum.ExportCfg2Xml());
        }

        oXmlObj.Add (xmlTriggerd);

        return oXmlObj;
    }
}
#endregion
}

namespace Codeblocks
{
    /// <summary>
    /// Code block that counts the sections which are neither embedded nor owned by a parent section.
    /// </summary>
    internal sealed class CounterBlock : Codeblock
    {
        private CalvaVex.ReportPro3.PageCounter counter;

        /// <summary>
        /// Evaluates the specified params arguments.
        /// </summary>
        /// <param name="paramArgs">The params arguments.</param>
        /// <returns>A Vulcan.__Usual.</returns>
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] paramArgs)
        {
            return this.CountSection(Codeblock._BlockArg(paramArgs, 0));
        }

        private Vulcan.__Usual CountSection(Vulcan.__Usual oObj)
        {
            if (Functions.IVarGet(Vulcan.__Usual.ToObject(oObj), "oParSection") == Vulcan.__Usual._NIL
                && !Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oObj), "RPEMBEDDEDSECTION")
                && !Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oObj), "RPEMBEDDEDCTSECTION"))
            {
                counter.nCount = counter.nCount + 1;
                return (Vulcan.__Usual)counter.nCount;
            }
            else
            {
                return Vulcan.__Usual._NIL;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal CounterBlock(CalvaVex.ReportPro3.PageCounter counter) : base(1)
        {
            this.counter = counter;
        }
    }
}

namespace CalvaVex.ReportPro3
{
/// <summary>
/// The rpSumField class.
/// </summary>
public class rpSumField : rpFixedField 
{

    protected rpDataSourceCT oDataSource;

		/// <summary>(oOwner, oOrigin, oSize, oDataSource): a field of the cross-tab data source.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize", "oDataSource" })]
		public rpSumField(params Vulcan.__Usual[] args) : base(args)
		{
			if (args != null && args.Length > 3 && VulcanRTFuncs.Functions.IsObject(args[3]))
			{
				oDataSource = Vulcan.__Usual.ToObject(args[3]) as rpDataSourceCT;
			}
		}

		internal rpSumField(rpBand oOwner, CalvaVex.Classmate.cPoint oOrigin, CalvaVex.Classmate.cDimension oSize, rpDataSource oDS)
			: this(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oOwner), Vulcan.__Usual.op_Implicit((object)oOrigin), Vulcan.__Usual.op_Implicit((object)oSize), Vulcan.__Usual.op_Implicit((object)oDS) })
		{
		}

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    /// <returns>The result of the base class Destroy().</returns>
    public override bool Destroy()
    {
        oDataSource = null;

        return base.Destroy();
    }

    /// <summary>
    /// Prints the specified o DC.
    /// </summary>
    /// <param name="oDC">The o DC.</param>
    /// <param name="nXOffset">The n X offset.</param>
    /// <param name="nYOffset">The n Y offset.</param>
    /// <param name="nMaxPos">The n max pos.</param>
    /// <param name="lRePrint">if set to <c>true</c> [l re print].</param>
    /// <param name="cReserved">The c reserved.</param>
    /// <returns>An int.</returns>
    public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
    {
        int nLeftMargin = nPrintBdrRight - nPrintBdrLeft;           // Width of a column plus gap.

        oDataSource.FirstColumn();

        int nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.SummaryDisplayValue);

        while (oDataSource.NextColumn())
        {
            nXOffset += nLeftMargin;
            nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.SummaryDisplayValue);
        }

        return nBottom;
    }

    /// <summary>
    /// Gets the type of the obj.
    /// </summary>
    /// <value>The type of the obj.</value>
    public override int ObjType
    {
        get
        {
            return 10;      // Sum field
        }
    }

}
}

namespace Codeblocks
{
    /// <summary>
    /// Code block that adds each element it is evaluated with to a variable list.
    /// </summary>
    internal sealed class VariableCollectorBlock : Codeblock
    {
        private CalvaVex.ReportPro3.VariableList collector;

        /// <summary>
        /// Evaluates the specified params arguments.
        /// </summary>
        /// <param name="paramArgs">The params arguments.</param>
        /// <returns>A Vulcan.__Usual.</returns>
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] paramArgs)
        {
            return this.AddVariable(Codeblock._BlockArg(paramArgs, 0));
        }

        private Vulcan.__Usual AddVariable(Vulcan.__Usual p)
        {
            return Functions.AAdd(collector.aVars, p);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        internal VariableCollectorBlock(CalvaVex.ReportPro3.VariableList collector) : base(1)
        {
            this.collector = collector;
        }
    }
}

namespace CalvaVex.ReportPro3
{
/// <summary>
/// The rpSummarySection class.
/// </summary>
public class rpSummarySection : rpSection 
{

        /// <summary>(oReport, nType, oParent): a one-page section with only a body band (see rpSection).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oParent" })]
        public rpSummarySection(params __Usual[] args) : base(args)
        {
            _SingleBodyBand();
        }

        internal rpSummarySection(rpReport oReport, int nType, object oParent = null)
            : this(new __Usual[] { __Usual.op_Implicit((object)oReport), nType, oParent == null ? __Usual._NIL : __Usual.op_Implicit(oParent) })
        {
        }

    /// <summary>
    /// Gets the name of the abstract.
    /// </summary>
    /// <value>The name of the abstract.</value>
    public override string AbstractName
    {
        get
        {
            return Functions.Chr(167) + " " + Int2Str((int)SectionNo) + ": " + rpLangString(4860);
        }
    }

    /// <summary>
    /// Exports the CFG.
    /// </summary>
    /// <param name="oFileIO">The o file IO.</param>
    /// <param name="cClassName">Name of the c class.</param>
    /// <returns>The result of the base class ExportCfg().</returns>
    public override bool ExportCfg(rpFileIO oFileIO, string cClassName = "")
    {
		if (Functions.Empty(cClassName))
		{
			cClassName = "rpSummarySection";
		}

        return base.ExportCfg(oFileIO, cClassName);
    }


    /// <summary>
    /// See methods DataObject.Fields()
    /// </summary>
    /// <value>The fields.</value>
    public override __Array Fields
    {
        get
        {
            return new __Array(new __Usual[] { });
        }
    }

    /// <summary>
    /// Gets the menu options.
    /// </summary>
    /// <value>The menu options.</value>
    public override __Array MenuOptions
    {
        get
        {
            __Array aBar;
            __Array aOptions = __Array.__ArrayNew(0);

            __Usual[] aItem = new __Usual[] { rpLangString(4853), this, new __Symbol("MENU_DELETESECTION"), false };
            Functions.AAdd(aOptions, new __Array(aItem));

            aBar = aOptions;
            return aBar;		    // Return the definition array

        }
    }

    /// <summary>
    /// Returns the set of report tables.
    /// </summary>
    /// <value>The tables.</value>
    public override __Array Tables
    {
        get
        {
            return new __Array(new __Usual[] { });
        }
    }

    /// <summary>
    /// Prints the page body.
    /// </summary>
    /// <returns>An int.</returns>
    public override int PrintPageBody(cPrinter oPrinter)
    {
        SetReportVariables();

        // Print the BODY band

        if (oBodyBand.OK2Print())
        {
            if (BandWillFit(oBodyBand) == false)
            {
                return -1;				    // Enough here. Call me again.
            }

            PrintBand(oBodyBand, false);
        }

        return -2;						            // Finish the print job
    }

    /// <summary>
    /// Returns the set of report variables.
    /// </summary>
    /// <value>The variables.</value>
    public override __Array Variables
    {
        get
        {
            var oList = new VariableList();


            //  Collect the variables of all report sections but the last.

            oList.aVars = __Array.__ArrayNew(0);

            __Array aSections = oRpReport.aSections;
            uint nSections = (uint)Functions.ALen(aSections) - 1;

            for (UInt32 x = 1 ; x <= nSections ; x++)
            {
                var oSection = (rpSection)aSections[(int)(x - 1)];
                Functions.AEval(oSection.aVars, new Codeblocks.VariableCollectorBlock(oList));
            }

            return oList.aVars;
        }
    }

    /// <summary>
    /// Sets the focus.
    /// </summary>
    /// <returns>Always <c>true</c>.</returns>
    public override bool SetFocus()
    {
        if (lHdrFtrBands == false)
        {
            if (this.oDesigner.BackGroundMode)
            {
                this.oDesigner.BackGroundMode = false;
            }

            oDesigner.oTabBar.BkGndBtnEnabled = false;
        }
        else
        {
            oDesigner.oTabBar.BkGndBtnEnabled = true;
        }

        this.CalcBandPosition();

        // Winodw needs to know about the page body scroll range.

        this.SetHScrollRange(false);
        this.SetVScrollRange(false);

        return true;
    }

    /// <summary>
    /// Exports the CFG to XML.
    /// </summary>
    /// <param name="cClassName">Name of the c class.</param>
    /// <returns>A System.Xml.Linq.XElement.</returns>
    public override System.Xml.Linq.XElement ExportCfg2Xml(string cClassName = "rpSummarySection")
    {
        if (Functions.Empty(cClassName))
        {
            cClassName = "rpSummarySection";
        }

        return base.ExportCfg2Xml(cClassName);
    }

}

/// <summary>
/// The rpTagField class.
/// </summary>
public class rpTagField : rpFixedField 
{

    protected rpDataSourceCT oDataSource;

		/// <summary>(oOwner, oOrigin, oSize, oDataSource): a field of the cross-tab data source.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize", "oDataSource" })]
		public rpTagField(params Vulcan.__Usual[] args) : base(args)
		{
			if (args != null && args.Length > 3 && VulcanRTFuncs.Functions.IsObject(args[3]))
			{
				oDataSource = Vulcan.__Usual.ToObject(args[3]) as rpDataSourceCT;
			}
		}

		internal rpTagField(rpBand oOwner, CalvaVex.Classmate.cPoint oOrigin, CalvaVex.Classmate.cDimension oSize, rpDataSource oDS)
			: this(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oOwner), Vulcan.__Usual.op_Implicit((object)oOrigin), Vulcan.__Usual.op_Implicit((object)oSize), Vulcan.__Usual.op_Implicit((object)oDS) })
		{
		}

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    /// <returns>The result of the base class Destroy().</returns>
    public override bool Destroy()
    {
        oDataSource = null;

        return base.Destroy();
    }

    /// <summary>
    /// Prints the specified o DC.
    /// </summary>
    /// <param name="oDC">The o DC.</param>
    /// <param name="nXOffset">The n X offset.</param>
    /// <param name="nYOffset">The n Y offset.</param>
    /// <param name="nMaxPos">The n max pos.</param>
    /// <param name="lRePrint">if set to <c>true</c> [l re print].</param>
    /// <param name="cReserved">The c reserved.</param>
    /// <returns>An int.</returns>
    public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
    {
        return base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.FunctionName);
    }

    /// <summary>
    /// Gets the type of the obj.
    /// </summary>
    /// <value>The type of the obj.</value>
    public override int ObjType
    {
        get
        {
            return 13;      // Tag field
        }
    }

    /// <summary>
    /// Determine whether this instance can be printed.
    /// </summary>
    /// <returns><c>true</c> if the base allows printing and column summaries are calculated; otherwise, <c>false</c>.</returns>
    public override bool Ok2Print()
    {
        return base.Ok2Print() && oDataSource.lCalcColSummary;
    }
}
}
