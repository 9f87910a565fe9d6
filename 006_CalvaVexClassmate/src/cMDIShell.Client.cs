using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	public partial class cMDIShell
	{
		protected cMDIClient oClient;

		/// <summary>An MDI frame window (hidden until Show) with its MDI client window, in which the
		/// cMDIChild windows made with this shell as owner live.</summary>
		public unsafe cMDIShell(params __Usual[] args) : base(args)
		{
			_CreateWindow(0u, CalvaVex_Classmate_Gui.Functions.__WindowClassName, "", 0x00CF0000u | 0x02000000u,   // WS_OVERLAPPEDWINDOW | WS_CLIPCHILDREN
				unchecked((int)0x80000000), 0, unchecked((int)0x80000000), 0, (void*)this.ParenthWnd, null);
			this.oClient = new cMDIClient(this);
			this.hWndClient = this.oClient.Handle(0);
			this.AlignControls();
		}

		/// <summary>The MDI child windows, in creation order.</summary>
		public virtual unsafe Vulcan.__Array MDIChildren
		{
			get
			{
				Vulcan.__Array aChildren = VulcanRTFuncs.Functions.ArrayNew();
				for (void* h = VeltaTro.Functions.GetWindow(this.hWndClient, 5u /*GW_CHILD*/); h != null; h = VeltaTro.Functions.GetWindow(h, 2u /*GW_HWNDNEXT*/))
				{
					cWindow oChild = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)h);
					if (oChild is cMDIChild)
					{
						VulcanRTFuncs.Functions.AAdd(aChildren, (__Usual)oChild);
					}
				}
				return aChildren;
			}
		}

		/// <summary>The toolbar and status bar take their place; the MDI client fills the rest.</summary>
		public override unsafe void AlignControls()
		{
			base.AlignControls();
			if (this.oClient != null && this.hWndClient != null)
			{
				cBoundingBox oBox = this.CanvasArea;
				VeltaTro.Functions.SetWindowPos(this.hWndClient, null, oBox.Left, oBox.Top, oBox.Right - oBox.Left, oBox.Bottom - oBox.Top, 0x0004u | 0x0010u);
			}
		}
	}

	/// <summary>The MDI client window of a shell (class MDICLIENT): it keeps which child is active and
	/// answers the WM_MDI* messages (activate, get active, cascade, tile, arrange, destroy, next).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cMDIClient : cControl
	{
		protected void* hActive;

		public cMDIClient(cMDIShell oShell) : base((__Usual)oShell, (__Usual)0xFF00, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)(0x52000000 | 0x04000000))
		{
		}

		protected override string _ClassName
		{
			get { return "MDICLIENT"; }
		}

		public override int Dispatch(cEvent oEvent)
		{
			switch (oEvent.uMsg)
			{
			case 0x0222:                // WM_MDIACTIVATE
				_Activate((void*)(IntPtr)oEvent.wParam);
				return 0;
			case 0x0229:                // WM_MDIGETACTIVE
				if (hActive != null && !VeltaTro.Functions.IsWindow(hActive))
				{
					hActive = null;                 // the active child is gone: the next one takes its place
					_Activate(_Next(null));
				}
				return (int)(IntPtr)hActive;
			case 0x0221:                // WM_MDIDESTROY: the next child becomes the active one first
				if ((void*)(IntPtr)oEvent.wParam == hActive)
				{
					_Activate(_Next(hActive));
				}
				VeltaTro.Functions.DestroyWindow((void*)(IntPtr)oEvent.wParam);
				return 0;
			case 0x0224:                // WM_MDINEXT
				_Activate(_Next(hActive));
				return 0;
			case 0x0227:                // WM_MDICASCADE
				return _Arrange(true);
			case 0x0226:                // WM_MDITILE (MDITILE_HORIZONTAL: one above the other)
				return _Arrange(false, (oEvent.wParam & 1u) != 0);
			case 0x0228:                // WM_MDIICONARRANGE
				return _Arrange(false);
			case 0x0210:                // WM_PARENTNOTIFY: a child is destroyed, another becomes active
				if ((oEvent.wParam & 0xFFFFu) == 2u && (void*)(IntPtr)oEvent.lParam == hActive)
				{
					hActive = null;
					_Activate(_Next((void*)(IntPtr)oEvent.lParam));
				}
				return 0;
			}
			return base.Dispatch(oEvent);
		}

		/// <summary>The child after h (or the first), skipping h itself.</summary>
		protected virtual void* _Next(void* h)
		{
			void* hFirst = null;
			bool lAfter = h == null;
			for (void* k = VeltaTro.Functions.GetWindow((void*)hWnd, 5u); k != null; k = VeltaTro.Functions.GetWindow(k, 2u))
			{
				if (k == h) { lAfter = true; continue; }
				if (hFirst == null) hFirst = k;
				if (lAfter) return k;
			}
			return hFirst;
		}

		/// <summary>Makes a child the active one: the one before and the new one get WM_MDIACTIVATE
		/// (wParam the window that loses, lParam the one that gains), as Windows sends it.</summary>
		protected virtual void _Activate(void* hNew)
		{
			void* hOld = hActive;
			if (hOld == hNew)
			{
				return;
			}
			hActive = hNew;
			if (hOld != null && VeltaTro.Functions.IsWindow(hOld))
			{
				VeltaTro.Functions.SendMessage(hOld, 0x0222u, (uint)(IntPtr)hOld, (int)(IntPtr)hNew);
			}
			if (hNew != null)
			{
				VeltaTro.Functions.SetWindowPos(hNew, null, 0, 0, 0, 0, 0x0001u | 0x0002u);   // to the top of the z-order
				VeltaTro.Functions.SendMessage(hNew, 0x0222u, (uint)(IntPtr)hOld, (int)(IntPtr)hNew);
			}
		}

		/// <summary>Cascades (each child 24 pixels below and right of the one before, 2/3 of the client)
		/// or tiles (a grid; lHorizontal: with the rows and columns swapped) the children.</summary>
		protected virtual int _Arrange(bool lCascade, bool lHorizontal = false)
		{
			_winRECT r;
			VeltaTro.Functions.GetClientRect((void*)hWnd, &r);
			int n = 0;
			for (void* k = VeltaTro.Functions.GetWindow((void*)hWnd, 5u); k != null; k = VeltaTro.Functions.GetWindow(k, 2u)) n++;
			if (n == 0)
			{
				return 0;
			}
			int nCols = (int)Math.Ceiling(Math.Sqrt(n)), nRows = (n + nCols - 1) / nCols, i = 0;
			if (lHorizontal)
			{
				int nSwap = nCols; nCols = nRows; nRows = nSwap;
			}
			int cx = r.right - r.left, cy = r.bottom - r.top;
			for (void* k = VeltaTro.Functions.GetWindow((void*)hWnd, 5u); k != null; k = VeltaTro.Functions.GetWindow(k, 2u), i++)
			{
				if (lCascade)
				{
					VeltaTro.Functions.SetWindowPos(k, null, i * 24, i * 24, cx * 2 / 3, cy * 2 / 3, 0x0004u | 0x0010u);
				}
				else
				{
					VeltaTro.Functions.SetWindowPos(k, null, (i % nCols) * (cx / nCols), (i / nCols) * (cy / nRows), cx / nCols, cy / nRows, 0x0004u | 0x0010u);
				}
			}
			return 1;
		}
	}
}
