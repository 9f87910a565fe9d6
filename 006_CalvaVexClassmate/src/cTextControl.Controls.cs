namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using RT = VulcanRTFuncs.Functions;

	/// <summary>cTextControl: its constructor (oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle; a "Static"
	/// unless a subclass names another class) and the selection of an edit-like control.</summary>
	public partial class cTextControl
	{
		private const uint EM_GETSEL = 0x00B0;
		private const uint EM_SETSEL = 0x00B1;

		public cTextControl(params __Usual[] args) : base(args)
		{
		}

		/// <summary>The selected characters (Start: first, Finish: after the last).</summary>
		public virtual cSelection Selection
		{
			get
			{
				uint nSel = (uint)SendMessage(EM_GETSEL, 0, 0);
				return new cSelection(new __Usual[] { (int)RT.LoWord(nSel), (int)RT.HiWord(nSel) });
			}
			set
			{
				SendMessage(EM_SETSEL, value.Start, value.Finish);
			}
		}
	}
}
