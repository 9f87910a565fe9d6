/*
 * Defines a text object for a report: fixed text drawn inside a borderless rectangle, with its own
 * font, colour and alignment. The text lives in unmanaged ANSI memory behind TextValue, which
 * every reader and writer goes through, including Clone, printing, painting, sizing and both
 * storage formats. Print and Paint draw the rectangle through the base class, then the text inside
 * it. A derived field can pass cReserved to replace the stored text. Saving writes this object's
 * own record before the rectangle's, in binary or XML, and the import methods read the two back in
 * that order.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using RT = VulcanRTFuncs.Functions;
using RddFunctions = PririZa.Functions;
using DesignerFunctions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3 {

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpFixedField : rpRectangle {
        /// <summary>
        /// Ids of language strings for rpLangString, used in Attributes and MenuOptions.
        /// </summary>
        private const uint rpLANGSTR_FIXEDFIELD = 4900;
        private const uint rpLANGSTR_TEXTALIGNMENT = 4625;
        private const uint rpLANGSTR_TEXTALIGNMENT_TIP = 4626;
        private const uint rpLANGSTR_AUTOSIZE = 4573;
        private const uint rpLANGSTR_AUTOSIZE_TIP = 4574;
        private const uint rpLANGSTR_SETFONT = 4597;
        private const uint rpLANGSTR_SETFONT_TIP = 4598;
        /// <summary>
        /// Load state passed on to the base class by InitExpressions and ImportCfg, whatever state
        /// they receive.
        /// </summary>
        private const int rpRUNTIME_REPORT = 4134;
        private const int rpFIXEDFIELDOBJ = 8;

        #region Fields
        /// <summary>
        /// Unmanaged ANSI copy of the text from StringToHGlobalAnsi; only the TextValue setter
        /// allocates or frees it.
        /// </summary>
        public unsafe void* pBuffer;
        /// <summary>
        /// Character count of the string last stored, used as the read length by the getter.
        /// </summary>
        protected int nBufferLen;
        protected cFont oFont;
        protected uint nFontColor;
        public uint Alignment;
        #endregion

        /// <summary>(oOwner, oOrigin, oSize): a fixed text without border, in the designer's default font.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpFixedField(params __Usual[] args) : base(args) {
            // Style -1 and thickness 0 on every side give the field no border.
            LeftStyle = TopStyle = RightStyle = BottomStyle = -1;
            LeftThickness = TopThickness = RightThickness = BottomThickness = 0;
            oFont = new cFont(new __Usual[0]);
            // When the designer has a default font, the field takes a private copy of it through
            // SetFont; otherwise it falls back to Arial.
            if (DesignerFunctions.oDefaultFont != null) {
                SetFont(DesignerFunctions.oDefaultFont, DesignerFunctions.nDefaultFontColor);
            } else {
                oFont.FaceName = "Arial";
                oFont.Height = -200;    // 10 points in TWIPS
            }
            TextValue = "";
        }

        /// <summary>
        /// Conversions to and from the runtime's __Usual type, so the object can go through untyped
        /// calls.
        /// </summary>
        public static implicit operator __Usual(rpFixedField o) { return __Usual.op_Implicit((object)o); }
        public static explicit operator rpFixedField(__Usual u) { return (rpFixedField)__Usual.ToObject(u); }

        /// <summary>The text, kept in the object's own buffer (pBuffer, nBufferLen characters).</summary>
        public virtual unsafe string TextValue {
            get { return pBuffer == null ? "" : Marshal.PtrToStringAnsi((System.IntPtr)pBuffer, nBufferLen); }
            // Frees the old buffer before allocating the new one; null is stored as an empty
            // string.
            set {
                if (pBuffer != null) {
                    Marshal.FreeHGlobal((System.IntPtr)pBuffer);
                }
                string cValue = value ?? "";
                pBuffer = (void*)Marshal.StringToHGlobalAnsi(cValue);
                nBufferLen = cValue.Length;
            }
        }

        /// <summary>A copy with its own text buffer and font (copy and paste), as rpText copies itself.</summary>
        public override unsafe object Clone() {
            rpFixedField oRet = (rpFixedField)base.Clone();
            oRet.SetFont(oFont, nFontColor);
            // Cleared so the setter below allocates a fresh buffer without freeing the pointer the
            // copy got from base.Clone.
            oRet.pBuffer = null;
            oRet.TextValue = TextValue;
            return oRet;
        }

        /// <summary>Prints the box (base) and the text inside its borders; the fields derived from this one
        /// pass their value (column title, summary, ...) as cReserved, which is printed in place of the text.</summary>
        public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved) {
            int nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, cReserved);
            // On a reprint only the base rectangle is output, and its bottom position is still
            // returned.
            if (lRePrint) {
                return nBottom;
            }
            DesignerFunctions.rpDrawTextLines(oDC.hDC, string.IsNullOrEmpty(cReserved) ? TextValue : cReserved, oFont, nFontColor,
                nPrintClientLeft + nXOffset, nPrintClientTop + nYOffset, nPrintClientRight + nXOffset, nPrintClientBottom + nYOffset, Alignment);
            return nBottom;
        }

        /// <summary>Paints the box (base) and the text inside it.</summary>
        public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved) {
            base.Paint(oDC, nYOffset, lFocused, lProof, lFakeBorder, cReserved);
            // The text area is inset by half of each border's thickness.
            DesignerFunctions.rpDrawTextLines(oDC.hDC, string.IsNullOrEmpty(cReserved) ? TextValue : cReserved, oFont, nFontColor,
                AbsLeft + LeftThickness / 2, AbsTop + TopThickness / 2 + nYOffset, AbsRight - RightThickness / 2, AbsBottom - BottomThickness / 2 + nYOffset, Alignment);
            return true;
        }

        public override void SetTextAlign(__Usual nAlignment) {
            // If nAlignment is NIL, the current alignment is kept.
            RT.Default(ref nAlignment, Alignment);
            Alignment = (uint)nAlignment;
        }

        public override cFont Font {
            get { return oFont; }
        }

        public override __Array Attributes {
            get {
                __Array n = base.Attributes;
                // Adds three lines to the base attribute list: the text, the font description and
                // the translated alignment.
                RT.AAdd(n, RddFunctions.rpLangString(rpLANGSTR_FIXEDFIELD) + " = " + TextValue);	// Selected Fixed Text Field:
                RT.AAdd(n, DesignerFunctions.DOFontAttributes(oFont, nFontColor));
                RT.AAdd(n, RddFunctions.rpLangString(rpLANGSTR_TEXTALIGNMENT) + " = " + DesignerFunctions.TranslateAlign(Alignment));
                return n;
            }
        }

        public override unsafe bool AutoSize(void* hDC, int nMaxWidth, cFont oAltFont) {
            cDimension oSize;
            string cStr;
            int nWidth;
            int nHeight;
            // Without an alternative font the field's own font is measured, and its resource is
            // released at the end.
            if (ReferenceEquals(oAltFont, null)) {
                oAltFont = oFont;
            }
            cStr = TextValue;
            // An empty text is measured as a fixed sample string, so the box still gets a usable
            // size.
            if (cStr == "") {
                cStr = "Dana Example";
            }
            oSize = DesignerFunctions.rpCalcTextSize(hDC, cStr, oAltFont, nMaxWidth);
            if (!ReferenceEquals(oSize, null) && oSize.Height > 0) {
                // Adds both side borders and a 90-twip margin to the measured width.
                nWidth = oSize.Width + LeftThickness + RightThickness + 90;
                // Keeps the number of whole text lines that fit, with at least one. Example: line
                // height 240, no borders and AbsHeight 480 give 2 × 240 + 90 = 570.
                nHeight = (int)(RT.Max(1, (AbsHeight - TopThickness - BottomThickness) / oSize.Height) * oSize.Height + TopThickness + BottomThickness + 90);
                // * Adjust clipped extra spaces at the end of a text line, since device oriented
                // fonts will add an extra space at the end of a string (MS-Windows)
                // This was not visible in the Editor, but had effect on printouts
                nWidth = DesignerFunctions.DeviceX2TWIPS(DesignerFunctions.TWIPS2DeviceX(nWidth));
                // The round trip through device units snaps the size to the device grid.
                nHeight = DesignerFunctions.DeviceY2TWIPS(DesignerFunctions.TWIPS2DeviceY(nHeight));
                AbsWidth = nWidth;
                AbsHeight = nHeight;
            }
            if (ReferenceEquals(oFont, oAltFont)) {
                oFont._FreeResource();
            }
            return true;
        }

        public override XElement ExportCfg2Xml() {
            XElement oXml;
            oXml = base.ExportCfg2Xml("rpFixedField");
            oXml.Name = "FixedField";
            // Alignment is written as an attribute, while the text and font are written as child
            // elements.
            oXml.Add(new XAttribute("TextAlignment", Alignment.ToString()));
            oXml.Add(new XElement("TextValue", TextValue));
            oXml.Add(DesignerFunctions.FontExport2Xml(oFont, nFontColor));
            return oXml;
        }

        public override bool CanPerformEditAction(int nAction) {
            // Every edit action is refused.
            return false;
        }

        public override uint TextAlignment {
            get { return Alignment; }
        }

        public override bool ExportCfg(rpFileIO oFileIO) {
            string cData;
            cData = TextValue + "\u0001";
            cData += RT.Str(Alignment, 5, 0) + "\u0001";
            cData += DesignerFunctions.FontExport(oFont, nFontColor);
            // Record marker "02", then the data length as 5 characters, then the data. The
            // rectangle's own record follows.
            oFileIO.Write("02");
            oFileIO.Write(RT.Str((uint)cData.Length, 5, 0));
            oFileIO.Write(cData);
            base.ExportCfg(oFileIO);
            return true;
        }

        public override uint FontColor {
            get { return nFontColor; }
        }

        public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState) {
            // Passes rpRUNTIME_REPORT to the base in place of nState.
            return base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, rpRUNTIME_REPORT);
        }

        public override __Array MenuOptions {
            get {
                __Array n = base.MenuOptions;
                // Each entry holds a caption, a menu symbol, a tooltip and false.
                RT.AAdd(n, new __Array(new __Usual[] { RddFunctions.rpLangString(rpLANGSTR_AUTOSIZE), new __Symbol("MENU_AUTOSIZE"), RddFunctions.rpLangString(rpLANGSTR_AUTOSIZE_TIP), false }));
                RT.AAdd(n, new __Array(new __Usual[] { RddFunctions.rpLangString(rpLANGSTR_SETFONT), new __Symbol("MENU_SETFONT"), RddFunctions.rpLangString(rpLANGSTR_SETFONT_TIP), false }));
                RT.AAdd(n, new __Array(new __Usual[] { RddFunctions.rpLangString(rpLANGSTR_TEXTALIGNMENT), new __Symbol("MENU_SETTEXTALIGNMENT"), RddFunctions.rpLangString(rpLANGSTR_TEXTALIGNMENT_TIP), false }));
                return n;
            }
        }

        public override int ObjType {
            get { return rpFIXEDFIELDOBJ; }
        }

        public override bool SetFont(cFont oFont, uint nColor) {
            // The field gets a new cFont with the attributes copied, rather than holding the
            // caller's instance.
            this.oFont = new cFont();
            this.oFont._CopyAttributes(oFont);
            nFontColor = nColor;
            return true;
        }

        /// <summary>Reads back what ExportCfg writes: "02", the length (5), the text, its alignment and its font,
        /// then the rectangle's record.</summary>
        public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState) {
            // Any other marker rejects the record before anything is read into the field.
            if (oFileIO.Read(2) != "02") {
                return false;
            }
            string[] a = oFileIO.Read((int)RT.Val(oFileIO.Read(5))).Split(new char[] { '\u0001' }, 3);
            // With fewer than 3 parts the record is rejected before the field changes.
            if (a.Length < 3) {
                return false;
            }
            TextValue = a[0];
            Alignment = (uint)RT.Val(a[1]);
            string cFont = a[2];
            nFontColor = DesignerFunctions.FontImport(oFont, ref cFont);
            return base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, rpRUNTIME_REPORT);
        }

        public override bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState) {
            // The load state is set before the base import, which reads the rectangle's settings.
            RddFunctions.SetReportProState((uint)nLoadState);

            base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, nLoadState);

            TextValue = oXml.Attribute("TextValue")?.Value ?? oXml.Element("TextValue")?.Value ?? "";   // ExportCfg2Xml writes it as an element
            // A missing TextAlignment attribute gives alignment 0.
            Alignment = (uint)RT.Val(oXml.Attribute("TextAlignment") != null ? oXml.Attribute("TextAlignment").Value : "0");

            // Reads the Font element back into the existing font object and returns its colour.
            nFontColor = DesignerFunctions.FontImportFromXml(oFont, oXml.Element("Font"));
            return true;
        }
    }
}
