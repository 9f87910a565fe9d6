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
