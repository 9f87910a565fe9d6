/*
 * Owns an unmanaged page-setup block that the constructor allocates and zeroes, with its size
 * field set. Show fills in the owner window, runs PageSetupDlg and records the extended error on
 * failure. The properties read and write the block's fields, and setting Margins or MinMargins
 * also ORs a flag bit into Flags. _FreeHandles releases the device-mode and device-name handles in
 * the block, and Destroy frees the block itself. _FreeHandles therefore has to run before Destroy,
 * because it reads through sPS.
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
	public class cPageSetupDialog : cCommonDialog
	{
		protected unsafe _winPAGESETUPDLG* sPS;

		/// <summary>cPageSetupDialog([oOwner]): the page setup dialog (PageSetupDlg); Show answers whether the user chose OK.</summary>
		public unsafe cPageSetupDialog(params __Usual[] args)
		{
			if (args != null && args.Length > 0)
			{
				// If the first argument is a cWindow it becomes the owner; anything else leaves
				// oParent null.
				this.oParent = __Usual.ToObject(args[0]) as cWindow;
			}
			// The block is zeroed so every pointer and handle starts null, which the null checks
			// in _FreeHandles rely on.
			this.sPS = (_winPAGESETUPDLG*)Marshal.AllocHGlobal(sizeof(_winPAGESETUPDLG));
			*this.sPS = default(_winPAGESETUPDLG);
			this.sPS->lStructSize = (uint)sizeof(_winPAGESETUPDLG);
		}

		public override unsafe bool Show(int nShowState)
		{
			// The owner handle is read at each Show, so a parent set later is used. With no
			// parent, the owner is null.
			this.sPS->hwndOwner = this.oParent == null ? null : this.oParent.Handle();
			bool lOk = VeltaTro.Functions.PageSetupDlg(this.sPS);
			// Error is reset to 0 on success, so it never reports a code from an earlier Show.
			this.nError = lOk ? 0u : VeltaTro.Functions.CommDlgExtendedError();
			return lOk;
		}

		/// <summary>Frees the DEVMODE and DEVNAMES the dialog holds.</summary>
		public virtual unsafe void _FreeHandles()
		{
			// Each handle is nulled after GlobalFree, so a repeat call frees nothing twice.
			if (this.sPS->hDevMode != null)
			{
				VeltaTro.Functions.GlobalFree(this.sPS->hDevMode);
				this.sPS->hDevMode = null;
			}
			if (this.sPS->hDevNames != null)
			{
				VeltaTro.Functions.GlobalFree(this.sPS->hDevNames);
				this.sPS->hDevNames = null;
			}
		}

		public override unsafe bool Destroy()
		{
			// The block is freed once and the pointer nulled, so a later Destroy from the
			// finalizer skips it. Handles inside the block are not released here.
			if (this.sPS != null)
			{
				Marshal.FreeHGlobal((IntPtr)this.sPS);
				this.sPS = null;
			}
			return base.Destroy();
		}

		public virtual unsafe uint Flags
		{
			get
			{
				return ((_winPAGESETUPDLG*)this.sPS)->Flags;
			}
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->Flags = value;
			}
		}

		public virtual unsafe void* hDevMode
		{
			get
			{
				return ((_winPAGESETUPDLG*)this.sPS)->hDevMode;
			}
			// Setting the handle replaces it without freeing the previous one, which stays the
			// caller's to release.
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->hDevMode = value;
			}
		}

		public virtual unsafe void* hDevNames
		{
			get
			{
				return ((_winPAGESETUPDLG*)this.sPS)->hDevNames;
			}
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->hDevNames = value;
			}
		}

		public virtual unsafe cBoundingBox Margins
		{
			get
			{
				cBoundingBox aBox = new cBoundingBox();
				// The margins are copied field by field into a new cBoundingBox, so changing the
				// returned box leaves the block untouched.
				aBox.Left = ((_winPAGESETUPDLG*)this.sPS)->rtMargin.left;
				aBox.Top = ((_winPAGESETUPDLG*)this.sPS)->rtMargin.top;
				aBox.Right = ((_winPAGESETUPDLG*)this.sPS)->rtMargin.right;
				aBox.Bottom = ((_winPAGESETUPDLG*)this.sPS)->rtMargin.bottom;
				return aBox;
			}
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->rtMargin.left = value.Left;
				((_winPAGESETUPDLG*)this.sPS)->rtMargin.top = value.Top;
				((_winPAGESETUPDLG*)this.sPS)->rtMargin.right = value.Right;
				((_winPAGESETUPDLG*)this.sPS)->rtMargin.bottom = value.Bottom;
				this.Flags = this.Flags | 2u;
			}
		}

		public virtual unsafe cBoundingBox MinMargins
		{
			get
			{
				cBoundingBox aBox = new cBoundingBox();
				aBox.Left = ((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.left;
				aBox.Top = ((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.top;
				aBox.Right = ((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.right;
				aBox.Bottom = ((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.bottom;
				return aBox;
			}
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.left = value.Left;
				((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.top = value.Top;
				((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.right = value.Right;
				((_winPAGESETUPDLG*)this.sPS)->rtMinMargin.bottom = value.Bottom;
				this.Flags = this.Flags | 1u;
			}
		}

		public virtual unsafe cDimension PaperSize
		{
			get
			{
				// The paper size passes through unchanged, in the block's own units.
				return new cDimension(((_winPAGESETUPDLG*)this.sPS)->ptPaperSize.x, ((_winPAGESETUPDLG*)this.sPS)->ptPaperSize.y);
			}
			set
			{
				((_winPAGESETUPDLG*)this.sPS)->ptPaperSize.x = value.Width;
				((_winPAGESETUPDLG*)this.sPS)->ptPaperSize.y = value.Height;
			}
		}
	}
}
