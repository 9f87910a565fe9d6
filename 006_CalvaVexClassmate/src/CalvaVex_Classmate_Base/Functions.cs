using System;

namespace CalvaVex_Classmate_Base
{
	/// <summary>The library's base functions: its start-up.</summary>
	public sealed unsafe partial class Functions
	{
		private static bool lInitDone;

		/// <summary>Runs the init procedures of the library's modules once (the 004 module calls it).</summary>
		public static void __InitAll()
		{
			if (lInitDone)
			{
				return;
			}
			lInitDone = true;
			CalvaVex_Classmate_Gui.Module1.RunInitProcs();
		}

		/// <summary>The library's start-up call, made by the programs for each library they use.</summary>
		public static void __n9f7b49565799606c48825301()
		{
			__InitAll();
		}
	}
}
