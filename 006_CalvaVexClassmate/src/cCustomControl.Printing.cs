namespace CalvaVex.Classmate
{
	using Vulcan;

	public partial class cCustomControl
	{
		/// <summary>What the control's background is filled with around what it draws (GRAY_BRUSH).</summary>
		protected cBrush oBkGndBrush = new cBrush((__Usual)2);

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
