/*
 * Prints an ordinary section inside the box of an embedded-section object, with its own cursor
 * rather than page coordinates. PrintInit takes the box's left, top and height, resets variables,
 * rewinds the data source and prepares the bands and groups. PrintPageBody prints the background
 * band, then one or more copies of the body band per record. BandWillFit stops it at the box's
 * bottom, and PrintBand moves nYPosition down. PrintPageBody returns -1 when the box is full or a
 * group band fails, and otherwise returns PrintPostBody's result. In the designer the editing area
 * is sized from the owner object, and the menu shows only the data source's options.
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
    public class rpEmbeddedSection : rpSection
    {

        /// <summary>(oReport, nType, oOwnerObj, oParent): the section that the embedded-section object oOwnerObj
        /// prints, inside the section oParent.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oOwnerObj", "oParent" })]
        public rpEmbeddedSection(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, args != null && args.Length > 1 ? args[1] : __Usual._NIL, args != null && args.Length > 3 ? args[3] : __Usual._NIL })
        {
            // Argument 2 is kept out of the base constructor, which gets report, type and parent.
            // Anything other than an rpEmbeddedSectionObj leaves oOwnerObj null.
            if (args != null && args.Length > 2 && IsObject(args[2]))
            {
                oOwnerObj = __Usual.ToObject(args[2]) as rpEmbeddedSectionObj;
            }
        }

        /// <summary>
        /// Typed overload that packs its four arguments into a __Usual array in the same order and
        /// hands them to the params constructor.
        /// </summary>
        internal rpEmbeddedSection(rpReport oReport, int nType, rpEmbeddedSectionObj oOwnerObj, rpSection oParent)
            : this(new __Usual[] { __Usual.op_Implicit((object)oReport), nType, __Usual.op_Implicit((object)oOwnerObj), __Usual.op_Implicit((object)oParent) })
        {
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
                cName = Chr(0xA7) + " " + Int2Str((int)SectionNo) + ": " + rpLangString(4849);
                return cName;
            }
        }

        /// <summary>
        /// Set by the constructor; SetFocus reads its AbsHeight and AbsWidth.
        /// </summary>
        protected rpEmbeddedSectionObj oOwnerObj;
        /// <summary>
        /// Print row inside the owner's box: set to the box top by PrintInit, advanced by
        /// PrintBand, and tested against nPrintAreaLength by BandWillFit.
        /// </summary>
        protected int nYPosition;
        /// <summary>
        /// X offset passed to each object's Print; only PrintInit changes it.
        /// </summary>
        protected int nXPosition;


        /// <summary>
        /// Check if the band will fit. If not, skip to next section or new output
        /// area.
        /// </summary>
        public override Boolean BandWillFit(rpBand oBand)
        {
            // Local Local declarations
            int nBandHeight;

            int nNewPosition;

            int nABObjBottom;
            // End of Local Local declarations

            // Local Code
            if (oBand.lFixedSize)
            {
            	// Fixed-size bands need exactly their height plus padding, without measuring
            	// objects.
            	nNewPosition = oBand.nBandHeight + oBand.nBandPadding;
            }
            else
            {
                rpRectangle oABackgroundObject;nBandHeight = 0;

                uint nIndex1;
                // The band height is the largest AbsBottom among objects that pass Ok2Print, and
                // it stays 0 if none do.
                for (nIndex1 = 1; nIndex1 <= ALen(oBand.aObjList); nIndex1++)
                {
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
                // For example, a tallest bottom of 240, white space 15 and padding 5 need 260.
                nNewPosition = (nBandHeight + oBand.nWhiteSpace) + oBand.nBandPadding;
            }
            // With an area ending at 999, a cursor at 800 and a need of 260, 1060 > 999 counts as
            // overflow, but only once the cursor is below nStartY. A band needing 0 never
            // overflows.
            if ((((nYPosition + nNewPosition) > nPrintAreaLength) && (nYPosition > nStartY)) && (nNewPosition > 0))
            	{
            	// Without columns, or when printing across, an overflow ends the body; otherwise
            	// moving to the next column is tried first.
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
        /// Return true if the operation was successful.
        /// </summary>
        public override Boolean PrintBand(rpBand oBand, Boolean lProcessCols)
        {
            // Local Local declarations
            int oOldPosition;

            int nBandHeight;
            // End of Local Local declarations

            // Local Local assignments
            oOldPosition = nYPosition;

            nBandHeight = 0;
            // End of Local Local assignments

            // Local Code
            SetReportVariables();

            int nNextObjOffset;

            uint nIndex1;
            for (nIndex1 = 1; nIndex1 <= ALen(oBand.aObjList); nIndex1++)
            {
                rpRectangle oAPrintObject;
                oAPrintObject = ((rpRectangle)(__Usual.ToObject(oBand.aObjList.__GetElement((int)nIndex1 - 1))));

                // Local Code
                if (oAPrintObject.Ok2Print())
                {
                	// Every printable object gets the same X and Y offsets, and the largest
                	// returned bottom becomes the band height.
                	nNextObjOffset = oAPrintObject.Print(oRpReport.oPrinter, nXPosition, nYPosition, nPrintAreaLength, false, "");
                	if (nNextObjOffset > nBandHeight)
                	{
                		nBandHeight = nNextObjOffset;
                	}
                }
            }
            // An empty band with lSkipIfEmpty does not move the cursor. A fixed band moves it by
            // nBandHeight, and any other band by its measured height plus white space.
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
            	// An eject, whether forced or from bEjectWhenBlk returning true, puts the cursor
            	// at 9999999 so the next fit check fails whenever the print area ends below that
            	// value.
            	if ((oBand.lForceEject) || (((oBand.bEjectWhenBlk != __Usual._NIL) && ((bool)(ExecuteCodeBlock(oBand.bEjectWhenBlk))))))
            	{
            		nYPosition = 9999999;
            	}
            }
            // Incremented even for a skipped empty band; PrintPageBody compares it with
            // nColsPerRec and resets it to 0 on each new record.
            oBand.nPrintedOnRec = oBand.nPrintedOnRec + 1;
            oBand.lPrintPending = false;

            // Printing across with a free column returns the cursor to the start row. Otherwise,
            // for any layout but USERDEFINED_REPORT, the row is set to the start plus
            // TotalLabelHeight, overriding the advance above.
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
                // Local Code
		if (oDataSource != null)
		{
			// The data source's options are returned as they are. Without a data source the result
			// is null, and no section-level entries are added.
			return oDataSource.MenuOptions;
		}
		return null;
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
            // The last usable row is top plus height minus 1; e.g. top 200 and height 300 give
            // 499.
            nPrintAreaLength = (nYPosition + nHeight) - 1;
            VariablesReset(aVars, new __Symbol("SECTION"));
            // A data source is required here. SECTION variables are reset both before and after
            // the rewind, and here, unlike the cross-tab variant, report variables are not set.
            oDataSource.GoTop(oPrinter);
            lEOF = oDataSource.EOF;
            VariablesReset(aVars, new __Symbol("SECTION"));
            // Bands and groups are prepared after the data source is positioned.
            oBkGndBand.PrintInit(oPrinter);
            Functions.BandsPrintInit(aBands, oPrinter);
            Functions.GroupsPrintInit(aGroups);
            return true;
        }

        /// <summary>
        /// Export Configuration information specific to this Object
        /// </summary>
        public override Boolean ExportCfg(rpFileIO oFileIO, [Vulcan.Internal.DefaultParameterValue("", 0)] String cClassName)
        {
            if (Empty(cClassName))
            {
            	// An empty class name is replaced by this class's name; any other name passes
            	// through to the base.
            	cClassName = "rpEmbeddedSection";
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

            // nStartY is the top of this page's area. BandWillFit accepts any band while the
            // cursor has not moved below it.
            nStartY = nYPosition;
            nCol = 1;
            VariablesReset(aVars, new __Symbol("PAGE"));
            if (oBkGndBand.OK2Print())
            {
            	// The background band prints without column handling, and the cursor is put back
            	// at nStartY so body bands start at the top.
            	PrintBand(oBkGndBand, false);
            }
            nYPosition = nStartY;

            while ((!lEOF))
            {
            	if (oBand.OK2Print())
            	{
            		// A failed group header ends the page body with -1 before the record advances.
            		if ((nGroups != 0) && (!(PrintPendingGroupHeaders(oPrinter))))
            		{
            			return -1;
            		}
            		if (!(BandWillFit(oBand)))
            		{
            			return -1;
            		}
            		VariablesUpdate(aVars, new __Symbol("BODYBAND"));
            		PrintBand(oBand, true);
            		// The same record repeats until the body band has printed nColsPerRec times,
            		// e.g. twice for 2.
            		if (oBand.nPrintedOnRec < nColsPerRec)
            		{
            			continue;
            		}
            	}
            	oBand.nPrintedOnRec = 0;
            	// After SkipNext fails, lEOF becomes true, but pending group footers still print
            	// for that last advance.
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
            		if (nIOCs > GetYieldRate())
            		{
            			// The Quit flag is read from the printer passed in, once every
            			// GetYieldRate()+1 records, and a set flag aborts with a wrapped
            			// exception.
            			if (oPrinter.Quit)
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

        public override XElement ExportCfg2Xml([Vulcan.Internal.DefaultParameterValue("rpEmbeddedSection", 0)] String cClassName)
        {
            // The default names this class already; the check also catches an explicit empty
            // string.
            if (Empty(cClassName))
            {
            	cClassName = "rpEmbeddedSection";
            }
            return base.ExportCfg2Xml(cClassName); // Local Code
        }
    }
}
