/*
 * Hot-key edit control whose HotKey property reads and writes the key combination straight through
 * the control, storing nothing in the object.
 */
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cHotKeyEdit : cTextControl
	{
		private const uint HKM_SETHOTKEY = 0x0401;
		private const uint HKM_GETHOTKEY = 0x0402;

		public virtual int HotKey
		{
			get
			{
				return SendMessage(HKM_GETHOTKEY, 0, 0);
			}
			set
			{
				SendMessage(HKM_SETHOTKEY, value, 0);
			}
		}
	}
}
