/*
 * Exercises the runtime functions reached through F: number, string and date formatting, pictures,
 * arrays, codeblocks, raised errors, low-level file handles and locks, and comparisons of usuals.
 * The date format, epoch and exact flag are shared global state, so every test starts from the
 * constructor's settings. The collection attribute keeps these tests from running in parallel. Any
 * test that changes a setting relies on the next constructor run to restore it. File tests use a
 * fresh name under the temp folder and erase the file at the end.
 */
using System;
using System.IO;
using Vulcan;
using Xunit;
using F = VulcanRTFuncs.Functions;

// The runtime's state (date format, epoch, exact) is global: these tests run one after another.
[Collection("runtime state")]
public unsafe class RuntimeTests
{
    /// <summary>
    /// Adds its first two arguments, so Eval(block, 2, 3) yields 5.
    /// </summary>
    sealed class SumBlock : Codeblock
    {
        public SumBlock() : base(2) { }
        public override __Usual Eval(params __Usual[] a) { return a[0] + a[1]; }
    }

    /// <summary>
    /// Acts as a predicate for AScan. It is true when the first argument, taken as an int, is above
    /// the limit given at construction.
    /// </summary>
    sealed class GreaterThanBlock : Codeblock
    {
        readonly int limit;
        public GreaterThanBlock(int limit) : base(1) { this.limit = limit; }
        public override __Usual Eval(params __Usual[] a) { return (int)a[0] > limit; }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so these settings are reapplied before every
    /// test.
    /// </summary>
    public RuntimeTests()
    {
        F.__n9f7b49565799606c48825301();
        F.SetDateFormat("MM/DD/YYYY");
        F.SetEpoch(1900);
        F.SetExact(false);
    }

    /// <summary>
    /// Lets tests write Array(1, 5, 9) in place of a literal.
    /// </summary>
    static __Array Array(params __Usual[] items) { return new __Array(items); }

    [Fact]
    public void StringNumberAndDateFunctionsFollowTheirFormats()
    {
        // Width 6 with 2 decimals turns 3.14159 into "3.14", which is four characters, so two
        // spaces pad it on the left.
        Assert.Equal("  3.14", F.Str(new __Usual[] { 3.14159, 6, 2 }));
        Assert.Equal("1,234.50", F.Transform((__Usual)1234.5, "9,999.99"));
        // "@!" upper-cases the value, and the template "XX" keeps only two characters, so "abc"
        // gives "AB".
        Assert.Equal("AB", F.Transform((__Usual)"abc", "@! XX"));
        // Val reads the leading number and stops at the first character that cannot belong to it.
        Assert.Equal(12.5, (double)F.Val("  12.5xyz"));
        Assert.Equal(42, (int)F.Val("42"));

        F.SetDateFormat("DD.MM.YYYY");
        __VODate d = F.CToD("24.12.2024");
        Assert.Equal(new DateTime(2024, 12, 24), d.ToDateTime());
        Assert.Equal("24.12.2024", F.DToC(d));
        Assert.Equal("20241224", F.DToS(d));
        __Usual u = new DateTime(2024, 12, 24, 15, 30, 0);          // a .NET date held in a usual is a DATE
        Assert.Equal("D", F.ValType(u));
        Assert.Equal("24.12.2024", F.DToC(u));
    }

    [Fact]
    public void ArraysAreBuiltSearchedSortedAndEdited()
    {
        // ArrayNew(0) starts empty and AAdd grows it. AScan returns a one-based position, here 2.
        __Array a = F.ArrayNew(new __Usual[] { 0 });
        F.AAdd(a, "pear");
        F.AAdd(a, "apple");
        F.AAdd(a, "fig");
        Assert.Equal(3u, F.ALen(a));
        Assert.Equal(2u, F.AScan(a, "apple"));

        // After the sort the array is apple, fig, pear, while the indexer below is zero-based.
        F.ASort(new __Usual[] { a });
        Assert.Equal("apple", (string)a[0]);
        Assert.Equal("pear", (string)a[2]);

        // AIns at position 1 shifts apple and fig right, drops pear and leaves NIL in front, which
        // is then set to kiwi.
        F.AIns(a, 1);
        a[0] = "kiwi";
        Assert.Equal(new[] { "kiwi", "apple", "fig" }, new[] { (string)a[0], (string)a[1], (string)a[2] });
        // ADel shifts the rest left and leaves NIL in the last slot, giving apple, fig, NIL.
        F.ADel(a, 1);
        Assert.Equal("apple", (string)a[0]);
        Assert.True(F.IsNil(a[2]));

        __Array grid = F.ArrayNew(new __Usual[] { 2, 3 });
        grid[1, 2] = 7;
        Assert.Equal(7, (int)grid[1, 2]);
    }

    [Fact]
    public void CodeblocksAreEvaluatedByEvalAndTheArrayFunctions()
    {
        Assert.Equal(5, (int)F.Eval((Codeblock)new SumBlock(), 2, 3));
        __Array a = Array(1, 5, 9);
        Assert.Equal(2u, F.AScan(a, (__Usual)(Codeblock)new GreaterThanBlock(3)));
        Assert.Equal(0u, F.AScan(a, (__Usual)(Codeblock)new GreaterThanBlock(9)));
    }

    [Fact]
    public void ErrorsAreRaisedAndCaughtWithTheirMessage()
    {
        // Adding a string to a number raises Error rather than converting either side.
        Error e = Assert.Throws<Error>(() => { var r = (__Usual)1 + (__Usual)"x"; });
        Assert.Equal(1u, e.GenCode);
        Assert.Contains("Argument is not numeric", e.Message);
        Assert.Contains("non-specific type", e.Message);
    }

    [Fact]
    public void LowLevelFilesGoThroughTheWindowsStandIn()
    {
        string name = Path.Combine(Path.GetTempPath(), "vulcanrt_" + Guid.NewGuid().ToString("N") + ".txt");
        void* h = F.FCreate(name);
        Assert.NotEqual(-1L, (long)h);
        Assert.Equal(11u, F.FWrite(h, "Hello World"));
        // The seek from origin 0 returns the new offset, 6, just past "Hello ".
        Assert.Equal(6, F.FSeek(h, 6, 0u));
        string s = "";
        Assert.Equal(5u, F.FRead(h, ref s, 5u));
        Assert.Equal("World", s);
        Assert.True(F.FClose(h));
        Assert.Equal("Hello World", File.ReadAllText(name));

        // Once the file is erased, FOpen returns the -1 handle and FError reports the failure.
        Assert.True(F.FErase(name));
        Assert.False(File.Exists(name));
        Assert.Equal(-1L, (long)F.FOpen(name));
        Assert.Equal(2u, F.FError());
    }

    [Fact]
    public void FileLocksExcludeOtherHandlesUntilClosed()
    {
        string name = Path.Combine(Path.GetTempPath(), "vulcanrt_" + Guid.NewGuid().ToString("N") + ".txt");
        void* h1 = F.FCreate(name);
        F.FWrite(h1, "0123456789");
        void* h2 = F.FOpen(name, 2u);
        // h1 locks bytes 0 to 4, so h2 cannot lock bytes 2 and 3. The disjoint range 5 to 9 is
        // granted.
        Assert.True(F.FFLock(h1, 0, 5));
        Assert.False(F.FFLock(h2, 2, 2));
        Assert.True(F.FFLock(h2, 5, 5));
        F.FClose(h1);                                               // closing the handle releases its locks
        Assert.True(F.FFLock(h2, 2, 2));
        F.FClose(h2);
        F.FErase(name);
    }

    [Fact]
    public void DatesAreParsedByTheFormatAndTheEpoch()
    {
        F.SetDateFormat("MM/DD/YY");
        F.SetEpoch(1950);
        // With epoch 1950 a two-digit year falls in 1950..2049, so 49 becomes 2049 and 50 becomes
        // 1950.
        Assert.Equal(new DateTime(2049, 1, 2), F.CToD("01/02/49").ToDateTime());
        Assert.Equal(new DateTime(1950, 1, 2), F.CToD("01/02/50").ToDateTime());
        Assert.Equal("  /  /  ", F.DToC(F.CToD("02/30/20")));      // no such day: the empty date
        Assert.False(F.SetDateFormat("YYYY-MM"));                   // a format needs day, month and year
        Assert.Equal("MM/DD/YY", F.GetDateFormat());
    }

    [Fact]
    public void NumbersAreRoundedHalfAwayFromZeroAndDoNotOverflowTheirField()
    {
        // Halves go away from zero, so -2.5 gives -3. A negative decimal count rounds to hundreds,
        // so 1249 gives 1200.
        Assert.Equal(2.35, (double)F.Round(2.345, 2));
        Assert.Equal(-3.0, (double)F.Round(-2.5, 0));
        Assert.Equal(1200L, (long)F.Round(1249, -2));
        // 12345.68 needs eight characters but the width is 4, so the field is filled with
        // asterisks.
        Assert.Equal("****", F.Str(new __Usual[] { 12345.678, 4, 2 }));
        Assert.Equal("12346", F.Str(new __Usual[] { 12345.678, 5, 0 }));
    }

    [Fact]
    public void FloatsDivideAndTakeTheRemainder()
    {
        // 7.5 % 2 is 7.5 - 3*2 = 1.5.
        Assert.Equal(1.5, (double)((__Usual)7.5 % 2));
        Assert.Equal(2.5, (double)((__Usual)7.5 / 3));
    }

    [Fact]
    public void ArrayBoundsAreKept()
    {
        __Array a = Array(1, 2, 3);
        // Index 3 is one past the last zero-based slot. ADel(4) and AIns(0) are out of range and
        // leave the array unchanged.
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => a[3]);
        F.ADel(a, 4);
        F.AIns(a, 0);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { (int)a[0], (int)a[1], (int)a[2] });
        // The arguments are array, value, start and count. Start 1 with count 2 covers 1 and 2
        // only, so 3 is not found.
        Assert.Equal(0u, F.AScan(new __Usual[] { a, 3, 1, 2 }));    // only the first two elements
        Assert.Equal(3u, F.AScan(new __Usual[] { a, 3, 2 }));
    }

    [Fact]
    public void UsualsCompareByTheRulesOfTheirTypes()
    {
        // With exact off, = is true when the left string starts with the right one.
        Assert.True(__Usual.__InexactEquals("abc", "ab"));          // = compares the right side's length
        Assert.False((__Usual)"abc" == (__Usual)"ab");               // == is exact
        F.SetExact(true);
        Assert.False(__Usual.__InexactEquals("abc", "ab"));
        // Integer and float usuals compare by value.
        Assert.True((__Usual)2 == (__Usual)2.0);
        Assert.True((__Usual)1 < (__Usual)1.5);
        Assert.True(__Usual._NIL == __Usual._NIL);
        Assert.False((__Usual)0 == __Usual._NIL);
        Assert.True(__Usual._NIL == __Usual.op_Implicit(null));      // NIL equals the null object
        Assert.True(F.Empty((string)null));                           // a string never assigned is empty
        Assert.True(F.CToD("01/02/2020") < F.CToD("01/03/2020"));
        // Comparing a string with a number raises Error for both == and <.
        Assert.Throws<Error>(() => (__Usual)"a" == (__Usual)1);
        Assert.Throws<Error>(() => (__Usual)"a" < (__Usual)1);
    }

    [Fact]
    public void StringsAreSearchedAndReplacedToTheEnd()
    {
        // AtLine returns the one-based number of the line where the text is found.
        Assert.Equal(2u, F.AtLine("cd", "ab\r\ncd"));
        Assert.Equal(0u, F.AtLine("zz", "ab\r\ncd"));                 // not found
        // NIL start and count make StrTran replace every occurrence.
        Assert.Equal("a-b-c", F.StrTran(new __Usual[] { "a.b.c", ".", "-", __Usual._NIL, __Usual._NIL }));
        // %V2a ties a to the second argument and %V1b ties b to the first, so "%a-%b" gives "y-x".
        Assert.Equal("y-x", F.VO_Sprintf("%V2a%V1b %a-%b", "x", "y"));  // every mapping is applied
    }

    [Fact]
    public void PicturesShapeTransformedValues()
    {
        // @R inserts the template's "-" into the output, and ! upper-cases the letters.
        Assert.Equal("A-BC", F.Transform((__Usual)"abc", "@R! X-XX"));
        // @) shows a negative number in parentheses, padded to the width of 4.
        Assert.Equal(" (5)", F.Transform((__Usual)(-5), "@) 9999"));
        Assert.Equal("4000000000", F.Transform((__Usual)4000000000.0, "9999999999"));
        // ACot(1) is pi/4, checked to 10 decimal places.
        Assert.Equal(Math.PI / 4, F.ACot(1.0), 10);
    }

    [Fact]
    public void MemoColumnsStopAtTheLineEnd()
    {
        Assert.Equal(3u, F.MLcToPos(new __Usual[] { "ab\r\ncd", 10, 1, 5 }));
    }
}
