/*
 * Implements the report designer's menu commands for one report section. It covers column or label
 * setup, page setup, report variables, adding or removing header and footer bands, menu enabling,
 * the context-menu option list, and work on selected drawing objects (centre, copy, cut, delete,
 * font, paste, send to back). Dialog commands follow one pattern: the dialog's InitParams runs it
 * against this section, and only on a true result are its values copied into section fields. Band
 * positions, scroll ranges and the designer's update state are then recomputed. Object commands
 * share aSelected, LastSelected and the clipboard. When oEditObj is set, cut, copy and paste go to
 * the designer's single-line edit control instead of the objects.
 */
using System;
using System.Drawing;

using Vulcan;
using Vulcan.Internal;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;

using Functions = VulcanRTFuncs.Functions;
using RddFunctions = PririZa.Functions;
using DesignerFunctions = WelnoRix.Functions;
using Win32Functions = VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpSection : rpBaseSection
	{
      /// <summary>
      /// Only the first argument is read, as the owner window for the dialog; with no arguments it
      /// stays NIL.
      /// </summary>
      [ClipperCallingConvention(new string[] { "oWindow", "aNames" })] 
	   public virtual __Usual Menu_SetupColumns(params __Usual[] aArgs)
	   {
	   	__Usual oWindow = default(__Usual);
	   	if (aArgs != null && aArgs.Length > 0)
	   	{
	   		oWindow = aArgs[0];
	   	}
            rpColSetupDlg oDlg = new rpColSetupDlg(oWindow);
             
	   		
            // A false result means the dialog was not accepted, and nothing in the section
            // changes.
            if (oDlg.InitParams(this))
	   		{
	   			//**Store Current Column Attributes
	   			cColLabelName = oDlg.ColLabelName;
	   			// The dialog's count is cast to uint because nColCount is unsigned; MenuOptions
	   			// treats a non-zero value as columns being on.
	   			nColCount = ((uint)(oDlg.ColCount));
	   			nColHeight = oDlg.ColHeight;
	   			nColWidth = oDlg.ColWidth;
	   			nColHGap = oDlg.ColHGap;
	   			nColVGap = oDlg.ColVGap;
	   			lColPrintAcross = oDlg.ColPrintAcross;
	   			nColsPerRec = oDlg.ColsPerRec;
	   			//**Store Page Setup Parameters
	   			if (lHdrFtrBands)
	   			{
	   				// Margins are taken only when the section has its own header and footer bands;
	   				// aMargins is ordered top, left, bottom, right.
	   				aMargins[0] = oDlg.TopMargin;
	   				aMargins[1] = oDlg.LeftMargin;
	   				aMargins[2] = oDlg.BottomMargin;
	   				aMargins[3] = oDlg.RightMargin;
	   			}
	   			//**Get TOTAL label height
	   			if (cColLabelName != DesignerFunctions.STANDARD_REPORT)
	   			{
	   				rpBand oBand;
	   				// For label layouts other than user-defined, the header (-1) and footer (1001)
	   				// bands are cut to zero height so they add nothing to the label height.
	   				if (cColLabelName != DesignerFunctions.USERDEFINED_REPORT)
	   				{
	   					//**Eliminate any page Height leftover from Designer
	   					oBand = GetForegroundBandFromType(-1);
	   					if (oBand != null)
	   					{
	   						oBand.nBandHeight = 0;
	   					}
	   					oBand = GetForegroundBandFromType(1001);
	   					if (oBand != null)
	   					{
	   						oBand.nBandHeight = 0;
	   					}
	   				}
	   				// The type 500 band is sized to the whole label height and marked fixed size.
	   				oBand = GetForegroundBandFromType(500);
	   				if (oBand != null)
	   				{
	   					oBand.nBandHeight = TotalLabelHeight;
	   					oBand.lFixedSize = true;
	   				}
	   			}
	   			// Band positions must be recomputed before the scroll ranges, which depend on the
	   			// new layout.
	   			CalcBandPosition();
	   			SetHScrollRange(false);
	   			SetVScrollRange(false);
	   			oDesigner.ReportUpdated();
	   			oDesigner.Repaint();
	   			Repaint();
	   			return true;
	   		}
	   		else
		            return false;     		
	   }
      [ClipperCallingConvention(new string[] { "oWindow", "aNames" })] 
	   public virtual __Usual Menu_SetupPage(params __Usual[] aArgs)
	   {
	   	__Usual oWindow = default(__Usual);
	   	if (aArgs != null && aArgs.Length > 0)
	   	{
	   		oWindow = aArgs[0];
	   	}
            // Same argument handling as Menu_SetupColumns; this command always returns NIL,
            // accepted or not.
            rpPageSetupDlg oDlg = new rpPageSetupDlg(oWindow);
            if (oDlg.InitParams(this))
	   		{
	   			nPaperBin = oDlg.PaperBin;
	   			// Indices follow the aMargins order used elsewhere: 0 top, 1 left, 2 bottom, 3
	   			// right.
	   			aMargins[1] = oDlg.LeftMargin;
	   			aMargins[0] = oDlg.TopMargin;
	   			aMargins[3] = oDlg.RightMargin;
	   			aMargins[2] = oDlg.BottomMargin;
	   			lLandscape = oDlg.Landscape;
	   			nPaperWidth = oDlg.PaperWidth;
	   			nPaperLength = oDlg.PaperLength;
	   			nPaperSize = oDlg.PaperSize;
	   			uint nScan = Functions.ALen(aSections);
	   			// Each section in aSections copies this section's page settings, so they stay
	   			// consistent after the change.
	   			for (uint nCount = 1;nCount <= nScan;nCount++)
	   			{
	   				((rpSection)(__Usual.ToObject(aSections.__GetElement(((int)nCount) - 1)))).InheritPageSetUp(this);
	   			}
	   			CalcBandPosition();
	   			SetHScrollRange(false);
	   			SetVScrollRange(false);
	   			oDesigner.ReportUpdated();
	   			oDesigner.RepaintWorkArea();
	   		}
	   		return __Usual._NIL;
	   }
      
	   public virtual __Usual Menu_SpecifyVariables()
	   {
	   	// Any in-place text edit is committed first so it is not lost while the dialog is open.
	   	EditTextEnd();
	   	__Usual RetVal;
	   	rpVariablesDlg oDlg = new rpVariablesDlg(oDesigner);
	   	if (oDlg.InitParams( this))
	   	{
	   		aVars = oDlg.Variables;
	   		
	   		//**Revalidate all expressions in the report
	   		oRpReport.ValidateExpressions();
	   		oDesigner.ReportUpdated();
	   		oDesigner.oFieldWizard.Refresh();
	   	}
	   	RetVal = __Usual._NIL;
	   	return RetVal;
	   	
	   }
      [ClipperCallingConvention(new string[] { "oWindow", "aNames" })] 
	   public virtual __Usual Menu_ToggleHdrFtrBands(params __Usual[] aArgs)
	   {
	   	
	   	__Usual RetVal;
	   	__Usual oWindow = default(__Usual);
	   	if (aArgs != null && aArgs.Length > 0)
	   	{
	   		oWindow = aArgs[0];
	   	}
            rpBand oHdr;
            rpBand oFtr;
            uint nPos;
            int nHeight;
      
	   	if (lHdrFtrBands)
	   	{
	   		// remove 'em
	   		oHdr = GetForegroundBandFromType(-1);
	   		oFtr = GetForegroundBandFromType(1001);
	   		// Because of short-circuit evaluation, the yes/no prompt appears only when the header
	   		// or footer still holds objects; empty bands are removed silently.
	   		if (Functions.ALen(oHdr.aObjList) == 0 && Functions.ALen(oFtr.aObjList) == 0 || 
	   				RddFunctions.YesNo(oWindow, RddFunctions.rpLangString(4564u), RddFunctions.rpLangString(4565u)))
	   		{
	   			// AScan returns a 1-based position; ADel shifts later bands down and leaves an
	   			// empty last slot, which ASize then trims.
	   			nPos = Functions.AScan(aBands, oHdr);
	   			Functions.ADel(aBands, nPos);
	   			Functions.ASize(aBands, Functions.ALen(aBands) - 1);
	   			oHdr.Destroy();
	   			nPos = Functions.AScan(aBands, oFtr);
	   			Functions.ADel(aBands, nPos);
	   			Functions.ASize(aBands, Functions.ALen(aBands) - 1);
	   			oFtr.Destroy();
	   			if (oParSection != null)
	   			{
	   				// Once its own bands are gone, a child section takes its page settings back
	   				// from the parent.
	   				InheritPageSetUp(((rpSection)(oParSection)));
	   			}
	   			lHdrFtrBands = false;
	   		}
	   	}
	   	else 
	   	{
	   		// add 'em
	   		nHeight = 720;
	   		// 1/2 inch
	   		// Add HDR band...
	   		Functions.ASize(aBands, Functions.ALen(aBands) + 1);
	   		// The array grows by one and AIns shifts every band right, freeing the first slot for
	   		// the new header band.
	   		Functions.AIns(aBands, 1);
	   		aBands.__SetElement(new rpBand(this, -1, RddFunctions.rpLangString(4716u), nHeight), 0);
	   		// This is the last band in the array, not the header; it is checked so the footer can
	   		// be placed before a type 1002 band.
	   		oHdr = ((rpBand)(__Usual.ToObject(Functions.ATail(aBands))));
	   		if (oHdr.nBandType == 1002)
	   		{
	   			// Worked example: [A, B, X] with X of type 1002 becomes [H, A, B, X] after the
	   			// header is added, giving nPos 4. Growing and inserting at 4 then gives [H, A, B,
	   			// F, X]. With any other last band the footer is simply appended.
	   			nPos = Functions.ALen(aBands);
	   		}
	   		else
	   		{
	   			nPos = Functions.ALen(aBands) + 1;
	   		}
	   		Functions.ASize(aBands, Functions.ALen(aBands) + 1);
	   		Functions.AIns(aBands, nPos);
	   		// Add FTR Band
	   		aBands.__SetElement(new rpBand(this, 1001, RddFunctions.rpLangString(4715u), nHeight), ((int)nPos) - 1);
	   		lHdrFtrBands = true;
	   	}
	   	rpSection oCurr = oDesigner.Section;
	   	// Only the section shown in the designer gets focus and a full repaint; any other section
	   	// just has its band positions recomputed.
	   	if (oCurr == this)
	   	{
	   		this.SetFocus();

	   		oDesigner.Repaint();
	   	}
	   	else
	   	{
	   		CalcBandPosition();
	   	}
	   	oDesigner.ReportUpdated();
	   	RetVal = true;
	   	return RetVal;
	   }
      
	   public virtual bool MenuInitialize(bool lSortOrder, bool lGrouping)
	   {
	   	
            cMenu oMenu = ((cWindow)oDesigner).Menu;
            
            // With nothing selected, Cut and Copy stay available during an in-place text edit,
            // because they then act on the edit control.
            if (Functions.ALen(aSelected) == 0)
            {
            	if (oEditObj == null)
            	{
            		oMenu.EnableItem(10024, false, false);
            		// Cut option
            		oMenu.EnableItem(10025, false, false);	// Copy option
            			
            	}
            	else
            	{
            		oMenu.EnableItem(10024, true, false);
            		// Cut option
            		oMenu.EnableItem(10025, true, false);	// Copy option
            	}
            	// These items need at least one selected object.
            	oMenu.EnableItem(10027, false, false);
            		oMenu.EnableItem(10028, false, false);
            		oMenu.EnableItem(10029, false, false);
            		oMenu.EnableItem(10030, false, false);
            		oMenu.EnableItem(10032, false, false);
            }
            else
            {
            	oMenu.EnableItem(10024, true, false);
            	// Cut option
            	oMenu.EnableItem(10025, true, false);
            	// Copy option
            		oMenu.EnableItem(10027, true, false);
            		oMenu.EnableItem(10028, true, false);
            		oMenu.EnableItem(10029, true, false);
            		oMenu.EnableItem(10030, true, false);
            		oMenu.EnableItem(10032, true, false);
            }
            // Paste is disabled only when both the clipboard is empty and no text edit is active.
            if ((Functions.ALen(DesignerFunctions.GetClipBoard()) == 0) && (oEditObj == null))
            {
            	oMenu.EnableItem(10026, false, false);
            	// Paste option
            }
            else
            {
            	oMenu.EnableItem(10026, true, false);
            	// Paste option
            }
	   		if (oDataSource != null)
	   		{
	   			// This item needs a data source that has a MENU_SETSORTORDER method, and the
	   			// caller must allow it through lSortOrder.
	   			if ((Functions.IsMethod(oDataSource, "MENU_SETSORTORDER")) && lSortOrder)
	   			{
	   				oMenu.EnableItem(10034, true, false);
	   			}
	   			else 
	   			{
	   				oMenu.EnableItem(10034, false, false);
	   			}
	   		}
	   		else 
	   		{
	   			oMenu.EnableItem(10034, false, false);
	   		}
	   		
	   		// This item needs a data source, and the caller must allow it through lGrouping.
	   		if (oDataSource == null || !lGrouping)
	   		{
	   			oMenu.EnableItem(10035, false, false);
	   		}
	   		else
	   		{
	   			oMenu.EnableItem(10035, true, false);
	   		}
	   		
	   		if (oDataSource != null)
	   		{
	   			// This item is offered only if the data source has a MENU_SETFILTER method.
	   			if (Functions.IsMethod(oDataSource, "MENU_SETFILTER"))
	   			{
	   				oMenu.EnableItem(10036, true, false);
	   			}
	   			else
	   			{
	   				oMenu.EnableItem(10036, false, false);
	   			}
	   		}
	   		else
	   		{
	   			oMenu.EnableItem(10036, false, false);
	   		}
	   		// These last two items depend only on whether a data source is attached.
	   		if (oDataSource == null)
	   		{
	   			oMenu.EnableItem(10053, false, false);
	   		}
	   		else
	   		{
	   			oMenu.EnableItem(10053, true, false);
	   		}
	   		if (oDataSource == null)
	   		{
	   			oMenu.EnableItem(10051, false, false);
	   		}
	   		else
	   		{
	   			oMenu.EnableItem(10051, true, false);
	   		}
	   		// Always returns true.
	   		return true;
	   		
	   }
      
	   public override __Array MenuOptions
	   {
	   	// Each entry is an array of caption, target object, method symbol and a flag; NIL entries
	   	// are added between groups.
	   	get
	   	{
	   		__Array RetVal;
	   		TableOptions oStruct = new TableOptions();
	   		__Array aSections = oDesigner.Sections;
	   		uint nPos = Functions.AScan(aSections, this);
	   		oStruct.aOptions = new __Array();
	   		__Array aDSOps = new __Array();
	   		Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4852u), this, new __Symbol("MENU_ADDSECTION"), false));
	   		uint nTopSections = 0;
	   		uint nSections = Functions.ALen(aSections);
	   		// Counts top-level sections: those with no parent that are neither title nor summary
	   		// sections.
	   		for (uint nCount = 1;nCount <= nSections;nCount++)
	   		{
	   			rpSection oScanSection = ((rpSection)(__Usual.ToObject(aSections.__GetElement(((int)nCount) - 1))));
	   			if (oScanSection.oParSection == null && !(Functions.IsInstanceOf(oScanSection, "RPTITLESECTION")) && !(Functions.IsInstanceOf(oScanSection, "RPSUMMARYSECTION")))
	   			{
	   				nTopSections++;
	   			}
	   		}
	   		// Delete is offered only when another top-level section would remain, or when this
	   		// section is a child, so the last top-level body section cannot be deleted.
	   		if (nTopSections > 1 || oParSection != null)
	   		{
	   			Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4853u), this, new __Symbol("MENU_DELETESECTION"), false));
	   		}
	   		Functions.AAdd(oStruct.aOptions, __Usual._NIL);
	   		if (!oDesigner.BackGroundMode)
	   		{
	   			Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4854u), this, new __Symbol("MENU_TOGGLEHDRFTRBANDS"), lHdrFtrBands));
	   		}
	   		// nPos is 1-based. A section missing from the designer's list (0) gets no print-when
	   		// entry, and neither does a title section in first place.
	   		if (nPos > 1 || (nPos == 1 && !(Functions.IsInstanceOf(this, "RPTITLESECTION"))))
	   		{
	   			Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4856u), this, new __Symbol("MENU_SETPRINTWHEN"), !Functions.Empty(cPrintWhen)));
	   		}
	   		if (oParSection != null)
	   		{
	   			Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4855u), this, new __Symbol("MENU_SETTRIGGER"), !Functions.Empty(cTriggerExp)));
	   		}
	   		if (lHdrFtrBands)
	   		{
	   			Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4857u), this, new __Symbol("MENU_SETUPPAGE"), false));
	   		}
	   		// The flag passed here is true whenever column setup is active, meaning nColCount is
	   		// not 0.
	   		Functions.AAdd(oStruct.aOptions, new __Array(RddFunctions.rpLangString(4858u), this, new __Symbol("MENU_SETUPCOLUMNS"), nColCount != 0));
	   		if (oDataSource != null)
	   		{
	   			aDSOps = oDataSource.MenuOptions;
	   			// Options from the data source are added after a NIL only when it supplies any,
	   			// and OptionCollectBlock copies them into oStruct.
	   			if (Functions.ALen(aDSOps) != 0)
	   			{
	   				Functions.AAdd(oStruct.aOptions, __Usual._NIL);
	   				Functions.AEval(aDSOps, new Codeblocks.OptionCollectBlock(oStruct));
	   			}
	   		}
	   		RetVal = oStruct.aOptions;
	   		return RetVal;
	   	}
	   }
      
	   public virtual void ObjCenter()
	   {
	   	EditTextEnd();
	   	// With no selection the bounding area is null and nothing moves.
	   	cBoundingBox oBoundingArea = CalcSelectedObjectBoundingArea();
	   	if (oBoundingArea == null)
	   	{
	   		return ;
	   	}
	   	__Array aBands = Bands;
	   	rpBand oBand = ((rpBand)(__Usual.ToObject(aBands.__GetElement(0))));
	   	// The device-space box is converted into the first band's object coordinates so it can be
	   	// compared with PrintAreaWidth.
	   	oBoundingArea = XlateDeviceBB2Obj(oBoundingArea, oBand);
	   	// Worked example: width 10000, box left 1000 and box width 2000 gives (8000 / 2) - 1000 =
	   	// 3000, so the box moves to span 4000 to 6000, centred. Only the horizontal position
	   	// changes.
	   	int xOffset = ((PrintAreaWidth - oBoundingArea.AbsWidth) / 2) - oBoundingArea.AbsLeft;
	   	RepositionSelectedObjects(xOffset, 0, true);
	   	oDesigner.ReportUpdated();
	   }
      
	   public virtual void ObjCopySelected()
	   {
	   	if (oEditObj == null)
	   	{
	   		// Without an in-place edit, the whole selection is placed on the clipboard and the
	   		// menu is refreshed so Paste becomes available.
	   		DesignerFunctions.SetClipBoard(aSelected, 4);
	   		MenuInitialize( true, true);
	   	}
	   	else 
	   	{
	   		((cSingleLineEdit)(oDesigner.oEdit)).Copy();
	   	}
	   }
      
	   public virtual void ObjCutSelected()
	   {
	   	if (oEditObj == null)
	   	{
	   		// Cut is a clipboard copy followed by ObjDeleteSelected(1), then a menu, position and
	   		// update refresh.
	   		DesignerFunctions.SetClipBoard(aSelected, 1);
	   		ObjDeleteSelected(1);
	   		MenuInitialize( true, true);
	   		ShowObjectPosition();
	   		oDesigner.ReportUpdated();
	   	}
	   	else 
	   	{
	   		((cSingleLineEdit)(oDesigner.oEdit)).Cut();
	   	}
	   }
      
	   public virtual void ObjDeleteSelected(int nAction)
	   {
	   	bool lChanges = false;
	   	__Array aDels = __Array.__ArrayNew(0);
	   	__Array aBands;
	   	uint xScan;
	   	rpBand oScanBand;
	   	cBoundingBox oBoundingBox;
	   	// A pending text edit is ended first so the object being edited is not deleted mid-edit.
	   	EditTextEnd();
	   	lChanges = false;
	   	aBands = Bands;
	   	uint nSize = Functions.ALen(aBands);
	   	for (uint nCount = 1;nCount <= nSize;nCount++)
	   	{
	   		oScanBand = ((rpBand)(__Usual.ToObject(aBands.__GetElement(((int)nCount) - 1))));
	   		// Each band removes its matching selected objects and returns the area it changed, or
	   		// null; any other objects it adds to aDels are collected.
	   		oBoundingBox = oScanBand.DeleteSelectedObjects(nAction, aDels);
	   		if (oBoundingBox != null)
	   		{
	   			lChanges = true;
	   			((cWindow)oDesigner).RepaintBoundingBox(XlateObjBB2Device(oScanBand, oBoundingBox));
	   		}
	   	}
	   	xScan = Functions.ALen(aDels);
	   	// Whatever the bands put in aDels becomes the new selection, with its last element as
	   	// LastSelected; if aDels is empty, the selection is cleared.
	   	if (xScan != 0)
	   	{
	   		Functions.ASize(aSelected, 0);
		      for (uint nCount = 1;nCount <= xScan;nCount++)
		      {
		         Functions.AAdd(aSelected, aDels.__GetElement(((int)nCount) - 1));
		      }
		      LastSelected = ((rpRectangle)(__Usual.ToObject(Functions.ATail(aDels))));
	   	}
	   	else 
	   	{
	   		Functions.ASize(aSelected, 0);
	   		LastSelected = null;
	   	}
	   	oDesigner.ForcePaint();
	   	MenuInitialize(true, true);
	   	ShowObjectPosition();
	   	// ReportUpdated is raised only if some band actually changed.
	   	if (lChanges)
	   	{
	   		oDesigner.ReportUpdated();
	   	}
	   }
      
	   public virtual unsafe void SetObjectFont(__Array aObjects)
	   {
	   	cFont oFont = null;
	   	cColor oColor = null;
	   	rpRectangle oRect;
	   	uint xObjects = Functions.ALen(aObjects);
	      // The scan runs from last to first, so the font and colour of the last object that has a
	      // font seed the dialog.
	      for (uint xCount = xObjects; xCount >= 1; --xCount)
	      {
	         oRect = ((rpRectangle)(__Usual.ToObject(aObjects.__GetElement(((int)xCount) - 1))));
	         oFont = oRect.Font;
	   		if (oFont != null)
	   		{
	   			oColor = new cColor(oRect.FontColor);
	   			break;
	   		}
	      }
	   	// If no object has a font, the method returns before any printer context is created.
	   	if (oFont == null)
	   	{
	   		return ;
	   	}
	   	//**CREATE A COPY FOR THE DIALOG - THIS ELIMINATES CHANGES TO UNDERLYING GLOBAL FONTS
	   	cFont oDlgFont = new cFont();
	   	oDlgFont._CopyAttributes(oFont);
	   	// The stored height is in twips and is converted to device units for display in the
	   	// dialog.
	   	oDlgFont.Height = DesignerFunctions.TWIPS2DeviceY(oFont.Height);
	   	rpPrinter oPrinter = oDesigner.Printer;
	   	void* xPrinter = oPrinter.CreatePrinterIC();
	   	cFontDialog oDlg = new cFontDialog(oDesigner);
	   	oDlg.Font = oDlgFont;
	   	oDlg.Color = oColor;
	   	oDlg.Flags = 65858u;
	   	oDlg.PrinterDC = xPrinter;
	   	if (oDlg.Show(1))
	   	{
	   		oFont = oDlg.Font;
	   		// The chosen point size is turned back into twips at 20 per point and stored negated,
	   		// so 12 pt becomes -240.
	   		oFont.Height = -((int)(Functions.Round(oDlg.PointSize * new __VOFloat(20.0, 0, 0), 0)));
	   		oColor = oDlg.Color;
		      // Every object in aObjects gets the same font and colour, not just the one that
		      // seeded the dialog.
		      for (uint xCount = 1;xCount <= xObjects;xCount++)
		      {
		         oRect = ((rpRectangle)(__Usual.ToObject(aObjects.__GetElement(((int)xCount) - 1))));
		         oRect.SetFont(oFont, oColor.ColorRef);
		      }
	   	}
	   	// The printer context and the dialog's font copy are released whether the dialog was
	   	// accepted or not.
	   	Win32Functions.DeleteDC(xPrinter);
	   	oDlgFont.Destroy();
	   }
      
	   public virtual void ObjPaste()
	   {
	   	rpBand oBand;
	   	cBoundingBox oObjsBB;
	   	cBoundingBox oPasteBB;
	   	__Array aClip = __Array.__ArrayNew(0);
	   	if (oEditObj == null)
	   	{
	   		if (Functions.ALen(DesignerFunctions.GetClipBoard()) != 0)
	   		{
	   			// The old selection is cleared first, so after the paste only the pasted objects
	   			// are selected.
	   			DeselectAllObjects();
	   			aClip = DesignerFunctions.GetClipBoard();
	   			uint nObjs = Functions.ALen(aClip);
	   			uint xCount;
	   			__Array aBands;
	   			int nXOffset;
	   			int nYOffset;
	   			cPoint oDevicePt;
	   			rpRectangle oRect;
	   			if (oLastPoint != null)
	   			{
	   				oBand = GetBandFromDevicePointAbsolute(oLastPoint);
	   			}
	   			else
	   			{
	   				oBand = null;
	   			}
	   			// If there is no last click point, or it is not inside a band, the objects go into
	   			// the first band at their original positions.
	   			if (oBand == null)
	   			{
	   				// Determine offset to be used if paste location isn't specified
	   				aBands = Bands;
	   				oBand = ((rpBand)(__Usual.ToObject(aBands.__GetElement(0))));
	   				nXOffset = 0;
	   				nYOffset = 0;
	   			}
	   			else 
	   			{
	   				oDevicePt = XlateDevicePoint2Obj(oLastPoint, oBand);
	   				oRect = ((rpRectangle)(__Usual.ToObject(aClip.__GetElement(0))));
	   				oObjsBB = oRect.BoundingBox;
	   				for (xCount = 2;xCount <= nObjs;xCount++)
	   				{
	   					oObjsBB.Join(((cBoundingBox)(__Usual.ToObject(aClip.__GetElement(((int)xCount) - 1)))));
	   				}
	   				// The offset moves the clipboard objects' combined top-left corner onto the
	   				// clicked point.
	   				nXOffset = oDevicePt.X - oObjsBB.AbsLeft;
	   				nYOffset = oDevicePt.Y - oObjsBB.AbsTop;
	   			}
	   			// The paste area is the band's height vertically. Horizontally it is the paper
	   			// width in band coordinates, starting at minus the left margin; for example, paper
	   			// 12240 with margin 1440 gives -1440 to 10800.
	   			oPasteBB = new cBoundingBox();
	   			oPasteBB.Top = 0;
	   			oPasteBB.Bottom = oBand.nBandHeight - 1;
	   			oPasteBB.Left = -aMargins[1];
	   			// Margin
	   			oPasteBB.Right = nPaperWidth - aMargins[1];
	   			// first object will be placed at nXOffset, nYOffset...
	   			oRect = ((rpRectangle)(__Usual.ToObject(aClip.__GetElement(0))));
	   			oObjsBB = null;
	   			for (xCount = 1;xCount <= nObjs;xCount++)
	   			{
	   				oRect = ((rpRectangle)(__Usual.ToObject(aClip.__GetElement(((int)xCount) - 1))));
	   				// Objects that do not allow edit action 2 are skipped, and each accepted
	   				// object is cloned, so the clipboard contents can be pasted again.
	   				if (oRect.CanPerformEditAction(2))
	   				{
	   					oRect = ((rpRectangle)(oRect.Clone()));
	   					if (oRect != null)
	   					{
	   						// Print-when and field expressions are compiled again from their text
	   						// for the clone.
	   						if (!(Functions.Empty(oRect.PrintWhenExp)))
	   						{
	   							oRect.PrintWhenBlk = ExpBlk(null, (uint) 0, null, (uint) 0, 
	   								oRect.PrintWhenExp);
	   						}
	   						if (oRect.ObjType == 2)
	   						{
	   							rpField oField = ((rpField)(oRect));
	   							if (!(Functions.Empty(oField.Expression)))
	   							{
	   								oField.ExpBlk = ExpBlk(null, (uint) 0, null, (uint) 0, 
	   									oField.Expression);
	   							}
	   						}
	   						// An extra 90 units is added horizontally on top of the computed
	   						// offset.
	   						oRect.Offset(nXOffset + 90, nYOffset);
	   						// Clamping runs right then left, and bottom then top, so an object
	   						// larger than the area ends up aligned to its left or top edge.
	   						if (oRect.AbsRight > oPasteBB.Right)
	   						{
	   							oRect.Offset( oPasteBB.Right - oRect.AbsRight, 0);
	   						}
	   						if (oRect.AbsLeft < oPasteBB.Left)
	   						{
	   							oRect.Offset( oPasteBB.Left - oRect.AbsLeft, 0);
	   						}
	   						if (oRect.AbsBottom > oPasteBB.Bottom)
	   						{
	   							oRect.Offset( 0, oPasteBB.Bottom - oRect.AbsBottom);
	   						}
	   						if (oRect.AbsTop < oPasteBB.Top)
	   						{
	   							oRect.Offset( 0, oPasteBB.Top - oRect.AbsTop);
	   						}
	   						// Select accumulates the union of the pasted objects, which is the
	   						// area repainted below.
	   						oObjsBB = oRect.Select( true, oObjsBB);
	   						oBand.AddDrawObject(oRect);
	   						Functions.AAdd(aSelected, oRect);
	   						oLastSelected = oRect;
	   					}
	   				}
	   			}
	   			((cWindow)oDesigner).RepaintBoundingBox(XlateObjBB2Device(oBand, oObjsBB));
	   			oDesigner.ForcePaint();
	   			oDesigner.MenuInitialize();
	   			ShowObjectPosition();
	   			oDesigner.ReportUpdated();
	   		}
	   	}
	   	else 
	   	{
	   		((cSingleLineEdit)(oDesigner.oEdit)).Paste();
	   	}
	   }
      
	   public virtual void ObjSend2Back()
	   {
	   	EditTextEnd();
	   	cBoundingBox oAffectedBB = null;
	   	cBoundingBox oUpdateBB;
	   	__Array aBands = Bands;
	   	uint nSize = Functions.ALen(aBands);
	   	for (uint nCount = 1;nCount <= nSize;nCount++)
	   	{
	   		rpBand oBand = ((rpBand)(__Usual.ToObject(aBands.__GetElement(((int)nCount) - 1))));
	   		// Each band returns the area it changed, or null; changed areas are merged in device
	   		// coordinates so one repaint covers them all.
	   		oUpdateBB = oBand.Send2Back();
	   		if (oUpdateBB != null)
	   		{
	   			if (oAffectedBB == null)
	   			{
	   				oAffectedBB = XlateObjBB2Device(oBand, oUpdateBB);
	   			}
	   			else 
	   			{
	   				oAffectedBB.Join(XlateObjBB2Device(oBand, oUpdateBB));
	   			}
	   		}
	   	}
	   	// Nothing is repainted or reported when no band changed.
	   	if (oAffectedBB != null)
	   	{
	   		((cWindow)oDesigner).RepaintBoundingBox(oAffectedBB);
	   		oDesigner.ReportUpdated();
	   	}
	   }
	}
}
