/*
 * Checks the macro compiler's arithmetic, precedence, comparisons, codeblocks, memory variables
 * and error reporting. ReportFunctions.Functions supplies Shout, which an expression finds by name
 * in a loaded assembly.
 */
using Vulcan;
using Xunit;
using static VulcanRTFuncs.Functions;

namespace VulcanMacroCompiler.Tests
{
	// Every test goes through the runtime's own entries (Evaluate, MCompile/MExec, Eval, Type), which
	// find the macro compiler by its assembly name.
	public class MacroCompilerTests
	{
		[Fact]
		public void EvaluatesATypedExpression()
		{
			Assert.Equal(14, (int)Evaluate("2 + 3 * 4"));
			// Left('abx', 2) gives 'ab', Upper gives 'AB', and + appends 'c'.
			Assert.Equal("ABc", (string)MExec(MCompile("Upper(Left('abx', 2)) + 'c'")));
		}

		[Fact]
		public void BuildsACodeblockFromTextAndEvaluatesItWithArguments()
		{
			var cb = (Codeblock)Evaluate("{|a, b| a * 10 + b}");
			Assert.Equal(2, cb.PCount());
			Assert.Equal(43, (int)Eval(cb, 4, 3));
			// The inner block sees the outer parameter, so a = 2 and b = 5 give 7.
			Assert.Equal(7, (int)Eval(Evaluate("{|a| Eval({|b| a + b}, 5)}"), 2));
		}

		[Fact]
		public void OperatorPrecedence()
		{
			// ** binds tightest: 2 ** 2 = 4, times 3 is 12, plus 2 is 14.
			Assert.Equal(14, (int)Evaluate("2 + 3 * 2 ** 2"));
			Assert.Equal(10, (int)Evaluate("(2 + 3) * 2"));
			Assert.True((bool)Evaluate(".T. .OR. .F. .AND. .F."));
			Assert.True((bool)Evaluate("!1 > 2 .AND. 1 + 1 = 2"));
			// Assignment chains right to left, so x and y are both 1. The comma list yields its
			// last value, 1 + 1 + 1 = 3.
			Assert.Equal(3, (int)Evaluate("x := y := 1, x + y + 1"));
			// 2 ** 10 = 1024, and % 1000 leaves 24; 7.5 % 2 leaves 1.5; 24 + 1.5 = 25.5.
			Assert.Equal(25.5, (double)Evaluate("2 ** 10 % 1000 + 7.5 % 2"));
		}

		[Fact]
		public void ComparesStringsNumbersAndDates()
		{
			// = accepts 'AB' as a prefix of 'ABCD', while == needs the whole string to match.
			Assert.True((bool)Evaluate("'ABCD' = 'AB'"));
			Assert.False((bool)Evaluate("'ABCD' == 'AB'"));
			Assert.True((bool)Evaluate("'AB' $ 'XABY' .AND. 'b' > 'a' .AND. 'a' <> 'b'"));
			Assert.True((bool)Evaluate("1.5 < 2 .AND. 7 % 4 = 3 .AND. 0.1 + 0.2 == 0.3"));
			// Date literals are year.month.day, and subtracting dates gives days: 31 - 1 = 30.
			Assert.True((bool)Evaluate("2024.01.31 > 2023.12.31 .AND. 2024.01.31 - 2024.01.01 = 30"));
		}

		[Fact]
		public void MemoryVariablesAndFunctionsOfLoadedAssemblies()
		{
			// Assigning to an undeclared name creates a memory variable that later expressions
			// read, with or without M->.
			Evaluate("nTotal := 5");
			Assert.Equal(10, (int)Evaluate("nTotal * 2"));
			Assert.Equal(6, (int)Evaluate("M->nTotal + 1"));
			Assert.Equal("HI!", (string)Evaluate("Shout('hi')"));
		}

		[Fact]
		public void UnknownNamesAreTheRuntimesErrors()
		{
			// An unknown variable and an unknown function give different generic codes.
			Assert.Equal(14u, Assert.Throws<Error>(() => Evaluate("NoSuchVar + 1")).GenCode);
			Assert.Equal(12u, Assert.Throws<Error>(() => Evaluate("NoSuchFunc(1)")).GenCode);
			// Type gives "U" for an unknown name, "UE" for text that does not compile, and "N" for
			// a numeric result.
			Assert.Equal("U", Type("NoSuchVar"));
			Assert.Equal("UE", Type("1 +"));
			Assert.Equal("N", Type("1 + 1"));
		}
	}
}

namespace ReportFunctions
{
	// A class named Functions in a loaded assembly, as the report functions are.
	public static class Functions
	{
		/// <summary>
		/// 'hi' becomes "HI!".
		/// </summary>
		public static string Shout(string s) { return s.ToUpperInvariant() + "!"; }
	}
}
