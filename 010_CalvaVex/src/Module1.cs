/*
 * Sets the runtime's application module and turns off the VO11 compiler option. It then calls each
 * referenced library's init function in a fixed order.
 */
using System;

internal class Module1
{
	internal static void RunInitProcedures()
	{
		try
		{
			Vulcan.Runtime.State.AppModule = typeof(TelbeNor.Exe.Functions).Module;
			Vulcan.Runtime.State.CompilerOptionVO11 = false;

			CalvaVex_Classmate_Base.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Function.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Gui.Functions.__n9f7b49565799606c48825301();
			CalvaVex_Classmate_Ole.Functions.__n9f7b49565799606c48825301();
			WelnoRix.Functions.__n9f7b49565799606c48825301();
			PririZa.Functions.__n9f7b49565799606c48825301();
			VeltaTro.Functions.__n9f7b49565799606c48825301();
			VulcanRTFuncs.Functions.__n9f7b49565799606c48825301();
		}
		catch (Exception ex)
		{
			// Any failure from these calls is wrapped in one exception, with the original kept as
			// the inner exception.
			throw new Exception("Error when executing code in INIT procedure", ex);
		}
	}
}
