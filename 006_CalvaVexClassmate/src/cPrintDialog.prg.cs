/*
 * Owns an unmanaged print-dialog block that the constructor allocates and zeroes, with one copy
 * and a page range of 1 to 65535. Show sets the owner, runs PrintDlg and keeps the extended error
 * on failure. The properties map straight onto the block's fields. _FreeHandles releases the
 * device-mode and device-name handles and deletes the block's device context. Destroy frees the
 * block only while lAllocPD marks it as allocated by this object.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public class cPrintDialog : cCommonDialog
	{
		protected unsafe _WINPRINTDLG* sPD;

		protected bool lAllocPD;

		/// <summary>cPrintDialog([oOwner]): the print dialog (PrintDlg); Show answers whether the user chose to print.</summary>
		public unsafe cPrintDialog(params __Usual[] args)
		{
			if (args != null && args.Length > 0)
			{
				// If the first argument is a cWindow it becomes the owner; otherwise oParent stays
				// null.
				this.oParent = __Usual.ToObject(args[0]) as cWindow;
			}
			this.sPD = (_WINPRINTDLG*)Marshal.AllocHGlobal(sizeof(_WINPRINTDLG));
			*this.sPD = default(_WINPRINTDLG);
			this.sPD->lStructSize = (uint)sizeof(_WINPRINTDLG);
			this.sPD->nCopies = 1;
			this.sPD->nMinPage = 1;
			this.sPD->nMaxPage = 0xFFFF;
			// Marks the block as owned so Destroy frees it. Destroy clears the mark, so the block
			// cannot be freed twice.
			this.lAllocPD = true;
		}

		public override unsafe bool Show(int nShowState)
		{
			// The owner is read at each Show, so a parent assigned later is used.
			this.sPD->hwndOwner = this.oParent == null ? null : this.oParent.Handle();
			bool lOk = VeltaTro.Functions.PrintDlg(this.sPD);
			// Error is cleared on success and set from the extended error code on failure.
			this.nError = lOk ? 0u : VeltaTro.Functions.CommDlgExtendedError();
			return lOk;
		}

		/// <summary>Frees the DEVMODE and DEVNAMES (and the DC) the dialog holds.</summary>
		public virtual unsafe void _FreeHandles()
		{
			// Each handle is nulled after it is released, so a repeat call releases nothing twice.
			if (this.sPD->hDevMode != null)
			{
				VeltaTro.Functions.GlobalFree(this.sPD->hDevMode);
				this.sPD->hDevMode = null;
			}
			if (this.sPD->hDevNames != null)
			{
				VeltaTro.Functions.GlobalFree(this.sPD->hDevNames);
				this.sPD->hDevNames = null;
			}
			if (this.sPD->hDC != null)
			{
				// The device context is released with DeleteDC, not GlobalFree, because it is a DC
				// rather than global memory.
				VeltaTro.Functions.DeleteDC(this.sPD->hDC);
				this.sPD->hDC = null;
			}
		}

		public override unsafe bool Destroy()
		{
			if (this.lAllocPD && this.sPD != null)
			{
				// Handles in the block are not released here; call _FreeHandles first, while sPD
				// is still valid.
				Marshal.FreeHGlobal((IntPtr)this.sPD);
				this.sPD = null;
				this.lAllocPD = false;
			}
			return base.Destroy();
		}

		public virtual unsafe ushort FromPage
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->nFromPage;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->nFromPage = value;
			}
		}

		public virtual unsafe ushort Copies
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->nCopies;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->nCopies = value;
			}
		}

		public virtual unsafe uint Flags
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->Flags;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->Flags = value;
			}
		}

		public virtual unsafe ushort MaxPage
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->nMaxPage;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->nMaxPage = value;
			}
		}

		public virtual unsafe void* hDevMode
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->hDevMode;
			}
			// Replacing the handle does not free the old one; the caller keeps ownership of it.
			set
			{
				((_WINPRINTDLG*)this.sPD)->hDevMode = value;
			}
		}

		public virtual unsafe void* hDevNames
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->hDevNames;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->hDevNames = value;
			}
		}

		public virtual unsafe ushort MinPage
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->nMinPage;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->nMinPage = value;
			}
		}

		public virtual unsafe ushort ToPage
		{
			get
			{
				return ((_WINPRINTDLG*)this.sPD)->nToPage;
			}
			set
			{
				((_WINPRINTDLG*)this.sPD)->nToPage = value;
			}
		}
	}
}
