/*
 * Supplies a report object that places an embedded section inside a band, a base exporter and an
 * ASCII text exporter, plus two codeblocks that sort rows by one column. rpEmbeddedSectionObj
 * holds its section in oSection and passes field tagging, expression setup, printing and config
 * export/import on to it. It also adds the section to the report's or designer's section lists and
 * removes it again on Destroy. rpExportASCII empties aText before the base ExportMF call and reads
 * it afterwards, so the runs ExtTextOut records in between become the page's text. It sorts those
 * runs by top with SortByColumnOneBlock and each row by left with SortByColumnZeroBlock, then
 * writes them as padded lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    sealed internal class SortByColumnOneBlock : global::Vulcan.Codeblock
    {
        /// <summary>
        /// Takes the two items being ordered from the block arguments; p[0] and p[1] must be
        /// arrays.
        /// </summary>
        public override __Usual Eval(params __Usual[] p)
        {
            return Compare(Codeblock._BlockArg(p, 0), Codeblock._BlockArg(p, 1));
        }

        private __Usual Compare(__Usual x, __Usual y)
        {
            // Returns true when x's element at index 1 is not greater than y's, which gives
            // ascending order; in rpExportASCII's aText rows index 1 is the top coordinate.
            return (__Usual)(((__Array)x).__GetElement(1) <= ((__Array)y).__GetElement(1));
        }

        /// <summary>
        /// base(2) sets up the block with two parameters.
        /// </summary>
        [DebuggerNonUserCode]
        internal SortByColumnOneBlock() : base(2) { }
    }
}

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    sealed internal class SortByColumnZeroBlock : global::Vulcan.Codeblock
    {
        public override __Usual Eval(params __Usual[] p)
        {
            return Compare(Codeblock._BlockArg(p, 0), Codeblock._BlockArg(p, 1));
        }

        private __Usual Compare(__Usual x, __Usual y)
        {
            // Same as SortByColumnOneBlock but compares index 0, the left coordinate of an aText
            // row, so a row's runs are placed left to right.
            return (__Usual)(((__Array)x).__GetElement(0) <= ((__Array)y).__GetElement(0));
        }

        [DebuggerNonUserCode]
        internal SortByColumnZeroBlock() : base(2) { }
    }
}

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpEmbeddedSectionObj : rpRectangle
    {
        /// <summary>
        /// The embedded section this object owns; null before GetSection or an import sets it, and
        /// again after a failed SelectSource or Destroy.
        /// </summary>
        public rpEmbeddedSection oSection;

        /// <summary>rpEmbeddedSectionObj(oOwner, oOrigin, oSize): the object in a band that holds an embedded section.</summary>
        [ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpEmbeddedSectionObj(params __Usual[] args) : base(args)
        {
        }

        public override void TagUsedFields(__Array aFlds, uint nFlds)
        {
            base.TagUsedFields(aFlds, nFlds);
            if (oSection != null)
            {
                // The parameters are replaced by the section's own field list, so the section tags
                // fields in its own array rather than the caller's.
                aFlds = oSection.Fields;
                nFlds = ALen(aFlds);
                oSection.TagUsedFields(aFlds, nFlds);
            }
        }

        public override bool CanPerformEditAction(int nAction)
        {
            // Paste is the only edit action allowed; cut, copy and delete all return false.
            if (nAction == rpEdit.Paste)
            {
                return true;
            }
            return false;
        }

        public override int ObjType
        {
            get
            {
                return rpObj.EmbeddedSection;
            }
        }

        /// <summary>
        /// Order matters here: the section leaves the report's list and is destroyed before
        /// base.Destroy runs, and the field is cleared so a second call skips this block.
        /// </summary>
        public override bool Destroy()
        {
            if (oSection != null)
            {
                rpReport oRpReport = oSection.oRpReport;
                __Array aSections = oRpReport.aSections;
                // AScan gives a 1-based position, or 0 when the section is not in the list, in
                // which case nothing is removed.
                uint nRecNo = AScan(aSections, oSection);
                if (nRecNo > 0)
                {
                    // ADel shifts later entries left and leaves an empty last slot, which ASize
                    // then cuts off, so the array shrinks by exactly one.
                    ADel(aSections, nRecNo);
                    ASize(aSections, ALen(aSections) - 1u);
                }
                if (oSection.oDesigner != null)
                {
                    oSection.oDesigner.Repaint();
                }
                oSection.Destroy(oRpReport.aNames);
                oSection = null;
            }

            return base.Destroy();
        }

        /// <summary>
        /// The element is built under the class name and then renamed; the section's XML becomes
        /// its child, which ImportCfgFromXml reads back as the first child element. oSection must
        /// be set.
        /// </summary>
        public override XElement ExportCfg2Xml()
        {
            XElement oXml;

            oXml = base.ExportCfg2Xml("rpEmbeddedSectionObj");
            oXml.Name = "EmbeddedSectionObj";

            oXml.Add(oSection.ExportCfg2Xml("rpEmbeddedSection"));
            return oXml;
        }

        public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            // A reprint returns 0 and draws neither the frame nor the section.
            if (lRePrint)
            {
                return 0;
            }
            int nRC = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, "");

            // The section is laid out in this object's client area shifted by the page offsets;
            // width and height come from the client edges, e.g. left 100 and right 600 give 500.
            oSection.PrintInit(oDC, nPrintClientLeft + nXOffset, nPrintClientTop + nYOffset, nPrintClientRight - nPrintClientLeft, nPrintClientBottom - nPrintClientTop);
            oSection.PrintPageBody(oDC);

            return nRC;
        }

        public override bool ExportCfg(rpFileIO oFileIO)
        {
            base.ExportCfg(oFileIO);
            // ImportCfg reads these two characters back right after base.ImportCfg, so the write
            // order here and the read order there must match.
            oFileIO.Write("01"); /* Object Subtype */
            oSection.ExportCfg(oFileIO, "");
            return true;
        }

        public virtual bool GetSection(cWindow oDsnr)
        {
            rpDesigner oDsgnr;
            // This local shadows the field: it is the designer's current section, which becomes
            // the parent of the new embedded section held in this.oSection.
            rpSection oSection;
            __Array aMenues;

            oDsgnr = (rpDesigner)oDsnr;
            oSection = oDsgnr.Section;
            this.oSection = new rpEmbeddedSection(oDsgnr.oRpReport, rpObj.EmbeddedSection, this, oSection);
            this.oSection.CalcBandPosition();
            // If the user does not pick a data source, the half-built section is destroyed and the
            // field cleared, so the object stays without a section.
            if (!this.oSection.SelectSource(oDsgnr, oDsgnr.oRpReport.cDataDict, oDsgnr.Names, true))
            {
                this.oSection.Destroy(oDsgnr.Names);
                this.oSection = null;
                return false;
            }

            aMenues = oDsgnr.Sections;
            uint nCount = ALen(aMenues);
            // The new section goes before a trailing summary section, otherwise at the end. With
            // five entries ending in a summary, nCount stays 5, the array grows to 6, AIns(5)
            // moves the summary to slot 6 and the new section takes slot 5. Without a summary,
            // nCount becomes 6 and the section fills the added last slot.
            if (!IsInstanceOf(__Usual.ToObject(aMenues.__GetElement((int)nCount - 1)), "RPSUMMARYSECTION"))
            {
                ++nCount;
            }

            ASize(aMenues, ALen(aMenues) + 1u);
            AIns(aMenues, nCount);
            aMenues.__SetElement(this.oSection, (int)nCount - 1);
            oDsgnr.Repaint();

            oDsgnr.ReportUpdated();

            return true;
        }

        public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
        {
            // The base is always called with state 0, whatever nState is.
            base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 0);
            if (this.oSection != null)
            {
                // The section's own fields and variables replace the ones passed in, so its
                // expressions compile against its own data.
                aFlds = this.oSection.Fields;
                nFlds = ALen(aFlds);
                aVars = this.oSection.Variables;
                nVars = ALen(aVars);
                this.oSection.InitExpressions(aFlds, nFlds, aVars, nVars);
            }
            return true;
        }

        public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            string cClass = "";
            int nFlag = 0;
            uint nCount = 0;
            rpReport oRpReport;
            Error oError;

            // 4120 is passed as the load state in place of nLoadState.
            base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4120);
            /* import object type */
            nFlag = (int)Val(oFileIO.Read(2));
            // After the two-character value comes a five-character length, then a class name of
            // exactly that many characters.
            nCount = (uint)Val(oFileIO.Read(5));
            cClass = oFileIO.Read((int)nCount);

            oRpReport = oSection.oRpReport;
            try
            {
                // The class is looked up by name in the CalvaVex.ReportPro3 namespace. Any
                // failure, such as an unknown name, is turned into an Error whose description is
                // rpLangString(4033) followed by the class name.
                this.oSection = (rpEmbeddedSection)(object)CreateInstance(String2Symbol("CalvaVex.ReportPro3." + cClass), oRpReport, 0, this, oSection);
            }
            catch
            {
                oError = new Error();
                oError.Description = rpLangString(4033) + cClass;
                throw oError;
            }

            // The section joins the report's section list before it loads its own settings;
            // Destroy removes it from this list again.
            AAdd(oRpReport.aSections, this.oSection);
            this.oSection.ImportCfg(oFileIO, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
            return true;
        }

        public override bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            string cClass = "";
            rpReport oRpReport;
            Error oError;

            base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4120);
            // An element with no children leaves oSection unset and still reports success.
            if (!oXml.HasElements)
            {
                return true;
            }
            List<XElement> aEmbeddedSectionElements;
            aEmbeddedSectionElements = new List<XElement>();
            aEmbeddedSectionElements.AddRange(oXml.Elements());
            // object type
            cClass = aEmbeddedSectionElements[0].Attribute("ClassName").Value;

            oRpReport = oSection.oRpReport;
            try
            {
                // Same creation and error path as ImportCfg, with the class name taken from the
                // first child's ClassName attribute.
                this.oSection = (rpEmbeddedSection)(object)CreateInstance(String2Symbol("CalvaVex.ReportPro3." + cClass), oRpReport, 0, this, oSection);
            }
            catch
            {
                oError = new Error();
                oError.Description = rpLangString(4033) + cClass;
                throw oError;
            }

            AAdd(oRpReport.aSections, this.oSection);
            this.oSection.ImportCfgFromXml(aEmbeddedSectionElements[0], nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
            return true;
        }
    }
}

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe partial class rpExportBase
    {
        public SelfPtr* sSelf;
        public string cFilename;
        /// <summary>
        /// File handle that WriteStream writes to and EndDoc closes.
        /// </summary>
        public void* hFile;

        protected GCHandle gch;

        public rpExportBase() { cFilename = ""; }

        /// <summary>
        /// Drawing hooks in this base do nothing and return true, so a subclass overrides only the
        /// calls it needs.
        /// </summary>
        public virtual bool ExtTextOut(int nLeft, int nTop, int nRight, int nBottom, string cString)
        {
            return true;
        }

        public virtual bool AdvancedOptions(cWindow oParent)
        {
            return false;
        }

        public virtual bool Ellipse(int nLeft, int nTop, int nRight, int nBottom)
        {
            return true;
        }

        public virtual bool ExportEmbeddedEMF(rpEMFStructGDI* sEMF)
        {
            return true;
        }

        /// <summary>
        /// Closes the file only when one is open and clears the handle, so a later call skips the
        /// close; Destroy runs in either case.
        /// </summary>
        public virtual bool EndDoc()
        {
            if (hFile != null)
            {
                FClose(hFile);
                hFile = null;
            }
            Destroy();
            return true;
        }

        /// <summary>
        /// Null here; rpExportASCII returns a list of description and wildcard pairs.
        /// </summary>
        public virtual __Array FileExtensionFilter
        {
            get
            {
                return null;
            }
        }

        public virtual bool HasAdvancedOptions
        {
            get
            {
                return false;
            }
        }

        public virtual bool LineTo(int nX, int nY)
        {
            return true;
        }

        public virtual bool MoveTo(int nX, int nY)
        {
            return true;
        }

        public virtual bool Polygon(uint nCount, int* pPoints)
        {
            return true;
        }

        public virtual bool SetAlignment(int nAlignment)
        {
            return true;
        }

        public virtual bool Polygon16(uint nCount, short* pPoints)
        {
            return true;
        }

        public virtual bool TextStart(int nLeft, int nTop, int nWidth, int nHeight)
        {
            return true;
        }

        public virtual bool Rectangle(int nLeft, int nTop, int nRight, int nBottom)
        {
            return true;
        }

        public virtual bool RoundRect(int nLeft, int nTop, int nRight, int nBottom, int nEllipseWidth, int nEllipseHeight)
        {
            return true;
        }

        public virtual bool SetBrush(void* hBrush)
        {
            return true;
        }

        public virtual bool SetFont(void* hFont)
        {
            return true;
        }

        public virtual bool SetPen(void* hPen)
        {
            return true;
        }

        public virtual bool SetTextColor(uint nRGB)
        {
            return true;
        }

        public virtual bool StretchDIB(int nX, int nY, int nWidth, int nHeight, _WINBITMAPINFO* sBMI, uint nBMIByteCount, byte* pImageBits, uint nImageByteCount, _winEMRSTRETCHDIBITS* sEmrStretchDibBits)
        {
            return true;
        }

        public virtual bool TextEnd()
        {
            return true;
        }

        public virtual bool TextLineBreak()
        {
            return true;
        }

        /// <summary>
        /// Writes the string through a converted buffer; the result is true only when the byte
        /// count FWrite3 reports equals the string's length.
        /// </summary>
        public virtual bool WriteStream(string cStream)
        {
            List<IntPtr> aUnicode = null;
            bool llRetVal;
            try
            {
                aUnicode = new List<IntPtr>();
                uint nLen = (uint)cStream.Length;
                llRetVal = FWrite3(hFile, (void*)new __Psz(CompilerServices.String2Psz(cStream, aUnicode)), nLen) == nLen;
            }
            finally
            {
                // Frees the buffers the conversion recorded in aUnicode, also when the write
                // throws.
                CompilerServices.String2PszRelease(aUnicode);
            }
            return llRetVal;
        }
    }
}

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe class rpExportASCII : rpExportBase
    {
        /// <summary>
        /// Width and height of one character cell in the coordinate units ExtTextOut receives; they
        /// map positions to text columns and rows.
        /// </summary>
        protected int nAvgCharWidth;
        protected int nAvgCharHeight;
        /// <summary>
        /// Current alignment, stored with each run: 2 means right, 1 center, anything else left.
        /// </summary>
        protected int nAlignment;
        /// <summary>
        /// One entry per text run: {left, top, right, alignment, text}. It exists only during
        /// ExportMF and is null otherwise.
        /// </summary>
        protected __Array aText;

        public rpExportASCII() : base()
        {
            this.nAvgCharWidth = 85;
            this.nAvgCharHeight = 230;
            this.nAlignment = 0;
        }

        public override bool ExtTextOut(int nLeft, int nTop, int nRight, int nBottom, string cString)
        {
            // The bottom coordinate is not kept; rows are grouped by top alone.
            AAdd(aText, new __Array(new __Usual[] { nLeft, nTop, nRight, nAlignment, cString }));
            return true;
        }

        public override bool Destroy()
        {
            aText = null;
            return base.Destroy();
        }

        public override bool SetAlignment(int nAlignment)
        {
            this.nAlignment = nAlignment;
            return true;
        }

        public override bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
        {
            uint nCount, nIndex;

            // A fresh list per page; the runs added during the base call below are this page's
            // text.
            aText = new __Array(new __Usual[0]);
            if (!base.ExportMF(sPED, hMetaFile, nPageNo))
            {
                return false;
            }

            nCount = ALen(aText);
            if (nCount == 0)
            {
                return true;
            }

            ASort(aText, __Usual._NIL, __Usual._NIL, new Codeblocks.SortByColumnOneBlock());
            __Array aLine = new __Array(new __Usual[0]);
            // Runs whose tops lie within half a character height below the first top of a line
            // join that line.
            int nMinHalfHeight = nAvgCharHeight / 2;
            int nNextMinLine = (int)(aText.__GetElement(new int[] { 0, 1 }) + nMinHalfHeight);
            int nNextLine;

            // Trace with height 230: tops 1000, 1050, 1300, 1800. Limit 1115, so 1000 and 1050
            // share a line. 1300 starts a new line with limit 1415. 1800 is beyond 1415 + 230, so
            // (1800 - 1415) / 230 = 1 blank line goes out before its line.
            for (nIndex = 1; nIndex <= nCount; nIndex++)
            {
                nNextLine = (int)aText.__GetElement(new int[] { (int)nIndex - 1, 1 });
                if (nNextLine > nNextMinLine)
                {
                    // The first run never triggers this, since its top is below its own limit, so
                    // aLine always holds at least one run here.
                    WriteRow(aLine);
                    if (nNextLine > nNextMinLine + nAvgCharHeight)
                    {
                        // more than one empty line
                        WriteStream(Replicate("\r\n", (uint)((nNextLine - nNextMinLine) / nAvgCharHeight)));
                    }
                    aLine = new __Array(new __Usual[0]);
                    nNextMinLine = nNextLine + nMinHalfHeight;
                }
                AAdd(aLine, aText.__GetElement((int)nIndex - 1));
            }

            // Flushes the last line, which the loop never writes itself.
            WriteRow(aLine);
            WriteStream("\r\n");
            WriteStream("\r\n"); // two new lines at the end of the page
            aText = null;
            return true;
        }

        public override __Array FileExtensionFilter
        {
            get
            {
                return new __Array(new __Usual[] { new __Array(new __Usual[] { "TXT", "*.TXT" }) });
            }
        }

        /// <summary>
        /// Builds one line by padding with spaces up to each run's target column. It returns false
        /// on an empty row after writing just a line break.
        /// </summary>
        public virtual bool WriteRow(__Array aRow)
        {
            uint nCount, nIndex;
            string cText = "";
            nCount = ALen(aRow);
            if (nCount == 0)
            {
                WriteStream("\r\n");
                return false;
            }

            // Runs are placed left to right; cText.Length is the column reached so far.
            ASort(aRow, __Usual._NIL, __Usual._NIL, new Codeblocks.SortByColumnZeroBlock());

            cText = "";
            int nType;

            int nCount2 = 0;
            for (nIndex = 1; nIndex <= nCount; nIndex++)
            {
                nType = (int)aRow.__GetElement(new int[] { (int)nIndex - 1, 3 });
                if (nType == 2) // right
                {
                    // Right-aligned text ends at column right / width. Right 2550 at width 85
                    // gives 30; with 14 characters already written and a 5-character text, 11
                    // spaces are added.
                    nCount2 = (int)(aRow.__GetElement(new int[] { (int)nIndex - 1, 2 }) / nAvgCharWidth) - cText.Length - ((string)aRow.__GetElement(new int[] { (int)nIndex - 1, 4 })).Length;
                }
                else if (nType == 1) // center
                {
                    // Centered text is centred on the run's midpoint. Left 850 and right 1530 give
                    // column 1190 / 85 = 14; a 5-character text on an empty line gets 14 - 0 - 2 =
                    // 12 spaces.
                    nCount2 = (int)((aRow.__GetElement(new int[] { (int)nIndex - 1, 0 }) + aRow.__GetElement(new int[] { (int)nIndex - 1, 2 })) / 2 / nAvgCharWidth) - cText.Length - (int)((uint)((string)aRow.__GetElement(new int[] { (int)nIndex - 1, 4 })).Length / 2u);
                }
                else // left
                {
                    // Left-aligned text starts at column left / width, e.g. 850 / 85 = 10.
                    nCount2 = (int)(aRow.__GetElement(new int[] { (int)nIndex - 1, 0 }) / nAvgCharWidth) - cText.Length;
                }
                // When runs overlap the padding is zero or negative, so the text is appended
                // directly and nothing is cut.
                if (nCount2 > 0)
                {
                    cText += Space((uint)nCount2);
                }
                cText += (string)aRow.__GetElement(new int[] { (int)nIndex - 1, 4 });
            }

            return WriteStream(cText + "\r" + "\n");
        }
    }
}

namespace CalvaVex.ReportPro3
{
	/// <summary>The edit actions that CanPerformEditAction is asked about (as the designer's edit menu numbers them).</summary>
	internal static class rpEdit
	{
		internal const int Cut = 1;
		/// <summary>
		/// Paste is the only action rpEmbeddedSectionObj.CanPerformEditAction accepts.
		/// </summary>
		internal const int Paste = 2;
		internal const int Delete = 3;
		internal const int Copy = 4;
	}

	/// <summary>The drawn object types (ObjType, CreateRpDrawObject).</summary>
	internal static class rpObj
	{
		/// <summary>
		/// Returned by rpEmbeddedSectionObj.ObjType and passed as the type when GetSection creates
		/// the section.
		/// </summary>
		internal const int EmbeddedSection = 7;
	}
}
