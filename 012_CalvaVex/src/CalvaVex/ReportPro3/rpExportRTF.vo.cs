/*
 * Turns a report's pages, replayed as drawing calls, into one RTF document. Pen, brush and font
 * state arrive through SetPen, SetBrush, SetFont and SetTextColor. It is held in unmanaged GDI
 * structures and two lookup arrays, and each drawing call (rectangle, ellipse, line, polygon,
 * bitmap, text) reads that state and writes an RTF fragment. Shapes are written as \shp groups,
 * with a \do drawing object as the \shprslt fallback. ExportMF opens a ".tmp" file on the first
 * page and writes the page layout, then section breaks for later pages. EndDoc must come last,
 * because only then are the font and colour tables complete; it writes them ahead of the temp
 * file's body into the final file.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using global::Vulcan;
    using global::Vulcan.VO;
    using global::CalvaVex.Classmate;
    using static global::VulcanRTFuncs.Functions;
    using static global::VeltaTro.Functions;
    using static global::CalvaVex_Classmate_Function.Functions;

    /// <summary>
    /// Keeps the current drawing state between calls, so the order of the Set* calls before a
    /// drawing call decides how that call looks. The native buffers allocated in the constructor
    /// are released only by Destroy.
    /// </summary>
    public unsafe class rpExportRTF : rpExportBase
    {
        /// <summary>
        /// Pen, brush and hatch style values as Windows GDI reports them through GetObject; they
        /// are compared against lopnStyle, lbStyle and lbHatch.
        /// </summary>
        private const uint PS_SOLID = 0;
        private const uint PS_DASH = 1;
        private const uint PS_DOT = 2;
        private const uint PS_DASHDOT = 3;
        private const uint PS_DASHDOTDOT = 4;
        private const uint PS_NULL = 5;
        private const uint PS_INSIDEFRAME = 6;
        private const uint BS_SOLID = 0;
        private const uint BS_HOLLOW = 1;
        private const uint BS_HATCHED = 2;
        private const int HS_HORIZONTAL = 0;
        private const int HS_VERTICAL = 1;
        private const int HS_FDIAGONAL = 2;
        private const int HS_BDIAGONAL = 3;
        private const int HS_CROSS = 4;
        private const int HS_DIAGCROSS = 5;
        private const int FW_NORMAL = 400;
        /// <summary>
        /// Values for nAlignment as passed to SetAlignment; any other value yields justified text
        /// in _RTFAlignment.
        /// </summary>
        private const int AlignLeft = 0;
        private const int AlignCenter = 1;
        private const int AlignRight = 2;

        /// <summary>
        /// Target path taken from cFilename on the first page; the page bodies go to this path plus
        /// ".tmp" until EndDoc joins them with the header.
        /// </summary>
        protected string cOutputFile = "";
        protected void* hOutput;
        /// <summary>
        /// Page size, margins and orientation of the current section, kept so a later page can
        /// detect a layout change.
        /// </summary>
        protected int nPaperWidth;
        protected int nPaperLength;
        protected bool lLandscape;
        protected int nLeftMargin;
        protected int nTopMargin;
        protected int nRightMargin;
        protected int nBottomMargin;
        protected int nAlignment;
        /// <summary>
        /// Distinct text colours in first-use order. A colour's 1-based position is its \cf number,
        /// which matches EndDoc's colour table, whose leading ";" is entry 0.
        /// </summary>
        protected __Array aColors;
        protected uint nCurrentColor;
        /// <summary>
        /// Distinct face names in first-use order; position i is written as font \f(i+3) both in
        /// the font table and in the text attributes.
        /// </summary>
        protected __Array aFonts;
        protected uint nCurrentFont;
        /// <summary>
        /// Unmanaged buffers overwritten by GetObject in SetFont, SetPen and SetBrush and freed in
        /// Destroy.
        /// </summary>
        protected _winLOGFONT* sLogFont;
        protected _winLOGPEN* sLogPen;
        protected _winLOGBRUSH* sLogBrush;
        /// <summary>
        /// Current point, set by MoveTo and LineTo and used as the start of the next LineTo; it is
        /// reset to 0,0 for each page.
        /// </summary>
        protected int nCurrentX;
        protected int nCurrentY;
        protected int nTextY;
        /// <summary>
        /// True between TextStart and TextEnd, while ExtTextOut appends to cTextBuffer instead of
        /// writing a paragraph at once.
        /// </summary>
        protected bool lInTextBlock;
        /// <summary>
        /// Frame position and width of the pending text paragraph, read by TextEnd.
        /// </summary>
        protected cBoundingBox oBB;
        protected string cTextBuffer = "";

        public rpExportRTF()
        {
            aColors = new __Array(new __Usual[0]);
            aFonts = new __Array(new __Usual[0]);
            // AllocHGlobal does not zero memory, so each buffer is cleared before any field is
            // read.
            sLogFont = (_winLOGFONT*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(_winLOGFONT));
            sLogPen = (_winLOGPEN*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(_winLOGPEN));
            sLogBrush = (_winLOGBRUSH*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(_winLOGBRUSH));
            *sLogFont = default(_winLOGFONT);
            // Default until SetFont is called: a height of 200 (taken as absolute) gives \sl-200
            // and \fs20 in _RTFFontAttributes.
            sLogFont->lfHeight = -200;
            sLogFont->lfWeight = FW_NORMAL;
            *sLogPen = default(_winLOGPEN);
            *sLogBrush = default(_winLOGBRUSH);
            // Hollow default brush, so shapes drawn before any SetBrush come out unfilled. The
            // zeroed pen has style PS_SOLID, width 0 and colour 0.
            sLogBrush->lbStyle = BS_HOLLOW;
            oBB = new cBoundingBox(new __Usual[0]);
        }

        /// <summary>The font of the text that follows: its face goes into the document's font table.</summary>
        public override bool SetFont(void* hFont)
        {
            // GetObject overwrites the whole shared LOGFONT, so all later text takes height,
            // weight, italic, underline and strike-out from it.
            GetObject(hFont, sizeof(_winLOGFONT), sLogFont);
            string cFace = System.Runtime.InteropServices.Marshal.PtrToStringAnsi((System.IntPtr)sLogFont->lfFaceName);
            // AScan returns the 1-based position of a known face, or 0. Only a new face is
            // appended, so repeated fonts share one table entry. For example, the first face set
            // becomes entry 1 and is written as \f4.
            if ((nCurrentFont = AScan(aFonts, cFace)) == 0)
            {
                AAdd(aFonts, cFace);
                nCurrentFont = ALen(aFonts);
            }
            return true;
        }

        /// <summary>Ends the document: its header (font and colour tables, which the pages filled) and the pages
        /// written so far go into the file chosen.</summary>
        public override bool EndDoc()
        {
            // The page file is closed first so its contents can be read back below. hFile is
            // reset, so a later ExportMF would open a fresh temp file.
            if (hFile != null)
            {
                FClose(hFile);
                hFile = null;
            }
            // The group opened here is closed by the single '}' written after the page body.
            string cHead = @"{\rtf1\ansi\deff3{\fonttbl";
            for (int i = 1; i <= (int)ALen(aFonts); i++)
            {
                // Example: the second face in aFonts becomes {\f5\fnil name;}, matching
                // \f(nCurrentFont + 3) in _RTFFontAttributes.
                cHead += @"{\f" + Int2Str(i + 3) + @"\fnil " + (string)aFonts.__GetElement(i - 1) + ";}";
            }
            cHead += @"}{\colortbl;";
            for (int i = 1; i <= (int)ALen(aColors); i++)
            {
                uint nRGB = (uint)aColors.__GetElement(i - 1);
                // The value is split as a Windows COLORREF with red in the low byte. For example,
                // 0x0000FF gives \red255\green0\blue0.
                cHead += @"\red" + Int2Str((int)(nRGB & 0xFF)) + @"\green" + Int2Str((int)((nRGB >> 8) & 0xFF)) + @"\blue" + Int2Str((int)((nRGB >> 16) & 0xFF)) + ";";
            }
            cHead += "}";
            // With no output name or no temp file, nothing is written, and base.EndDoc still runs.
            if (!string.IsNullOrEmpty(cOutputFile) && System.IO.File.Exists(cOutputFile + ".tmp"))
            {
                using (var oOut = System.IO.File.Create(cOutputFile))
                {
                    // The file is written in this order: header, the page bytes unchanged, then
                    // the brace that closes the header's \rtf1 group.
                    byte[] aHead = System.Text.Encoding.Default.GetBytes(cHead);
                    oOut.Write(aHead, 0, aHead.Length);
                    byte[] aBody = System.IO.File.ReadAllBytes(cOutputFile + ".tmp");
                    oOut.Write(aBody, 0, aBody.Length);
                    oOut.WriteByte((byte)'}');
                }
                // The temp file is deleted only after the final file has been written and closed.
                System.IO.File.Delete(cOutputFile + ".tmp");
            }
            return base.EndDoc();
        }

        /// <summary>
        /// All three buffers are freed together and nulled, so a second Destroy frees nothing. Set*
        /// or drawing calls after Destroy would dereference null pointers.
        /// </summary>
        public override bool Destroy()
        {
            if (sLogFont != null)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)sLogFont);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)sLogPen);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)sLogBrush);
                sLogFont = null;
                sLogPen = null;
                sLogBrush = null;
            }
            return base.Destroy();
        }

        /// <summary>
        /// Writes one rectangle, rounded when lRound is set, styled from the current pen and brush.
        /// The coordinates are used unchanged in both forms; the \do fallback stores a position and
        /// a size, nRight - nLeft by nBottom - nTop.
        /// </summary>
        public virtual bool _Rectangle(int nLeft, int nTop, int nRight, int nBottom, int nEllipseWidth,
                                       int nEllipseHeight, bool lRound)
        {
            string cStream;
            cStream = "";
            cStream += @"{\shp{\*\shpinst\shpbxmargin\shpbymargin\shpz0";
            cStream += @"\shpleft" + AllTrim(Str(nLeft));
            cStream += @"\shptop" + AllTrim(Str(nTop));
            cStream += @"\shpright" + AllTrim(Str(nRight));
            cStream += @"\shpbottom" + AllTrim(Str(nBottom));
            if (lRound)
            {
                cStream += @"{\sp {\sn ShapeType}{\sv 2}}";
            }
            else
            {
                cStream += @"{\sp {\sn ShapeType}{\sv 1}}";
            }
            // A null pen turns off the shape's outline. Otherwise the colour, the width
            // (lopnWidth.x times 635) and a dashing value chosen by pen style are written.
            if (sLogPen->lopnStyle == PS_NULL)
            {
                cStream += @"{\sp {\sn fLine}{\sv 0}}";
            }
            else
            {
                // lopnColor is written as one COLORREF number here, not split into channels.
                cStream += @"{\sp {\sn lineColor}{\sv " + AllTrim(Str(sLogPen->lopnColor)) + "}}";
                cStream += @"{\sp {\sn lineWidth}{\sv " + AllTrim(Str(sLogPen->lopnWidth.x * 635)) + "}}";
                cStream += @"{\sp {\sn lineDashing}{\sv ";
                if (sLogPen->lopnStyle == PS_DASH)
                {
                    cStream += "1}}";
                }
                else if (sLogPen->lopnStyle == PS_DOT)
                {
                    cStream += "6}}";
                }
                else if (sLogPen->lopnStyle == PS_DASHDOT)
                {
                    cStream += "3}}";
                }
                else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
                {
                    cStream += "4}}";
                }
                else if (sLogPen->lopnStyle == PS_SOLID || sLogPen->lopnStyle == PS_INSIDEFRAME)
                {
                    cStream += "0}}";
                }
            }
            // A hollow brush means no fill. Otherwise the brush colour is written and the fill
            // type follows the brush style: a hatched brush gets a fill picture chosen by lbHatch,
            // and any other style falls back to a plain fill.
            if (sLogBrush->lbStyle == BS_HOLLOW)
            {
                cStream += @"{\sp {\sn fFilled}{\sv 0}}";
            }
            else
            {
                cStream += @"{\sp {\sn fillColor}{\sv " + LTrim(Str(sLogBrush->lbColor)) + "}}";
                if (sLogBrush->lbStyle == BS_SOLID)
                {
                    cStream += @"{\sp {\sn fillType}{\sv 0}}";
                }
                else if (sLogBrush->lbStyle == BS_HATCHED)
                {
                    if (sLogBrush->lbHatch == HS_BDIAGONAL)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000003e0000001f0000008f000000c7000000e3000000f1000000f80000007c0000000400000007010100030000000000}}}";
                    }
                    else if (sLogBrush->lbHatch == HS_FDIAGONAL)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000007c000000f8000000f1000000e3000000c70000008f0000001f0000003e0000000400000007010100030000000000}}}";
                    }
                    else if (sLogBrush->lbHatch == HS_DIAGCROSS)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff0000000000fe0000007d000000bb000000d7000000ef000000d7000000bb0000007d0000000400000007010100030000000000}}}";
                    }
                    else if (sLogBrush->lbHatch == HS_HORIZONTAL)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff0000000000ff000000ff0000000000000000000000ff000000ff00000000000000000000000400000007010100030000000000}}}";
                    }
                    else if (sLogBrush->lbHatch == HS_VERTICAL)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff000000000033000000330000003300000033000000330000003300000033000000330000000400000007010100030000000000}}}";
                    }
                    else if (sLogBrush->lbHatch == HS_CROSS)
                    {
                        cStream += @"{\sp {\sn fillType}{\sv 1}}" +
                        @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000007f0000007f0000007f0000007f0000007f0000007f0000007f000000000000000400000007010100030000000000}}}";
                    }
                }
                else
                {
                    cStream += @"{\sp {\sn fillType}{\sv 0}}";
                }
            }
            // Closes \shpinst. The \shprslt group that follows repeats the figure as a \do drawing
            // object for readers that skip the shape.
            cStream += "}";
            cStream += @"{\shprslt";
            cStream += @"{\*\do\dobxmargin\dobymargin\dprect";
            cStream += @"\dpx" + AllTrim(Str(nLeft));
            cStream += @"\dpy" + AllTrim(Str(nTop));
            cStream += @"\dpxsize" + AllTrim(Str(nRight - nLeft));
            cStream += @"\dpysize" + AllTrim(Str(nBottom - nTop));
            if (lRound)
            {
                cStream += @"\dproundr";
            }
            // The fallback needs separate channels, so GetBValue, GetGValue and GetRValue split
            // the same COLORREF.
            cStream += @"\dplinecob" + AllTrim(Str(GetBValue(sLogPen->lopnColor)));
            cStream += @"\dplinecog" + AllTrim(Str(GetGValue(sLogPen->lopnColor)));
            cStream += @"\dplinecor" + AllTrim(Str(GetRValue(sLogPen->lopnColor)));
            if (sLogPen->lopnStyle == PS_DASH)
            {
                cStream += @"\dplinedash";
            }
            else if (sLogPen->lopnStyle == PS_DOT)
            {
                cStream += @"\dplinedot";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOT)
            {
                cStream += @"\dplinedado";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
            {
                cStream += @"\dplinedadodo";
            }
            else if (sLogPen->lopnStyle == PS_SOLID || sLogPen->lopnStyle == PS_INSIDEFRAME)
            {
                cStream += @"\dplinesolid";
            }
            else if (sLogPen->lopnStyle == PS_NULL)
            {
                cStream += @"\dplinehollow";
            }
            cStream += @"\dplinew" + AllTrim(Str(sLogPen->lopnWidth.x));
            cStream += @"\dpfillbgcb" + AllTrim(Str(GetBValue(sLogBrush->lbColor)));
            cStream += @"\dpfillbgcg" + AllTrim(Str(GetGValue(sLogBrush->lbColor)));
            cStream += @"\dpfillbgcr" + AllTrim(Str(GetRValue(sLogBrush->lbColor)));
            cStream += @"\dpfillfgcb255\dpfillfgcg255\dpfillfgcr255";
            // Fill pattern number for the fallback: 0 for hollow, 1 for solid and for any other
            // brush style, and one number per checked hatch style.
            cStream += @"\dpfillpat";
            if (sLogBrush->lbStyle == BS_HOLLOW)
            {
                cStream += "0";
            }
            else if (sLogBrush->lbStyle == BS_SOLID)
            {
                cStream += "1";
            }
            else if (sLogBrush->lbStyle == BS_HATCHED)
            {
                if (sLogBrush->lbHatch == HS_BDIAGONAL)
                {
                    cStream += "17";
                }
                else if (sLogBrush->lbHatch == HS_FDIAGONAL)
                {
                    cStream += "16";
                }
                else if (sLogBrush->lbHatch == HS_DIAGCROSS)
                {
                    cStream += "19";
                }
                else if (sLogBrush->lbHatch == HS_HORIZONTAL)
                {
                    cStream += "14";
                }
                else if (sLogBrush->lbHatch == HS_VERTICAL)
                {
                    cStream += "15";
                }
                else if (sLogBrush->lbHatch == HS_CROSS)
                {
                    cStream += "18";
                }
            }
            else
            {
                cStream += "1";
            }
            // Closes \do, \shprslt and \shp.
            cStream += "}}}";
            return WriteStream(cStream);
        }

        /// <summary>
        /// Delegates to _Rectangle with lRound set and reports success whatever _Rectangle returns;
        /// the ellipse sizes are passed on as given.
        /// </summary>
        public override bool RoundRect(int nLeft, int nTop, int nRight, int nBottom,
                                       int nEllipseWidth, int nEllipseHeight)
        {
            this._Rectangle(nLeft, nTop, nRight, nBottom, nEllipseWidth, nEllipseHeight, true);
            return true;
        }

        /// <summary>
        /// Builds the character formatting for a text run from the current LOGFONT, font index and
        /// colour index. The absolute lfHeight gives exact line spacing, and a tenth of it gives
        /// the \fs size: a height of -240 gives \sl-240 and \fs24. Font entry 2 gives \f5, and
        /// colour 0 (no SetTextColor yet) gives \cf0. A weight above 400 adds bold, and non-zero
        /// italic, underline or strike-out flags add their control words.
        /// </summary>
        public virtual string _RTFFontAttributes
        {
            get
            {
                int nLFfontheight;
                string cReturn;
                nLFfontheight = (int)Abs(sLogFont->lfHeight);
                cReturn = @"\sl-" + Int2Str(nLFfontheight);    // Zeilenabstand 100%
                nLFfontheight = nLFfontheight / 10;
                cReturn += @"\f" + Int2Str((int)(nCurrentFont + 3)) + @"\fs" + Int2Str(nLFfontheight);
                cReturn += @"\cf" + Int2Str((int)nCurrentColor);
                if (sLogFont->lfWeight > FW_NORMAL)
                {
                    cReturn += @"\b";
                }
                if (sLogFont->lfItalic != 0)
                {
                    cReturn += @"\i";
                }
                if (sLogFont->lfUnderline != 0)
                {
                    cReturn += @"\ul";
                }
                if (sLogFont->lfStrikeOut != 0)
                {
                    cReturn += @"\strike";
                }
                return cReturn;
            }
        }

        /// <summary>
        /// Maps nAlignment to the paragraph alignment control word that TextEnd writes before the
        /// buffered text.
        /// </summary>
        public virtual string _RTFAlignment
        {
            get
            {
                string cReturn;
                cReturn = "";
                if (nAlignment == AlignLeft)
                {
                    cReturn += @"\ql";
                }
                else if (nAlignment == AlignCenter)
                {
                    cReturn += @"\qc";
                }
                else if (nAlignment == AlignRight)
                {
                    cReturn += @"\qr";
                }
                else
                {
                    cReturn += @"\qj";
                }
                return cReturn;
            }
        }

        /// <summary>
        /// Writes an ellipse filling the given box, as _Rectangle does for rectangles, but with
        /// some differences. The outline colour, width and dashing are always written, and a null
        /// pen adds fLine 0 after them. The fill colour is written even for a hollow brush, and any
        /// hatch not checked earlier takes the final branch's picture. The shape is also placed
        /// behind the text.
        /// </summary>
        public override bool Ellipse(int nLeft, int nTop, int nRight, int nBottom)
        {
            string cStream;
            cStream = @"{\shp{\*\shpinst\shpbxmargin\shpbymargin";
            cStream += @"\shpleft" + Int2Str(nLeft);
            cStream += @"\shptop" + Int2Str(nTop);
            cStream += @"\shpright" + Int2Str(nRight);
            cStream += @"\shpbottom" + Int2Str(nBottom);
            cStream += @"{\sp{\sn ShapeType}{\sv 3}}";		/// Ellipse
            cStream += @"{\sp{\sn lineColor}{\sv " + Int2Str((int)sLogPen->lopnColor) + "}}";
            cStream += @"{\sp{\sn lineWidth}{\sv " + Int2Str(sLogPen->lopnWidth.x * 635) + "}}";
            cStream += @"{\sp{\sn lineDashing}{\sv ";
            if (sLogPen->lopnStyle == PS_DASH)
            {
                cStream += "1}}";
            }
            else if (sLogPen->lopnStyle == PS_DOT)
            {
                cStream += "6}}";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOT)
            {
                cStream += "3}}";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
            {
                cStream += "4}}";
            }
            else if (sLogPen->lopnStyle == PS_NULL)
            {
                cStream += @"0}}{\sp{\sn fLine}{\sv 0}}";
            }
            else
            {
                cStream += "0}}";
            }
            cStream += @"{\sp{\sn fillColor}{\sv " + Int2Str((int)sLogBrush->lbColor) + "}}";
            if (sLogBrush->lbStyle == BS_HOLLOW)
            {
                cStream += @"{\sp{\sn fFilled}{\sv 0}}";
            }
            else if (sLogBrush->lbStyle == BS_SOLID)
            {
                cStream += @"{\sp{\sn fillType}{\sv 0}}";
            }
            else if (sLogBrush->lbStyle == BS_HATCHED)
            {
                if (sLogBrush->lbHatch == HS_BDIAGONAL)
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000003e0000001f0000008f000000c7000000e3000000f1000000f80000007c0000000400000007010100030000000000}}}";
                }
                else if (sLogBrush->lbHatch == HS_FDIAGONAL)
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000007c000000f8000000f1000000e3000000c70000008f0000001f0000003e0000000400000007010100030000000000}}}";
                }
                else if (sLogBrush->lbHatch == HS_DIAGCROSS)
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff0000000000fe0000007d000000bb000000d7000000ef000000d7000000bb0000007d0000000400000007010100030000000000}}}";
                }
                else if (sLogBrush->lbHatch == HS_HORIZONTAL)
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff0000000000ff000000ff0000000000000000000000ff000000ff00000000000000000000000400000007010100030000000000}}}";
                }
                else if (sLogBrush->lbHatch == HS_VERTICAL)
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff000000000033000000330000003300000033000000330000003300000033000000330000000400000007010100030000000000}}}";
                }
                else
                {
                    cStream += @"{\sp{\sn fillType}{\sv 1}}" +
                    @"{\sp{\sn fillBlip}{\sv {\pict\picscalex-1\picscaley-1\piccropl0\piccropr0\piccropt0\piccropb0\picw0\pich0\picwgoal0\pichgoal0\wmetafile8\blipupi75 0100090000035800000000003600000000000400000003010800050000000b0200000000050000000c0208000800040000000701040036000000430f2000cc00000008000800000000000800080000000000280000000800000008000000010001000000000020000000890b0000890b00000200000002000000ffffff00000000007f0000007f0000007f0000007f0000007f0000007f0000007f000000000000000400000007010100030000000000}}}";
                }
            }
            else
            {
                cStream += @"{\sp{\sn fillType}{\sv 0}}";
            }
            cStream += @"{\sp{\sn fBehindDocument}{\sv 1}}";
            cStream += "}";
            cStream += @"{\shprslt";
            cStream += @"{\*\do\dobxmargin\dobymargin\dpellipse";
            cStream += @"\dpx" + Int2Str(nLeft);
            cStream += @"\dpy" + Int2Str(nTop);
            cStream += @"\dpxsize" + Int2Str(nRight - nLeft);
            cStream += @"\dpysize" + Int2Str(nBottom - nTop);
            cStream += @"\dplinecob" + Int2Str((int)GetBValue(sLogPen->lopnColor));
            cStream += @"\dplinecog" + Int2Str((int)GetGValue(sLogPen->lopnColor));
            cStream += @"\dplinecor" + Int2Str((int)GetRValue(sLogPen->lopnColor));
            if (sLogPen->lopnStyle == PS_DASH)
            {
                cStream += @"\dplinedash";
            }
            else if (sLogPen->lopnStyle == PS_DOT)
            {
                cStream += @"\dplinedot";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOT)
            {
                cStream += @"\dplinedado";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
            {
                cStream += @"\dplinedadodo";
            }
            else if (sLogPen->lopnStyle == PS_NULL)
            {
                cStream += @"\dplinehollow";
            }
            else
            {
                cStream += @"\dplinesolid";
            }
            cStream += @"\dplinew" + Int2Str(sLogPen->lopnWidth.x);
            cStream += @"\dpfillbgcb" + Int2Str((int)GetBValue(sLogBrush->lbColor));
            cStream += @"\dpfillbgcg" + Int2Str((int)GetGValue(sLogBrush->lbColor));
            cStream += @"\dpfillbgcr" + Int2Str((int)GetRValue(sLogBrush->lbColor));
            cStream += @"\dpfillfgcb255\dpfillfgcg255\dpfillfgcr255";
            // The same mapping as in _Rectangle, except that any unchecked hatch style gives 18.
            cStream += @"\dpfillpat";
            if (sLogBrush->lbStyle == BS_HOLLOW)
            {
                cStream += "0";
            }
            else if (sLogBrush->lbStyle == BS_SOLID)
            {
                cStream += "1";
            }
            else if (sLogBrush->lbStyle == BS_HATCHED)
            {
                if (sLogBrush->lbHatch == HS_BDIAGONAL)
                {
                    cStream += "17";
                }
                else if (sLogBrush->lbHatch == HS_FDIAGONAL)
                {
                    cStream += "16";
                }
                else if (sLogBrush->lbHatch == HS_DIAGCROSS)
                {
                    cStream += "19";
                }
                else if (sLogBrush->lbHatch == HS_HORIZONTAL)
                {
                    cStream += "14";
                }
                else if (sLogBrush->lbHatch == HS_VERTICAL)
                {
                    cStream += "15";
                }
                else
                {
                    cStream += "18";
                }
            }
            else
            {
                cStream += "1";
            }
            cStream += "}}}";
            return WriteStream(cStream);
        }

        /// <summary>
        /// Called once per page, with page numbers starting at 1. It resets the current point and
        /// the text state so nothing carries over between pages, opens the temp file on the first
        /// call and writes the layout before base.ExportMF handles the page's content.
        /// </summary>
        public override bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
        {
            string cStream;
            nCurrentX = 0;
            nCurrentY = 0;
            nTextY = 0;
            cTextBuffer = "";
            lInTextBlock = false;
            bool lBreakSection = false;
            // hFile is null only before the first page and after EndDoc has closed it.
            if (hFile == null)
            {
                // the pages go into a file of their own until EndDoc puts the header (font and colour tables) before them
                cOutputFile = cFilename;
                hFile = FCreate(cOutputFile + ".tmp", 0);
            }
            // Page 1 sets the document-wide paper size, margins and orientation, and stores them
            // for comparison with later pages.
            if (nPageNo == 1)
            {
                nPaperWidth = sPED->nPaperWidth;
                nPaperLength = sPED->nPaperLength;
                lLandscape = (bool)sPED->lLandscape;
                nLeftMargin = sPED->nLeftMargin;
                nTopMargin = sPED->nTopMargin;
                nRightMargin = sPED->nRightMargin;
                nBottomMargin = sPED->nBottomMargin;
                cStream = @"\viewkind1";
                cStream += @"\paperw" + Int2Str(nPaperWidth);
                cStream += @"\paperh" + Int2Str(nPaperLength);
                cStream += @"\margl" + Int2Str(nLeftMargin);
                cStream += @"\margt" + Int2Str(nTopMargin);
                cStream += @"\margr" + Int2Str(nRightMargin);
                cStream += @"\margb" + Int2Str(nBottomMargin);
                if (lLandscape)
                {
                    cStream += @"\landscape";
                }
                WriteStream(cStream);
            }
            else
            {
                // Each later page starts a new section. Section-level size and margins are written
                // only when any of the seven values differ from the stored ones, which then become
                // the new reference. For example, a landscape page after portrait pages writes
                // \sect with the new \pgwsxn, \pghsxn and \lndscpsxn.
                lBreakSection = false;
                cStream = @"\sect";
                if (nPaperWidth != sPED->nPaperWidth
                    || nPaperLength != sPED->nPaperLength
                    || lLandscape != (bool)sPED->lLandscape
                    || nLeftMargin != sPED->nLeftMargin
                    || nTopMargin != sPED->nTopMargin
                    || nRightMargin != sPED->nRightMargin
                    || nBottomMargin != sPED->nBottomMargin)
                {
                    nPaperWidth = sPED->nPaperWidth;
                    nPaperLength = sPED->nPaperLength;
                    lLandscape = (bool)sPED->lLandscape;
                    nLeftMargin = sPED->nLeftMargin;
                    nTopMargin = sPED->nTopMargin;
                    nRightMargin = sPED->nRightMargin;
                    nBottomMargin = sPED->nBottomMargin;
                    cStream += @"\pgwsxn" + Int2Str(nPaperWidth);
                    cStream += @"\pghsxn" + Int2Str(nPaperLength);
                    cStream += @"\marglsxn" + Int2Str(nLeftMargin);
                    cStream += @"\margtsxn" + Int2Str(nTopMargin);
                    cStream += @"\margrsxn" + Int2Str(nRightMargin);
                    cStream += @"\margbsxn" + Int2Str(nBottomMargin);
                    if (lLandscape)
                    {
                        cStream += @"\lndscpsxn";
                    }
                    // The group opened here after a layout change is closed once the page content
                    // has been written.
                    cStream += "{";
                    lBreakSection = true;
                }
                WriteStream(cStream);
            }
            // The result of the base call is ignored; ExportMF always reports true.
            base.ExportMF(sPED, hMetaFile, nPageNo);
            if (nPageNo > 1 && lBreakSection)
            {
                WriteStream("}");
            }
            return true;
        }

        /// <summary>
        /// Escapes the text for RTF and appends a space. Inside a text block, the run is added to
        /// cTextBuffer with the current font attributes and nothing is written yet. Outside a
        /// block, the given box becomes the frame and the run is written at once as its own
        /// positioned paragraph through TextEnd.
        /// </summary>
        public override bool ExtTextOut(int nLeft, int nTop, int nRight, int nBottom, string cString)
        {
            cString = WelnoRix.Functions.EscapeRtf(cString) + " ";
            if (lInTextBlock)
            {
                nTextY = nTop;
                cTextBuffer += "{" + _RTFFontAttributes + " " + cString + "}";
                return true;
            }
            if (!Empty(cString))
            {
                oBB.Left = nLeft;
                oBB.Top = nTop;
                oBB.Right = nRight;
                oBB.Bottom = nBottom;
                // AllTrim drops leading and trailing blanks, including the space added above, for
                // a run written on its own.
                cTextBuffer = "{" + _RTFFontAttributes + " " + AllTrim(cString) + "}";
                return TextEnd();
            }
            return true;
        }

        /// <summary>
        /// One filter entry, a description and a pattern, for choosing the output file.
        /// </summary>
        public override __Array FileExtensionFilter
        {
            get
            {
                return new __Array(new __Usual[] { new __Array(new __Usual[] { "RTF", "*.RTF" }) });
            }
        }

        /// <summary>
        /// Draws from the current point to nX,nY, which then becomes the new current point. The
        /// shape box must run from smaller to larger values, so a line going left or up is stored
        /// in a normalised box with a flip flag. For example, from 500,300 to 100,900 gives
        /// \shpleft100 and \shpright500 with fFlipH, and \shptop300 and \shpbottom900 without
        /// fFlipV.
        /// </summary>
        public override bool LineTo(int nX, int nY)
        {
            string cStream;
            cStream = @"{\shp{\*\shpinst\shpbxmargin\shpbymargin";
            if (nCurrentX < nX)
            {
                cStream += @"\shpleft" + Int2Str(nCurrentX);
                cStream += @"\shpright" + Int2Str(nX);
            }
            else
            {
                cStream += @"\shpleft" + Int2Str(nX);
                cStream += @"\shpright" + Int2Str(nCurrentX);
                cStream += @"{\sp{\sn fFlipH}{\sv 1}}";
            }
            if (nCurrentY < nY)
            {
                cStream += @"\shptop" + Int2Str(nCurrentY);
                cStream += @"\shpbottom" + Int2Str(nY);
            }
            else
            {
                cStream += @"\shptop" + Int2Str(nY);
                cStream += @"\shpbottom" + Int2Str(nCurrentY);
                cStream += @"{\sp{\sn fFlipV}{\sv 1}}";
            }
            cStream += @"{\sp{\sn ShapeType}{\sv 20}}";		/// Linie
            cStream += @"{\sp{\sn lineColor}{\sv " + Int2Str((int)sLogPen->lopnColor) + "}}";
            cStream += @"{\sp{\sn lineWidth}{\sv " + Int2Str(sLogPen->lopnWidth.x * 635) + "}}";
            cStream += @"{\sp{\sn lineDashing}{\sv ";
            if (sLogPen->lopnStyle == PS_DASH)
            {
                cStream += "1}}";
            }
            else if (sLogPen->lopnStyle == PS_DOT)
            {
                cStream += "6}}";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOT)
            {
                cStream += "3}}";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
            {
                cStream += "4}}";
            }
            else
            {
                cStream += "0}}";
            }
            cStream += @"{\sp{\sn fBehindDocument}{\sv 10}}";		// Shape wird hinter das Dokument gestellt
            cStream += "}";
            // The fallback takes both end points in drawing order, followed by the absolute
            // extents.
            cStream += @"{\shprslt{\*\do\dobxmargin\dobymargin\dpline";
            cStream += @"\dpptx" + Int2Str(nCurrentX);
            cStream += @"\dppty" + Int2Str(nCurrentY);
            cStream += @"\dpptx" + Int2Str(nX);
            cStream += @"\dppty" + Int2Str(nY);
            cStream += @"\dpxsize" + Int2Str((int)Abs(nX - nCurrentX));
            cStream += @"\dpysize" + Int2Str((int)Abs(nY - nCurrentY));
            cStream += @"\dplinecob" + Int2Str((int)GetBValue(sLogPen->lopnColor));
            cStream += @"\dplinecog" + Int2Str((int)GetGValue(sLogPen->lopnColor));
            cStream += @"\dplinecor" + Int2Str((int)GetRValue(sLogPen->lopnColor));
            if (sLogPen->lopnStyle == PS_DASH)
            {
                cStream += @"\dplinedash";
            }
            else if (sLogPen->lopnStyle == PS_DOT)
            {
                cStream += @"\dplinedot";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOT)
            {
                cStream += @"\dplinedado";
            }
            else if (sLogPen->lopnStyle == PS_DASHDOTDOT)
            {
                cStream += @"\dplinedadodo";
            }
            else if (sLogPen->lopnStyle == PS_NULL)
            {
                cStream += @"\dplinehollow";
            }
            else
            {
                cStream += @"\dplinesolid";
            }
            cStream += @"\dplinew" + Int2Str(sLogPen->lopnWidth.x) + "}";
            cStream += "}}";
            // The current point moves before the write, so it moves even if writing fails.
            MoveTo(nX, nY);
            return WriteStream(cStream);
        }

        public override bool MoveTo(int nX, int nY)
        {
            nCurrentX = nX;
            nCurrentY = nY;
            return true;
        }

        /// <summary>
        /// pPoints holds nCount x,y pairs. The first pass finds the bounding box, which becomes the
        /// shape box; the second writes each vertex relative to the box's top-left corner. For
        /// example, 100,200 300,200 200,400 gives a box from 100,200 to 300,400 and the vertices
        /// (0,0);(200,0);(100,200). With nCount 0 the box is 0,0,0,0 and the vertex list is empty.
        /// </summary>
        public override bool Polygon(uint nCount, int* pPoints)
        {
            string cStream;
            // A separate scan pointer is used, so the second pass starts again at the first point.
            int* pScan = pPoints;
            int nMinX = 0;
            int nMinY = 0;
            int nMaxX = 0;
            int nMaxY = 0;
            for (uint Ix = 1; Ix <= nCount; Ix++)
            {
                // The first point seeds all four bounds, so negative or large coordinates need no
                // sentinel values.
                if (Ix == 1 || pScan[0] < nMinX) nMinX = pScan[0];
                if (Ix == 1 || pScan[0] > nMaxX) nMaxX = pScan[0];
                if (Ix == 1 || pScan[1] < nMinY) nMinY = pScan[1];
                if (Ix == 1 || pScan[1] > nMaxY) nMaxY = pScan[1];
                pScan += 2;
            }
            cStream = @"{\shp{\*\shpinst\shpbxmargin\shpbymargin\shpz0";
            cStream += @"\shpleft" + Int2Str(nMinX);
            cStream += @"\shptop" + Int2Str(nMinY);
            cStream += @"\shpright" + Int2Str(nMaxX);
            cStream += @"\shpbottom" + Int2Str(nMaxY);
            cStream += @"{\sp{\sn ShapeType}{\sv 0}}";
            cStream += @"{\sp{\sn geoRight}{\sv " + Int2Str(nMaxX - nMinX) + "}}";
            cStream += @"{\sp{\sn geoBottom}{\sv " + Int2Str(nMaxY - nMinY) + "}}";
            cStream += @"{\sp{\sn fBehindDocument}{\sv 1}}"; /// Shape wird hinter das Dokument gestellt
            cStream += @"{\sp{\sn pVertices}{\sv 8;" + Int2Str((int)nCount) + ";";
            for (uint Ix = 1; Ix <= nCount; Ix++)
            {
                cStream += (Ix == 1 ? "" : ";") + "(" + Int2Str(*pPoints - nMinX) + ",";
                pPoints++;
                cStream += Int2Str(*pPoints - nMinY) + ")";
                pPoints++;
            }
            cStream += "}}}}";
            return WriteStream(cStream);
        }

        /// <summary>
        /// Stored for the next text paragraph; _RTFAlignment reads it when TextEnd writes.
        /// </summary>
        public override bool SetAlignment(int nAlignment)
        {
            this.nAlignment = nAlignment;
            return true;
        }

        public override bool Polygon16(uint nCount, short* pPoints)
        {
            return true;
        }

        /// <summary>
        /// Opens a text block: it sets the paragraph frame, clears the buffer and routes ExtTextOut
        /// into that buffer until TextEnd. The stored height gets half a font height extra only
        /// when the box is more than three font heights tall. With a font height of 200, a box of
        /// 500 stays 500 and a box of 1000 becomes 1100.
        /// </summary>
        public override bool TextStart(int nLeft, int nTop, int nWidth, int nHeight)
        {
            int nLFfontheight;
            nLFfontheight = (int)Abs(sLogFont->lfHeight);
            oBB.Left = nLeft;
            oBB.Top = nTop;
            oBB.Width = nWidth;
            oBB.Height = nHeight + (nHeight <= (nLFfontheight * 3) ? 0 : nLFfontheight / 2);
            lInTextBlock = true;
            nTextY = nTop;
            cTextBuffer = "";
            return true;
        }

        /// <summary>
        /// A plain rectangle; the ellipse sizes are passed as 0 and lRound is false.
        /// </summary>
        public override bool Rectangle(int nLeft, int nTop, int nRight, int nBottom)
        {
            return this._Rectangle(nLeft, nTop, nRight, nBottom, 0, 0, false);
        }

        /// <summary>
        /// GetObject copies the brush's style, colour and hatch into sLogBrush, so they apply to
        /// every shape drawn afterwards.
        /// </summary>
        public override bool SetBrush(void* hBrush)
        {
            GetObject(hBrush, sizeof(_winLOGBRUSH), sLogBrush);
            return true;
        }

        /// <summary>
        /// GetObject copies the pen's style, width and colour into sLogPen, so they apply to every
        /// later outline and line.
        /// </summary>
        public override bool SetPen(void* hPen)
        {
            GetObject(hPen, sizeof(_winLOGPEN), sLogPen);
            return true;
        }

        /// <summary>
        /// Uses the same lookup as the font table: AScan gives the 1-based position of a known
        /// colour or 0, and only a new colour is appended. For example, the first colour set gets
        /// index 1, is written as \cf1, and its table entry is the first one after the leading ";".
        /// </summary>
        public override bool SetTextColor(uint nRGB)
        {
            if ((nCurrentColor = AScan(aColors, nRGB)) == 0)
            {
                AAdd(aColors, nRGB);
                nCurrentColor = ALen(aColors);
            }
            return true;
        }

        /// <summary>
        /// Writes a device-independent bitmap as a picture shape spanning nX,nY to
        /// nX+nWidth,nY+nHeight, behind the text and without outline or fill. \picw and \pich take
        /// the bitmap's own size from its header, while \picwgoal and \pichgoal take the target
        /// size.
        /// </summary>
        public override bool StretchDIB(int nX, int nY, int nWidth, int nHeight,
                                        _WINBITMAPINFO* sBMI, uint nBMIByteCount,
                                        byte* pImageBits, uint nImageByteCount, _winEMRSTRETCHDIBITS* sEmrStretchDibBits)
        {
            string cStream;
            cStream = @"{\shp{\*\shpinst\shpbxmargin\shpbymargin\shpz0";
            cStream += @"\shpleft" + Int2Str(nX);
            cStream += @"\shptop" + Int2Str(nY);
            cStream += @"\shpright" + Int2Str(nX + nWidth);
            cStream += @"\shpbottom" + Int2Str(nY + nHeight);
            cStream += @"{\sp{\sn fBehindDocument}{\sv 1}}";
            cStream += @"{\sp{\sn ShapeType}{\sv 75}}";
            cStream += @"{\sp{\sn fLine}{\sv 0}}";
            cStream += @"{\sp{\sn fFilled}{\sv 0}}";
            cStream += @"{\sp{\sn fillType}{\sv 0}}";
            cStream += @"{\sp{\sn fillBlip}{\sv  0}}";
            cStream += @"{\sp{\sn pib}{\sv ";
            cStream += @"{\pict\dibitmap0";
            cStream += @"\picw" + Int2Str(sBMI->bmiHeader.biWidth);
            cStream += @"\pich" + Int2Str(sBMI->bmiHeader.biHeight);
            cStream += @"\picwgoal" + Int2Str(nWidth);
            cStream += @"\pichgoal" + Int2Str(nHeight);
            cStream += @"\wbmbitspixel" + Int2Str((int)sBMI->bmiHeader.biBitCount);
            cStream += @"\wbmplanes1";
            // \bin announces the exact count of raw bytes that follow, here header plus pixels.
            // The two FWrite3 calls must therefore follow directly, in this order and with these
            // counts.
            cStream += @"\bin" + Int2Str((int)(nImageByteCount + nBMIByteCount));
            if (!WriteStream(cStream))
            {
                return false;
            }
            // A short write returns false before any closing braces are written.
            if (FWrite3(hFile, sBMI, nBMIByteCount) != nBMIByteCount)
            {
                return false;
            }
            if (FWrite3(hFile, pImageBits, nImageByteCount) != nImageByteCount)
            {
                return false;
            }
            // Closes \pict, the pib value and property, \shpinst and \shp.
            cStream = "}}}}}";
            return WriteStream(cStream);
        }

        /// <summary>
        /// Writes the buffered text as one paragraph framed against the margins at the box's Left
        /// and Top, oBB.Width wide, with automatic height, then leaves text-block mode. The leading
        /// \par ends whatever paragraph came before, so the frame settings apply to this one.
        /// </summary>
        public override bool TextEnd()
        {
            string cStream;
            cStream = @"\par\pvmrg\phmrg";
            cStream += @"\posx" + Int2Str(oBB.Left);
            cStream += @"\posy" + Int2Str(oBB.Top);
            cStream += @"\absw" + Int2Str(oBB.Width);
            cStream += @"\absh0";
            cStream += _RTFAlignment;
            // The buffer holds one group per run, each carrying its own font and colour, so runs
            // with different formatting share the paragraph.
            cStream += cTextBuffer;
            cStream += @"\par";
            lInTextBlock = false;
            cTextBuffer = "";
            return WriteStream(cStream);
        }

        /// <summary>
        /// Adds a line break inside the buffered paragraph, wrapped in a group that carries the
        /// current font attributes.
        /// </summary>
        public override bool TextLineBreak()
        {
            cTextBuffer += "{" + _RTFFontAttributes + @"\line}";
            return true;
        }
    }
}
#pragma warning restore 1591
