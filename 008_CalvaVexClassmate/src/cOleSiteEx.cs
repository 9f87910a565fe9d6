/*
 * Declares the abstract base of the OLE sites, derived from cBaseWindow: one abstract handler for
 * each container callback (client site, advise sink, in-place site, control site, property notify
 * sink, ambient properties), plus abstract clipboard, menu and state members that cOleSite
 * overrides. Setting BoundingBox goes through the same path as an object's own move,
 * OnIOleInPlaceSite_OnPosRectChange, so both update the site the same way. The getters and the
 * late-bound members answer with null or NIL here, so a plain site gives no automation object and
 * reports no rectangle unless a subclass overrides them.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
	///<summary>Base of the OLE sites: the handlers of the container interfaces (IOleClientSite, IAdviseSink,
	///IOleInPlaceSite, IOleControlSite, IPropertyNotifySink, ambient properties) and the state an OLE site
	///reports; cOleSite implements them</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract unsafe class cOleSiteEx : cBaseWindow
	{
		///<summary>Align modes of _AutoAlign (AlignMode), as the windows have them</summary>
		public const int ALIGN_NOALIGN = CalvaVex_Classmate_Gui.Functions.ALIGN_NOALIGN;
		public const int ALIGN_LEFT = CalvaVex_Classmate_Gui.Functions.ALIGN_LEFT;
		public const int ALIGN_TOP = CalvaVex_Classmate_Gui.Functions.ALIGN_TOP;
		public const int ALIGN_RIGHT = CalvaVex_Classmate_Gui.Functions.ALIGN_RIGHT;
		public const int ALIGN_BOTTOM = CalvaVex_Classmate_Gui.Functions.ALIGN_BOTTOM;
		public const int ALIGN_VCENTER = CalvaVex_Classmate_Gui.Functions.ALIGN_VCENTER;
		public const int ALIGN_CENTER = CalvaVex_Classmate_Gui.Functions.ALIGN_CENTER;
		public const int ALIGN_HCENTER = CalvaVex_Classmate_Gui.Functions.ALIGN_HCENTER;
		public const int ALIGN_LROW = CalvaVex_Classmate_Gui.Functions.ALIGN_LROW;
		public const int ALIGN_TROW = CalvaVex_Classmate_Gui.Functions.ALIGN_TROW;
		public const int ALIGN_RROW = CalvaVex_Classmate_Gui.Functions.ALIGN_RROW;
		public const int ALIGN_BROW = CalvaVex_Classmate_Gui.Functions.ALIGN_BROW;

		// IAdviseSink
		public abstract void OnIAdviseSink_OnRename(void* oIMK);
		public abstract void OnIAdviseSink_OnClose();
		public abstract void OnIAdviseSink_OnDataChange(_WINFORMATETC* sFormatetc, _WINSTGMEDIUM* sStgmed);
		public abstract void OnIAdviseSink_OnSave();

		// IPropertyNotifySink
		public abstract int OnIPropertyNotifySink_OnChanged(int nDispID);
		public abstract int OnIPropertyNotifySink_OnRequestEdit(int nDispID);

		// IOleClientSite
		public abstract int OnIOleClientSite_GetMoniker(uint nAssign, uint nWhich, void** pMK);
		public abstract int OnIOleClientSite_GetContainer(void** pContainer);
		public abstract int OnIOleClientSite_OnShowWindow(bool lShow);
		public abstract int OnIOleClientSite_SaveObject();
		public abstract int OnIOleClientSite_ShowObject();

		// IOleInPlaceSite
		public abstract int OnIOleInPlaceSite_OnInPlaceActivate();
		public abstract int OnIOleInPlaceSite_CanInPlaceActivate();
		public abstract int OnIOleInPlaceSite_ContextSensitiveHelp(bool lEnterMode);
		public abstract int OnIOleInPlaceSite_DiscardUndoState();
		public abstract int OnIOleInPlaceSite_OnUIActivate();
		public abstract int OnIOleInPlaceSite_OnUIDeactivate(bool lUndoable);
		public abstract int OnIOleInPlaceSite_Scroll(_winSIZE* sScrollExtent);
		/// <summary>
		/// The setter of BoundingBox passes the address of a local struct, so an override must copy
		/// the rectangle during the call and never keep the pointer; cOleSite copies it into its
		/// sRect.
		/// </summary>
		public abstract int OnIOleInPlaceSite_OnPosRectChange(_winRECT* sPosRect);

		// IOleControlSite
		public abstract int OnIOleControlSite_OnFocus(bool lGotFocus);
		public abstract int OnIOleControlSite_ShowPropertyFrame();
		public abstract int OnIOleControlSite_GetExtendedControl(void** poIDispatch);
		/// <summary>
		/// cOleSite.Deactivate reads nInPlaceActiveLocks: while it is above zero and lNow is false,
		/// deactivation is only marked pending (lPendingDeactivate).
		/// </summary>
		public abstract int OnIOleControlSite_LockInPlaceActive(bool lLock);
		public abstract int OnIOleControlSite_TranslateAccelerator(_winMSG* sMsg, uint nModifiers);

		// ambient properties
		public abstract void OnAmbientPropertyChange(int nProperty);
		/// <summary>
		/// The parameters follow IDispatch::Invoke: nDISPID is an ambient id such as
		/// DISPID_AMBIENT.USERMODE, and wFlags carries DISPATCH flags.
		/// </summary>
		public abstract int OnAmbients_Invoke(int nDISPID, cGUID* sRID, uint nLCID, ushort wFlags, _winDISPPARAMS* sDispParams, _winVARIANTARG* sVarResult, _winEXCEPINFO* sExcepInfo, uint* pArgErr);

		// drawing, alignment, clipboard, object menu
		public abstract void _Hatch(void* hDC);
		public abstract bool _AutoAlign(cBoundingBox oCanvasArea);
		public abstract bool Copy();
		public abstract bool Paste();
		public abstract bool AddSite2CBDataObject(cCBDataObject oDataObject);
		public abstract bool _CopyEmbeddedObject(cCBDataObject oDataObject);
		public abstract bool _CopyLinkedObject(void* oIDataObject, void** pFE, _winPOINT* sPoint);
		/// <summary>
		/// Handles the command ids that _AddObjectMenu puts in the menu: OLEVERB + 1 for the
		/// primary verb and IDMENU.CONVERTMENU for Convert.
		/// </summary>
		public abstract void _ProcessObjectMenuCommand(cEvent oEvent);

		// state
		public abstract string ErrorText { get; }
		/// <summary>
		/// cOleSite keeps HRESULTs in nError, for example from CreateEmbedding or Save; a negative
		/// value counts as failure (OLEFailed).
		/// </summary>
		public abstract int Error { get; }
		public abstract cPopupMenu ContextMenu { get; set; }
		public abstract bool IsInsideOut { get; }
		public abstract bool IsInPlaceActive { get; }
		public abstract bool AllowInPlaceActivation { get; set; }
		public abstract bool DateTime { get; set; }
		/// <summary>
		/// cOleSite sets lDirty after a successful CreateEmbedding and clears it only after a
		/// successful Save.
		/// </summary>
		public abstract bool IsDirty { get; }
		public abstract bool IsLink { get; }
		public abstract bool IsOpen { get; }
		public abstract bool IsStatic { get; }
		public abstract bool Modified { get; set; }
		public abstract string ObjectName { get; set; }
		public abstract cWindow Parent { get; }
		public abstract bool ShowBorder { get; set; }
		public abstract bool ShowHatching { get; }
		public abstract bool ShowObjectMenu { get; set; }
		public abstract bool Visible { get; }

		// the object's interfaces
		public abstract xIStorage objIStorage { get; }
		/// <summary>
		/// cOleSite.DoVerb uses this only after it has checked that pIOleObject is not null.
		/// </summary>
		public abstract xIOleObject objIOleObject { get; }
		public abstract xIViewObject2 objIViewObject { get; }
		public abstract xIOleInPlaceObject objIOleInPlaceObject { get; }
		public abstract xIOleControl objIOleControl { get; }

		///<summary>Rectangle of the OLE object in its container; setting it moves the object there
		///(as IOleInPlaceSite::OnPosRectChange does)</summary>
		public virtual cBoundingBox BoundingBox
		{
			get
			{
				// No rectangle at this level, so callers must allow for null unless a subclass
				// overrides the getter.
				return null;
			}
			set
			{
				// value must not be null, since its edges are read directly. Example: a box with
				// Left 10, Top 20, Right 110 and Bottom 70 gives sNew {10, 20, 110, 70}; cOleSite
				// then repaints only if an edge differs from its current sRect.
				_winRECT sNew;
				sNew.left = value.Left;
				sNew.top = value.Top;
				sNew.right = value.Right;
				sNew.bottom = value.Bottom;
				OnIOleInPlaceSite_OnPosRectChange(&sNew);
			}
		}

		///<summary>The automation object of the site (an OLE control's); none for a plain site</summary>
		public virtual object AutoObject
		{
			get
			{
				return null;
			}
		}

		///<summary>Late-bound access to the site's automation object (see cOleControl); a plain site has none</summary>
		[ClipperCallingConvention(new string[] { "sName" })]
		public virtual __Usual NoIVarGet(params __Usual[] args)
		{
			// A plain site returns NIL for every name, NoIVarPut discards its value, and NoMethod
			// returns NIL, so late-bound access never fails here.
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { "sName", "uValue" })]
		public virtual void NoIVarPut(params __Usual[] args)
		{
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual __Usual NoMethod(params __Usual[] args)
		{
			return __Usual._NIL;
		}
	}
}
