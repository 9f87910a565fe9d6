using __Usual = global::Vulcan.__Usual;
using __Array = global::Vulcan.__Array;
using __Functions = global::Vulcan.__Internal.__Functions;
using __CodeBlock = global::Vulcan.__CodeBlock;
namespace CalvaVex_Classmate_Gui
{
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::Vulcan;
using global::Vulcan.NET;
using global::Vulcan.Windows.Forms;
	internal class Module1 {
		[System.Runtime.CompilerServices.SpecialName]
		public static void RunInitProcs() {
			Functions.da();
		}
	}
}
