// Part of the Advantage stand-in: turns the Advantage SQL forms that the callers write into
// PostgreSQL. Statements are split at their ';', and outside string literals: [name] becomes
// "name", :name becomes @name, iif(c, a, b) becomes CASE, SELECT TOP n gets LIMIT n, MERGE without
// USING gets one, the system.columns/indexes/tables views are read from PostgreSQL's catalog, and
// the DDL forms of CREATE TABLE, CREATE INDEX and ALTER TABLE are rewritten.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Advantage.Data.Provider
{
    internal static class AdsSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        /// <summary>The system views, each as the columns its callers read (field types as the engine numbers them).</summary>
        static readonly Dictionary<string, string> SystemViews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["columns"] = "SELECT column_name::text AS name, table_name::text AS parent, (CASE data_type WHEN 'boolean' THEN 1 WHEN 'numeric' THEN 2 " +
                "WHEN 'date' THEN 3 WHEN 'bytea' THEN 6 WHEN 'double precision' THEN 10 WHEN 'integer' THEN 11 WHEN 'smallint' THEN 12 WHEN 'text' THEN 5 " +
                "WHEN 'timestamp without time zone' THEN 14 WHEN 'money' THEN 18 WHEN 'bigint' THEN 21 ELSE 4 END)::smallint AS field_type, " +
                "(CASE data_type WHEN 'boolean' THEN 1 WHEN 'numeric' THEN coalesce(numeric_precision, 0) WHEN 'date' THEN 4 WHEN 'integer' THEN 4 " +
                "WHEN 'smallint' THEN 2 WHEN 'bigint' THEN 8 WHEN 'double precision' THEN 8 WHEN 'timestamp without time zone' THEN 8 " +
                "ELSE coalesce(character_maximum_length, 0) END)::int AS field_length, coalesce(numeric_scale, 0)::int AS field_decimal, " +
                "(is_nullable = 'YES') AS field_can_be_null, coalesce((regexp_match(column_default, '^''(.*)''::'))[1], column_default) AS field_default_value " +
                "FROM information_schema.columns WHERE table_schema = current_schema() ORDER BY ordinal_position",
            ["indexes"] = "SELECT ic.relname::text AS name, tc.relname::text AS parent, (SELECT string_agg(pg_get_indexdef(x.indexrelid, k, true), ';' ORDER BY k) " +
                "FROM generate_series(1, x.indnkeyatts) k) AS index_expression FROM pg_index x JOIN pg_class ic ON ic.oid = x.indexrelid " +
                "JOIN pg_class tc ON tc.oid = x.indrelid WHERE tc.relnamespace = current_schema()::regnamespace",
            ["tables"] = "SELECT t.relname::text AS name, (SELECT ic.relname::text FROM pg_index x JOIN pg_class ic ON ic.oid = x.indexrelid " +
                "WHERE x.indrelid = t.oid AND x.indisprimary) AS table_primary_key FROM pg_class t " +
                "WHERE t.relkind = 'r' AND t.relnamespace = current_schema()::regnamespace",
        };

        /// <summary>Splits at each ';' outside literals, quotes and parentheses; empty pieces are dropped.</summary>
        public static List<string> Split(string sql)
        {
            List<string> result = new List<string>();
            int depth = 0, start = 0;
            char quote = '\0';
            for (int i = 0; i <= sql.Length; i++)
            {
                char c = i < sql.Length ? sql[i] : ';';
                if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
                if (c == '\'' || c == '"') quote = c;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth == 0)
                {
                    string s = sql.Substring(start, i - start).Trim();
                    if (s.Length > 0) result.Add(s);
                    start = i + 1;
                }
            }
            return result;
        }

        /// <summary>Translates one statement into one or more PostgreSQL statements.</summary>
        public static List<string> Translate(string stmt)
        {
            string s = OutsideLiterals(stmt, Plain);
            s = Iif(s);

            Match top = Regex.Match(s, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", I);
            if (top.Success) s = "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value;

            s = Regex.Replace(s, @"^\s*MERGE\s+(?!INTO\b)(\S+)\s+ON\b", "MERGE INTO $1 USING (SELECT 1) AS ads_merge ON", I);

            if (Regex.IsMatch(s, @"^\s*CREATE\s+TABLE\b", I))
                s = Regex.Replace(Types(s), @"\)\s*(AS\s+FREE\s+TABLE|IN\s+DATABASE)\s*$", ")", I);

            Match index = Regex.Match(s, @"^\s*CREATE\s+INDEX\s+(.*?)\s*CANDIDATE\s*$", I);
            if (index.Success) s = "CREATE UNIQUE INDEX " + index.Groups[1].Value;

            if (Regex.IsMatch(s, @"^\s*ALTER\s+TABLE\b", I)) return AlterTable(s);
            return new List<string> { s };
        }

        /// <summary>The rewrites that only touch text outside literals.</summary>
        static string Plain(string code)
        {
            code = Regex.Replace(code, @"\[([^\]]*)\]", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");
            code = Regex.Replace(code, @"(?<![:\w]):(\w+)", "@$1");
            code = Regex.Replace(code, @"\bsystem\.(columns|indexes|tables)\b(?:\s+as\s+(\w+))?", m =>
                "(" + SystemViews[m.Groups[1].Value] + ") AS " + (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value.ToLowerInvariant()), I);
            return code;
        }

        /// <summary>Applies f to each stretch outside '...' literals and "..." names.</summary>
        static string OutsideLiterals(string sql, Func<string, string> f)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                int j = sql.IndexOfAny(new[] { '\'', '"' }, i);
                if (j < 0) j = sql.Length;
                sb.Append(f(sql.Substring(i, j - i)));
                if (j == sql.Length) break;
                int k = sql.IndexOf(sql[j], j + 1);
                if (k < 0) k = sql.Length - 1;
                sb.Append(sql, j, k - j + 1);
                i = k + 1;
            }
            return sb.ToString();
        }

        /// <summary>iif(c, a, b) becomes (CASE WHEN c THEN a ELSE b END), nested ones too.</summary>
        static string Iif(string s)
        {
            Match m;
            while ((m = Regex.Match(s, @"\biif\s*\(", RegexOptions.IgnoreCase)).Success)
            {
                List<string> args = new List<string>();
                int depth = 0, start = m.Index + m.Length, i = start;
                char quote = '\0';
                for (; i < s.Length; i++)
                {
                    char c = s[i];
                    if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
                    if (c == '\'' || c == '"') quote = c;
                    else if (c == '(') depth++;
                    else if (c == ')' && depth-- == 0) break;
                    else if (c == ',' && depth == 0) { args.Add(s.Substring(start, i - start)); start = i + 1; }
                }
                args.Add(s.Substring(start, i - start));
                if (args.Count != 3) throw new ArgumentException("iif needs three arguments: " + s);
                s = s.Substring(0, m.Index) + "(CASE WHEN " + args[0] + " THEN " + args[1] + " ELSE " + args[2] + " END)" + s.Substring(i + 1);
            }
            return s;
        }

        /// <summary>The column types that the engine knows under other names.</summary>
        static string Types(string s)
        {
            s = Regex.Replace(s, @"\bCICHAR\b", "VARCHAR", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bCONSTRAINT\s+NOT\s+NULL\b", "NOT NULL", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bLOGICAL\b", "BOOLEAN", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bMEMO\b", "TEXT", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bDouble\b", "DOUBLE PRECISION");
            s = Regex.Replace(s, @"\bSHORT\b", "SMALLINT", RegexOptions.IgnoreCase);
            return Regex.Replace(s, @"\bInt64\b", "BIGINT");
        }

        /// <summary>
        /// "ALTER TABLE t ADD COLUMN def DROP COLUMN c ALTER COLUMN old new def": the actions get commas,
        /// ALTER COLUMN becomes TYPE / NOT NULL / DEFAULT changes, and a new name a RENAME after it.
        /// </summary>
        static List<string> AlterTable(string s)
        {
            Match m = Regex.Match(Types(s), @"^\s*ALTER\s+TABLE\s+(\S+)\s+(.*?)\s*$", I);
            string table = m.Groups[1].Value;
            List<string> actions = new List<string>(), renames = new List<string>();
            foreach (string part in Regex.Split(m.Groups[2].Value, @"(?=\b(?:ADD|ALTER|DROP)\s+COLUMN\b)", RegexOptions.IgnoreCase))
            {
                string a = part.Trim();
                if (a.Length == 0) continue;
                Match alter = Regex.Match(a, @"^ALTER\s+COLUMN\s+(\S+)\s+(\S+)\s+(.*?)(?=\s+NOT\s+NULL\b|\s+PRIMARY\s+KEY\b|\s+DEFAULT\b|$)(.*)$", I);
                if (!alter.Success) { actions.Add(a); continue; }
                string col = alter.Groups[1].Value, type = alter.Groups[3].Value.Trim(), rest = alter.Groups[4].Value;
                actions.Add("ALTER COLUMN " + col + " TYPE " + type + " USING " + col + "::" + type);
                actions.Add("ALTER COLUMN " + col + (Regex.IsMatch(rest, @"\bNOT\s+NULL\b", I) ? " SET NOT NULL" : " DROP NOT NULL"));
                Match def = Regex.Match(rest, @"\bDEFAULT\s+(.*)$", I);
                actions.Add("ALTER COLUMN " + col + (def.Success ? " SET DEFAULT " + def.Groups[1].Value : " DROP DEFAULT"));
                if (!string.Equals(col, alter.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
                    renames.Add("ALTER TABLE " + table + " RENAME COLUMN " + col + " TO " + alter.Groups[2].Value);
            }
            List<string> result = new List<string> { "ALTER TABLE " + table + " " + string.Join(", ", actions) };
            result.AddRange(renames);
            return result;
        }
    }
}
