/*
 * Wraps Windows control, common-dialog and media-window operations as static helpers, plus a set
 * of bit-packing routines. Most methods send one fixed message number to a window handle through
 * SendMessage, with their arguments packed into the two message parameters, and then return the
 * reply as int, as uint, as a pointer, or as a bool that is true for any nonzero reply. The other
 * methods pack or unpack byte fields with shifts, masks and ORs, or build on sibling helpers:
 * MCIWndPlayFromTo sends a seek and then a play, and the dialog variants reuse MCIWndOpen and
 * MCIWndSave. Methods that take params __Usual[] leave missing trailing arguments at
 * default(__Usual) before converting them. None of the methods reads or writes a field, so each
 * call stands alone.
 */
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The VeltaTro namespace.
/// </summary>
namespace VeltaTro
{
/// <summary>
/// The VeltaTro.Functions class.
/// </summary>
sealed unsafe public partial class Functions
{
	/// <summary>
	/// A private constructor stops code outside the class from creating an instance. Every member
	/// shown is static.
	/// </summary>
	private Functions()
	{
	}

	/// <summary>
	/// _MCIWNDGETFILENAME macro.
	/// </summary>
	public static int MCIWndGetFileName(void* hwnd, void* lp, int len)
	{
		// The buffer length goes in the first message parameter and the buffer pointer in the
		// second. MCIWndGetMode, MCIWndGetError and the other text-returning wrappers use the same
		// layout. The reply is returned unchanged.
		int ret = SendMessage(hwnd, (uint)1148, (uint)len, (int)lp);
		return ret;
	}
	/// <summary>
	/// INT32x32TO64 macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"a", "b"})]
	public static double Int32x32To64(params Vulcan.__Usual[] args)
	{
		double ret;
		Vulcan.__Usual usa = default(Vulcan.__Usual);
		Vulcan.__Usual usb = default(Vulcan.__Usual);
		// Arguments arrive in a Clipper-style params array. A null or empty array leaves both
		// values at default(__Usual), and a single argument leaves usb at default. Those defaults
		// still pass through the int casts below.
		if (args != null && args.Length > 0)
		{
			usa = args[0];
			if (args.Length > 1)
			{
				usb = args[1];
			}
		}
		int a = (int)usa;
		int b = (int)usb;
		// Each factor is widened to double before the multiply, so a product beyond the int range
		// does not wrap. For example, 100000 and 300000 give 30000000000 here.
		ret = ((double)a * (double)b);
		return ret;
	}
	/// <summary>
	/// _MCIWNDOPEN macro.
	/// </summary>
	public static int MCIWndOpen(__Usual hwnd, __Psz sz, uint f)
	{
		// The window handle arrives as a __Usual and is converted to a pointer. The flags f go in
		// the first message parameter and the string pointer in the second.
		int ret = SendMessage((void*)hwnd, (uint)1177, f, (int)sz);
		return ret;
	}
	/// <summary>
	/// _SECURITY_SET_MASK macro.
	/// </summary>
	public static uint SECURITY_SET_MASK()
	{
		// Returns a constant and takes no input. 61440 equals 15 shifted left by 12, so only bits
		// 12 to 15 are set.
		uint ret = 61440u;
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETPALETTE macro.
	/// </summary>
	public static int MCIWndSetPalette(void* hwnd, void* hpal)
	{
		// The palette handle goes in the first message parameter as a uint, and the second is 0.
		// This is the reverse of the pointer-in-second layout that most wrappers here use.
		int ret = SendMessage(hwnd, (uint)1151, (uint)hpal, 0);
		return ret;
	}
	/// <summary>
	/// MAKEWPARAM macro.
	/// </summary>
	public static uint MAKEWPARAM(ushort l, ushort h)
	{
		// MakeLong gives an int, and the cast reinterprets it as uint. So a high word of 32768 or
		// more yields a large unsigned value rather than a negative one.
		uint ret = ((uint)VulcanRTFuncs.Functions.MakeLong(l, h));
		return ret;
	}
	/// <summary>
	/// _MCIWNDPLAYTO macro.
	/// </summary>
	public static int MCIWndPlayTo(void* hwnd, int lPos)
	{
		// Only the end position is sent, in the second parameter. MCIWndPlayFromTo calls
		// MCIWndSeek before this to supply a starting point.
		int ret = SendMessage(hwnd, (uint)1147, (uint)0, lPos);
		return ret;
	}
	/// <summary>
	/// Header_Layout macro.
	/// </summary>
	public static bool Header_Layout(void* hwndHD, _winHD_LAYOUT* playout)
	{
		bool ret;
		int lResult;
		lResult = SendMessage(hwndHD, (uint)4613, (uint)0, (int)playout);
		// Any nonzero reply counts as success. The structure playout points to must be set up
		// before the call.
		ret = (lResult != 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPALETTEKICK macro.
	/// </summary>
	public static bool MCIWndPaletteKick(void* hwnd)
	{
		// Like the other MCIWndCan queries, the reply is reduced to a bool: any nonzero value
		// gives true and 0 gives false.
		bool ret = SendMessage(hwnd, (uint)1174, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// ListView_InsertItem macro.
	/// </summary>
	public static int ListView_InsertItem(void* hwnd, _winLV_ITEM* pitem)
	{
		// The item's contents come from the structure pitem points to, so it must be filled in
		// before the call. The reply is returned as is.
		int ret = SendMessage(hwnd, (uint)4103, (uint)0, (int)pitem);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETMODE macro.
	/// </summary>
	public static int MCIWndGetMode(void* hwnd, __Psz lp, uint len)
	{
		// len is already a uint, so it goes into the first parameter without a cast.
		// MCIWndGetTimeFormat, by contrast, takes an int length and casts it.
		int ret = SendMessage(hwnd, (uint)1130, len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANPLAY macro.
	/// </summary>
	public static bool MCIWndCanPlay(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1168, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDPLAY macro.
	/// </summary>
	public static int MCIWndPlay(void* hwnd)
	{
		// Sends message 2054 with both parameters 0. MCIWndStop, MCIWndPause, MCIWndClose and
		// MCIWndRecord follow the same zero-argument pattern with their own numbers.
		int ret = SendMessage(hwnd, (uint)2054, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// CommDlg_OpenSave_GetSpec macro.
	/// </summary>
	public static uint CommDlg_OpenSave_GetSpec(void* _hdlg, int _psz, uint _cbmax)
	{
		// Here the buffer address comes in already as an int, and the capacity _cbmax goes first.
		// The reply is reinterpreted as uint, so a negative reply becomes a large value.
		uint ret = (uint)SendMessage(_hdlg, (uint)1124, _cbmax, _psz);
		return ret;
	}
	/// <summary>
	/// CommDlg_OpenSave_GetFilePath macro.
	/// </summary>
	public static uint CommDlg_OpenSave_GetFilePath(void* _hdlg, int _psz, uint _cbmax)
	{
		// Same shape as CommDlg_OpenSave_GetSpec; only the message number differs.
		uint ret = (uint)SendMessage(_hdlg, (uint)1125, _cbmax, _psz);
		return ret;
	}
	/// <summary>
	/// CommDlg_OpenSave_GetFolderPath macro.
	/// </summary>
	public static uint CommDlg_OpenSave_GetFolderPath(void* _hdlg, int _psz, uint _cbmax)
	{
		// Same shape again, with the next message number.
		uint ret = (uint)SendMessage(_hdlg, (uint)1126, _cbmax, _psz);
		return ret;
	}
	/// <summary>
	/// CommDlg_OpenSave_SetControlText macro.
	/// </summary>
	public static void CommDlg_OpenSave_SetControlText(void* _hdlg, uint _id, int _text)
	{
		// The reply is discarded. The control id goes in the first parameter and the text address
		// in the second.
		SendMessage(_hdlg, (uint)1128, _id, _text);
	}
	/// <summary>
	/// CommDlg_OpenSave_GetFolderIDList macro.
	/// </summary>
	public static uint CommDlg_OpenSave_GetFolderIDList(void* _hdlg, int _pidl, uint _cbmax)
	{
		// The buffer for the item list is passed as an int address, with its capacity in the first
		// parameter.
		uint ret = (uint)SendMessage(_hdlg, (uint)1127, _cbmax, _pidl);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSAVEDIALOG macro.
	/// </summary>
	public static int MCIWndSaveDialog(void* hwnd)
	{
		// The handle is wrapped through IntPtr so it can be stored in a __Usual. In place of a
		// file name, -1 is converted to __Psz. The two-element array binds to hwnd and szFile
		// inside MCIWndSave.
		int ret = MCIWndSave(new Vulcan.__Usual[] {(__Usual)(System.IntPtr)hwnd, (__Usual)(__Psz)(-1)});
		return ret;
	}
	/// <summary>
	/// CommDlg_OpenSave_HideControl macro.
	/// </summary>
	public static void CommDlg_OpenSave_HideControl(void* _hdlg, uint _id)
	{
		// Only the control id is sent; the second parameter is 0 and the reply is dropped.
		SendMessage(_hdlg, (uint)1129, _id, 0);
	}
	/// <summary>
	/// CommDlg_OpenSave_SetDefExt macro.
	/// </summary>
	public static void CommDlg_OpenSave_SetDefExt(void* _hdlg, int _pszext)
	{
		// The extension address goes in the second parameter, and the first is 0.
		SendMessage(_hdlg, (uint)1130, (uint)0, _pszext);
	}
	/// <summary>
	/// _MCIWNDCHANGESTYLES macro.
	/// </summary>
	public static int MCIWndChangeStyles(void* hwnd, uint mask, int value)
	{
		// mask goes in the first parameter and value in the second, and the reply is returned
		// unchanged.
		int ret = SendMessage(hwnd, (uint)1159, mask, value);
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANRECORD macro.
	/// </summary>
	public static bool MCIWndCanRecord(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1170, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDHOME macro.
	/// </summary>
	public static int MCIWndHome(void* hwnd)
	{
		// Delegates to MCIWndSeek with -1 in place of a real position. MCIWndEnd does the same
		// with -2.
		int ret = MCIWndSeek(hwnd, -1);
		return ret;
	}
	/// <summary>
	/// Opens cName with nMode through the runtime FOpen, retrying while NetErr reports a network
	/// error. It makes at most 10 attempts, with Sleep(1) after each failed attempt that NetErr
	/// flags. A failure without a network error ends the loop at once. The result is either the
	/// handle or the all-ones failure value, so callers must compare against that value rather than
	/// test for null.
	/// </summary>
	internal static void* FOpenRetry(string cName, uint nMode)
	{
		void* ret;
		// Starts at the same all-ones value used to detect a failed FOpen. The first check
		// therefore falls through, and the loop always tries at least once.
		void* hFile = (void*)unchecked((nint)4294967295L);
		uint nCount = 10;
		while (true)
		{
			if (!((nint)hFile == unchecked((nint)4294967295L)))
			{
				break;
			}
			hFile = VulcanRTFuncs.Functions.FOpen(cName, nMode);
			if ((nint)hFile == unchecked((nint)4294967295L))
			{
				if (VulcanRTFuncs.Functions.NetErr())
				{
					// Trace: nCount starts at 10 and drops by one after each failed open that
					// NetErr flags. After the tenth such failure it reaches 0 and the check below
					// ends the loop.
					nCount = (uint)(nCount - 1);
					Sleep(1);
				}
				else
				{
					// A failure without a network error is final. Zeroing the counter makes the
					// check below leave the loop.
					nCount = 0;
				}
			}
			else
			{
				break;
			}
			// nCount is unsigned, but this check runs right after every decrement, so the counter
			// never wraps below 0.
			if (nCount == 0)
			{
				break;
			}
		}
		ret = hFile;
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETDEVICEID macro.
	/// </summary>
	public static uint MCIWndGetDeviceID(void* hwnd)
	{
		// The reply is reinterpreted as uint before it is returned.
		uint ret = (uint)SendMessage(hwnd, (uint)1124, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// MCI_MSF_MINUTE macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"msf"})]
	public static byte MCI_MSF_MINUTE(params Vulcan.__Usual[] args)
	{
		byte ret;
		Vulcan.__Usual msf = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			msf = args[0];
		}
		// The minute sits in the lowest byte, because MCI_MAKE_MSF stores m unshifted. So no shift
		// is applied, and the whole packed value goes through the __Usual-to-byte conversion.
		ret = ((byte)msf);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSTOP macro.
	/// </summary>
	public static int MCIWndStop(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)2056, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _SQL_DELETE_RECORD macro.
	/// </summary>
	public static short SQL_DELETE_RECORD(void* hstmt, ushort irow)
	{
		// Calls SQLSetPos for row irow, with 3 and 0 as its last two arguments, and passes its
		// return code through.
		short ret = SQLSetPos(hstmt, irow, (ushort)3, (ushort)0);
		return ret;
	}
	/// <summary>
	/// _GET_MOUSEORKEY_LPARAM macro.
	/// </summary>
	public static ushort Get_MouseOrKey_lParam(uint lParam)
	{
		// Forwards to Get_Device_lParam, so both methods give the same result for every lParam.
		ushort ret = Get_Device_lParam(lParam);
		return ret;
	}
	/// <summary>
	/// _MCIWNDVALIDATEMEDIA macro.
	/// </summary>
	public static void MCIWndValidateMedia(void* hwnd)
	{
		SendMessage(hwnd, (uint)1145, (uint)0, 0);
	}
	/// <summary>
	/// ListView_GetBkColor macro.
	/// </summary>
	public static uint ListView_GetBkColor(void* hwnd)
	{
		// The colour reply is reinterpreted as uint, so the high bit does not make it negative.
		uint ret = (uint)SendMessage(hwnd, (uint)4096, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// ListView_GetTopIndex macro.
	/// </summary>
	public static int ListView_GetTopIndex(void* hwndLV)
	{
		// Returns the control's reply unchanged.
		int ret = SendMessage(hwndLV, (uint)4135, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETDEST macro.
	/// </summary>
	public static int MCIWndGetDest(__Usual hwnd, _winRECT* prc)
	{
		// The handle arrives as a __Usual and is converted to a pointer. The rectangle pointer
		// goes in the second parameter, the same layout as MCIWndGetSource, MCIWndPutSource and
		// MCIWndPutDest.
		int ret = SendMessage((void*)hwnd, (uint)1166, (uint)0, (int)prc);
		return ret;
	}
	/// <summary>
	/// TreeView_GetNextSibling macro.
	/// </summary>
	public static void* TreeView_GetNextSibling(void* hwnd, void* hitem)
	{
		// Delegates to TreeView_GetNextItem with code 1. TreeView_GetPrevSibling uses 2 and
		// TreeView_GetFirstVisible uses 5.
		void* ret = TreeView_GetNextItem(hwnd, hitem, (uint)1);
		return ret;
	}
	/// <summary>
	/// MCI_HMS_MINUTE macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"hms"})]
	public static byte MCI_HMS_MINUTE(params Vulcan.__Usual[] args)
	{
		byte ret;
		Vulcan.__Usual hms = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			hms = args[0];
		}
		// The value is narrowed to ushort and shifted right by 8, leaving the second byte. Trace:
		// MCI_MAKE_HMS(1, 30, 0) gives 1 | 7680 = 7681, and 7681 >> 8 is 30.
		ret = ((byte)(((ushort)hms) >> 8));
		return ret;
	}
	/// <summary>
	/// DIBINDEX macro.
	/// </summary>
	public static int DIBINDEX(ushort n)
	{
		// Joins n with the fixed value 4351 through MakeLong. n is the first argument, in the same
		// order MAKEWPARAM passes l before h.
		int ret = VulcanRTFuncs.Functions.MakeLong(n, (ushort)4351);
		return ret;
	}
	/// <summary>
	/// _MCIWNDCLOSE macro.
	/// </summary>
	public static int MCIWndClose(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)2052, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// TreeView_Select macro.
	/// </summary>
	public static void* TreeView_Select(void* hwnd, void* hitem, uint _code)
	{
		// The item handle goes in the second parameter, and the reply is turned back into a
		// pointer. TreeView_SelectItem calls this with code 9.
		void* ret = (void*)SendMessage(hwnd, (uint)4363, _code, (int)hitem);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSAVE macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"hwnd", "szFile"})]
	public static int MCIWndSave(params Vulcan.__Usual[] args)
	{
		int ret;
		Vulcan.__Usual hwnd = default(Vulcan.__Usual);
		Vulcan.__Usual szFile = default(Vulcan.__Usual);
		// With fewer than two arguments, the missing ones stay default(__Usual) and still go
		// through the pointer and int conversions in the call below.
		if (args != null && args.Length > 0)
		{
			hwnd = args[0];
			if (args.Length > 1)
			{
				szFile = args[1];
			}
		}
		// hwnd becomes the target pointer and szFile becomes the second message parameter. The
		// first parameter is 0.
		ret = SendMessage((void*)hwnd, (uint)2067, (uint)0, (int)szFile);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPUTSOURCE macro.
	/// </summary>
	public static int MCIWndPutSource(__Usual hwnd, _winRECT* prc)
	{
		int ret = SendMessage((void*)hwnd, (uint)1165, (uint)0, (int)prc);
		return ret;
	}
	/// <summary>
	/// TreeView_DeleteItem macro.
	/// </summary>
	public static bool TreeView_DeleteItem(void* hwnd, void* hitem)
	{
		bool ret = SendMessage(hwnd, (uint)4353, (uint)0, (int)hitem) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETSOURCE macro.
	/// </summary>
	public static int MCIWndGetSource(__Usual hwnd, _winRECT* prc)
	{
		int ret = SendMessage((void*)hwnd, (uint)1164, (uint)0, (int)prc);
		return ret;
	}
	/// <summary>
	/// TreeView_GetPrevSibling macro.
	/// </summary>
	public static void* TreeView_GetPrevSibling(void* hwnd, void* hitem)
	{
		void* ret = TreeView_GetNextItem(hwnd, hitem, (uint)2);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSEEK macro.
	/// </summary>
	public static int MCIWndSeek(void* hwnd, int lPos)
	{
		int ret = SendMessage(hwnd, (uint)2055, (uint)0, lPos);
		return ret;
	}
	/// <summary>
	/// _MCIWNDOPENDIALOG macro.
	/// </summary>
	public static int MCIWndOpenDialog(void* hwnd)
	{
		// Mirrors MCIWndSaveDialog: the handle is wrapped through IntPtr, -1 converted to __Psz
		// replaces a file name, and the flags are 0.
		int ret = MCIWndOpen((__Usual)(System.IntPtr)hwnd, (__Psz)(-1), (uint)0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDEJECT macro.
	/// </summary>
	public static int MCIWndEject(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1131, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// Header_InsertItem macro.
	/// </summary>
	public static int Header_InsertItem(void* hwndHD, int i, _winHD_ITEM* phdi)
	{
		int ret;
		int lResult;
		// i is cast to uint for the first parameter, so a negative index passes bit-for-bit as a
		// large unsigned value.
		lResult = SendMessage(hwndHD, (uint)4609, (uint)i, (int)phdi);
		ret = lResult;
		return ret;
	}
	/// <summary>
	/// TabCtrl_GetToolTips macro.
	/// </summary>
	public static void* TabCtrl_GetToolTips(void* hwnd)
	{
		void* ret = (void*)SendMessage(hwnd, (uint)4909, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETZOOM macro.
	/// </summary>
	public static uint MCIWndGetZoom(void* hwnd)
	{
		// The reply is reinterpreted as uint before it is returned.
		uint ret = (uint)SendMessage(hwnd, (uint)1133, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPLAYFROMTO macro.
	/// </summary>
	public static int MCIWndPlayFromTo(__Usual hwnd, int lStart, int lEnd)
	{
		// The order matters: the seek sets the start before MCIWndPlayTo sends the end. The seek's
		// reply is discarded, and only the play reply is returned.
		MCIWndSeek((void*)hwnd, lStart);
		int ret = MCIWndPlayTo((void*)hwnd, lEnd);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPAUSE macro.
	/// </summary>
	public static int MCIWndPause(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)2057, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPLAYREVERSE macro.
	/// </summary>
	public static int MCIWndPlayReverse(void* hwnd)
	{
		// A zero-argument message like MCIWndPlay, with its own message number.
		int ret = SendMessage(hwnd, (uint)1163, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// UINT32x32TO64 macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"a", "b"})]
	public static double UInt32x32To64(params Vulcan.__Usual[] args)
	{
		double ret;
		Vulcan.__Usual usa = default(Vulcan.__Usual);
		Vulcan.__Usual usb = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			usa = args[0];
			if (args.Length > 1)
			{
				usb = args[1];
			}
		}
		uint a = (uint)usa;
		uint b = (uint)usb;
		// Same as Int32x32To64 but with unsigned casts. For example, 4000000000 and 2 give
		// 8000000000.
		ret = ((double)a * (double)b);
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANWINDOW macro.
	/// </summary>
	public static bool MCIWndCanWindow(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1169, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANCONFIG macro.
	/// </summary>
	public static bool MCIWndCanConfig(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1173, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANSAVE macro.
	/// </summary>
	public static bool MCIWndCanSave(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1171, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// GetCValue macro.
	/// </summary>
	public static byte GetCValue(__Usual cmyk)
	{
		// No shift or mask is applied, so the result depends only on the __Usual-to-byte
		// conversion of cmyk.
		byte ret = (byte)cmyk;
		return ret;
	}
	/// <summary>
	/// _MCIWNDCANEJECT macro.
	/// </summary>
	public static bool MCIWndCanEject(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1172, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETALIAS macro.
	/// </summary>
	public static uint MCIWndGetAlias(void* hwnd)
	{
		uint ret = (uint)SendMessage(hwnd, (uint)1161, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDDESTROY macro.
	/// </summary>
	public static void MCIWndDestroy(void* hwnd)
	{
		// Sends message 16 with both parameters 0 and drops the reply.
		SendMessage(hwnd, (uint)16, (uint)0, 0);
	}
	/// <summary>
	/// _MCIWNDGETREPEAT macro.
	/// </summary>
	public static bool MCIWndGetRepeat(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)1139, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETACTIVETIMER macro.
	/// </summary>
	public static void MCIWndSetActiveTimer(void* hwnd, uint active)
	{
		// active goes in the first parameter. MCIWndSetInactiveTimer uses the same layout, and
		// MCIWndSetTimers sends both values in one message.
		SendMessage(hwnd, (uint)1154, active, 0);
	}
	/// <summary>
	/// PALETTEINDEX macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"i"})]
	public static uint PALETTEINDEX(params Vulcan.__Usual[] args)
	{
		uint ret;
		Vulcan.__Usual i = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			i = args[0];
		}
		// Narrowing to ushort keeps the index within 16 bits, so it cannot reach the flag bit set
		// below.
		uint wPaletteIndex = ((uint)((ushort)i));
		// 16777216 is bit 24. For example, index 5 gives 16777221.
		ret = 16777216u|wPaletteIndex;
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETINACTIVETIMER macro.
	/// </summary>
	public static void MCIWndSetInactiveTimer(void* hwnd, uint inactive)
	{
		SendMessage(hwnd, (uint)1155, inactive, 0);
	}
	/// <summary>
	/// _MCIWNDGETACTIVETIMER macro.
	/// </summary>
	public static uint MCIWndGetActiveTimer(void* hwnd)
	{
		uint ret = (uint)SendMessage(hwnd, (uint)1156, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETINACTIVETIMER macro.
	/// </summary>
	public static uint MCIWndGetInactiveTimer(void* hwnd)
	{
		uint ret = (uint)SendMessage(hwnd, (uint)1157, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETPALETTE macro.
	/// </summary>
	public static void* MCIWndGetPalette(void* hwnd)
	{
		void* ret = (void*)SendMessage(hwnd, (uint)1150, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETSTYLES macro.
	/// </summary>
	public static uint MCIWndGetStyles(void* hwnd)
	{
		uint ret = (uint)SendMessage(hwnd, (uint)1160, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDNEW macro.
	/// </summary>
	public static Vulcan.__Usual MCIWndNew(void* hwnd, void* lp)
	{
		// The int reply is wrapped in a __Usual rather than returned as an int.
		Vulcan.__Usual ret = (__Usual)SendMessage(hwnd, (uint)1158, (uint)0, (int)lp);
		return ret;
	}
	/// <summary>
	/// _WHASHVALOFLHASHVAL macro.
	/// </summary>
	public static ushort WHashValOfLHashVal(uint lhashval)
	{
		// Keeps the low 16 bits. For example, 70000 gives 4464, because 70000 minus 65536 is 4464.
		ushort ret = (ushort)(65535u&lhashval);
		return ret;
	}
	/// <summary>
	/// _MCIWNDRECORD macro.
	/// </summary>
	public static int MCIWndRecord(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)2063, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// TabCtrl_InsertItem macro.
	/// </summary>
	public static int TabCtrl_InsertItem(void* hwnd, int iItem, _winTC_ITEM* pitem)
	{
		// iItem goes in the first parameter and the item structure pointer in the second.
		int ret = SendMessage(hwnd, (uint)4871, (uint)iItem, (int)pitem);
		return ret;
	}
	/// <summary>
	/// _MCIWNDRESUME macro.
	/// </summary>
	public static int MCIWndResume(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)2133, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDEND macro.
	/// </summary>
	public static int MCIWndEnd(void* hwnd)
	{
		// Same as MCIWndHome, but seeks to -2.
		int ret = MCIWndSeek(hwnd, -2);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPUTDEST macro.
	/// </summary>
	public static int MCIWndPutDest(__Usual hwnd, _winRECT* prc)
	{
		int ret = SendMessage((void*)hwnd, (uint)1167, (uint)0, (int)prc);
		return ret;
	}
	/// <summary>
	/// _MCIWNDPLAYFROM macro.
	/// </summary>
	public static int MCIWndPlayFrom(void* hwnd, int lPos)
	{
		int ret = SendMessage(hwnd, (uint)1146, (uint)0, lPos);
		return ret;
	}
	/// <summary>
	/// DialogBoxIndirect macro.
	/// </summary>
	public static int DialogBoxIndirect(void* hInstance, _winDLGTEMPLATE* hDialogTemplate, void* hwndParent, void* lpDialogFunc)
	{
		// Forwards to DialogBoxIndirectParam with 0 as the final argument and returns its result.
		int ret = DialogBoxIndirectParam(hInstance, hDialogTemplate, hwndParent, lpDialogFunc, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETPOSITION macro.
	/// </summary>
	public static int MCIWndGetPosition(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1126, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETPOSITIONSTRING macro.
	/// </summary>
	public static int MCIWndGetPositionString(void* hwnd, __Psz lp, uint len)
	{
		// Uses the same message number as MCIWndGetPosition, but sends a length and a buffer
		// instead of zeros.
		int ret = SendMessage(hwnd, (uint)1126, len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETSTART macro.
	/// </summary>
	public static int MCIWndGetStart(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1127, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETLENGTH macro.
	/// </summary>
	public static int MCIWndGetLength(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1128, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETEND macro.
	/// </summary>
	public static int MCIWndGetEnd(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1129, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSTEP macro.
	/// </summary>
	public static int MCIWndStep(void* hwnd, int n)
	{
		// The step count n goes in the second parameter.
		int ret = SendMessage(hwnd, (uint)2062, (uint)0, n);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETZOOM macro.
	/// </summary>
	public static void MCIWndSetZoom(void* hwnd, int iZoom)
	{
		SendMessage(hwnd, (uint)1132, (uint)0, iZoom);
	}
	/// <summary>
	/// _MCIWNDSETVOLUME macro.
	/// </summary>
	public static int MCIWndSetVolume(void* hwnd, int iVol)
	{
		int ret = SendMessage(hwnd, (uint)1134, (uint)0, iVol);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETVOLUME macro.
	/// </summary>
	public static int MCIWndGetVolume(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1135, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETSPEED macro.
	/// </summary>
	public static int MCIWndSetSpeed(void* hwnd, int iSpeed)
	{
		int ret = SendMessage(hwnd, (uint)1136, (uint)0, iSpeed);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETSPEED macro.
	/// </summary>
	public static int MCIWndGetSpeed(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)1137, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETTIMEFORMAT macro.
	/// </summary>
	public static int MCIWndSetTimeFormat(void* hwnd, __Psz lp)
	{
		int ret = SendMessage(hwnd, (uint)1143, (uint)0, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETTIMEFORMAT macro.
	/// </summary>
	public static int MCIWndGetTimeFormat(void* hwnd, __Psz lp, int len)
	{
		int ret = SendMessage(hwnd, (uint)1144, (uint)len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETREPEAT macro.
	/// </summary>
	public static void MCIWndSetRepeat(void* hwnd, bool f)
	{
		// f is sent as 1 or 0 in the second parameter.
		SendMessage(hwnd, (uint)1138, (uint)0, ((int)(f ?1:0)));
	}
	/// <summary>
	/// _MCIWNDSETTIMERS macro.
	/// </summary>
	public static void MCIWndSetTimers(void* hwnd, uint active, uint inactive)
	{
		// active goes in the first parameter and inactive, cast to int, in the second.
		SendMessage(hwnd, (uint)1153, active, (int)inactive);
	}
	/// <summary>
	/// _MCIWNDREALIZE macro.
	/// </summary>
	public static int MCIWndRealize(void* hwnd, bool fBkgnd)
	{
		// fBkgnd is sent as 1 or 0 in the first parameter, unlike MCIWndSetRepeat, which puts its
		// flag in the second.
		int ret = SendMessage(hwnd, (uint)1142, ((uint)(fBkgnd ?1:0)), 0);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSENDSTRING macro.
	/// </summary>
	public static int MCIWndSendString(void* hwnd, __Psz sz)
	{
		int ret = SendMessage(hwnd, (uint)1125, (uint)0, (int)sz);
		return ret;
	}
	/// <summary>
	/// _MCIWNDRETURNSTRING macro.
	/// </summary>
	public static int MCIWndReturnString(void* hwnd, __Psz lp, int len)
	{
		int ret = SendMessage(hwnd, (uint)1162, (uint)len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETERROR macro.
	/// </summary>
	public static int MCIWndGetError(void* hwnd, __Psz lp, int len)
	{
		int ret = SendMessage(hwnd, (uint)1152, (uint)len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDGETDEVICE macro.
	/// </summary>
	public static int MCIWndGetDevice(void* hwnd, void* lp, uint len)
	{
		int ret = SendMessage(hwnd, (uint)1149, len, (int)lp);
		return ret;
	}
	/// <summary>
	/// _MCIWNDOPENINTERFACE macro.
	/// </summary>
	public static int MCIWndOpenInterface(void* hwnd, void* pUnk)
	{
		int ret = SendMessage(hwnd, (uint)1175, (uint)0, (int)pUnk);
		return ret;
	}
	/// <summary>
	/// _MCIWNDSETOWNER macro.
	/// </summary>
	public static int MCIWndSetOwner(void* hwnd, void* hwndP)
	{
		// The owner handle goes in the first parameter, cast to uint, and the second is 0.
		int ret = SendMessage(hwnd, (uint)1176, (uint)hwndP, (int)0);
		return ret;
	}
	/// <summary>
	/// INDEXTOOVERLAYMASK macro.
	/// </summary>
	public static ushort INDEXTOOVERLAYMASK(ushort i)
	{
		// The shift happens in int and the result is narrowed to ushort. For example, i = 2 gives
		// 512, and any i of 256 or more loses its high bits.
		ushort ret = ((ushort)(i << 8));
		return ret;
	}
	/// <summary>
	/// ListView_GetColumn macro.
	/// </summary>
	public static bool ListView_GetColumn(void* hwnd, int iCol, _winLV_COLUMN* pcol)
	{
		bool ret = SendMessage(hwnd, (uint)4121, (uint)iCol, (int)pcol) != 0;
		return ret;
	}
	/// <summary>
	/// ImageList_RemoveAll macro.
	/// </summary>
	public static bool ImageList_RemoveAll(void* himl)
	{
		// Delegates to ImageList_Remove with -1 in place of an index.
		bool ret = ImageList_Remove(himl, -1);
		return ret;
	}
	/// <summary>
	/// TabCtrl_GetCurFocus macro.
	/// </summary>
	public static int TabCtrl_GetCurFocus(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)4911, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// TreeView_EnsureVisible macro.
	/// </summary>
	public static bool TreeView_EnsureVisible(void* hwnd, void* hitem)
	{
		bool ret = SendMessage(hwnd, (uint)4372, (uint)0, (int)hitem) != 0;
		return ret;
	}
	/// <summary>
	/// INT64SHLLMOD32 macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"a", "b"})]
	public static uint Int64ShllMod32(params Vulcan.__Usual[] args)
	{
		uint ret;
		Vulcan.__Usual UlongMultiplicand = default(Vulcan.__Usual);
		Vulcan.__Usual ShiftCount = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			UlongMultiplicand = args[0];
			if (args.Length > 1)
			{
				ShiftCount = args[1];
			}
		}
		uint multiplicand = (uint)UlongMultiplicand;
		// The multiplicand is first converted to uint. The shift itself is done on __Usual values,
		// and the result is converted back to uint.
		ret = (uint)((Vulcan.__Usual)multiplicand << ShiftCount);
		return ret;
	}
	/// <summary>
	/// ListView_DeleteAllItems macro.
	/// </summary>
	public static bool ListView_DeleteAllItems(void* hwnd)
	{
		bool ret = SendMessage(hwnd, (uint)4105, (uint)0, 0) != 0;
		return ret;
	}
	/// <summary>
	/// Header_DeleteItem macro.
	/// </summary>
	public static bool Header_DeleteItem(void* hwndHD, int i)
	{
		bool ret;
		int lResult;
		lResult = SendMessage(hwndHD, (uint)4610, (uint)i, 0);
		ret = (lResult != 0);
		return ret;
	}
	/// <summary>
	/// ListView_GetItemSpacing macro.
	/// </summary>
	public static uint ListView_GetItemSpacing(void* hwndLV, uint fSmall)
	{
		// fSmall goes in the first parameter, and the reply is reinterpreted as uint.
		uint ret = (uint)SendMessage(hwndLV, (uint)4147, fSmall, 0);
		return ret;
	}
	/// <summary>
	/// TreeView_EndEditLabelNow macro.
	/// </summary>
	public static bool TreeView_EndEditLabelNow(void* hwnd, uint fCancel)
	{
		// fCancel goes in the first parameter, and any nonzero reply gives true.
		bool ret = SendMessage(hwnd, (uint)4374, fCancel, 0) != 0;
		return ret;
	}

	internal static unsafe int ExcepInfoFillIn(_winEXCEPINFO* lpExcepInfo)
	{
		int ret = (int)0;
		return ret;
	}
	/// <summary>
	/// LHashValOfName macro.
	/// </summary>
	public static int LHashValOfName(uint lcid, void* szName)
	{
		// Forwards to LHashValOfNameSys with 1 as the first argument and returns its result.
		int ret = LHashValOfNameSys((uint)1, lcid, szName);
		return ret;
	}
	/// <summary>
	/// sndAlias macro.
	/// </summary>
	public static uint sndAlias(byte ch0, byte ch1)
	{
		uint ret;
		uint lowByte = ((uint)ch0);
		uint highByte = ((uint)ch1) << 8;
		// ch0 fills bits 0 to 7 and ch1 fills bits 8 to 15. For example, 65 and 66 give 65 | 16896
		// = 16961.
		ret = 0|lowByte|highByte;
		return ret;
	}
	/// <summary>
	/// RASSECURITYPROC macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
	public static uint RASSECURITYPROC(params Vulcan.__Usual[] args)
	{
		uint ret = (uint)0;
		return ret;
	}
	/// <summary>
	/// ListView_GetTextColor macro.
	/// </summary>
	public static uint ListView_GetTextColor(void* hwnd)
	{
		uint ret = (uint)SendMessage(hwnd, (uint)4131, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// TreeView_GetFirstVisible macro.
	/// </summary>
	public static void* TreeView_GetFirstVisible(void* hwnd, void* hitem)
	{
		void* ret = TreeView_GetNextItem(hwnd, hitem, (uint)5);
		return ret;
	}
	/// <summary>
	/// _WSAMAKESELECTREPLY macro.
	/// </summary>
	public static int WSAMAKESELECTREPLY(ushort @event, ushort error)
	{
		// @event is the first MakeLong argument and error the second, the same order MAKEWPARAM
		// uses.
		int ret = VulcanRTFuncs.Functions.MakeLong(@event, error);
		return ret;
	}
	/// <summary>
	/// _MEVT_EVENTTYPE macro.
	/// </summary>
	public static byte MEVT_EVENTTYPE(uint x)
	{
		byte ret;
		// Shift binds tighter than the mask, so this is (x >> 24) & 255, the top byte. For
		// example, 83886096 gives 5.
		uint eventType = x >> 24 & 255u;
		ret = ((byte)eventType);
		return ret;
	}
	/// <summary>
	/// RtlMoveMemory macro.
	/// </summary>
	public static void* RtlMoveMemory(void* Destination, void* Source, uint Length)
	{
		// Copies Length bytes from Source to Destination through the runtime MemMove and returns
		// its result as a pointer.
		void* ret = (void*)VulcanRTFuncs.Functions.MemMove(Destination, Source, Length);
		return ret;
	}
	/// <summary>
	/// TreeView_SelectItem macro.
	/// </summary>
	public static void* TreeView_SelectItem(void* hwnd, void* hitem)
	{
		// Delegates to TreeView_Select with code 9.
		void* ret = TreeView_Select(hwnd, hitem, (uint)9);
		return ret;
	}
	/// <summary>
	/// mmioFOURCC macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"ch0", "ch1", "ch2", "ch3"})]
	public static uint mmioFOURCC(params Vulcan.__Usual[] args)
	{
		uint ret;
		Vulcan.__Usual ch0 = default(Vulcan.__Usual);
		Vulcan.__Usual ch1 = default(Vulcan.__Usual);
		Vulcan.__Usual ch2 = default(Vulcan.__Usual);
		Vulcan.__Usual ch3 = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			ch0 = args[0];
			if (args.Length > 1)
			{
				ch1 = args[1];
				if (args.Length > 2)
				{
					ch2 = args[2];
					if (args.Length > 3)
					{
						ch3 = args[3];
					}
				}
			}
		}
		// Each __Usual is converted to byte and packed by MAKEFOURCC. Missing arguments stay
		// default(__Usual) before that conversion.
		uint fourCC = MAKEFOURCC((byte)ch0, (byte)ch1, (byte)ch2, (byte)ch3);
		ret = fourCC;
		return ret;
	}
	/// <summary>
	/// MCI_MSF_FRAME macro.
	/// </summary>
	public static byte MCI_MSF_FRAME(uint msf)
	{
		// The frame sits in bits 16 to 23. MCI_MAKE_MSF(2, 10, 5) gives 330242, and 330242 >> 16
		// is 5.
		byte ret = (byte)(msf >> 16);
		return ret;
	}
	/// <summary>
	/// MCI_MSF_SECOND macro.
	/// </summary>
	public static byte MCI_MSF_SECOND(uint msf)
	{
		// For the same 330242, the shift gives 1290, and the byte cast keeps 1290 mod 256 = 10.
		byte ret = (byte)(msf >> 8);
		return ret;
	}
	/// <summary>
	/// MCI_MAKE_MSF macro.
	/// </summary>
	public static uint MCI_MAKE_MSF(int m, int s, int f)
	{
		// Each part must stay within 0 to 255, or its bits spill into the next field. For example,
		// (2, 10, 5) gives 2 | 2560 | 327680 = 330242.
		uint ret = (uint)(m|s << 8|f << 16);
		return ret;
	}
	/// <summary>
	/// MCI_TMSF_TRACK macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"tmsf"})]
	public static byte MCI_TMSF_TRACK(params Vulcan.__Usual[] args)
	{
		byte ret;
		Vulcan.__Usual tmsf = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			tmsf = args[0];
		}
		// The track is the lowest byte, with no shift, as MCI_MAKE_TMSF stores t unshifted.
		ret = ((byte)tmsf);
		return ret;
	}
	/// <summary>
	/// MCI_TMSF_MINUTE macro.
	/// </summary>
	public static byte MCI_TMSF_MINUTE(uint tmsf)
	{
		// MCI_MAKE_TMSF(3, 4, 5, 6) gives 100992003. Shifting right by 8 gives 394500, and the
		// byte cast keeps 4.
		byte ret = (byte)(tmsf >> 8);
		return ret;
	}
	/// <summary>
	/// ListView_GetItemCount macro.
	/// </summary>
	public static int ListView_GetItemCount(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)4100, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// MCI_TMSF_SECOND macro.
	/// </summary>
	public static byte MCI_TMSF_SECOND(uint tmsf)
	{
		// For 100992003, the shift gives 1541, and the byte cast keeps 5.
		byte ret = (byte)(tmsf >> 16);
		return ret;
	}
	/// <summary>
	/// MCI_TMSF_FRAME macro.
	/// </summary>
	public static byte MCI_TMSF_FRAME(uint tmsf)
	{
		// The frame is the top byte, so no mask is needed. For 100992003, this gives 6.
		byte ret = (byte)(tmsf >> 24);
		return ret;
	}
	/// <summary>
	/// MCI_MAKE_TMSF macro.
	/// </summary>
	public static uint MCI_MAKE_TMSF(int t, int m, int s, int f)
	{
		// f is shifted into bits 24 to 31. Any f of 128 or more makes the int negative, and the
		// uint cast reinterprets it. For example, (3, 4, 5, 6) gives 100992003.
		uint ret = (uint)(t|m << 8|s << 16|f << 24);
		return ret;
	}
	/// <summary>
	/// MCI_HMS_HOUR macro.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"hms"})]
	public static byte MCI_HMS_HOUR(params Vulcan.__Usual[] args)
	{
		byte ret;
		Vulcan.__Usual hms = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			hms = args[0];
		}
		// The hour is the lowest byte, so no shift is applied before the __Usual-to-byte
		// conversion.
		ret = ((byte)hms);
		return ret;
	}
	/// <summary>
	/// MCI_HMS_SECOND macro.
	/// </summary>
	public static byte MCI_HMS_SECOND(uint hms)
	{
		// For MCI_MAKE_HMS(1, 30, 45) = 2956801, the shift gives 45.
		byte ret = (byte)(hms >> 16);
		return ret;
	}
	/// <summary>
	/// MCI_MAKE_HMS macro.
	/// </summary>
	public static uint MCI_MAKE_HMS(int h, int m, int s)
	{
		// h goes in bits 0 to 7, m in bits 8 to 15 and s in bits 16 to 23. For example, (1, 30,
		// 45) gives 1 + 7680 + 2949120 = 2956801.
		uint ret = (uint)(h|m << 8|s << 16);
		return ret;
	}
	/// <summary>
	/// MAKEFOURCC macro.
	/// </summary>
	public static uint MAKEFOURCC(byte ch0, byte ch1, byte ch2, byte ch3)
	{
		uint ret;
		uint byte0 = ((uint)ch0);
		uint byte1 = ((uint)ch1) << 8;
		uint byte2 = ((uint)ch2) << 16;
		uint byte3 = ((uint)ch3) << 24;
		// ch0 becomes the lowest byte. For example, 1, 2, 3 and 4 give 1 + 512 + 196608 + 67108864
		// = 67305985.
		uint fourCC = byte0|byte1|byte2|byte3;
		ret = fourCC;
		return ret;
	}
	/// <summary>
	/// _MEVT_EVENTPARM macro.
	/// </summary>
	public static uint MEVT_EVENTPARM(uint x)
	{
		// Keeps the low 24 bits, the counterpart of MEVT_EVENTTYPE. For example, 83886096 gives
		// 16.
		uint ret = (uint)(16777215u & x);
		return ret;
	}
	/// <summary>
	/// ImageList_AddIcon macro.
	/// </summary>
	public static int ImageList_AddIcon(void* himl, void* hicon)
	{
		// Calls ImageList_ReplaceIcon with -1 in place of an index to replace.
		int ret = ImageList_ReplaceIcon(himl, -1, hicon);
		return ret;
	}
	/// <summary>
	/// ImageList_ExtractIcon macro.
	/// </summary>
	public static void* ImageList_ExtractIcon(void* hi, void* himl, int i)
	{
		// Calls ImageList_GetIcon on himl at index i with flags 0.
		void* ret = ImageList_GetIcon(himl, i, (uint)0);
		return ret;
	}
	/// <summary>
	/// TabCtrl_GetCurSel macro.
	/// </summary>
	public static int TabCtrl_GetCurSel(void* hwnd)
	{
		int ret = SendMessage(hwnd, (uint)4875, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// ImageList_LoadBitmap macro.
	/// </summary>
	public static void* ImageList_LoadBitmap(void* hi, __Psz lpbmp, int cx, int cGrow, uint crMask)
	{
		// Forwards to ImageList_LoadImage with 0 for both trailing arguments.
		void* ret = ImageList_LoadImage(hi, lpbmp, cx, cGrow, crMask, (uint)0, (uint)0);
		return ret;
	}
	/// <summary>
	/// Header_GetItemCount macro.
	/// </summary>
	public static int Header_GetItemCount(void* hwndHD)
	{
		int ret;
		int lResult;
		// Both parameters are 0, and the reply is returned as the count.
		lResult = SendMessage(hwndHD, (uint)4608, (uint)0, 0);
		ret = lResult;
		return ret;
	}
	/// <summary>
	/// Header_GetItem macro.
	/// </summary>
	public static bool Header_GetItem(void* hwndHD, int i, _winHD_ITEM* phdi)
	{
		bool ret;
		int lResult;
		// i goes in the first parameter and the item structure in the second. Any nonzero reply
		// counts as success.
		lResult = SendMessage(hwndHD, (uint)4611, (uint)i, (int)phdi);
		ret = (lResult != 0);
		return ret;
	}
	/// <summary>
	/// ListView_GetImageList macro.
	/// </summary>
	public static void* ListView_GetImageList(void* hwnd, int iImageList)
	{
		// iImageList selects the list in the first parameter, and the reply is turned into a
		// pointer.
		void* ret = (void*)SendMessage(hwnd, (uint)4098, (uint)iImageList, 0);
		return ret;
	}
	/// <summary>
	/// INDEXTOSTATEIMAGEMASK macro.
	/// </summary>
	public static uint INDEXTOSTATEIMAGEMASK(ushort i)
	{
		uint ret;
		// Multiplying by 4096 is a shift left by 12, so 1 gives 4096 and 2 gives 8192. A ushort
		// index cannot overflow a uint here, because 65535 * 4096 = 268431360.
		uint mask = ((uint)i) * 4096u;
		ret = mask;
		return ret;
	}
	/// <summary>
	/// ListView_DeleteItem macro.
	/// </summary>
	public static bool ListView_DeleteItem(void* hwnd, int i)
	{
		bool ret;
		int lResult;
		// A negative i passes bit-for-bit in the first parameter. Any nonzero reply gives true.
		lResult = SendMessage(hwnd, (uint)4104, (uint)i, 0);
		ret = (lResult != 0);
		return ret;
	}
	/// <summary>
	/// ListView_SetCallbackMask macro.
	/// </summary>
	public static bool ListView_SetCallbackMask(void* hwnd, uint mask)
	{
		bool ret = SendMessage(hwnd, (uint)4107, mask, 0) != 0;
		return ret;
	}
	/// <summary>
	/// ListView_GetNextItem macro.
	/// </summary>
	public static int ListView_GetNextItem(void* hwnd, int i, ushort flags)
	{
		// flags are packed by MAKELPARAM with 0 as the second word, and the starting index i goes
		// in the first parameter.
		int ret = SendMessage(hwnd, (uint)4108, (uint)i, MAKELPARAM(flags, (ushort)0));
		return ret;
	}
	/// <summary>
	/// ListView_FindItem macro.
	/// </summary>
	public static int ListView_FindItem(void* hwnd, int iStart, _winLV_FINDINFO* plvfi)
	{
		int ret = SendMessage(hwnd, (uint)4109, (uint)iStart, (int)plvfi);
		return ret;
	}
	/// <summary>
	/// ListView_SetItemPosition macro.
	/// </summary>
	public static bool ListView_SetItemPosition(void* hwndLV, int i, ushort x, ushort y)
	{
		// x and y are ushort, so coordinates run from 0 to 65535 before MAKELPARAM packs them.
		bool ret = SendMessage(hwndLV, (uint)4111, (uint)i, MAKELPARAM(x, y)) != 0;
		return ret;
	}
	/// <summary>
	/// ListView_GetStringWidth macro.
	/// </summary>
	public static int ListView_GetStringWidth(void* hwndLV, __Psz _psz)
	{
		int ret = SendMessage(hwndLV, (uint)4113, (uint)0, (int)_psz);
		return ret;
	}
	/// <summary>
	/// ListView_EnsureVisible macro.
	/// </summary>
	public static bool ListView_EnsureVisible(void* hwndLV, int i, ushort fPartialOK)
	{
		// fPartialOK is packed with 0 through MAKELPARAM, the same way ListView_GetNextItem packs
		// its flags.
		bool ret = SendMessage(hwndLV, (uint)4115, (uint)i, MAKELPARAM(fPartialOK, (ushort)0)) != 0;
		return ret;
	}
	/// <summary>
	/// ListView_Arrange macro.
	/// </summary>
	public static bool ListView_Arrange(void* hwndLV, uint _code)
	{
		bool ret = SendMessage(hwndLV, (uint)4118, _code, 0) != 0;
		return ret;
	}
	/// <summary>
	/// ListView_EditLabel macro.
	/// </summary>
	public static void* ListView_EditLabel(void* hwndLV, int i)
	{
		// The reply is turned into a pointer for the caller.
		void* ret = (void*)SendMessage(hwndLV, (uint)4119, (uint)i, 0);
		return ret;
	}
	/// <summary>
	/// ListView_GetEditControl macro.
	/// </summary>
	public static void* ListView_GetEditControl(void* hwndLV)
	{
		void* ret = (void*)SendMessage(hwndLV, (uint)4120, (uint)0, 0);
		return ret;
	}
	/// <summary>
	/// RtlZeroMemory macro.
	/// </summary>
	public static void* RtlZeroMemory(void* Destination, int Length)
	{
		// Fills Length bytes at Destination with 0 through MemSet. The int length is cast to uint
		// for the call.
		void* ret = (void*)VulcanRTFuncs.Functions.MemSet(Destination, (byte)0, (uint)Length);
		return ret;
	}
}
}
