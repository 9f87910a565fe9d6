/*
 * Gives typed, read-only access to a drt_ausein result set on top of DataServer. Each property
 * reads one column of the current row, and at EOF or BOF it returns 0, "" or DateTime.MinValue, so
 * loops that test EOF can read without guarding. The parameterless and string Open overloads build
 * a SELECT on the default connection from AdsController and set TableName. DRT_AusEin instead uses
 * the inherited Open with its own connection.
 */
using System;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;

namespace ValleVan.DRTLib.Database
{
    public class DRT_AusEinServer : DataServer
    {
        public int LNum_Aus
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                // Convert.ToInt32 throws on a database null instead of returning 0.
                return Convert.ToInt32(FieldGetByName("lnum_aus"));
            }
        }

        public string ALfs_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("alfs_guid").ToString();
            }
        }

        public string ALa_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("ala_guid").ToString();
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

        public int LNum_Ein
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("lnum_ein"));
            }
        }

        public string ELfs_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("elfs_guid").ToString();
            }
        }

        public string ELa_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                return FieldGetByName("ela_guid").ToString();
            }
        }

        public int Lager
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                return Convert.ToInt32(FieldGetByName("lager"));
            }
        }

        public System.DateTime Aus_Dat
        {
            get
            {
                if (EOF || BOF)
                    return System.DateTime.MinValue;
                // aus_ts must be exactly 14 digits in the yyyyMMddHHmmss layout, otherwise
                // ParseExact throws FormatException; the null provider means the current culture.
                System.DateTime date = System.DateTime.ParseExact(FieldGetByName("aus_ts").ToString(), "yyyyMMddHHmmss", null);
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

        public DRT_AusEinServer() { }

        public void Open()
        {
            this.Open("SELECT * FROM drt_ausein");
        }

        /// <summary>
        /// where is appended unchanged after WHERE; an empty string selects the whole table, and
        /// null throws on Length.
        /// </summary>
        public void OpenFiltered(string where)
        {
            string sql = "SELECT * FROM drt_ausein";
            if (where.Length > 0)
                sql += " WHERE " + where;

            this.Open(sql);
        }

        /// <summary>
        /// TableName is set only after the query has been opened.
        /// </summary>
        public void Open(string cmd)
        {
            AdsController controller = AdsController.GetSingleton();
            this.Open(cmd, controller.GetDefaultConnection());
            this.TableName = "drt_ausein";
        }
    }
}
