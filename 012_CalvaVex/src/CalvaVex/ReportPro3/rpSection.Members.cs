using System;
using Vulcan;
using CalvaVex.Classmate;
using RT = VulcanRTFuncs.Functions;
using DesignerFunctions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
	// rpSection's constructor and the handlers that the report window (rpDesigner, whose section pane it
	// is) forwards to the current section: painting, erasing, the right button, dropping; and the mouse
	// tracking steps (DrawObject, DragObject, LassoObjects) that OnMouseMove runs between the *Start and
	// *End methods of the other pieces.
	public partial class rpSection : rpBaseSection
	{
		private const int SECTION_KIND_TRIGGERED = 6;
		private const int BAND_HEADER = -1;
		private const int BAND_BODY = 500;
		private const int BAND_FOOTER = 1001;
		private const int BAND_SUMMARY = 1002;
		private const int DEFAULT_BAND_HEIGHT = 720;    // 1/2 inch

		/// <summary>(oReport, nType, oParent): a section of oReport; nType 7 a master (detail) section with header,
		/// body, footer and summary bands, 6 a section triggered inside oParent (body and summary bands; page
		/// set-up taken from oParent); 0 when the report is read from a file (the file then brings the bands).</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oParent" })]
		public rpSection(params __Usual[] args) : base(_ParentArgs(args))
		{
			if (args != null && args.Length > 0 && RT.IsObject(args[0]))
			{
				oRpReport = __Usual.ToObject(args[0]) as rpReport;
			}
			int nType = args != null && args.Length > 1 && RT.IsNumeric(args[1]) ? (int)args[1] : 0;
			oDesigner = oRpReport == null ? null : oRpReport.oParent as rpDesigner;
			cTriggerExp = "";
			bTriggerBlk = __Usual._NIL;
			uTriggerValue = __Usual._NIL;
			cPrintWhen = "";
			bPrintWhen = __Usual._NIL;
			aBands = __Array.__ArrayNew(0);
			aGroups = __Array.__ArrayNew(0);
			aSelected = __Array.__ArrayNew(0);
			aMargins = new int[] { 720, 720, 720, 720 };     // top, left, bottom, right
			cColLabelName = DesignerFunctions.STANDARD_REPORT;
			nColsPerRec = 1;
			nWorkAction = 0u;
			oBkGndBand = new rpBand(this, 0, "", 0);
			rpPrinter oPrinter = oRpReport == null ? null : oRpReport.oPrinter;
			if (oParSection is rpSection oParent)
			{
				InheritPageSetUp(oParent);
			}
			else if (oPrinter != null)
			{
				nPaperSize = oPrinter.PaperSize;
				lLandscape = oPrinter.LandScape;
				nPaperBin = oPrinter.DefaultPaperSource;
				nPaperWidth = (int)oPrinter.PaperWidth;
				nPaperLength = (int)oPrinter.PaperLength;
			}
			if (nType != 0)
			{
				if (nType != SECTION_KIND_TRIGGERED && oParSection == null)
				{
					RT.AAdd(aBands, new rpBand(this, BAND_HEADER, PririZa.Functions.rpLangString(4716u), DEFAULT_BAND_HEIGHT));
				}
				RT.AAdd(aBands, new rpBand(this, BAND_BODY, PririZa.Functions.rpLangString(4714u), DEFAULT_BAND_HEIGHT));
				if (nType != SECTION_KIND_TRIGGERED && oParSection == null)
				{
					RT.AAdd(aBands, new rpBand(this, BAND_FOOTER, PririZa.Functions.rpLangString(4715u), DEFAULT_BAND_HEIGHT));
					lHdrFtrBands = true;
				}
				RT.AAdd(aBands, new rpBand(this, BAND_SUMMARY, PririZa.Functions.rpLangString(4502u), 0));
			}
		}

		// typed forms for the callers in this library; internal, since CreateInstance (reading a report) needs the
		// class to have a single public constructor
		internal rpSection(rpReport oReport, int nType, object oParent)
			: this(new __Usual[] { __Usual.op_Implicit((object)oReport), nType, oParent == null ? __Usual._NIL : __Usual.op_Implicit(oParent) })
		{
		}

		internal rpSection(rpReport oReport, int nType, rpSection oParent) : this(oReport, nType, (object)oParent)
		{
		}

		private static __Usual[] _ParentArgs(__Usual[] args)
		{
			return args != null && args.Length > 2 && RT.IsObject(args[2]) ? new __Usual[] { args[2] } : new __Usual[0];
		}

		/// <summary>Makes the section a one-band page (title and summary pages): only its body band.</summary>
		protected void _SingleBodyBand()
		{
			if (RT.ALen(aBands) != 0u)
			{
				aBands = new __Array(new __Usual[] { new rpBand(this, BAND_BODY, PririZa.Functions.rpLangString(4714u), DEFAULT_BAND_HEIGHT) });
				lHdrFtrBands = false;
			}
		}

		public static implicit operator __Usual(rpSection o) { return __Usual.op_Implicit((object)o); }
		public static explicit operator rpSection(__Usual u) { return (rpSection)__Usual.ToObject(u); }

		/// <summary>The device context of the report window's work area, laid out in TWIPS with the page's left
		/// margin at the left of the work area (as PaintDrawObject lays it out).</summary>
		protected virtual void _SetupDesignDC(cHDC oDC)
		{
			cBoundingBox oWS = oDesigner.WorkArea;
			oDC.UnitOfMeasure = 5;  // TWIPS
			oDC.SetOriginOffset((__VOFloat)(DesignerFunctions.MapObjPixelX2DevicePixel(aMargins[1]) + DesignerFunctions.DeviceX2TWIPS(oWS.Left - nPixels2Left)), new __VOFloat(0d, 0, 0));
		}

		/// <summary>Paints the objects of the bands shown (the background band in background mode), each band's
		/// objects in their z-order (first in the list at the back).</summary>
		public virtual unsafe int OnPaint(cEvent oEvent)
		{
			cHDC oDC = new cHDC(new __Usual[0]);
			oDC.BeginPaint(oDesigner);
			_SetupDesignDC(oDC);
			_PaintBands(oDC);
			oDC.EndPaint(oDesigner);
			return 0;
		}

		protected virtual void _PaintBands(cHDC oDC)
		{
			__Array aShown = Bands;
			uint nBands = RT.ALen(aShown);
			for (uint n = 1u; n <= nBands; n++)
			{
				rpBand oBand = (rpBand)__Usual.ToObject(aShown.__GetElement((int)n - 1));
				int nYOffset = DesignerFunctions.DeviceY2TWIPS(oBand.nDevicePosition);
				uint nObjs = RT.ALen(oBand.aObjList);
				for (uint i = 1u; i <= nObjs; i++)
				{
					rpRectangle oObj = (rpRectangle)__Usual.ToObject(oBand.aObjList.__GetElement((int)i - 1));
					oObj.Paint(oDC, nYOffset, (object)oObj == (object)oLastSelected, oDesigner.ProofIsOn, true, "");
				}
			}
		}

		/// <summary>Clears the work area to white (the page).</summary>
		public virtual unsafe int OnEraseBackground(cEvent oEvent)
		{
			cBoundingBox oWS = oDesigner.WorkArea;
			void* hDC = (void*)(IntPtr)(long)oEvent.wParam;
			if (hDC != null)
			{
				VeltaTro.Functions.PatBlt(hDC, oWS.Left, oWS.Top, oWS.Width, oWS.Height, 0x00FF0062u);     // WHITENESS
			}
			return 1;
		}

		/// <summary>Right button: the object under the mouse is selected (unless it already is) and the object
		/// menu of the selection (rpDOMenu: cut, copy, paste, delete, alignment, position, the objects' own
		/// dialogs) is shown.</summary>
		public virtual int OnMouseRButtonDown(cMouseEvent oEvent)
		{
			cPoint oPoint = oEvent.Position;
			EditTextEnd();
			object oHit = null;
			if (HitTest(oPoint, ref oHit) && oHit is rpRectangle oObj && !oObj.Selected)
			{
				SelectObject(oPoint, false);
			}
			rpDOMenu oMenu = new rpDOMenu(new __Usual[] { oDesigner, oDesigner, aSelected, true });
			oMenu.Show();
			return 0;
		}

		/// <summary>Selects the topmost object under the device point oPoint; with lAdd the object is added to
		/// (or, when selected, taken out of) the selection, else it becomes the only selected object. False when
		/// no object is there.</summary>
		public virtual bool SelectObject(cPoint oPoint, bool lAdd)
		{
			object oHit = null;
			if (!HitTest(oPoint, ref oHit) || !(oHit is rpRectangle oObj))
			{
				if (!lAdd)
				{
					DeselectAllObjects();
				}
				return false;
			}
			cBoundingBox oRepaint;
			if (lAdd && oObj.Selected)
			{
				oRepaint = XlateObjBB2Device(oObj.Owner, oObj.Select(false, null));
				uint nPos = RT.AScan(aSelected, oObj);
				if (nPos != 0u)
				{
					RT.ADel(aSelected, nPos);
					RT.ASize(aSelected, RT.ALen(aSelected) - 1u);
				}
				oLastSelected = RT.ALen(aSelected) == 0u ? null : (rpRectangle)__Usual.ToObject(RT.ATail(aSelected));
			}
			else
			{
				if (!lAdd && !oObj.Selected)
				{
					DeselectAllObjects();
				}
				rpRectangle oPrevious = oLastSelected;
				oRepaint = XlateObjBB2Device(oObj.Owner, oObj.Select(true, null));
				if (RT.AScan(aSelected, oObj) == 0u)
				{
					RT.AAdd(aSelected, oObj);
				}
				oLastSelected = oObj;
				if (oPrevious != null && (object)oPrevious != (object)oObj)
				{
					oRepaint.Join(XlateObjBB2Device(oPrevious.Owner, oPrevious.FullBoundingBox));
				}
			}
			oDesigner.RepaintBoundingBox(oRepaint);
			ShowObjectPosition();
			oDesigner.MenuInitialize();
			return true;
		}

		/// <summary>The device point as a point of the band the work object was started in, kept within the
		/// band's area (oWorkBoundry) and snapped to the grid when snapping is on.</summary>
		protected virtual cPoint _WorkPoint(cPoint oPoint)
		{
			if (oWorkBoundry != null)
			{
				oPoint = new cPoint(new __Usual[] { Math.Max(oWorkBoundry.AbsLeft, Math.Min(oWorkBoundry.AbsRight, oPoint.X)), Math.Max(oWorkBoundry.AbsTop, Math.Min(oWorkBoundry.AbsBottom, oPoint.Y)) });
			}
			cPoint oObjPoint = XlateDevicePoint2Obj(oPoint, oWorkObj.Owner);
			if (oDesigner.SnapIsOn)
			{
				oObjPoint = CalcNearestGridPoint(oObjPoint, oWorkObj.Owner);
			}
			return oObjPoint;
		}

		/// <summary>Drawing (and stretching): the outline of the work object follows the mouse: its end point
		/// moves to the device point oPoint, in x when lX, in y when lY.</summary>
		public virtual bool DrawObject(cPoint oPoint, bool lX, bool lY)
		{
			if (oWorkObj == null)
			{
				return false;
			}
			PaintDrawObject(oWorkObj);       // the outline is drawn XOR: drawing it again takes it away
			cPoint oEnd = _WorkPoint(oPoint);
			cPoint oOld = oWorkObj.EndPoint;
			oWorkObj.EndPoint = new cPoint(new __Usual[] { lX ? oEnd.X : oOld.X, lY ? oEnd.Y : oOld.Y });
			PaintDrawObject(oWorkObj);
			return true;
		}

		/// <summary>Dragging: the outline of the selection moves with the mouse from the last point.</summary>
		public virtual bool DragObject(cPoint oPoint)
		{
			if (oWorkObj == null || oLastDragPoint == null)
			{
				return false;
			}
			PaintDrawObject(oWorkObj);
			oWorkObj.Offset(DesignerFunctions.DeviceX2TWIPS(oPoint.X - oLastDragPoint.X), DesignerFunctions.DeviceY2TWIPS(oPoint.Y - oLastDragPoint.Y));
			oLastDragPoint = oPoint;
			PaintDrawObject(oWorkObj);
			return true;
		}

		/// <summary>Lasso: the selecting rectangle spans from where the button went down to the mouse.</summary>
		public virtual bool LassoObjects(cPoint oPoint)
		{
			if (oWorkObj == null)
			{
				return false;
			}
			PaintDrawObject(oWorkObj);
			oWorkObj.EndPoint = XlateDevicePoint2Obj(oPoint, oWorkObj.Owner);
			PaintDrawObject(oWorkObj);
			return true;
		}

		/// <summary>Reads back what ExportCfg writes after the class name: the section's record ("02", length 10),
		/// the data source (base), the background band, the bands, groups, variables and the sections within it
		/// (each: class name, then its own record).</summary>
		public override bool ImportCfg(rpFileIO oFileIO, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict)
		{
			PririZa.Functions.SetReportProState(4127u);
			if (oFileIO.Read(2) != "02")
			{
				return false;
			}
			string[] a = oFileIO.Read((int)RT.Val(oFileIO.Read(10))).Split('\u0001');
			Func<int, int> n = i => i < a.Length ? (int)RT.Val(a[i]) : 0;
			aMargins[1] = n(0);
			aMargins[0] = n(1);
			aMargins[3] = n(2);
			aMargins[2] = n(3);
			nPaperSize = n(4);
			nPaperLength = n(5);
			nPaperWidth = n(6);
			lLandscape = a.Length > 7 && a[7] == "Y";
			cColLabelName = a.Length > 8 ? a[8] : "";
			nColCount = (uint)n(9);
			nColHeight = n(10);
			nColWidth = n(11);
			nColHGap = n(12);
			nColVGap = n(13);
			lColPrintAcross = a.Length > 14 && a[14] == "Y";
			nColsPerRec = n(15);
			nPixels2Top = n(16);
			nPixels2Left = n(17);
			cTriggerExp = a.Length > 18 ? a[18] : "";
			cPrintWhen = a.Length > 19 ? a[19] : "";
			nPaperBin = n(20);
			if (cColLabelName == "Standard Report (No Columns)")
				cColLabelName = DesignerFunctions.STANDARD_REPORT;
			else if (cColLabelName == "User Defined Format")
				cColLabelName = DesignerFunctions.USERDEFINED_REPORT;

			base.ImportCfg(oFileIO, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
			PririZa.Functions.SetReportProState(4117u);
			oBkGndBand = new rpBand(this, 0, "", 0);
			oBkGndBand.ImportCfg(oFileIO, this, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
			aBands = __Array.__ArrayNew(0);
			uint nCount = (uint)RT.Val(oFileIO.Read(10));
			for (uint i = 1u; i <= nCount; i++)
			{
				rpBand oBand = new rpBand(this, 0, "", 0);
				oBand.ImportCfg(oFileIO, this, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
				RT.AAdd(aBands, oBand);
			}
			lHdrFtrBands = RT.AScan(aBands, (Codeblock)new Codeblocks.NoBandTypeCodeblock()) != 0u;
			nCount = (uint)RT.Val(oFileIO.Read(10));
			for (uint i = 1u; i <= nCount; i++)
			{
				rpGroup oGroup = new rpGroup();
				oGroup.ImportCfg(oFileIO);
				RT.AAdd(aGroups, __Usual.op_Implicit((object)oGroup));
			}
			nCount = (uint)RT.Val(oFileIO.Read(10));
			for (uint i = 1u; i <= nCount; i++)
			{
				rpVariable oVar = new rpVariable(nID);
				oVar.ImportCfg(oFileIO);
				if (!RT.Empty(oVar.cName))
				{
					RT.AAdd(aVars, oVar);
				}
			}
			nCount = (uint)RT.Val(oFileIO.Read(10));
			for (uint i = 1u; i <= nCount; i++)
			{
				PririZa.Functions.SetReportProState(4127u);
				string cClassName = oFileIO.Read((int)RT.Val(oFileIO.Read(5)));
				rpSection oTrigger;
				try
				{
					oTrigger = (rpSection)RT.CreateInstance(RT.String2Symbol("CalvaVex.ReportPro3." + cClassName), __Usual.op_Implicit((object)oRpReport), (__Usual)0, this);
				}
				catch
				{
					Vulcan.Error oErr = new Vulcan.Error();
					oErr.Description = PririZa.Functions.rpLangString(4033u) + cClassName;
					throw oErr;
				}
				RT.AAdd(aSections, oTrigger);
				RT.AAdd(oRpReport.aSections, oTrigger);
				oTrigger.ImportCfg(oFileIO, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
			}
			return true;
		}

		/// <summary>A drag entering the report window: fields dragged from the field list can be dropped.</summary>
		public virtual int OnIDropTarget_DragEnter(cDropTargetEvent oEvent)
		{
			lGoodDrag = oDesigner != null && oDesigner.oFieldWizard != null;
			oEvent.Effect = lGoodDrag && GetBandFromDevicePoint(oEvent.Position) != null ? 1u : 0u;    // DROPEFFECT_COPY : NONE
			return 0;
		}

		public virtual int OnIDropTarget_Drop(cDropTargetEvent oEvent)
		{
			lGoodDrag = false;
			return 0;
		}
	}
}
