/*
 * Fixed-layout structures exchanged with native code, each tagged with VOStruct giving its size in
 * bytes and its alignment. They describe formatted-text drawing (font, colour, paragraph,
 * character, section and document properties and line breaks), RTF parsing state and keyword
 * entries, and PDF and archive export settings. RPAPageExportData is the buffer rpAViewerPage
 * allocates for rpExportRPA.ReadPage, and it stores the page's metafile handle there.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

[VOStruct(12, 4)]
public struct DFTBreakInfo
{
	public int nPos;
	public int nWidth;
	public __WinBool lWasSpace;
}

[VOStruct(44, 4)]
public unsafe struct DFTCharProp
{
	public int nFont;
	public __WinBool lBold;
	public __WinBool lItalic;
	public __WinBool lUnderline;
	public __WinBool lStrikeOut;
	public int nSize;
	public int nTextColor;
	public int nStartChar;
	public int nEscapement;
	public int nOrientation;
	public void* ptrNextState;
}

/// <summary>
/// The three colour bytes are padded to offset 4, where the pointer starts, giving 8 bytes.
/// </summary>
[VOStruct(8, 4)]
public unsafe struct DFTColorTable
{
	public byte nRed;
	public byte nGreen;
	public byte nBlue;
	public void* ptrNextColor;
}

[VOStruct(36, 4)]
public struct DFTDocProp
{
	public int xaPage;
	public int yaPage;
	public int xaLeft;
	public int yaTop;
	public int xaRight;
	public int yaBottom;
	public int pgnStart;
	public __WinBool fFacingp;
	public __WinBool fLandscape;
}

/// <summary>
/// 52 bytes: four ints (16), the 32-byte name and a 4-byte pointer.
/// </summary>
[VOStruct(52, 4)]
public unsafe struct DFTFontTable
{
	public int nNumber;
	public int nFamily;
	public int nCharSet;
	public int nPitch;
	public fixed byte cName[32];
	public void* ptrNextFont;
}

[VOStruct(4, 4)]
public struct DFTLineBreakComment
{
	public uint nID;
}

/// <summary>
/// 120 bytes: six ints (24), 20 tab stops (80), three ints (12) and a 4-byte pointer.
/// </summary>
[VOStruct(120, 4)]
public unsafe struct DFTParaProp
{
	public int xaLeft;
	public int xaRight;
	public int xaFirst;
	public int just;
	public int nSpacing;
	public int nSpacingMult;
	public fixed int aTabs[20];
	public int nTabs;
	public int nFirstChar;
	public int nLastChar;
	public void* ptrNextState;
}

[VOStruct(20, 4)]
public struct DFTSectProp
{
	public int cCols;
	public int sbk;
	public int xaPgn;
	public int yaPgn;
	public int pgnFormat;
}

[VOStruct(496, 4)]
public unsafe struct DrawFormattedTextStruct
{
	public byte* ptrText;
	public int nChars;
	public int nNextLine;
	public int nLeft;
	public int nTop;
	public int nRight;
	public int nBottom;
	public __WinBool lPrint;
	public __WinBool lClipText;
	public DFTFontTable* sFontTbl;
	public DFTColorTable* sColorTbl;
	public DFTParaProp* sParaProp;
	public DFTCharProp* sChrProp;
	public int nPixelsY;
	public int nPixelsX;
	public int nWidth;
	public int nHeight;
	public int nY;
	public int nX;
	public int nLineStart;
	public int nLineStop;
	public int nLineWidth;
	public int nLineHeight;
	public int nBreaks;
	public __WinBool lLineBroke;
	public int nBrkSmplCnt;
	public fixed int aTabs[20];
	public int nAvgCharWid;
	public int nDescent;
	public int nExtLeading;
	public BreakArray aBreaks;

	/// <summary>
	/// 300 bytes hold 25 DFTBreakInfo entries of 12 bytes each; only the first is named, so the
	/// rest are reached by pointer from FirstElement.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 300)]
	public struct BreakArray
	{
		public DFTBreakInfo FirstElement;
	}
}

/// <summary>
/// Same layout as RPAExportInfo: three uints (12 bytes) and a 512-byte title make 524.
/// </summary>
[VOStruct(524, 4)]
public unsafe struct PDFExportInfo
{
	public uint nVersion;
	public uint nCompression;
	public uint nLastPageNo;
	public fixed byte Title[512];
}

[VOStruct(12, 4)]
public struct PropDef
{
	public int nAttrib;
	public int nProp;
	public int nOffset;
}

/// <summary>
/// Four doubles, 32 bytes, aligned to 8.
/// </summary>
[VOStruct(32, 8)]
public struct QuadReal8
{
	public double r8Value1;
	public double r8Value2;
	public double r8Value3;
	public double r8Value4;
}

[VOStruct(524, 4)]
public unsafe struct RPAExportInfo
{
	public uint nVersion;
	public uint nCompression;
	public uint nLastPageNo;
	public fixed byte Title[512];
}

[VOStruct(48, 4)]
public unsafe struct RPAPageExportData
{
	public uint nVersion;
	public void* hPrinterDC;
	public int nPaperSize;
	public int nPaperBin;
	public int nPaperWidth;
	public int nPaperLength;
	public __WinBool lLandscape;
	public int nLeftMargin;
	public int nTopMargin;
	public int nRightMargin;
	public int nBottomMargin;
	/// <summary>
	/// Set by rpAViewerPage.GetMetaPage to the metafile just read.
	/// </summary>
	public void* hMetaFile;
}

// RPPageExportData: declared in CalvaVex.Classmate (cPrinter hands it to the export filters).

[VOStruct(236, 4)]
public unsafe struct RTFState
{
	/// <summary>
	/// 236 bytes: the four embedded property structures (44 + 120 + 20 + 36) plus four 4-byte
	/// fields.
	/// </summary>
	public DFTCharProp sChrProp;
	public DFTParaProp sParaProp;
	public DFTSectProp sSectProp;
	public DFTDocProp sDocProp;
	public int nRTFDestination;
	public int nRTFState;
	public uint nChrStamp;
	public void* ptrNextState;
}

[VOStruct(20, 4)]
public struct RTFSym
{
	public __Symbol sKeyword;
	public int nDefault;
	public __WinBool lPassDflt;
	public uint nAction;
	public uint nIDX;
}
