/*
 * Builds a 3 x 2 24-bit BMP and a two-image ICO from bytes, writes them to temporary files, and
 * checks the library's bitmaps, icons, image lists and report pictures. Some checks draw an image
 * into an enhanced metafile and read its records back. Records enumerates a metafile through
 * EnumEnhMetaFile with a delegate that copies every record, and Int reads 32-bit words out of such
 * a copy. The OLE part checks that an unregistered class fails with its error code and text, that
 * automation binds named arguments by name, and that OleDateTime converts between day numbers and
 * dates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using QuanoTro.VoTools.PaintLib;
using Vulcan;
using Vulcan.VO;
using Xunit;
using W = VeltaTro.Functions;
using OleDateTime = CalvaVex.Classmate.OleDateTime;
using NamedArg = CalvaVex.Classmate.NamedArg;

// Images (bitmaps, icons, image lists, report pictures) drawn into metafiles, and OLE: a site whose
// class is not registered, OLE dates.
public unsafe class ImagesOleTests
{
	delegate int EnumProc(void* hDC, _WINHANDLETABLE* sHTable, _WINENHMETARECORD* sRecord, int nCount, void* pData);

	const uint SRCCOPY = 0x00CC0020, EMR_BITBLT = 76, EMR_STRETCHDIBITS = 81;

	// a 24-bit BMP file of 3 x 2 pixels, bottom-up: each pixel (blue, green, red) = (x, y, 200), rows padded to 12 bytes
	static byte[] Bmp3x2()
	{
		var b = new List<byte>();
		void Int(int v) { b.AddRange(BitConverter.GetBytes(v)); }
		void Short(short v) { b.AddRange(BitConverter.GetBytes(v)); }
		// The file size is the 14-byte file header plus the 40-byte info header (hence pixel
		// offset 54) plus 24 pixel bytes. Those are two rows of 3 pixels x 3 bytes = 9 bytes, each
		// padded to 12.
		b.Add((byte)'B'); b.Add((byte)'M'); Int(54 + 24); Int(0); Int(54);
		Int(40); Int(3); Int(2); Short(1); Short(24); Int(0); Int(24); Int(2835); Int(2835); Int(0); Int(0);
		// Rows run from y = 1 down to 0 because a positive height in the header makes the first
		// stored row the bottom one, so y counts from the top of the image.
		for (int y = 1; y >= 0; y--)
		{
			for (int x = 0; x < 3; x++) { b.Add((byte)x); b.Add((byte)y); b.Add(200); }
			b.AddRange(new byte[3]);
		}
		return b.ToArray();
	}

	static string TempFile(string cExt, byte[] aBytes)
	{
		string cFile = Path.Combine(Path.GetTempPath(), "classmate-img-" + Guid.NewGuid().ToString("N") + cExt);
		File.WriteAllBytes(cFile, aBytes);
		return cFile;
	}

	// the records of a metafile: (type, record bytes)
	static List<KeyValuePair<uint, byte[]>> Records(void* hMF)
	{
		var aRecords = new List<KeyValuePair<uint, byte[]>>();
		// Each record is copied by its own nSize, since the record pointer is only used inside the
		// callback. Returning 1 continues the enumeration.
		EnumProc collect = (hDC, sHTable, sRecord, nCount, pData) =>
		{
			byte[] aRecord = new byte[sRecord->nSize];
			Marshal.Copy((IntPtr)sRecord, aRecord, 0, aRecord.Length);
			aRecords.Add(new KeyValuePair<uint, byte[]>(sRecord->iType, aRecord));
			return 1;
		};
		Assert.True(W.EnumEnhMetaFile(null, hMF, (void*)Marshal.GetFunctionPointerForDelegate(collect), null, null));
		// KeepAlive keeps the delegate reachable until the enumeration has ended; the unmanaged
		// function pointer alone does not keep it from being collected.
		GC.KeepAlive(collect);
		return aRecords;
	}

	static int Int(byte[] aRecord, int nIndex)
	{
		// nIndex counts 32-bit words. In an EMR_BITBLT record, words 0 to 5 are the type, size and
		// bounds rectangle, and words 6 to 9 are xDest, yDest, cxDest and cyDest.
		return BitConverter.ToInt32(aRecord, nIndex * 4);
	}

	[Fact]
	public void BmpFileLoadsIntoABitmapThatIsDrawnIntoAMetafile()
	{
		string cFile = TempFile(".bmp", Bmp3x2());
		var oBitmap = new cBitmap(cFile, cBitmap.LR_LOADFROMFILE);
		Assert.Equal(3, oBitmap.Size.Width);
		Assert.Equal(2, oBitmap.Size.Height);

		void* hMetaDC = W.CreateEnhMetaFile(null, new __Psz((string)null), null, new __Psz((string)null));
		void* hMemDC = W.CreateCompatibleDC(hMetaDC);
		// BitBlt copies from the bitmap only once it is selected into a memory DC. Blitting at
		// (10, 20) should record that destination and the 3 x 2 size.
		W.SelectObject(hMemDC, oBitmap.Handle());
		Assert.True(W.BitBlt(hMetaDC, 10, 20, oBitmap.Size.Width, oBitmap.Size.Height, hMemDC, 0, 0, SRCCOPY));
		W.DeleteDC(hMemDC);
		void* hMF = W.CloseEnhMetaFile(hMetaDC);

		byte[] aBlt = Records(hMF).Find(r => r.Key == EMR_BITBLT).Value;
		Assert.NotNull(aBlt);
		Assert.Equal(new[] { 10, 20, 3, 2 }, new[] { Int(aBlt, 6), Int(aBlt, 7), Int(aBlt, 8), Int(aBlt, 9) });
		W.DeleteEnhMetaFile(hMF);
		oBitmap.Destroy();

		// no bitmap from a file that is not a BMP file
		Assert.True(new cBitmap(TempFile(".bmp", new byte[] { 1, 2, 3 }), cBitmap.LR_LOADFROMFILE).Handle() == null);
	}

	[Fact]
	public void ReportPictureKeepsItsPixelsAndProportionsInTheMetafile()
	{
		var oImage = new cFabImage();
		Assert.True(oImage.LoadFromFile(TempFile(".bmp", Bmp3x2())));
		Assert.Equal(3, oImage.Width);
		Assert.Equal(2, oImage.Height);

		// stretched into 60 x 60 keeping its proportions: 60 x 40
		void* hMetaDC = W.CreateEnhMetaFile(null, new __Psz((string)null), null, new __Psz((string)null));
		// Drawn into 60 x 60 with its proportions kept, the 3:2 image gets 60 x 40 at (5, 7). The
		// source rectangle in the record stays the full 3 x 2.
		Assert.True(oImage.Clone().Draw(hMetaDC, 5, 7, 60, 60, 0, 0, true, true));
		byte[] aRec = Records(W.CloseEnhMetaFile(hMetaDC)).Find(r => r.Key == EMR_STRETCHDIBITS).Value;
		_winEMRSTRETCHDIBITS sRec;
		// The copied bytes are read as an EMRSTRETCHDIBITS structure, whose offBitsSrc and
		// cbBitsSrc locate the pixels inside the record.
		fixed (byte* pRec = aRec) sRec = *(_winEMRSTRETCHDIBITS*)pRec;
		Assert.Equal(new[] { 5, 7, 60, 40 }, new[] { sRec.xDest, sRec.yDest, sRec.cxDest, sRec.cyDest });
		Assert.Equal(new[] { 0, 0, 3, 2 }, new[] { sRec.xSrc, sRec.ySrc, sRec.cxSrc, sRec.cySrc });
		byte[] aPixels = new byte[sRec.cbBitsSrc];
		Array.Copy(aRec, sRec.offBitsSrc, aPixels, 0, aPixels.Length);
		// The pixels must be exactly the BMP's 24 bytes after its 54 header bytes, padding
		// included.
		Assert.Equal(new ArraySegment<byte>(Bmp3x2(), 54, 24), aPixels);

		// written into an open file, it is the same BMP file again
		string cOut = Path.GetTempFileName();
		void* hFile = VulcanRTFuncs.Functions.FCreate(cOut, 0);
		// Write2OpenFile writes through a handle from FCreate, and the file must then equal the
		// source BMP byte for byte.
		Assert.True(oImage.Write2OpenFile(hFile));
		VulcanRTFuncs.Functions.FClose(hFile);
		Assert.Equal(Bmp3x2(), File.ReadAllBytes(cOut));
	}

	[Fact]
	public void ImageListHoldsTheImagesAdded()
	{
		// The list is sized for two 3 x 2 images. Add returns the index of each new image: 0, then
		// 1.
		var oList = new cImageList(2, new cDimension(3, 2));
		Assert.Equal(0, oList.ImageCount);
		Assert.Equal(0, oList.Add(new cBitmap(TempFile(".bmp", Bmp3x2()), cBitmap.LR_LOADFROMFILE)));
		Assert.Equal(1, oList.Add(new cBitmap(new cResourceID("RPGWCOLSBMP"), 32u)));
		Assert.Equal(2, oList.ImageCount);

		// the drag image of a split bar: one image, dragged from its hot spot
		cImageList oDrag = CalvaVex_Classmate_Gui.Functions.CreateDragImage(new cBoundingBox(new cPoint(0, 0), new cDimension(4, 50)));
		Assert.Equal(1, oDrag.ImageCount);
		oDrag.DragHotSpot = new cPoint(1, 10);
		// A one-image list has no index 1, so BeginDrag fails. DragMove after EndDrag fails too,
		// because no drag is active any more.
		Assert.False(oDrag.BeginDrag(1));
		Assert.True(oDrag.BeginDrag(0));
		Assert.True(oDrag.DragEnter(null, new cPoint(5, 5)));
		Assert.True(oDrag.DragMove(new cPoint(6, 5)));
		Assert.True(oDrag.DragLeave());
		oDrag.EndDrag();
		Assert.False(oDrag.DragMove(new cPoint(7, 5)));
		oDrag.Destroy();
		oList.Destroy();
	}

	[Fact]
	public void NamedResourceIsItsFileOrABlankPlaceholder()
	{
		string cDir = Path.Combine(Path.GetTempPath(), "classmate-res-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(cDir);
		File.WriteAllBytes(Path.Combine(cDir, "ObjInBmp.bmp"), Bmp3x2());
		string cOld = Environment.GetEnvironmentVariable("WIN32STUB_RESOURCES");
		// The variable names the folder resources are read from; its previous value is restored in
		// the finally block.
		Environment.SetEnvironmentVariable("WIN32STUB_RESOURCES", cDir);
		try
		{
			// The name OBJINBMP finds the file ObjInBmp.bmp, and the bitmap has that file's 3 x 2
			// size.
			var oHeld = new cBitmap(new cResourceID("OBJINBMP", Marshal.GetHINSTANCE(typeof(cBitmap).Module)), 32u);
			Assert.Equal(3, oHeld.Size.Width);
			Assert.Equal(2, oHeld.Size.Height);
			// A resource with no file still gives a bitmap, a blank one 16 wide; a missing icon
			// likewise still gives a handle.
			var oBlank = new cBitmap(new cResourceID("SECTCFGBMP", Marshal.GetHINSTANCE(typeof(cBitmap).Module)), 32u);
			Assert.True(oBlank.Handle() != null);
			Assert.Equal(16, oBlank.Size.Width);
			Assert.True(new cIcon(new cResourceID("NOICON")).Handle() != null);
		}
		finally
		{
			Environment.SetEnvironmentVariable("WIN32STUB_RESOURCES", cOld);
			Directory.Delete(cDir, true);
		}
	}

	[Fact]
	public void IconFileGivesTheIconOfTheAskedSize()
	{
		// an ICO file of two images, 2 x 2 and 4 x 4 (32 bits: BITMAPINFOHEADER of twice the height, colours, mask)
		var b = new List<byte>();
		void Int(int v) { b.AddRange(BitConverter.GetBytes(v)); }
		void Short(short v) { b.AddRange(BitConverter.GetBytes(v)); }
		// Each image is its 40-byte header, n x n 32-bit colour pixels, and n mask rows of 4 bytes
		// each: 64 bytes for n = 2 and 120 for n = 4.
		int Image(int n) { return 40 + n * n * 4 + n * 4; }
		Short(0); Short(1); Short(2);
		// Image data starts after the 6-byte directory header and two 16-byte entries, at byte 38,
		// so the 4 x 4 image starts at 38 + 64 = 102.
		int nOffset = 6 + 32;
		foreach (int n in new[] { 2, 4 })
		{
			b.Add((byte)n); b.Add((byte)n); b.Add(0); b.Add(0); Short(1); Short(32); Int(Image(n)); Int(nOffset);
			nOffset += Image(n);
		}
		foreach (int n in new[] { 2, 4 })
		{
			// The header height is 2n because an icon image stacks the colour pixels and the mask.
			Int(40); Int(n); Int(2 * n); Short(1); Short(32); Int(0); Int(0); Int(0); Int(0); Int(0); Int(0);
			b.AddRange(new byte[n * n * 4 + n * 4]);
		}
		string cFile = TempFile(".ico", b.ToArray());
		// Asking for 4 x 4 picks the second image; without a size, an icon still loads.
		Assert.True(new cIcon(cFile, cIcon.LR_LOADFROMFILE, 4, 4).Handle() != null);
		Assert.True(new cIcon(cFile, cIcon.LR_LOADFROMFILE).Handle() != null);

		// an image entry pointing past the end of the file gives no icon
		byte[] aCut = b.GetRange(0, 6 + 32 + Image(2)).ToArray();
		// The cut file ends at byte 102, exactly where the 4 x 4 entry points, so asking for that
		// size fails.
		Assert.True(new cIcon(TempFile(".ico", aCut), cIcon.LR_LOADFROMFILE, 4, 4).Handle() == null);
	}

	[Fact]
	public void OleSiteOfAClassNotRegisteredReportsTheFailure()
	{
		// The finally block pairs OleInit with OleUninit, so a failed assertion does not leave OLE
		// initialized.
		Assert.True(CalvaVex_Classmate_Ole.Functions.OleInit());
		try
		{
			var oSite = new cOleSite(new cSDI(), new cBoundingBox(new cPoint(10, 10), new cDimension(200, 100)));
			Assert.False(oSite.CreateEmbedding("Word.Document"));
			// The HRESULT 0x80040154 does not fit a positive int, hence the unchecked cast.
			Assert.Equal(unchecked((int)0x80040154), oSite.Error);
			Assert.Equal("REGDB_E_CLASSNOTREG: Class not registered", oSite.ErrorText);
			// With no embedding created, verbs and copying fail as well.
			Assert.False(oSite.DoVerb(0, null, null));
			Assert.False(oSite.Copy());

			var oAuto = new cOleAutoObject();
			Assert.False(oAuto.CreateFromProgID("Excel.Application"));
			Assert.Null(oAuto.__ComObject);
		}
		finally
		{
			CalvaVex_Classmate_Ole.Functions.OleUninit();
		}
	}

	/// <summary>
	/// This is the native object that CreateFromNativeObject wraps; named arguments bind to its
	/// parameter names.
	/// </summary>
	public class Calculator
	{
		public int Subtract(int nMinuend, int nSubtrahend) { return nMinuend - nSubtrahend; }
	}

	[Fact]
	public void AutomationCallsBindNamedArgumentsByName()
	{
		var oAuto = new cOleAutoObject();
		Assert.True(oAuto.CreateFromNativeObject(new Calculator()));
		// Names match regardless of case and in any order, so nMinuend 10 and nSubtrahend 2 give
		// 10 - 2 = 8.
		Assert.Equal(8, (int)oAuto.NoMethod("Subtract", __Usual.op_Implicit(new NamedArg("nSubtrahend", 2)), __Usual.op_Implicit(new NamedArg("NMINUEND", 10))));
		// The positional 2 fills the first parameter and the named 10 the second, giving 2 - 10 =
		// -8.
		Assert.Equal(-8, (int)oAuto.NoMethod("Subtract", 2, __Usual.op_Implicit(new NamedArg("nSubtrahend", 10))));
		// A name that matches no parameter throws.
		Assert.ThrowsAny<Exception>(() => oAuto.NoMethod("Subtract", 2, __Usual.op_Implicit(new NamedArg("nDivisor", 10))));
	}

	[Fact]
	public void OleDateTimeConvertsToAndFromDates()
	{
		// The integer part counts days and the fraction is the time of day: 0.75 x 24 = 18 hours.
		var oDate = new OleDateTime(45658.75);           // 2025-01-01 18:00
		Assert.Equal(new DateTime(2025, 1, 1, 18, 0, 0), oDate.DateTime);
		Assert.Equal(new __VODate(2025, 1, 1), oDate.DateVal);
		Assert.Equal(0.75, (double)oDate.TimeVal, 9);

		oDate.DateVal = new __VODate(2024, 2, 29);        // the date changes, the time stays
		// Only the day number changes; the fraction .75 is kept.
		Assert.Equal(45351.75, oDate.AsReal8(), 9);
		oDate.TimeString = "06:30:15";
		Assert.Equal(new DateTime(2024, 2, 29, 6, 30, 15), oDate.DateTime);
		// Half a day is 12:00; the date part stays.
		oDate.TimeVal = 0.5;
		Assert.Equal(new DateTime(2024, 2, 29, 12, 0, 0), oDate.DateTime);

		// A date alone gives a whole day number, that is, midnight.
		Assert.Equal(45351.0, new OleDateTime(new __VODate(2024, 2, 29)).AsReal8(), 9);
	}
}
