namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>Wrapper class for a Win32 check box ("Button", BS_AUTOCHECKBOX).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cCheckBox : cPushButton
	{
		private const uint BM_GETCHECK = 0x00F0;
		private const uint BM_SETCHECK = 0x00F1;
		private const int BST_CHECKED = 1;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cCheckBox(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "BUTTON"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010003u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | BS_AUTOCHECKBOX
		}

		// the state kept when the window is gone (a dialog's values are read after its modal loop destroyed it)
		protected bool lKeptCheck;

		public virtual unsafe bool Checked
		{
			get { return VeltaTro.Functions.IsWindow((void*)hWnd) ? (lKeptCheck = SendMessage(BM_GETCHECK, 0, 0) == BST_CHECKED) : lKeptCheck; }
			set { lKeptCheck = value; SendMessage(BM_SETCHECK, value ? BST_CHECKED : 0, 0); }
		}

		public override int OnDestroy(cEvent oEvent)
		{
			bool l = Checked;
			return base.OnDestroy(oEvent);
		}
	}
}
