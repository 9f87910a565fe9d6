namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>A brush to fill with: one of the stock brushes (GetStockObject), which is never deleted.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cBrush
	{
		protected void* hBrush;

		/// <summary>cBrush([nStockBrush]): WHITE_BRUSH unless another stock brush is named.</summary>
		public cBrush(params __Usual[] args)
		{
			hBrush = VeltaTro.Functions.GetStockObject(args != null && args.Length > 0 ? (int)args[0] : 0);
		}

		public virtual void* Handle()
		{
			return hBrush;
		}
	}
}
