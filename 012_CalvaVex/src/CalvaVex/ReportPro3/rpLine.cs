/*
 * Represents a straight report line that reuses the rectangle's bounds: it runs from the top-left
 * corner (Left, Top) to the bottom-right corner (Right, Bottom) and takes its pen from the
 * left-side style, thickness and colour fields. On screen, Paint draws the line and then calls
 * PaintSelected, which adds square grab handles at both ends, and HitStretchPoint tests those same
 * squares. Print draws the same line on a printer device context, using offsets on both axes.
 * Loading and expression setup go to the base class, with the load and field states fixed.
 */
using System.Runtime.CompilerServices;
using CalvaVex.Classmate;
using System.Xml.Linq;
using Vulcan;
namespace CalvaVex.ReportPro3
{
using VulcanRTFuncs;


public class rpLine : rpRectangle
{
    #region Fields

    public int ArrowStyle;
    #endregion

    /// <summary>(oOwner, oOrigin, oSize): a line from the origin to origin + size, drawn with the left side's pen.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
    public rpLine(params __Usual[] args) : base(args)
    {
    }

    /// <summary>
    /// Typed constructor that goes directly to the base rectangle constructor, without the argument
    /// array the other constructor uses.
    /// </summary>
    internal rpLine(rpBand oOwner, cPoint oOrigin, cDimension oSize) : base(oOwner, oOrigin, oSize)
    {
    }

    #region Methods
    #region Override
    public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused,
                                                          bool lProof, bool lFakeBorder,
                                                          string/*__Psz*/ cReserved)
    {
        // Uses the object's own raster operation only for the line itself. The mode is reset to
        // copy-pen afterwards so that later drawing on the same context is not affected.
        VeltaTro.Functions.SetROP2(oDC.hDC, RasterOperation);
        oDC._CreatePen(LeftStyle, LeftThickness, LeftColor);
        // Only the vertical position is shifted by nYOffset. The horizontal coordinates are used
        // unchanged, so screen painting has no horizontal offset.
        VeltaTro.Functions.MoveToEx(oDC.hDC, Left, Top+nYOffset, null);
        VeltaTro.Functions.LineTo(oDC.hDC, Right, Bottom+nYOffset);
        /// Restore the Rop2 attribute
        VeltaTro.Functions.SetROP2(oDC.hDC, 13);  //__WINGDI_H.R2_COPYPEN
        // Handles are drawn after the mode is restored. PaintSelected also sets copy-pen itself,
        // so it does not rely on this order.
        PaintSelected(oDC, nYOffset, lFocused);
        return true;
    }

    public override __Array Attributes
    {
        get
        {
            // Builds a list of display strings in three parts: position entries, line-style
            // entries from the left-side pen, and a print-when line. If the print-when expression
            // is empty, a fixed language string is shown in its place.
            __Array aAttributes = __Array.__ArrayNew(0);
            /// Common position attributes
            VulcanRTFuncs.Functions.AAdd(aAttributes, WelnoRix.Functions.DOPositionAttributes(this));
            WelnoRix.Functions.DOAddLineStyleAttributes(aAttributes, LeftStyle, LeftThickness, LeftColor);
            VulcanRTFuncs.Functions.AAdd(aAttributes, PririZa.Functions.rpLangString(4751) + " = "
                                                                                + (!VulcanRTFuncs.Functions.Empty(PrintWhenExp) ? VulcanRTFuncs.Functions.AllTrim(PrintWhenExp) : PririZa.Functions.rpLangString(4703)));  /// All Of the Time
            return aAttributes;
        }
    }

    /// <summary>
    /// Returns 7 for the start handle, 9 for the end handle, and 0 if the line is not selected or
    /// neither handle is hit. Each handle box reaches 45 units on every side of its endpoint,
    /// making a 90-unit square. The start point is tested first, so on a line shorter than the box
    /// size a point inside both boxes returns 7.
    /// </summary>
    public override int HitStretchPoint(cPoint oPoint)
    {
        cBoundingBox oBB;
        if (Selected)
        {
            /// Start Point
            oBB = new  cBoundingBox();
            oBB.Set(Left-45, Top-45, Left+45, Top+45);
            if (oBB.PointInside(oPoint))
                /// BoxBottomLeft=7
                return 7;
            /// End Point
            oBB.Set(Right-45, Bottom-45, Right+45, Bottom+45);
            if (oBB.PointInside(oPoint))
                /// BoxBottomRight=9
                return 9;
        }
        return 0;
    }

    public override unsafe bool PaintSelected(cHDC oDC, int nYOffset, bool lFocused)
    {
        if (Selected)
        {
            /// Draw Handles
            oDC.SelectStockObject(7);  /// WHITE_BRUSH
            if (lFocused)
                oDC.SelectStockObject(0);  /// BLACK_PEN
            else
                oDC.SelectStockObject(1);  /// WHITE_PEN
            /// Draw Start Point
            oDC.SetROP2(13);  /// R2_COPYPEN
            // The handle squares match the boxes in HitStretchPoint but are shifted down by
            // nYOffset, because the hit test uses unshifted coordinates.
            VeltaTro.Functions.Rectangle(oDC.hDC, Left-45,Top+nYOffset-45, Left+45,Top+nYOffset+45);
            /// Draw End Point
            VeltaTro.Functions.Rectangle(oDC.hDC, Right-45,Bottom+nYOffset-45, Right+45,Bottom+nYOffset+45);
        }
        return true;
    }

    public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string/*__Psz*/ cDfltPath, string/*__Psz*/ cRptPath, string/*__Psz*/ cDataDict,
                                                int nLoadState)
    {
        // The nLoadState passed in is ignored, and a fixed state is always passed to the base
        // class. ImportCfgFromXml does the same.
        return base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4122);  /// rpSIZE_SECTIONS
    }

    public override __Array MenuOptions
    {
        get
        {
            __Array aMenu = __Array.__ArrayNew(0);
            // Each menu entry is an array of label, command symbol, help text and a logical value.
            // For print-when the logical value is true only when an expression is set; for line
            // style it is always false.
            VulcanRTFuncs.Functions.AAdd(aMenu, new  __Array(new __Usual[] { PririZa.Functions.rpLangString(4751), new __Symbol("MENU_SETPRINTWHEN"),
                                                                                               PririZa.Functions.rpLangString(4752),  /* Sets the expression that determines when this object will print */
                                                                                               !VulcanRTFuncs.Functions.Empty(PrintWhenExp) }));
            /// Common border attributes
            VulcanRTFuncs.Functions.AAdd(aMenu, new  __Array(new __Usual[] { PririZa.Functions.rpLangString(4569), new __Symbol("MENU_SETLINESTYLE"),
                                                                                               PririZa.Functions.rpLangString(4570),  /* Sets the line style, thickness, and color */
                                                                                               false }));
            return aMenu;
        }
    }

    public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars,
                                                          uint nVars, int nState)
    {
        // The nState passed in is ignored, and a fixed state is always passed on.
        return base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 4136);  /// rpFLD
    }

    public override int ObjType
    {
        get
        {
            /// rpLINE
            return 3;
        }
    }

    public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos,
                                                   bool lRePrint, string/*__Psz*/ cReserved)
    {
        // A reprint draws nothing and returns 0. A normal print draws the line at both offsets and
        // returns the inherited nPrintBdrBottom value.
        if (lRePrint)
            return 0;
        ((cHDC)oDC)._CreatePen(LeftStyle, LeftThickness, LeftColor);
        VeltaTro.Functions.MoveToEx(((cHDC)oDC).hDC, nXOffset+Left, nYOffset+Top, null);
        VeltaTro.Functions.LineTo(((cHDC)oDC).hDC, nXOffset+Right, nYOffset+Bottom);
        return nPrintBdrBottom;
    }

    public virtual void SetLineStyle(__Usual nThickness, __Usual nStyle, __Usual oColor)
    {
        // Any argument left NIL keeps the current value. For example, SetLineStyle(NIL, 2, NIL)
        // changes only the style to 2 and keeps the thickness and colour.
        VulcanRTFuncs.Functions.Default(ref nThickness, LeftThickness);
        VulcanRTFuncs.Functions.Default(ref nStyle, LeftStyle);
        VulcanRTFuncs.Functions.Default(ref oColor, LeftColor);
        LeftThickness = (int)(nThickness);
        LeftStyle = (int)(nStyle);
        LeftColor = (uint)(oColor);
    }

    public override bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string/*__Psz*/ cDfltPath, string/*__Psz*/ cRptPath, string/*__Psz*/ cDataDict,
                                                int nLoadState)
    {
        return base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4122);  /// rpSIZE_SECTIONS
    }
    #endregion
    #endregion
}
}
