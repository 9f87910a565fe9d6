namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>Wrapper class for a Win32 radio button ("Button", BS_AUTORADIOBUTTON): a click presses it and
	/// releases the other radio buttons of its group.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cRadioButton : cPushButton
	{
		private const uint BM_GETCHECK = 0x00F0;
		private const uint BM_SETCHECK = 0x00F1;
		private const int BST_CHECKED = 1;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cRadioButton(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "BUTTON"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010009u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | BS_AUTORADIOBUTTON
		}

		public virtual bool Pressed
		{
			get { return SendMessage(BM_GETCHECK, 0, 0) == BST_CHECKED; }
			set { SendMessage(BM_SETCHECK, value ? BST_CHECKED : 0, 0); }
		}
	}
}
