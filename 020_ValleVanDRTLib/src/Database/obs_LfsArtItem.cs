/*
 * Two views of a delivery article row. obs_LfsArtItem is a plain holder that is filled only
 * through its constructor or SetData. LfsArtServer reads the same columns straight from the
 * current row of an open query over an lfs/lfsart table pair. Controller opens an LfsArtServer,
 * steps through it with GoTop, EOF and Skip, reads its properties, and writes DRT_Done back with
 * Update. Each LfsArtServer getter returns a fixed default instead of reading a field when the
 * cursor is at EOF or BOF.
 */
using System;
using System.Data;

namespace ValleVan.DRTLib.Database
{
    /// <summary>
    /// Outside code can change only DRT_Done; every other value is set through the constructor or
    /// SetData, which assigns all nine at once.
    /// </summary>
    public class obs_LfsArtItem
    {
        protected int lnummer;
        public int LNummer
        {
            get { return lnummer; }
            protected set { lnummer = value; }
        }

        protected string _LA_Guid;
        public string LA_Guid
        {
            get { return _LA_Guid; }
            protected set { _LA_Guid = value; }
        }

        protected string _Lfs_Guid;
        public string Lfs_Guid
        {
            get { return _Lfs_Guid; }
            protected set { _Lfs_Guid = value; }
        }

        protected DateTime zweit;
        public DateTime Zweit
        {
            get { return zweit; }
            protected set { zweit = value; }
        }

        protected string artikel;
        public string Artikel
        {
            get { return artikel; }
            protected set { artikel = value; }
        }

        protected int lag_nach;
        public int Lag_Nach
        {
            get { return lag_nach; }
            protected set { lag_nach = value; }
        }

        protected int lag_von;
        public int Lag_Von
        {
            get { return lag_von; }
            protected set { lag_von = value; }
        }

        protected RichtungEnum richtung;
        public RichtungEnum Richtung
        {
            get { return richtung; }
            protected set { richtung = value; }
        }

        protected bool _DRT_Done;
        public bool DRT_Done
        {
            get { return _DRT_Done; }
            set { _DRT_Done = value; }
        }


        public obs_LfsArtItem() { }

        public obs_LfsArtItem(int lnummer, string la_guid, string lfs_guid, DateTime zweit, string artikel, int lag_nach, int lag_von, RichtungEnum richtung, bool drt_done)
        {
            SetData(lnummer, la_guid, lfs_guid, zweit, artikel, lag_nach, lag_von, richtung, drt_done);
        }

        public void SetData(int lnummer, string la_guid, string lfs_guid, DateTime zweit, string artikel, int lag_nach, int lag_von, RichtungEnum richtung, bool drt_done)
        {
            LNummer = lnummer;
            LA_Guid = la_guid;
            Lfs_Guid = lfs_guid;
            Zweit = zweit;
            Artikel = artikel;
            Lag_Nach = lag_nach;
            Lag_Von = lag_von;
            Richtung = richtung;
            DRT_Done = drt_done;
        }
    }

    /// <summary>
    /// A cursor over the joined delivery rows; each property reads one column of the current row by
    /// its select alias.
    /// </summary>
    public class LfsArtServer : DataServer
    {
        public int LNummer
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                else
                    return Convert.ToInt32(FieldGetByName("lnummer"));
            }
        }

        public string LA_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                else
                    return (string)FieldGetByName("la_guid");
            }
        }

        public string Lfs_Guid
        {
            get
            {
                if (EOF || BOF)
                    return "";
                else
                    return (string)FieldGetByName("lfs_guid");
            }
        }

        /// <summary>
        /// Builds the booking time from two columns. The date comes from dat_zweit, and the hours
        /// and minutes come from the text in zeit_zweit.
        /// </summary>
        public DateTime Zweit
        {
            get
            {
                if (EOF || BOF)
                    return DateTime.MinValue;
                else
                {
                    object dat = FieldGetByName("dat_zweit");
                    DateTime buchung = DateTime.MinValue;
                    // A dat_zweit that is not a DateTime, such as a null field, leaves the base at
                    // DateTime.MinValue, and only the time part is added to it.
                    if (dat.GetType() == typeof(DateTime))
                    {
                        buchung = (DateTime)dat;
                    }
                    string zeit = FieldGetByName("zeit_zweit") as string;
                    // Reads characters 0–1 as hours and 3–4 as minutes. For example, "07:45" on a
                    // date of 2 March adds 7 hours and 45 minutes. Text shorter than 5 characters
                    // adds no time at all.
                    if (zeit != null && zeit.Length >= 5)
                    {
                        buchung = buchung.AddHours(double.Parse(zeit.Substring(0, 2)));
                        buchung = buchung.AddMinutes(double.Parse(zeit.Substring(3, 2)));
                    }
                    return buchung;
                }
            }
        }

        public string Artikel
        {
            get
            {
                if (EOF || BOF)
                    return "";
                else
                    return FieldGetByName("artikel").ToString();
            }
        }

        public int Lag_Nach
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                else
                    return Convert.ToInt32(FieldGetByName("lag_nach"));
            }
        }

        public int Lag_Von
        {
            get
            {
                if (EOF || BOF)
                    return 0;
                else
                    return Convert.ToInt32(FieldGetByName("lag_von"));
            }
        }


        public decimal Netto
        {
            get
            {
                if (EOF || BOF)
                    return 0.0M;
                else
                    return Convert.ToDecimal(FieldGetByName("netto"));
            }
        }

        /// <summary>
        /// At EOF or BOF this returns Ausgang, not Unknown.
        /// </summary>
        public RichtungEnum Richtung
        {
            get
            {
                if (EOF || BOF)
                    return RichtungEnum.Ausgang;
                else
                {
                    object rich = FieldGetByName("richtung");
                    // The database booking type 1 means Eingang and 2 means Ausgang; these are not
                    // the enum's own numbers (Eingang = 0, Ausgang = 1). Any other value, or a
                    // value that is neither decimal nor int, gives Unknown.
                    if (rich.GetType() == typeof(decimal) || rich.GetType() == typeof(int))
                    {
                        if (Convert.ToInt32(rich) == 1)
                            return RichtungEnum.Eingang;
                        else if (Convert.ToInt32(rich) == 2)
                            return RichtungEnum.Ausgang;
                    }

                    return RichtungEnum.Unknown;
                }
            }
        }

        public bool DRT_Done
        {
            get
            {
                if (EOF || BOF)
                    return false;
                else
                {
                    object drt_done = FieldGetByName("drt_done");
                    // Only a stored bool counts; any other field type reads as false, so such a
                    // row is treated as still open.
                    if (drt_done.GetType() == typeof(bool))
                        return Convert.ToBoolean(drt_done);
                    else
                        return false;
                }
            }
            set
            {
                // Setting the flag outside a row is silently ignored; the caller must still call
                // Update to store the change.
                if (EOF || BOF)
                    return;

                FieldPutByName("drt_done", value);
            }
        }


        public LfsArtServer() { }

        /// <summary>
        /// Opens the delivery rows of one lfs/lfsart pair that still have drt_done = false, and
        /// sets up how the row maps back to the lfsart table for Update.
        /// </summary>
        public void Open(string lfsName, string lfsartName)
        {
            ValleVan.DatabaseLibrary.AdsController controller = ValleVan.DatabaseLibrary.AdsController.GetSingleton();
            // The table names are put into the SQL text as given. The LEFT OUTER JOIN keeps rows
            // that have no matching richtung entry, and for those the richtung column is empty.
            string comm = "SELECT la.lnummer, la.artikel, la.lag_von, la.lag_nach, r.buchtyp as richtung, l.dat_zweit, l.zeit_zweit, la.la_guid, l.lfs_guid, la.netto, la.drt_done " +
                          "FROM " + lfsartName + " as la " +
                          "inner join " + lfsName + " as l on la.lfs_guid = l.lfs_guid " +
                          "LEFT OUTER JOIN richtung as r ON l.richtung = r.richtung " +
			              "WHERE la.drt_done = false";

            // ExternalLfsFilter from the settings file is added verbatim after "and". It must
            // therefore be a complete SQL condition that uses the aliases la, l and r.
            if (Config.GetInst().ExternalLfsFilter.Length > 0)
                comm += " and " + Config.GetInst().ExternalLfsFilter;

            Open(comm, controller.GetDefaultConnection());

            // Names the lfsart table as the only source table, with la_guid as the key column in
            // both the select and the table.
            SourceTableInfo = new DataServerSourceTableInfo[1];
            SourceTableInfo[0] = new DataServerSourceTableInfo() { Name = lfsartName, IdFieldNameInSelect = "la_guid", IdFieldNameInSourceTable = "la_guid" };

            // Lists la_guid, marked UpdateField = false, and drt_done as a Boolean column;
            // drt_done is the only column the setter above writes.
            ColumnInfo = new DataServerColumnInfo[2];
            ColumnInfo[0] = new DataServerColumnInfo() { SourceTableName = lfsartName, FieldNameInSelect = "la_guid", FieldNameInSourceTable = "la_guid", DataType = DbType.String, UpdateField = false };
            ColumnInfo[1] = new DataServerColumnInfo() { SourceTableName = lfsartName, FieldNameInSelect = "drt_done", FieldNameInSourceTable = "drt_done", DataType = DbType.Boolean};

            TableName = lfsartName;
        }
    }
}
