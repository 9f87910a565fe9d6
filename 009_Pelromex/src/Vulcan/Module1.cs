/*
 * Before Start does anything else, this sets the runtime's application module and VO11 option and
 * then calls each referenced library's setup routine in a fixed order. Any exception from these
 * steps is rethrown as one INIT-procedure error that keeps the original as its inner exception.
 */
namespace Vulcan {
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
internal class Module1 {
    internal static void __InitProcs() {
        try {
			Vulcan.Runtime.State.AppModule = typeof(Pelromex.Exe.Functions).Module;
			Vulcan.Runtime.State.CompilerOptionVO11 = false;
			global::CalvaVex_Classmate_Base.Functions.__n9f7b49565799606c48825301();
			global::CalvaVex_Classmate_Function.Functions.__n9f7b49565799606c48825301();
			global::CalvaVex_Classmate_Gui.Functions.__n9f7b49565799606c48825301();
			global::CalvaVex_Classmate_Ole.Functions.__n9f7b49565799606c48825301();
			global::WelnoRix.Functions.__n9f7b49565799606c48825301();
			global::PririZa.Functions.__n9f7b49565799606c48825301();
			global::VulcanRTFuncs.Functions.__n9f7b49565799606c48825301();
        }
		catch (Exception ex) {
			throw new Exception("Error when executing code in INIT procedure", ex);
		}
    }
}
} // Vulcan
