namespace CalvaVex.Classmate
{
	using Vulcan;

	public partial class cCustomControl
	{
		/// <summary>(oOwner, nID, [oPoint], [oDimension], ...): a control that paints itself (OnDraw).</summary>
		public cCustomControl(params __Usual[] args) : base(args)
		{
		}

		/// <summary>Draws the control on the device context of its painting (OnPaint).</summary>
		public virtual void OnDraw(cHDC oHDC, cBoundingBox oCanvasArea)
		{
		}
	}
}
