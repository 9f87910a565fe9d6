using System;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex_Classmate_Gui
{
	/// <summary>GUI functions of the image and OLE parts: the drag image of a split bar, the text of an HRESULT.</summary>
	public sealed unsafe partial class Functions
	{
		/// <summary>An image list holding one image of the size of oBox, to drag (split bars).</summary>
		public static cImageList CreateDragImage(cBoundingBox oBox)
		{
			cImageList oList = new cImageList(1, new cDimension(oBox.Width, oBox.Height));
			void* hBitmap = VeltaTro.Functions.CreateCompatibleBitmap(null, oBox.Width, oBox.Height);
			VeltaTro.Functions.ImageList_Add(oList.Handle(), hBitmap, null);
			VeltaTro.Functions.DeleteObject(hBitmap);
			return oList;
		}

		/// <summary>The COLORREF of a red, green and blue (the hatching of an OLE site; the report designer's colours).</summary>
		public static uint RGB(byte bRed, byte bGreen, byte bBlue)
		{
			return (uint)bRed | ((uint)bGreen << 8) | ((uint)bBlue << 16);
		}

		/// <summary>The name and meaning of an HRESULT (OLE errors), e.g. "REGDB_E_CLASSNOTREG: Class not registered".</summary>
		public static string EnumeratehResult(int nHResult)
		{
			switch (unchecked((uint)nHResult))
			{
				case 0x00000000u: return "S_OK: Success";
				case 0x00000001u: return "S_FALSE: False";
				case 0x80004001u: return "E_NOTIMPL: Not implemented";
				case 0x80004002u: return "E_NOINTERFACE: No such interface supported";
				case 0x80004003u: return "E_POINTER: Invalid pointer";
				case 0x80004004u: return "E_ABORT: Operation aborted";
				case 0x80004005u: return "E_FAIL: Unspecified error";
				case 0x8000FFFFu: return "E_UNEXPECTED: Catastrophic failure";
				case 0x80070005u: return "E_ACCESSDENIED: General access denied error";
				case 0x8007000Eu: return "E_OUTOFMEMORY: Ran out of memory";
				case 0x80070057u: return "E_INVALIDARG: One or more arguments are invalid";
				case 0x80040154u: return "REGDB_E_CLASSNOTREG: Class not registered";
				case 0x800401F3u: return "CO_E_CLASSSTRING: Invalid class string";
				case 0x800401F0u: return "CO_E_NOTINITIALIZED: CoInitialize has not been called";
				case 0x800401D0u: return "CLIPBRD_E_CANT_OPEN: OpenClipboard failed";
				case 0x80040110u: return "CLASS_E_NOAGGREGATION: Class does not support aggregation";
				case 0x80040111u: return "CLASS_E_CLASSNOTAVAILABLE: ClassFactory cannot supply requested class";
				case 0x80030002u: return "STG_E_FILENOTFOUND: The file could not be found";
				case 0x80020003u: return "DISP_E_MEMBERNOTFOUND: Member not found";
				case 0x80020006u: return "DISP_E_UNKNOWNNAME: Unknown name";
			}
			return String.Format("HRESULT 0x{0:X8}", unchecked((uint)nHResult));
		}
	}
}
