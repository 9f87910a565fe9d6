/*
 * Exercises the DBFNTX and DBFCDX drivers through the runtime's DB functions, which act on
 * whichever work area is current. Each test instance gets its own temporary folder. Create and Use
 * build and open tables there, People fills a NAME/AGE table and leaves it open, and OrderOnName
 * adds an order keyed on NAME in a named bag. SetDeleted is a global setting, so it is reset to
 * false before each test and again in Dispose, which also closes every area before deleting the
 * folder.
 */
using System;
using System.IO;
using Vulcan;
using Vulcan.Runtime;
using Xunit;
using F = VulcanRTFuncs.Functions;

namespace VulcanRDD.Tests
{
    /// <summary>The DBF drivers through the runtime's own DB functions.</summary>
    public class DbfTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "vrdd-" + Guid.NewGuid().ToString("N"));

        public DbfTests()
        {
            Directory.CreateDirectory(dir);
            F.SetDeleted(false);
        }

        public void Dispose()
        {
            F.VODBCloseAll();
            F.SetDeleted(false);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Paths carry no extension; the driver adds one, which is why the header check reads
        /// people.DBF.
        /// </summary>
        string Table(string name) { return Path.Combine(dir, name); }

        static __Usual U(object o) { return new __Usual(o); }

        /// <summary>
        /// One field description: name, type letter, length and decimals, each converted to __Usual
        /// implicitly.
        /// </summary>
        static __Usual Row(string name, string type, int len, int dec)
        {
            return U(new __Array(new __Usual[] { name, type, len, dec }));
        }

        static __Array Structure(params __Usual[] rows) { return new __Array(rows); }

        /// <summary>A codeblock as the compiler would make it, here from a lambda.</summary>
        static __Usual Block(Func<object> body)
        {
            // The block ignores its arguments, declares none and has empty source text; the body
            // runs each time the driver needs the key or condition.
            return U(new _Codeblock(new RuntimeCodeblock(args => body(), 0), ""));
        }

        static __Usual Field(string name) { return F.FieldGet(new __Usual[] { name }); }

        static void Put(string name, object value) { Assert.True(F.VODBFieldPut(F.FieldPos(name), U(value))); }

        /// <summary>
        /// Unwraps the value to a CLR object, so tests compare it with a string, int, bool,
        /// __VOFloat or __VODate.
        /// </summary>
        static object Get(string name) { return Field(name).ToObject(); }

        void Create(string name, string driver, params __Usual[] rows)
        {
            Assert.True(F.DBCreate(new __Usual[] { Table(name), U(Structure(rows)), driver }));
        }

        void Use(string name, string driver, bool shared = false)
        {
            // The arguments are: open in a new area, driver, file, no alias, shared, and not
            // read-only. Without an alias the area takes its name from the file, which
            // SetRelationMovesTheChild relies on when it names ORDERS.
            Assert.True(F.DBUseArea(new __Usual[] { true, driver, Table(name), __Usual._NIL, shared, false }));
        }

        void People(string driver, params string[] names)
        {
            Create("people", driver, Row("NAME", "C", 10, 0), Row("AGE", "N", 3, 0));
            Use("people", driver);
            // Ages start at 20 and rise by one per name, so the n-th name gets 19 + n; in ("Ann",
            // "Bob"), Bob is 21.
            int age = 20;
            foreach (string name in names)
            {
                Assert.True(F.DBAppend());
                Put("NAME", name);
                Put("AGE", age++);
            }
        }

        string Names()
        {
            string result = "";
            // Walks the current order from its top, so filters, scopes and the deleted setting all
            // shape the list. Each fixed-width NAME is trimmed.
            for (F.DBGoTop(); !F.EOF(); F.DBSkip(new __Usual[] { 1 }))
                result += ((string)Get("NAME")).Trim() + " ";
            return result.Trim();
        }

        void OrderOnName(string bag)
        {
            // The arguments are tag name, bag file, key text and key block. Tests pass distinct
            // bag names so the order files do not clash.
            Assert.True(F.DBCreateOrder(new __Usual[] { "NAME", Table(bag), "NAME", Block(() => Get("NAME")) }));
        }

        // ------------------------------------------------------------------ jobs

        [Fact]
        public void CreateAppendReplaceAndReadBack()
        {
            People("DBFNTX", "Ann", "Bob");
            F.DBGoTo(U(1));
            Put("NAME", "Anna");
            // Closing writes the replaced name, so the reopen below reads it back.
            F.DBCloseArea();

            Use("people", "DBFNTX");
            Assert.Equal(2u, F.LastRec());
            Assert.Equal("Anna      ", Get("NAME"));
            F.DBSkip(new __Usual[] { 1 });
            Assert.Equal("Bob       ", Get("NAME"));
            Assert.Equal(21, Get("AGE"));
            Assert.Equal("", F.FieldName(0));                 // no field 0: an empty name
            F.DBCloseArea();
            byte[] file = File.ReadAllBytes(Table("people.DBF"));
            // The DBF header keeps the record count as a 32-bit integer at byte 4.
            Assert.Equal(2, BitConverter.ToInt32(file, 4));   // record count in the header
        }

        [Fact]
        public void DeleteAndRecall()
        {
            People("DBFNTX", "Ann", "Bob");
            F.DBGoTo(U(2));
            Assert.True(F.DBDelete());
            Assert.True(F.VODBDeleted());
            F.DBCloseArea();
            // The deletion mark survives the close and reopen. SetDeleted is false, so DBGoTo
            // still reaches record 2.
            Use("people", "DBFNTX");
            F.DBGoTo(U(2));
            Assert.True(F.VODBDeleted());
            Assert.True(F.DBRecall());
            Assert.False(F.VODBDeleted());
        }

        [Fact]
        public void CreateOrderSeekAndSkipInIt()
        {
            // Records are numbered Cid 1, Ann 2, Bob 3, so Bob is found at 3.
            People("DBFNTX", "Cid", "Ann", "Bob");
            OrderOnName("byname");
            Assert.Equal("Ann Bob Cid", Names());
            Assert.True(F.VODBSeek(U("Bob"), false));
            Assert.True(F.VODBFound());
            Assert.Equal(3u, F.RecNo());
            F.DBSkip(new __Usual[] { 1 });
            Assert.Equal("Cid       ", Get("NAME"));
            Assert.True(F.VODBSeek(U("B"), false));   // a shorter value matches the start of the key
            Assert.Equal(3u, F.RecNo());
            // Bz falls between Bob and Cid, so a soft seek lands on Cid without setting found.
            F.VODBSeek(U("Bz"), true);                // soft seek stops at the next key
            Assert.False(F.VODBFound());
            Assert.Equal("Cid       ", Get("NAME"));
            F.DBGoTo(U(1));
            // Record 1, Cid, becomes Aaron.
            Put("NAME", "Aaron");                     // a changed key moves in the order
            Assert.Equal("Aaron Ann Bob", Names());
            F.DBAppend();
            Put("NAME", "Bob");
            // The third argument seeks the last match: the new Bob is record 4, after record 3.
            F.VODBSeek(U("Bob"), false, true);        // seek last: the last of equal keys
            Assert.Equal(4u, F.RecNo());
        }

        [Fact]
        public void SetFocusSwitchesOrders()
        {
            People("DBFCDX", "Cid", "Ann", "Bob");
            // With a nil bag the order goes into the table's production bag, the file
            // ReopenWithTheOrder finds as people.CDX.
            Assert.True(F.DBCreateOrder(new __Usual[] { "NAME", __Usual._NIL, "NAME", Block(() => Get("NAME")) }));
            // The keys are minus AGE: Bob -22, Ann -21, Cid -20, so ascending order puts the
            // oldest first.
            Assert.True(F.DBCreateOrder(new __Usual[] { "OLDEST", __Usual._NIL, "-AGE", Block(() => -(int)Get("AGE")) }));
            Assert.Equal("Bob Ann Cid", Names());                     // the order created last
            // OrdSetFocus returns the tag that had focus before, and it matches the new tag
            // regardless of case.
            Assert.Equal("OLDEST", F.OrdSetFocus(new __Usual[] { "name" }));
            Assert.Equal("Ann Bob Cid", Names());
            Assert.Equal("NAME", F.OrdSetFocus(new __Usual[] { 0 }));  // natural order
            Assert.Equal("Cid Ann Bob", Names());
            // Position 2 is OLDEST, the order created second.
            F.OrdSetFocus(new __Usual[] { 2 });
            Assert.Equal("OLDEST", F.OrdName(new __Usual[] { }));
        }

        [Fact]
        public void SetRelationMovesTheChild()
        {
            Create("orders", "DBFNTX", Row("CUST", "C", 3, 0), Row("ITEM", "C", 8, 0));
            Use("orders", "DBFNTX");
            // Record 1 is customer B's bike and record 2 is customer A's apple.
            foreach (string[] o in new[] { new[] { "B", "bike" }, new[] { "A", "apple" } })
            {
                F.DBAppend();
                Put("CUST", o[0]);
                Put("ITEM", o[1]);
            }
            Assert.True(F.DBCreateOrder(new __Usual[] { "CUST", Table("cust"), "CUST", Block(() => Get("CUST")) }));
            // Each Use opens a new area; the two numbers let childItem switch between the child
            // and the parent.
            uint orders = F.VODBGetSelect();
            People("DBFNTX", "A", "B");
            uint people = F.VODBGetSelect();
            // NAME is 10 wide, so Left gives a 3-character key in the same form as CUST. The
            // relation seeks that key in the child's CUST order each time the parent moves.
            Assert.True(F.DBSetRelation(new __Usual[] { "ORDERS", Block(() => F.Left((string)Get("NAME"), 3)), "LEFT(NAME,3)" }));
            string item = null;
            // Switches back to the parent after reading, because DBSkip and DBGoTop act on the
            // current area.
            Action childItem = () => { F.VODBSetSelect((int)orders); item = F.EOF() ? "eof" : ((string)Get("ITEM")).Trim(); F.VODBSetSelect((int)people); };
            F.DBGoTop();
            childItem();
            Assert.Equal("apple", item);
            F.DBSkip(new __Usual[] { 1 });
            childItem();
            Assert.Equal("bike", item);
            F.DBSkip(new __Usual[] { 1 });                            // the parent at its end takes the child there
            childItem();
            Assert.Equal("eof", item);
            F.VODBSetSelect((int)orders);
            // Hides apple. When the parent, on A, seeks again, the child's only match is filtered
            // out, so the child ends at EOF.
            F.VODBSetFilter((Codeblock)Block(() => ((string)Get("ITEM")).Trim() != "apple").ToObject(), "ITEM<>'apple'");
            F.VODBSetSelect((int)people);
            F.DBGoTop();                                              // the child's filter is its own
            childItem();
            Assert.Equal("eof", item);
        }

        [Fact]
        public void ReopenWithTheOrder()
        {
            People("DBFCDX", "Cid", "Ann", "Bob");
            Assert.True(F.DBCreateOrder(new __Usual[] { "NAME", __Usual._NIL, "NAME", Block(() => Get("NAME")) }));
            F.DBCloseArea();
            Assert.True(File.Exists(Table("people.CDX")));

            Use("people", "DBFCDX");                 // the production bag opens with the table
            Assert.Equal("NAME", F.OrdName(new __Usual[] { 1 }));
            Assert.Equal("Ann Bob Cid", Names());
            // Cid is record 1, reached through the reopened NAME order.
            Assert.True(F.VODBSeek(U("Cid"), false));
            Assert.Equal(1u, F.RecNo());
        }

        [Fact]
        public void ReopenNtxWithDBSetIndexAndKeepItCurrent()
        {
            People("DBFNTX", "cid", "Ann", "bob");
            Assert.True(F.DBCreateOrder(new __Usual[] { "UNAME", Table("uname"), "UPPER(NAME)" }));   // compiled from text
            F.DBCloseArea();

            Use("people", "DBFNTX");
            // An NTX order does not open with the table, so DBSetIndex reopens it by its full file
            // name, and the key text comes back with it.
            Assert.True(F.DBSetIndex(new __Usual[] { Table("uname.NTX") }));
            Assert.Equal("UPPER(NAME)", F.IndexKey(new __Usual[] { 1 }));
            // Upper-case keys sort ANN, BOB, CID whatever case is stored.
            Assert.Equal("Ann bob cid", Names());
            F.DBAppend();
            Put("NAME", "Abe");                                       // the reopened order keeps up
            Assert.Equal("Abe Ann bob cid", Names());
            // The key is upper case, so the seek value is too.
            F.VODBSeek(U("BOB"), false);
            Assert.True(F.VODBFound());
        }

        // ------------------------------------------------------------------ rules

        [Fact]
        public void FieldTypesRoundTrip()
        {
            // The same table name serves both drivers, so the second pass recreates it. The
            // drivers keep memos in different files, DBT and FPT, and both are checked after the
            // loop.
            foreach (string driver in new[] { "DBFNTX", "DBFCDX" })
            {
                Create("types", driver, Row("TEXT", "C", 300, 0), Row("PRICE", "N", 8, 2), Row("BORN", "D", 8, 0),
                    Row("OK", "L", 1, 0), Row("NOTE", "M", 10, 0), Row("COUNT", "I", 4, 0), Row("RATE", "B", 8, 3));
                Use("types", driver);
                // 293 characters in a 300-wide field, read back padded with spaces.
                string longText = new string('x', 290) + "end";
                string note = "first line\r\n" + new string('m', 1000);
                F.DBAppend();
                Put("TEXT", longText);
                // N 8.2 keeps two decimals, so 1234.567 is stored as 1234.57.
                Put("PRICE", new __VOFloat(1234.567, 2));
                Put("BORN", new __VODate(1999, 12, 31));
                Put("OK", true);
                Put("NOTE", note);
                Put("COUNT", -7);
                Put("RATE", 0.125);
                F.DBAppend();                                         // a second record stays blank
                Put("NOTE", "short");
                F.DBGoTo(U(1));
                Put("NOTE", note + "!");                              // a longer memo moves, the next one stays
                F.DBCloseArea();

                Use("types", driver);
                Assert.Equal(longText.PadRight(300), Get("TEXT"));
                Assert.Equal(1234.57, ((__VOFloat)Get("PRICE")).Value);
                Assert.Equal(new DateTime(1999, 12, 31), ((__VODate)Get("BORN")).Value);
                Assert.Equal(true, Get("OK"));
                Assert.Equal(note + "!", Get("NOTE"));
                Assert.Equal(-7, Get("COUNT"));
                Assert.Equal(0.125, ((__VOFloat)Get("RATE")).Value);
                F.DBSkip(new __Usual[] { 1 });
                Assert.Equal("short", Get("NOTE"));
                // The blank record reads back as empty values: an empty date, false and 0.
                Assert.True(((__VODate)Get("BORN")).IsEmpty);
                Assert.Equal(false, Get("OK"));
                Assert.Equal(0.0, ((__VOFloat)Get("PRICE")).Value);
                // 123456.00 needs 9 characters, one more than the width of 8, so the write fails
                // and sets the error's subcode.
                Assert.False(F.VODBFieldPut(F.FieldPos("PRICE"), U(123456.0)));   // too wide for N 8.2
                Assert.Equal((uint)SubCodes.ERDD_DATAWIDTH, State.ErrInfo.SubCode);
                F.DBCloseArea();
            }
            Assert.True(File.Exists(Table("types.DBT")) && File.Exists(Table("types.FPT")));
        }

        [Fact]
        public void CharacterKeysFollowTheCollation()
        {
            People("DBFNTX", "carl", "Bob", "anna");
            // The collation is global, so the finally block restores the previous one.
            string old = F.SetCollation("CLIPPER");
            try
            {
                // Each collation needs its own order, built while that collation is in force, and
                // each order goes into its own bag.
                OrderOnName("clipper");
                Assert.Equal("Bob anna carl", Names());              // by character code
                F.SetCollation("WINDOWS");
                OrderOnName("windows");
                Assert.Equal("anna Bob carl", Names());              // alphabetically, whatever the case
                // B matches the start of Bob, which is record 2.
                F.VODBSeek(U("B"), false);
                Assert.Equal(2u, F.RecNo());
            }
            finally
            {
                F.SetCollation(old);
            }
        }

        [Fact]
        public void SetDeletedHidesDeletedRecords()
        {
            People("DBFNTX", "Ann", "Bob", "Cid", "Dan");
            // Deletes Ann (record 1) and Cid (record 3).
            foreach (int rec in new[] { 1, 3 })
            {
                F.DBGoTo(U(rec));
                F.DBDelete();
            }
            Assert.Equal("Ann Bob Cid Dan", Names());
            F.SetDeleted(true);
            Assert.Equal("Bob Dan", Names());
            F.DBGoBottom();
            // From Dan, one step back passes over the deleted Cid and lands on Bob.
            F.DBSkip(new __Usual[] { -1 });
            Assert.Equal("Bob       ", Get("NAME"));
            OrderOnName("byname");
            F.VODBSeek(U("Cid"), false);                              // a deleted key is not found
            Assert.False(F.VODBFound());
            Assert.True(F.EOF());
        }

        [Fact]
        public void DescendingAndConditionalOrders()
        {
            People("DBFNTX", "Ann", "Bob", "Cid", "Dan");
            // The for condition AGE > 20 is given as text and as a block. The eleventh argument,
            // true, makes the order created next descending, as the ISDESC query below confirms.
            // Ann, at 20, is left out.
            Assert.True(F.OrdCondSet(new __Usual[] { "AGE>20", Block(() => (int)Get("AGE") > 20), __Usual._NIL, __Usual._NIL,
                __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, true }));
            OrderOnName("older");
            // Descending by name over Bob (21), Cid (22) and Dan (23).
            Assert.Equal("Dan Cid Bob", Names());
            Assert.True(F.VODBSeek(U("Cid"), false));
            F.DBGoTo(U(1));
            Put("AGE", 99);                                           // now meets the condition
            // Ann enters the order and, as the lowest name, comes last.
            Assert.Equal("Dan Cid Bob Ann", Names());
            __Usual cond = default(__Usual);
            // An empty bag and a nil order query the current order, and the answer comes back
            // through cond.
            F.VODBOrderInfo((uint)Vulcan.RDD.DBOrderInfo.DBOI_ISDESC, "", __Usual._NIL, ref cond);
            Assert.True((bool)cond);
        }

        [Fact]
        public void EofAndBof()
        {
            Create("empty", "DBFNTX", Row("NAME", "C", 5, 0));
            Use("empty", "DBFNTX");
            // An empty table is at both EOF and BOF, on record 1, one past the last.
            Assert.True(F.EOF() && F.BOF());
            Assert.Equal(1u, F.RecNo());
            F.VODBCloseArea();

            People("DBFNTX", "Ann", "Bob");
            F.DBGoTop();
            // Skipping back from the first record sets BOF but stays on record 1.
            F.DBSkip(new __Usual[] { -1 });
            Assert.True(F.BOF());
            Assert.False(F.EOF());
            Assert.Equal(1u, F.RecNo());
            F.DBGoBottom();
            F.DBSkip(new __Usual[] { 1 });
            Assert.True(F.EOF());
            // Past the end the position is LastRec + 1, here 3.
            Assert.Equal(3u, F.RecNo());
            Assert.Equal("          ", Get("NAME"));                  // the blank record past the end
            F.DBSkip(new __Usual[] { -1 });
            Assert.Equal(2u, F.RecNo());
            OrderOnName("byname");
            F.VODBSeek(U("Zed"), false);
            Assert.False(F.VODBFound());
            Assert.True(F.EOF());
        }

        [Fact]
        public void ScopesLimitTheOrder()
        {
            People("DBFNTX", "Ann", "Bob", "Cid", "Dan", "Eve");
            OrderOnName("byname");
            // The bottom value "D" matches keys by their start, so Dan is inside the scope and Eve
            // is not.
            __Usual top = "B", bottom = "D";
            Assert.True(F.VODBOrderInfo((uint)Vulcan.RDD.DBOrderInfo.DBOI_SCOPETOP, "", __Usual._NIL, ref top));
            Assert.True(F.VODBOrderInfo((uint)Vulcan.RDD.DBOrderInfo.DBOI_SCOPEBOTTOM, "", __Usual._NIL, ref bottom));
            Assert.Equal("Bob Cid Dan", Names());
            // The key count also stays within the scope.
            Assert.Equal(3, F.OrdKeyCount());
            F.DBGoTop();
            F.DBSkip(new __Usual[] { -1 });
            // Stepping back from the scope's top sets BOF and leaves the record at Bob.
            Assert.True(F.BOF());
            Assert.Equal("Bob       ", Get("NAME"));
            // Eve lies outside the scope, so the seek fails and ends at EOF.
            F.VODBSeek(U("Eve"), false);
            Assert.False(F.VODBFound());
            Assert.True(F.EOF());
        }

        [Fact]
        public void UniqueOrderAndReindex()
        {
            People("DBFNTX", "Ann", "Ann", "Bob");
            // The fifth argument, true, makes the order unique: of the two Ann records, only the
            // first gets a key.
            Assert.True(F.DBCreateOrder(new __Usual[] { "NAME", Table("uniq"), "NAME", Block(() => Get("NAME")), true }));
            Assert.Equal("Ann Bob", Names());
            F.DBGoTo(U(1));
            Put("NAME", "Cid");
            // Record 1 becomes Cid. Record 2, still Ann, never got a key in the order, so Ann
            // drops out of the list.
            Assert.Equal("Bob Cid", Names());
            Assert.True(F.DBReindex());                               // the second Ann comes back
            Assert.Equal("Ann Bob Cid", Names());
        }

        [Fact]
        public void RecordLocksAndExclusiveUse()
        {
            People("DBFNTX", "Ann", "Bob");
            F.VODBCloseArea();
            // Both areas open the table shared. The second gets the next area number, which the
            // switch at first + 1 assumes.
            Use("people", "DBFNTX", true);
            uint first = F.VODBGetSelect();
            Use("people", "DBFNTX", true);   // a second work area on the same table
            Assert.True(F.VODBRLock(U(1)));
            F.VODBSetSelect((int)first);
            // The other area holds record 1, so this area cannot lock it; record 2 is free.
            Assert.False(F.VODBRLock(U(1)));
            Assert.True(F.VODBRLock(U(2)));
            F.DBGoTo(U(2));
            Put("NAME", "Bea");
            // Releases record 2, whose new name the other area then reads.
            F.VODBUnlock(__Usual._NIL);
            F.VODBSetSelect((int)first + 1);
            F.DBGoTo(U(2));
            Assert.Equal("Bea       ", Get("NAME"));
            F.VODBCloseAll();
            Use("people", "DBFNTX");                                  // exclusive
            // The table is now open exclusively, so a second, shared open fails and sets NetErr.
            Assert.False(F.VODBUseArea(true, "DBFNTX", Table("people"), "AGAIN", true, false));
            Assert.True(F.NetErr());
        }
    }
}
