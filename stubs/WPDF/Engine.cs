// Stand-in for the PDF engine wpdfcontrol.dll (the Windows library whose WPDF_* entry points 012's
// WelnoRix.Functions declares and rpExportPDF calls). The native entry points are stubs/win32/wpdfcontrol.c;
// on the first call it loads this assembly (WPDF.dll, next to libwin32.so) and takes the table EntryPoints
// gives it. This side writes a real PDF through PDFsharp: a document per engine, a page per StartPage,
// each page's enhanced metafile drawn as its texts, lines, rectangles, ellipses and polygons, bookmarks as the
// document's outline and hyperlinks as web links. Units are points (1/72 inch). The licence call of the
// real engine is answered in wpdfcontrol.c: this stand-in has no licence to check and makes no key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace WPDF
{
	public static unsafe class Engine
	{
		delegate int InitializeProc();
		delegate void PdfProc(int nPDF);
		delegate int BeginDocProc(int nPDF, IntPtr pszFile, int nStream);
		delegate void StartPageExProc(int nPDF, int nWidth, int nHeight, int nRotation);
		delegate void DrawMetafileProc(int nPDF, byte* pEmf, int nSize, int nX, int nY, int nWidth, int nHeight);
		delegate void BookmarkProc(int nPDF, int nX, int nY, IntPtr pszText);
		delegate void HyperlinkProc(int nPDF, int nX, int nY, int nWidth, int nHeight, IntPtr pszText);

		class Doc
		{
			public PdfDocument oPdf = new PdfDocument();
			public string cFile;
			public PdfPage oPage;
			public XGraphics oGfx;
		}

		static readonly Dictionary<int, Doc> aDocs = new Dictionary<int, Doc>();
		static int nNext;
		static readonly List<Delegate> aKeep = new List<Delegate>();

		/// <summary>The table of the entry points that wpdfcontrol.c hands the calls to, in its order:
		/// Initialize, Finalize, BeginDoc, EndDoc, StartPageEx, EndPage, DrawMetafile, Bookmark, Hyperlink.</summary>
		public static IntPtr EntryPoints()
		{
			Delegate[] aProcs =
			{
				new InitializeProc(Initialize), new PdfProc(FinalizePdf), new BeginDocProc(BeginDoc), new PdfProc(EndDoc),
				new StartPageExProc(StartPageEx), new PdfProc(EndPage), new DrawMetafileProc(DrawMetafile),
				new BookmarkProc(Bookmark), new HyperlinkProc(Hyperlink),
			};
			aKeep.AddRange(aProcs);
			IntPtr pTable = Marshal.AllocHGlobal(IntPtr.Size * aProcs.Length);
			for (int i = 0; i < aProcs.Length; i++)
			{
				Marshal.WriteIntPtr(pTable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(aProcs[i]));
			}
			if (GlobalFontSettings.FontResolver == null)
			{
				GlobalFontSettings.FontResolver = new FileFontResolver();
			}
			return pTable;
		}

		static int Initialize()
		{
			lock (aDocs)
			{
				aDocs[++nNext] = null;
				return nNext;
			}
		}

		static Doc Get(int nPDF)
		{
			lock (aDocs)
			{
				return aDocs.TryGetValue(nPDF, out Doc oDoc) ? oDoc : null;
			}
		}

		static void FinalizePdf(int nPDF)
		{
			lock (aDocs)
			{
				aDocs.Remove(nPDF);
			}
		}

		static int BeginDoc(int nPDF, IntPtr pszFile, int nStream)
		{
			lock (aDocs)
			{
				if (!aDocs.ContainsKey(nPDF))
				{
					return 0;
				}
				aDocs[nPDF] = new Doc { cFile = Marshal.PtrToStringAnsi(pszFile) };
			}
			return 1;
		}

		static void EndDoc(int nPDF)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc == null)
			{
				return;
			}
			EndPage(nPDF);
			if (oDoc.oPdf.PageCount == 0)
			{
				oDoc.oPdf.AddPage();
			}
			oDoc.oPdf.Save(oDoc.cFile);
			lock (aDocs)
			{
				aDocs[nPDF] = null;
			}
		}

		static void StartPageEx(int nPDF, int nWidth, int nHeight, int nRotation)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc == null)
			{
				return;
			}
			EndPage(nPDF);
			oDoc.oPage = oDoc.oPdf.AddPage();
			oDoc.oPage.Width = XUnit.FromPoint(nWidth > 0 ? nWidth : 595);
			oDoc.oPage.Height = XUnit.FromPoint(nHeight > 0 ? nHeight : 842);
			if (nRotation != 0)
			{
				oDoc.oPage.Rotate = nRotation;
			}
			oDoc.oGfx = XGraphics.FromPdfPage(oDoc.oPage);
		}

		static void EndPage(int nPDF)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc?.oGfx != null)
			{
				oDoc.oGfx.Dispose();
				oDoc.oGfx = null;
			}
		}

		static void Bookmark(int nPDF, int nX, int nY, IntPtr pszText)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc?.oPage != null)
			{
				oDoc.oPdf.Outlines.Add(Marshal.PtrToStringAnsi(pszText), oDoc.oPage, true);
			}
		}

		static void Hyperlink(int nPDF, int nX, int nY, int nWidth, int nHeight, IntPtr pszText)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc?.oPage != null)
			{
				double nTop = oDoc.oPage.Height.Point;
				oDoc.oPage.AddWebLink(new PdfRectangle(new XRect(nX, nTop - nY - nHeight, nWidth, nHeight)), Marshal.PtrToStringAnsi(pszText));
			}
		}

		// ---- the metafile ----

		static XColor Rgb(uint n) => XColor.FromArgb((int)(n & 0xFF), (int)((n >> 8) & 0xFF), (int)((n >> 16) & 0xFF));

		/// <summary>Draws the records of the enhanced metafile into the box (points) of the current page: its
		/// logical units through its mapping (window and viewport origins and extents) to the device's pixels,
		/// those to millimetres as the header gives them, those scaled to the box.</summary>
		static void DrawMetafile(int nPDF, byte* pEmf, int nSize, int nX, int nY, int nWidth, int nHeight)
		{
			Doc oDoc = Get(nPDF);
			if (oDoc?.oGfx == null || nSize < 108)
			{
				return;
			}
			XGraphics g = oDoc.oGfx;
			int* h = (int*)pEmf;
			double nDevX = Math.Max(1, h[18]), nDevY = Math.Max(1, h[19]);
			double nMMX = Math.Max(1, h[20]), nMMY = Math.Max(1, h[21]);
			double nSX = (nWidth > 0 ? nWidth / (nMMX / 25.4 * 72) : 1) * (nMMX / 25.4 * 72) / nDevX;
			double nSY = (nHeight > 0 ? nHeight / (nMMY / 25.4 * 72) : 1) * (nMMY / 25.4 * 72) / nDevY;
			int nWOX = 0, nWOY = 0, nVOX = 0, nVOY = 0, nWEX = 1, nWEY = 1, nVEX = 1, nVEY = 1, nMapMode = 1;
			Func<int, double> X = x => nX + (nMapMode == 1 ? x : (double)(x - nWOX) * nVEX / nWEX + nVOX) * nSX;
			Func<int, double> Y = y => nY + (nMapMode == 1 ? y : (double)(y - nWOY) * nVEY / nWEY + nVOY) * nSY;
			Func<int, double> LX = n => Math.Abs(nMapMode == 1 ? n : (double)n * nVEX / nWEX) * nSX;
			Func<int, double> LY = n => Math.Abs(nMapMode == 1 ? n : (double)n * nVEY / nWEY) * nSY;
			var aObjects = new Dictionary<uint, object>();
			XPen oPen = new XPen(XColors.Black, 0.5);
			XBrush oBrush = null;
			XFont oFont = null;
			XColor oTextColor = XColors.Black;
			double nCurX = 0, nCurY = 0;
			for (int nOff = 0; nOff + 8 <= nSize;)
			{
				int* p = (int*)(pEmf + nOff);
				uint nType = (uint)p[0], nRecSize = (uint)p[1];
				if (nRecSize < 8 || nOff + nRecSize > nSize)
				{
					break;
				}
				switch (nType)
				{
					case 9: nWEX = p[2] == 0 ? 1 : p[2]; nWEY = p[3] == 0 ? 1 : p[3]; break;
					case 10: nWOX = p[2]; nWOY = p[3]; break;
					case 11: nVEX = p[2]; nVEY = p[3]; break;
					case 12: nVOX = p[2]; nVOY = p[3]; break;
					case 17: nMapMode = p[2]; break;
					case 24: oTextColor = Rgb((uint)p[2]); break;
					case 38:    // EMR_CREATEPEN: index, LOGPEN (style, width, color)
						aObjects[(uint)p[2]] = (p[3] & 0xF) == 5 ? (object)"null pen" : new XPen(Rgb((uint)p[6]), Math.Max(0.25, LX(p[4])));
						break;
					case 39:    // EMR_CREATEBRUSHINDIRECT: index, style, color, hatch
						aObjects[(uint)p[2]] = p[3] == 1 ? (object)"null brush" : new XSolidBrush(Rgb((uint)p[4]));
						break;
					case 82:    // EMR_EXTCREATEFONTINDIRECTW: index, LOGFONTW
						{
							string cFace = new string((char*)(p + 3) + 14, 0, 32).Split('\0')[0];
							double nEm = Math.Max(1, LY(p[3]));
							XFontStyleEx nStyle = (p[7] > 400 ? XFontStyleEx.Bold : 0) | (((byte*)(p + 3))[20] != 0 ? XFontStyleEx.Italic : 0);
							aObjects[(uint)p[2]] = new FontSpec { cFace = cFace, nEm = nEm, nStyle = nStyle };
						}
						break;
					case 40: aObjects.Remove((uint)p[2]); break;
					case 37:    // EMR_SELECTOBJECT: a stock object (white/black/null brush and pen) or one of the table
						{
							uint ih = (uint)p[2];
							if ((ih & 0x80000000u) != 0)
							{
								switch (ih & 0x7FFFFFFF)
								{
									case 0: oBrush = XBrushes.White; break;
									case 1: oBrush = XBrushes.LightGray; break;
									case 2: oBrush = XBrushes.Gray; break;
									case 3: oBrush = XBrushes.DarkGray; break;
									case 4: oBrush = XBrushes.Black; break;
									case 5: oBrush = null; break;
									case 6: oPen = new XPen(XColors.White, 0.5); break;
									case 7: oPen = new XPen(XColors.Black, 0.5); break;
									case 8: oPen = null; break;
								}
							}
							else if (aObjects.TryGetValue(ih, out object o))
							{
								if (o is FontSpec f)
								{
									oFont = new XFont(string.IsNullOrEmpty(f.cFace) ? "Arial" : f.cFace, f.nEm, f.nStyle);
								}
								else if (o is XPen || "null pen".Equals(o))
								{
									oPen = o as XPen;
								}
								else
								{
									oBrush = o as XBrush;
								}
							}
						}
						break;
					case 27: nCurX = X(p[2]); nCurY = Y(p[3]); break;
					case 54:
						{
							double x = X(p[2]), y = Y(p[3]);
							if (oPen != null)
							{
								g.DrawLine(oPen, nCurX, nCurY, x, y);
							}
							nCurX = x;
							nCurY = y;
						}
						break;
					case 43:
					case 42:
					case 44:
						{
							double l = X(p[2]), t = Y(p[3]), r = X(p[4]), b = Y(p[5]);
							var oRect = new XRect(Math.Min(l, r), Math.Min(t, b), Math.Abs(r - l), Math.Abs(b - t));
							if (oPen == null && oBrush == null)
							{
								break;
							}
							if (nType == 42)
							{
								if (oBrush != null) g.DrawEllipse(oPen, oBrush, oRect); else g.DrawEllipse(oPen, oRect);
							}
							else if (nType == 44)
							{
								var oSize = new XSize(LX(p[6]), LY(p[7]));
								if (oBrush != null) g.DrawRoundedRectangle(oPen, oBrush, oRect, oSize); else g.DrawRoundedRectangle(oPen, oRect, oSize);
							}
							else
							{
								if (oBrush != null) g.DrawRectangle(oPen, oBrush, oRect); else g.DrawRectangle(oPen, oRect);
							}
						}
						break;
					case 3:
					case 86:
						{
							int nCount = p[6];
							var aPoints = new XPoint[nCount];
							for (int i = 0; i < nCount; i++)
							{
								aPoints[i] = nType == 3 ? new XPoint(X(p[7 + 2 * i]), Y(p[8 + 2 * i]))
									: new XPoint(X(((short*)(p + 7))[2 * i]), Y(((short*)(p + 7))[2 * i + 1]));
							}
							if (nCount > 1 && (oPen != null || oBrush != null))
							{
								if (oBrush != null) g.DrawPolygon(oPen, oBrush, aPoints, XFillMode.Alternate); else g.DrawPolygon(oPen, aPoints);
							}
						}
						break;
					case 84:    // EMR_EXTTEXTOUTW: reference point, its text in UTF-16
						{
							string cText = new string((char*)((byte*)p + p[12]), 0, p[11]);
							if (cText.Length > 0)
							{
								XFont oUse = oFont ?? new XFont("Arial", 10, XFontStyleEx.Regular);
								g.DrawString(cText, oUse, new XSolidBrush(oTextColor), X(p[9]), Y(p[10]), XStringFormats.TopLeft);
							}
						}
						break;
				}
				if (nType == 14)
				{
					break;
				}
				nOff += (int)nRecSize;
			}
		}

		class FontSpec
		{
			public string cFace;
			public double nEm;
			public XFontStyleEx nStyle;
		}

		/// <summary>Fonts from the system's font files: a face found by its file name, else DejaVu Sans (or the
		/// first TrueType font there is).</summary>
		class FileFontResolver : IFontResolver
		{
			static readonly string[] aDirs = { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
			readonly Dictionary<string, string> aFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			public FileFontResolver()
			{
				foreach (string cDir in aDirs)
				{
					if (string.IsNullOrEmpty(cDir) || !Directory.Exists(cDir))
					{
						continue;
					}
					foreach (string cFile in Directory.GetFiles(cDir, "*.ttf", SearchOption.AllDirectories))
					{
						string cName = Path.GetFileNameWithoutExtension(cFile);
						if (!aFiles.ContainsKey(cName))
						{
							aFiles[cName] = cFile;
						}
					}
				}
			}

			string Find(string cFamily, bool lBold, bool lItalic)
			{
				string cStyle = lBold && lItalic ? "-BoldOblique" : lBold ? "-Bold" : lItalic ? "-Oblique" : "";
				string cFamilyName = (cFamily ?? "").Replace(" ", "");
				foreach (string cName in new[] { cFamilyName + cStyle, cFamilyName, "DejaVuSans" + cStyle, "DejaVuSans" })
				{
					if (aFiles.ContainsKey(cName))
					{
						return cName;
					}
				}
				foreach (string cName in aFiles.Keys)
				{
					return cName;
				}
				return null;
			}

			public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
			{
				string cName = Find(familyName, isBold, isItalic);
				return cName == null ? null : new FontResolverInfo(cName);
			}

			public byte[] GetFont(string faceName)
			{
				return aFiles.TryGetValue(faceName, out string cFile) ? File.ReadAllBytes(cFile) : null;
			}
		}
	}
}
