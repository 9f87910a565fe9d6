namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>An animation control ("SysAnimate32", ACS_CENTER | ACS_TRANSPARENT), as the print message
	/// dialog shows one.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cAnimationControl : cControl
	{
		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cAnimationControl(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "SysAnimate32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000003u; }   // WS_CHILD | WS_VISIBLE | ACS_CENTER | ACS_TRANSPARENT
		}
	}
}
