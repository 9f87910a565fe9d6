// Stand-in for the runtime's macro compiler (assembly VulcanMacroCompiler): the tokenizer of xBase
// expressions. Literals (numbers, "..", '..', [..] strings, .T./.F., yyyy.mm.dd dates, #symbols),
// names, and the operators of the expression language (.AND. .OR. .NOT. := -> == != <> # ** ...).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Vulcan.Macro
{
	internal enum Tok { Num, Str, Date, Logic, Symbol, Id, Op, End }

	internal sealed class Token
	{
		public Tok Kind;
		public string Text;     // operator, name (as written) or string contents
		public object Value;    // number (int, long or double), logic, date parts
		public int Decimals;    // digits after the decimal point of a number
		public int Pos;
		public override string ToString() { return Kind == Tok.End ? "end of expression" : Text; }
	}

	internal static class Lexer
	{
		static readonly string[] Ops2 = { ":=", "->", "==", "!=", "<>", "<=", ">=", "**", "+=", "-=", "*=", "/=" };
		const string Ops1 = "+-*/%^=<>!$(){}[],|:&@";

		public static List<Token> Scan(string s)
		{
			var list = new List<Token>();
			int i = 0;
			while (true)
			{
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				if (i >= s.Length) break;
				char c = s[i];
				int start = i;
				Token prev = list.Count > 0 ? list[list.Count - 1] : null;
				bool afterOperand = prev != null && (prev.Kind != Tok.Op || prev.Text == ")" || prev.Text == "]" || prev.Text == "}");
				if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
				{
					list.Add(Number(s, ref i));
				}
				else if (c == '"' || c == '\'' || (c == '[' && !afterOperand))
				{
					char close = c == '[' ? ']' : c;
					int end = s.IndexOf(close, i + 1);
					if (end < 0) throw Parser.Syntax("unterminated string", s, i);
					list.Add(new Token { Kind = Tok.Str, Text = s.Substring(i + 1, end - i - 1), Pos = start });
					i = end + 1;
				}
				else if (c == '.' && Dotted(s, i, out string word))
				{
					i += word.Length + 2;
					switch (word)
					{
						case "T": case "Y": list.Add(new Token { Kind = Tok.Logic, Value = true, Text = ".T.", Pos = start }); break;
						case "F": case "N": list.Add(new Token { Kind = Tok.Logic, Value = false, Text = ".F.", Pos = start }); break;
						default: list.Add(new Token { Kind = Tok.Op, Text = "." + word + ".", Pos = start }); break;
					}
				}
				else if (c == '#' && !afterOperand && i + 1 < s.Length && IsIdStart(s[i + 1]))
				{
					i++;
					string name = Ident(s, ref i);
					list.Add(new Token { Kind = Tok.Symbol, Text = name, Pos = start });
				}
				else if (c == '#')
				{
					i++;
					list.Add(new Token { Kind = Tok.Op, Text = "!=", Pos = start });
				}
				else if (IsIdStart(c))
				{
					list.Add(new Token { Kind = Tok.Id, Text = Ident(s, ref i), Pos = start });
				}
				else
				{
					string op = null;
					if (i + 1 < s.Length && Array.IndexOf(Ops2, s.Substring(i, 2)) >= 0) op = s.Substring(i, 2);
					else if (Ops1.IndexOf(c) >= 0) op = c.ToString();
					else throw Parser.Syntax("unexpected character '" + c + "'", s, i);
					if (op == "<>") op = "!=";
					i += op.Length;
					list.Add(new Token { Kind = Tok.Op, Text = op, Pos = start });
				}
			}
			list.Add(new Token { Kind = Tok.End, Text = "", Pos = s.Length });
			return list;
		}

		static bool IsIdStart(char c) { return char.IsLetter(c) || c == '_'; }

		static string Ident(string s, ref int i)
		{
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
			return s.Substring(start, i - start);
		}

		// .T. .F. .Y. .N. .AND. .OR. .NOT. (any case)
		static bool Dotted(string s, int i, out string word)
		{
			word = null;
			int end = s.IndexOf('.', i + 1);
			if (end < 0) return false;
			string w = s.Substring(i + 1, end - i - 1).ToUpperInvariant();
			if (w == "T" || w == "F" || w == "Y" || w == "N" || w == "AND" || w == "OR" || w == "NOT")
			{
				word = w;
				return true;
			}
			return false;
		}

		static Token Number(string s, ref int i)
		{
			int start = i;
			if (s[i] == '0' && i + 1 < s.Length && (s[i + 1] == 'x' || s[i + 1] == 'X'))
			{
				i += 2;
				int h = i;
				while (i < s.Length && Uri.IsHexDigit(s[i])) i++;
				long hv = long.Parse(s.Substring(h, i - h), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				return Whole(hv, s.Substring(start, i - start), start);
			}
			while (i < s.Length && char.IsDigit(s[i])) i++;
			int intEnd = i;
			// A date literal yyyy.mm.dd
			if (i < s.Length && s[i] == '.')
			{
				int j = i + 1, k;
				while (j < s.Length && char.IsDigit(s[j])) j++;
				if (j > i + 1 && j < s.Length && s[j] == '.' && j + 1 < s.Length && char.IsDigit(s[j + 1]))
				{
					k = j + 1;
					while (k < s.Length && char.IsDigit(s[k])) k++;
					int y = int.Parse(s.Substring(start, i - start)), m = int.Parse(s.Substring(i + 1, j - i - 1)), d = int.Parse(s.Substring(j + 1, k - j - 1));
					i = k;
					return new Token { Kind = Tok.Date, Value = new int[] { y, m, d }, Text = s.Substring(start, k - start), Pos = start };
				}
			}
			if (i < s.Length && s[i] == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))
			{
				i++;
				while (i < s.Length && char.IsDigit(s[i])) i++;
				string text = s.Substring(start, i - start);
				return new Token
				{
					Kind = Tok.Num, Text = text, Pos = start, Decimals = i - intEnd - 1,
					Value = double.Parse(text, CultureInfo.InvariantCulture)
				};
			}
			string digits = s.Substring(start, i - start);
			if (long.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out long lv)) return Whole(lv, digits, start);
			return new Token { Kind = Tok.Num, Text = digits, Pos = start, Value = double.Parse(digits, CultureInfo.InvariantCulture) };
		}

		static Token Whole(long v, string text, int pos)
		{
			object value = v >= int.MinValue && v <= int.MaxValue ? (object)(int)v : v;
			return new Token { Kind = Tok.Num, Text = text, Pos = pos, Value = value };
		}
	}
}
