// Stand-in for the Advantage Client Engine functions (AdvantageClientEngine.ACE) that AdsBuilder
// calls to read a table's indexes. Tables and indexes are handles into the stand-in's own table;
// the indexes are read from PostgreSQL's catalog in the connection's schema. Each returns 0 (no error).
using System;
using System.Collections.Generic;
using System.Data;
using Advantage.Data.Provider;

namespace AdvantageClientEngine
{
    public static class ACE
    {
        class Index
        {
            public string Name, Expression;
            public bool Primary, Unique, Descending;
        }

        class Table
        {
            public List<IntPtr> Indexes = new List<IntPtr>();
        }

        /// <summary>
        /// Uses only hConnect and pucName; the alias, table type, character type, locking, rights,
        /// options and collation that the real engine honours are ignored, and an unknown
        /// connection handle throws where the real engine returns an error code.
        /// </summary>
        public static UInt32 AdsOpenTable90(IntPtr hConnect, string pucName, string pucAlias, UInt16 usTableType, UInt16 usCharType,
            UInt16 usLockType, UInt16 usCheckRights, UInt32 ulOptions, string pucCollation, out IntPtr phTable)
        {
            AdsConnection conn = AdsConnection.Lookup<AdsConnection>(hConnect);
            Table table = new Table();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT ic.relname, (SELECT string_agg(pg_get_indexdef(x.indexrelid, k, true), ';' ORDER BY k) FROM generate_series(1, x.indnkeyatts) k), " +
                "x.indisprimary, x.indisunique, pg_index_column_has_property(x.indexrelid, 1, 'desc') FROM pg_index x JOIN pg_class ic ON ic.oid = x.indexrelid " +
                "JOIN pg_class tc ON tc.oid = x.indrelid WHERE tc.relnamespace = current_schema()::regnamespace AND tc.relname = lower(:name) ORDER BY ic.relname";
            cmd.Parameters.Add(new AdsParameter("name", pucName));
            using (AdsDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    table.Indexes.Add(AdsConnection.Register(new Index
                    {
                        Name = r.GetString(0), Expression = r.GetString(1), Primary = r.GetBoolean(2), Unique = r.GetBoolean(3), Descending = r.GetBoolean(4)
                    }));
            phTable = AdsConnection.Register(table);
            return 0;
        }

        public static UInt32 AdsGetAllIndexes(IntPtr hTable, IntPtr[] ahIndex, ref UInt16 pusArrayLen)
        {
            List<IntPtr> all = AdsConnection.Lookup<Table>(hTable).Indexes;
            UInt16 n = (UInt16)Math.Min(Math.Min(all.Count, pusArrayLen), ahIndex.Length);
            all.CopyTo(0, ahIndex, 0, n);
            pusArrayLen = n;
            return 0;
        }

        public static UInt32 AdsIsIndexPrimaryKey(IntPtr hIndex, out UInt16 pbPrimaryKey)
        {
            pbPrimaryKey = (UInt16)(AdsConnection.Lookup<Index>(hIndex).Primary ? 1 : 0);
            return 0;
        }

        public static UInt32 AdsGetIndexName(IntPtr hIndex, char[] pucName, ref UInt16 pusLen)
        {
            return Copy(AdsConnection.Lookup<Index>(hIndex).Name, pucName, ref pusLen);
        }

        /// <summary>The key columns, separated by ';'.</summary>
        public static UInt32 AdsGetIndexExpr(IntPtr hIndex, char[] pucExpr, ref UInt16 pusLen)
        {
            return Copy(AdsConnection.Lookup<Index>(hIndex).Expression, pucExpr, ref pusLen);
        }

        public static UInt32 AdsIsIndexDescending(IntPtr hIndex, out UInt16 pbDescending)
        {
            pbDescending = (UInt16)(AdsConnection.Lookup<Index>(hIndex).Descending ? 1 : 0);
            return 0;
        }

        public static UInt32 AdsIsIndexUnique(IntPtr hIndex, out UInt16 pbUnique)
        {
            pbUnique = (UInt16)(AdsConnection.Lookup<Index>(hIndex).Unique ? 1 : 0);
            return 0;
        }

        public static UInt32 AdsCloseAllIndexes(IntPtr hTable)
        {
            Table t = AdsConnection.Lookup<Table>(hTable);
            foreach (IntPtr h in t.Indexes) AdsConnection.Release(h);
            t.Indexes.Clear();
            return 0;
        }

        public static UInt32 AdsCloseTable(IntPtr hTable)
        {
            // Releases only the table handle, not its index handles, which the real engine closes
            // along with the table.
            AdsConnection.Release(hTable);
            return 0;
        }

        /// <summary>
        /// Truncates silently and returns 0 where the real engine reports an insufficient buffer.
        /// </summary>
        static UInt32 Copy(string value, char[] buffer, ref UInt16 len)
        {
            int n = Math.Min(value.Length, Math.Min(len, buffer.Length));
            value.CopyTo(0, buffer, 0, n);
            len = (UInt16)n;
            return 0;
        }
    }
}
