/*
 * rpField: the data field of a report (drawn object type 2). It prints the value of an expression of the
 * report (fields of its tables, its variables, functions), formatted by a picture, in a font and with a
 * text alignment; it may print the value as an RTF stream, shrink vertically when the value is empty and
 * leave out repeated values (PrintDups off). Saved as the rectangle's record followed by its own (.rpt)
 * or as a Field element (.rptx).
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static WelnoRix.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpField : rpRectangle
	{
		public string Expression;
		/// <summary>
		/// The compiled form of Expression. It stays NIL until GetExpression or InitExpressions
		/// compiles it, or until SetFieldSpecs stores a block that the caller passes in.
		/// </summary>
		public __Usual ExpBlk;
		public string Picture;
		public bool RTFStream;
		public bool VertShrink;
		public bool PrintDups;
		protected cFont oFont;
		protected uint nFontColor;
		protected uint nTextAlignment;
		/// <summary>
		/// The text this field printed last. Print compares against it only when PrintDups is off,
		/// and InitExpressions resets it to NIL.
		/// </summary>
		protected __Usual xLastValue;

		/// <summary>rpField(oOwner, oOrigin, oSize): a field in the band oOwner.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
		public rpField(params __Usual[] args) : base(args)
		{
			Expression = "";
			Picture = "";
			PrintDups = true;
			ExpBlk = __Usual._NIL;
			// The field's own font object. SetFont copies the attributes into a new cFont, so the
			// field never keeps the caller's object.
			oFont = new cFont(new __Usual[0]);
		}

		public override int ObjType
		{
			get { return 2; }
		}

		public override cFont Font
		{
			get { return oFont; }
		}

		public override uint FontColor
		{
			get { return nFontColor; }
		}

		public override uint TextAlignment
		{
			get { return nTextAlignment; }
		}

		public override void SetTextAlign(__Usual nAlignment)
		{
			// A NIL argument keeps the current alignment instead of changing it.
			Default(ref nAlignment, (__Usual)nTextAlignment);
			nTextAlignment = (uint)nAlignment;
		}

		public override bool SetFont(cFont oFont, uint nColor)
		{
			this.oFont = new cFont(new __Usual[0]);
			this.oFont._CopyAttributes(oFont);
			this.nFontColor = nColor;
			return true;
		}

		/// <summary>The value of the expression as the field prints it (the picture applied).</summary>
		public virtual string FieldText
		{
			get
			{
				__Usual xValue = ExecuteCodeBlock(ExpBlk);
				// A string is printed as it is when there is no picture. With RTFStream on, only a
				// string value is printed, so a numeric value such as 5 gives "".
				if (RTFStream || IsString(xValue) && Empty(Picture))
				{
					return IsString(xValue) ? (string)xValue : "";
				}
				// NIL gives empty text. Otherwise, with no picture, a value such as 5 goes through
				// AsString; with a picture it goes through Transform.
				return IsNil(xValue) ? "" : (Empty(Picture) ? AsString(xValue) : Transform(xValue, Picture));
			}
		}

		/// <summary>Sets the field's specifications from the field style dialog; a NIL leaves that one as it is.</summary>
		public virtual void SetFieldSpecs(__Usual cExpression, __Usual bExpBlk, __Usual lRTFStream, __Usual nAlignment, __Usual cPicture, __Usual lVertShrink, __Usual lPrintDups)
		{
			if (!IsNil(cExpression))
			{
				// Expression and its block change together, so the caller must pass the block
				// compiled from cExpression.
				Expression = (string)cExpression;
				ExpBlk = bExpBlk;
			}
			if (!IsNil(lRTFStream))
			{
				RTFStream = (bool)lRTFStream;
			}
			if (!IsNil(nAlignment))
			{
				nTextAlignment = (uint)nAlignment;
			}
			if (!IsNil(cPicture))
			{
				Picture = (string)cPicture;
			}
			if (!IsNil(lVertShrink))
			{
				VertShrink = (bool)lVertShrink;
			}
			if (!IsNil(lPrintDups))
			{
				PrintDups = (bool)lPrintDups;
			}
		}

		/// <summary>Asks for the expression of a newly drawn field (the expression builder); false when cancelled.</summary>
		public virtual bool GetExpression(cWindow oOwner, rpSection oSection)
		{
			rpExpBuilderDlg oDlg = new rpExpBuilderDlg(new __Usual[] { __Usual.op_Implicit(oOwner) });
			if (oDlg.InitParams(rpLangString(4644), oSection, Expression, true, false, 0, true, oSection.Tables, oSection.Fields, GenFunctions(), oSection.Variables, null, true))
			{
				Expression = (string)oDlg.Expression;
				// The block is compiled from the section alone, with no field or variable lists
				// given.
				ExpBlk = oSection.ExpBlk(null, 0u, null, 0u, Expression);
				return true;
			}
			return false;
		}

		public override bool InitExpressions(rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, int nState)
		{
			bool lOk = base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 4136);
			// Clearing the last value means the first value printed in a run is never treated as a
			// duplicate.
			xLastValue = __Usual._NIL;
			if (Empty(Expression))
			{
				return lOk;
			}
			// A NIL block means the expression did not compile. The error dialog names the
			// expression, and the method returns false even when the base succeeded.
			if ((ExpBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, Expression)) == __Usual._NIL)
			{
				Error oError = new Error();
				oError.Description = rpLangString(4028) + Expression;
				ShowErrorDlg(oError, true);
				return false;
			}
			return lOk;
		}

		public override void TagUsedFields(__Array aFlds, uint nFlds)
		{
			base.TagUsedFields(aFlds, nFlds);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, Expression);
		}

		public override unsafe bool AutoSize(void* hDC, int nMaxWidth, cFont oAltFont)
		{
			if (oAltFont == null)
			{
				oAltFont = oFont;
			}
			// An empty expression is measured with sample text so the field still gets a usable
			// size.
			string cText = Empty(Expression) ? "Dana Example" : Expression;
			cDimension oSize = rpCalcTextSize(hDC, cText, oAltFont, nMaxWidth);
			if (oSize != null && oSize.Height > 0)
			{
				// The measured text gets the border thicknesses plus 90 twips of padding.
				// Converting to device units and back rounds the size to whole device units.
				AbsWidth = DeviceX2TWIPS(TWIPS2DeviceX(oSize.Width + LeftThickness + RightThickness + 90));
				AbsHeight = DeviceY2TWIPS(TWIPS2DeviceY(oSize.Height + TopThickness + BottomThickness + 90));
			}
			return true;
		}

		public override __Array Attributes
		{
			get
			{
				__Array aRet = base.Attributes;
				AAdd(aRet, (__Usual)(rpLangString(4644) + " = " + Expression));
				AAdd(aRet, (__Usual)DOFontAttributes(oFont, nFontColor));
				AAdd(aRet, (__Usual)(rpLangString(4625u) + " = " + TranslateAlign(nTextAlignment)));
				return aRet;
			}
		}

		public override __Array MenuOptions
		{
			get
			{
				__Array aRet = base.MenuOptions;
				AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4573u), (__Usual)new __Symbol("MENU_AUTOSIZE"), (__Usual)rpLangString(4574u), (__Usual)false }));
				AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4597u), (__Usual)new __Symbol("MENU_SETFONT"), (__Usual)rpLangString(4598u), (__Usual)false }));
				AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4644u), (__Usual)new __Symbol("MENU_SETFIELDSPECS"), (__Usual)rpLangString(4644u), (__Usual)false }));
				return aRet;
			}
		}

		/// <summary>.rpt: the rectangle's record, then "02", the length (5) and the field's record.</summary>
		public override bool ExportCfg(rpFileIO oFileIO)
		{
			base.ExportCfg(oFileIO);
			// The font goes last so that ImportCfg's seven-way Split keeps the whole font text in
			// the seventh part.
			string cBuffer = Expression + "\u0001";
			cBuffer += Picture + "\u0001";
			cBuffer += Str3(nTextAlignment, 5, 0) + "\u0001";
			cBuffer += (RTFStream ? "Y" : "N") + "\u0001";
			cBuffer += (VertShrink ? "Y" : "N") + "\u0001";
			cBuffer += (PrintDups ? "Y" : "N") + "\u0001";
			cBuffer += FontExport(oFont, nFontColor);
			oFileIO.Write("02");
			// The length is written as five characters, so a 37-character buffer is written as "
			// 37".
			oFileIO.Write(Str3((uint)cBuffer.Length, 5, 0));
			oFileIO.Write(cBuffer);
			return true;
		}

		/// <summary>Reads back what ExportCfg writes: the rectangle's record, then the field's own.</summary>
		public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
		{
			if (!base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4128))
			{
				return false;
			}
			if (oFileIO.Read(2) != "02")
			{
				return false;
			}
			string cBuffer = oFileIO.Read((int)Val(oFileIO.Read(5)));
			string[] aParts = cBuffer.Split(new char[] { '\u0001' }, 7);
			// A record with fewer than seven parts is rejected, leaving the fields set by the base
			// read as they are.
			if (aParts.Length < 7)
			{
				return false;
			}
			Expression = aParts[0];
			Picture = aParts[1];
			nTextAlignment = (uint)Val(aParts[2]);
			RTFStream = aParts[3] == "Y";
			VertShrink = aParts[4] == "Y";
			PrintDups = aParts[5] == "Y";
			string cFont = aParts[6];
			nFontColor = FontImport(oFont, ref cFont);
			return true;
		}

		/// <summary>Prints the box and the expression's value (a repeated value is left out unless PrintDups).</summary>
		public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
		{
			// On a reprint only the box is drawn, and the text is left out.
			int nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, cReserved);
			if (lRePrint)
			{
				return nBottom;
			}
			// A non-empty cReserved replaces the evaluated text.
			string cText = string.IsNullOrEmpty(cReserved) ? FieldText : cReserved;
			// The formatted text is compared, not the raw value. With PrintDups off, the rows "A",
			// "A", "B" print A, skip the second A, then print B.
			if (!PrintDups && IsString(xLastValue) && (string)xLastValue == cText)
			{
				return nBottom;
			}
			// A skipped duplicate returns early, so the stored text changes only when a different
			// text is printed.
			xLastValue = cText;
			rpDrawTextLines(oDC.hDC, cText, oFont, nFontColor, nPrintClientLeft + nXOffset, nPrintClientTop + nYOffset, nPrintClientRight + nXOffset, nPrintClientBottom + nYOffset, nTextAlignment);
			return nBottom;
		}

		/// <summary>Paints the box and, in the designer, the expression.</summary>
		public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved)
		{
			base.Paint(oDC, nYOffset, lFocused, lProof, lFakeBorder, cReserved);
			// The designer shows the expression itself rather than its value, drawn inside half of
			// each border's thickness.
			rpDrawTextLines(oDC.hDC, string.IsNullOrEmpty(cReserved) ? Expression : cReserved, oFont, nFontColor,
				AbsLeft + LeftThickness / 2, AbsTop + TopThickness / 2 + nYOffset, AbsRight - RightThickness / 2, AbsBottom - BottomThickness / 2 + nYOffset, nTextAlignment);
			return true;
		}

		public override XElement ExportCfg2Xml()
		{
			XElement oXml = base.ExportCfg2Xml("rpField");
			oXml.Name = "Field";
			oXml.Add(new XElement("Expression", Expression));
			oXml.Add(new XElement("Picture", Picture));
			oXml.Add(new XAttribute("TextAlignment", nTextAlignment.ToString()));
			// Only flags that differ from their defaults are written as attributes.
			// ImportCfgFromXml reads a missing attribute as the default.
			if (RTFStream)
				oXml.Add(new XAttribute("RTFStream", "true"));
			if (VertShrink)
				oXml.Add(new XAttribute("VertShrink", "true"));
			if (!PrintDups)
				oXml.Add(new XAttribute("PrintDups", "false"));
			oXml.Add(FontExport2Xml(oFont, nFontColor));
			return oXml;
		}

		public override bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
		{
			base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4128);
			// A missing Expression or Picture element gives an empty string.
			Expression = oXml.Element("Expression") == null ? "" : oXml.Element("Expression").Value;
			Picture = oXml.Element("Picture") == null ? "" : oXml.Element("Picture").Value;
			// A missing TextAlignment attribute gives 0.
			nTextAlignment = (uint)Val(oXml.Attribute("TextAlignment") == null ? "0" : oXml.Attribute("TextAlignment").Value);
			RTFStream = oXml.Attribute("RTFStream") != null && oXml.Attribute("RTFStream").Value == "true";
			VertShrink = oXml.Attribute("VertShrink") != null && oXml.Attribute("VertShrink").Value == "true";
			// PrintDups is true unless the attribute is exactly "false", which matches the default
			// set in the constructor.
			PrintDups = oXml.Attribute("PrintDups") == null || oXml.Attribute("PrintDups").Value != "false";
			// Without a Font element, the current font and color are kept.
			if (oXml.Element("Font") != null)
			{
				nFontColor = FontImportFromXml(oFont, oXml.Element("Font"));
			}
			return true;
		}
	}
}
