/*
 * Prints a cross-tab section inside the box of an embedded-section object on a parent section,
 * using its own cursor rather than page coordinates. PrintInit fixes the output area from the
 * given left, top and height, prepares bands and groups, rewinds the data source and resets
 * variables. PrintPageBody then prints the background band once and the body band for each record.
 * It goes through BandWillFit and PrintBand, which share and advance nYPosition. A result of -1
 * means the box has no room left or a group header or footer could not be printed. In the
 * designer, SetFocus takes the editing area's size from the owner object's box.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using System.Xml.Linq;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static CalvaVex_Classmate_Function.Functions;
using Array = Vulcan.__Array;
using Functions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    [System.Runtime.InteropServices.StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpEmbeddedCTSection : rpCrossTabSection
    {
        /// <summary>
        /// The owner embedded-section object. It stays null when the constructor's third argument
        /// is missing, not an object, or not an rpEmbeddedSectionObj.
        /// </summary>
        public rpEmbeddedSectionObj oOwnerObj;

        /// <summary>
        /// Current print row inside the owner's box: PrintInit sets it to the box top, PrintBand
        /// advances it, and BandWillFit compares it with nPrintAreaLength.
        /// </summary>
        protected int nYPosition;

        /// <summary>
        /// Left edge passed as the X offset to every printed object; only PrintInit sets it.
        /// </summary>
        protected int nXPosition;

        /// <summary>(oReport, nType, oOwnerObj, oParent): the cross-tab section that the embedded-section object
        /// oOwnerObj prints, inside the section oParent.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oOwnerObj", "oParent" })]
        public rpEmbeddedCTSection(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, args != null && args.Length > 1 ? args[1] : __Usual._NIL, args != null && args.Length > 3 ? args[3] : __Usual._NIL })
        {
            // The owner is taken out separately because the base constructor receives only
            // arguments 0, 1 and 3.
            if (args != null && args.Length > 2 && IsObject(args[2]))
            {
                oOwnerObj = __Usual.ToObject(args[2]) as rpEmbeddedSectionObj;
            }
        }


        /// <summary>
        /// Get abstract section name
        /// </summary>
        public override String AbstractName
        {
            get
            {
                String cName;

                // Local Local assignments
                cName = "";

                // End of Local Local assignments
                cName = Chr(0xA7) + " " + Int2Str((int)SectionNo) + ": " + rpLangString(4850);
                return cName;
            }
        }

        /// <summary>
        /// Check if the band will fit. If not, skip to next section or new output
        /// area.
        /// </summary>
        public override Boolean BandWillFit(rpBand oBand)
        {
            // Local Code
            int nNewPosition;

            // A fixed-size band needs its declared height plus padding; any other band is measured
            // from its printable objects.
            if (oBand.lFixedSize)
            {
            	nNewPosition = oBand.nBandHeight + oBand.nBandPadding;
            }
            else
            {
                int nBandHeight;
                nBandHeight = 0;

                int nABObjBottom;
                uint nIndex1;
                // The largest AbsBottom among objects whose Ok2Print is true stands for the band
                // height, so a band with no printable object measures 0 before white space and
                // padding.
                for (nIndex1 = 1; nIndex1 <= ALen(oBand.aObjList); nIndex1++)
                {
                    rpRectangle oABackgroundObject;
                    oABackgroundObject = ((rpRectangle)(__Usual.ToObject(oBand.aObjList.__GetElement((int)nIndex1 - 1))));

                    // Local Code
                    if (oABackgroundObject.Ok2Print())
                    {
                    	nABObjBottom = oABackgroundObject.AbsBottom;
                    	if (nABObjBottom > nBandHeight)
                    	{
                    		nBandHeight = nABObjBottom;
                    	}
                    }
                }
                // For example, objects ending at 120 and 300, white space 20 and padding 10 need
                // 300 + 20 + 10 = 330.
                nNewPosition = (nBandHeight + oBand.nWhiteSpace) + oBand.nBandPadding;
            }
            // A band overflows only if it runs past nPrintAreaLength, the cursor has moved below
            // nStartY, and it needs space. For example, with an area ending at 1499, a cursor at
            // 1400 and a need of 150, 1550 > 1499 is an overflow. While the cursor is still at
            // nStartY, any band is accepted however tall.
            if ((((nYPosition + nNewPosition) > nPrintAreaLength) && (nYPosition > nStartY)) && (nNewPosition > 0))
            	{
            	// With no columns, or with columns printed across, an overflow is final. Otherwise
            	// SetNextPrintColumn gets a chance, and only its failure reports no fit.
            	if (((nColCount == 0) || lColPrintAcross) || (!(SetNextPrintColumn())))
            	{
            		return false;
            	}
            }
            return true;
        }

        /// <summary>
        /// Cause the Band to come to life: compute, intialize, or/and print
        /// the 1st object to to last object, and start any 3rd Party events.
        /// </summary>
        public override Boolean PrintBand(rpBand oBand, Boolean lProcessCols)
        {
            // Local Local declarations
            int oOldPosition;

            int nBandHeight;

            int nObjBottom;
            // End of Local Local declarations

            // Local Local assignments
            oOldPosition = nYPosition;

            nBandHeight = 0;
            // End of Local Local assignments

            // Local Code
            SetReportVariables();

            uint nIndex1;
            for (nIndex1 = 1; nIndex1 <= ALen(oBand.aObjList); nIndex1++)
            {
                rpRectangle oAPrintObject;
                oAPrintObject = ((rpRectangle)(__Usual.ToObject(oBand.aObjList.__GetElement((int)nIndex1 - 1))));

                // Local Code
                if (oAPrintObject.Ok2Print())
                {
                	// Each object prints at the section's cursor and returns its bottom, and the
                	// largest return becomes the band height.
                	nObjBottom = oAPrintObject.Print(oRpReport.oPrinter, nXPosition, nYPosition, nPrintAreaLength, false, "");
                	if (nObjBottom > nBandHeight)
                	{
                		nBandHeight = nObjBottom;
                	}
                }
            }
            // An empty band marked lSkipIfEmpty leaves the cursor alone. Otherwise the cursor
            // moves by the fixed height, or by the measured height plus white space. Padding is
            // counted only in BandWillFit.
            if ((!((nBandHeight == 0) && oBand.lSkipIfEmpty)))
            {
            	if (oBand.lFixedSize)
            	{
            		nYPosition += oBand.nBandHeight;
            	}
            	else
            	{
            		nYPosition += nBandHeight + oBand.nWhiteSpace;
            	}
            	// An eject sets the cursor to 9999999. The next BandWillFit then reports no room
            	// whenever the print area ends below that value and the band needs space.
            	if ((oBand.lForceEject) || (((oBand.bEjectWhenBlk != __Usual._NIL) && ((bool)(ExecuteCodeBlock(oBand.bEjectWhenBlk))))))
            	{
            		nYPosition = 9999999;
            	}
            }
            // Counts how many times the band printed for the current record; PrintPageBody repeats
            // the body band until this reaches nColsPerRec. The count rises even when the band was
            // skipped as empty.
            oBand.nPrintedOnRec = oBand.nPrintedOnRec + 1;
            oBand.lPrintPending = false;

            // In column mode, printing across returns to the start row when another column is
            // available. Otherwise, unless the label layout is USERDEFINED_REPORT, the cursor
            // becomes the start row plus TotalLabelHeight, replacing the advance and any eject set
            // above.
            if (((lProcessCols) && (nColCount != 0)))
            {
            	if (((lColPrintAcross) && (SetNextPrintColumn())))
            	{
            		nYPosition = oOldPosition;
            	}
            	else
            	{
            		if (cColLabelName != Functions.USERDEFINED_REPORT)
            		{
            			nYPosition = oOldPosition + TotalLabelHeight;
            		}
            	}
            }
            return true;
        }

        /// <summary> * Configure context menu for this section * </summary>
        public override Array MenuOptions
        {
            get
            {
                // Each entry is an array of caption, target object, action symbol and false, and
                // NIL entries act as separators. The data source's options are copied in between
                // the two section entries through AddOptionBlock2, which appends each one to
                // oBR.aOptions.
                ChartOptions oBR = new ChartOptions();
                oBR.aOptions = new Array();

                // Local Code

                AAdd(oBR.aOptions, new Array(new Object[] {rpLangString(4852), this, new __Symbol("MENU_ADDSECTION"), false}));
                AAdd(oBR.aOptions, __Usual._NIL);
                // With no data source, or one with no options, the two NIL separators end up next
                // to each other.
                if (oDataSource != null)
                {
                	Array aTmp;
                	aTmp = oDataSource.MenuOptions;
                	if (ALen(aTmp) != 0)
                	{
                        AEval( aTmp, new Codeblocks.AddOptionBlock2( oBR ) );
                	}
                }
                AAdd(oBR.aOptions, __Usual._NIL);
                AAdd(oBR.aOptions, new Array(new Object[] {rpLangString(4585), this, new __Symbol("MENU_CONFIGURECROSSTAB"), false}));
                return oBR.aOptions;
            }
        }

        /// <summary> * Returns true if the section is embedded * </summary>
        public override Boolean Embedded
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Initialize the print coordinates
        /// </summary>
        public override Boolean PrintInit(cPrinter oPrinter, int nLeft, int nTop, int nWidth, int nHeight)
        {
            // Local Code
            nXPosition = nLeft;
            nYPosition = nTop;
            // nPrintAreaLength is the last usable row; e.g. top 1000 and height 500 give 1499.
            nPrintAreaLength = (nYPosition + nHeight) - 1;
            oBkGndBand.PrintInit(oPrinter);
            Functions.BandsPrintInit(aBands, oPrinter);
            Functions.GroupsPrintInit(aGroups);
            lEOF = false;
            // Report and SECTION variables are set once before GoTop and again after it, so the
            // second pass runs with the data source rewound and lEOF updated.
            SetReportVariables();
            VariablesReset(aVars, new __Symbol("SECTION"));
            oDataSource.GoTop(oPrinter);
            // A data source is required here. If EOF is already true, PrintPageBody skips its
            // record loop and prints only the background band before PrintPostBody.
            lEOF = oDataSource.EOF;
            SetReportVariables();
            VariablesReset(aVars, new __Symbol("SECTION"));
            return true;
        }

        /// <summary>
        /// Export Configuration information specific to this Object
        /// </summary>
        public override Boolean ExportCfg(rpFileIO oFileIO, [Vulcan.Internal.DefaultParameterValue("", 0)] String cClassName)
        {
            if (Empty(cClassName))
            {
            	// An empty class name is replaced so the saved configuration names this class; a
            	// name passed by the caller is kept.
            	cClassName = "rpEmbeddedCTSection";
            }
            return base.ExportCfg(oFileIO, cClassName);
        }

        public override int PrintPageBody(cPrinter oPrinter)
        {
            // Local Local declarations
            rpBand oBand;
            // End of Local Local declarations

            // Local Local assignments
            oBand = oBodyBand;
            // End of Local Local assignments

            // Local Code
            int nIOCs = 0;

            // nStartY marks the top of this page's area; BandWillFit uses it to accept any band
            // while nothing has been printed below it.
            nStartY = nYPosition;
            nCol = 1;
            VariablesReset(aVars, new __Symbol("PAGE"));
            if (oBkGndBand.OK2Print())
            {
            	// The background band prints without column handling, then the cursor returns to
            	// nStartY so body bands start at the top of the same area.
            	PrintBand(oBkGndBand, false);
            }
            nYPosition = nStartY;

            while ((!lEOF))
            {
            	// A body band that fails OK2Print is not printed, but the record still advances.
            	if (oBand.OK2Print())
            	{
            		if ((nGroups != 0) && (!(PrintPendingGroupHeaders(oPrinter))))
            		{
            			return -1;
            		}
            		// Returning -1 here leaves the current record unadvanced and lEOF false.
            		if (!(BandWillFit(oBand)))
            		{
            			return -1;
            		}
            		VariablesUpdate(aVars, new __Symbol("BODYBAND"));
            		PrintBand(oBand, true);
            		// The loop stays on the same record until the band has printed nColsPerRec
            		// times. For example, nColsPerRec 3 prints it three times before SkipNext, and
            		// 0 or 1 prints it once.
            		if (oBand.nPrintedOnRec < nColsPerRec)
            		{
            			continue;
            		}
            	}
            	oBand.nPrintedOnRec = 0;
            	// lEOF becomes true once SkipNext fails. Group footers are checked after every
            	// advance, including the last one.
            	lEOF = (!(oDataSource.SkipNext(oPrinter)));
            	if (nGroups != 0)
            	{
            		this.ValidateGrouping();
            		if ((!(PrintPendingGroupFooters(oPrinter))))
            		{
            			return -1;
            		}
            	}
            	if ((!(lEOF)))
            	{
            		nIOCs++;
            		// With a yield rate of 50, the Quit flag is read every 51 records, and a set
            		// flag ends printing by throwing a wrapped exception with no inner object.
            		if (nIOCs > GetYieldRate())
            		{
            			if (oRpReport.oPrinter.Quit)
            			{
            				throw new Vulcan.Internal.VulcanWrappedException((object)null);
            			}
            			nIOCs = 0;
            		}
            	}
            }

            return PrintPostBody();
        }

        public override Boolean SetFocus()
        {
            // Local Code
            nPaperLength = oOwnerObj.AbsHeight;
            nPaperWidth = oOwnerObj.AbsWidth;
            this.CalcBandPosition();
            this.SetHScrollRange(false);
            this.SetVScrollRange(false);
            oDesigner.oTabBar.BkGndBtnEnabled = true;
            return true;
        }

        public override XElement ExportCfg2Xml([Vulcan.Internal.DefaultParameterValue("rpEmbeddedCTSection", 0)] String cClassName)
        {
            // The default already names this class; the check also covers an explicit empty
            // string.
            if (Empty(cClassName))
            {
            	cClassName = "rpEmbeddedCTSection";
            }
            return base.ExportCfg2Xml(cClassName); // Local Code
        }
 
    }
}
