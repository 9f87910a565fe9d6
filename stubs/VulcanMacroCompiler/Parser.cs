// Stand-in for the runtime's macro compiler (assembly VulcanMacroCompiler): a recursive-descent parser
// that turns an xBase expression or codeblock literal into closures over __Usual. Operators are the
// runtime's own (__Usual's operators, __InexactEquals, __Pow); names are block parameters, fields of
// the current work area (alias->field for another one), or memory variables; calls go to the runtime's
// functions and to the static methods of the classes named Functions in the loaded assemblies.
//
// Precedence, lowest first: := (right), .OR., .AND., .NOT./!, comparison (= == != <> # < <= > >= $),
// + -, * / %, ** ^, unary + -, then postfix ( ) [ ] -> and the primaries.
using System;
using System.Collections.Generic;
using System.Reflection;
using Vulcan;
using Vulcan.Runtime;
using RT = VulcanRTFuncs.Functions;

namespace Vulcan.Macro
{
	/// <summary>The values of the parameters of one running codeblock, and of the blocks around it.</summary>
	internal sealed class Env
	{
		public readonly __Usual[] Args;
		public readonly Env Parent;
		public Env(__Usual[] args, Env parent) { Args = args; Parent = parent; }
	}

	internal delegate __Usual Node(Env env);

	/// <summary>A name that can be read and, in a codeblock, assigned.</summary>
	internal sealed class Target
	{
		public Node Get;
		public Func<Env, __Usual, __Usual> Set;
	}

	internal sealed class Scope
	{
		public readonly List<string> Names = new List<string>();
		public readonly Scope Parent;
		public Scope(Scope parent) { Parent = parent; }
	}

	internal sealed class Parser
	{
		readonly string src;
		readonly List<Token> toks;
		readonly Module module;
		int p;
		Scope scope;

		Parser(string source, Module module)
		{
			src = source;
			this.module = module;
			toks = Lexer.Scan(source);
		}

		/// <summary>Compiles a whole macro: a codeblock literal, or an expression (list) that runs as one.</summary>
		public static MacroCodeblock Compile(string source, Module module)
		{
			var ps = new Parser(source ?? "", module);
			MacroCodeblock block;
			if (ps.Is("{") && ps.toks[ps.p + 1].Text == "|" && ps.toks[ps.p + 1].Kind == Tok.Op)
			{
				ps.p++;
				block = ps.BlockLiteral(source);
			}
			else
			{
				ps.scope = new Scope(null);
				Node body = ps.ExprList();
				block = new MacroCodeblock(-1, 0, body, null, source);
			}
			if (ps.Cur.Kind != Tok.End) throw ps.Unexpected();
			return block;
		}

		internal static MacroCompilerException Syntax(string what, string source, int pos)
		{
			return new MacroCompilerException("VN1001: syntax error: " + what + " at position " + (pos + 1), source);
		}

		Token Cur { get { return toks[p]; } }
		bool Is(string op) { return Cur.Kind == Tok.Op && Cur.Text == op; }
		bool IsWord(string w) { return Cur.Kind == Tok.Id && string.Equals(Cur.Text, w, StringComparison.OrdinalIgnoreCase); }
		Exception Unexpected() { return Syntax(Cur.Kind == Tok.End ? "unexpected end of expression" : "unexpected '" + Cur.Text + "'", src, Cur.Pos); }
		void Expect(string op) { if (!Is(op)) throw Syntax("'" + op + "' expected", src, Cur.Pos); p++; }

		// After "{|": parameters, "|", expression list, "}".
		MacroCodeblock BlockLiteral(string text)
		{
			Expect("|");
			var inner = new Scope(scope);
			while (!Is("|"))
			{
				if (Cur.Kind != Tok.Id) throw Unexpected();
				inner.Names.Add(Cur.Text.ToUpperInvariant());
				p++;
				if (!Is("|")) Expect(",");
			}
			p++;
			Scope outer = scope;
			scope = inner;
			Node body = Is("}") ? (e => __Usual._NIL) : ExprList();
			scope = outer;
			Expect("}");
			return new MacroCodeblock(inner.Names.Count, inner.Names.Count, body, null, text);
		}

		Node ExprList()
		{
			var list = new List<Node> { Expr() };
			while (Is(",")) { p++; list.Add(Expr()); }
			if (list.Count == 1) return list[0];
			Node[] items = list.ToArray();
			return e => { __Usual r = __Usual._NIL; foreach (Node n in items) r = n(e); return r; };
		}

		Node Expr() { return Assign(); }

		Node Assign()
		{
			int start = p;
			Node left = Or();
			if (Is(":=") || Is("+=") || Is("-=") || Is("*=") || Is("/="))
			{
				string op = Cur.Text;
				Target t = lastTarget;
				if (t == null || !ReferenceEquals(t.Get, left)) throw Syntax("cannot assign to this expression", src, toks[start].Pos);
				p++;
				Node right = Assign();
				if (op == ":=") return e => t.Set(e, right(e));
				Func<__Usual, __Usual, __Usual> f = Binary(op.Substring(0, 1));
				return e => t.Set(e, f(t.Get(e), right(e)));
			}
			return left;
		}

		Node Or()
		{
			Node l = And();
			while (Is(".OR."))
			{
				p++;
				Node a = l, b = And();
				l = e => (__Usual)((bool)a(e) || (bool)b(e));
			}
			return l;
		}

		Node And()
		{
			Node l = Not();
			while (Is(".AND."))
			{
				p++;
				Node a = l, b = Not();
				l = e => (__Usual)((bool)a(e) && (bool)b(e));
			}
			return l;
		}

		Node Not()
		{
			if (Is(".NOT.") || Is("!"))
			{
				p++;
				Node a = Not();
				return e => (__Usual)(!a(e));
			}
			return Compare();
		}

		static readonly string[] CompareOps = { "=", "==", "!=", "<", "<=", ">", ">=", "$" };

		Node Compare()
		{
			Node l = Additive();
			while (Cur.Kind == Tok.Op && Array.IndexOf(CompareOps, Cur.Text) >= 0)
			{
				Func<__Usual, __Usual, __Usual> f = Binary(Cur.Text);
				p++;
				Node a = l, b = Additive();
				l = e => f(a(e), b(e));
			}
			return l;
		}

		Node Additive()
		{
			Node l = Multiplicative();
			while (Is("+") || Is("-"))
			{
				Func<__Usual, __Usual, __Usual> f = Binary(Cur.Text);
				p++;
				Node a = l, b = Multiplicative();
				l = e => f(a(e), b(e));
			}
			return l;
		}

		Node Multiplicative()
		{
			Node l = Power();
			while (Is("*") || Is("/") || Is("%"))
			{
				Func<__Usual, __Usual, __Usual> f = Binary(Cur.Text);
				p++;
				Node a = l, b = Power();
				l = e => f(a(e), b(e));
			}
			return l;
		}

		Node Power()
		{
			Node l = Unary();
			while (Is("**") || Is("^"))
			{
				p++;
				Node a = l, b = Unary();
				l = e => __Usual.__Pow(a(e), b(e));
			}
			return l;
		}

		Node Unary()
		{
			if (Is("-")) { p++; Node a = Unary(); return e => -a(e); }
			if (Is("+")) { p++; Node a = Unary(); return e => +a(e); }
			return Postfix();
		}

		static Func<__Usual, __Usual, __Usual> Binary(string op)
		{
			switch (op)
			{
				case "+": return (a, b) => a + b;
				case "-": return (a, b) => a - b;
				case "*": return (a, b) => a * b;
				case "/": return (a, b) => a / b;
				case "%": return (a, b) => a % b;
				case "=": return (a, b) => __Usual.__InexactEquals(a, b);
				case "==": return (a, b) => a == b;
				case "!=": return (a, b) => __Usual.__InexactNotEquals(a, b);
				case "<": return (a, b) => a < b;
				case "<=": return (a, b) => a <= b;
				case ">": return (a, b) => a > b;
				case ">=": return (a, b) => a >= b;
				default: return (a, b) => ((string)b).IndexOf((string)a, StringComparison.Ordinal) >= 0; // $
			}
		}

		// The last name parsed, so that ":=" can assign to it.
		Target lastTarget;

		Node Postfix()
		{
			Node n = Primary();
			while (Is("["))
			{
				p++;
				var idx = new List<Node> { Expr() };
				while (Is(",")) { p++; idx.Add(Expr()); }
				Expect("]");
				Node arr = n;
				Node[] ix = idx.ToArray();
				Func<Env, int[]> at = e => Array.ConvertAll(ix, x => (int)x(e) - 1);
				n = e => ((__Array)arr(e)).__GetElement(at(e));
				lastTarget = new Target { Get = n, Set = (e, v) => ((__Array)arr(e)).__SetElement(v, at(e)) };
			}
			return n;
		}

		Node Primary()
		{
			Token t = Cur;
			switch (t.Kind)
			{
				case Tok.Num:
					p++;
					if (t.Value is double d) { __Usual fv = new __VOFloat(d, t.Decimals); return e => fv; }
					__Usual nv = t.Value is int i ? (__Usual)i : (__Usual)(long)t.Value;
					return e => nv;
				case Tok.Str:
					p++;
					__Usual sv = t.Text;
					return e => sv;
				case Tok.Logic:
					p++;
					__Usual lv = (bool)t.Value;
					return e => lv;
				case Tok.Date:
					p++;
					int[] ymd = (int[])t.Value;
					__Usual dv = new __VODate(ymd[0], ymd[1], ymd[2]);
					return e => dv;
				case Tok.Symbol:
					p++;
					__Usual yv = new __Symbol(t.Text, true);
					return e => yv;
				case Tok.Id:
					return Name();
			}
			if (Is("("))
			{
				p++;
				Node inner = ExprList();
				Expect(")");
				return inner;
			}
			if (Is("{"))
			{
				p++;
				if (Is("|"))
				{
					int start = toks[p - 1].Pos;
					MacroCodeblock proto = BlockLiteral(null);
					string text = src.Substring(start, toks[p - 1].Pos + 1 - start);
					return e => (__Usual)(Codeblock)proto.Bind(e, text);
				}
				var items = new List<Node>();
				while (!Is("}"))
				{
					items.Add(Expr());
					if (!Is("}")) Expect(",");
				}
				p++;
				Node[] arr = items.ToArray();
				return e => (__Usual)new __Array(Array.ConvertAll(arr, x => x(e)));
			}
			throw Unexpected();
		}

		Node Name()
		{
			Token t = Cur;
			p++;
			string name = t.Text.ToUpperInvariant();
			if (Is("("))
			{
				p++;
				var args = new List<Node>();
				while (!Is(")"))
				{
					args.Add(Is(",") ? (e => __Usual._NIL) : Expr());
					if (!Is(")")) Expect(",");
				}
				p++;
				return Call(name, args.ToArray());
			}
			if (name == "NIL") return e => __Usual._NIL;
			if (name == "TRUE") return e => true;
			if (name == "FALSE") return e => false;
			if (name == "NULL_STRING") return e => "";
			if (name == "NULL_DATE") return e => new __VODate();
			if (Is("->"))
			{
				p++;
				if (Cur.Kind != Tok.Id) throw Unexpected();
				string field = Cur.Text.ToUpperInvariant();
				p++;
				SetTarget(name == "M" || name == "MEMVAR" ? Names.MemVar(field)
					: name == "FIELD" || name == "_FIELD" ? Names.Field(field)
					: Names.AliasField(name, field));
				return lastTarget.Get;
			}
			// a parameter of this block or of a block around it
			int depth = 0;
			for (Scope s = scope; s != null; s = s.Parent, depth++)
			{
				int index = s.Names.IndexOf(name);
				if (index >= 0)
				{
					int up = depth;
					Func<Env, Env> frame = e => { for (int k = 0; k < up; k++) e = e.Parent; return e; };
					SetTarget(new Target { Get = e => frame(e).Args[index], Set = (e, v) => frame(e).Args[index] = v });
					return lastTarget.Get;
				}
			}
			SetTarget(Names.FieldOrMemVar(name));
			return lastTarget.Get;
		}

		void SetTarget(Target t) { lastTarget = t; }

		Node Call(string name, Node[] args)
		{
			if (name == "IIF" || name == "IF")
			{
				if (args.Length != 3) throw Syntax(name + "() takes 3 arguments", src, Cur.Pos);
				Node c = args[0], a = args[1], b = args[2];
				return e => (bool)c(e) ? a(e) : b(e);
			}
			var fn = new FunctionCall(name, module);
			return e =>
			{
				var vals = new __Usual[args.Length];
				for (int k = 0; k < vals.Length; k++) vals[k] = args[k](e);
				return fn.Invoke(vals);
			};
		}
	}

	/// <summary>Fields and memory variables, looked up when the block runs.</summary>
	internal static class Names
	{
		/// <summary>The memory variables: created by assigning to a name that is no field, read by name or M->name.</summary>
		internal static readonly Dictionary<string, __Usual> MemVars = new Dictionary<string, __Usual>(StringComparer.OrdinalIgnoreCase);

		public static Target Field(string name)
		{
			return new Target { Get = e => RT.__FieldGet(name), Set = (e, v) => RT.__FieldSet(name, v) };
		}

		public static Target AliasField(string alias, string name)
		{
			return new Target { Get = e => RT.__FieldGetWa(alias, name), Set = (e, v) => RT.__FieldSetWa(alias, name, v) };
		}

		public static Target MemVar(string name)
		{
			return new Target
			{
				Get = e =>
				{
					lock (MemVars)
						if (MemVars.TryGetValue(name, out __Usual v)) return v;
					throw Error.VOError((uint)GenCodes.EG_NOVAR, "MEMVAR", name, 0u, null);
				},
				Set = (e, v) => { lock (MemVars) MemVars[name] = v; return v; }
			};
		}

		// A bare name: a field of the current work area if it has one, else a memory variable.
		public static Target FieldOrMemVar(string name)
		{
			Target memvar = MemVar(name);
			return new Target
			{
				Get = e =>
				{
					uint pos = RT.FieldPos(name);
					return pos != 0 ? RT.__FieldGetNum(pos) : memvar.Get(e);
				},
				Set = (e, v) =>
				{
					uint pos = RT.FieldPos(name);
					return pos != 0 ? RT.__FieldSetNum(pos, v) : memvar.Set(e, v);
				}
			};
		}
	}
}
