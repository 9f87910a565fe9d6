/*
 * Holds one static init procedure that just calls Functions.da.
 */
using __Usual = global::Vulcan.__Usual;
using __Array = global::Vulcan.__Array;
namespace CalvaVex_Classmate_Gui
{
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::Vulcan;
	internal class Module1 {
		/// <summary>
		/// SpecialName lets tools or the runtime treat this method specially by its name.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public static void RunInitProcs() {
			Functions.da();
		}
	}
}
