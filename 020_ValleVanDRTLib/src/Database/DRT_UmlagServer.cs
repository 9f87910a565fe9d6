/*
 * Gives typed access to drt_umlag rows. Each row moves stock out of one lager (lag_von, artikel,
 * net_von) into up to three target slots, each with its own lager, artikel and netto. The getters
 * return 0, an empty string, DateTime.MinValue or false when the cursor is outside a row. The
 * filtered Open builds a WHERE clause from the arguments that are set and passes it to Open(cmd,
 * connection). That overload attaches the drt_umlag metadata keyed by ulnummer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;

namespace ValleVan.DRTLib.Database
{
    public class DRT_UmlagServer : DataServer
    {
        public int ULNummer
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("ulnummer"));
            }
        }

        public int Lag_Von
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("lag_von"));
            }
        }

        /// <summary>
        /// The numeric getters use Convert, so a NULL in one of these columns throws an
        /// InvalidCastException rather than returning 0.
        /// </summary>
        public int Lag_Nach1
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("lag_nach1"));
            }
        }

        public int Lag_Nach2
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("lag_nach2"));
            }
        }

        public int Lag_Nach3
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("lag_nach3"));
            }
        }

        public DateTime UDate
        {
            get
            {
                if (EOF || BOF) return DateTime.MinValue;
                else
                {
                    // The stored value must be exactly yyyyMMddHHmmss. Anything else, including
                    // NULL, which becomes an empty string, throws a FormatException out of the
                    // getter.
                    DateTime retval = DateTime.ParseExact(this.FieldGetByName("um_ts").ToString(), "yyyyMMddHHmmss", null);
                    return retval;
                }
            }
        }

        public String Artikel
        {
            get
            {
                if (EOF || BOF) return "";
                else
                    return this.FieldGetByName("artikel").ToString();
            }
        }

        public String Art_Neu1
        {
            get
            {
                if (EOF || BOF) return "";
                else
                    return this.FieldGetByName("art_neu1").ToString();
            }
        }

        public String Art_Neu2
        {
            get
            {
                if (EOF || BOF) return "";
                else
                    return this.FieldGetByName("art_neu2").ToString();
            }
        }

        public String Art_Neu3
        {
            get
            {
                if (EOF || BOF) return "";
                else
                    return this.FieldGetByName("art_neu3").ToString();
            }
        }

        public decimal Net_Von
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToDecimal(this.FieldGetByName("net_von"));
            }
        }

        public decimal Net_Nach1
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToDecimal(this.FieldGetByName("net_nach1"));
            }
        }

        public decimal Net_Nach2
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToDecimal(this.FieldGetByName("net_nach2"));
            }
        }

        public decimal Net_Nach3
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToDecimal(this.FieldGetByName("net_nach3"));
            }
        }

        public bool Gueltig
        {
            get
            {
                if (EOF || BOF) return false;
                else
                {
                    Object retval = this.FieldGetByName("gueltig");
                    // Only a stored bool true reads as true; NULL or any other type gives false.
                    if (retval.GetType() == typeof(bool)) return Convert.ToBoolean(retval);
                    else return false;
                }
            }
        }

        public bool DRT_Done
        {
            get
            {
                if (EOF || BOF) return false;
                else
                {
                    Object retval = this.FieldGetByName("drt_done");
                    if (retval.GetType() == typeof(bool)) return Convert.ToBoolean(retval);
                    else return false;
                }
            }
            set
            {
                // The assignment does nothing outside a row. CheckAll follows it with Update to
                // store the change.
                if (EOF || BOF) return;
                else
                    this.FieldPutByName("drt_done", value);
            }
        }

        public DRT_UmlagServer()
            : base()
        {
        }

        public void Open(AdsConnection connection)
        {
            this.Open("SELECT * FROM drt_umlag", connection);
        }

        /// <summary>
        /// Each filter is applied only when its argument is set: lag_von above 0, ulnummer 0 or
        /// more (pass a negative value to skip it), von other than DateTime.MinValue and bis other
        /// than DateTime.MaxValue. Both time bounds are exclusive.
        /// </summary>
        public void Open(AdsConnection connection, int lag_von, int ulnummer, String artikel, DateTime von, DateTime bis)
        {
            List<String> wherePart = new List<String>();
            if (lag_von > 0)
                wherePart.Add("lag_von = " + lag_von.ToString());
            if (ulnummer >= 0)
                wherePart.Add("ulnummer = " + ulnummer.ToString());
            if (von != DateTime.MinValue)
                wherePart.Add("um_ts > '" + Config.GetTS(von) + "'");
            if (bis != DateTime.MaxValue)
                wherePart.Add("um_ts < '" + Config.GetTS(bis) + "'");
            // The artikel condition is always added, so the query always has a WHERE clause. For
            // numeric articles the trimmed text is parsed as a decimal in the invariant culture,
            // so "007" becomes 7, while null or blank input throws a FormatException. Otherwise
            // the text is quoted with its single quotes doubled, so a'b becomes 'a''b', and null
            // matches an empty artikel.
            if(Config.GetInst().Num_Artikel)
                wherePart.Add("artikel = "+ Decimal.Parse((artikel ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else
                wherePart.Add("artikel = '" + (artikel ?? "").Replace("'", "''") + "'");

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM drt_umlag");
            if (wherePart.Count > 0)
            {
                sql.Append(" WHERE ");
                // Conditions are joined with AND in the order they were added.
                for (int i = 0; i < wherePart.Count; i++)
                {
                    if (i > 0) sql.Append(" AND ");
                    sql.Append(wherePart[i]);
                }
            }
            this.Open(sql.ToString(), connection);
        }

        public void Open(String cmd, AdsConnection connection)
        {
            base.Open(cmd, connection);

            // Set after base.Open: drt_umlag is the source table keyed by ulnummer. The described
            // columns are ulnummer, marked UpdateField = false, and drt_done.
            this.SourceTableInfo = new DataServerSourceTableInfo[1];
            this.SourceTableInfo[0] = new DataServerSourceTableInfo() { Name = "drt_umlag", IdFieldNameInSelect = "ulnummer", IdFieldNameInSourceTable = "ulnummer" };

            this.ColumnInfo = new DataServerColumnInfo[2];
            this.ColumnInfo[0] = new DataServerColumnInfo() { SourceTableName = "drt_umlag", FieldNameInSelect = "ulnummer", FieldNameInSourceTable = "ulnummer", DataType = System.Data.DbType.Decimal, UpdateField = false };
            this.ColumnInfo[1] = new DataServerColumnInfo() { SourceTableName = "drt_umlag", FieldNameInSelect = "drt_done", FieldNameInSourceTable = "drt_done", DataType = System.Data.DbType.Boolean };

            this.TableName = "drt_umlag";
        }
    }
}
