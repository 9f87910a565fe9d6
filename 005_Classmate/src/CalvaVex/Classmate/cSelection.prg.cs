/*
 * Holds a start and finish position filled from up to two optional arguments, reports their
 * difference as the selected count, and copies itself field by field.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cSelection : System.ICloneable
	{
		public int Start;
		public int Finish;
		#region constructor
		[ClipperCallingConvention(new string[] { "nStart", "nFinish" })]
		public cSelection(params __Usual[] args)
		{
			// Arguments not passed stay at their default before conversion to int.
			__Usual start = default, finish = default;
			if (args != null && args.Length > 0)
			{
				start=args[0]; if (args.Length > 1) finish = args[1];
			}	
			Start=start; Finish=finish;
			return;
		}
		#endregion
		#region properties
		/// <summary>
		/// Start 3 and Finish 7 give 4; negative when Finish precedes Start.
		/// </summary>
		public virtual int Selected => Finish - Start;
		#endregion
		#region methods
		public virtual object Clone()
		{
			object Result = null;
			cSelection clone = this;
			Result = clone.MemberwiseClone();
			return Result;
		}
		#endregion
	}
}
