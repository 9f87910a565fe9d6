// rpExportRPA: the export filter that writes the report's pages as a report archive (.RPA). The dialogs offer it
// and rpPrinter's export hands it the pages. The archive is an OLE compound file (the check that opens one,
// ValidReportArchiveFile, looks for its signature) holding:
//   stream "RPAInfo": RPAExportInfo (nVersion 1, nCompression 0, nLastPageNo, Title: 512 bytes, ANSI)
//   stream "Page<n>" for each page n from 1: the page's data (11 x 4 bytes: nVersion, nPaperSize, nPaperBin,
//     nPaperWidth, nPaperLength, lLandscape, nLeftMargin, nTopMargin, nRightMargin, nBottomMargin, 0) and
//     then the page's enhanced metafile, byte for byte.
// ReadInfo and ReadPage read it back for the archive viewer (rpArchiveViewerControl, rpAViewerPage) and its
// print server (rpAPrintServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using OpenMcdf;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class rpExportRPA : rpExportBase
	{
		private const int nPageDataSize = 44;
		protected List<byte[]> aPages = new List<byte[]>();

		public rpExportRPA() : base()
		{
		}

		public override __Array FileExtensionFilter
		{
			get
			{
				return new __Array(new __Usual[] { new __Array(new __Usual[] { "ReportPro Archive", "*.RPA" }) });
			}
		}

		/// <summary>Keeps the page (its data and metafile) for the archive that EndDoc writes.</summary>
		public override bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
		{
			uint nSize = VeltaTro.Functions.GetEnhMetaFileBits(hMetaFile, 0, null);
			if (nSize == 0)
			{
				return false;
			}
			byte[] aPage = new byte[nPageDataSize + nSize];
			int[] aData = { (int)sPED->nVersion, sPED->nPaperSize, sPED->nPaperBin, sPED->nPaperWidth, sPED->nPaperLength, (bool)sPED->lLandscape ? 1 : 0,
				sPED->nLeftMargin, sPED->nTopMargin, sPED->nRightMargin, sPED->nBottomMargin, 0 };
			Buffer.BlockCopy(aData, 0, aPage, 0, nPageDataSize);
			fixed (byte* p = &aPage[nPageDataSize])
			{
				VeltaTro.Functions.GetEnhMetaFileBits(hMetaFile, nSize, p);
			}
			while (aPages.Count < nPageNo)
			{
				aPages.Add(null);
			}
			aPages[nPageNo - 1] = aPage;
			return true;
		}

		/// <summary>Writes the archive: its information and its pages in their order.</summary>
		public override bool EndDoc()
		{
			if (!string.IsNullOrEmpty(cFilename) && aPages.Count > 0)
			{
				byte[] aInfo = new byte[524];
				BitConverter.GetBytes(1u).CopyTo(aInfo, 0);
				BitConverter.GetBytes((uint)aPages.Count).CopyTo(aInfo, 8);
				byte[] aTitle = System.Text.Encoding.Default.GetBytes(Path.GetFileNameWithoutExtension(cFilename));
				Array.Copy(aTitle, 0, aInfo, 12, Math.Min(aTitle.Length, 511));
				if (File.Exists(cFilename))
				{
					File.Delete(cFilename);
				}
				using (RootStorage oRoot = RootStorage.Create(cFilename))
				{
					using (CfbStream oStream = oRoot.CreateStream("RPAInfo"))
					{
						oStream.Write(aInfo, 0, aInfo.Length);
					}
					for (int i = 0; i < aPages.Count; i++)
					{
						using (CfbStream oStream = oRoot.CreateStream("Page" + (i + 1).ToString()))
						{
							byte[] aPage = aPages[i] ?? new byte[nPageDataSize];
							oStream.Write(aPage, 0, aPage.Length);
						}
					}
				}
			}
			aPages.Clear();
			return base.EndDoc();
		}

		/// <summary>The archive's number of pages and title; false when cFile is no archive.</summary>
		public static bool ReadInfo(string cFile, out int nLastPageNo, out string cTitle)
		{
			nLastPageNo = 0;
			cTitle = "";
			try
			{
				using (RootStorage oRoot = RootStorage.OpenRead(cFile))
				using (CfbStream oStream = oRoot.OpenStream("RPAInfo"))
				{
					byte[] aInfo = new byte[524];
					if (oStream.Read(aInfo, 0, aInfo.Length) < 12)
					{
						return false;
					}
					nLastPageNo = (int)BitConverter.ToUInt32(aInfo, 8);
					int nLen = Array.IndexOf(aInfo, (byte)0, 12) - 12;
					cTitle = System.Text.Encoding.Default.GetString(aInfo, 12, nLen < 0 ? 512 : nLen);
					return true;
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is FileNotFoundException)
			{
				return false;
			}
		}

		/// <summary>Page nPage of the archive: its data into sPED (when given) and its metafile as a new handle
		/// (the caller deletes it), or null.</summary>
		public static void* ReadPage(string cFile, int nPage, RPAPageExportData* sPED)
		{
			byte[] aPage;
			try
			{
				using (RootStorage oRoot = RootStorage.OpenRead(cFile))
				using (CfbStream oStream = oRoot.OpenStream("Page" + nPage.ToString()))
				{
					aPage = new byte[oStream.Length];
					int nRead = 0, n;
					while (nRead < aPage.Length && (n = oStream.Read(aPage, nRead, aPage.Length - nRead)) > 0)
					{
						nRead += n;
					}
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return null;
			}
			if (aPage.Length <= nPageDataSize)
			{
				return null;
			}
			if (sPED != null)
			{
				sPED->nVersion = BitConverter.ToUInt32(aPage, 0);
				sPED->nPaperSize = BitConverter.ToInt32(aPage, 4);
				sPED->nPaperBin = BitConverter.ToInt32(aPage, 8);
				sPED->nPaperWidth = BitConverter.ToInt32(aPage, 12);
				sPED->nPaperLength = BitConverter.ToInt32(aPage, 16);
				sPED->lLandscape = BitConverter.ToInt32(aPage, 20) != 0;
				sPED->nLeftMargin = BitConverter.ToInt32(aPage, 24);
				sPED->nTopMargin = BitConverter.ToInt32(aPage, 28);
				sPED->nRightMargin = BitConverter.ToInt32(aPage, 32);
				sPED->nBottomMargin = BitConverter.ToInt32(aPage, 36);
			}
			fixed (byte* p = &aPage[nPageDataSize])
			{
				return VeltaTro.Functions.SetEnhMetaFileBits((uint)(aPage.Length - nPageDataSize), p);
			}
		}
	}
}
