namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>A control showing a bitmap ("Static", SS_BITMAP).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cBitmapControl : cControl
	{
		private const uint STM_SETIMAGE = 0x0172;
		private const int IMAGE_BITMAP = 0;

		protected cBitmap oBitmap;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cBitmapControl(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "STATIC"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x5000000Eu; }   // WS_CHILD | WS_VISIBLE | SS_BITMAP
		}

		/// <summary>The bitmap shown.</summary>
		public virtual unsafe cBitmap Bitmap
		{
			get
			{
				return oBitmap;
			}
			set
			{
				oBitmap = value;
				SendMessage(STM_SETIMAGE, IMAGE_BITMAP, value == null ? 0 : (int)(IntPtr)value.Handle());
			}
		}
	}
}
