namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>A brush to fill with: a solid brush of a colour (a cColor or an RGB value).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cBrush
	{
		protected void* hBrush;

		/// <summary>cBrush(uColor): a solid brush of the colour (white when none is given).</summary>
		public cBrush(params __Usual[] args)
		{
			uint nColor = 0xFFFFFF;
			if (args != null && args.Length > 0)
			{
				object oColor = __Usual.ToObject(args[0]);
				nColor = oColor is cColor ? ((cColor)oColor).ColorRef : (uint)(long)args[0];
			}
			hBrush = VeltaTro.Functions.CreateSolidBrush(nColor);
		}

		~cBrush()
		{
			if (hBrush != null)
			{
				VeltaTro.Functions.DeleteObject(hBrush);
			}
		}

		public virtual void* Handle()
		{
			return hBrush;
		}
	}
}
