/*
 * Implements the designer-side behaviour of a report section: removing a section together with its
 * subsections, selecting and deselecting drawn objects, starting and ending mouse draws and drags,
 * quarter-inch horizontal scrolling, in-place text editing, writing the section's configuration to
 * an rpFileIO stream, copying page setup, compiling the PrintWhen and Trigger expressions, and the
 * menu command handlers. The methods share state held on the section and its designer: aSelected
 * and oLastSelected for the selection, oWorkObj, oOrgOrigin and nWorkAction for a draw or drag in
 * progress, oEditObj with oDesigner.oEdit for the open text editor, and nPixels2Left for the
 * horizontal scroll offset. DrawStart sets up the temporary work object and turns MouseTrap on,
 * and DragEnd clears that state again. Most menu handlers call EditTextEnd first so that an open
 * text edit is committed before the section changes.
 */
using System;
using System.ComponentModel;


using System.Reflection;
using Vulcan;
using CalvaVex.Classmate;
using RT = VulcanRTFuncs.Functions;
using Rdd = PririZa.Functions;
using Des = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpSection : rpBaseSection
	{
		/// <summary>
		/// Unlinks this section from the designer's list and from its parent's list, deletes its
		/// subsections recursively, refreshes the dialog when the caller is a section configuration
		/// dialog, revalidates the report's expressions and marks the report changed; it always
		/// returns true.
		/// </summary>
		public virtual bool DeleteSection(cWindow oWindow)
		{
			bool lRet;
			__Array aList;
			uint nFind, nMax, n;
			rpSection oSection;
			rpBaseSectionCFGDlg oDlg;

			aList = oDesigner.Sections;
			nFind = RT.AScan(aList, this);
			oDesigner.SectionNo = 0;
			// AScan gives a 1-based position; ADel shifts the later elements down and leaves an
			// empty slot at the end, which ASize then trims. After this, SectionNo points at the
			// previous entry and is clamped to at least 1: deleting entry 3 selects entry 2, and
			// deleting entry 1 gives Max(0, 1) = 1.
			RT.ADel(aList, nFind);
			RT.ASize(aList, RT.ALen(aList) - 1u);
			oDesigner.SectionNo = (int)RT.Max((__Usual)(nFind - 1u), (__Usual)1);

			// Only a subsection has a parent; a top-level section is listed only in the designer's
			// Sections.
			if (oParSection != null)
			{
				aList = oParSection.aSections;
				nFind = RT.AScan(aList, this);
				RT.ADel(aList, nFind);
				RT.ASize(aList, RT.ALen(aList) - 1u);
			}

			nMax = RT.ALen(aSections);
			// Counts down from the end, so the positions still to be visited stay valid even if
			// deleting a child also removes it from aSections. The loop is skipped when there are
			// no subsections.
			for (n = nMax; n >= 1; n--)
			{
				oSection = (rpSection)__Usual.ToObject(RT.ArrayGet(aSections, n));
				oSection.DeleteSection(oWindow);
			}

			if (RT.IsInstanceOf(oWindow, "RPBASESECTIONCFGDLG"))
			{
				oDlg = (rpBaseSectionCFGDlg)(object)oWindow;
				oDlg.Refresh();
			}
			oRpReport.ValidateExpressions();
			oDesigner.ReportUpdated();
			Destroy(oDesigner.Names);
			lRet = true;
			return lRet;
		}

		/// <summary>
		/// Unselects each selected object and joins the device-space boxes those calls return, so
		/// one repaint covers the whole old selection. With an empty selection nothing is
		/// repainted, but the selection list and oLastSelected are still cleared.
		/// </summary>
		public virtual void DeselectAllObjects()
		{
			uint nCount, n;
			rpRectangle oObject;
			cBoundingBox oBox = null, oNewBox;
			nCount = RT.ALen(aSelected);
			for (n = 1; n <= nCount; n++)
			{
				oObject = (rpRectangle)__Usual.ToObject(RT.ArrayGet(aSelected, n));
				oNewBox = oObject.Select(false, null);
				if (oBox == null)
					oBox = XlateObjBB2Device(oObject.Owner, oNewBox);
				else
					oBox.Join(XlateObjBB2Device(oObject.Owner, oNewBox));
			}
			RT.ASize(aSelected, 0u);
			oLastSelected = null;
			if (oBox != null)
			{
				oDesigner.RepaintBoundingBox(oBox);
				ShowObjectPosition();
			}
		}

		/// <summary>
		/// Copies the work object and its original origin into locals and clears the shared drag
		/// state first, so the cursor, MouseTrap and nWorkAction are reset even when no drag was in
		/// progress. The method always returns true.
		/// </summary>
		public virtual bool DragEnd(bool lStayInBand)
		{
			rpRectangle oWork = null;
			cPoint oOrigin = null;

			oWork = oWorkObj;
			oOrigin = oOrgOrigin;

			oWorkObj = null;
			oOrgOrigin = null;
			oLastDragPoint = null;

			nWorkAction = 0;
			oDesigner.Pointer = new cPointer((__Usual)new IntPtr(32512) /*IDC_ARROW*/);
			oDesigner.MouseTrap = false;
			if (oWork != null && oOrigin != null)
			{
				// Converts the work object's box to device space and back into the coordinates of
				// the first band, so the offset is measured in one common object space. For
				// example, a box Left of 150 with an origin X of 100 gives nX = 50.
				cBoundingBox oBox = XlateObjBB2Device(oWork.Owner, oWork);
				rpBand oBand = (rpBand)__Usual.ToObject(RT.ArrayGet(Bands, 1u));
				oBox = XlateDeviceBB2Obj(oBox, oBand);
				int nX, nY;
				nX = oBox.Left - oOrigin.X;
				nY = oBox.Top - oOrigin.Y;
				RepositionSelectedObjects(nX, nY, lStayInBand);
				oDesigner.ReportUpdated();
				// The work object only served as the drag outline; once its offset has been
				// applied to the selected objects it is destroyed.
				oWork.Destroy();
			}

			return true;
		}

		/// <summary>
		/// Returns false and changes nothing when the point lies in no band. Otherwise it starts a
		/// creation action whose work boundary is the designer work area limited to that band's
		/// vertical extent.
		/// </summary>
		public virtual bool DrawStart(cPoint oPoint)
		{
			bool lRet;

			rpBand oBand = GetBandFromDevicePoint(oPoint);
			if (oBand == null)
			{
				lRet = false;
			}
			else
			{
				nWorkAction = 1; // creation
				oWorkBoundry = oDesigner.WorkArea;
				oWorkBoundry.Top = oBand.nDevicePosition;
				oWorkBoundry.Height = oBand.nDeviceHeight;
				uint nTool;
				nTool = oDesigner.nWorkTool;
				// Tool numbers follow the Menu_SelectTool handlers: text (6), picture (4) and
				// embedded section (7), as well as 14, are drawn as a rectangle (5) outline while
				// the user drags.
				if ((nTool == 6) || (nTool == 4) || (nTool == 7) || (nTool == 14))
				{
					nTool = 5;
				}
				oPoint = XlateDevicePoint2Obj(oPoint, oBand);
				if (oDesigner.SnapIsOn)
				{
					oPoint = CalcNearestGridPoint(oPoint, oBand);
				}
				// The point is converted into band coordinates and snapped to the grid if snapping
				// is on before the object is created with zero size. DragEnd later clears
				// MouseTrap.
				oWorkObj = (rpRectangle)Des.CreateRpDrawObject((int)nTool, oBand, oPoint, new cDimension((__Usual)0, (__Usual)0), null);
				oWorkObj.LeftColor = 8421504u /*Grey*/;
				oWorkObj.TopColor = 8421504u /*Grey*/;
				oWorkObj.RightColor = 8421504u /*Grey*/;
				oWorkObj.BottomColor = 8421504u /*Grey*/;
				oWorkObj.RasterOperation = 7;
				PaintDrawObject(oWorkObj);
				oDesigner.MouseTrap = true;
				lRet = true;
			}

			return lRet;
		}

		/// <summary>
		/// Scrolls the canvas horizontally by a number of quarter inches and returns the pixel
		/// shift it applied, or 0 when nQtrUnits is 0 or nothing moved. The scrollbar position is
		/// first clamped into its range.
		/// </summary>
		public virtual int HQtrUnitScroll(int nQtrUnits)
		{
			cScrollBar cb;
			cRange oRange;

			cb = oDesigner.WindowHorizontalScrollBar;
			oRange = cb.Range;
			int nPos, nRt;
			nPos = cb.Position;
			nRt = 0;
			int nRtChgBfrAdj;
			cBoundingBox oBox = oDesigner.WorkArea;
			if (nQtrUnits != 0)
			{
				nPos = (int)RT.Max(RT.Min((__Usual)(nPos + nQtrUnits), (__Usual)oRange.Max), (__Usual)oRange.Min);
				cb.Position = nPos;
				// At the minimum position the shift cancels the whole offset, so nPixels2Left
				// returns to 0. At the maximum position the shift lines up the right paper edge
				// with the visible width plus 2 pixels.
				if (cb.Position == oRange.Min)
				{
					nRt = (nPixels2Left) * (-1);
				}
				else
				{
					if (cb.Position == oRange.Max)
					{
						nRt = PaperWidthDevice - oBox.Width - nPixels2Left + 2;
					}
					else
					{
						// Integer arithmetic: at 96 pixels per inch with nQtrUnits = 2 this gives
						// 96 / 4 * 2 = 48. The result is capped by the distance left to the right
						// end when moving right, or to the left end when moving left.
						nRtChgBfrAdj = Des.nDevicePixelsPerInchX / 4 * nQtrUnits; // quarter inch
						if (nQtrUnits > 0)
						{
							nRt = (int)RT.Min((__Usual)(PaperWidthDevice - oBox.Width - nPixels2Left + 2), (__Usual)nRtChgBfrAdj);
						}
						else
						{
							nRt = (int)RT.Max((__Usual)nRtChgBfrAdj, (__Usual)((nPixels2Left) * (-1)));
						}
					}
				}
				// The open text edit is closed before scrolling, since its window is placed in
				// device coordinates. The canvas and the ruler scroll opposite to the offset
				// change, and the ruler scrolls its canvas area without one pixel at each side.
				if (nRt != 0)
				{
					EditTextEnd();
					nPixels2Left = nPixels2Left + nRt;
					oDesigner.ScrollDC(nRt * (-1), 0, oBox);
					//
					oBox = oDesigner.oRulerBar.CanvasArea;
					oBox.Left = oBox.Left + 1;
					oBox.Right = oBox.Right - 1;
					oDesigner.oRulerBar.ScrollDC(nRt * (-1), 0, oBox);
					//
					oDesigner.ForcePaint();
				}
			}
			return nRt;
		}

		/// <summary>
		/// Any edit already open is closed first, so only one editor window exists. The new editor
		/// is stored in oDesigner.oEdit and placed over the text object's normalized bounding box
		/// in device space, widened and heightened by one pixel. The method always returns true.
		/// </summary>
		public virtual bool EditTextBegin(rpText oTextObject)
		{
			cMultiLineEdit oEdit;
			bool lRet;

			EditTextEnd();
			oEdit = oDesigner.oEdit = new cMultiLineEdit((__Usual)oDesigner, (__Usual)4000, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)1082134596 /*WS_CHILD | WS_BORDER | ES_WANTRETURN | ES_AUTOVSCROLL | ES_MULTILINE*/, (__Usual)0);
			oEdit.BackgroundColor = new cColor((__Usual)16777215u);
			oEditObj = oTextObject;
			cBoundingBox oBox = ((rpRectangle)oTextObject).BoundingBox;
			oBox.Normalize();
			oBox = XlateObjBB2Device(oTextObject.Owner, oBox);
			oBox.Width = oBox.Width + 1;
			oBox.Height = oBox.Height + 1;
			oEdit.WindowArea = oBox;
			oTextObject.EditStart(oEdit);
			lRet = true;
			return lRet;
		}

		public virtual int OnMouseButtonDown(cMouseEvent oEvent)
		{
			// Records the position before dispatching; buttons other than left and right are only
			// recorded.
			oLastPoint = oEvent.Position;
			if (oEvent.IsLeftButton)
			{
				OnMouseLButtonDown(oEvent);
			}
			else
			{
				if (oEvent.IsRightButton)
				{
					OnMouseRButtonDown(oEvent);
				}
			}
			return 0;
		}

		/// <summary>
		/// Does nothing when no edit is open. oEditObj and oDesigner.oEdit are cleared before
		/// EditEnd and EndWindow run, so a nested call during them returns without acting.
		/// Afterwards focus goes back to the designer and the object's full box is repainted. The
		/// method always returns true.
		/// </summary>
		public virtual bool EditTextEnd()
		{
			if (oEditObj != null)
			{
				rpText oObj = oEditObj;
				oEditObj = null;
				cMultiLineEdit oEdit = oDesigner.oEdit;
				oDesigner.oEdit = null;
				oObj.EditEnd(oEdit);
				oEdit.EndWindow();
				cBoundingBox oBox = ((rpRectangle)oObj).FullBoundingBox;
				oBox = XlateObjBB2Device(oObj.Owner, oBox);
				oDesigner.SetFocus();
				oDesigner.RepaintBoundingBox(oBox);
				oDesigner.ForcePaint();
				oDesigner.ReportUpdated();
			}
			return true;
		}

		public override bool ExportCfg(rpFileIO oFileIO, string cClassName = "")
		{
			string cField, cWork;
			if (RT.Empty(cClassName))
			{
				cClassName = "rpSection";
			}
			cField = cClassName;
			oFileIO.Write(RT.Str((__Usual)(uint)cField.Length, (__Usual)5, (__Usual)0));
			oFileIO.Write(cField);

			cWork = RT.Str3(aMargins[1], 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(aMargins[0], 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(aMargins[3], 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(aMargins[2], 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nPaperSize, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nPaperLength, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nPaperWidth, 10, 0) + "\u0001";
			cWork = cWork + (lLandscape ? "Y" : "N") + "\u0001";
			cWork = cWork + cColLabelName + "\u0001";
			cWork = cWork + RT.Str3(nColCount, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nColHeight, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nColWidth, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nColHGap, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nColVGap, 10, 0) + "\u0001";
			cWork = cWork + (lColPrintAcross ? "Y" : "N") + "\u0001";
			cWork = cWork + RT.Str3(nColsPerRec, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nPixels2Top, 10, 0) + "\u0001";
			cWork = cWork + RT.Str3(nPixels2Left, 10, 0) + "\u0001";
			cWork = cWork + cTriggerExp + "\u0001";
			cWork = cWork + cPrintWhen + "\u0001";
			cWork = cWork + RT.Str3(nPaperBin, 10, 0) + "\u0001";

			oFileIO.Write("02");
			oFileIO.Write(RT.Str3((uint)cWork.Length, 10, 0));
			oFileIO.Write(cWork);

			base.ExportCfg(oFileIO, "");
			oBkGndBand.ExportCfg(oFileIO);

			uint nCount, n;
			// export bands...
			nCount = RT.ALen(aBands);
			oFileIO.Write(RT.Str3(nCount, 10, 0));
			for (n = 1; n <= nCount; n++)
			{
				rpBand oBand = (rpBand)__Usual.ToObject(RT.ArrayGet(aBands, n));
				oBand.ExportCfg(oFileIO);
			}
			// export groups...
			nCount = RT.ALen(aGroups);
			oFileIO.Write(RT.Str3(nCount, 10, 0));
			for (n = 1; n <= nCount; n++)
			{
				rpGroup oGroup = (rpGroup)__Usual.ToObject(RT.ArrayGet(aGroups, n));
				oGroup.ExportCfg(oFileIO);
			}
			// export variables...
			nCount = RT.ALen(aVars);
			oFileIO.Write(RT.Str3(nCount, 10, 0));
			for (n = 1; n <= nCount; n++)
			{
				rpVariable oVar = (rpVariable)__Usual.ToObject(RT.ArrayGet(aVars, n));
				oVar.ExportCfg(oFileIO);
			}
			// export sections...
			nCount = RT.ALen(aSections);
			oFileIO.Write(RT.Str3(nCount, 10, 0));
			for (n = 1; n <= nCount; n++)
			{
				rpSection oSection = (rpSection)__Usual.ToObject(RT.ArrayGet(aSections, n));
				oSection.ExportCfg(oFileIO, "");
			}

			return true;
		}

		/// <summary>
		/// True for any column label name except the two standard report constants.
		/// </summary>
		public virtual bool FixedLabelSection
		{
			get
			{
				if (cColLabelName == Des.STANDARD_REPORT || cColLabelName == Des.USERDEFINED_REPORT)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Copies only the margins, orientation, paper size, dimensions and bin, not the column
		/// settings. The same source section is passed on to every subsection, so the whole subtree
		/// ends up matching it; the method always returns true.
		/// </summary>
		public virtual bool InheritPageSetUp(rpSection oSection)
		{
			uint nCount, n;
			rpSection oLocalSection;

			aMargins[1] = oSection.aMargins[1];
			aMargins[0] = oSection.aMargins[0];
			aMargins[3] = oSection.aMargins[3];
			aMargins[2] = oSection.aMargins[2];
			lLandscape = oSection.lLandscape;
			nPaperWidth = oSection.nPaperWidth;
			nPaperLength = oSection.nPaperLength;
			nPaperSize = oSection.nPaperSize;
			nPaperBin = oSection.nPaperBin;

			nCount = RT.ALen(aSections);
			for (n = 1; n <= nCount; n++)
			{
				oLocalSection = (rpSection)__Usual.ToObject(RT.ArrayGet(aSections, n));
				oLocalSection.InheritPageSetUp(oSection);
			}
			return true;
		}

		/// <summary>
		/// Initializes the base, the background band, every band and every group against the given
		/// field and variable tables, then compiles the PrintWhen and Trigger expressions.
		/// </summary>
		public override bool InitExpressions(__Array aFlds, uint nFlds, __Array aVars, uint nVars)
		{
			bool lRet = true;

			base.InitExpressions(aFlds, nFlds, aVars, nVars);

			oBkGndBand.InitExpressions(this, aFlds, nFlds, aVars, nVars);

			rpBand oBand;
			uint nCount, n;
			nCount = RT.ALen(aBands);
			for (n = 1; n <= nCount; n++)
			{
				oBand = (rpBand)__Usual.ToObject(RT.ArrayGet(aBands, n));
				oBand.InitExpressions(this, aFlds, nFlds, aVars, nVars);
			}

			rpGroup oGroup;
			nCount = RT.ALen(aGroups);
			for (n = 1; n <= nCount; n++)
			{
				oGroup = (rpGroup)__Usual.ToObject(RT.ArrayGet(aGroups, n));
				oGroup.InitExpressions(this, aFlds, nFlds, aVars, nVars);
			}
			Rdd.SetReportProState(4139);
			Error oError;
			// An empty PrintWhen always prints. A non-empty one is compiled and run once, and it
			// fails when compiling gives NIL or the result type is not 8. A failure only shows an
			// error dialog: bPrintWhen keeps the value it got and the method still returns true.
			if (RT.Empty(cPrintWhen))
			{
				bPrintWhen = (__Usual)new Codeblocks.AlwaysTrueAltBlock();
			}
			else
			{
				if ((bPrintWhen = ExpBlk(aFlds, nFlds, aVars, nVars, cPrintWhen)) == __Usual._NIL ||
					RT.UsualType(Rdd.ExecuteCodeBlock(bPrintWhen)) != 8u)
				{
					oError = new Error();
					oError.Description = Rdd.rpLangString(4028 /*"Expression did not validate for PrintWhen = "*/) + cPrintWhen;
					Rdd.ShowErrorDlg(oError, true);
				}
			}
			// Only subsections have a Trigger; it is compiled in the parent section's context
			// without field or variable tables.
			if (oParSection != null)
			{
				if (RT.Empty(cTriggerExp))
				{
					bTriggerBlk = (__Usual)new Codeblocks.AlwaysTrueSecondBlock();
				}
				else
				{
					if ((bTriggerBlk = oParSection.ExpBlk(null, 0, null, 0, cTriggerExp)) == __Usual._NIL)
					{
						oError = new Error();
						oError.Description = Rdd.rpLangString(4036 /*"Expression did not validate for Trigger = "*/) + cTriggerExp;
						Rdd.ShowErrorDlg(oError, true);
					}
				}
			}

			return lRet;
		}

		public virtual rpRectangle LastSelected
		{
			// Repaints the union of the old and new last-selected objects' full boxes, so the
			// highlight moves in one repaint; setting null repaints only the old one.
			set
			{
				cBoundingBox oBox = null;
				if (oLastSelected != null)
				{
					oBox = XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox);
				}
				oLastSelected = value;
				if (oLastSelected != null)
				{
					if (oBox == null)
					{
						oBox = XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox);
					}
					else
					{
						oBox.Join(XlateObjBB2Device(oLastSelected.Owner, oLastSelected.FullBoundingBox));
					}
				}
				if (oBox != null)
				{
					oDesigner.RepaintBoundingBox(oBox);
					oDesigner.UpdateWindow();
				}
				return;
			}
		}

		public virtual int LeftMarginDevice
		{
			get { return Des.TWIPS2DeviceX(aMargins[1]); }
		}

		public virtual int PrintAreaWidth
		{
			// Paper width minus the margins at indexes 1 and 3, in the margins' units; for example
			// 12240 - 1440 - 1440 = 9360.
			get { return nPaperWidth - aMargins[1] - aMargins[3]; }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow" })]
		public virtual __Usual Menu_AddSection(params __Usual[] aNames)
		{
			__Usual oWindow = default(__Usual);
			// Calls in the Clipper convention pass the window as the first argument; when none is
			// given, oWindow stays NIL.
			if (aNames != null && aNames.Length > 0)
			{
				oWindow = aNames[0];
			}
			AddSection((cWindow)__Usual.ToObject(oWindow));
			return __Usual._NIL;
		}

		public virtual __Usual Menu_CenterObjects()
		{
			ObjCenter();
			return __Usual._NIL;
		}

		public virtual __Usual Menu_CopySelectedObjects()
		{
			ObjCopySelected();
			return __Usual._NIL;
		}

		public virtual __Usual Menu_CutSelectedObjects()
		{
			ObjCutSelected();
			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow" })]
		public virtual __Usual Menu_DeleteSection(params __Usual[] aNames)
		{
			__Usual oWindow = default(__Usual);
			if (aNames != null && aNames.Length > 0)
			{
				oWindow = aNames[0];
			}
			// The subsection is deleted only when the user confirms.
			if (Rdd.YesNo(oWindow, Rdd.rpLangString(4566 /* "Delete SubSection" */), Rdd.rpLangString(4567 /* "Do you wish to delete this Subsection?" */)))
			{
				DeleteSection((cWindow)__Usual.ToObject(oWindow));
			}
			return __Usual._NIL;
		}

		public virtual __Usual Menu_DeleteSelectedObjects()
		{
			ObjDeleteSelected(3);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_PasteObjects()
		{
			ObjPaste();
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectAll()
		{
			EditTextEnd();
			DeselectAllObjects();

			cBoundingBox oGrandBox = null, oBox;
			// The local aBands takes its value from the Bands property, not from the field of the
			// same name.
			__Array aBands = Bands;
			uint nCount = RT.ALen(aBands);
			uint nBand;
			for (nBand = 1; nBand <= nCount; nBand++)
			{
				rpBand oBand = (rpBand)__Usual.ToObject(RT.ArrayGet(aBands, nBand));
				// Each band appends its objects to aSelected and returns their box, or null when
				// it has none. The boxes are joined in device space for a single repaint.
				oBox = oBand.SelectAll(aSelected); // selects all objects in the band...
				if (oBox != null)
				{
					if (oGrandBox == null)
					{
						oGrandBox = XlateObjBB2Device(oBand, oBox);
					}
					else
					{
						oGrandBox.Join(XlateObjBB2Device(oBand, oBox));
					}
				}
			}
			if (RT.ALen(aSelected) != 0)
			{
				// The object appended last becomes oLastSelected; it is set directly, without the
				// LastSelected setter, because the repaint below already covers it.
				oLastSelected = (rpRectangle)__Usual.ToObject(RT.ATail(aSelected));
			}
			if (oGrandBox != null)
			{
				oDesigner.RepaintBoundingBox(oGrandBox);
			}
			oDesigner.ForcePaint();
			MenuInitialize(true, true);
			ShowObjectPosition();

			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectGrouping()
		{
			EditTextEnd();
			rpGroupDlg oDlg;
			oDlg = new rpGroupDlg((__Usual)oDesigner.ShellWindow);
			// aGroups is replaced by the dialog's groups, and grouping is reconfigured, only when
			// InitParams returns true.
			if (oDlg.InitParams(this))
			{
				aGroups = oDlg.Groups;
				ConfigureGrouping();
				oDesigner.Repaint();
				oDesigner.ForcePaint();
				oDesigner.ReportUpdated();
			}
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolEllipse()
		{
			SelectTool(1);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolEmbeddedSection()
		{
			SelectTool(7);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolField()
		{
			SelectTool(2);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolLine()
		{
			SelectTool(3);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolPicture()
		{
			SelectTool(4);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolPointer()
		{
			SelectTool(99);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolRectangle()
		{
			SelectTool(5);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SelectToolText()
		{
			SelectTool(6);
			return __Usual._NIL;
		}

		public virtual __Usual Menu_Send2Back()
		{
			ObjSend2Back();
			return __Usual._NIL;
		}

		public virtual __Usual Menu_Send2Front()
		{
			ObjSend2Front();
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SetFilter()
		{
			EditTextEnd();
			if (oDataSource.SetFilter(oDesigner))
			{
				oDesigner.ReportUpdated();
			}
			return __Usual._NIL;
		}

		public virtual __Usual Menu_SetFont()
		{
			EditTextEnd();
			// After the font is applied, the union of every selected object's full box is
			// repainted. The report is marked changed only when something was selected.
			SetObjectFont(aSelected);

			cBoundingBox oGrandBox = null, oBox;
			uint nCount = RT.ALen(aSelected);
			for (uint n = 1; n <= nCount; n++)
			{
				rpRectangle oObject = (rpRectangle)__Usual.ToObject(RT.ArrayGet(aSelected, n));
				oBox = XlateObjBB2Device(oObject.Owner, oObject.FullBoundingBox);
				if (oGrandBox == null)
				{
					oGrandBox = oBox;
				}
				else
				{
					oGrandBox.Join(oBox);
				}
			}
			if (oGrandBox != null)
			{
				oDesigner.RepaintBoundingBox(oGrandBox);
				oDesigner.ReportUpdated();
			}
			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow" })]
		public virtual __Usual Menu_SetPrintWhen(params __Usual[] aNames)
		{
			__Usual oWindow = default(__Usual);
			if (aNames != null && aNames.Length > 0)
			{
				oWindow = aNames[0];
			}
			rpExpBuilderDlg oDlg;
			oDlg = new rpExpBuilderDlg(oWindow);
			// Returns true only when the dialog accepts. Unlike InitExpressions, an empty,
			// uncompilable or wrongly typed expression is replaced by an always-true block without
			// an error, while cPrintWhen keeps the text that was entered.
			if (oDlg.InitParams(Rdd.rpLangString(4751 /*"Print when..."*/), this, cPrintWhen, true, true,
								1, true, Tables, Fields, Rdd.GenFunctions(), Variables, null, true))
			{
				cPrintWhen = oDlg.Expression;
				if (RT.Empty(cPrintWhen) ||
					(bPrintWhen = ExpBlk(null, 0, null, 0, cPrintWhen)) == __Usual._NIL ||
					RT.UsualType(Rdd.ExecuteCodeBlock(bPrintWhen)) != 8u)
				{
					bPrintWhen = (__Usual)new Codeblocks.AlwaysTrueThirdBlock();
				}
				oDesigner.ReportUpdated();
				return true;
			}
			else
			{
				return false;
			}
		}

		public virtual __Usual Menu_SetSortOrder()
		{
			EditTextEnd();
			if (oDataSource.SetSortOrder(oDesigner))
			{
				oDesigner.ReportUpdated();
			}
			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oWindow" })]
		public virtual __Usual Menu_SetTrigger(params __Usual[] aNames)
		{
			__Usual oWindow = default(__Usual);
			if (aNames != null && aNames.Length > 0)
			{
				oWindow = aNames[0];
			}
			// The first argument, or NIL when there is none, is passed to SetTrigger as the owner
			// window.
			SetTrigger((cWindow)__Usual.ToObject(oWindow));
			return __Usual._NIL;
		}
	}
}
