// Functions.Sections.cs: the text measuring and drawing that the drawn text objects (rpText, rpFixedField and
// the fields derived from them) call: rpCalcTextSize for AutoSize, rpDrawTextLines for Print and Paint.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace WelnoRix
{
	public sealed partial class Functions
	{
		/// <summary>The size in TWIPS that cText takes in oFont (Height in TWIPS) on the device hDC (device units,
		/// a printer IC or a screen DC), its lines broken at line ends and, where nMaxWidth (TWIPS) is above 0,
		/// between words so that no line is wider than nMaxWidth.</summary>
		public static unsafe cDimension rpCalcTextSize(void* hDC, string cText, cFont oFont, int nMaxWidth)
		{
			bool lOwnDC = hDC == null;
			if (lOwnDC)
			{
				hDC = VeltaTro.Functions.GetDC(null);
			}
			int nDpiX = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(hDC, 88));    // LOGPIXELSX
			int nDpiY = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(hDC, 90));    // LOGPIXELSY
			cFont oDevFont = new cFont(new __Usual[0]);
			if (oFont != null)
			{
				oDevFont._CopyAttributes(oFont);
				oDevFont.Height = oFont.Height * nDpiY / 1440;
			}
			void* hOld = VeltaTro.Functions.SelectObject(hDC, oDevFont.Handle());
			int nMax = nMaxWidth > 0 ? nMaxWidth * nDpiX / 1440 : 0;
			int nWidth = 0, nHeight = 0;
			foreach (string cLine in rpBreakTextLines(hDC, cText ?? "", nMax))
			{
				_winSIZE sSize = rpTextExtent(hDC, cLine);
				nWidth = Math.Max(nWidth, sSize.cx);
				nHeight += sSize.cy;
			}
			VeltaTro.Functions.SelectObject(hDC, hOld);
			oDevFont._FreeResource();
			if (lOwnDC)
			{
				VeltaTro.Functions.ReleaseDC(null, hDC);
			}
			return new cDimension(new __Usual[] { nWidth * 1440 / nDpiX, nHeight * 1440 / nDpiY });
		}

		/// <summary>Draws cText in oFont and nColor into the box (logical units of hDC, as the font's Height),
		/// line by line from the top, each line placed by nAlign (0 left, 1 centred, 2 right; others left) and
		/// broken to the box's width; lines below nBottom are left out. Returns the bottom of the last line drawn.</summary>
		internal static unsafe int rpDrawTextLines(void* hDC, string cText, cFont oFont, uint nColor, int nLeft, int nTop, int nRight, int nBottom, uint nAlign)
		{
			void* hOld = oFont == null ? null : VeltaTro.Functions.SelectObject(hDC, oFont.Handle());
			VeltaTro.Functions.SetTextColor(hDC, nColor);
			int nOldMode = VeltaTro.Functions.SetBkMode(hDC, 1);   // TRANSPARENT
			int nY = nTop;
			foreach (string cLine in rpBreakTextLines(hDC, cText ?? "", nRight - nLeft))
			{
				_winSIZE sSize = rpTextExtent(hDC, cLine);
				if (nY + sSize.cy > nBottom && nY > nTop)
				{
					break;
				}
				int nX = nLeft;
				if (nAlign == 1u)
				{
					nX = nLeft + (nRight - nLeft - sSize.cx) / 2;
				}
				else if (nAlign == 2u)
				{
					nX = nRight - sSize.cx;
				}
				IntPtr p = Marshal.StringToHGlobalAnsi(cLine);
				VeltaTro.Functions.TextOut(hDC, nX, nY, p, cLine.Length);
				Marshal.FreeHGlobal(p);
				nY += sSize.cy;
			}
			VeltaTro.Functions.SetBkMode(hDC, nOldMode);
			if (hOld != null)
			{
				VeltaTro.Functions.SelectObject(hDC, hOld);
			}
			return nY;
		}

		private static unsafe _winSIZE rpTextExtent(void* hDC, string cLine)
		{
			_winSIZE sSize;
			IntPtr p = Marshal.StringToHGlobalAnsi(cLine.Length == 0 ? " " : cLine);
			VeltaTro.Functions.GetTextExtentPoint32(hDC, p, Math.Max(1, cLine.Length), &sSize);
			Marshal.FreeHGlobal(p);
			if (cLine.Length == 0)
			{
				sSize.cx = 0;
			}
			return sSize;
		}

		/// <summary>The lines of cText: broken at CR/LF and, when nMax is above 0, before the word that would
		/// pass nMax (a single word wider than nMax stays whole on its line).</summary>
		private static unsafe List<string> rpBreakTextLines(void* hDC, string cText, int nMax)
		{
			List<string> aLines = new List<string>();
			foreach (string cPara in cText.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
			{
				if (nMax <= 0 || rpTextExtent(hDC, cPara).cx <= nMax)
				{
					aLines.Add(cPara);
					continue;
				}
				string cLine = "";
				foreach (string cWord in cPara.Split(' '))
				{
					string cTry = cLine.Length == 0 ? cWord : cLine + " " + cWord;
					if (cLine.Length > 0 && rpTextExtent(hDC, cTry).cx > nMax)
					{
						aLines.Add(cLine);
						cLine = cWord;
					}
					else
					{
						cLine = cTry;
					}
				}
				aLines.Add(cLine);
			}
			return aLines;
		}
	}
}
