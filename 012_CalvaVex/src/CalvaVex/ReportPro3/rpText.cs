/*
 * A report text object: a rectangle with its borders switched off by default that holds a string,
 * a font, a color and an alignment. It draws the string inside its box on the designer screen
 * (Paint) and on the printer (Print). The string lives in unmanaged ANSI memory owned by the
 * object and is reached only through TextValue, whose setter frees the old block before it
 * allocates a new one. The object saves itself as a length-prefixed text record
 * (ExportCfg/ImportCfg) or as XML (ExportCfg2Xml/ImportCfgFromXml), in each case after the
 * rectangle's own data. In-place editing runs between EditStart and EditEnd, and while it runs
 * Paint leaves the text to the edit control.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static WelnoRix.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpText : rpRectangle
    {
        /// <summary>
        /// Unmanaged ANSI copy of the text, allocated by the TextValue setter; nBufferLen holds its
        /// character count, and a null pointer reads as "".
        /// </summary>
        public unsafe void* pBuffer;
        protected int nBufferLen;
        protected cFont oFont;
        protected uint nFontColor;
        protected uint nTextAlignment;
        /// <summary>
        /// True between EditStart and EditEnd; Paint skips drawing the text while it is set, so the
        /// text doesn't show under the edit control.
        /// </summary>
        protected bool lEditing;

        /// <summary>(oOwner, oOrigin, oSize): a text without border, in the designer's default font.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpText(params __Usual[] args) : base(args)
        {
            // Style -1 and thickness 0 on all four sides give a text with no border, so Paint and
            // AutoSize inset the text by zero.
            LeftStyle = TopStyle = RightStyle = BottomStyle = -1;
            LeftThickness = TopThickness = RightThickness = BottomThickness = 0;
            oFont = new cFont(new __Usual[0]);
            // The designer's default font and color are copied when one is set; otherwise a fixed
            // face and height are used and nFontColor stays 0.
            if (WelnoRix.Functions.oDefaultFont != null)
            {
                SetFont(WelnoRix.Functions.oDefaultFont, WelnoRix.Functions.nDefaultFontColor);
            }
            else
            {
                oFont.FaceName = "Arial";
                oFont.Height = -200;    // 10 points in TWIPS
            }
            // Allocates the first buffer, so pBuffer is non-null from here on.
            TextValue = "";
        }

        public static implicit operator __Usual(rpText o) { return __Usual.op_Implicit((object)o); }
        public static explicit operator rpText(__Usual u) { return (rpText)__Usual.ToObject(u); }

        /// <summary>The text, kept in the object's own buffer (pBuffer, nBufferLen characters).</summary>
        public virtual unsafe string TextValue
        {
            get { return pBuffer == null ? "" : Marshal.PtrToStringAnsi((System.IntPtr)pBuffer, nBufferLen); }
            set
            {
                // Frees the previous block before replacing it, so each object holds one
                // allocation at a time.
                if (pBuffer != null)
                {
                    Marshal.FreeHGlobal((System.IntPtr)pBuffer);
                }
                // Null is stored as an empty string, so nBufferLen becomes 0 and the getter
                // returns "".
                string cValue = value ?? "";
                pBuffer = (void*)Marshal.StringToHGlobalAnsi(cValue);
                nBufferLen = cValue.Length;
            }
        }

        /// <summary>Prints the box (base) and then the text inside its borders; cReserved, when given,
        /// is printed in place of the text.</summary>
        public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            int nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, cReserved);
            // On a reprint only the box is printed again, and the bottom position from the base is
            // returned unchanged.
            if (lRePrint)
            {
                return nBottom;
            }
            // The text is drawn in the print client rectangle shifted by the offsets; a non-empty
            // cReserved replaces the stored text.
            WelnoRix.Functions.rpDrawTextLines(oDC.hDC, string.IsNullOrEmpty(cReserved) ? TextValue : cReserved, oFont, nFontColor,
                nPrintClientLeft + nXOffset, nPrintClientTop + nYOffset, nPrintClientRight + nXOffset, nPrintClientBottom + nYOffset, nTextAlignment);
            return nBottom;
        }

        /// <summary>Paints the box (base) and the text inside it (not while it is being edited in place).</summary>
        public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved)
        {
            base.Paint(oDC, nYOffset, lFocused, lProof, lFakeBorder, cReserved);
            if (!lEditing)
            {
                // The rectangle is inset by half of each border thickness, e.g. AbsLeft 100 with
                // LeftThickness 20 starts the text at 110; nYOffset shifts only the top and bottom
                // edges.
                WelnoRix.Functions.rpDrawTextLines(oDC.hDC, string.IsNullOrEmpty(cReserved) ? TextValue : cReserved, oFont, nFontColor,
                    AbsLeft + LeftThickness / 2, AbsTop + TopThickness / 2 + nYOffset, AbsRight - RightThickness / 2, AbsBottom - BottomThickness / 2 + nYOffset, nTextAlignment);
            }
            return true;
        }

        public override void SetTextAlign(__Usual nAlignment)
        {
            // Default replaces a NIL argument with the current alignment, so a call without a
            // value keeps the alignment as it is.
            Default(ref nAlignment, (__Usual)nTextAlignment);
            nTextAlignment = (uint)nAlignment;
        }

        public override uint FontColor
        {
            get { return nFontColor; }
        }

        public override cFont Font
        {
            get { return oFont; }
        }

        public override uint TextAlignment
        {
            get { return nTextAlignment; }
        }

        public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
        {
            // Passes the fixed state 4140 to the base in place of the caller's nState.
            return base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 4140);
        }

        public override __Array Attributes
        {
            get
            {
                __Array aRet;
                // Adds three display lines after the rectangle's attributes: the text, the font
                // description and the alignment name.
                aRet = base.Attributes;
                AAdd(aRet, (__Usual)(rpLangString(4900u) + " = " + TextValue));
                AAdd(aRet, (__Usual)DOFontAttributes(oFont, nFontColor));
                AAdd(aRet, (__Usual)(rpLangString(4625u) + " = " + TranslateAlign(nTextAlignment)));
                return aRet;
            }
        }

        public override int ObjType
        {
            get { return 6; }
        }

        public override XElement ExportCfg2Xml()
        {
            XElement oXml;
            // The base builds the element for class "rpText"; it is renamed to "Text" and gets the
            // text, the numeric alignment and a Font child, all of which ImportCfgFromXml reads
            // back.
            oXml = base.ExportCfg2Xml("rpText");
            oXml.Name = "Text";
            oXml.Add(new XAttribute("TextValue", TextValue));
            oXml.Add(new XAttribute("TextAlignment", nTextAlignment.ToString()));
            oXml.Add(FontExport2Xml(oFont, nFontColor));
            return oXml;
        }

        public override bool ExportCfg(rpFileIO oFileIO)
        {
            string cBuffer;
            base.ExportCfg(oFileIO);
            cBuffer = TextValue + "\u0001";
            cBuffer += Str(new __Usual[] { (__Usual)nTextAlignment, (__Usual)5, (__Usual)0 }) + "\u0001";
            cBuffer += FontExport(oFont, nFontColor);
            // Written after the base record: the marker "02", the buffer length as a 5-wide
            // number, then the buffer itself.
            oFileIO.Write("02");
            oFileIO.Write(Str(new __Usual[] { (__Usual)(uint)cBuffer.Length, (__Usual)5, (__Usual)0 }));
            oFileIO.Write(cBuffer);
            return true;
        }

        public override bool ImportCfgFromXml(
            XElement oXml,
            rpSection oSection,
            __VOFloat nXScale,
            __VOFloat nYScale,
            string cDfltPath,
            string cRptPath,
            string cDataDict,
            int nLoadState)
        {
            // Passes the fixed load state 4129 to the base, then reads the three values that
            // ExportCfg2Xml added.
            base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4129);
            TextValue = oXml.Attribute("TextValue").Value;
            nTextAlignment = (uint)Val(oXml.Attribute("TextAlignment").Value);
            nFontColor = FontImportFromXml(oFont, oXml.Element("Font"));
            return true;
        }

        /// <summary>Reads back what ExportCfg writes: the rectangle's record, then "02", the length (5) and the
        /// text, its alignment and its font.</summary>
        public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            // Returns false when the base record fails or the next two characters are not "02",
            // leaving the text unchanged.
            if (!base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4129) || oFileIO.Read(2) != "02")
            {
                return false;
            }
            string[] a = oFileIO.Read((int)Val(oFileIO.Read(5))).Split(new char[] { '\u0001' }, 3);
            // A record with fewer than two separators is rejected.
            if (a.Length < 3)
            {
                return false;
            }
            TextValue = a[0];
            nTextAlignment = (uint)Val(a[1]);
            string cFont = a[2];
            nFontColor = FontImport(oFont, ref cFont);
            return true;
        }

        public override bool SetFont(cFont oFont, uint nColor)
        {
            // Stores a fresh cFont filled by _CopyAttributes rather than the caller's instance;
            // the parameter shadows the field, hence this.oFont.
            this.oFont = new cFont(new __Usual[0]);
            this.oFont._CopyAttributes(oFont);
            this.nFontColor = nColor;
            return true;
        }

        public override __Array MenuOptions
        {
            get
            {
                __Array aRet;
                // Appends three entries to the base menu: autosize, font and text alignment, each
                // an array of a language string, a menu symbol, a second language string and
                // false.
                aRet = base.MenuOptions;
                //NOW THE LOCAL STUFF
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4573u), (__Usual)new __Symbol("MENU_AUTOSIZE"), (__Usual)rpLangString(4574u), (__Usual)false }));
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4597u), (__Usual)new __Symbol("MENU_SETFONT"), (__Usual)rpLangString(4598u), (__Usual)false }));
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4625u), (__Usual)new __Symbol("MENU_SETTEXTALIGNMENT"), (__Usual)rpLangString(4626u), (__Usual)false }));

                return aRet;
            }
        }

        public override unsafe bool AutoSize(void* hDC, int nMaxWidth, cFont oAltFont)
        {
            cDimension oDimension;
            int nWidth, nHeight;
            string cCaption;
            if (oAltFont == null)
            {
                oAltFont = oFont;
            }
            cCaption = TextValue;
            // An empty text is measured as a fixed sample caption so the box still gets a size.
            if (cCaption == "") { cCaption = "Dana Example"; }
            oDimension = rpCalcTextSize(hDC, cCaption, oAltFont, nMaxWidth);
            // When the measurement is missing or has zero height, the size is left unchanged.
            if (oDimension != null && oDimension.Height > 0)
            {
                nWidth = oDimension.Width + LeftThickness + RightThickness + 90;

                // Height keeps the number of text lines the inner height holds, at least one, plus
                // both borders and 90; e.g. inner height 400 with line height 200 gives 2 lines,
                // so 400 + borders + 90.
                nHeight = (int)(Max((__Usual)1, (__Usual)((AbsHeight - TopThickness -
                                    BottomThickness) / oDimension.Height)) *
                                    (__Usual)oDimension.Height +
                                    (__Usual)TopThickness + (__Usual)BottomThickness + (__Usual)90);

                //EXTRA FORCED SPACE FOR FONT SIZING EM SMALL

                nWidth = MapObjPixelX2DevicePixel(nWidth);
                // Both values are converted from object pixels to device pixels before they become
                // the new size.
                nHeight = MapObjPixelY2DevicePixel(nHeight);
                AbsWidth = nWidth;
                AbsHeight = nHeight;
            }
            //FREE TEMPORARY FONT

            if (oFont == oAltFont)
            {
                // Runs only when the font used for measuring was the object's own font.
                oFont._FreeResource();
            }
            return true;
        }

        public virtual unsafe bool EditStart(cMultiLineEdit oEdit)
        {
            // we need a copy of our font scaled to device
            cFont oDCFont;
            //force copy
            oDCFont = new cFont(new __Usual[0]);
            // The copy's height is converted from TWIPS to device units so the edit control shows
            // the text at screen size while oFont stays in TWIPS.
            oDCFont._CopyAttributes(oFont);
            oDCFont.Height = TWIPS2DeviceY(oFont.Height);

            oEdit.TextValue = TextValue;
            oEdit.TextColor = new cColor(new __Usual[] { (__Usual)nFontColor });
            oEdit.Font = oDCFont;
            // Set before the control is shown, so the next Paint leaves the text area to the edit
            // control.
            lEditing = true;
            SetWindowPos(oEdit.Handle(0u), (void*)1, 0, 0, 0, 0, 3u);
            oEdit.Show(1);
            oEdit.SetFocus();
            return true;
        }

        public virtual void EditEnd(cMultiLineEdit oEdit)
        {
            // Copies the edited text back through the setter, which replaces the buffer, and lets
            // Paint draw the text again.
            TextValue = oEdit.TextValue;
            lEditing = false;
        }

        public override unsafe object Clone()
        {
            rpText oRet;
            oRet = (rpText)base.Clone();
            if (oRet != null)
            {
                // Gives the clone its own copy of the font through SetFont.
                oRet.SetFont(oFont, nFontColor);
                // Clearing the pointer first stops the setter from freeing a pointer that
                // base.Clone may have carried over from this object, so the clone gets its own
                // buffer.
                oRet.pBuffer = null;
                oRet.TextValue = TextValue;
            }
            return oRet;
        }
    }
}
