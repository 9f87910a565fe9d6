/*
 * Declares interop types for a Windows GUI layer: a COM data-transfer class, callback delegate
 * signatures, and fixed-layout structures that mirror native records. Each method of the class
 * does nothing, outputs defaults or a NIL-derived value, or returns a failure code. None of them
 * keeps state, so real data exchange needs a subclass that overrides the virtual members. Handles
 * and buffers travel as raw void*, byte* or __Psz values, which is why most of these types are
 * unsafe.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
    /// <summary>
    /// The cIDataObject class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cIDataObject : IDataObject
    {
		/// <summary>
		/// Registers no sink. It sets connection to zero and returns a negative value, which under
		/// COM HRESULT rules means failure, so callers get no change notifications.
		/// </summary>
		public virtual int DAdvise(ref FORMATETC pFormatet, ADVF advf, IAdviseSink advisesink, out int connection)
		{

			 connection = 0;


			return -2147467259;

        }


		/// <summary>
		/// Stores nothing and does not release the medium, whatever release says, so the caller's
		/// medium is left as it was passed.
		/// </summary>
		public virtual void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
		{

		}


		public virtual void DUnadvise(int connection)
		{

		}


		/// <summary>
		/// Reports every format as unavailable, using the same failure value that DAdvise returns.
		/// </summary>
		public virtual int QueryGetData(ref FORMATETC format)
		{


			return -2147467259;

        }


		/// <summary>
		/// Outputs a null enumerator along with the failure value, so callers must check the result
		/// before touching enumAdvise.
		/// </summary>
		public virtual int EnumDAdvise(out IEnumSTATDATA enumAdvise)
		{

			 enumAdvise = null;


			return -2147467259;

        }


		/// <summary>
		/// Writes nothing into the caller's medium and throws nothing, so through COM interop the
		/// call reports success while the medium stays unchanged.
		/// </summary>
		public virtual void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
		{

		}


		public virtual IEnumFORMATETC EnumFormatEtc(DATADIR direction)
		{


			// Converts the NIL usual to an object and casts it. A null passes the cast, but an
			// object of another type would throw.
			return (IEnumFORMATETC)__Usual.ToObject(__Usual._NIL);

        }


		public virtual int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
		{

			 // Assigned only because out parameters must be set; the failure return tells callers
			 // to ignore this zeroed format.
			 formatOut = default;


			return -2147467259;

        }


		public virtual void GetData(ref FORMATETC format, out STGMEDIUM medium)
		{

			 // The medium is all defaults, with a zero tymed and no handle or release object.
			 // Since nothing is thrown, a COM caller sees success with empty data.
			 medium = default;

		}
    }
}

	public unsafe delegate bool EnumThreadWndProcDelegate(void* hWnd, int lParam);

	public unsafe delegate int ListView_Compare_Delegate(int lParam1, int lParam2, void* hWnd);

	public unsafe delegate int TreeView_CompareDelegate(int lParam1, int lParam2, void* hWnd);

	public unsafe delegate bool _AbortProc32Delegate(void* hDC, int nCode);

	public delegate int _CAPaintLastError();

	public delegate __Psz _CAPaintLastErrorMsg();

	public delegate void _CAPaintShowErrors(bool l);

	/// <summary>
	/// The other dialog procedures below take uint wParam and int lParam after the message. This
	/// one takes int lParam and int pData instead.
	/// </summary>
	public unsafe delegate int _CommonBrowseFolderDlgProcDelegate(void* hWnd, uint uMsg, int lParam, int pData);

	public unsafe delegate int _CommonColorDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonFileDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonFindTextDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonFontDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonOLEUIInsertObjectDlgProc(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonPageSetupDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _CommonPrintDlgProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	/// <summary>
	/// Both creators return the same void* bitmap type that _DIBDelete, _DIBGetInfo, _DIBSaveAs,
	/// _DIBShow and _DIBStretch take as pWinBmp.
	/// </summary>
	public unsafe delegate void* _DIBCreateFromFile(__Psz pszFName);

	public unsafe delegate void* _DIBCreateFromPTR(byte* pbImage, int nSize);

	public unsafe delegate void _DIBDelete(void* pWinBmp);

	public unsafe delegate _WINBITMAPINFO _DIBGetInfo(void* pWinBmp);

	public unsafe delegate void _DIBSaveAs(void* pWinBmp, __Psz pszFName);

	public unsafe delegate void _DIBShow(void* pWinBmp, void* hWnd);

	public unsafe delegate void _DIBStretch(void* pWinBmp, void* hWnd, uint nCx, uint nCy, double r8Factor);

	public unsafe delegate bool _GetForm(void* hPrinter, __Psz pFormName, uint Level, void* pForm, uint cbBuf, uint* pcbNeeded);

	/// <summary>
	/// These three delegates share one shape: a cookie, a byte buffer of cb bytes, and an int
	/// pointer for a count.
	/// </summary>
	public unsafe delegate uint _RTFLoadCallbackDelegate(uint dwCookie, byte* pbBuff, int cb, int* pcb);

	public unsafe delegate uint _RTFSaveCallBackDelegate(uint dwCookie, byte* pbBuff, int cb, int* pcb);

	public unsafe delegate uint _RTFSetValueDelegate(uint dwCookie, byte* pbBuff, int cb, int* pcb);

	public unsafe delegate int _TempDialogProc(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _TempDialogProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

    public unsafe delegate int _cControlProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _cCustomControlProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _cDialogProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _cMDIChildProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _cMDIShellProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	public unsafe delegate int _cSDIProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

	[VOStruct(32, 4)]
	public unsafe struct _winBROWSEINFO
	{

		public void* hwndOwner;


		public void* pidlRoot;


		public void* pszDisplayName;


		public void* lpszTitle;


		public uint ulFlags;


		public void* lpfn;


		public int lParam;


		public int iImage;
	}

	[VOStruct(36, 4)]
	public struct _winCOMBOBOXEXITEM
	{

		public uint mask;


		public int iItem;


		public __Psz pszText;


		public int cchTextMax;


		public int iImage;


		public int iSelectedImage;


		public int iOverlay;


		public int iIndent;


		public int lParam;
	}

	/// <summary>
	/// Packed to 1 byte, the fields sum to 4+4+2+2+2+2+2 = 18 bytes, the size in the attribute,
	/// with no padding after cDlgItems.
	/// </summary>
	[VOStruct(18, 1)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct _winDLGTEMPLATEFIXED
	{

		public uint style;


		public uint exStyle;


		public ushort cDlgItems;


		public short x;


		public short y;


		public short cx;


		public short cy;
	}
	[VOStruct(16, 4)]
	public struct _winHDHITTESTINFO
	{

		public _winPOINT pt;


		public uint flags;


		public int iItem;
	}

	/// <summary>
	/// The unsigned low half and the signed high half combine as HighPart*2^32 + LowPart. For
	/// example, HighPart 1 with LowPart 5 gives 4294967301.
	/// </summary>
	[VOStruct(8, 4)]
	public struct _winLARGE_INTEGER
	{

		public uint LowPart;


		public int HighPart;
	}

	[VOStruct(40, 4)]
	public unsafe struct _winMENUITEMEXTRA
	{

		public void* Menu;


		public void* pszCaption;


		public void* pszDescription;


		public void* Bitmap;


		public void* CheckedBmp;


		public void* UncheckedBmp;


		public void* InvokeOn;


		public Vulcan.__Symbol symCommand;


		public void* ChildMenu;


		public uint Cargo;
	}
	[VOStruct(24, 4)]
	public unsafe struct _winNMHEADER
	{

		public _winNMHDR hdr;


		public int iItem;


		public int iButton;


		public _winHDITEM* pItem;
	}

	[VOStruct(24, 1)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct _winNM_DDLISTBOX
	{

		public _winNMHDR hdr;


		public int item;


		public _winPOINT ptDrag;
	}

	[VOStruct(24, 4)]
	public unsafe struct _winOLEMENUGROUPWIDTHS
	{

		public fixed int width[6];
	}

	[VOStruct(16, 4)]
	public struct _winRBHITTESTINFO
	{

		public _winPOINT pt;


		public uint flags;


		public int iBand;
	}

	[VOStruct(16, 4)]
	public unsafe struct _winTBBTNEXTRA
	{

		public __Psz pszCaption;


		public __Psz pszToolTip;


		public void* InvokeOn;


		public Vulcan.__Symbol symCommand;
	}

	[VOStruct(16, 4)]
	public unsafe struct cGUID
	{

		public uint Data1;


		public ushort Data2;


		public ushort Data3;


		public fixed byte Data4[8];
	}
	/// <summary>
	/// With a 4-byte hMetaFile, the fields total 3*4 + 4 + 4*4 + 4*4 = 48 bytes under 1-byte
	/// packing.
	/// </summary>
	[VOStruct(48, 1)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public unsafe struct PrintMetaPage
	{

		public int nPageNo;


		public int nWidth;


		public int nLength;


		public void* hMetaFile;


		public int nDevPixelsPerInchX;


		public int nDevPixelsPerInchY;


		public int nLogPixelsPerInchX;


		public int nLogPixelsPerInchY;


		public fixed int aMargins[4];
	}

	[VOStruct(540, 4)]
	public unsafe struct STDDragStructure
	{

		public void* hInstance;


		public int nWindowID;


		public int nControlID;


		public int XOffset;


		public int YOffset;


		public int TextLength;


		/// <summary>
		/// An inline 512-byte array, not a pointer, so the text is copied along with the structure.
		/// With 4-byte pointers the fields total 4 + 5*4 + 512 + 4 = 540.
		/// </summary>
		public fixed byte pszText[512];


		public int Cargo;
	}
	[VOStruct(4, 4)]
	public struct SelfPtr
	{

		public IntPtr pSelf;
	}
	[VOStruct(28, 1)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public unsafe struct TC_ITEM
	{

		public uint mask;


		public uint lpReserved1;


		public uint lpReserved2;


		public __Psz pszText;


		public int cchTextMax;


		public int iImage;


		public TC_ITEMEXTRA* sExtra;
	}
    
	[VOStruct(8, 4)]
	public unsafe struct TC_ITEMEXTRA
	{

		public void* hWnd;


		public __Psz pToolTipText;
	}
