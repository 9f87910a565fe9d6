/*
 * Wraps the folder-browse dialog's BROWSEINFO block. Directory keeps the wanted folder and selects
 * it at once if a window handle already exists. Dispatch selects the stored folder on message 1.
 * On message 2 it shows, as status text, the path of the item in lParam. Dispatch always returns
 * 0.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public partial class cBrowseFolderDialog : cCommonDialog
	{
		protected unsafe _winBROWSEINFO* sBI;

		protected string cDirectory;

		public virtual string Directory
		{
			get
			{
				return this.cDirectory;
			}
			set
			{
				this.cDirectory = value;
				if (!(this.hWnd == IntPtr.Zero))
				{
					this._SetSelectedDirectory(value);
				}
			}
		}


		public override unsafe int Dispatch(cEvent oEvent)
		{
			if (oEvent.uMsg == 1u)
			{
				this._SetSelectedDirectory(this.cDirectory);
			}
			else
			{
				if (oEvent.uMsg == 2u)
				{
					this._SetStatusText(this._GetPathFromIDList(oEvent.lParam));
				}
			}
			return 0;
		}

		public virtual unsafe uint Flags
		{
			set
			{
				((_winBROWSEINFO*)this.sBI)->ulFlags = value;
			}
		}
	}
}
