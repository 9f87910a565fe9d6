/*
 * Gives typed access to a drt_lager result set on top of DataServer. Getters return 0, "", false
 * or DateTime.MinValue at EOF or BOF, and the setters for Geleert and Leerung do nothing there.
 * Open(cmd, connection) runs the query and then registers drt_lager as the source table,
 * identified by guid, with column info for guid, geleert and leerung. DRT_Leerung.CheckLfs relies
 * on this when it sets Geleert and Leerung and then calls Update.
 */
using System;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;
using System.Data;

namespace ValleVan.DRTLib.Database
{
    public class DRT_LagerServer : DataServer
    {
        public int Lager
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("lager"));
            }
        }

        public string GUID
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("guid").ToString();
            }
        }

        public System.DateTime Ein_Dat
        {
            get
            {
                if (EOF || BOF)
                    return System.DateTime.MinValue;
                // ein_ts must be exactly 14 digits in yyyyMMddHHmmss, otherwise ParseExact throws
                // FormatException.
                System.DateTime date = System.DateTime.ParseExact(FieldGetByName("ein_ts").ToString(), "yyyyMMddHHmmss", null);
                return date;
            }
        }


        public string Artikel
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("artikel").ToString();
            }
        }

        public int LNummer
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("lnummer"));
            }
        }

        public string Lfs_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("lfs_guid").ToString();
            }
        }

        public string La_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("la_guid").ToString();
            }
        }

        public int ULnummer
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("ulnummer"));
            }
        }

        public bool Geleert
        {
            get
            {
                if (EOF || BOF)
                    return false;
                object value = FieldGetByName("geleert");
                // Only a value whose runtime type is bool is converted; any other type, such as a
                // database null, reads as false.
                if (value.GetType() == typeof(bool))
                    return Convert.ToBoolean(value);
                else
                    return false;
            }
            set
            {
                if (EOF || BOF)
                    return;
                // This changes only the current row in the result set; CheckLfs calls Update
                // afterwards to write it back.
                FieldPutByName("geleert", value);
            }
        }

        public int Leerung
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("leerung"));
            }
            set
            {
                if (EOF || BOF)
                    return;
                FieldPutByName("leerung", value);
            }
        }

        public DRT_LagerServer() { }

        public void Open(AdsConnection connection)
        {
            Open("SELECT * FROM drt_lager", connection);
        }

        public void Open(string cmd, AdsConnection connection)
        {
            // The base query runs first; the table and column info below is rebuilt on every call
            // and replaces anything set before.
            base.Open(cmd, connection);

            // set SourceTableInfo
            SourceTableInfo = new DataServerSourceTableInfo[1];
            // guid has the same name in the select and in the table, and is the key used to find
            // the row when changes are written back.
            SourceTableInfo[0] = new DataServerSourceTableInfo()
            {
                Name = "drt_lager",
                IdFieldNameInSelect = "guid",
                IdFieldNameInSourceTable = "guid",
            };

            ColumnInfo = new DataServerColumnInfo[3];

            // guid has UpdateField false, so it serves only to locate the row and is never
            // written.
            ColumnInfo[0] = new DataServerColumnInfo()
            {
                SourceTableName = "drt_lager",
                FieldNameInSelect = "guid",
                FieldNameInSourceTable = "guid",
                DataType = DbType.String,
                UpdateField = false,
            };

            ColumnInfo[1] = new DataServerColumnInfo()
            {
                SourceTableName = "drt_lager",
                FieldNameInSelect = "geleert",
                FieldNameInSourceTable = "geleert",
                DataType = DbType.Boolean,
            };

            // leerung is declared as Decimal here, while the Leerung property converts it with
            // Convert.ToInt32.
            ColumnInfo[2] = new DataServerColumnInfo()
            {
                SourceTableName = "drt_lager",
                FieldNameInSelect = "leerung",
                FieldNameInSourceTable = "leerung",
                DataType = DbType.Decimal,
            };
            this.TableName = "drt_lager";
        }
    }
}
