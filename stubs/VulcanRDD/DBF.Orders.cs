/*
 * Stand-in for the runtime's DBF driver (see DBF.cs): index orders, kept the plainest way.
 * An order is a sorted list of (key, record number) built by evaluating its key codeblock (or
 * its key expression through the runtime's macro compiler) on every record, with an optional
 * FOR condition, UNIQUE and DESCENDING. Orders live in order bags: one order per bag for NTX,
 * several tags per bag for CDX. A bag file holds the order definitions and their keys in this
 * stand-in's own format (not the original binary layout), so a reopened order seeks and skips
 * at once and compiles its expression only when a key must be computed again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Vulcan.Runtime;

namespace Vulcan.RDD
{
    public partial class DBF
    {
        /// <summary>
        /// A bag file that does not begin with this string is rejected by LoadBag, so bag files in
        /// the binary NTX or CDX layout fail here and AddBag posts an open error for them, unlike
        /// the runtime's real drivers, which open those files.
        /// </summary>
        const string BagMagic = "VulcanRDD order bag 1";

        /// <summary>Extension of an order bag without one.</summary>
        protected virtual string DefaultBagExt { get { return ".NTX"; } }

        /// <summary>True when a bag holds several orders (CDX), false for one order per bag (NTX).</summary>
        protected virtual bool MultiTagBags { get { return false; } }

        struct KeyEntry
        {
            public string Key;
            public uint Rec;
        }

        class Bag
        {
            public string Path;
            public readonly List<Order> Orders = new List<Order>();
            public bool Dirty;
        }

        class Order
        {
            public Bag Bag;
            public string Name, Expr = "", ForExpr = "";
            public ICodeblock KeyBlock, ForBlock;
            public bool Unique, Descending, Binary;     // Binary: made under SetCollation("BINARY"), keys by their bytes
            public char KeyType = 'C';
            public int KeyLen, KeyDec;
            public readonly List<KeyEntry> Keys = new List<KeyEntry>();
            public readonly Dictionary<uint, string> KeyOf = new Dictionary<uint, string>();
            public object TopValue, BottomValue;
            public string Top, Bottom;
        }

        /// <summary>A key could not be computed; the runtime's error record says why.</summary>
        class KeyException : Exception
        {
        }

        readonly List<Bag> m_bags = new List<Bag>();
        Order m_focus;

        IEnumerable<Order> AllOrders
        {
            get
            {
                foreach (Bag bag in m_bags)
                    foreach (Order o in bag.Orders)
                        yield return o;
            }
        }

        #region Keys

        static char KeyTypeOf(object value)
        {
            if (value is string) return 'C';
            if (IsNumber(value)) return 'N';
            if (value is IDate || value is DateTime) return 'D';
            if (value is bool) return 'L';
            return '\0';
        }

        /// <summary>A key as a string that sorts ordinally in the order of the values.</summary>
        string EncodeKey(Order o, object value, bool forSeek)
        {
            if (KeyTypeOf(value) != o.KeyType)
            {
                DataTypeError(value, o.KeyType == 'C' ? typeof(string) : o.KeyType == 'N' ? typeof(double) : o.KeyType == 'D' ? typeof(DateTime) : typeof(bool));
                throw new KeyException();
            }
            switch (o.KeyType)
            {
                case 'C':
                    string text = (string)value;
                    if (text.Length > o.KeyLen)
                        return text.Substring(0, o.KeyLen);
                    return forSeek ? text : text.PadRight(o.KeyLen);
                case 'N':
                    double d = ToDouble(value);
                    if (d == 0)
                        d = 0;   // -0 sorts as 0
                    long bits = BitConverter.DoubleToInt64Bits(d);
                    ulong sortable = bits < 0 ? ~(ulong)bits : (ulong)bits | 0x8000000000000000UL;
                    return sortable.ToString("X16");
                case 'D':
                    DateTime date = value is IDate ? (((IDate)value).IsEmpty ? DateTime.MinValue : ((IDate)value).Value) : (DateTime)value;
                    return date == DateTime.MinValue ? "        " : date.ToString("yyyyMMdd", Inv);
                default:
                    return (bool)value ? "T" : "F";
            }
        }

        static object DecodeKey(Order o, string key)
        {
            switch (o.KeyType)
            {
                case 'N':
                    ulong sortable = Convert.ToUInt64(key, 16);
                    long bits = (sortable & 0x8000000000000000UL) != 0 ? (long)(sortable & 0x7FFFFFFFFFFFFFFFUL) : (long)~sortable;
                    return new DBFloat(BitConverter.Int64BitsToDouble(bits), o.KeyLen, o.KeyDec);
                case 'D':
                    DateTime date;
                    return DateTime.TryParseExact(key, "yyyyMMdd", Inv, System.Globalization.DateTimeStyles.None, out date) ? date : DateTime.MinValue;
                case 'L':
                    return key == "T";
                default:
                    return key;
            }
        }

        object Evaluate(ICodeblock block)
        {
            if (!EvalBlock(block))
                throw new KeyException();
            return Plain(m_valResult);
        }

        ICodeblock CompileExpression(string expr)
        {
            if (!Compile(expr))
                throw new KeyException();
            return (ICodeblock)m_valResult;
        }

        /// <summary>The key of the record in the buffer, or null when the order's condition leaves it out.</summary>
        string CurrentKey(Order o)
        {
            if (o.ForBlock == null && !string.IsNullOrEmpty(o.ForExpr))
                o.ForBlock = CompileExpression(o.ForExpr);
            if (o.ForBlock != null)
            {
                object include = Evaluate(o.ForBlock);
                if (!(include is bool) || !(bool)include)
                    return null;
            }
            if (o.KeyBlock == null)
                o.KeyBlock = CompileExpression(o.Expr);
            return EncodeKey(o, Evaluate(o.KeyBlock), false);
        }

        /// <summary>Character keys compare in the runtime's collation (SetCollation), those of an order made in the
        /// binary collation by their bytes; the others ordinally.</summary>
        static int CompareKeys(Order o, string key1, string key2, int length)
        {
            if (o.KeyType != 'C')
                return string.CompareOrdinal(key1, key2);
            int c = o.Binary ? System.Collections.StructuralComparisons.StructuralComparer.Compare(Ansi.GetBytes(key1.Substring(0, length)), Ansi.GetBytes(key2.Substring(0, length)))
                : State.StringCompare(Ansi.GetBytes(key1), Ansi.GetBytes(key2), (uint)length);
            return c != 0 ? c : key1.Length.CompareTo(key2.Length);
        }

        static int Compare(Order o, string key1, uint rec1, string key2, uint rec2)
        {
            int c = CompareKeys(o, key1, key2, Math.Min(key1.Length, key2.Length));
            if (o.Descending)
                c = -c;
            return c != 0 ? c : rec1.CompareTo(rec2);
        }

        /// <summary>A key against a sought value; a shorter character value matches the start of the key.</summary>
        static int SeekCompare(Order o, string key, string sought)
        {
            if (o.KeyType == 'C' && sought.Length < key.Length)
                key = key.Substring(0, sought.Length);
            int c = CompareKeys(o, key, sought, Math.Min(key.Length, sought.Length));
            return o.Descending ? -c : c;
        }

        static int LowerBound(Order o, string key, uint rec)
        {
            int lo = 0, hi = o.Keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (Compare(o, o.Keys[mid].Key, o.Keys[mid].Rec, key, rec) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        /// <summary>The first position whose key is at (or, with after, past) the sought value.</summary>
        static int SeekBound(Order o, string sought, bool after)
        {
            int lo = 0, hi = o.Keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                int c = SeekCompare(o, o.Keys[mid].Key, sought);
                if (c < 0 || (after && c == 0))
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        static int IndexOf(Order o, uint rec)
        {
            string key;
            if (!o.KeyOf.TryGetValue(rec, out key))
                return -1;
            int pos = LowerBound(o, key, rec);
            return pos < o.Keys.Count && o.Keys[pos].Rec == rec ? pos : -1;
        }

        /// <summary>The positions inside the order's scope.</summary>
        static void Range(Order o, out int lo, out int hi)
        {
            lo = o.Top == null ? 0 : SeekBound(o, o.Top, false);
            hi = (o.Bottom == null ? o.Keys.Count : SeekBound(o, o.Bottom, true)) - 1;
        }

        void BuildOrder(Order o)
        {
            o.Keys.Clear();
            o.KeyOf.Clear();
            if (o.KeyBlock == null)
                o.KeyBlock = CompileExpression(o.Expr);
            // The key's type and width come from the first record (the blank record of an empty table).
            LoadRecord(1);
            object first = Evaluate(o.KeyBlock);
            o.KeyType = KeyTypeOf(first);
            if (o.KeyType == '\0')
            {
                DataTypeError(first, typeof(string));
                throw new KeyException();
            }
            o.KeyLen = o.KeyType == 'C' ? ((string)first).Length : o.KeyType == 'L' ? 1 : 8;
            o.KeyDec = first is IFloat ? ((IFloat)first).Decimals : 0;
            for (uint rec = 1; rec <= m_lRecCount; rec++)
            {
                LoadRecord(rec);
                string key = CurrentKey(o);
                if (key != null)
                    o.Keys.Add(new KeyEntry { Key = key, Rec = rec });
            }
            o.Keys.Sort((a, b) => Compare(o, a.Key, a.Rec, b.Key, b.Rec));
            if (o.Unique)
                o.Keys.RemoveAll(new UniqueFilter().Repeated);
            foreach (KeyEntry e in o.Keys)
                o.KeyOf[e.Rec] = e.Key;
            o.Bag.Dirty = true;
        }

        /// <summary>Drops every entry whose key equals the one before it in the sorted list.</summary>
        class UniqueFilter
        {
            string last;
            public bool Repeated(KeyEntry e)
            {
                bool repeated = last != null && last == e.Key;
                last = e.Key;
                return repeated;
            }
        }

        /// <summary>Brings every order up to date with the record just written.</summary>
        bool UpdateOrders(uint rec)
        {
            try
            {
                foreach (Order o in AllOrders)
                {
                    string old;
                    bool had = o.KeyOf.TryGetValue(rec, out old);
                    string key = CurrentKey(o);
                    if (had && key == old)
                        continue;
                    if (had)
                    {
                        int pos = IndexOf(o, rec);
                        if (pos >= 0)
                            o.Keys.RemoveAt(pos);
                        o.KeyOf.Remove(rec);
                    }
                    if (key != null)
                    {
                        int pos = LowerBound(o, key, 0);
                        if (!(o.Unique && pos < o.Keys.Count && o.Keys[pos].Key == key))
                        {
                            o.Keys.Insert(LowerBound(o, key, rec), new KeyEntry { Key = key, Rec = rec });
                            o.KeyOf[rec] = key;
                        }
                    }
                    o.Bag.Dirty = true;
                }
                return true;
            }
            catch (KeyException)
            {
                return false;
            }
        }

        bool RebuildOrders()
        {
            try
            {
                foreach (Order o in AllOrders)
                    BuildOrder(o);
            }
            catch (KeyException)
            {
                return false;
            }
            SaveBags();
            return true;
        }

        #endregion

        #region Navigation in the controlling order

        void OrderGoTop()
        {
            int lo, hi;
            Range(m_focus, out lo, out hi);
            LoadRecord(lo <= hi ? m_focus.Keys[lo].Rec : 0);
        }

        void OrderGoBottom()
        {
            int lo, hi;
            Range(m_focus, out lo, out hi);
            LoadRecord(lo <= hi ? m_focus.Keys[hi].Rec : 0);
        }

        bool OrderSkipRaw(int lCount)
        {
            Order o = m_focus;
            int lo, hi;
            Range(o, out lo, out hi);
            int pos = m_fEof ? hi + 1 : IndexOf(o, m_lRecno);
            if (pos < 0)
                pos = lCount > 0 ? lo - 1 : hi + 1;   // a record the order leaves out
            pos = Math.Max(lo - 1, Math.Min(hi + 1, pos));
            long target = (long)pos + lCount;
            if (target > hi)
            {
                LoadRecord(0);
                m_fBof = lo > hi;
            }
            else if (target < lo)
            {
                LoadRecord(lo <= hi ? o.Keys[lo].Rec : 0);
                m_fBof = true;
            }
            else
            {
                LoadRecord(o.Keys[(int)target].Rec);
                m_fBof = false;
            }
            return true;
        }

        /// <inheritdoc/>
        public override bool Seek(DBSEEKINFO lpdbsi)
        {
            if (!GoCold())
                return false;
            if (m_focus == null)
            {
                PostError(GenCodes.EG_NOORDER, SubCodes.ERDD_NOORDER, "DBF.Seek");
                return false;
            }
            Order o = m_focus;
            string sought;
            try
            {
                sought = EncodeKey(o, Plain(lpdbsi.lpval), true);
            }
            catch (KeyException)
            {
                return false;
            }
            RefreshRecCount();
            int lo, hi;
            Range(o, out lo, out hi);
            int pos = lpdbsi.fLast ? SeekBound(o, sought, true) - 1 : SeekBound(o, sought, false);
            if (lpdbsi.fLast && (pos < lo || SeekCompare(o, o.Keys[pos].Key, sought) != 0))
                pos++;
            pos = Math.Max(lo, pos);
            m_fBof = false;
            LoadRecord(pos <= hi ? o.Keys[pos].Rec : 0);
            bool ok = true;
            if (!m_fEof)
                ok = SkipFilter(lpdbsi.fLast ? -1 : 1);   // records hidden by the filter or SET DELETED are passed over
            string key;
            bool found = !m_fEof && o.KeyOf.TryGetValue(m_lRecno, out key) && SeekCompare(o, key, sought) == 0;
            if (!found && !lpdbsi.fSoft)
                LoadRecord(0);
            m_fBof = false;
            m_fFound = found;
            return ok && SyncChildren();
        }

        #endregion

        #region Order bags

        string ResolveBagPath(string name)
        {
            if (string.IsNullOrEmpty(name))
                return Path.ChangeExtension(m_dbfName, DefaultBagExt);
            if (!Path.HasExtension(name))
                name += DefaultBagExt;
            if (Path.IsPathRooted(name))
                return Path.GetFullPath(name);
            string full = FullName(name);
            return File.Exists(full) ? full : Path.Combine(Path.GetDirectoryName(m_dbfName), name);
        }

        Bag FindBag(string path)
        {
            foreach (Bag bag in m_bags)
                if (string.Equals(bag.Path, path, StringComparison.OrdinalIgnoreCase))
                    return bag;
            return null;
        }

        static Bag LoadBag(string path)
        {
            Bag bag = new Bag { Path = path };
            using (var r = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
            {
                if (r.ReadString() != BagMagic)
                    throw new InvalidDataException(path + " is not an order bag of this driver");
                int orders = r.ReadInt32();
                for (int i = 0; i < orders; i++)
                {
                    Order o = new Order { Bag = bag, Name = r.ReadString(), Expr = r.ReadString(), ForExpr = r.ReadString() };
                    o.Unique = r.ReadBoolean();
                    o.Descending = r.ReadBoolean();
                    o.KeyType = r.ReadChar();
                    o.KeyLen = r.ReadInt32();
                    o.KeyDec = r.ReadInt32();
                    int count = r.ReadInt32();
                    for (int k = 0; k < count; k++)
                    {
                        KeyEntry e = new KeyEntry { Key = r.ReadString(), Rec = r.ReadUInt32() };
                        o.Keys.Add(e);
                        o.KeyOf[e.Rec] = e.Key;
                    }
                    bag.Orders.Add(o);
                }
            }
            return bag;
        }

        static void SaveBag(Bag bag)
        {
            if (!bag.Dirty)
                return;
            bag.Dirty = false;
            if (bag.Orders.Count == 0)
            {
                File.Delete(bag.Path);
                return;
            }
            using (var w = new BinaryWriter(new FileStream(bag.Path, FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8))
            {
                w.Write(BagMagic);
                w.Write(bag.Orders.Count);
                foreach (Order o in bag.Orders)
                {
                    w.Write(o.Name);
                    w.Write(o.Expr ?? "");
                    w.Write(o.ForExpr ?? "");
                    w.Write(o.Unique);
                    w.Write(o.Descending);
                    w.Write(o.KeyType);
                    w.Write(o.KeyLen);
                    w.Write(o.KeyDec);
                    w.Write(o.Keys.Count);
                    foreach (KeyEntry e in o.Keys)
                    {
                        w.Write(e.Key);
                        w.Write(e.Rec);
                    }
                }
            }
        }

        void SaveBags()
        {
            foreach (Bag bag in m_bags)
                SaveBag(bag);
        }

        void CloseBags()
        {
            SaveBags();
            m_bags.Clear();
            m_focus = null;
        }

        bool AddBag(string path)
        {
            if (FindBag(path) != null)
                return true;
            try
            {
                m_bags.Add(LoadBag(path));
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_OPEN, SubCodes.ERDD_OPEN_ORDER, ex);
                return false;
            }
            return true;
        }

        /// <summary>A CDX table opens its production bag (named like the table) by itself.</summary>
        void OpenProductionBag()
        {
            string path = Path.ChangeExtension(m_dbfName, DefaultBagExt);
            if (MultiTagBags && RT_AutoOpen && File.Exists(path) && AddBag(path) && RT_AutoOrder && m_bags[0].Orders.Count > 0)
                m_focus = m_bags[0].Orders[0];
        }

        /// <summary>An order by number (1-based over all bags) or by name; null for none.</summary>
        Order FindOrder(object order, string bagName)
        {
            order = Plain(order);
            Bag bag = string.IsNullOrEmpty(bagName) ? null : FindBag(ResolveBagPath(bagName));
            int n = 0;
            foreach (Order o in bag == null ? AllOrders : bag.Orders)
            {
                n++;
                if (IsNumber(order) ? n == (int)ToDouble(order) : string.Equals(o.Name, Convert.ToString(order).Trim(), StringComparison.OrdinalIgnoreCase))
                    return o;
            }
            return null;
        }

        int OrderNumber(Order o)
        {
            int n = 0;
            foreach (Order each in AllOrders)
            {
                n++;
                if (each == o)
                    return n;
            }
            return 0;
        }

        #endregion

        #region RDD order functions

        /// <inheritdoc/>
        public override bool OrderCondition(DBORDERCONDINFO lpdbOrdCondInfo)
        {
            m_lpdbOrdCondInfo = lpdbOrdCondInfo ?? new DBORDERCONDINFO();
            return true;
        }

        /// <inheritdoc/>
        public override bool OrderCreate(DBORDERCREATEINFO info)
        {
            if (!GoCold())
                return false;
            if (info.itmCobExpr == null && string.IsNullOrEmpty(info.abExpr))
            {
                PostArgumentError(SubCodes.EDB_EXPRESSION);
                return false;
            }
            DBORDERCONDINFO cond = info.lpdbOrdCondInfo ?? m_lpdbOrdCondInfo;
            bool conditional = cond != null && cond.fActive;
            string path = ResolveBagPath(info.abBagName);
            object name = Plain(info.itmOrder);
            Order o = new Order
            {
                Name = (name is string && ((string)name).Trim().Length > 0 ? ((string)name).Trim() : Path.GetFileNameWithoutExtension(path)).ToUpperInvariant(),
                Expr = info.abExpr ?? "",
                KeyBlock = info.itmCobExpr,
                Unique = info.fUnique,
                Descending = conditional && cond.fDescending,
                Binary = State.Collation == "BINARY",
                ForExpr = conditional ? cond.abFor ?? "" : "",
                ForBlock = conditional ? cond.itmCobFor : null,
            };
            Bag bag = FindBag(path);
            if (bag == null)
            {
                try
                {
                    bag = MultiTagBags && File.Exists(path) ? LoadBag(path) : new Bag { Path = path };
                }
                catch (Exception ex)
                {
                    PostError(GenCodes.EG_CREATE, SubCodes.ERDD_CREATE_ORDER, ex);
                    return false;
                }
                m_bags.Add(bag);
            }
            bag.Orders.RemoveAll(old => !MultiTagBags || string.Equals(old.Name, o.Name, StringComparison.OrdinalIgnoreCase));
            o.Bag = bag;
            bag.Orders.Add(o);
            try
            {
                BuildOrder(o);
            }
            catch (KeyException)
            {
                bag.Orders.Remove(o);
                return false;
            }
            try
            {
                SaveBag(bag);
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_CREATE, SubCodes.ERDD_CREATE_ORDER, ex);
                return false;
            }
            m_lpdbOrdCondInfo = new DBORDERCONDINFO();
            m_focus = o;
            return GoTop();
        }

        /// <inheritdoc/>
        public override bool OrderListAdd(DBORDERINFO lpdbordInfo, string lpstrFullPath)
        {
            if (!GoCold())
                return false;
            string path = ResolveBagPath(lpstrFullPath);
            if (!File.Exists(path))
            {
                PostError(GenCodes.EG_OPEN, SubCodes.ERDD_OPEN_ORDER, new FileNotFoundException(path));
                return false;
            }
            if (!AddBag(path))
                return false;
            if (m_focus != null)
                return true;
            m_focus = lpdbordInfo.fAllTags || lpdbordInfo.itmOrder == null ? FindBag(path).Orders[0] : FindOrder(lpdbordInfo.itmOrder, path);
            return GoTop();
        }

        /// <inheritdoc/>
        public override bool OrderListDelete(DBORDERINFO lpdbordInfo)
        {
            if (!GoCold())
                return false;
            SaveBags();
            Bag only = string.IsNullOrEmpty(lpdbordInfo.sBagName) ? null : FindBag(ResolveBagPath(lpdbordInfo.sBagName));
            string production = MultiTagBags ? Path.ChangeExtension(m_dbfName, DefaultBagExt) : null;
            m_bags.RemoveAll(bag => only != null ? bag == only : !string.Equals(bag.Path, production, StringComparison.OrdinalIgnoreCase));
            if (m_focus != null && !m_bags.Contains(m_focus.Bag))
                m_focus = null;
            return true;
        }

        /// <inheritdoc/>
        public override bool OrderListFocus(DBORDERINFO lpdbordInfo)
        {
            lpdbordInfo.itmResult = m_focus == null ? "" : m_focus.Name;
            object order = Plain(lpdbordInfo.itmOrder);
            if (order == null)
                return true;
            if (!GoCold())
                return false;
            m_focus = IsNumber(order) && ToDouble(order) == 0 ? null : FindOrder(order, lpdbordInfo.sBagName);
            return true;
        }

        /// <inheritdoc/>
        public override bool OrderListRebuild()
        {
            if (!GoCold())
                return false;
            return RebuildOrders() && GoTop();
        }

        /// <inheritdoc/>
        public override bool OrderDestroy(DBORDERINFO lpdbordInfo)
        {
            if (!GoCold())
                return false;
            Order o = FindOrder(lpdbordInfo.itmOrder, lpdbordInfo.sBagName);
            if (o == null)
            {
                PostError(GenCodes.EG_NOORDER, SubCodes.ERDD_NOORDER, "DBF.OrderDestroy");
                return false;
            }
            o.Bag.Orders.Remove(o);
            o.Bag.Dirty = true;
            SaveBag(o.Bag);
            if (o.Bag.Orders.Count == 0)
                m_bags.Remove(o.Bag);
            if (m_focus == o)
                m_focus = null;
            return true;
        }

        /// <inheritdoc/>
        public override bool OrderInfo(DBOrderInfo uiMsg, DBORDERINFO info)
        {
            object order = Plain(info.itmOrder);
            Order o = order == null || (IsNumber(order) && ToDouble(order) == 0) ? m_focus : FindOrder(order, info.sBagName);
            object value = Plain(info.itmResult);
            int lo = 0, hi = -1;
            if (o != null)
                Range(o, out lo, out hi);
            switch (uiMsg)
            {
                case DBOrderInfo.DBOI_ORDERCOUNT:
                    Bag bag = string.IsNullOrEmpty(info.sBagName) ? null : FindBag(ResolveBagPath(info.sBagName));
                    int count = 0;
                    foreach (Order each in bag == null ? AllOrders : bag.Orders)
                        count++;
                    info.itmResult = count;
                    break;
                case DBOrderInfo.DBOI_BAGEXT:
                    info.itmResult = DefaultBagExt;
                    break;
                case DBOrderInfo.DBOI_NUMBER:
                    info.itmResult = OrderNumber(o);
                    break;
                case DBOrderInfo.DBOI_NAME:
                    info.itmResult = o == null ? "" : o.Name;
                    break;
                case DBOrderInfo.DBOI_EXPRESSION:
                    info.itmResult = o == null ? "" : o.Expr;
                    break;
                case DBOrderInfo.DBOI_CONDITION:
                    info.itmResult = o == null ? "" : o.ForExpr;
                    break;
                case DBOrderInfo.DBOI_BAGNAME:
                    info.itmResult = o == null ? "" : Path.GetFileName(o.Bag.Path);
                    break;
                case DBOrderInfo.DBOI_FULLPATH:
                    info.itmResult = o == null ? "" : o.Bag.Path;
                    break;
                case DBOrderInfo.DBOI_ISDESC:
                    info.itmResult = o != null && o.Descending;
                    break;
                case DBOrderInfo.DBOI_ISCOND:
                    info.itmResult = o != null && (o.ForBlock != null || o.ForExpr.Length > 0);
                    break;
                case DBOrderInfo.DBOI_UNIQUE:
                    info.itmResult = o != null && o.Unique;
                    break;
                case DBOrderInfo.DBOI_KEYTYPE:
                    info.itmResult = o == null ? "" : o.KeyType.ToString();
                    break;
                case DBOrderInfo.DBOI_KEYSIZE:
                    info.itmResult = o == null ? 0 : o.KeyLen;
                    break;
                case DBOrderInfo.DBOI_KEYDEC:
                    info.itmResult = o == null ? 0 : o.KeyDec;
                    break;
                case DBOrderInfo.DBOI_KEYCOUNT:
                    info.itmResult = hi - lo + 1;
                    break;
                case DBOrderInfo.DBOI_POSITION:
                    int pos = o == null || m_fEof ? -1 : IndexOf(o, m_lRecno);
                    info.itmResult = pos < lo || pos > hi ? 0 : pos - lo + 1;
                    break;
                case DBOrderInfo.DBOI_RECNO:
                    info.itmResult = m_lRecno;
                    break;
                case DBOrderInfo.DBOI_KEYVAL:
                    string key;
                    info.itmResult = o != null && !m_fEof && o.KeyOf.TryGetValue(m_lRecno, out key) ? DecodeKey(o, key) : null;
                    break;
                case DBOrderInfo.DBOI_SETCODEBLOCK:
                    info.itmResult = o == null ? null : o.KeyBlock;
                    break;
                case DBOrderInfo.DBOI_SCOPETOP:
                case DBOrderInfo.DBOI_SCOPETOPCLEAR:
                    if (o == null)
                        break;
                    info.itmResult = o.TopValue;
                    return SetScope(o, true, uiMsg == DBOrderInfo.DBOI_SCOPETOP ? value : null);
                case DBOrderInfo.DBOI_SCOPEBOTTOM:
                case DBOrderInfo.DBOI_SCOPEBOTTOMCLEAR:
                    if (o == null)
                        break;
                    info.itmResult = o.BottomValue;
                    return SetScope(o, false, uiMsg == DBOrderInfo.DBOI_SCOPEBOTTOM ? value : null);
                default:
                    return base.OrderInfo(uiMsg, info);
            }
            return true;
        }

        /// <summary>Sets (or, with null, clears) the top or bottom scope of an order; the record pointer stays.</summary>
        bool SetScope(Order o, bool top, object value)
        {
            string key = null;
            if (value != null)
            {
                try
                {
                    key = EncodeKey(o, value, true);
                }
                catch (KeyException)
                {
                    return false;
                }
            }
            if (top)
            {
                o.TopValue = value;
                o.Top = key;
            }
            else
            {
                o.BottomValue = value;
                o.Bottom = key;
            }
            return true;
        }

        #endregion
    }
}
