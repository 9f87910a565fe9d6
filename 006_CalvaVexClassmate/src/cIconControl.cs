using System;
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cIconControl : cControl
	{
		// Underlying window class: "Static"

		private const uint STM_SETIMAGE = 0x0172;

		protected cIcon oIcon;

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

				SendMessage(STM_SETIMAGE, 1, (int)(IntPtr)oIcon.Handle());
			}
		}
	}
}
