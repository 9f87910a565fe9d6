namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>A small button showing an icon, with a tool tip text; pressed (toggled) when it is created
	/// with BS_PUSHLIKE | BS_AUTOCHECKBOX.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cSpeedButton : cRadioButton
	{
		protected string cToolTipText = "";

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cSpeedButton(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "BUTTON"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000000u; }   // WS_CHILD | WS_VISIBLE | BS_PUSHBUTTON
		}

		/// <summary>A click runs the owner's method named after the button, also when it toggles.</summary>
		public override bool IsPushButton
		{
			get { return true; }
		}

		public virtual string ToolTipText
		{
			get { return cToolTipText; }
			set { cToolTipText = value; }
		}
	}
}
