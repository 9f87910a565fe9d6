// Stand-in for the runtime's macro compiler (assembly VulcanMacroCompiler): the codeblock that a macro
// compiles to, a Vulcan.Codeblock whose body is a tree of closures over __Usual.
using System;

namespace Vulcan.Macro
{
	internal sealed class MacroCodeblock : Codeblock
	{
		readonly int nParams;
		readonly Node body;
		readonly Env outer;
		readonly string text;

		public MacroCodeblock(int pCount, int nParams, Node body, Env outer, string text) : base(pCount)
		{
			this.nParams = nParams;
			this.body = body;
			this.outer = outer;
			this.text = text;
		}

		/// <summary>The same block, seeing the parameters of the block it was written in.</summary>
		public MacroCodeblock Bind(Env env, string source)
		{
			return new MacroCodeblock(PCount(), nParams, body, env, source);
		}

		public override __Usual Eval(params __Usual[] args)
		{
			args = args ?? new __Usual[0];
			var values = new __Usual[Math.Max(nParams, args.Length)];
			Array.Copy(args, values, args.Length);
			return body(new Env(values, outer));
		}

		public override string ToString()
		{
			return text ?? base.ToString();
		}
	}
}
