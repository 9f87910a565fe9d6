/*
 * Properties over the choose-font block sCF. Font is only stored in oFont. Color, PointSize,
 * PrinterDC and SizeRange write straight into the block. Color and SizeRange also OR a flag bit
 * into Flags, adding it without clearing the flags already set.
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
	public partial class cFontDialog : cCommonDialog
	{
		protected unsafe _winCHOOSEFONT* sCF;

		protected cFont oFont;

		public virtual cFont Font
		{
			get
			{
				return this.oFont;
			}
			set
			{
				this.oFont = value;
			}
		}

		public virtual unsafe cColor Color
		{
			get
			{
				return new cColor(((_winCHOOSEFONT*)this.sCF)->rgbColors);
			}
			set
			{
				((_winCHOOSEFONT*)this.sCF)->rgbColors = value.ColorRef;
				this.Flags = this.Flags | 256u;
			}
		}

		public virtual unsafe uint Flags
		{
			get
			{
				return ((_winCHOOSEFONT*)this.sCF)->Flags;
			}
			set
			{
				((_winCHOOSEFONT*)this.sCF)->Flags = value;
			}
		}

		public virtual unsafe __VOFloat PointSize
		{
			get
			{
				// The block holds tenths of a point: 125 reads as 12.5, and setting 12.5 stores
				// 125, rounded to the nearest tenth.
				return (__VOFloat)((_winCHOOSEFONT*)this.sCF)->iPointSize / new __VOFloat(10.0, 0, 1);
			}
			set
			{
				((_winCHOOSEFONT*)this.sCF)->iPointSize = (int)Round(value * new __VOFloat(10.0, 0, 1), 0);
			}
		}

		public virtual unsafe void* PrinterDC
		{
			set
			{
				((_winCHOOSEFONT*)this.sCF)->hDC = value;
			}
		}

		public virtual unsafe cRange SizeRange
		{
			set
			{
				((_winCHOOSEFONT*)this.sCF)->nSizeMin = value.Min;
				((_winCHOOSEFONT*)this.sCF)->nSizeMax = value.Max;
				this.Flags = this.Flags | 8192u;
			}
		}
	}
}
