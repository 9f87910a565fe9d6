using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using VeltaTro;

using CalvaVex.Classmate; 

namespace CalvaVex.Classmate
{
	///<summary>OLE-Objekt-Dokument</summary>
	///<seealso cref="cOleSite">cOleSite</seealso> 
	public unsafe partial class cOleSite : cOleSiteEx
	{
		//Properties
		///<summary>m_oParent: Referenz auf das übergeordnete windows-Fenster</summary>
		protected cWindow oOwner;

		///<summary>m_sRect: Umrandungsrechteck geschachtelt im Client</summary>
		protected _winRECT* sRect;

		///<summary>m_nError: Wert für letzenFehler in windows-Klasse setzen</summary>
		protected int nError;

		///<summary>m_cObjectName: Objektname für cOleSite_GetMoniker</summary>
		protected string cObjectName;

		///<summary>m_oContextMenu: cPopupMenu welches im Objekt angezeigt wird</summary>
		protected cPopupMenu oContextMenu;

		///<summary>m_oComObject: cOleForm welches mit einem IDispatch-Client verbunden ist (sonst null_object)</summary>
		protected cOleForm oComObject;

		///<summary>m_oAxGuid: CLSID von ActiveX-Komponente (null_ptr: keine ActiveX-Komponente)</summary>
		protected cGUID* oAxGuid;

		///<summary>m_oAxType: .NET-Typ des von der ActiveX-Komponente gelieferten Objektes oder null_object keine Ableitung von Object (kein Panel)</summary>
		protected Type oAxType;

		///<summary>m_oAxObject: .NET-Object mit verlinkten ActiveX-Objekt (sonst null_object)</summary>
		protected object oAxObject;

		///<summary>m_pOleForm: cOLEFormPtr</summary>
		protected void* pOleForm;

		///<summary>m_pIStorage: Verweis auf für dieses Objekt verantwortliches IStorage</summary>
		unsafe protected void* pIStorage;

		///<summary>m_pIOleObject: Verweis auf das Interface IOleObject des Objektes oder null_ptr</summary>
		protected void* pIOleObject;

		///<summary>m_pIViewObject: Verweis auf das Interface IViewObject des Objektes oder null_ptr</summary>
		protected void* pIViewObject;

		///<summary>m_pIOleInPlaceObject: Verweis auf das Interface IOleInPlaceObject des Objektes oder null_ptr</summary>
		protected void* pIOleInPlaceObject;

		///<summary>m_nDrawAspect: Anzeigeform des Objektes; mögliche Werte DVASPECT.*(OCX_DEF)</summary>
		protected int nDrawAspect;

		///<summary>m_nMiscFlags: enthält zusätzlich Informationen über das Objekt in Bitform (OLEMISC_*) (OCX_DEF)</summary>
		protected uint nMiscFlags;

		///<summary>m_lLink: True: Objekt ist verlinkt</summary>
		protected bool lLink;

		///<summary>m_lStatic: True: Objekt ist statisch</summary>
		protected bool lStatic;

		///<summary>m_lDirty: True: Objekt ist modifiziert; seit letztem Speichern; False: nicht</summary>
		protected bool lDirty;

		///<summary>m_lModified: True: Objekt ist modifiziert; seit letztem Speichern; False: nicht</summary>
		protected bool lModified;

		///<summary>m_lOpen: True: Objekt ist geöffnet; sonst False</summary>
		protected bool lOpen;

		///<summary>m_lAllowInplaceActivation: True: Inplace-Aktivierung; sonst False</summary>
		protected bool lAllowInplaceActivation;

		///<summary>m_lInPlaceActive: True wenn Objekt Inplace-Aktiv; sonst False</summary>
		protected bool lInPlaceActive;

		///<summary>m_nInPlaceActiveLocks: Anzahl der InPlaceActive-Locks</summary>
		protected int nInPlaceActiveLocks;

		///<summary>m_lPendingDeactivate: True: ausstehende Deaktivierung; sonst False</summary>
		protected bool lPendingDeactivate;

		///<summary>m_lBorder: Rand anzeigen oder nicht</summary>
		protected bool lBorder;

		///<summary>m_lVisible: sichtbar oder nicht</summary>
		protected bool lVisible;

		///<summary>m_lShowObjectMenu: True: Dialog-Menu soll angezeigt werden; sonst nicht</summary>
		protected bool lShowObjectMenu;

		///<summary>m_lShowHatching: True: Schraffur soll angezeigt werden; sonst nicht</summary>
		public bool lShowHatching;

		///<summary>m_lDateTime: True: nur Datum und Uhrzeit ersetzen</summary>
		protected bool lDateTime;

		///<summary>m_nLCID: für IOleControlSite.GetExtendedControl benötigt</summary>
		public int nLCID;

		///<summary>m_pOleControl: CONTROLINFO vom Steuerelement</summary>
		protected _winCONTROLINFO* sControlInfo;

		///<summary>m_pIOleControl: Interface-Pointer zum OLE-Control</summary>
		protected IntPtr pIOleControl;


		[VO_OVERRIDE] 
		public override void OnIAdviseSink_OnRename(void* oIMK)
		{
			return;
		}
		
		///<summary>Message für Änderungen</summary>
		///<remarks>IPropertyNotifySink Interface</remarks>
		///<param name="nDispID">Dispatch-ID der geändernetn Eigenschaft</param>
		[VO_OVERRIDE] 
		public override int OnIPropertyNotifySink_OnChanged(int nDispID)
		{
			return 0;
		}
		
		///<summary>Message für Focusänderung</summary>
		///<remarks>IOleControlSite Interface</remarks>
		///<param name="lGotFocus">True, wenn der Fokus erhalten wird; False, wenn er abgegeben wird</param> 
		[VO_OVERRIDE] 
		public override int OnIOleControlSite_OnFocus(bool lGotFocus)
		{
			return 0;
		}
		
		///<summary>Fehlermeldungstext des letzten Fehlers</summary>
		public override string ErrorText
		{
			get
			{
				return CalvaVex_Classmate_Gui.Functions.EnumeratehResult(nError);
			}
		}
		
		///<summary>Handler für Änderung von Ambiente-Eigenschaften</summary>
		///<param name="nProperty">ID der betroffenen Eigenschaft</param>
		[VO_OVERRIDE] 
		public override void OnAmbientPropertyChange(int nProperty)
		{
			
		}

		
		///<summary>Wird aufgerufen, wenn das Objekt Inplace-Aktiviert wird</summary>
		///<returns>0 für OK; E_FAIL bei Fehler</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleInPlaceSite_OnInPlaceActivate()
		{
			if (CalvaVex_Classmate_Ole.Functions.lDesignMode)
				return (int)1;

			IntPtr pInterface;
			Guid pIID_IOleInPlaceObject = CalvaVex_Classmate_Ole.Functions.cGuidToGuid(CalvaVex_Classmate_Ole.Functions.IID_IOleInPlaceObject);
			int nHRC = Marshal.QueryInterface((IntPtr)pIOleObject, ref pIID_IOleInPlaceObject, out pInterface);
			if (CalvaVex_Classmate_Ole.Functions.OLEFailed(nHRC))
				return -2147467259;

			pIOleInPlaceObject = (void*)pInterface;
			lPendingDeactivate = false;
			lInPlaceActive = true;
			return (int)0;
		}
		
		///<summary>Rechteck des OLE-Objektes</summary>
		public override cBoundingBox BoundingBox
		{
			get
			{
				cBoundingBox oArea = new cBoundingBox();
				oArea.GetRect(sRect);
				return oArea;
			}
		}

		
		[VO_OVERRIDE] 
		public override void OnIAdviseSink_OnClose()
		{
			this.OnIOleClientSite_OnShowWindow(false);
		}
		
		///<summary>Handler für Änderung des Datenobjektes</summary>
		///<param name="sFormatetc">Format der neuen Daten und Medium in dem diese gehalten werden</param>
		///<param name="sStgmed">Format der neuen Daten und Medium in dem diese gehalten werden</param>
		[VO_OVERRIDE] 
		public override void OnIAdviseSink_OnDataChange(_WINFORMATETC* sFormatetc, _WINSTGMEDIUM* sStgmed)
		{
		}

		///<summary>PropertyFrame nicht implementiert</summary> 
		///<remarks>IOleControlSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleControlSite_ShowPropertyFrame()
		{
			return CalvaVex_Classmate_Ole.Functions.E_NOTIMPL;
		}

		///<summary>OLE-Kontextmenü</summary>
		///<value>Kontextmenü für das OLE-Objekt</value>
		///<returns>das OLE-Kontextmenü</returns> 
		public override cPopupMenu ContextMenu
		{
		  get	
		  {
				return oContextMenu;
		  }
		  set
		  {
				oContextMenu = value;
				if (value == null || !lShowObjectMenu)
					return;
			
				_AddObjectMenu(value, false);
			}
		}

		///<summary>Message für Änderung im Objekt</summary>
		///<remarks>IAdviseSink Interface</remarks>
		[VO_OVERRIDE] 
		public override void OnIAdviseSink_OnSave()
		{
			lModified = true;
			oOwner.OnOleSiteSave((cOleSiteEx)this);
		}
		
		///<summary>Ruft das den Namen des Objektes liefernde Monikerobjekt ab</summary>
		///<param name="nAssign">Assignment-Context für den zu erzeugenden Namen</param>
		///<param name="nWhich">Anzugebender Teil des Namens</param>
		///<param name="pMK">Moniker IMkLib</param>	
		///<remarks>IOleClientSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleClientSite_GetMoniker(uint nAssign, uint nWhich, void** pMK)
		{
			*pMK = null;
			return CalvaVex_Classmate_Ole.Functions.E_NOTIMPL;
		}
		
		///<summary>Stellt einen Zeiger auf den Container für dieses Objekt zur Verfügung</summary>
		///<param name="pContainer">IOleContainer</param>
		///<returns>O.k.; E*</returns>
		///<remarks>IOleClientSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleClientSite_GetContainer(void** pContainer)
		{
			*pContainer = null;
			return CalvaVex_Classmate_Ole.Functions.E_NOINTERFACE;
		}
		
		///<summary>Wird vom Objekt aufgerufen, wenn es geöffnet oder geschlossen wird</summary>
		///<param name="lShow">True wenn das Objekt geöffnet wird, sonst False</param>
		///<returns>O.k.; E*</returns>
		///<remarks>IOleClientSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleClientSite_OnShowWindow(bool lShow)
		{
			bool lWasOpen = this.lOpen;
			this.lOpen = lShow;
			if (!lVisible || CalvaVex_Classmate_Ole.Functions.lDesignMode)
				return CalvaVex_Classmate_Ole.Functions.S_OK;

			if (!lWasOpen && this.lOpen) 
			{
				void* hDC = VeltaTro.Functions.GetDC(oOwner.Handle(0u));
				_Hatch(hDC);
				VeltaTro.Functions.ReleaseDC(oOwner.Handle(0u), hDC);
				this.Repaint();
			}
			else if (lWasOpen && !this.lOpen)
				this.Repaint();
			
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}
		
		///<summary>Schraffiert die angegebenen Fläche</summary>
		///<param name="hDC">HDC auf die geschrieben werden soll</param>
		[VO_OVERRIDE] 
		public override void _Hatch(void* hDC)
		{
			if (lVisible && this.lOpen && this.lShowHatching) 
			{
				void* hOHatch = VeltaTro.Functions.CreateHatchBrush(3, CalvaVex_Classmate_Gui.Functions.RGB(0, 0, 0));
				void* hOrigBrush = VeltaTro.Functions.SelectObject(hDC, hOHatch);
				VeltaTro.Functions.SetROP2(hDC, 9);           // R2_MASKPEN
				VeltaTro.Functions.Rectangle(hDC, sRect->left, sRect->top, sRect->right, sRect->bottom);
				VeltaTro.Functions.SelectObject(hDC, hOrigBrush);
				VeltaTro.Functions.DeleteObject(hOHatch);
			}
		}

		///<summary>Speichert das Objekt</summary>
		///<returns>S_OK wenn Speicherung erfolgreich; sonst E_*</returns>
		///<remarks>IOleClientSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleClientSite_SaveObject()
		{
			Save();
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}

		///<summary>Zeigt das Objekt an</summary>
		///<returns>S_OK wenn erfolgreich; sonst E_*</returns>
		///<remarks>IOleClientSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleClientSite_ShowObject()
		{
			if ((nMiscFlags & CalvaVex_Classmate_Ole.Functions.OLEMISC_INVISIBLEATRUNTIME) != 0) 
				return CalvaVex_Classmate_Ole.Functions.S_OK;

			OnIOleInPlaceSite_OnPosRectChange(sRect);	// set position
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}


		///<summary>Stellt fest, ob Inplace-Aktivierung zugelassen ist</summary>
		///<returns>S_OK wenn erlaubt; S_FALSE wenn nicht</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleInPlaceSite_CanInPlaceActivate()
		{
			if (!lAllowInplaceActivation) 
				return CalvaVex_Classmate_Ole.Functions.S_FALSE;
            
			if (nDrawAspect != CalvaVex_Classmate_Ole.Functions.DVASPECT_CONTENT) 
                return CalvaVex_Classmate_Ole.Functions.S_FALSE;

			if (lStatic) 
				return CalvaVex_Classmate_Ole.Functions.S_FALSE;

			if (lLink) 
				return CalvaVex_Classmate_Ole.Functions.S_FALSE;

			if (!lVisible) 
				return CalvaVex_Classmate_Ole.Functions.S_FALSE;

			if (CalvaVex_Classmate_Ole.Functions.lDesignMode) 
				return CalvaVex_Classmate_Ole.Functions.S_FALSE;
            
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}
		
		///<summary>Wird aufgerufen, wenn mitten in einem Menü die F1-Taste gedrückt wird</summary>
		///<param name="lEnterMode">die Taste foklus-bedingt; bzw. nicht bedingt gedrückt wurde</param>
		///<returns>das OLE-Ergebnis (S_OK, E_*)</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleInPlaceSite_ContextSensitiveHelp(bool lEnterMode)
		{
            cIOleInPlaceFrame oContainer = oOwner.IOleInPlaceFrame;
			if (oContainer == null) 
				return -2147467259;

			return oContainer.ContextSensitiveHelp(lEnterMode);
		}
		
		///<summary>Wird in einigen 16-Bit-Win-Anw verwendet</summary>
		///<returns>E_* Fehlercodes</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleInPlaceSite_DiscardUndoState()
		{
			return CalvaVex_Classmate_Ole.Functions.E_NOTIMPL;
		}
		
		///<summary>Stellt die Position im Container auf das Ausmaß des übergebenen Bereiches ein</summary>
		///<param name="oCanvasArea">Bereich, an dem die Position des Objektes ausgerichtet werden soll; sonst wird der Clientbereich von oOwner verwendet</param>
		///<returns>True</returns>
		[VO_OVERRIDE] 
		public override bool _AutoAlign(cBoundingBox oCanvasArea)
		{	
			if (AlignMode == ALIGN_NOALIGN)
				return true;

			if (oCanvasArea == null)
				oCanvasArea = oOwner.CanvasArea;
			
			if (AlignMode == ALIGN_LEFT)
			{
			     cBoundingBox oBB = BoundingBox;
			     oBB.Right = oBB.Right + (oCanvasArea.Left - oBB.Left);
			     oBB.Left = oCanvasArea.Left;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_TOP)
			{
			     cBoundingBox oBB = BoundingBox;
			     oBB.Bottom = oBB.Bottom + (oCanvasArea.Top - oBB.Top);
			     oBB.Top = oCanvasArea.Top;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_RIGHT)
			{
			     cBoundingBox oBB = BoundingBox;
			     oBB.Left = oBB.Left + (oCanvasArea.Right - oBB.Right);
			     oBB.Right = oCanvasArea.Right;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_BOTTOM)
			{
			     cBoundingBox oBB = BoundingBox;
			     oBB.Top = oBB.Top + (oCanvasArea.Bottom - oBB.Bottom);
			     oBB.Bottom = oCanvasArea.Bottom;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_CENTER)
			{
				BoundingBox = oCanvasArea;
			}
			else if (AlignMode == ALIGN_VCENTER)
			{
			     cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			     cBoundingBox oCurrentRect = BoundingBox;
			     oBB.Top = oCurrentRect.Top;
			     oBB.Bottom = oCurrentRect.Bottom;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_HCENTER)
			{
			     cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			     cBoundingBox oCurrentRect = BoundingBox;
			     oBB.Left = oCurrentRect.Left;
			     oBB.Right = oCurrentRect.Right;
				 BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_LROW)
			{
				int nLength = (*sRect).right-(*sRect).left;
			    cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			    oBB.Right = oBB.Left + nLength;
			    oCanvasArea.Left = oBB.Right + 1;
				BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_TROW)
			{
				int nHeight = (*sRect).bottom-(*sRect).top;
			    cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			    oBB.Bottom = oBB.Top + nHeight;
			    oCanvasArea.Top = oBB.Bottom + 1;
				BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_RROW)
			{
				int nLength = (*sRect).right-(*sRect).left;
			    cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			    oBB.Left = oBB.Right - nLength;
			    oCanvasArea.Right = oBB.Left - 1;
				BoundingBox = oBB;
			}
			else if (AlignMode == ALIGN_BROW)
			{
				int nHeight = (*sRect).bottom-(*sRect).top;
			    cBoundingBox oBB = (cBoundingBox)oCanvasArea.Clone();
			    oBB.Top = oBB.Bottom - nHeight;
			    oCanvasArea.Bottom = oBB.Top - 1;
				BoundingBox = oBB;
			} //fi nAlignMode
			return true;
		}
		
		///<summary>Fehlercode</summary> 
		public override int Error
		{
			get
			{
				return nError;
			}
		}
		
		///<summary>Objekt in Clipboard speichern</summary>
		///<returns>true/false</returns>
		public override bool Copy()
		{
			cCBDataObject oDO = CalvaVex_Classmate_Ole.Functions.CreateCBDataObject();
			if (oDO == null)
				return false;
			
			void* pDO = (void*)Marshal.GetIUnknownForObject(oDO);
			bool lResult = AddSite2CBDataObject(oDO) && CalvaVex_Classmate_Ole.Functions.OLESuccess(CalvaVex_Classmate_Ole.Functions.OleSetClipboard(pDO));
			Marshal.Release((IntPtr)pDO);
			return lResult;
		}
		
		///<summary>Objekt in das Clipboard-Datenobjekt übernehmen</summary>
		///<param name="oDataObject">Clipboard-Datenobjekt für das Objekt des Sites</param>
		///<returns>true/false</returns>
		
		[VO_OVERRIDE] 
		public override bool AddSite2CBDataObject(cCBDataObject oDataObject)
		{
			return _CopyEmbeddedObject(oDataObject);
		}

		
		///<summary>Wird aufgerufen, wenn das Objekt inplace-Aktiv ist</summary>
		///<returns>S_OK für Ok und E_*</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleInPlaceSite_OnUIActivate()
		{
			oOwner._UIActiveOLESite = (cOleSiteEx)this;
			lPendingDeactivate = false;
			return (int)0;
		}
		
		///<summary>Wird aufgerufen, wenn das Objekt UI-Deaktiv ist</summary>
		///<param name="lUndoable">undo-fähigkeit der Aktion</param>
		///<returns>das OLE-Ergebnis (S_OK, E_*)</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override Int32 OnIOleInPlaceSite_OnUIDeactivate(bool lUndoable)
		{
			oOwner._UIActiveOLESite = null;
            cIOleInPlaceFrame oContainer = oOwner.IOleInPlaceFrame;
			if (oContainer  != null) 
			{
				oContainer.SetMenu(null, null, null);
				oContainer.SetBorderSpace(null);
			}
			return (int)0;
		}
		
		///<summary>Scrollt das Objekt im Container mit dem vorgegebenen Abstand</summary>
		///<param name="sScrollExtent">Scrolldistanz</param>
		///<returns>das OLE-Ergebnis (S_OK, E_*)</returns>
		///<remarks>IOleInPlaceSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleInPlaceSite_Scroll(_winSIZE* sScrollExtent)
		{
		    (*sRect).left = (*sRect).left + sScrollExtent->cx;
		    (*sRect).right = (*sRect).right + sScrollExtent->cx;
		    (*sRect).top = (*sRect).top + sScrollExtent->cy;
		    (*sRect).bottom = (*sRect).bottom + sScrollExtent->cy;
			return (int)0;
		}
		
		///<summary>Liefert Eigenschaften an die ActiveX-Komponente</summary>
		///<returns>Ergebnis; E_* bei Fehler</returns> 
		///<remarks>Ambient-Eigenschaften</remarks>
		[VO_OVERRIDE] 
		public override int OnAmbients_Invoke(int nDISPID, cGUID* sRID, uint nLCID, ushort wFlags, _winDISPPARAMS* sDispParams, _winVARIANTARG* sVarResult, _winEXCEPINFO* sExcepInfo, uint* pArgErr)
		{
			if (!CalvaVex_Classmate_Ole.Functions.IsEqualGUID(sRID, CalvaVex_Classmate_Ole.Functions.GUID_NULL))
				return -2147024809; 

			if (((uint)DISPATCH.PROPERTYGET & wFlags) != (uint)DISPATCH.PROPERTYGET || (IntPtr)sVarResult == IntPtr.Zero)
				return -2147352573; 
			

			CalvaVex_Classmate_Ole.Functions.VariantInit(sVarResult);
			//Default: VT_BOOL 
			sVarResult->vt = (ushort)VTYPE.BOOL;
			//Default: Keiner Unterstützt
			
			if (nDISPID == (int)DISPID_AMBIENT.BACKCOLOR)
			{
				if (oOwner == null || oOwner.BackgroundColor == null)
					return -2147352573; 

				sVarResult->uVariant.lVal = (int)oOwner.BackgroundColor.ColorRef;
				sVarResult->vt = (ushort)VTYPE.LONG;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}
			//Font nicht notwendig
			else if(nDISPID == (int)DISPID_AMBIENT.FONT)
			{
				return -2147352573; 
			}
			else if(nDISPID == (int)DISPID_AMBIENT.FORECOLOR)
				return -2147352573; 
			

			//erfragen des Benutzerkontext für das Objekt
			else if(nDISPID == (int)DISPID_AMBIENT.LOCALEID)
			{
				sVarResult->uVariant.lVal = this.nLCID;
				sVarResult->vt = (ushort)VTYPE.LONG;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}

			//Design-Modus
			else if(nDISPID == (int)DISPID_AMBIENT.USERMODE)
			{
				sVarResult->uVariant.@bool = CalvaVex_Classmate_Ole.Functions.lDesignMode ? (short)VARIANT_BOOL.VFALSE :(short)VARIANT_BOOL.VTRUE;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}
			//nicht verwendet
			else if(nDISPID == (int)DISPID_AMBIENT.UIDEAD)
				return -2147352573; 
			

			else if(nDISPID == (int)DISPID_AMBIENT.SUPPORTSMNEMONICS)
			{
				sVarResult->uVariant.@bool = (short)VARIANT_BOOL.VTRUE;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}
			//Griffe nur im Design-Modus
			else if(nDISPID == (int)DISPID_AMBIENT.SHOWGRABHANDLES)
			{
				sVarResult->uVariant.@bool = CalvaVex_Classmate_Ole.Functions.lDesignMode ? (short)VARIANT_BOOL.VTRUE : (short)VARIANT_BOOL.VFALSE;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}
			else if(nDISPID == (int)DISPID_AMBIENT.SHOWHATCHING)
			{
				sVarResult->uVariant.@bool = lShowHatching ? (short)VARIANT_BOOL.VTRUE : (short)VARIANT_BOOL.VFALSE;
				return CalvaVex_Classmate_Ole.Functions.S_OK;
			}


			//nicht unterstützt
			return -2147352573;
		}

		///<summary>IOleControlSite nicht implementiert</summary> 
		///<remarks>IOleControlSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleControlSite_GetExtendedControl(void** poIDispatch)
		{
			*poIDispatch = null;
			return CalvaVex_Classmate_Ole.Functions.E_NOTIMPL;
		}
		
		///<summary>Abfrage, ob das Objekt InsideOut ist</summary> 
		[VO_OVERRIDE] 
		public override bool IsInsideOut
		{
			get
			{
				return (nMiscFlags & CalvaVex_Classmate_Ole.Functions.OLEMISC_INSIDEOUT) == CalvaVex_Classmate_Ole.Functions.OLEMISC_INSIDEOUT;
			}
		}

		///<summary>Wird aufgerufen, in Zusammenarbeit mit ActiveX-Komponenten</summary> 
		///<remarks>IOleControlSite Interface</remarks>
		[VO_OVERRIDE] 
		public override int OnIOleControlSite_LockInPlaceActive(bool lLock)
		{
			if (lLock) 
				nInPlaceActiveLocks++;
			
			else 
			{
				if (nInPlaceActiveLocks > 0) 
					nInPlaceActiveLocks--;
				
				if (nInPlaceActiveLocks == 0 && lPendingDeactivate) 
					Deactivate(true);
			}
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}
		
		[VO_OVERRIDE] 
		public override int OnIOleControlSite_TranslateAccelerator(_winMSG* sMsg, uint nModifiers)
		{
			return CalvaVex_Classmate_Ole.Functions.E_NOTIMPL;
		}

		///<summary>Wird aufgerufen, wenn OLE-Eigenschaften (Eigenschaften vom OLE-Objekt) geändert werden</summary>
		[VO_OVERRIDE] 
		public override int OnIPropertyNotifySink_OnRequestEdit(int nDispID)
		{
			return 0;
		}
		
		///<summary>Objekt als Embedded-Objekt in Clipboard speichern</summary>
		[VO_OVERRIDE] 
		public override bool _CopyEmbeddedObject(cCBDataObject oDataObject)
		{
			return false;
		}
		
		///<summary>Objekt als Linked-Objekt in Clipboard speichern</summary>
		[VO_OVERRIDE] 
		public override bool _CopyLinkedObject(void* oIDataObject, void** pFE, _winPOINT* sPoint)
		{
			return false;
		}
		
		///<summary>Ausgewähltes Objektmenü post-prozessieren</summary>
		[VO_OVERRIDE] 
		public override void _ProcessObjectMenuCommand(cEvent oEvent)
		{
			int nCommand = VulcanRTFuncs.Functions.LoWord(oEvent.wParam);
			if ((uint)nCommand == (uint)IDMENU.CONVERTMENU)
				return;
			
			DoVerb(nCommand - cOleSite.OLEVERB - 1, (cEvent)null, null);
		}		

		
		///<summary>Wird aufgerufen um die Inplace-Aktivität dieses Objektes abzufragen</summary>
		///<value>true/false</value>
		///<returns>true/false</returns> 
		[VO_OVERRIDE] 
		public override bool IsInPlaceActive
		{
			get
			{
				return lInPlaceActive;
			}
		}
		
		///<summary>Wird aufgerufen um die Inplace-Aktivität dieses Objektes auf True/False zu setzen</summary> 
		[VO_OVERRIDE] 
		public override bool AllowInPlaceActivation
		{
			get
			{
				return lAllowInplaceActivation;
			}
			set
			{
				lAllowInplaceActivation = value;
			}
		}
		
		///<summary>Setzt lDateTime</summary>
		///<value>true/false</value>
		[VO_OVERRIDE] 
		public override bool DateTime
		{
			get
			{
				return lDateTime;
			}
			set
			{
				lDateTime = value;
			}
		}
		
		///<summary>Abfrage ob das Objekt modifiziert wurde;</summary>
		///<value>true/false</value>
		///<returns>true/false</returns> 
		[VO_OVERRIDE] 
		public override bool IsDirty
		{
			get
			{
				return lDirty;
			}
		}
		
		///<summary>Abfrage ob das Objekt ein Link ist;</summary>
		///<value>true/false</value>
		///<returns>true/false</returns> 
		[VO_OVERRIDE] 
		public override bool IsLink
		{
			get
			{
				return lLink;
			}
		}
		
		///<summary>Abfrage ob das Objekt geöffnet wurde;</summary>
		///<value>true/false</value>
		///<returns>true/false</returns> 
		[VO_OVERRIDE] 
		public override bool IsOpen
		{
			get
			{
				return lOpen;
			}
		}

		///<summary>Abfrage ob das Objekt statisch ist;</summary>
		///<value>true/false</value>
		///<returns>true/false</returns> 
		[VO_OVERRIDE] 
		public override bool IsStatic
		{
			get
			{
				return lStatic;
			}
		}
		
		///<summary>Setzt lModified</summary>
		///<value>true/false</value>
		[VO_OVERRIDE] 
		public override bool Modified
		{
			get
			{
				return lModified;
			}
			set
			{
				lModified = value;
			}
		}
		
		
		///<summary>cObjectName setzen</summary>
		///<value>szObjektName</value>
		///<returns>cObjectName</returns> 
		[VO_OVERRIDE] 
		public override string ObjectName
		{
			get
			{
				return cObjectName;
			}
			set
			{
				cObjectName = value;
			}
		}

		///<summary>Fenster zur cOleSite</summary>
		///<value>Owner-cWindow</value>
		///<returns>oOwner</returns> 
		[VO_OVERRIDE] 
		public override cWindow Parent
		{
			get
			{
				return oOwner;
			}
		}
		
		///<summary>Wird nicht unterstützt</summary>
		///<returns>false</returns> 
		[VO_OVERRIDE] 
		public override bool Paste()
		{
			return false;
		}
		
		///<summary>lässt den BoundingBox neu zeichnen</summary>
		///<returns>true</returns> 
		[VO_OVERRIDE] 
		public override bool Repaint()
		{
			if (lVisible) 
			{
				oOwner.RepaintBoundingBox(this.BoundingBox);
			}
			return true;
		}
		
		///<summary>ermöglicht den Rahmen um das OLE-Objekt anzuzeigen oder auszublenden</summary>
		///<value>lBorder</value>
		[VO_OVERRIDE] 
		public override bool ShowBorder
		{
			get
			{
				return lBorder;
			}
			set
			{
				lBorder = value;
			}
		}
		
		///<summary>Schraffierung um die cOleSite; Abfrage des Wertes lHatche</summary>
		///<returns>lShowHatching</returns> 
		[VO_OVERRIDE] 
		public override bool ShowHatching
		{
			get
			{
				return lShowHatching;
			}
		}
		
		///<summary>Anzeige des Objektmenü</summary>
		///<value>lShowObjekt</value>
		[VO_OVERRIDE] 
		public override bool ShowObjectMenu
		{
			get
			{
				return lShowObjectMenu;
			}
			set
			{
				lShowObjectMenu = value;
			}
		}

		///<summary>Ausblendung der cOleSite</summary>
		///<value>lVisible</value> 
		[VO_OVERRIDE] 
		public override bool Visible
		{
			get
			{
				return lVisible;
			}
		}
		
		///<summary>Wird zum Zugriff auf das mit einem OLE-Objekt verbundenen IStorage benötigt</summary> 
		///<seealso cref="xIStorage">xIStorage</seealso>
		///<returns>pIStorage</returns>
		[VO_OVERRIDE] 
		public override xIStorage objIStorage
		{
			get
			{
				return (xIStorage)Marshal.GetTypedObjectForIUnknown((IntPtr)pIStorage, typeof(xIStorage));
			}
		}
		
		///<summary>Wird zum Zugriff auf das mit einem OLE-Objekt verbundenen IOleObject benötigt</summary> 
		///<seealso cref="xIOleObject">xIOleObject</seealso>
		///<returns>pIOleObject</returns>
		[VO_OVERRIDE] 
		public override xIOleObject objIOleObject
		{
			get
			{
				return (xIOleObject)Marshal.GetTypedObjectForIUnknown((IntPtr)pIOleObject , typeof(xIOleObject));
			}
		}
		
		///<summary>Wird zum Zugriff auf das mit einem OLE-Objekt verbundenen IViewObject benötigt</summary> 
		///<seealso cref="xIViewObject2">xIViewObject</seealso>
		///<returns>pIViewObject</returns>
		[VO_OVERRIDE] 
		public override xIViewObject2 objIViewObject
		{
			get
			{
				return (xIViewObject2)Marshal.GetTypedObjectForIUnknown((IntPtr)pIViewObject , typeof(xIViewObject2));
			}
		}
		
		///<summary>Wird zum Zugriff auf das mit einem OLE-Objekt verbundenen IOleInPlaceObject benötigt</summary> 
		///<seealso cref="xIOleInPlaceObject">xIOleInPlaceObject</seealso>
		///<returns>pIOleInPlaceObject</returns>
		[VO_OVERRIDE] 
		public override xIOleInPlaceObject objIOleInPlaceObject
		{
			get
			{
				return (xIOleInPlaceObject)Marshal.GetTypedObjectForIUnknown((IntPtr)pIOleInPlaceObject , typeof(xIOleInPlaceObject));
			}
		}
		[VO_OVERRIDE] 
		public override xIOleControl objIOleControl
		{
			get
			{
 				return (xIOleControl)Marshal.GetTypedObjectForIUnknown(pIOleControl , typeof(xIOleControl));
			}
		}
	}
}
