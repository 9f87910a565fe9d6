// Stand-in for the runtime's macro compiler, the assembly "VulcanMacroCompiler" that
// Vulcan.Runtime.MacroCompilerWrapper loads by name and whose class Vulcan.MacroCompiler it creates and
// calls through Compile(macro, voCompatibleSyntax, module). It compiles xBase expressions and codeblock
// literals ({|a,b| ...}) into runtime codeblocks (see Parser.cs). A plain expression gives a block
// whose PCount() is -1, so MExec evaluates it; a codeblock literal gives a block with its parameters.
using System.Reflection;
using Vulcan.Runtime;

namespace Vulcan
{
	public class MacroCompiler
	{
		public MacroCompiler()
		{
		}

		/// <summary>Compiles a macro; syntax errors throw MacroCompilerException, unknown names fail when the block runs.</summary>
		public ICodeblock Compile(string macro, bool voCompatibleSyntax, Module module)
		{
			return Macro.Parser.Compile(macro, module);
		}
	}
}
