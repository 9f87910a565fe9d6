using System;

namespace CalvaVex_Classmate_Function
{
	public sealed unsafe partial class Functions
	{
		/// <summary>The library's start-up call, made by the programs for each library they use.</summary>
		public static void __n9f7b49565799606c48825301()
		{
			CalvaVex_Classmate_Base.Functions.__InitAll();
		}
	}
}
