/*
 * Holds an image, a rectangle and Stretch/RetainAspect flags for a custom control. Destroy
 * releases the image before the control itself.
 */
namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan.VO;

#pragma warning disable 1591

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPictureControl : cCustomControl
	{
		protected cImage oImage;
		protected _winRECT sRect;
		public bool Stretch;
		public bool RetainAspect;

		public override bool Destroy()
		{
			if (oImage != null)
			{
				// The field is nulled after release so a second Destroy does not destroy the image
				// again.
				oImage.Destroy();
				oImage = null;
			}
			return base.Destroy();
		}

		public virtual cImage Image
		{
			get
			{
				return oImage;
			}
			set
			{
			}
		}
	}

#pragma warning restore 1591
}
