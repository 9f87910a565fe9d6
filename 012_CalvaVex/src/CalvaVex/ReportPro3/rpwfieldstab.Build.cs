using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;

using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using DesignerFunctions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// The fields page puts the selected fields into the section: as a table (a heading per field side by side
	/// above the fields, in the innermost header band, the fields in one line of the body band) or as a form
	/// (a line per field in the body band, its heading on the left). The label wizard puts the fields alone,
	/// one under the other, into the label's body band (no style page: the default font).
	/// </summary>
	public partial class rpwFieldsTab
	{
		private const int FIELD_GAP = 90;   // TWIPS between the columns and between a heading and its field

		/// <summary>The selected fields: each {oField, cHeading}.</summary>
		protected virtual Array _SelectedFields()
		{
			Array aRet = new Array();
			for (uint nItem = 0; nItem < (uint)oDCSelectedList.ItemCount; nItem++)
			{
				AAdd(aRet, oDCSelectedList.GetItemValue(nItem));
			}
			return aRet;
		}

		/// <summary>A field of the report showing the table field oFld, autosized in the font given.</summary>
		protected virtual unsafe rpField _NewField(void* hDC, rpBand oBand, rpSection oSection, rpRDDField oFld, int nX, int nY,
			cFont oFont, uint nColor, Array aFlds, uint nFlds, Array aVars, uint nVars)
		{
			rpField oField = new rpField(new Usual[] { oBand, new cPoint(nX, nY), new cDimension(0, 0) });
			oField.Expression = oFld.cAbsName;
			oField.ExpBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oField.Expression);
			oField.SetFont(oFont, nColor);
			oField.AutoSize(hDC, oSection.PrintAreaWidth - nX, (cFont)null);
			oBand.AddDrawObject(oField);
			return oField;
		}

		/// <summary>A text of the report, autosized in the font given.</summary>
		protected virtual unsafe rpText _NewText(void* hDC, rpBand oBand, rpSection oSection, string cText, int nX, int nY, cFont oFont, uint nColor)
		{
			rpText oText = new rpText(new Usual[] { oBand, new cPoint(nX, nY), new cDimension(0, 0) });
			oText.TextValue = cText;
			oText.SetFont(oFont, nColor);
			oText.AutoSize(hDC, oSection.PrintAreaWidth - nX, (cFont)null);
			oBand.AddDrawObject(oText);
			return oText;
		}

		public virtual unsafe void AddFieldsToReportTable(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Array aFlds, uint nFlds,
			Array aVars, uint nVars, rpwStyleTab oStyleTab)
		{
			rpBand oHeaderBand = null, oHeadingBand = null, oBodyBand = null;
			FindBands(oSection, ref oHeaderBand, ref oHeadingBand, ref oBodyBand);
			if (oBodyBand == null)
			{
				return;
			}
			Array aItems = _SelectedFields();
			uint nItems = ALen(aItems);
			if (nItems == 0)
			{
				return;
			}
			rpPrinter oPrinter = oDesigner.Printer;
			void* hDC = oPrinter.CreatePrinterIC();
			// the headings go below what the heading band holds, at its bottom (the title goes on top)
			int nHeadingY = 0;
			int nX = 0;
			for (uint nItem = 1; nItem <= nItems; nItem++)
			{
				Array aItem = (Array)aItems[(int)nItem - 1];
				rpRDDField oFld = (rpRDDField)Usual.ToObject(aItem[0]);
				rpField oField = _NewField(hDC, oBodyBand, oSection, oFld, nX, 0, oStyleTab.FieldFont, oStyleTab.FieldColor, aFlds, nFlds, aVars, nVars);
				int nWidth = oField.AbsWidth;
				if (oHeadingBand != null)
				{
					if (nItem == 1)
					{
						nHeadingY = oHeadingBand.MaxObjectPositionY;
					}
					rpText oText = _NewText(hDC, oHeadingBand, oSection, (string)aItem[1], nX, nHeadingY, oStyleTab.LabelFont, oStyleTab.LabelColor);
					if (nItem == 1 && oHeadingBand == oHeaderBand)
					{
						nHeadingY = (int)Max(nHeadingY, oHeadingBand.nBandHeight - oText.AbsHeight);
						oText.Offset(0, nHeadingY);
					}
					nWidth = (int)Max(nWidth, oText.AbsWidth);
					oText.AbsWidth = nWidth;
				}
				oField.AbsWidth = nWidth;
				nX += nWidth + FIELD_GAP;
			}
			if (oHeadingBand != null)
			{
				oHeadingBand.nBandHeight = (int)Max(oHeadingBand.nBandHeight, oHeadingBand.MaxObjectPositionY);
			}
			if (!oBodyBand.lFixedSize)
			{
				oBodyBand.nBandHeight = oBodyBand.MaxObjectPositionY;
			}
			VeltaTro.Functions.DeleteDC(hDC);
		}

		public virtual unsafe void AddFieldsToReportForm(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Array aFlds, uint nFlds,
			Array aVars, uint nVars, rpwStyleTab oStyleTab)
		{
			rpBand oHeaderBand = null, oHeadingBand = null, oBodyBand = null;
			FindBands(oSection, ref oHeaderBand, ref oHeadingBand, ref oBodyBand);
			if (oBodyBand == null)
			{
				return;
			}
			Array aItems = _SelectedFields();
			uint nItems = ALen(aItems);
			if (nItems == 0)
			{
				return;
			}
			cFont oFieldFont = oStyleTab == null ? DesignerFunctions.oDefaultFont : oStyleTab.FieldFont;
			uint nFieldColor = oStyleTab == null ? DesignerFunctions.nDefaultFontColor : oStyleTab.FieldColor;
			rpPrinter oPrinter = oDesigner.Printer;
			void* hDC = oPrinter.CreatePrinterIC();
			// the headings first (a column on the left), then the fields beside them, below what the band holds
			int nY = oBodyBand.MaxObjectPositionY;
			rpText[] aTexts = new rpText[nItems];
			int nLabelWidth = 0;
			if (oStyleTab != null)
			{
				for (uint nItem = 1; nItem <= nItems; nItem++)
				{
					Array aItem = (Array)aItems[(int)nItem - 1];
					aTexts[nItem - 1] = _NewText(hDC, oBodyBand, oSection, (string)aItem[1] + ":", 0, 0, oStyleTab.LabelFont, oStyleTab.LabelColor);
					nLabelWidth = (int)Max(nLabelWidth, aTexts[nItem - 1].AbsWidth);
				}
				nLabelWidth += FIELD_GAP;
			}
			for (uint nItem = 1; nItem <= nItems; nItem++)
			{
				Array aItem = (Array)aItems[(int)nItem - 1];
				rpRDDField oFld = (rpRDDField)Usual.ToObject(aItem[0]);
				rpField oField = _NewField(hDC, oBodyBand, oSection, oFld, nLabelWidth, nY, oFieldFont, nFieldColor, aFlds, nFlds, aVars, nVars);
				int nHeight = oField.AbsHeight;
				rpText oText = aTexts[nItem - 1];
				if (oText != null)
				{
					oText.Offset(0, nY);
					nHeight = (int)Max(nHeight, oText.AbsHeight);
				}
				nY += nHeight;
			}
			if (!oBodyBand.lFixedSize)
			{
				oBodyBand.nBandHeight = oBodyBand.MaxObjectPositionY;
			}
			VeltaTro.Functions.DeleteDC(hDC);
		}
	}
}
