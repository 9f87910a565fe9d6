/*
 * Default handlers for the OLE in-place container calls: GetWindow reports this window's handle
 * and succeeds, and each of the other handlers answers E_NOTIMPL until a subclass overrides it.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	// The window's side of the OLE in-place frame interfaces (cIOleInPlaceFrame, cIOleInPlaceUIWindow, cIOleInPlaceActiveObject hand their calls
	// here); a window that embeds an in-place object overrides what it supports.
	public unsafe partial class cWindow
	{
		/// <summary>
		/// The COM HRESULT for a method that is not implemented; unchecked because 0x80004001 lies
		/// above int's range.
		/// </summary>
		private const int E_NOTIMPL = unchecked((int)0x80004001);

		/// <summary>
		/// Writes this window's handle through pHWnd, which must point to writable storage; it is
		/// null when no window exists.
		/// </summary>
		public virtual int OnIOleWindow_GetWindow(void** pHWnd)
		{
			*pHWnd = (void*)hWnd;
			// Zero is S_OK, the COM success code.
			return 0;
		}
		/// <summary>
		/// E_NOTIMPL reports that this window does not support the call.
		/// </summary>
		public virtual int OnIOleWindow_ContextSensitiveHelp(bool lEnterMode) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceUIWindow_GetBorder(_winRECT* sRectBorder) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceUIWindow_RequestBorderSpace(_winRECT* sBorderWidths) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceUIWindow_SetBorderSpace(_winRECT* sBorderWidths) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceUIWindow_SetActiveObject(void* oActiveObject, void* pszObjName) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_InsertMenus(void* hmenuShared, _winOLEMENUGROUPWIDTHS* sMenuWidths) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_SetMenu(void* hMenuShared, void* hOleMenu, void* hwndActiveObject) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_RemoveMenus(void* hMenuShared) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_SetStatusText(void* pszStatusText) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_EnableModeless(bool lEnable) { return E_NOTIMPL; }
		public virtual int OnIOleInPlaceFrame_TranslateAccelerator(_winMSG* sMsg, ushort wID) { return E_NOTIMPL; }
	}
}
