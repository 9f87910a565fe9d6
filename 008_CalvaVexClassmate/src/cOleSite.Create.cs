using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	///<summary>cOleSite: creating the OLE object of a site, its verbs, saving, deactivating, its position</summary>
	public unsafe partial class cOleSite
	{
		///<summary>First command id of the object's verbs in the object menu (verb n has OLEVERB + 1 + n)</summary>
		public const int OLEVERB = 0x7000;

		///<summary>A site in the window oOwner, at oBoundingBox (else empty); the object is created by CreateEmbedding</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "oBoundingBox" })]
		public cOleSite(params __Usual[] args)
		{
			if (args != null && args.Length > 0 && VulcanRTFuncs.Functions.IsObject(args[0]))
				oOwner = (cWindow)__Usual.ToObject(args[0]);
			sRect = (_winRECT*)Marshal.AllocHGlobal(sizeof(_winRECT));
			*sRect = default(_winRECT);
			if (args != null && args.Length > 1 && VulcanRTFuncs.Functions.IsObject(args[1]))
			{
				cBoundingBox oBox = (cBoundingBox)__Usual.ToObject(args[1]);
				sRect->left = oBox.Left;
				sRect->top = oBox.Top;
				sRect->right = oBox.Right;
				sRect->bottom = oBox.Bottom;
			}
			nDrawAspect = CalvaVex_Classmate_Ole.Functions.DVASPECT_CONTENT;
			lVisible = true;
			lBorder = true;
			lAllowInplaceActivation = true;
			cObjectName = "";
		}

		~cOleSite()
		{
			if (sRect != null)
			{
				Marshal.FreeHGlobal((IntPtr)sRect);
				sRect = null;
			}
		}

		///<summary>Creates a new embedded object of the class cProgID (e.g. "Word.Document") in the site</summary>
		///<returns>true if the object was created; otherwise false, with the HRESULT in Error and its text in ErrorText</returns>
		public virtual bool CreateEmbedding(string cProgID)
		{
			cGUID sClsid;
			nError = VeltaTro.Functions.CLSIDFromProgID(cProgID, &sClsid);
			if (CalvaVex_Classmate_Ole.Functions.OLEFailed(nError))
				return false;

			cGUID sIID = CalvaVex_Classmate_Ole.Functions.IID_IOleObject;
			void* pObject = null;
			nError = VeltaTro.Functions.OleCreate(&sClsid, &sIID, CalvaVex_Classmate_Ole.Functions.OLERENDER_DRAW, null, null, pIStorage, &pObject);
			if (CalvaVex_Classmate_Ole.Functions.OLEFailed(nError))
				return false;

			pIOleObject = pObject;
			oAxGuid = (cGUID*)Marshal.AllocHGlobal(sizeof(cGUID));
			*oAxGuid = sClsid;
			lDirty = true;
			return true;
		}

		///<summary>Runs the verb nVerb of the object (OLEIVERB_* or an index of its verb list)</summary>
		public virtual bool DoVerb(int nVerb, cEvent oEvent, cWindow oParent)
		{
			if (pIOleObject == null)
			{
				nError = CalvaVex_Classmate_Ole.Functions.E_FAIL;
				return false;
			}
			cWindow oWnd = oParent ?? oOwner;
			nError = objIOleObject.DoVerb(nVerb, null, null, 0, oWnd == null ? null : oWnd.Handle(0u), sRect);
			return CalvaVex_Classmate_Ole.Functions.OLESuccess(nError);
		}

		///<summary>Ends the in-place activity of the object; while it is locked in-place active, it is ended when the lock goes</summary>
		public virtual bool Deactivate(bool lNow)
		{
			if (!lInPlaceActive)
				return true;
			if (nInPlaceActiveLocks > 0 && !lNow)
			{
				lPendingDeactivate = true;
				return false;
			}
			if (pIOleInPlaceObject != null)
				nError = objIOleInPlaceObject.InPlaceDeactivate();
			lInPlaceActive = false;
			lPendingDeactivate = false;
			return true;
		}

		///<summary>Saves the object into its storage (IOleClientSite::SaveObject)</summary>
		public virtual bool Save()
		{
			if (pIOleObject == null || pIStorage == null)
				return false;
			IntPtr pPersist;
			Guid sIID_IPersistStorage = new Guid("0000010A-0000-0000-C000-000000000046");
			nError = Marshal.QueryInterface((IntPtr)pIOleObject, ref sIID_IPersistStorage, out pPersist);
			if (CalvaVex_Classmate_Ole.Functions.OLEFailed(nError))
				return false;
			nError = VeltaTro.Functions.OleSave((void*)pPersist, pIStorage, true);
			Marshal.Release(pPersist);
			if (CalvaVex_Classmate_Ole.Functions.OLEFailed(nError))
				return false;
			lDirty = false;
			return true;
		}

		///<summary>Appends the object menu to oMenu: the object's primary verb (command OLEVERB + 1) and Convert...
		///(after a separator if lSeparator); a site without an object has none</summary>
		public virtual bool _AddObjectMenu(cPopupMenu oMenu, bool lSeparator)
		{
			if (pIOleObject == null || oMenu == null)
				return false;
			if (lSeparator)
				oMenu.AddItem(new cMenuItem { Type = 0x800u });          // MFT_SEPARATOR
			return oMenu.AddItem(new cMenuItem { MenuID = (uint)(OLEVERB + 1), Caption = "&Edit" })
				&& oMenu.AddItem(new cMenuItem { MenuID = (uint)IDMENU.CONVERTMENU, Caption = "Con&vert..." });
		}

		///<summary>The object moved (IOleInPlaceSite::OnPosRectChange): the site takes the new rectangle</summary>
		[VO_OVERRIDE]
		public override int OnIOleInPlaceSite_OnPosRectChange(_winRECT* sPosRect)
		{
			bool lMoved = sRect->left != sPosRect->left || sRect->top != sPosRect->top || sRect->right != sPosRect->right || sRect->bottom != sPosRect->bottom;
			*sRect = *sPosRect;
			if (pIOleInPlaceObject != null)
				nError = objIOleInPlaceObject.SetObjectRects(sRect, sRect);
			if (lMoved && oOwner != null)
				Repaint();
			return CalvaVex_Classmate_Ole.Functions.S_OK;
		}
	}
}
