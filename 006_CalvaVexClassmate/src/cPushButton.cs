namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>Wrapper class for a Win32 push button ("Button", BS_PUSHBUTTON). A click reaches the owner's
	/// OnControlClick (cTextControl._ProcessCommandMsg).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPushButton : cTextControl
	{
		private const uint BM_SETIMAGE = 0x00F7;
		private const int IMAGE_ICON = 1;

		protected cIcon oIcon;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cPushButton(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "BUTTON"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010000u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | BS_PUSHBUTTON
		}

		/// <summary>The icon shown on the button.</summary>
		public virtual unsafe cIcon Icon
		{
			get
			{
				return oIcon;
			}
			set
			{
				oIcon = value;
				SendMessage(BM_SETIMAGE, IMAGE_ICON, value == null ? 0 : (int)(IntPtr)value.Handle());
			}
		}
	}
}
