/*
 * Prints one report section band by band and lets the designer move selected objects between its
 * bands. PrintStart finds the header, body, footer and group bands and resets report-level
 * variables. PrintInit then sets up the printer's paper and margins and works out the printable
 * length. While printing, BandWillFit and PrintBand share the report's nYPosition and nXPosition
 * and this section's nCol to track the current spot on the page and in label columns.
 * PrintPageGroupHeaders repeats the headers that print on every page, and PrintEnd drops the
 * cached bands. ConfigureGrouping rebuilds the band list whenever groups change.
 */
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.Classmate;
using Codeblocks;
using CalvaVex.ReportPro3;

namespace CalvaVex.ReportPro3
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public partial class rpSection : rpBaseSection
	{
		public rpReport oRpReport;
		public rpDesigner oDesigner;
		public string cTriggerExp;
		public __Usual bTriggerBlk;
		public __Usual uTriggerValue;
		public string cPrintWhen;
		public __Usual bPrintWhen;
		public rpBand oBkGndBand;
		public __Array aBands;
		public bool lHdrFtrBands;
		public __Array aGroups;
		/// <summary>
		/// Margins in the order top, left, bottom, right, as PrintInit copies them to the printer.
		/// </summary>
		public int[] aMargins;
		public int nPaperSize;
		public int nPaperBin;
		public int nPaperLength;
		public int nPaperWidth;
		public bool lLandscape;
		public string cColLabelName;
		/// <summary>
		/// Zero turns off all column handling in BandWillFit and PrintBand.
		/// </summary>
		public uint nColCount;
		public int nColHeight;
		public int nColWidth;
		public int nColHGap;
		public int nColVGap;
		public bool lColPrintAcross;
		public int nColsPerRec;
		public int nPixels2Top;
		public int nPixels2Left;
		protected uint nWorkAction;
		protected rpRectangle oWorkObj;
		protected cBoundingBox oWorkBoundry;
		protected cPoint oOrgOrigin;
		protected cPoint oLastDragPoint;
		public __Array aSelected;
		public rpRectangle oLastSelected;
		protected cPoint oLastPoint;
		protected rpText oEditObj;
		protected bool lGoodDrag;
		public bool lEOF;
		/// <summary>
		/// Set by PrintInit as paper length less the top and bottom margins, or taken from the
		/// section that owns the report header band.
		/// </summary>
		public int nPrintAreaLength;
		/// <summary>
		/// The header, body and footer bands are looked up by band type in PrintStart and set back
		/// to null in PrintEnd.
		/// </summary>
		protected rpBand oHeaderBand;
		protected rpBand oBodyBand;
		protected rpBand oFooterBand;
		/// <summary>
		/// Counts taken in PrintStart; PrintEnd and PrintPageGroupHeaders loop over nGroups, not
		/// the live length of aGroups.
		/// </summary>
		protected uint nSections;
		public bool lTriggeredSection;
		protected uint nGroups;
		/// <summary>
		/// Current label column: PrintBand sets it to 1 when column settings differ, and to
		/// nColCount on a forced eject.
		/// </summary>
		public uint nCol;
		public int nStartY;
		/// <summary>
		/// Reports whether a band still fits below the current Y position. If the report has a
		/// footer band, that band's height is first taken off the print area.
		/// </summary>
		public virtual bool BandWillFit(rpBand oBnd)
		{
			rpBand oFooter = oRpReport.oFooterBand;
			// Example: a 14000 print area with a 1000-high report footer leaves 13000 for other
			// bands.
			int nWorkPrintAreaLength = (((oFooter == null ? 0 : 1) == 0)) ? nPrintAreaLength : (nPrintAreaLength - oFooter.nBandHeight);
			rpBand oBand = oBnd;
			int nWorkBandHeight;
			if (oBand.lFixedSize)
			{
				nWorkBandHeight = oBand.nBandHeight + oBand.nBandPadding;
			}
			else
			{
				SetReportVariables();
				int nHeight = 0;
				int nBottom;
				uint nEnd = VulcanRTFuncs.Functions.ALen(oBand.aObjList);
				for (uint nObj = 1u; nObj <= nEnd; nObj++)
				{
					rpRectangle oObj = (rpRectangle)(oBand.aObjList)[(int)nObj - 1];
					if (oObj.Ok2Print())
					{
						nBottom = oObj.AbsBottom;
						if (nBottom > nHeight)
						{
							nHeight = nBottom;
						}
					}
				}
				nWorkBandHeight = nHeight + oBand.nWhiteSpace + oBand.nBandPadding;
			}
			// A band starting at position 0 is always treated as fitting, even when it is taller
			// than the area. Example: Y 12500 plus band 800 gives 13300, which is over 13000, so
			// the band does not fit.
			if ((oRpReport.nYPosition + nWorkBandHeight > nWorkPrintAreaLength && oRpReport.nYPosition > 0 && nWorkBandHeight > 0))
			{
				// An overflow returns false when there are no columns, when labels print across,
				// or when SetNextPrintColumn fails. Only a successful move to the next column down
				// lets the band fit.
				if ((((nColCount == 0u ? 1 : ((lColPrintAcross != false ? 1 : ((SetNextPrintColumn()) != false ? 0 : 1))))) != 0))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns one text attribute of a variable through cResult. It returns false for an
		/// unknown variable, an unknown attribute code, or an index out of range.
		/// </summary>
		public virtual bool GetVariableStringAttribute(string cVariableName, uint nAttribute, ref string cResult)
		{
			int i;
			rpVariable oVar;
			// For code 13002 the name is a 1-based index given as text, so "3" returns the name of
			// the third entry in aVars.
			if (nAttribute == 13002u)
			{
				i = (int)VulcanRTFuncs.Functions.Val(cVariableName);
				if (i < 1 || (uint)i > VulcanRTFuncs.Functions.ALen(aVars))
				{
					return false;
				}
				oVar = (rpVariable)(aVars)[i - 1];
				cResult = oVar.cName;
				return true;
			}
			oVar = _GetVar(cVariableName);
			if (((oVar == null) == false))
			{
				switch (nAttribute)
				{
					case 13001u:
						cResult = oVar.cIniExp;
						return true;
					case 13004u:
						cResult = oVar.cUpdateExp;
						return true;
					case 13003u:
						cResult = VulcanRTFuncs.Functions.Symbol2String(oVar.symResetAt);
						// Strips a leading underscore from the symbol text, so "_X" becomes "X".
						// PrintStart builds group symbols with that prefix.
						if ((string) ((VulcanRTFuncs.Functions.Left(cResult, 1u))) == "_")
						{
							cResult = VulcanRTFuncs.Functions.Right(cResult, (uint)((int)((int)(cResult.Length - 1))));
						}
						return true;
					case 13005u:
						cResult = VulcanRTFuncs.Functions.Symbol2String(oVar.symUpdateAt);
						if ((string) ((VulcanRTFuncs.Functions.Left(cResult, 1u))) == "_")
						{
							cResult = VulcanRTFuncs.Functions.Right(cResult, (uint)((int)((int)(cResult.Length - 1))));
						}
						return true;
					default:
						break;
				}
			}
			return false;
		}
		/// <summary>
		/// Prints every printable object of the band at the report's current X/Y. It then moves Y
		/// down, handles forced ejects, marks the band for reprint or as done, and updates
		/// label-column positions.
		/// </summary>
		public virtual bool PrintBand(rpBand oBand, bool lProcessCols)
		{
			bool lRePrint = false;
			int i;
			int nYPos = oRpReport.nYPosition;
			int nXPos = oRpReport.nXPosition;
			int nHeight = 0;
			int nWorkBandHeight;
			int nObjBottom;
			rpBand oFooter;
			if ((oBand.lFixedSize != false))
			{
				// nWorkBandHeight is the lower limit passed to each object's Print. For a fixed
				// band it is the absolute bottom of the band. Otherwise it is the print area, less
				// the report footer unless this band is that footer.
				nWorkBandHeight = nYPos + oBand.nBandHeight;
			}
			else
			{
				nWorkBandHeight = nPrintAreaLength;
				oFooter = oRpReport.oFooterBand;
				if ((((oFooter == null) ? 0 : 1) == 0 ? 0 : ((((object)oFooter) != ((object)oBand))) ? 1 : 0) != 0)
				{
					nWorkBandHeight -= oFooter.nBandHeight;
				}
			}
			SetReportVariables();
			uint nEnd = VulcanRTFuncs.Functions.ALen(oBand.aObjList);
			if (nEnd != 0u)
			{
				uint nObj;
				rpPrinter oPrinter = oRpReport.oPrinter;
				for (nObj = 1u; (nObj <= nEnd); nObj++)
				{
					rpRectangle oObj = (rpRectangle)(oBand.aObjList)[(int)nObj - 1];
					if (oObj.Ok2Print())
					{
						nObjBottom = oObj.Print(oPrinter, nXPos, nYPos, nWorkBandHeight, (bool)(oBand.lRePrint), "");
						// A negative bottom from Print means the object asked to be printed again.
						// Only a variable-size band records this, and it uses the absolute value
						// as the bottom.
						if ((nObjBottom < 0))
						{
							if (((oBand.lFixedSize == false ? 1 : 0)) != 0)
							{
								lRePrint = true;
								nObjBottom = -nObjBottom;
							}
						}
						if (nObjBottom > nHeight)
						{
							nHeight = nObjBottom;
						}
					}
				}
			}
			// An empty band still takes up space unless lSkipIfEmpty is set.
			if (nHeight != 0 || !(oBand.lSkipIfEmpty))
			{
				if ((oBand.lFixedSize != false))
				{
					oRpReport.nYPosition += oBand.nBandHeight;
				}
				else
				{
					oRpReport.nYPosition += (nHeight + oBand.nWhiteSpace);
				}
				if ((oBand.lForceEject != false || ((((oBand.bEjectWhenBlk == __Usual._NIL) ? 0 : 1)) != 0 && ((bool)(PririZa.Functions.ExecuteCodeBlock(oBand.bEjectWhenBlk))))))
				{
					// Setting Y to 9999999 makes the next BandWillFit check overflow, so a new
					// page or column follows.
					oRpReport.nYPosition = 9999999;
					if (lProcessCols != false && nColCount != 0u)
					{
						nCol = nColCount;
					}
				}
			}
			// A band that needs a reprint keeps lPrintPending and is not counted in nPrintedOnRec.
			if ((lRePrint))
			{
				oBand.lRePrint = true;
			}
			else
			{
				oBand.nPrintedOnRec++;
				oBand.lPrintPending = false;
				oBand.lRePrint = false;
			}
			if ((lProcessCols != false && ((nColCount != 0u))))
			{
				// If the band's own section has a different column count, column state goes back
				// to the first column at X 0.
				if ((((nColCount == oBand.oSection.nColCount) ? 0 : 1)) != 0)
				{
					nCol = 1u;
					oRpReport.nXPosition = 0;
				}
				else
				{
					if ((lColPrintAcross != false))
					{
						// When printing across, Y goes back to the row start so the next label
						// sits beside this one. If the row is full, the outer group header (0) or
						// footer (1000) moves Y down by one label height.
						if ((nHeight == 0 || SetNextPrintColumn()))
						{
							oRpReport.nYPosition = nYPos;
						}
						else
						{
							if ((((oBand.nBandType == 1000 || oBand.nBandType == 0)) && nHeight > 0))
							{
								oRpReport.nYPosition = nYPos + TotalLabelHeight;
							}
						}
					}
					else
					{
						// When printing down, any label type other than USERDEFINED_REPORT gives
						// each band with nonzero height a full label height, as long as it printed
						// something or is not skip-if-empty.
						if (((((cColLabelName == WelnoRix.Functions.USERDEFINED_REPORT ? 0 : 1)) == 0 ? 0 : ((oBand.nBandHeight) > (0) ? 1 : 0) == 0 ? 0 : nHeight > 0 ? 1 : oBand.lSkipIfEmpty ? 0 : 1)) != 0)
						{
							oRpReport.nYPosition = nYPos + TotalLabelHeight;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Converts a device-unit box to twips relative to the given band. X is measured from the
		/// left margin offset (LeftMarginDevice + 18 - nPixels2Left), and Y from the band's device
		/// position.
		/// </summary>
		public virtual cBoundingBox XlateDeviceBB2Obj(cBoundingBox oBB, rpBand oBand)
		{
			int nWorkLeft = LeftMarginDevice + 18 - nPixels2Left;
			cBoundingBox oWorkBB = new cBoundingBox(new __Usual[]{});
			oWorkBB.Left = WelnoRix.Functions.DeviceX2TWIPS(oBB.Left - nWorkLeft);
			oWorkBB.Right = WelnoRix.Functions.DeviceX2TWIPS(oBB.Right - nWorkLeft);
			oWorkBB.Top = WelnoRix.Functions.DeviceY2TWIPS(oBB.Top - oBand.nDevicePosition);
			oWorkBB.Bottom = WelnoRix.Functions.DeviceY2TWIPS(oBB.Bottom - oBand.nDevicePosition);
			return oWorkBB;
		}
		/// <summary>
		/// Sets a fixed value and removes the variable's initial expression and block. It returns
		/// false if no variable has that name.
		/// </summary>
		public virtual bool SetVariableValue(string cVariableName, __Usual xValue)
		{
			rpVariable oVar = _GetVar(cVariableName);
			if (((oVar == null) == true))
			{
				return false;
			}
			oVar.uValue = xValue;
			oVar.uSetValue = xValue;
			oVar.cIniExp = "";
			oVar.bIniBlk = __Usual._NIL;
			return true;
		}
		/// <summary>
		/// Rebuilds aBands in print order: leading bands with negative type, group headers, the
		/// body band (500), group footers from innermost to outermost, then bands with type above
		/// 1000. Any band left over is destroyed. Example with groups A and B: header types 0 and
		/// 1, then 500, then footer types 999 (B) and 1000 (A).
		/// </summary>
		public virtual bool ConfigureGrouping()
		{
			bool lReturn;
			OldNameHolder oCodeblockHelper = new OldNameHolder();
			rpBand oBand;
			__Array aWorkBands = __Array.__ArrayNew(0);
			oCodeblockHelper.cOld = "";
			uint nWith;
			uint nPos;
			uint nEnd;
			rpGroup oGroup;
			string cWorkName = "";
			oBand = (rpBand)(aBands)[0];
			// Moves the leading bands with negative type to the work list. The front element is
			// deleted each pass, so the new first band is checked next.
			while ((oBand.nBandType < 0))
			{
				VulcanRTFuncs.Functions.AAdd(aWorkBands, aBands.__GetElement(0));
				VulcanRTFuncs.Functions.ADel(aBands, 1u);
				VulcanRTFuncs.Functions.ASize(aBands, VulcanRTFuncs.Functions.ALen(aBands) - 1u);
				oBand = (rpBand)(aBands)[0];
			}
			nEnd = VulcanRTFuncs.Functions.ALen(aGroups);
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				oGroup = (rpGroup)__Usual.ToObject((aGroups)[(int)nPos - 1]);
				// The matcher looks for the caption built from the group's old name, trimmed and
				// upper-cased. A match is renamed to the current name; with no match a new band is
				// made.
				oCodeblockHelper.cOld = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(PririZa.Functions.rpLangString(4060u) + " " + oGroup.cOldName));
				cWorkName = PririZa.Functions.rpLangString(4060u) + " " + oGroup.cName;
				nWith = VulcanRTFuncs.Functions.AScan(aBands, new Codeblocks.BandCaptionMatchBlock(oCodeblockHelper));
				if ((nWith) != 0)
				{
					oBand = (rpBand)(aBands)[(int)nWith - 1];
					oBand.cCaption = cWorkName;
					oBand.nBandType = (int)(nPos - 1u);
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(oBand));
					VulcanRTFuncs.Functions.ADel(aBands, nWith);
					VulcanRTFuncs.Functions.ASize(aBands, VulcanRTFuncs.Functions.ALen(aBands) - 1u);
				}
				else
				{
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(new rpBand(new __Usual[]{this, nPos - 1u, cWorkName, 0})));
				}
			}
			nEnd = VulcanRTFuncs.Functions.ALen(aBands);
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				oBand = (rpBand)(aBands)[(int)nPos - 1];
				if ((oBand.nBandType == 500))
				{
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(oBand));
					VulcanRTFuncs.Functions.ADel(aBands, nPos);
					VulcanRTFuncs.Functions.ASize(aBands, VulcanRTFuncs.Functions.ALen(aBands) - 1u);
					break;
				}
			}
			nEnd = VulcanRTFuncs.Functions.ALen(aGroups);
			// Footers run from the last group down to the first, so inner group footers come
			// before outer ones and get types 1000 - nPos + 1.
			for (nPos = nEnd; (nPos >= 1u); nPos--)
			{
				oGroup = (rpGroup)__Usual.ToObject((aGroups)[(int)nPos - 1]);
				oCodeblockHelper.cOld = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(PririZa.Functions.rpLangString(4059u) + " " + oGroup.cOldName));
				cWorkName = PririZa.Functions.rpLangString(4059u) + " " + oGroup.cName;
				nWith = VulcanRTFuncs.Functions.AScan(aBands, new Codeblocks.BandCaptionMatchAltBlock(oCodeblockHelper));
				if ((nWith) != 0)
				{
					oBand = (rpBand)(aBands)[(int)nWith - 1];
					oBand.cCaption = cWorkName;
					oBand.nBandType = (int)(1000u - nPos + 1u);
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(oBand));
					VulcanRTFuncs.Functions.ADel(aBands, nWith);
					VulcanRTFuncs.Functions.ASize(aBands, VulcanRTFuncs.Functions.ALen(aBands) - 1u);
				}
				else
				{
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(new rpBand(new __Usual[]{this, 1000u - nPos + 1u, cWorkName, 0})));
				}
			}
			for (nPos = 1u; (nPos <= VulcanRTFuncs.Functions.ALen(aBands)); nPos++)
			{
				oBand = (rpBand)(aBands)[(int)nPos - 1];
				if ((oBand.nBandType > 1000))
				{
					VulcanRTFuncs.Functions.AAdd(aWorkBands, Vulcan.__Usual.op_Implicit(oBand));
					VulcanRTFuncs.Functions.ADel(aBands, nPos);
					VulcanRTFuncs.Functions.ASize(aBands, VulcanRTFuncs.Functions.ALen(aBands) - 1u);
					// The next band has moved down into this slot, so nPos steps back to check it
					// again. The loop re-reads the array length each time.
					nPos--;
				}
			}
			nEnd = VulcanRTFuncs.Functions.ALen(aBands);
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				oBand = (rpBand)(aBands)[(int)nPos - 1];
				oBand.Destroy();
			}
			// Any band not moved to the work list is destroyed before the list is replaced. Band
			// positions and the scroll range are then recalculated for the new order.
			VulcanRTFuncs.Functions.ASize(aBands, 0u);
			aBands = aWorkBands;
			CalcBandPosition();
			SetVScrollRange(false);
			lReturn = true;
			return lReturn;
		}
		/// <summary>
		/// Clears the cached band references, tells the data source printing is done, and lets each
		/// band finish. It relies on nGroups having been set by PrintStart.
		/// </summary>
		public virtual bool PrintEnd(cPrinter oPrinter)
		{
			oHeaderBand = null;
			oBodyBand = null;
			oFooterBand = null;
			uint nPos;
			uint nEnd = nGroups;
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				rpGroup oGroup = (rpGroup)__Usual.ToObject((aGroups)[(int)nPos - 1]);
				oGroup.oHeader = null;
				oGroup.oFooter = null;
			}
			if (((oDataSource == null ? 0 : 1)) != 0)
			{
				oDataSource.PrepareData(true, oPrinter);
			}
			uint nBands = VulcanRTFuncs.Functions.ALen(aBands);
			for (nPos = 1u; (nPos <= nBands); nPos++)
			{
				rpBand oBand = (rpBand)(aBands)[(int)nPos - 1];
				oBand.PrintEnd((rpPrinter)(oPrinter));
			}
			return true;
		}
		/// <summary>
		/// Must run before PrintInit, which publishes oHeaderBand and oFooterBand to the report.
		/// Header is type -1, body 500, footer 1001. Group n's header is type n-1 and its footer
		/// 1000-n+1.
		/// </summary>
		public virtual bool PrintStart(cPrinter oPrinter)
		{
			oHeaderBand = GetForegroundBandFromType(-1);
			oBodyBand = GetForegroundBandFromType(500);
			oFooterBand = GetForegroundBandFromType(1001);
			SetReportVariables();
			PririZa.Functions.VariablesReset(aVars, new __Symbol("REPORT"));
			if (((oDataSource == null ? 0 : 1)) != 0)
			{
				oDataSource.PrepareData(false, oPrinter);
				// Report-scope variables are reset again after the data source has prepared its
				// data.
				PririZa.Functions.VariablesReset(aVars, new __Symbol("REPORT"));
			}
			nSections = VulcanRTFuncs.Functions.ALen(aSections);
			lTriggeredSection = false;
			nGroups = VulcanRTFuncs.Functions.ALen(aGroups);
			uint nPos;
			uint nEnd = nGroups;
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				rpGroup oGroup = (rpGroup)__Usual.ToObject((aGroups)[(int)nPos - 1]);
				oGroup.oHeader = GetForegroundBandFromType(0 + (int)nPos - 1);
				oGroup.oFooter = GetForegroundBandFromType(1000 - (int)nPos + 1);
				// Gives the group a symbol of "_" plus its name. This scope is used by
				// VariablesReset and stripped again by GetVariableStringAttribute.
				oGroup.symName = VulcanRTFuncs.Functions.String2Symbol("_" + oGroup.cName);
			}
			return true;
		}
		public virtual bool PrintInit(cPrinter oPrinter, int nLeft, int nTop, int nWidth, int nHeight)
		{
			// Only a section with its own header and footer bands, or the report's first section,
			// sets up the page. Other sections take their print length from the section that owns
			// the report header band.
			if ((((lHdrFtrBands == false) ? (oRpReport.aSections.__GetElement(0) == __Usual.op_Implicit((object)this)) : true)))
			{
				oRpReport.oBkGndBand = oBkGndBand;
				oRpReport.oHeaderBand = oHeaderBand;
				oRpReport.oFooterBand = oFooterBand;
				// The device is reset only when paper size, orientation or bin differ. For paper
				// size 256 it also checks whether the rounded width or length differs.
				if (oPrinter.PaperSize != nPaperSize || oPrinter.LandScape != lLandscape || oPrinter.DefaultPaperSource != nPaperBin || (nPaperSize == 256 && (VulcanRTFuncs.Functions.Round((__Usual)oPrinter.PaperWidth, 0) != (__Usual)nPaperWidth || VulcanRTFuncs.Functions.Round((__Usual)oPrinter.PaperLength, 0) != (__Usual)nPaperLength)))
				{
					oPrinter.PaperSize = nPaperSize;
					oPrinter.LandScape = lLandscape;
					if ((nPaperSize == 256))
					{
						// Custom sizes are scaled by 254/1440, so a width of 14400 becomes 2540.
						oPrinter.DMPaperWidth = nPaperWidth * 254 / 1440;
						oPrinter.DMPaperLength = nPaperLength * 254 / 1440;
					}
					oPrinter.DefaultPaperSource = nPaperBin;
					oPrinter.ResetDC();
				}
				oPrinter.TopMargin = aMargins[0];
				oPrinter.LeftMargin = aMargins[1];
				oPrinter.BottomMargin = aMargins[2];
				oPrinter.RightMargin = aMargins[3];
				// Example: length 15840 with top and bottom margins of 1440 each gives 12960.
				nPrintAreaLength = nPaperLength - aMargins[0] - aMargins[2];
			}
			else
			{
				if (((oRpReport.oHeaderBand == null) == false))
				{
					nPrintAreaLength = oRpReport.oHeaderBand.oSection.nPrintAreaLength;
				}
			}
			// A triggered section skips re-initialising its bands and groups.
			if (lTriggeredSection == false)
			{
				oBkGndBand.PrintInit(oPrinter);
				WelnoRix.Functions.BandsPrintInit(aBands, oPrinter);
				WelnoRix.Functions.GroupsPrintInit(aGroups);
			}
			bool lReturn = true;
			return lReturn;
		}
		/// <summary>
		/// Prints the every-page headers of all enclosing sections, outermost first, then those of
		/// this section in group order. It returns false as soon as one does not fit, and true
		/// otherwise.
		/// </summary>
		public virtual bool PrintPageGroupHeaders()
		{
			rpSection oSection;
			uint nPos;
			uint nOf;
			rpGroup oGroup;
			rpBand oHeader;
			rpBand oFooter;
			__Array aHeaders = __Array.__ArrayNew(0);
			SetReportVariables();
			oSection = (rpSection)(oParSection);
			nOf = 0u;
			while (((object)oSection != null))
			{
				nPos = oSection.nGroups;
				// Walking each parent's groups backwards while inserting at the front leaves the
				// outermost section first, and group 1 first within it.
				while ((nPos >= 1u))
				{
					oGroup = (rpGroup)__Usual.ToObject((oSection.aGroups)[(int)nPos - 1]);
					oHeader = oGroup.oHeader;
					if (((((oHeader.lPrintEveryPage) != false) ? oHeader.OK2Print() != false : false)))
					{
						nOf++;
						VulcanRTFuncs.Functions.ASize(aHeaders, nOf);
						VulcanRTFuncs.Functions.AIns(aHeaders, 1u);
						aHeaders.__SetElement(oHeader, 0);
						oFooter = oGroup.oFooter;
						// A group's variables are reset only when its header is pending and its
						// footer is not.
						if (((oHeader.lPrintPending && ((bool)(!oFooter.lPrintPending))) != false))
						{
							PririZa.Functions.VariablesReset(oSection.aVars, oGroup.symName);
						}
					}
					nPos--;
				}
				oSection = (rpSection)(oSection.oParSection);
			}
			nOf = VulcanRTFuncs.Functions.ALen(aHeaders);
			for (nPos = 1u; (nPos <= nOf); nPos++)
			{
				oHeader = (rpBand)(aHeaders)[(int)nPos - 1];
				if ((!(BandWillFit(oHeader))))
				{
					return false;
				}
				PrintBand(oHeader, true);
			}
			uint nEnd = nGroups;
			for (nPos = 1u; (nPos <= nEnd); nPos++)
			{
				oGroup = (rpGroup)__Usual.ToObject((aGroups)[(int)nPos - 1]);
				oHeader = oGroup.oHeader;
				if (((((oHeader.lPrintEveryPage) != false) ? oHeader.OK2Print() != false : false)))
				{
					if ((!(BandWillFit(oHeader))))
					{
						return false;
					}
					oFooter = oGroup.oFooter;
					if (((oHeader.lPrintPending && ((bool)(!oFooter.lPrintPending))) != false))
					{
						PririZa.Functions.VariablesReset(aVars, oGroup.symName);
					}
					PrintBand(oHeader, true);
				}
			}
			return true;
		}
		/// <summary>
		/// Moves the selected objects by a twip offset rounded to whole device units. Unless
		/// lStayInBand is set, an object dragged past its band's edge moves into the band under it.
		/// Each object is then clamped into its band, and the area it covered before and after the
		/// move is repainted.
		/// </summary>
		public virtual void RepositionSelectedObjects(int nDX, int nDY, bool lStayInBand)
		{
			uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
			if (nCount != 0u)
			{
				uint nPos;
				rpRectangle oObj = (rpRectangle)(aSelected)[0];
				cBoundingBox oBB = XlateObjBB2Device(oObj.Owner, oObj.FullBoundingBox);
				nDX = WelnoRix.Functions.DeviceX2TWIPS(WelnoRix.Functions.TWIPS2DeviceX(nDX));
				nDY = WelnoRix.Functions.DeviceY2TWIPS(WelnoRix.Functions.TWIPS2DeviceY(nDY));
				for (nPos = 1u; (nPos <= nCount); nPos++)
				{
					oObj = (rpRectangle)(aSelected)[(int)nPos - 1];
					oBB.Join(XlateObjBB2Device(oObj.Owner, oObj.FullBoundingBox));
					oObj.Offset(nDX, nDY);
					if ((lStayInBand == false))
					{
						rpBand oSrcBand = oObj.Owner;
						rpBand oDstBand = null;
						// An object more than 18 device units above the band top goes to the band
						// at its top edge. One whose top is below the band height goes to the band
						// at its bottom edge.
						if (oObj.AbsTop < -(int)WelnoRix.Functions.DeviceY2TWIPS(18))
						{
							oDstBand = GetBandFromDevicePointAbsolute(XlateObjPoint2Device(oSrcBand, new cPoint(new __Usual[]{0, oObj.AbsTop})));
						}
						else
						{
							if (oObj.AbsTop > oSrcBand.nBandHeight)
							{
								oDstBand = GetBandFromDevicePointAbsolute(XlateObjPoint2Device(oSrcBand, new cPoint(new __Usual[]{0, oObj.AbsBottom})));
							}
						}
						if ((((oDstBand == null) ? 0 : 1) != 0 ? ((((object)oSrcBand) != ((object)oDstBand))) ? 1 : 0 : 0) != 0)
						{
							// The box is mapped to device units from the old band, then back into
							// the new band's units, so the object keeps its place on screen.
							cBoundingBox oNewBB = XlateObjBB2Device(oSrcBand, (cBoundingBox)(oObj));
							oNewBB = XlateDeviceBB2Obj(oNewBB, oDstBand);
							oObj.BoundingBox = oNewBB;
							oSrcBand.TransferDrawObject(oObj, oDstBand);
						}
					}
					rpBand oBand = oObj.Owner;
					// Clamps the top into the range 0 to nBandHeight of whichever band now owns
					// the object.
					if (oObj.AbsTop < 0)
					{
						oObj.Offset(0, -(int)oObj.AbsTop);
					}
					if (oObj.AbsTop > oBand.nBandHeight)
					{
						oObj.Offset(0, (int)oBand.nBandHeight - oObj.AbsTop);
					}
					oBB.Join(XlateObjBB2Device(oBand, oObj.FullBoundingBox));
				}
				((cWindow)(oDesigner)).RepaintBoundingBox(oBB);
				((cWindow)(oDesigner)).UpdateWindow();
				ShowObjectPosition();
			}
		}
	}
}
