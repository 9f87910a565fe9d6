namespace Pelromex.Exe {
using global::System;
using global::Vulcan;

sealed partial class Functions {
	/// <summary>The report files named on the command line (every argument after the program's name; the
	/// shell opens those that are reports or report archives).</summary>
	public static __Array GetCmdLineReportFiles() {
		__Array aFiles = new __Array(new __Usual[0]);
		string[] aArgs = Environment.GetCommandLineArgs();
		for (int i = 1; i < aArgs.Length; i++) {
			string cArg = aArgs[i].Trim().Trim('"');
			if (cArg.Length > 0) {
				global::VulcanRTFuncs.Functions.AAdd(aFiles, cArg);
			}
		}
		return aFiles;
	}
}
} // Pelromex.Exe
