/*
 * Builds a four-row DBFCDX table in a fresh temporary folder for each test. It then filters the
 * table with a codeblock compiled from condition text and indexes it on a key given as text. Names
 * lists the rows as the current filter and order show them, and Dispose closes every area before
 * deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Vulcan;
using Xunit;
using static VulcanRTFuncs.Functions;

namespace VulcanMacroCompiler.Tests
{
	// A filter and an index key typed as text, as the report designer builds them, over a DBF table.
	public class DbfTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "mc" + Guid.NewGuid().ToString("N"));

		public DbfTests()
		{
			System.IO.Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "people.dbf");
			var stru = new __Array(new __Array("NAME", "C", 10, 0), new __Array("AGE", "N", 3, 0), new __Array("BORN", "D", 8, 0));
			Assert.True(DBCreate(file, stru, "DBFCDX"));
			Assert.True(DBUseArea(true, "DBFCDX", file, "PEOPLE"));
			// The names are in mixed case, so only the Upper key puts them in alphabetical order.
			foreach (var r in new[] { Tuple.Create("dora", 52, 1972), Tuple.Create("Anna", 45, 1980), Tuple.Create("carl", 28, 1996), Tuple.Create("Bert", 33, 1991) })
			{
				DBAppend();
				VODBFieldPut(1, r.Item1);
				VODBFieldPut(2, r.Item2);
				VODBFieldPut(3, new __VODate(r.Item3, 1, 1));
			}
		}

		public void Dispose()
		{
			DBCloseAll();
			System.IO.Directory.Delete(dir, true);
		}

		static List<string> Names()
		{
			var names = new List<string>();
			// Starts from the top so that the active filter or index decides which names appear
			// and in what order; AllTrim removes the field's padding.
			for (DBGoTop(); !EOF(); DBSkip())
				names.Add(AllTrim((string)FieldGet(1)));
			return names;
		}

		[Fact]
		public void FiltersTheRecordsByATypedCondition()
		{
			string cond = "AGE > 30 .AND. BORN < 1990.01.01";
			// Only dora (52, born 1972) and Anna (45, born 1980) pass; carl is too young and Bert
			// was born in 1991.
			Assert.True(VODBSetFilter((Codeblock)Evaluate("{||" + cond + "}"), cond));
			Assert.Equal(new[] { "dora", "Anna" }, Names());
			DBGoTop();
			// Under the filter the top record is dora, and the alias-qualified field reads it.
			Assert.Equal(52, (int)Evaluate("PEOPLE->AGE"));
		}

		[Fact]
		public void IndexesOnATypedKey()
		{
			Assert.True(DBCreateIndex(Path.Combine(dir, "people.cdx"), "Upper(NAME)"));
			Assert.Equal(new[] { "Anna", "Bert", "carl", "dora" }, Names());
		}
	}
}
