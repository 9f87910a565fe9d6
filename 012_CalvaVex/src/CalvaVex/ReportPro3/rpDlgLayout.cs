using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>The designer's dialogs have no dialog templates here: each makes its controls in its
	/// constructor, in the plainest layout (one column, OK and Cancel below), only the controls its code
	/// uses. A push button's click runs the dialog's method named after the button's field (oCCOkBtn: OkBtn).</summary>
	internal static class rpDlgLayout
	{
		/// <summary>The dialog's arguments (oOwner, cName, lModal) from its caller's arguments (oOwner, ...).</summary>
		internal static __Usual[] DlgArgs(__Usual[] args, string cName, bool lModal)
		{
			return new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)cName, (__Usual)lModal };
		}

		/// <summary>A control's arguments: owner, ID, position, size and, where given, its style.</summary>
		internal static __Usual[] Ctl(cWindow oOwner, int nID, int nX, int nY, int nWidth, int nHeight, uint dwStyle = 0u)
		{
			if (dwStyle == 0u)
			{
				return new __Usual[] { oOwner, (__Usual)nID, new cPoint(nX, nY), new cDimension(nWidth, nHeight) };
			}
			return new __Usual[] { oOwner, (__Usual)nID, new cPoint(nX, nY), new cDimension(nWidth, nHeight), (__Usual)"", (__Usual)(long)dwStyle };
		}
	}
}
