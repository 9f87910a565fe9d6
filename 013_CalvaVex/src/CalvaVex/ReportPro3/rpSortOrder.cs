/*
 * Holds one sort key as a name and a descending flag. It is built from loosely typed arguments and
 * converts to and from __Usual so it can sit in runtime arrays.
 */
using System;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>One key of a report's sort order: the field's name (Table.Field) and its direction.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpSortOrder
	{
		public string cName;
		public bool lDescending;

		/// <summary>rpSortOrder([cName], [lDescending])</summary>
		public rpSortOrder(params __Usual[] args)
		{
			// A missing or non-string first argument gives an empty name.
			cName = args != null && args.Length > 0 && VulcanRTFuncs.Functions.IsString(args[0]) ? (string)args[0] : "";
			// Only a logical true makes it descending; a missing or non-logical argument gives
			// ascending.
			lDescending = args != null && args.Length > 1 && VulcanRTFuncs.Functions.IsLogic(args[1]) && (bool)args[1];
		}

		public virtual rpSortOrder Clone()
		{
			return new rpSortOrder(cName, lDescending);
		}

		public static implicit operator __Usual(rpSortOrder o) { return __Usual.op_Implicit((object)o); }
		public static explicit operator rpSortOrder(__Usual u) { return (rpSortOrder)__Usual.ToObject(u); }
	}
}
