/*
 * Gives typed, cursor-based access to rows of the drt_leer table on top of DataServer. Each getter
 * reads one field of the current row. When the cursor is before the first or past the last row,
 * the getters return 0, an empty string, DateTime.MinValue or false instead. The Open overloads
 * build the SELECT text and then describe drt_leer as the source table keyed by leerung, with
 * drt_done as the second described column. drt_done is also the only field this class writes,
 * through FieldPutByName.
 */
using System;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;


namespace ValleVan.DRTLib.Database
{
    public class DRT_LeerungServer : DataServer
    {
        public Int32 Leerung
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("leerung"));
            }
        }

        public Int32 Lager
        {
            get
            {
                if (EOF || BOF) return 0;
                else
                    return Convert.ToInt32(this.FieldGetByName("lager"));
            }
        }

        public DateTime Leer_Dat
        {
            get
            {
                if (EOF || BOF) return DateTime.MinValue;
                else
                {
                    DateTime retval = DateTime.MinValue;
                    try
                    {
                        String date = this.FieldGetByName("leer_ts").ToString().Trim();
                        // Short stamps are padded with zeros to 14 characters, so an 8-digit
                        // yyyyMMdd value parses as midnight of that day. A stamp longer than 14
                        // characters, or otherwise malformed, falls into the catch and yields
                        // DateTime.MinValue.
                        date = date.PadRight(14, '0');
                        retval = DateTime.ParseExact(date, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception) { }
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

        public bool DRT_Done
        {
            get
            {
                if (EOF || BOF) return false;
                else
                {
                    Object retval = this.FieldGetByName("drt_done");
                    // A NULL or any non-bool value reads as false, so only a stored true returns
                    // true.
                    if (retval.GetType() == typeof(bool)) return Convert.ToBoolean(retval);
                    else return false;
                }
            }
            set
            {
                // Outside a row the assignment is silently dropped.
                if (EOF || BOF) return;
                else
                    this.FieldPutByName("drt_done", value);
            }
        }

        public DRT_LeerungServer()
            : base()
        {
        }

        public void Open()
        {
            this.Open("SELECT * FROM drt_leer", AdsController.GetSingleton().GetDefaultConnection());
        }

        public void OpenFiltered(string where)
        {
            String cmd = "SELECT * FROM drt_leer";
            // An empty where opens the whole table; where must not be null, because its Length is
            // read.
            if(where.Length > 0)
                cmd+=" WHERE "+where;
            this.Open(cmd, AdsController.GetSingleton().GetDefaultConnection());
        }

        public void Open(String cmd, AdsConnection connection)
        {
            AdsController adsC = AdsController.GetSingleton();
            base.Open(cmd, connection);

            // These descriptions are attached after base.Open has run with the given command. The
            // leerung column is marked UpdateField = false, while drt_done has no such setting.
            this.SourceTableInfo = new DataServerSourceTableInfo[1];
            this.SourceTableInfo[0] = new DataServerSourceTableInfo() { Name = "drt_leer", IdFieldNameInSelect = "leerung", IdFieldNameInSourceTable = "leerung" };

            this.ColumnInfo = new DataServerColumnInfo[2];
            this.ColumnInfo[0] = new DataServerColumnInfo() { SourceTableName = "drt_leer", FieldNameInSelect = "leerung", FieldNameInSourceTable = "leerung", DataType = System.Data.DbType.Decimal, UpdateField = false };
            this.ColumnInfo[1] = new DataServerColumnInfo() { SourceTableName = "drt_leer", FieldNameInSelect = "drt_done", FieldNameInSourceTable = "drt_done", DataType = System.Data.DbType.Boolean };

            this.TableName = "drt_leer";
        }
    }
}
