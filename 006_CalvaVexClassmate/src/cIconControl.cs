/*
 * Static control showing an icon. Setting Icon destroys the previously held icon, keeps the new
 * one, and sends its handle, or zero for null, with STM_SETIMAGE.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cIconControl : cControl
	{
		// Underlying window class: "Static"

		private const uint STM_SETIMAGE = 0x0172;

		protected cIcon oIcon;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cIconControl(params __Usual[] args) : base(args)
		{
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000003u; }   // WS_CHILD | WS_VISIBLE | SS_ICON
		}

		public virtual unsafe cIcon Icon
		{
			get
			{
				return oIcon;
			}
			set
			{
				if (oIcon != null)
				{
					oIcon.Destroy();
				}

				oIcon = value;

				// wParam 1 is the icon image type.
				SendMessage(STM_SETIMAGE, 1, (int)(oIcon != null ? (IntPtr)oIcon.Handle() : IntPtr.Zero));
			}
		}
	}
}
