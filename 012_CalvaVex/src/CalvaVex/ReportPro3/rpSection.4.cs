/*
 * Adds new sections to the report designer's section list, lays out this section's bands and their
 * on-screen band controls, and handles lasso selection, hit testing, z-order and grid snapping for
 * objects inside the bands. The three Add*Section methods that take a trigger flag share one flow:
 * build the section, run the source dialog and, for triggered sections, the trigger dialog, then
 * insert it into oDesigner.Sections after this section's subtree and select it. If any dialog is
 * declined, the unused section is destroyed. LassoStart must run before LassoEnd, because they
 * hand the rubber-band rectangle over through oWorkObj and nWorkAction. Most methods work on the
 * Bands property, so in background mode they see only the background band.
 */
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpSection : rpBaseSection
	{
		/// <summary>
		/// Passed to the section constructor together with this section as its parent; detail
		/// sections get SECTION_DETAIL and a null parent instead.
		/// </summary>
		private const int SECTION_TRIGGERED = 6;
		private const int SECTION_DETAIL = 7;
		/// <summary>
		/// Each LANG_ value is used twice: as the string id handed to rpLangString for the dialog
		/// caption, and as the section-type code that AddSection compares against the dialog's
		/// SectionType.
		/// </summary>
		private const int LANG_TITLESECTION = 4861;
		private const int LANG_STDSECTION = 4859;
		private const int LANG_LABELSECTION = 4851;
		private const int LANG_CROSSTABSECTION = 4848;
		private const int LANG_SUMMARYSECTION = 4860;
		private const uint WORKACTION_LASSO = 12u;
		private const uint GRAY_LINE = 8421504u;
		private const int DRAWMODE_GRAY = 7;
		/// <summary>
		/// Device-pixel height of the strip below each band that holds its band control;
		/// GetBandFromDevicePointAbsolute counts this strip as part of the band.
		/// </summary>
		private const int BAND_FIELD_SPACING = 18;
		private const int SHOW_WINDOW = 1;

		/// <summary>
		/// Returns true only when the user completes the source dialog and, for a triggered
		/// section, the trigger dialog. Otherwise the new cross-tab section is destroyed and false
		/// is returned.
		/// </summary>
		public virtual bool AddCrossTabSection(cWindow oWindow, bool lTriggered)
		{
			bool lRetCode;
			rpSection oWorkSection;
			rpCrossTabSection oCrossTabSection;
			__Array aSections = __Array.__ArrayNew(0);
			if (lTriggered)
			{
				oCrossTabSection = new rpCrossTabSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_TRIGGERED, __Usual.op_Implicit((object)this) });
			}
			else
			{
				oCrossTabSection = new rpCrossTabSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_DETAIL, __Usual.op_Implicit((object)null) });
			}
			((rpSection)oCrossTabSection).CalcBandPosition();

			if (oCrossTabSection.SelectSource(oWindow, oRpReport.cDataDict, oDesigner.Names, true))
			{
				if (!lTriggered || ((rpSection)oCrossTabSection).SetTrigger(oWindow))
				{
					aSections = oDesigner.Sections;
					rpGroup oGroup;
					rpBand oBand;
					uint dwCnt = ALen(aSections);
					// AScan gives the 1-based index of this section, or 0 if it is absent, so the
					// search for an insertion point starts just after this section.
					uint dwLocation = AScan(new __Usual[] { (__Usual)aSections, __Usual.op_Implicit((object)this) }) + 1u;
					if (lTriggered)
					{
						oGroup = new rpGroup();
						// A triggered cross-tab gets one group whose expression is the constant
						// "1", compiled into bBlk before it is added and grouping is configured.
						oGroup.cName = CreateUniqueGroupName("Cross-Tab", oCrossTabSection.aGroups);
						oGroup.cExp = "1";
						oGroup.bBlk = oCrossTabSection.ExpBlk((__Array)null, 0u, (__Array)null, 0u, oGroup.cExp);
						AAdd(oCrossTabSection.aGroups, __Usual.op_Implicit((object)oGroup));
						((rpSection)oCrossTabSection).ConfigureGrouping();
						// Get different band heights for correct positioning
						oBand = (rpBand)__Usual.ToObject(oCrossTabSection.aBands.__GetElement(0));
						// Heights are in the units that CalcBandPosition converts with
						// TWIPS2DeviceY. Band 3 is collapsed to 0 and the other three get 360, and
						// positions are then recalculated so CreateCTObjects sees the final
						// layout.
						oBand.nBandHeight = 360;
						oBand = (rpBand)__Usual.ToObject(oCrossTabSection.aBands.__GetElement(1));
						oBand.nBandHeight = 360;
						oBand = (rpBand)__Usual.ToObject(oCrossTabSection.aBands.__GetElement(2));
						oBand.nBandHeight = 0;
						oBand = (rpBand)__Usual.ToObject(oCrossTabSection.aBands.__GetElement(3));
						oBand.nBandHeight = 360;
						((rpSection)oCrossTabSection).CalcBandPosition();
						// Create cross tab objects
						oCrossTabSection.CreateCTObjects();
					}
					rpSection oParentSection;
					// A triggered section stops at the next section sharing this section's parent,
					// so it lands after this section and all of its descendants. A detail section
					// stops at the next top-level section.
					if (lTriggered)
					{
						oParentSection = (rpSection)oParSection;
					}
					else
					{
						oParentSection = null;
					}

					// Example: with [Title, A, A1 (child of A), B], this = A and a detail section,
					// scanning starts at 3, skips A1 and stops at B (4). The new section becomes
					// element 4 and B moves to 5. If no match is found, dwLocation ends at dwCnt +
					// 1 and the section is appended.
					while (dwLocation <= dwCnt)
					{
						oWorkSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)dwLocation - 1));
						if ((object)oWorkSection.oParSection == (object)oParentSection)
						{
							break;
						}
						dwLocation++;
					}
					// SectionNo is cleared while the array is grown and shifted, then set to the
					// new section's 1-based position.
					oDesigner.SectionNo = 0;
					// The array is first grown by one slot so that AIns has room to shift the tail
					// down, and the freed slot is then overwritten.
					ASize(aSections, ALen(aSections) + 1u);
					AIns(aSections, dwLocation);
					aSections.__SetElement(__Usual.op_Implicit((object)oCrossTabSection), (int)dwLocation - 1);
					oDesigner.SectionNo = (int)dwLocation;

					if (lTriggered)
					{
						// A triggered section is also registered as a child of this section, which
						// is what Children returns.
						AAdd(this.aSections, __Usual.op_Implicit((object)oCrossTabSection));
					}
					// Only a section-configuration dialog needs a refresh; other caller windows
					// are left alone.
					if (IsInstanceOf((object)oWindow, "RPBASESECTIONCFGDLG"))
					{
						rpBaseSectionCFGDlg oSectionCfgDlg;
						oSectionCfgDlg = (rpBaseSectionCFGDlg)(object)oWindow;
						oSectionCfgDlg.Refresh();
					}
					oDesigner.ReportUpdated();
					lRetCode = true;
				}
				else
				{
					((rpSection)oCrossTabSection).Destroy(oDesigner.Names);
					lRetCode = false;
				}
			}
			else
			{
				((rpSection)oCrossTabSection).Destroy(oDesigner.Names);
				lRetCode = false;
			}
			return lRetCode;
		}

		/// <summary>
		/// In background mode only the background band is exposed, so hit testing, lasso,
		/// send-to-front and focus loss act on it alone. Otherwise the foreground band list is
		/// returned.
		/// </summary>
		public virtual __Array Bands
		{
			get
			{
				if (oDesigner.BackGroundMode)
				{
					return new __Array(new __Usual[] { __Usual.op_Implicit((object)oBkGndBand) });
				}
				return aBands;
			}
		}

		/// <summary>
		/// Finishes the rubber-band selection begun by LassoStart. The work state is reset before
		/// anything else, so a null oWorkObj simply ends the action.
		/// </summary>
		public virtual bool LassoEnd()
		{
			rpRectangle oBoundingBox;
			cBoundingBox oSelectBB;

			((cWindow)oDesigner).MouseTrap = false;

			oBoundingBox = oWorkObj;
			oWorkObj = null;
			nWorkAction = 0u;

			if (oBoundingBox != null)
			{
				// The lasso rectangle is painted once more before it is discarded.
				PaintDrawObject(oBoundingBox);

				// A rectangle of 2 units or less in both directions is treated as a click, not a
				// drag: for example, width 2 and height 1 leaves the current selection unchanged.
				if (oBoundingBox.AbsWidth > 2 || oBoundingBox.AbsHeight > 2)
				{
					DeselectAllObjects();

					oSelectBB = XlateObjBB2Device(oBoundingBox.Owner, (cBoundingBox)oBoundingBox);
					// The rectangle is converted to device coordinates and the objects found
					// inside it fill aSelected. The last one found becomes LastSelected.
					oSelectBB = SelectObjectsFromDeviceArea(oSelectBB, aSelected);
					if (ALen(aSelected) != 0u)
					{
						((cWindow)oDesigner).RepaintBoundingBox(oSelectBB);
						LastSelected = (rpRectangle)__Usual.ToObject(ATail(aSelected));
					}
					oDesigner.ForcePaint();
					oDesigner.MenuInitialize();
					ShowObjectPosition();
				}
			}

			return true;
		}

		/// <summary>
		/// Follows the same flow as AddCrossTabSection, with an extra label-type dialog after the
		/// source and trigger dialogs. Declining any of the three destroys the section and returns
		/// false.
		/// </summary>
		public virtual bool AddLabelSection(cWindow oWindow, bool lTriggered)
		{
			bool lRetCode;
			rpSection oWorkSection, oLabelSection;
			__Array aSections = __Array.__ArrayNew(0);
			if (lTriggered)
			{
				oLabelSection = new rpSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_TRIGGERED, __Usual.op_Implicit((object)this) });
			}
			else
			{
				oLabelSection = new rpSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_DETAIL, __Usual.op_Implicit((object)null) });
			}

			if (oLabelSection.SelectSource(oWindow, oRpReport.cDataDict, oDesigner.Names, true))
			{
				if (!lTriggered || oLabelSection.SetTrigger(oWindow))
				{
					if (oLabelSection.SelectLabelType(oWindow))
					{
						aSections = oDesigner.Sections;
						uint dwCnt = ALen(aSections);
						// Insertion point search is identical to AddCrossTabSection: start after
						// this section and stop at the next section with the same parent as the
						// new one.
						uint dwLocation = AScan(new __Usual[] { (__Usual)aSections, __Usual.op_Implicit((object)this) }) + 1u;
						rpSection oParentSection;
						if (lTriggered)
						{
							oParentSection = (rpSection)oParSection;
						}
						else
						{
							oParentSection = null;
						}
						while (dwLocation <= dwCnt)
						{
							oWorkSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)dwLocation - 1));
							if ((object)oWorkSection.oParSection == (object)oParentSection)
							{
								break;
							}
							dwLocation++;
						}
						oDesigner.SectionNo = 0;
						ASize(aSections, ALen(aSections) + 1u);
						AIns(aSections, dwLocation);
						aSections.__SetElement(__Usual.op_Implicit((object)oLabelSection), (int)dwLocation - 1);
						oDesigner.SectionNo = (int)dwLocation;

						if (lTriggered)
						{
							AAdd(this.aSections, __Usual.op_Implicit((object)oLabelSection));
						}
						if (IsInstanceOf((object)oWindow, "RPBASESECTIONCFGDLG"))
						{
							rpBaseSectionCFGDlg oSectionCfgDlg;
							oSectionCfgDlg = (rpBaseSectionCFGDlg)(object)oWindow;
							oSectionCfgDlg.Refresh();
						}
						oDesigner.ReportUpdated();
						lRetCode = true;
					}
					else
					{
						oLabelSection.Destroy(oDesigner.Names);
						lRetCode = false;
					}
				}
				else
				{
					oLabelSection.Destroy(oDesigner.Names);
					lRetCode = false;
				}
			}
			else
			{
				oLabelSection.Destroy(oDesigner.Names);
				lRetCode = false;
			}
			return lRetCode;
		}

		/// <summary>
		/// Offers the user a list of section kinds and forwards to the matching Add method. Each
		/// list entry is a pair of caption and LANG_ code.
		/// </summary>
		public virtual bool AddSection(cWindow oWindow)
		{
			bool lRetCode = false;
			__Array aSections = __Array.__ArrayNew(0);
			__Array aInitParams = __Array.__ArrayNew(0);
			aSections = oDesigner.Sections;
			// A title section is offered only while the first section is not already one, and a
			// summary section only while the last section is not one.
			if (!IsInstanceOf(__Usual.ToObject(aSections.__GetElement(0)), "RPTITLESECTION"))
			{
				AAdd(aInitParams, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString((uint)LANG_TITLESECTION), (__Usual)LANG_TITLESECTION }));
			}
			AAdd(aInitParams, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString((uint)LANG_STDSECTION), (__Usual)LANG_STDSECTION }));
			AAdd(aInitParams, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString((uint)LANG_LABELSECTION), (__Usual)LANG_LABELSECTION }));
			AAdd(aInitParams, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString((uint)LANG_CROSSTABSECTION), (__Usual)LANG_CROSSTABSECTION }));
			if (!IsInstanceOf(__Usual.ToObject(ATail(aSections)), "RPSUMMARYSECTION"))
			{
				AAdd(aInitParams, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString((uint)LANG_SUMMARYSECTION), (__Usual)LANG_SUMMARYSECTION }));
			}
			rpSectionTypeDlg oBaseSectionTypeDlg;
			oBaseSectionTypeDlg = new rpSectionTypeDlg(new __Usual[] { __Usual.op_Implicit((object)oWindow) });
			// If the dialog is cancelled, or returns a type that matches no branch, the result
			// stays false.
			if (oBaseSectionTypeDlg.InitParams(aInitParams, !IsInstanceOf((object)this, "RPTITLESECTION")))
			{
				if (oBaseSectionTypeDlg.SectionType == LANG_TITLESECTION)
				{
					lRetCode = AddTitleSection(oWindow);
				}
				else if (oBaseSectionTypeDlg.SectionType == LANG_STDSECTION)
				{
					lRetCode = AddStandardSection(oWindow, oBaseSectionTypeDlg.Triggered);
				}
				else if (oBaseSectionTypeDlg.SectionType == LANG_LABELSECTION)
				{
					lRetCode = AddLabelSection(oWindow, oBaseSectionTypeDlg.Triggered);
				}
				else if (oBaseSectionTypeDlg.SectionType == LANG_CROSSTABSECTION)
				{
					lRetCode = AddCrossTabSection(oWindow, oBaseSectionTypeDlg.Triggered);
				}
				else if (oBaseSectionTypeDlg.SectionType == LANG_SUMMARYSECTION)
				{
					lRetCode = AddSummarySection(oWindow);
				}
			}
			else
			{
				lRetCode = false;
			}
			return lRetCode;
		}

		/// <summary>
		/// Same flow as AddCrossTabSection without the grouping and band setup: a plain rpSection
		/// is created, its source and optional trigger are chosen, and it is inserted after this
		/// section's subtree.
		/// </summary>
		public virtual bool AddStandardSection(cWindow oWindow, bool lTriggered)
		{
			bool lRetCode;
			rpSection oWorkSection, oStandardSection;
			__Array aSections = new __Array(new __Usual[0]);
			if (lTriggered)
			{
				oStandardSection = new rpSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_TRIGGERED, __Usual.op_Implicit((object)this) });
			}
			else
			{
				oStandardSection = new rpSection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_DETAIL, __Usual.op_Implicit((object)null) });
			}

			if (oStandardSection.SelectSource(oWindow, oRpReport.cDataDict, oDesigner.Names, true))
			{
				if (!lTriggered || oStandardSection.SetTrigger(oWindow))
				{
					aSections = oDesigner.Sections;
					uint dwCnt = ALen(aSections);
					uint dwLocation = AScan(new __Usual[] { (__Usual)aSections, __Usual.op_Implicit((object)this) }) + 1u;
					rpSection oParentSection;
					if (lTriggered)
					{
						oParentSection = (rpSection)oParSection;
					}
					else
					{
						oParentSection = null;
					}

					while (dwLocation <= dwCnt)
					{
						oWorkSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)dwLocation - 1));
						if ((object)oWorkSection.oParSection == (object)oParentSection)
						{
							break;
						}
						dwLocation++;
					}
					oDesigner.SectionNo = 0;
					ASize(aSections, ALen(aSections) + 1u);
					AIns(aSections, dwLocation);
					aSections.__SetElement(__Usual.op_Implicit((object)oStandardSection), (int)dwLocation - 1);
					oDesigner.SectionNo = (int)dwLocation;

					if (lTriggered)
					{
						AAdd(this.aSections, __Usual.op_Implicit((object)oStandardSection));
					}
					if (IsInstanceOf((object)oWindow, "RPBASESECTIONCFGDLG"))
					{
						rpBaseSectionCFGDlg oSectionCfgDlg;
						oSectionCfgDlg = (rpBaseSectionCFGDlg)(object)oWindow;
						oSectionCfgDlg.Refresh();
					}
					oDesigner.ReportUpdated();
					lRetCode = true;
				}
				else
				{
					oStandardSection.Destroy(oDesigner.Names);
					lRetCode = false;
				}
			}
			else
			{
				oStandardSection.Destroy(oDesigner.Names);
				lRetCode = false;
			}
			return lRetCode;
		}

		/// <summary>
		/// Asks every band in Bands to bring its selected objects forward. Each band returns the
		/// changed area or null, and these areas are merged in device coordinates so only one
		/// repaint and one update notification happen, and only if something moved.
		/// </summary>
		public virtual void ObjSend2Front()
		{
			EditTextEnd();

			cBoundingBox oBoundingBox;
			cBoundingBox oWorkBox;

			__Array aBands;
			uint dwWork;
			rpBand oBand;

			oBoundingBox = null;
			aBands = Bands;
			for (dwWork = 1u; dwWork <= ALen(aBands); dwWork++)
			{
				oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)dwWork - 1));
				oWorkBox = oBand.Send2Front();
				if (oWorkBox != null)
				{
					if (oBoundingBox == null)
					{
						// The first non-null box starts the union; later boxes are joined into it.
						oBoundingBox = XlateObjBB2Device(oBand, oWorkBox);
					}
					else
					{
						oBoundingBox.Join(XlateObjBB2Device(oBand, oWorkBox));
					}
				}
			}
			if (oBoundingBox != null)
			{
				((cWindow)oDesigner).RepaintBoundingBox(oBoundingBox);
				oDesigner.ReportUpdated();
			}
		}

		/// <summary>
		/// Starts a rubber-band selection anchored in the first band of Bands. The point is
		/// converted into that band's coordinates, and mouse trapping keeps the input with the
		/// designer until LassoEnd releases it.
		/// </summary>
		public virtual bool LassoStart(cPoint oPoint)
		{
			bool lRetCode;
			rpBand oBand;
			__Array aBands;

			nWorkAction = WORKACTION_LASSO;
			((cWindow)oDesigner).MouseTrap = true;

			aBands = Bands;
			oBand = (rpBand)__Usual.ToObject(aBands.__GetElement(0));
			oPoint = XlateDevicePoint2Obj(oPoint, oBand);
			oWorkObj = new rpRectangle(new __Usual[] { __Usual.op_Implicit((object)oBand), __Usual.op_Implicit((object)oPoint) });

			oWorkObj.LeftColor = GRAY_LINE;
			oWorkObj.TopColor = GRAY_LINE;
			oWorkObj.RightColor = GRAY_LINE;
			oWorkObj.BottomColor = GRAY_LINE;
			oWorkObj.RasterOperation = DRAWMODE_GRAY;

			PaintDrawObject(oWorkObj);
			lRetCode = true;
			return lRetCode;
		}

		/// <summary>
		/// A summary section is always appended at the end of the list, with no source dialog, and
		/// is selected by setting SectionNo to the new length. A configuration dialog gets it added
		/// as a child at that position.
		/// </summary>
		public virtual bool AddSummarySection(cWindow oWindow)
		{
			rpSection oNewSection;
			bool lRetCode;
			__Array aSections;
			oNewSection = new rpSummarySection(new __Usual[] { __Usual.op_Implicit((object)oRpReport), (__Usual)SECTION_DETAIL });
			aSections = oDesigner.Sections;
			AAdd(aSections, __Usual.op_Implicit((object)oNewSection));
			oDesigner.SectionNo = (int)ALen(aSections);
			if (IsInstanceOf((object)oWindow, "RPBASESECTIONCFGDLG"))
			{
				rpBaseSectionCFGDlg oSectionCfgDlg;
				oSectionCfgDlg = (rpBaseSectionCFGDlg)(object)oWindow;
				oSectionCfgDlg.AddChild((rpBaseDataSourceItem)null, (rpBaseDataSourceItem)oNewSection, (int)ALen(aSections), false);
			}
			oDesigner.ReportUpdated();
			lRetCode = true;
			return lRetCode;
		}

		/// <summary>
		/// Stacks the foreground bands from the top of the work area shifted up by nPixels2Top.
		/// Each band takes its converted height, followed by a BAND_FIELD_SPACING strip for its
		/// control. The background band is then placed separately from the same top.
		/// </summary>
		public virtual bool CalcBandPosition()
		{
			cBoundingBox oVisibleArea;
			rpSection oCurSection;
			bool lShow;
			cBoundingBox oBoundingBox;
			uint dwWork;
			rpBand oBand;
			bool lRetCode;

			// Without a designer, an empty visible area and lShow = false mean that positions are
			// still computed and any existing controls are ended.
			if (oDesigner == null)
			{
				oVisibleArea = new cBoundingBox(new __Usual[0]);
				oCurSection = null;
				lShow = false;
			}
			else
			{
				oVisibleArea = oDesigner.WorkArea;
				oCurSection = oDesigner.Section;
				// Foreground band controls are shown only for the designer's current section and
				// only outside background mode.
				lShow = (object)oCurSection == (object)this && !oDesigner.BackGroundMode;
			}

			oBoundingBox = new cBoundingBox(new __Usual[0]);
			oBoundingBox.Top = oVisibleArea.Top - nPixels2Top;
			oBoundingBox.Left = oVisibleArea.Left;
			oBoundingBox.Right = oVisibleArea.Right;
			for (dwWork = 1u; dwWork <= ALen(aBands); dwWork++)
			{
				oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)dwWork - 1));
				oBoundingBox.Height = TWIPS2DeviceY(oBand.nBandHeight);
				oBand.nDevicePosition = oBoundingBox.Top;
				oBand.nDeviceHeight = oBoundingBox.Height;
				// Example: visible top 0, nPixels2Top 100 and a converted height of 40 put the
				// band at -100 with its control strip from -60 to -42. That strip is above the
				// visible top, so its control is ended.
				oBoundingBox.Top = oBoundingBox.Bottom;

				oBoundingBox.Height = BAND_FIELD_SPACING;
				// A control is created on first need with id 500 plus the band's 1-based index.
				// Later passes only move and repaint it, and bands scrolled out of view lose their
				// control.
				if (lShow && oBoundingBox.Bottom >= oVisibleArea.Top && oBoundingBox.Top <= oVisibleArea.Bottom)
				{
					if (oBand.oControl == null)
					{
						oBand.oControl = new rpBandControl(new __Usual[] { __Usual.op_Implicit((object)oDesigner), __Usual.op_Implicit((object)oBand), (__Usual)(500u + dwWork) });
						((cWindow)oBand.oControl).WindowArea = oBoundingBox;
						((cWindow)oBand.oControl).Show(SHOW_WINDOW);
					}
					else
					{
						((cWindow)oBand.oControl).WindowArea = oBoundingBox;
						((cWindow)oBand.oControl).Repaint();
					}
				}
				else
				{
					// band is outside of visible area
					if (oBand.oControl != null)
					{
						((cControl)oBand.oControl).EndWindow();
						oBand.oControl = null;
					}
				}
				oBoundingBox.Top = oBoundingBox.Bottom;
			}
			if (oDesigner != null)
			{
				// The background band control follows the opposite mode rule: it is shown only
				// when this is the current section and background mode is on.
				lShow = (object)oCurSection == (object)this && oDesigner.BackGroundMode;
			}
			else
			{
				lShow = false;
			}
			oBand = oBkGndBand;
			// The background band spans the paper length minus aMargins[0] and aMargins[2], and
			// starts at the same top as the first foreground band.
			oBand.nBandHeight = nPaperLength - aMargins[0] - aMargins[2];
			oBoundingBox.Top = oVisibleArea.Top - nPixels2Top;
			oBoundingBox.Height = TWIPS2DeviceY(oBand.nBandHeight);
			oBand.nDevicePosition = oBoundingBox.Top;
			oBand.nDeviceHeight = oBoundingBox.Height;
			oBoundingBox.Top = oBoundingBox.Bottom;

			oBoundingBox.Height = BAND_FIELD_SPACING;
			if (lShow && oBoundingBox.Bottom >= oVisibleArea.Top && oBoundingBox.Top <= oVisibleArea.Bottom)
			{
				if (oBand.oControl == null)
				{
					oBand.oControl = new rpBandControl(new __Usual[] { __Usual.op_Implicit((object)oDesigner), __Usual.op_Implicit((object)oBand), (__Usual)(500u + dwWork) });
					((cWindow)oBand.oControl).WindowArea = oBoundingBox;
					((cWindow)oBand.oControl).Show(SHOW_WINDOW);
				}
				else
				{
					((cWindow)oBand.oControl).WindowArea = oBoundingBox;
					((cWindow)oBand.oControl).Repaint();
				}
			}
			else
			{
				// band is outside of visible area
				if (oBand.oControl != null)
				{
					((cControl)oBand.oControl).EndWindow();
					oBand.oControl = null;
				}
			}

			lRetCode = true;
			return lRetCode;
		}

		/// <summary>
		/// Searches only the foreground bands, whatever the background mode, and returns the first
		/// band whose type matches, or null.
		/// </summary>
		public virtual rpBand GetForegroundBandFromType(int nType)
		{
			uint dwWork;
			rpBand oBand;

			for (dwWork = 1u; dwWork <= ALen(aBands); dwWork++)
			{
				oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)dwWork - 1));
				if (oBand.nBandType == nType)
				{
					return oBand;
				}
			}
			return null;
		}

		/// <summary>
		/// Stretch handles of the last selected object are tested first, in its owner band's
		/// coordinates, so a handle wins over any object lying beneath it. Otherwise the band under
		/// the point is found and the test is delegated to it.
		/// </summary>
		public virtual bool HitTest(cPoint oPoint, ref object oWorkObj)
		{
			rpBand oBand;
			cPoint oTestPoint;

			if (oLastSelected != null)
			{
				oTestPoint = XlateDevicePoint2Obj(oPoint, oLastSelected.Owner);
				if (oLastSelected.HitStretchPoint(oTestPoint) > 0)
				{
					oWorkObj = oLastSelected;
					return true;
				}
			}

			oBand = GetBandFromDevicePointAbsolute(oPoint);
			if (oBand == null)
			{
				return false;
			}

			oTestPoint = XlateDevicePoint2Obj(oPoint, oBand);

			return oBand.HitTestObject(oTestPoint, ref oWorkObj);
		}

		/// <summary>
		/// Ends text editing and tears down the band controls of every band in Bands. Redraw is
		/// suspended while they close, and nothing is done while the designer is hidden.
		/// </summary>
		public virtual bool KillFocus()
		{
			__Array aBands;
			uint dwWork;
			rpBand oBand;
			bool lRetCode;
			EditTextEnd();

			if (((cWindow)oDesigner).IsVisible())
			{
				((cWindow)oDesigner).SuspendRedraw(true);
				aBands = Bands;
				for (dwWork = 1u; dwWork <= ALen(aBands); dwWork++)
				{
					oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)dwWork - 1));
					if (oBand.oControl != null)
					{
						((cControl)oBand.oControl).EndWindow();
						oBand.oControl = null;
					}
				}
				((cWindow)oDesigner).SuspendRedraw(false);
			}

			lRetCode = true;
			return lRetCode;
		}

		/// <summary>
		/// Rounds Y to the nearest multiple of GridVResolution and X to the nearest multiple of
		/// GridHResolution. nHPos and nVPixel are reused for both axes along the way.
		/// </summary>
		public virtual cPoint CalcNearestGridPoint(cPoint oPoint, rpBand oBand)
		{
			int nVPixel, nHPixel;
			int nHPos, nVPos;

			nVPixel = oDesigner.GridVResolution;
			nHPixel = oDesigner.GridHResolution;

			nHPos = (int)Round((__Usual)((double)oPoint.Y / nVPixel), 0);
			nVPos = nVPixel * nHPos;

			nVPixel = (int)Round((__Usual)((double)oPoint.X / nHPixel), 0);
			nHPos = nHPixel * nVPixel;

			// An X beyond the paper width minus aMargins[1] steps back one grid cell. Example:
			// grid 10, X 96 and a limit of 95 give 100, which becomes 90. Anything left of
			// -aMargins[1] is clamped to that value.
			if (nHPos > nPaperWidth - aMargins[1])
			{
				nVPixel--;
				nHPos = nHPixel * nVPixel;
			}
			if (nHPos < -aMargins[1])
			{
				nHPos = -aMargins[1];
			}

			return new cPoint(new __Usual[] { (__Usual)nHPos, (__Usual)nVPos });
		}

		/// <summary>
		/// Returns the next grid line strictly above or below nCurrentY. Example with grid 10 and Y
		/// 24: the nearest line is 20, so moving down gives 30 and moving up keeps 20.
		/// </summary>
		public virtual int CalcNextVGridLoc(int nCurrentY, int nDirection, rpBand oBand)
		{
			int nVPixelSize, nVPixel, nVPos;

			nVPixelSize = oDesigner.GridVResolution;
			nVPixel = (int)Round((__Usual)((double)nCurrentY / nVPixelSize), 0);
			nVPos = nVPixelSize * nVPixel;

			if (nDirection > 0)
			{
				if (nVPos <= nCurrentY)
				{
					nVPixel++;
					nVPos = nVPixelSize * nVPixel;
				}
			}
			else
			{
				if (nVPos >= nCurrentY)
				{
					nVPixel--;
					nVPos = nVPixelSize * nVPixel;
				}
			}

			// The result must lie inside the band. With a band height of 30, a result of 30 drops
			// back to 20, and negative results are clamped to 0.
			if (nVPos >= oBand.nBandHeight)
			{
				nVPixel--;
				nVPos = nVPixelSize * nVPixel;
			}

			if (nVPos < 0)
			{
				nVPos = 0;
			}

			return nVPos;
		}

		/// <summary>
		/// A band's hit range runs from nDevicePosition through its control strip. Example:
		/// position 100 and height 40 match Y from 100 to 157 inclusive, and a point that matches
		/// no band returns null.
		/// </summary>
		public virtual rpBand GetBandFromDevicePointAbsolute(cPoint oPoint)
		{
			__Array aBands;
			uint dwWork;
			rpBand oBand;

			aBands = Bands;

			for (dwWork = 1u; dwWork <= ALen(aBands); dwWork++)
			{
				oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)dwWork - 1));
				if (oPoint.Y >= oBand.nDevicePosition && oPoint.Y <= oBand.nDevicePosition + oBand.nDeviceHeight + BAND_FIELD_SPACING - 1)
				{
					return oBand;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the union of all selected objects' boxes in device coordinates, or null when
		/// nothing is selected.
		/// </summary>
		public virtual cBoundingBox CalcSelectedObjectBoundingArea()
		{
			cBoundingBox oBoundingBox, oWorkBox;
			uint dwWork;
			uint dwSelected;
			rpRectangle oRect;
			oBoundingBox = null;
			dwSelected = ALen(aSelected);
			if (dwSelected != 0u)
			{
				oRect = (rpRectangle)__Usual.ToObject(aSelected.__GetElement(0));
				oBoundingBox = XlateObjBB2Device(oRect.Owner, (cBoundingBox)oRect);
				for (dwWork = 2u; dwWork <= dwSelected; dwWork++)
				{
					oRect = (rpRectangle)__Usual.ToObject(aSelected.__GetElement((int)dwWork - 1));
					oWorkBox = XlateObjBB2Device(oRect.Owner, (cBoundingBox)oRect);
					oBoundingBox.Join(oWorkBox);
				}
			}
			return oBoundingBox;
		}

		public override __Array Children
		{
			get { return aSections; }
		}
	}
}
