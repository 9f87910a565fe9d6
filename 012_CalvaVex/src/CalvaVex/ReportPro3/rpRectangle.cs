/*
 * Models a rectangular report element whose four sides can each have their own pen, or which can
 * be drawn as one rounded outline taken from the left side's settings, with an optional fill, an
 * offset shadow and a print-when expression. Geometry comes from the cBoundingBox base. PrintInit
 * must run before Print, because Print reads the printer-space edges that PrintInit caches. Paint
 * and Print layer the shape the same way: shadow first, then the fill, then the border pens, so
 * each layer covers the one beneath it. InitExpressions compiles the print-when text into
 * PrintWhenBlk, which Ok2Print later runs. ExportCfg writes the settings as a delimited text
 * record, and ExportCfg2Xml and ImportCfgFromXml write and read them as XML.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
using VeltaTro;
using Functions = WelnoRix.Functions;
using Function = CalvaVex_Classmate_Function.Functions;
using RuntimeVoFunctions = VulcanRTFuncs;
using Win32 = VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// A side whose style is below zero is not drawn. SetBorder then keeps that side's thickness at
    /// 0, so the half-thickness allowances used when painting, printing and building bounding boxes
    /// add nothing for that side.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpRectangle : cBoundingBox
	{
        /// <summary>(oOwner, oOrigin, oSize): the owning band, the top-left corner and the size in TWIPS
        /// relative to the band; a new object has four solid black sides one pixel (15 TWIPS) thick,
        /// no fill and no shadow.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpRectangle(params __Usual[] args) : base(args != null && args.Length > 1 ? new __Usual[] { args[1], args.Length > 2 ? args[2] : __Usual._NIL } : new __Usual[0])
        {
            if (args != null && args.Length > 0 && RuntimeVoFunctions.Functions.IsObject(args[0]))
            {
                Owner = __Usual.ToObject(args[0]) as rpBand;
            }
            RasterOperation = 13;   // R2_COPYPEN
            LeftThickness = TopThickness = RightThickness = BottomThickness = 15;
            BackStyle = -2;
            ShadowBackStyle = -2;
            ShadowX = ShadowY = 60;
            ShadowBackColor = 0x808080u;
            BackColor = 0xFFFFFFu;
            EllipseWidth = EllipseHeight = 180;
            PrintWhenExp = "";
            PrintWhenBlk = __Usual._NIL;
        }

        internal rpRectangle(rpBand oOwner, cPoint oOrigin, cDimension oSize) : this(new __Usual[] { __Usual.op_Implicit((object)oOwner), __Usual.op_Implicit((object)oOrigin), __Usual.op_Implicit((object)oSize) })
        {
        }

        public static implicit operator __Usual(rpRectangle o) { return __Usual.op_Implicit((object)o); }
        public static explicit operator rpRectangle(__Usual u) { return (rpRectangle)__Usual.ToObject(u); }

        /// <summary>Moves the object by nDX, nDY (TWIPS), keeping its size.</summary>
        public virtual void Offset(int nDX, int nDY)
        {
            Left += nDX;
            Right += nDX;
            Top += nDY;
            Bottom += nDY;
        }

        /// <summary>The corner opposite the origin; setting it moves the right and bottom edges (drawing
        /// and stretching span the object from its origin to the mouse).</summary>
        public virtual cPoint EndPoint
        {
            get { return new cPoint(Right, Bottom); }
            set
            {
                Right = value.X;
                Bottom = value.Y;
            }
        }

        /// <summary>True if the hit box (see HitTestBoundingBox) and the area overlap (lasso selection).</summary>
        public virtual bool IntersectsHitTestArea(cBoundingBox oArea)
        {
            cBoundingBox oBB = this.HitTestBoundingBox;
            return oBB.AbsLeft <= oArea.AbsRight && oBB.AbsRight >= oArea.AbsLeft
                && oBB.AbsTop <= oArea.AbsBottom && oBB.AbsBottom >= oArea.AbsTop;
        }

        /// <summary>Reads back the record that ExportCfg writes (02, a five-character length, the
        /// U+0001-separated fields), the geometry scaled as ImportCfgFromXml scales it.</summary>
        public virtual bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            if (nLoadState == 0)
            {
                nLoadState = 4125;
            }
            PririZa.Functions.SetReportProState((uint)nLoadState);
            if (oFileIO.Read(2) != "02")
            {
                return false;
            }
            int nLen = (int)RuntimeVoFunctions.Functions.Val(oFileIO.Read(5));
            string[] a = oFileIO.Read(nLen).Split('\u0001');
            Func<int, string> f = i => i < a.Length ? a[i] : "0";
            Func<int, int> n = i => (int)RuntimeVoFunctions.Functions.Val(f(i));
            Func<int, double, int> sc = (i, d) => (int)Math.Round((double)RuntimeVoFunctions.Functions.Val(f(i)) * d);
            double dX = (double)nXScale, dY = (double)nYScale;
            this.Left = Functions.MapObjPixelX2DevicePixel(sc(0, dX));
            this.Top = Functions.MapObjPixelX2DevicePixel(sc(1, dY));
            this.Width = Functions.MapObjPixelX2DevicePixel(sc(2, dX));
            this.Height = Functions.MapObjPixelX2DevicePixel(sc(3, dY));
            this.LeftThickness = sc(4, dX); this.LeftStyle = n(5); this.LeftColor = (uint)RuntimeVoFunctions.Functions.Val(f(6));
            this.TopThickness = sc(7, dY); this.TopStyle = n(8); this.TopColor = (uint)RuntimeVoFunctions.Functions.Val(f(9));
            this.RightThickness = sc(10, dX); this.RightStyle = n(11); this.RightColor = (uint)RuntimeVoFunctions.Functions.Val(f(12));
            this.BottomThickness = sc(13, dY); this.BottomStyle = n(14); this.BottomColor = (uint)RuntimeVoFunctions.Functions.Val(f(15));
            this.RasterOperation = n(16);
            this.PrintWhenExp = a.Length > 17 ? a[17] : "";
            this.ShadowBackColor = (uint)RuntimeVoFunctions.Functions.Val(f(18));
            this.ShadowBackStyle = n(19);
            this.ShadowX = sc(20, dX);
            this.ShadowY = sc(21, dY);
            this.BackStyle = n(22);
            this.BackColor = (uint)RuntimeVoFunctions.Functions.Val(f(23));
            this.Rounded = a.Length > 24 && a[24] == "Y";
            this.EllipseWidth = sc(25, dX);
            this.EllipseHeight = sc(26, dY);
            return true;
        }
        /// <summary>The owning band</summary>
		public rpBand Owner;

        /// <summary>Whether the object is selected (because we're in the designer)</summary>
        public bool Selected;

        /// <summary>The raster operation option for printing in non-proof mode</summary>
        public int RasterOperation;

        /// <summary>Whether this "rectangle" is rounded</summary>
        public bool Rounded;

        /// <summary>The width of the ellipse for rounded rectangles</summary>
        public int EllipseWidth;

        /// <summary>The height of the ellipse for rounded rectangles</summary>
        public int EllipseHeight;

        /// <summary>The thickness of the left border</summary>
        public int LeftThickness;

        /// <summary>The pen style of the left border</summary>
        public int LeftStyle;

        /// <summary>The color of the left border</summary>
        public uint LeftColor;

        /// <summary>The thickness of the top border</summary>
        public int TopThickness;

        /// <summary>The pen style of the top border</summary>
        public int TopStyle;

        /// <summary>The color of the top border</summary>
        public uint TopColor;

        /// <summary>The thickness of the right border</summary>
        public int RightThickness;

        /// <summary>The pen style of the right border</summary>
        public int RightStyle;

        /// <summary>The color of the right border</summary>
        public uint RightColor;

        /// <summary>The thickness of the bottom border</summary>
        public int BottomThickness;

        /// <summary>The pen style of the bottom border</summary>
        public int BottomStyle;

        /// <summary>The color of the bottom border</summary>
        public uint BottomColor;

        /// <summary>rpBackStyleTransparent | rpBackStyleOpaque | image background option</summary>
        public int BackStyle;

        /// <summary>The background color of the rectangle</summary>
        public uint BackColor;

        /// <summary>How far the shadow should be projected to the right</summary>
        public int ShadowX;

        /// <summary>How far the shadow should be projected downwards</summary>
        public int ShadowY;

        /// <summary>rpBackStyleTransparent | rpBackStyleOpaque | image background option</summary>
        public int ShadowBackStyle;

        /// <summary>The background color of the shadow</summary>
        public uint ShadowBackColor;

        /// <summary>The PrintWhen expression</summary>
        public string PrintWhenExp;

        /// <summary>The result of block compiling the PrintWhen expression</summary>
        public __Usual PrintWhenBlk;

        /// <summary>Cached border measurements for printing (computed in PrintInit)</summary>
        protected int nPrintBdrLeft, nPrintBdrTop, nPrintBdrRight, nPrintBdrBottom;

        /// <summary>Cached client-area measurements for printing (computed in PrintInit)</summary>
        protected int nPrintClientLeft, nPrintClientTop, nPrintClientRight, nPrintClientBottom;

        /// <summary>Method SetTextAlign</summary>
        public virtual void SetTextAlign(__Usual nAlignment)
        {
            // Not applicable
        }

        /// <summary>Access method for propery Attributs</summary>
        public virtual __Array Attributes
        {
            get
            {
                // Builds the nested array the property display reads: position entries first, then
                // a Borders group, a Background group, a Background Shadow group and a closing
                // Print When line.
                __Array aInfo = __Array.__ArrayNew(0);
                RuntimeVoFunctions.Functions.AAdd(aInfo, Functions.DOPositionAttributes(this));
                
                __Array aOutLines = new __Array(new __Usual[] { 
                                              PririZa.Functions.rpLangString( 4578) /* _I"Borders" */ 
                                                               });
                // A rounded outline is drawn only with the left side's pen, so only the left style
                // is listed, followed by a Rounded label and the ellipse size converted with
                // TWIPS2DeviceX and TWIPS2DeviceY.
                if (Rounded)
                {
                    if (LeftStyle >= 0)
                    {
                        Functions.DOAddLineStyleAttributes(aOutLines, LeftStyle, LeftThickness, LeftColor);
                    }
                    RuntimeVoFunctions.Functions.AAdd(aOutLines, PririZa.Functions.rpLangString( 4613) /* _I"Rounded" */ );
                    RuntimeVoFunctions.Functions.AAdd(aOutLines, new __Array( new __Usual[] {
                        PririZa.Functions.rpLangString( 4614) /* _I"Ellipse" */ , 
                                            PririZa.Functions.rpLangString( 4744) /* _I"Width" */  + " = " + Function.Int2Str( Functions.TWIPS2DeviceX(EllipseWidth)), 
                                            PririZa.Functions.rpLangString( 4740) /* _I"Height" */  + " = " + Function.Int2Str( Functions.TWIPS2DeviceY(EllipseHeight)) }) );
                }
                else
                {
                    __Array aThisBorder;
                    // Sides with a negative style are not drawn and are left out. Each drawn side
                    // becomes its own sub-array headed by its label and followed by whatever
                    // DOAddLineStyleAttributes appends for its style, thickness and color.
                    if (LeftStyle >= 0)
                    {
                        aThisBorder = new __Array(new __Usual[] {
                            PririZa.Functions.rpLangString( 5033) /* _I"Left" */  });
                        Functions.DOAddLineStyleAttributes(aThisBorder, LeftStyle, LeftThickness, LeftColor);
                        RuntimeVoFunctions.Functions.AAdd(aOutLines, aThisBorder);
                    }
                    if (TopStyle >= 0)
                    {
                        aThisBorder = new __Array(new __Usual[] {
                            PririZa.Functions.rpLangString( 5034) /* _I"Top" */  });
                        Functions.DOAddLineStyleAttributes(aThisBorder, TopStyle, TopThickness, TopColor);
                        RuntimeVoFunctions.Functions.AAdd(aOutLines, aThisBorder);
                    }
                    if (RightStyle >= 0)
                    {
                        aThisBorder = new __Array(new __Usual[] {
                            PririZa.Functions.rpLangString( 5035) /* _I"Right" */  });
                        Functions.DOAddLineStyleAttributes(aThisBorder, RightStyle, RightThickness, RightColor);
                        RuntimeVoFunctions.Functions.AAdd(aOutLines, aThisBorder);
                    }
                    if (BottomStyle >= 0)
                    {
                        aThisBorder = new __Array(new __Usual[] {
                            PririZa.Functions.rpLangString( 5036) /* _I"Bottom" */  });
                        Functions.DOAddLineStyleAttributes(aThisBorder, BottomStyle, BottomThickness, BottomColor);
                        RuntimeVoFunctions.Functions.AAdd(aOutLines, aThisBorder);
                    }
                }
                
                // The Borders group is added even when no side is drawn; it then holds only its
                // label.
                RuntimeVoFunctions.Functions.AAdd(aInfo, aOutLines);
                
                __Array aColors = new __Array( new __Usual[] {
                                   PririZa.Functions.rpLangString( 4575) /* _I"Background" */ , 
                                                   PririZa.Functions.rpLangString( 4596) /* _I"Style" */  + " = " + Functions.TranslateBackStyle(this.BackStyle), 
                                                   PririZa.Functions.rpLangString( 4583) /* _I"Color" */  + " = " + Functions.DOColorAttributes(this.BackColor) } );
                RuntimeVoFunctions.Functions.AAdd(aInfo, aColors);
                
                __Array aShadow = new __Array( new __Usual[] {
                                   PririZa.Functions.rpLangString( 4616) /* _I"Background Shadow" */ , 
                                                    PririZa.Functions.rpLangString( 4869) /* _I"Style" */  + " = " + Functions.TranslateBackStyle(this.ShadowBackStyle), 
                                                    PririZa.Functions.rpLangString( 4870) /* _I"ShadowX" */  + " = " + Function.Int2Str( Functions.TWIPS2DeviceX(ShadowX)), 
                                                    PririZa.Functions.rpLangString( 4871) /* _I"ShadowY" */  + " = " + Function.Int2Str( Functions.TWIPS2DeviceY(ShadowY)),
                                                    PririZa.Functions.rpLangString( 4583) /* _I"Color" */  + " = " + Functions.DOColorAttributes(this.ShadowBackColor) }  );
                RuntimeVoFunctions.Functions.AAdd(aInfo, aShadow);
                
                // Shows the print-when expression, or the Always Print label when the expression
                // is empty.
                RuntimeVoFunctions.Functions.AAdd(aInfo, PririZa.Functions.rpLangString( 4751) /* _I"Print When" */  + " = "
                    + (!RuntimeVoFunctions.Functions.Empty(PrintWhenExp) ? PrintWhenExp : PririZa.Functions.rpLangString( 4703) /* _I"Always Print" */ )  );
                return aInfo;
            }
        }

        /// <summary>Method PrintInit</summary>
        public virtual bool PrintInit(cPrinter oPrinter)
        {
            // Caches the absolute edges in printer units, each converted with the printer's
            // resolution for its own axis. Print reads these instead of the Abs values, so
            // PrintInit must run again after the box moves or the printer changes.
            nPrintBdrLeft = Functions.RoundTripTwips(this.AbsLeft, oPrinter.LogicalPixelsPerInchX);
            nPrintBdrTop = Functions.RoundTripTwips(this.AbsTop, oPrinter.LogicalPixelsPerInchY);
            nPrintBdrRight = Functions.RoundTripTwips(this.AbsRight, oPrinter.LogicalPixelsPerInchX);
            nPrintBdrBottom = Functions.RoundTripTwips(this.AbsBottom, oPrinter.LogicalPixelsPerInchY);
            // Each client edge sits inside its border by half the border's thickness plus one
            // device pixel. For example, a left edge at 1000 with LeftThickness 20 and one logical
            // unit per device pixel gives 1000 + 10 + 1 = 1011 before RoundTripTwips. Integer
            // division drops odd halves, so a thickness of 15 moves the edge by 7.
            nPrintClientLeft = Functions.RoundTripTwips(nPrintBdrLeft + LeftThickness / 2 + oPrinter.nLogPixelPerDevPixelX, oPrinter.LogicalPixelsPerInchX);
            nPrintClientTop = Functions.RoundTripTwips(nPrintBdrTop + TopThickness / 2 + oPrinter.nLogPixelPerDevPixelY, oPrinter.LogicalPixelsPerInchY);
            nPrintClientRight = Functions.RoundTripTwips(nPrintBdrRight - RightThickness / 2 - oPrinter.nLogPixelPerDevPixelX, oPrinter.LogicalPixelsPerInchX);
            nPrintClientBottom = Functions.RoundTripTwips(nPrintBdrBottom - BottomThickness / 2 - oPrinter.nLogPixelPerDevPixelY, oPrinter.LogicalPixelsPerInchY);
            return true;
        }

        /// <summary>Method AutoSize</summary>
        public unsafe virtual bool AutoSize(void* hDC, int nMaxWidth, cFont oAltFont)
        {
            // The size is never adjusted here; false is returned for every call.
            return false;
        }

        /// <summary>Method Destroy</summary>
        public virtual bool Destroy()
        {
            // Nothing is freed here. Paint and Print create their pens and brushes on the caller's
            // DC rather than keeping them in fields.
            return true;
        }

        /// <summary>Method ExportCfg2Xml</summary>
        public virtual XElement ExportCfg2Xml()
        {
            // Writes the class's own name as the ClassName attribute.
            return ExportCfg2Xml("rpRectangle");
        }

        /// <summary>Method ExportCfg2Xml</summary>
        public virtual XElement ExportCfg2Xml(string cClassName)
        {
            // An empty class name falls back to rpRectangle, so a caller that passes nothing still
            // gets a ClassName attribute.
            if (RuntimeVoFunctions.Functions.Empty(cClassName))
            {
                cClassName = "rpRectangle";
            }
            // Geometry is written as the relative Left, Top, Width and Height without scaling;
            // ImportCfgFromXml multiplies these by its scale factors when reading them back.
            XElement oXml = new XElement("Rectangle");
            oXml.Add(new XAttribute("ClassName", cClassName));
			oXml.Add(new XAttribute("ObjType", ObjType.ToString()));
            oXml.Add(new XAttribute("Left", this.Left.ToString()));
            oXml.Add(new XAttribute("Top", this.Top.ToString()));
            oXml.Add(new XAttribute("Width", this.Width.ToString()));
            oXml.Add(new XAttribute("Height", this.Height.ToString()));
            oXml.Add(new XAttribute("LeftThickness", this.LeftThickness.ToString()));
            oXml.Add(new XAttribute("LeftStyle", this.LeftStyle.ToString()));
            // Colors are written as 0x followed by AsHexString of the value. Styles, thicknesses
            // and offsets are written as decimal text.
            oXml.Add(new XAttribute("LeftColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.LeftColor)));
            oXml.Add(new XAttribute("TopThickness", this.TopThickness.ToString()));
            oXml.Add(new XAttribute("TopStyle", this.TopStyle.ToString()));
            oXml.Add(new XAttribute("TopColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.TopColor)));
            oXml.Add(new XAttribute("RightThickness", this.RightThickness.ToString()));
            oXml.Add(new XAttribute("RightStyle", this.RightStyle.ToString()));
            oXml.Add(new XAttribute("RightColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.RightColor)));
            oXml.Add(new XAttribute("BottomThickness", this.BottomThickness.ToString()));
            oXml.Add(new XAttribute("BottomStyle", this.BottomStyle.ToString()));
            oXml.Add(new XAttribute("BottomColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.BottomColor)));
            oXml.Add(new XAttribute("RasterOperation", this.RasterOperation.ToString()));
            oXml.Add(new XAttribute("ShadowBackColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.ShadowBackColor)));
            oXml.Add(new XAttribute("ShadowBackStyle", this.ShadowBackStyle.ToString()));
            oXml.Add(new XAttribute("ShadowX", this.ShadowX.ToString()));
            oXml.Add(new XAttribute("ShadowY", this.ShadowY.ToString()));
            oXml.Add(new XAttribute("BackStyle", this.BackStyle.ToString()));
            oXml.Add(new XAttribute("BackColor", "0x" + RuntimeVoFunctions.Functions.AsHexString(this.BackColor)));
            // Rounded is written only when true. ImportCfgFromXml treats a missing attribute as
            // false, so either form reads back the same.
            if (this.Rounded)
            {
                oXml.Add(new XAttribute("Rounded", "true"));
            }
            oXml.Add(new XAttribute("EllipseWidth", this.EllipseWidth.ToString()));
            oXml.Add(new XAttribute("EllipseHeight", this.EllipseHeight.ToString()));
            // The print-when expression is stored as a child element rather than an attribute.
            // ImportCfgFromXml reads the element first and falls back to an attribute of the same
            // name.
            oXml.Add(new XElement("PrintWhenExp", this.PrintWhenExp));

            return oXml;
        }

        /// <summary>Method Print</summary>
        public unsafe virtual int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            // A reprint draws nothing and returns 0.
            if (lRePrint)
            {
                return 0;
            }
            int nBkMode;
            // Sets the background mode to 2 for the rest of the call; the previous mode is kept in
            // nBkMode and put back at the end.
            nBkMode = Win32.SetBkMode(oDC.hDC, 2);
            int x1, y1, x2, y2;
            // A ShadowBackStyle of -2 skips the shadow. Otherwise the shadow covers the box
            // widened by half of each border's thickness, so it reaches the outer edge of the
            // pens, then shifted by ShadowX and ShadowY and the page offsets. For example, left
            // 1000, LeftThickness 20, ShadowX 60 and nXOffset 0 give x1 = 1000 - 10 + 60 = 1050.
            if (this.ShadowBackStyle != -2)
            {
                x1 = nPrintBdrLeft - LeftThickness / 2 + ShadowX + nXOffset;
                y1 = nPrintBdrTop - TopThickness / 2 + ShadowY + nYOffset;
                // The extra device pixel on the right and bottom makes up for GDI's Rectangle and
                // RoundRect leaving off the last column and row of the fill when no pen is
                // selected.
                x2 = nPrintBdrRight + RightThickness / 2 + ShadowX + nXOffset + oDC.nLogPixelPerDevPixelX;
                y2 = nPrintBdrBottom + BottomThickness / 2 + ShadowY + nYOffset + oDC.nLogPixelPerDevPixelY;
                oDC._CreateBrush(ShadowBackStyle, ShadowBackColor);
                // A null pen makes the shadow a pure fill; the borders are drawn separately
                // further down.
                oDC.SelectStockObject(Win32.NULL_PEN);
                if (Rounded)
                {
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
                else
                {
                    Win32.Rectangle(oDC.hDC, x1, y1, x2, y2);
                }
            }
            // The fill is drawn when a background is set. When there is no background but a shadow
            // was drawn, the box is filled with the white stock brush so the shadow does not show
            // through the box itself.
            if (this.BackStyle != -2 
                || (this.BackStyle == -2 && this.ShadowBackStyle != -2))
            {
                if (BackStyle == -2)
                {
                    oDC.SelectStockObject(Win32.WHITE_BRUSH);
                }
                else
                {
                    oDC._CreateBrush(BackStyle, BackColor);
                }
                oDC.SelectStockObject(Win32.NULL_PEN);
                // The fill uses the same cached edges as the border lines, so the pens drawn next
                // straddle its edge.
                x1 = nPrintBdrLeft + nXOffset;
                y1 = nPrintBdrTop + nYOffset;
                x2 = nPrintBdrRight + nXOffset + oDC.nLogPixelPerDevPixelX;
                y2 = nPrintBdrBottom + nYOffset + oDC.nLogPixelPerDevPixelY;
                if (Rounded)
                {
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
                else
                {
                    Win32.Rectangle(oDC.hDC, x1, y1, x2, y2);
                }
            }

            // Border lines run along the cached edges with no extra pixel. The shadow above and
            // FullBoundingBox both allow half the thickness beyond these lines for the pen width.
            x1 = nPrintBdrLeft + nXOffset;
            y1 = nPrintBdrTop + nYOffset;
            x2 = nPrintBdrRight + nXOffset;
            y2 = nPrintBdrBottom + nYOffset;

            if (Rounded)
            {
                // A rounded box has a single outline. It is drawn only when the left style is set,
                // using the left pen. A null brush is selected first so the fill drawn above stays
                // visible.
                if (this.LeftStyle > -1)
                {
                    // We only support a single rounded border...
                    oDC._CreatePen(LeftStyle, LeftThickness, LeftColor);
                    oDC.SelectStockObject(Win32.NULL_BRUSH);
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
            }
            else
            {
                // Straight sides are traced as one path from the top-left corner: down the left
                // side, along the bottom, up the right side and back along the top. Each side
                // either draws with its own pen or only moves the current point, so the next side
                // still starts at the correct corner.
                Win32.MoveToEx(oDC.hDC, x1, y1, null);
                if (this.LeftStyle > -1)
                {
                    oDC._CreatePen(LeftStyle, LeftThickness, LeftColor);
                    Win32.LineTo(oDC.hDC, x1, y2);
                }
                else
                {
                    Win32.MoveToEx(oDC.hDC, x1, y2, null);
                }
                if (this.BottomStyle > -1)
                {
                    oDC._CreatePen(BottomStyle, BottomThickness, BottomColor);
                    Win32.LineTo(oDC.hDC, x2, y2);
                }
                else
                {
                    Win32.MoveToEx(oDC.hDC, x2, y2, null);
                }
                if (this.RightStyle > -1)
                {
                    oDC._CreatePen(RightStyle, RightThickness, RightColor);
                    Win32.LineTo(oDC.hDC, x2, y1);
                }
                else
                {
                    Win32.MoveToEx(oDC.hDC, x2, y1, null);
                }
                // The top is the last side, so when it has no style the current point does not
                // need to move.
                if (this.TopStyle > -1)
                {
                    oDC._CreatePen(TopStyle, TopThickness, TopColor);
                    Win32.LineTo(oDC.hDC, x1, y1);
                }
            }
            Win32.SetBkMode(oDC.hDC, nBkMode);
            // Returns the cached bottom edge without nYOffset; for example, an nPrintBdrBottom of
            // 5000 returns 5000 whatever the page offset is.
            return this.nPrintBdrBottom;
        }

        /// <summary>Method ExportCfg</summary>
        public virtual bool ExportCfg(rpFileIO oFileIO)
        {
            // Builds one text record. Str3 formats every numeric field to a fixed width: 10 for
            // coordinates, colors and offsets, and 5 for thicknesses, styles and the raster
            // operation. Each field, the last one included, is followed by the U+0001 separator.
            string cString = "";
            cString = RuntimeVoFunctions.Functions.Str3(Left, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(Top, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(Width, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(Height, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(LeftThickness, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(LeftStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(LeftColor, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(TopThickness, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(TopStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(TopColor, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(RightThickness, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(RightStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(RightColor, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(BottomThickness, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(BottomStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(BottomColor, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(RasterOperation, 5, 0) + "\u0001";
            // The print-when text is written as it stands, without padding. In C# a null
            // expression adds nothing before its separator.
            cString += PrintWhenExp + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(ShadowBackColor, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(ShadowBackStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(ShadowX, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(ShadowY, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(BackStyle, 5, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(BackColor, 10, 0) + "\u0001";
            // Rounded is stored as Y or N. It and the ellipse fields follow the shadow and
            // background fields, and this field order defines the record layout.
            cString += (Rounded ? "Y" : "N") + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(EllipseWidth, 10, 0) + "\u0001";
            cString += RuntimeVoFunctions.Functions.Str3(EllipseHeight, 10, 0) + "\u0001";
            
            // Writes the tag 02, then the payload length formatted by Str3 to five characters,
            // then the payload itself. For example, a 190-character payload is preceded by 02 and
            // a five-character field holding 190.
            oFileIO.Write("02");
            oFileIO.Write(RuntimeVoFunctions.Functions.Str3((uint)cString.Length, 5, 0));
            oFileIO.Write(cString);

            return true;
        }

        /// <summary>Access method for propery BoundingBox</summary>
        public virtual cBoundingBox BoundingBox
        {
            get
            {
                // Returns a new box built from the relative Left, Top, Right and Bottom, so a
                // caller can change the result without moving this object. The setter copies the
                // four values back.
                cBoundingBox oBB = new cBoundingBox();
                
                oBB.Left = this.Left;
                oBB.Top = this.Top;
                oBB.Right = this.Right;
                oBB.Bottom = this.Bottom;
                return oBB;
            }

            set
            {
                this.Left = value.Left;
                this.Top = value.Top;
                this.Right = value.Right;
                this.Bottom = value.Bottom;
            }
        }

        /// <summary>Method Ok2Print</summary>
        public virtual bool Ok2Print()
        {
            // A NIL block means the object always prints. Otherwise the compiled print-when block
            // is run, and its result, cast to bool, decides.
            return (this.PrintWhenBlk == __Usual._NIL) || (bool)PririZa.Functions.ExecuteCodeBlock(this.PrintWhenBlk);
        }

        /// <summary>Method CanPerformEditAction</summary>
        public virtual bool CanPerformEditAction(int nAction)
        {
            // We don't contain text, so this doesn't apply to us.
            return true;
        }

        /// <summary>Access method for propery TextAlignment</summary>
        public virtual uint TextAlignment
        {
            get
            {
                return 0;
            }
        }

        /// <summary>Method Clone</summary>
        public override object Clone()
        {
            // MemberwiseClone copies the fields shallowly: the copy shares Owner and PrintWhenBlk
            // with the original and takes Selected as it currently stands.
            return this.MemberwiseClone();
        }

        /// <summary>Access method for propery Font</summary>
        public virtual cFont Font
        {
            get
            {
                return null;
            }
        }

        /// <summary>Method SetPosition</summary>
        public virtual void SetPosition(__Usual nLeft, __Usual nTop, __Usual nWidth, __Usual nHeight)
        {
            // Any argument left NIL keeps its current absolute value.
            RuntimeVoFunctions.Functions.Default(ref nLeft, this.AbsLeft);
            RuntimeVoFunctions.Functions.Default(ref nTop, this.AbsTop);
            RuntimeVoFunctions.Functions.Default(ref nWidth, this.AbsWidth);
            RuntimeVoFunctions.Functions.Default(ref nHeight, this.AbsHeight);

            // The box moves through Offset by the difference from the current absolute corner, and
            // the width and height are set after the move. For example, AbsLeft 1000, nLeft 1500
            // and a NIL nTop give Offset(500, 0).
            this.Offset((int)(nLeft - this.AbsLeft), 
                        (int)(nTop - this.AbsTop) );

            this.AbsWidth = (int)nWidth;
            this.AbsHeight = (int)nHeight;
        }

        /// <summary>Access method for propery FontColor</summary>
        public virtual uint FontColor
        {
            get
            {
                return 0;
            }
        }

        /// <summary>Creates a bounding box that covers all of this object's painted maximium extents
        /// including shadows, borders and the selection handles if this object is selected</summary>
        public virtual cBoundingBox FullBoundingBox
        {
            get
            {
                // Starts from the absolute edges and widens them to cover everything Paint can
                // draw for this object.
                cBoundingBox oBB = new cBoundingBox();
                oBB.Left = AbsLeft;
                oBB.Top = AbsTop;
                oBB.Right = AbsRight;
                oBB.Bottom = AbsBottom;
                // When the object is selected, each side grows by 90, twice the 45 half-size of
                // the handles PaintSelected draws, or by half that side's border thickness if that
                // is larger.
                if (Selected)
                {
                    oBB.Left = oBB.Left - RuntimeVoFunctions.Functions.Max(90, LeftThickness / 2);
                    oBB.Top = oBB.Top - RuntimeVoFunctions.Functions.Max(90, TopThickness / 2);
                    oBB.Right = oBB.Right + RuntimeVoFunctions.Functions.Max(90, RightThickness / 2);
                    oBB.Bottom = oBB.Bottom + RuntimeVoFunctions.Functions.Max(90, BottomThickness / 2);
                }
                else
                {
                    oBB.Left = oBB.Left - LeftThickness / 2;
                    oBB.Top = oBB.Top - TopThickness / 2;
                    oBB.Right = oBB.Right + RightThickness / 2;
                    oBB.Bottom = oBB.Bottom + BottomThickness / 2;
                }
                // A drawn shadow widens all four sides by the size of its offset, whatever the
                // offset's direction. For example, AbsLeft 1000, AbsRight 2000, left and right
                // thickness 20, not selected and ShadowX 60 give left 1000 - 10 - 60 = 930 and
                // right 2000 + 10 + 60 + 30 = 2100.
                if (this.ShadowBackStyle != -2)
                {
                    oBB.Left = oBB.Left - RuntimeVoFunctions.Functions.Abs(ShadowX);
                    oBB.Top = oBB.Top - RuntimeVoFunctions.Functions.Abs(ShadowY);
                    oBB.Right = oBB.Right + RuntimeVoFunctions.Functions.Abs(ShadowX);
                    oBB.Bottom = oBB.Bottom + RuntimeVoFunctions.Functions.Abs(ShadowY);
                }
                // A further 30 is added on the right and bottom only.
                oBB.Right = oBB.Right + 30;
                oBB.Bottom = oBB.Bottom + 30;
                return oBB;
            }
        }

        /// <summary>Method Paint</summary>
        public unsafe virtual bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved)
        {
            // RasterOperation sets the DC's mix mode for all drawing below. Unlike Print, Paint
            // uses the absolute coordinates directly and applies only a vertical offset.
            Win32.SetROP2(oDC.hDC, RasterOperation);
            int nBkMode = Win32.SetBkMode(oDC.hDC, 2);
            int x1, y1, x2, y2;
            // The shadow is painted only in proof mode, using the same coordinates as in Print
            // with nYOffset in place of both page offsets.
            if (lProof && this.ShadowBackStyle != -2)
            {
                x1 = AbsLeft - LeftThickness / 2 + ShadowX;
                y1 = AbsTop - TopThickness / 2 + ShadowY + nYOffset;
                x2 = AbsRight + RightThickness / 2 + ShadowX + oDC.nLogPixelPerDevPixelX;
                y2 = AbsBottom + BottomThickness / 2 + ShadowY + nYOffset + oDC.nLogPixelPerDevPixelY;
                oDC._CreateBrush(ShadowBackStyle, ShadowBackColor);
                oDC.SelectStockObject(Win32.NULL_PEN);
                if (Rounded)
                {
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
                else
                {
                    Win32.Rectangle(oDC.hDC, x1, y1, x2, y2);
                }
            }
            // Follows the same rule as Print, except that the white masking fill applies only in
            // proof mode, because only then is a shadow drawn.
            if (this.BackStyle != -2
                || (this.BackStyle == -2 && this.ShadowBackStyle != -2 && lProof))
            {
                if (BackStyle == -2)
                {
                    oDC.SelectStockObject(Win32.WHITE_BRUSH);
                }
                else
                {
                    oDC._CreateBrush(BackStyle, BackColor);
                }
                oDC.SelectStockObject(Win32.NULL_PEN);
                x1 = AbsLeft;
                y1 = AbsTop + nYOffset;
                x2 = AbsRight + oDC.nLogPixelPerDevPixelX;
                y2 = AbsBottom + nYOffset + oDC.nLogPixelPerDevPixelY;
                if (Rounded)
                {
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
                else
                {
                    Win32.Rectangle(oDC.hDC, x1, y1, x2, y2);
                }
            }

            x1 = AbsLeft;
            y1 = AbsTop + nYOffset;
            x2 = AbsRight;
            y2 = AbsBottom + nYOffset;

            if (Rounded)
            {
                if (this.LeftStyle > -1)
                {
                    // We only support a single rounded border...
                    oDC._CreatePen(this.LeftStyle, this.LeftThickness, this.LeftColor);
                    oDC.SelectStockObject(Win32.NULL_BRUSH);
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }
                else if (lFakeBorder)
                {
                    // When no left style is set, lFakeBorder draws the rounded outline with a
                    // fixed gray pen of style 0 and width 0, so a box with no border still shows
                    // an outline in the designer.
                    oDC._CreatePen(0, 0, 0x808080);
                    oDC.SelectStockObject(Win32.NULL_BRUSH);
                    Win32.RoundRect(oDC.hDC, x1, y1, x2, y2, EllipseWidth, EllipseHeight);
                }

            }
            else
            {
                // Traces the same path as in Print. When lFakeBorder is set, a side without a
                // style gets a gray guide line; otherwise the current point only moves to the next
                // corner.
                Win32.MoveToEx(oDC.hDC, x1, y1, null);
                if (this.LeftStyle > -1)
                {
                    oDC._CreatePen(this.LeftStyle, this.LeftThickness, this.LeftColor);
                    Win32.LineTo(oDC.hDC, x1, y2);
                }
                else
                {
                    if (lFakeBorder)
                    {
                        oDC._CreatePen(0, 0, 0x808080);
                        Win32.LineTo(oDC.hDC, x1, y2);
                    }
                    else
                    {
                        Win32.MoveToEx(oDC.hDC, x1, y2, null);
                    }
                }
                if (this.BottomStyle > -1)
                {
                    oDC._CreatePen(this.BottomStyle, this.BottomThickness, this.BottomColor);
                    Win32.LineTo(oDC.hDC, x2, y2);
                }
                else
                {
                    if (lFakeBorder)
                    {
                        oDC._CreatePen(0, 0, 0x808080);
                        Win32.LineTo(oDC.hDC, x2, y2);
                    }
                    else
                    {
                        Win32.MoveToEx(oDC.hDC, x2, y2, null);
                    }
                }
                if (this.RightStyle > -1)
                {
                    oDC._CreatePen(this.RightStyle, this.RightThickness, this.RightColor);
                    Win32.LineTo(oDC.hDC, x2, y1);
                }
                else
                {
                    if (lFakeBorder)
                    {
                        oDC._CreatePen(0, 0, 0x808080);
                        Win32.LineTo(oDC.hDC, x2, y1);
                    }
                    else
                    {
                        Win32.MoveToEx(oDC.hDC, x2, y1, null);
                    }
                }
                if (this.TopStyle > -1)
                {
                    oDC._CreatePen(this.TopStyle, this.TopThickness, this.TopColor);
                    Win32.LineTo(oDC.hDC, x1, y1);
                }
                else
                {
                    if (lFakeBorder)
                    {
                        oDC._CreatePen(0, 0, 0x808080);
                        Win32.LineTo(oDC.hDC, x1, y1);
                    }
                }
            }

            // The mix mode is set to the fixed value 13 rather than restored to a mode saved
            // earlier. The background mode is restored from nBkMode.
            Win32.SetROP2(oDC.hDC, 13);
            Win32.SetBkMode(oDC.hDC, nBkMode);
            // The handles are drawn last so they sit on top of the fill and the borders.
            PaintSelected(oDC, nYOffset, lFocused);
            return true;
        }

        /// <summary>Method TagUsedFields</summary>
        public virtual void TagUsedFields(__Array aFlds, uint nFlds)
        {
            // Marks the fields that the print-when expression refers to; this object has no other
            // field references.
            PririZa.Functions.TagUsedFields(aFlds, nFlds, this.PrintWhenExp);
        }

        /// <summary>Method HitStretchPoint</summary>
        public virtual int HitStretchPoint(cPoint oPoint)
        {
            if (this.Selected)
            {
                // Tests eight 90-by-90 handle squares centred on the corners and edge midpoints,
                // in this order: top-left 7, top-middle 11, top-right 10, right-middle 8,
                // bottom-right 9, bottom-middle 4, bottom-left 6, left-middle 5. A result of 0
                // means no handle was hit or the object is not selected.
                int nLeft = this.AbsLeft;
                int nTop = this.AbsTop;
                int nRight = this.AbsRight;
                int nBottom = this.AbsBottom;
                // nCenterX and nCenterY are half the width and height. They are offsets added to
                // nLeft and nTop, not coordinates.
                int nCenterX = (nRight - nLeft) / 2;
                int nCenterY = (nBottom - nTop) / 2;
                cBoundingBox oBox = new cBoundingBox();
                // The first matching square wins, which decides the result on small boxes where
                // squares overlap. For example, with AbsLeft 1000 and AbsRight 1060, top-left
                // spans 955 to 1045 and top-middle spans 985 to 1075, so a point at x 1000 on the
                // top edge returns 7.
                oBox.Set(nLeft - 45, nTop - 45, nLeft + 45, nTop + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 7;
                }
                oBox.Set(nLeft + nCenterX - 45, nTop - 45, nLeft + nCenterX + 45, nTop + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 11;
                }
                oBox.Set(nRight - 45, nTop - 45, nRight + 45, nTop + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 10;
                }
                oBox.Set(nRight - 45, nTop + nCenterY - 45, nRight + 45, nTop + nCenterY + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 8;
                }
                oBox.Set(nRight - 45, nBottom - 45, nRight + 45, nBottom + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 9;
                }
                oBox.Set(nLeft + nCenterX - 45, nBottom - 45, nLeft + nCenterX + 45, nBottom + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 4;
                }
                oBox.Set(nLeft - 45, nBottom - 45, nLeft + 45, nBottom + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 6;
                }
                oBox.Set(nLeft - 45, nTop + nCenterY - 45, nLeft + 45, nTop + nCenterY + 45);
                if (oBox.PointInside(oPoint))
                {
                    return 5;
                }
            }
            return 0;
        }

        /// <summary>Method HitTest</summary>
        public virtual bool HitTest(cPoint oPoint)
        {
            // Tests the enlarged hit box, not the drawn edges, against absolute coordinates.
            cBoundingBox oBox = this.HitTestBoundingBox;
            return oBox.AbsPointInside(oPoint);
        }

        /// <summary>Access method for propery HitTestBoundingBox</summary>
        public virtual cBoundingBox HitTestBoundingBox
        {
            get
            {
                cBoundingBox oBB = new cBoundingBox();
                // Each side grows by half its border's thickness or by 45, whichever is larger, so
                // a side with no border still responds 45 units outside the box. For example, a
                // LeftThickness of 120 extends the left side by 60.
                oBB.Left = AbsLeft - RuntimeVoFunctions.Functions.Max(LeftThickness / 2, 45);
                oBB.Top = AbsTop - RuntimeVoFunctions.Functions.Max(TopThickness / 2, 45);
                oBB.Right = AbsRight + RuntimeVoFunctions.Functions.Max(RightThickness / 2, 45);
                oBB.Bottom = AbsBottom + RuntimeVoFunctions.Functions.Max(BottomThickness / 2, 45);
                return oBB;
            }
        }

        /// <summary>Method InitExpressions</summary>
        /// <para>oSection is the section containing the object</para>
        /// <para>for more information see, rpSection:IntExpressions()</para>
        public virtual bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
        {
            // A zero state is replaced by a fixed default before it is passed to SetReportProState
            // ahead of compiling.
            if (nState == 0)
            {
                nState = 4138;
            }
            PririZa.Functions.SetReportProState((uint)nState);
            // An empty expression compiles nothing and leaves PrintWhenBlk as it was.
            if (!RuntimeVoFunctions.Functions.Empty(this.PrintWhenExp))
            {
                this.PrintWhenBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, PrintWhenExp);
                // A NIL result from ExpBlk means compiling failed. The user sees an error dialog
                // naming the expression, and false is returned with PrintWhenBlk left NIL.
                if (this.PrintWhenBlk == __Usual._NIL)
                {
                    Error oError = new Error();
                    oError.Description = PririZa.Functions.rpLangString( 4028) /* _I"Error compiling expression:" */  + PrintWhenExp;
                    PririZa.Functions.ShowErrorDlg(oError, true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>Method SetShadow</summary>
        public virtual void SetShadow(__Usual nX, __Usual nY, __Usual ShadowColor, __Usual ShadowStyle)
        {
            // NIL arguments keep the current shadow values, so a caller can change one setting
            // alone; for example, SetShadow(120) changes only ShadowX.
            RuntimeVoFunctions.Functions.Default(ref nX, this.ShadowX);
            RuntimeVoFunctions.Functions.Default(ref nY, this.ShadowY);
            RuntimeVoFunctions.Functions.Default(ref ShadowColor, this.ShadowBackColor);
            RuntimeVoFunctions.Functions.Default(ref ShadowStyle, this.ShadowBackStyle);

            ShadowX = (int)nX;
            ShadowY = (int)nY;
            ShadowBackColor = (uint)ShadowColor;
            ShadowBackStyle = (int)ShadowStyle;
        }

        /// <summary>Method InitExpressionsEx</summary>
        public virtual bool InitExpressionsEx(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
        {
            // Repeats InitExpressions step for step but takes an rpBaseSection, so a change to one
            // should be made to both.
            if (nState == 0)
            {
                nState = 4138;
            }
            PririZa.Functions.SetReportProState((uint)nState);
            if (!RuntimeVoFunctions.Functions.Empty(this.PrintWhenExp))
            {
                this.PrintWhenBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, PrintWhenExp);
                if (this.PrintWhenBlk == __Usual._NIL)
                {
                    Error oError = new Error();
                    oError.Description = PririZa.Functions.rpLangString( 4028) /* _I"Error compiling expression:" */  + PrintWhenExp;
                    PririZa.Functions.ShowErrorDlg(oError, true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>Method ImportCfgFromXml</summary>
        public virtual bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            // A zero load state is replaced by a fixed default before it is set.
            if (nLoadState == 0)
            {
                nLoadState = 4125;
            }
            PririZa.Functions.SetReportProState((uint)nLoadState);

            // Each coordinate reads as 0 when its attribute is missing. It is multiplied by its
            // axis scale, rounded to a whole number and passed through MapObjPixelX2DevicePixel.
            // For example, Left 1000 with nXScale 1.5 becomes 1500 before the mapping.
            this.Left = Functions.MapObjPixelX2DevicePixel((int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("Left") != null ? oXml.Attribute("Left").Value : "0") * (__Usual)nXScale, 0))); // X
            this.Top = Functions.MapObjPixelX2DevicePixel((int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("Top") != null ? oXml.Attribute("Top").Value : "0") * (__Usual)nYScale, 0))); // Y
            this.Width = Functions.MapObjPixelX2DevicePixel((int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("Width") != null ? oXml.Attribute("Width").Value : "0") * (__Usual)nXScale, 0))); // Width
            this.Height = Functions.MapObjPixelX2DevicePixel((int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("Height") != null ? oXml.Attribute("Height").Value : "0") * (__Usual)nYScale, 0)));// Height
            // Thicknesses, shadow offsets and ellipse sizes are scaled and rounded the same way
            // but not mapped. Styles, colors and the raster operation are read without scaling.
            this.LeftThickness = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("LeftThickness") != null ? oXml.Attribute("LeftThickness").Value : "0") * (__Usual)nXScale, 0)); // LeftThickness
            // A missing style attribute reads as 0. The drawing code treats 0 as a drawn side,
            // because only negative styles are skipped.
            this.LeftStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("LeftStyle") != null ? oXml.Attribute("LeftStyle").Value : "0"); // LeftStyle
            this.LeftColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("LeftColor") != null ? oXml.Attribute("LeftColor").Value : "0");  // LeftColor
            this.TopThickness = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("TopThickness") != null ? oXml.Attribute("TopThickness").Value : "0") * (__Usual)nYScale, 0)); // TopThickness
            this.TopStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("TopStyle") != null ? oXml.Attribute("TopStyle").Value : "0"); // TopStyle
            this.TopColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("TopColor") != null ? oXml.Attribute("TopColor").Value : "0");  // TopColor      
            this.RightThickness = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("RightThickness") != null ? oXml.Attribute("RightThickness").Value : "0") * (__Usual)nXScale, 0)); // RightThickness
            this.RightStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("RightStyle") != null ? oXml.Attribute("RightStyle").Value : "0"); // RightStyle
            this.RightColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("RightColor") != null ? oXml.Attribute("RightColor").Value : "0");  // RightColor 
            this.BottomThickness = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("BottomThickness") != null ? oXml.Attribute("BottomThickness").Value : "0") * (__Usual)nYScale, 0));  // BottomThickness
            this.BottomStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("BottomStyle") != null ? oXml.Attribute("BottomStyle").Value : "0"); // BottomStyle
            this.BottomColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("BottomColor") != null ? oXml.Attribute("BottomColor").Value : "0");  // BottomColor
            this.RasterOperation = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("RasterOperation") != null ? oXml.Attribute("RasterOperation").Value : "0");  // RasterOperation
            // Reads the PrintWhenExp element first, then an attribute of the same name, and falls
            // back to an empty string.
            this.PrintWhenExp = oXml.Element("PrintWhenExp") != null ? oXml.Element("PrintWhenExp").Value
                : (oXml.Attribute("PrintWhenExp") != null ? oXml.Attribute("PrintWhenExp").Value : "");  // PrintWhenExp
            this.ShadowBackColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("ShadowBackColor") != null ? oXml.Attribute("ShadowBackColor").Value : "0");  // ShadowBackColor
            this.ShadowBackStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("ShadowBackStyle") != null ? oXml.Attribute("ShadowBackStyle").Value : "0"); // ShadowBackStyle
            this.ShadowX = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("ShadowX") != null ? oXml.Attribute("ShadowX").Value : "0") * (__Usual)nXScale, 0)); // ShadowX
            this.ShadowY = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("ShadowY") != null ? oXml.Attribute("ShadowY").Value : "0") * (__Usual)nYScale, 0)); // ShadowY
            this.BackStyle = (int)RuntimeVoFunctions.Functions.Val(oXml.Attribute("BackStyle") != null ? oXml.Attribute("BackStyle").Value : "0"); // BackStyle
            this.BackColor = (uint)RuntimeVoFunctions.Functions.Val(oXml.Attribute("BackColor") != null ? oXml.Attribute("BackColor").Value : "0");  // BackColor
            // Only the exact text true turns Rounded on; a missing attribute or any other value
            // leaves it off.
            this.Rounded = (oXml.Attribute("Rounded") != null ? oXml.Attribute("Rounded").Value : "false") == "true";// Rounded
            this.EllipseWidth = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("EllipseWidth") != null ? oXml.Attribute("EllipseWidth").Value : "0") * (__Usual)nXScale, 0));  // EllipseWidth
            this.EllipseHeight = (int)RuntimeVoFunctions.Functions.Integer(RuntimeVoFunctions.Functions.Round(RuntimeVoFunctions.Functions.Val(oXml.Attribute("EllipseHeight") != null ? oXml.Attribute("EllipseHeight").Value : "0") * (__Usual)nYScale, 0));  // EllipseHeight

            return true;
        }

        /// <summary>Access method for propery MenuOptions</summary>
        public virtual __Array MenuOptions
        {
            get
            {
                // Each entry holds a caption, the menu symbol, a description and a flag that is
                // true when that feature is in use. For example, the Border flag is true once any
                // side has a style of 0 or more.
                __Array aMenu = __Array.__ArrayNew(0);
                RuntimeVoFunctions.Functions.AAdd(aMenu, new __Array( new __Usual[] {
                            PririZa.Functions.rpLangString( 4575) /* _I"Background" */ , 
                            new __Symbol( "MENU_SETBACKGROUND"), 
                            PririZa.Functions.rpLangString( 4576) /* _I"Set Background Color" */ , this.BackStyle != -2}));
                RuntimeVoFunctions.Functions.AAdd(aMenu, new __Array( new __Usual[] {
                            PririZa.Functions.rpLangString( 4579) /* _I"Border" */ , 
                            new __Symbol( "MENU_SETBORDER"), 
                            PririZa.Functions.rpLangString( 4580) /* _I"Set Border Attributes" */ , (this.LeftStyle >= 0) || (this.RightStyle >= 0) || 
                                            (this.TopStyle >= 0) || (this.BottomStyle >= 0)}));
                RuntimeVoFunctions.Functions.AAdd(aMenu, new __Array( new __Usual[] {
                            PririZa.Functions.rpLangString( 4616) /* _I"Background Shadow" */ , 
                            new __Symbol( "MENU_SETSHADOW"), 
                            PririZa.Functions.rpLangString( 4617) /* _I"Set Shadow Attributes" */ , this.ShadowBackStyle != -2}));
                RuntimeVoFunctions.Functions.AAdd(aMenu, new __Array( new __Usual[] {
                            PririZa.Functions.rpLangString( 4751) /* _I"Print When" */ , 
                            new __Symbol( "MENU_SETPRINTWHEN"), 
                            PririZa.Functions.rpLangString( 4752) /* _I"Specify When to Print" */ , !RuntimeVoFunctions.Functions.Empty(PrintWhenExp)}));

                return aMenu;
            }
        }

        /// <summary>Access method for propery ObjType</summary>
        public virtual int ObjType
        {
            get
            {
                return 5;
            }
        }

        /// <summary>Method PaintSelected</summary>
        public unsafe virtual bool PaintSelected(cHDC oDC, int nYOffset, bool lFocused)
        {
            // An unselected object draws nothing and still returns true.
            if (!this.Selected)
            {
                return true;
            }

            // Handles are outlined with the black stock pen and filled white when the view has
            // focus, light gray otherwise.
            oDC.SelectStockObject(Win32.BLACK_PEN);
            oDC._SetTextColor(0);
            if (lFocused)
            {
                oDC.SelectStockObject(Win32.WHITE_BRUSH);
            }
            else
            {
                oDC.SelectStockObject(Win32.LTGRAY_BRUSH);
            }

            int nLeft = this.AbsLeft;
            int nTop = this.AbsTop + nYOffset;
            int nRight = this.AbsRight;
            int nBottom = this.AbsBottom + nYOffset;
            int nCenterX = (nRight - nLeft) / 2;
            int nCenterY = (nBottom - nTop) / 2;
            // Draws eight squares at the same centres HitStretchPoint tests, shifted down by
            // nYOffset, each grown by one device pixel on the right and bottom as the fills in
            // Paint are.
            Win32.Rectangle(oDC.hDC, nLeft - 45, nTop - 45, 
                nLeft + 45 + oDC.nLogPixelPerDevPixelX, nTop + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nLeft + nCenterX - 45, nTop - 45, 
                nLeft + nCenterX + 45 + oDC.nLogPixelPerDevPixelX, nTop + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nRight - 45, nTop - 45, 
                nRight + 45 + oDC.nLogPixelPerDevPixelX, nTop + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nRight - 45, nTop + nCenterY - 45, 
                nRight + 45 + oDC.nLogPixelPerDevPixelX, nTop + nCenterY + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nRight - 45, nBottom - 45, 
                nRight + 45 + oDC.nLogPixelPerDevPixelX, nBottom + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nLeft + nCenterX - 45, nBottom - 45, 
                nLeft + nCenterX + 45 + oDC.nLogPixelPerDevPixelX, nBottom + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nLeft - 45, nBottom - 45, 
                nLeft + 45 + oDC.nLogPixelPerDevPixelX, nBottom + 45 + oDC.nLogPixelPerDevPixelY);

            Win32.Rectangle(oDC.hDC, nLeft - 45, nTop + nCenterY - 45, 
                nLeft + 45 + oDC.nLogPixelPerDevPixelX, nTop + nCenterY + 45 + oDC.nLogPixelPerDevPixelY);
            return true;
        }

        /// <summary>Method PrintEnd</summary>
        public virtual bool PrintEnd(rpPrinter oPrinter)
        {
            return true;
        }

        /// <summary>Method Select</summary>
        public virtual cBoundingBox Select(bool lValue, cBoundingBox oBB)
        {
            // When selecting, Selected is set before FullBoundingBox is read, so the returned area
            // includes the handles. When deselecting, Selected is still true at that point, so the
            // area still covers the handles being removed. Selected takes lValue only afterwards.
            if (lValue)
            {
                Selected = lValue;
            }

            // A null oBB starts a new area; otherwise this object's full box is passed to
            // oBB.Join, so several objects can be gathered into one area.
            if (oBB == null)
            {
                oBB = FullBoundingBox;
            }
            else
            {
                oBB.Join(FullBoundingBox);
            }
            Selected = lValue;

            return oBB;
        }

        /// <summary>Method SetBackground</summary>
        public virtual void SetBackground(__Usual nRGBBackColor, __Usual nBackStyle)
        {
            // NIL arguments keep the current background values. A BackStyle of -2 turns the fill
            // off in Paint and Print.
            RuntimeVoFunctions.Functions.Default(ref nRGBBackColor, this.BackColor);
            RuntimeVoFunctions.Functions.Default(ref nBackStyle, this.BackStyle);
            BackColor = (uint)nRGBBackColor;
            BackStyle = (int)nBackStyle;
        }

        /// <summary>Method SetBorder</summary>
        public virtual void SetBorder(__Usual nLT, __Usual nLS, __Usual oLC, __Usual nTT, __Usual nTS, __Usual oTC,
            __Usual nRT, __Usual nRS, __Usual oRC, __Usual nBT, __Usual nBS, __Usual oBC, __Usual lRound, __Usual nEW, __Usual nEH)
        {
            // Every NIL argument defaults to the current value, so a caller can change one side
            // without restating the others.
            RuntimeVoFunctions.Functions.Default(ref nLT, this.LeftThickness);
            RuntimeVoFunctions.Functions.Default(ref oLC, this.LeftColor);
            RuntimeVoFunctions.Functions.Default(ref nLS, this.LeftStyle);
            RuntimeVoFunctions.Functions.Default(ref nTT, this.TopThickness);
            RuntimeVoFunctions.Functions.Default(ref oTC, this.TopColor);
            RuntimeVoFunctions.Functions.Default(ref nTS, this.TopStyle);
            RuntimeVoFunctions.Functions.Default(ref nRT, this.RightThickness);
            RuntimeVoFunctions.Functions.Default(ref oRC, this.RightColor);
            RuntimeVoFunctions.Functions.Default(ref nRS, this.RightStyle);
            RuntimeVoFunctions.Functions.Default(ref nBT, this.BottomThickness);
            RuntimeVoFunctions.Functions.Default(ref nBS, this.BottomStyle);
            RuntimeVoFunctions.Functions.Default(ref oBC, this.BottomColor);
            RuntimeVoFunctions.Functions.Default(ref lRound, this.Rounded);
            RuntimeVoFunctions.Functions.Default(ref nEW, this.EllipseWidth);
            RuntimeVoFunctions.Functions.Default(ref nEH, this.EllipseHeight);

            // The style is assigned inside the test. A negative style also forces that side's
            // thickness to 0, so a hidden side adds no half-thickness to the shadow, the hit box
            // or the print edges. The side's color is stored either way.
            if ((LeftStyle = (int)nLS) >= 0)
            {
                LeftThickness = (int)nLT;
            }
            else
            {
                LeftThickness = 0;
            }
            LeftColor = (uint)oLC;
            if ((TopStyle = (int)nTS) >= 0)
            {
                TopThickness = (int)nTT;
            }
            else
            {
                TopThickness = 0;
            }
            TopColor = (uint)oTC;
            if ((RightStyle = (int)nRS) >= 0)
            {
                RightThickness = (int)nRT;
            }
            else
            {
                RightThickness = 0;
            }
            RightColor = (uint)oRC;            
            if ((BottomStyle = (int)nBS) >= 0)
            {
                BottomThickness = (int)nBT;
            }
            else
            {
                BottomThickness = 0;
            }
            BottomColor = (uint)oBC;

            // Rounded and the ellipse size are taken as given. While Rounded is set, Paint and
            // Print use only the left side's pen for the outline.
            Rounded = (bool)lRound;
            EllipseWidth = (int)nEW;
            EllipseHeight = (int)nEH;
        }

        /// <summary>Method SetFont</summary>
        public virtual bool SetFont(cFont oFont, uint nColor)
        {
            // Not applicable (no text in us)
            return true;
        }
	}
}
