using System;
using System.Runtime.InteropServices;

using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex_Classmate_Ole
{
	///<summary>The OLE part of the GUI library: OLE start and end, HRESULT tests, the GUIDs and constants the
	///OLE sites use, the clipboard data object</summary>
	public sealed unsafe partial class Functions
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_NOINTERFACE = unchecked((int)0x80004002);
		public const int E_FAIL = unchecked((int)0x80004005);
		public const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

		public const uint OLEMISC_INSIDEOUT = 0x80;
		public const uint OLEMISC_INVISIBLEATRUNTIME = 0x400;
		public const int DVASPECT_CONTENT = 1;
		public const uint OLERENDER_DRAW = 1;

		///<summary>True while the program designs forms: OLE objects are then not activated</summary>
		public static bool lDesignMode;

		public static readonly cGUID GUID_NULL;
		public static readonly cGUID IID_IOleObject = GuidTocGuid(new Guid("00000112-0000-0000-C000-000000000046"));
		public static readonly cGUID IID_IOleInPlaceObject = GuidTocGuid(new Guid("00000113-0000-0000-C000-000000000046"));

		private static bool lOleStarted;
		private static bool lDateTimeAsDate;

		///<summary>The module's start: its globals are set by their initializers</summary>
		public static void __n9f7b49565799606c48825301()
		{
		}

		///<summary>Starts OLE for the program (OleInitialize)</summary>
		public static bool OleInit()
		{
			if (!lOleStarted)
				lOleStarted = OLESuccess(VeltaTro.Functions.OleInitialize(null));
			return lOleStarted;
		}

		///<summary>Ends OLE for the program (OleUninitialize)</summary>
		public static void OleUninit()
		{
			if (lOleStarted)
			{
				VeltaTro.Functions.OleUninitialize();
				lOleStarted = false;
			}
		}

		public static bool OLEFailed(int nHResult)
		{
			return nHResult < 0;
		}

		public static bool OLESuccess(int nHResult)
		{
			return nHResult >= 0;
		}

		public static Guid cGuidToGuid(cGUID sGuid)
		{
			byte[] aBytes = new byte[16];
			Marshal.Copy((IntPtr)(&sGuid), aBytes, 0, 16);
			return new Guid(aBytes);
		}

		public static cGUID GuidTocGuid(Guid oGuid)
		{
			cGUID sGuid;
			Marshal.Copy(oGuid.ToByteArray(), 0, (IntPtr)(&sGuid), 16);
			return sGuid;
		}

		public static bool IsEqualGUID(cGUID* pGuid, cGUID sGuid)
		{
			return pGuid != null && cGuidToGuid(*pGuid) == cGuidToGuid(sGuid);
		}

		///<summary>Empties a VARIANT (VT_EMPTY), as oleaut32's VariantInit does</summary>
		public static void VariantInit(_winVARIANTARG* pVariant)
		{
			pVariant->vt = 0;
		}

		public static cCBDataObject CreateCBDataObject()
		{
			return new cCBDataObject();
		}

		public static int OleSetClipboard(void* pDataObject)
		{
			return VeltaTro.Functions.OleSetClipboard(pDataObject);
		}

		///<summary>Whether date-time values of OLE automation come back as dates (see cOleAutoObject)</summary>
		public static bool OleDateTimeAsDate()
		{
			return lDateTimeAsDate;
		}
	}
}
