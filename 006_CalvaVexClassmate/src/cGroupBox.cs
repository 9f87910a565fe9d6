namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>Wrapper class for a Win32 group box ("Button", BS_GROUPBOX).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cGroupBox : cTextControl
	{
		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cGroupBox(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "BUTTON"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000007u; }   // WS_CHILD | WS_VISIBLE | BS_GROUPBOX
		}
	}
}
