using Vulcan;
using Vulcan.Internal;

/// <summary>The page that cPrinter._ExportDoc hands an export filter with each page's metafile: the printer,
/// its paper and margins (in the unit of measure the printer's _InitPageExportDataStructure fills them in).</summary>
[VOStruct(44, 4)]
public unsafe struct RPPageExportData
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
}
