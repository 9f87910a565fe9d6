/*
 * Declares value types laid out to match native memory for enhanced-metafile records and a PDF
 * export settings block, plus two callback delegate types that receive a pointer to the record
 * union. Sizes follow only from field order and explicit StructLayout sizes, so reordering or
 * resizing any field shifts every later offset the native side reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;

	/// <summary>
	/// Fields follow in order: emr, cbData, then the 24-byte rpFieldStructGDI (six 4-byte fields),
	/// so the declared 36 leaves 8 bytes for emr.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[Vulcan.Internal.VOStruct(36,4)]
	public struct _winEMRRPTEXTBOUNDRY
	{
		public _winEMR emr;
		public uint cbData;
		public rpFieldStructGDI rpFieldStruct;
	}

	/// <summary>
	/// Every member sits at offset 0, so all of them alias the same bytes and writing one
	/// overwrites the rest; the struct is as large as its largest member, declared as 80.
	/// sEMRMoveTo and sEMRLineTo share one type, as do sEMRRectangle and sEMREllipse, so each pair
	/// gives identical views.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	[Vulcan.Internal.VOStruct(80,4)]
	public struct _winEMRUNION
	{
		[FieldOffset(0)]
		public _winEMR sEMR;
		[FieldOffset(0)]
		public _winEMRGDICOMMENT sEMRGDI;
		[FieldOffset(0)]
		public _winEMREXTTEXTOUT sEMRExtTextOut;
		[FieldOffset(0)]
		public _winEMRLINETO sEMRMoveTo;
		[FieldOffset(0)]
		public _winEMRLINETO sEMRLineTo;
		[FieldOffset(0)]
		public _winEMRSETTEXTCOLOR sEMRSetTextColor;
		[FieldOffset(0)]
		public _winEMRSELECTOBJECT sEMRSelectObject;
		[FieldOffset(0)]
		public _winEMRROUNDRECT sEMRRoundRect;
		[FieldOffset(0)]
		public _winEMRELLIPSE sEMRRectangle;
		[FieldOffset(0)]
		public _winEMRELLIPSE sEMREllipse;
		[FieldOffset(0)]
		public _winEMRPOLYLINE sEMRPolygon;
		[FieldOffset(0)]
		public _winEMRPOLYLINE16 sEMRPolygon16;
		[FieldOffset(0)]
		public _winEMRSTRETCHDIBITS sEMRStretchDIBits;
		[FieldOffset(0)]
		public _winEMRRPTEXTBOUNDRY sRPTextBoundry;

	}

/// <summary>
/// At 4-byte alignment with 4-byte pointers: 14 Int32 values (56), the 128-byte path (184), five
/// pointers (204), the 8-byte block (212), OnGetText and Permission (220), two 20-byte passwords
/// (260), seven 256-byte buffers (2052) and Reserved give the declared 2056.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
	[Vulcan.Internal.VOStruct(2056,4)]
	public unsafe struct WPDFInfoRecord
	{
		public Int32 SizeOfStruct;
		public Int32 Encoding;
		public Int32 Compression;
		public Int32 BitCompression;
		public Int32 ThumbNails;
		public Int32 FontMode;
		public Int32 PageMode;
		public Int32 InputFileMode;
		public Int32 JPEGCompress;
		public Int32 EnhancedOptions;
		public Int32 PDFXRes;
		public Int32 PDFYRes;
		public Int32 PDFWidth;
		public Int32 PDFHeight;
		public WPDFInfoRecord.PdfFilePath InputPDFFile;
		public void* OnStreamOpen;
		public void* OnStreamWrite;
		public void* OnStreamClose;
		public void* OnError;
		public void* OnMessage;
		public WPDFInfoRecord.MailMergeStartInfo MailMergeStart;
		public void* OnGetText;
		public Int32 Permission;
		public WPDFInfoRecord.UserPasswordBuffer UserPassword;
		public WPDFInfoRecord.OwnerPasswordBuffer OwnerPassword;
		public WPDFInfoRecord.CreationDateBuffer Datee;
		public WPDFInfoRecord.ModDateBuffer ModDate;
		public WPDFInfoRecord.AuthorBuffer Author;
		public WPDFInfoRecord.ProducerBuffer Producer;
		public WPDFInfoRecord.TitleBuffer Title;
		public WPDFInfoRecord.SubjectBuffer Subject;
		public WPDFInfoRecord.KeywordsBuffer Keywords;
		public Int32 Reserved;
		/// <summary>
		/// Each nested buffer reserves its Size bytes inline; only the first byte is named, so the
		/// rest are reached through a pointer to FixedElementField.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size=128)]
		[UnsafeValueType]
		public struct PdfFilePath
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=8)]
		[UnsafeValueType]
		public struct MailMergeStartInfo
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=20)]
		[UnsafeValueType]
		public struct UserPasswordBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=20)]
		[UnsafeValueType]
		public struct OwnerPasswordBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct CreationDateBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct ModDateBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct AuthorBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct ProducerBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct TitleBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct SubjectBuffer
		{
			public byte FixedElementField;
		}
		[StructLayout(LayoutKind.Sequential, Size=256)]
		[UnsafeValueType]
		public struct KeywordsBuffer
		{
			public byte FixedElementField;
		}
	}

	/// <summary>
	/// Both delegates share one signature whose parameter order matches the Win32 enhanced-metafile
	/// enumeration callback, with the current record viewed through _winEMRUNION.
	/// </summary>
	public unsafe delegate int delrpExportMFEnumerator(void* hDC, _WINHANDLETABLE* sHTable, _winEMRUNION* sMFR,
		int nCount, SelfPtr* sExportSelf);

	public unsafe delegate int rpAMFEnumeratorDelegate(void* hDC, _WINHANDLETABLE* sHTable, _winEMRUNION* sMFR,
		int nCount, SelfPtr* sExportSelf);
