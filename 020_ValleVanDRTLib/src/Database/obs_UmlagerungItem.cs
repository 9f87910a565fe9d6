/*
 * Holds one relocation record: its number, time stamp, the article taken in and out, the source
 * and target store numbers, and the DRT_Done flag.
 */
using System;

namespace ValleVan.DRTLib.Database
{
    /// <summary>
    /// Every value except DRT_Done can be set only through the constructor or SetData, so a record
    /// is always filled as a whole. DRT_Done stays publicly writable so it can be marked as
    /// processed.
    /// </summary>
    public class obs_UmlagerungItem
    {
        protected int ulnummer;
        public int ULnummer
        {
            get { return ulnummer; }
            protected set { ulnummer = value; }
        }

        protected DateTime timestamp;
        public DateTime TimeStamp
        {
            get { return timestamp; }
            protected set { timestamp = value; }
        }

        protected string artikel_in;
        public string Artikel_In {
            get { return artikel_in; }
            protected set { artikel_in = value; }
        }

        protected string artikel_out;
        public string Artikel_Out
        {
            get { return artikel_out; }
            protected set { artikel_out = value; }
        }

        protected int lag_von;
        public int Lag_Von
        {
            get { return lag_von; }
            protected set { lag_von = value; }
        }

        protected int lag_nach;
        public int Lag_Nach
        {
            get { return lag_nach; }
            protected set { lag_nach = value; }
        }

        protected bool drt_done;
        public bool DRT_Done
        {
            get { return drt_done; }
            set { drt_done = value; }
        }

        public obs_UmlagerungItem()
        {

        }

        public obs_UmlagerungItem(int ulnummer, DateTime timestamp, string artikel_in, string artikel_out, int lag_von, int lag_nach, bool drt_done)
        {
            SetData(ulnummer, timestamp, artikel_in, artikel_out, lag_von, lag_nach, drt_done);
        }

        /// <summary>
        /// Sets all seven values in one call; the parameters follow the constructor's order, with
        /// lag_von before lag_nach.
        /// </summary>
        public void SetData(int ulnummer, DateTime timestamp, string artikel_in, string artikel_out, int lag_von, int lag_nach, bool drt_done)
        {
            ULnummer = ulnummer;
            TimeStamp = timestamp;
            Artikel_In = artikel_in;
            Artikel_Out = artikel_out;
            Lag_Von = lag_von;
            Lag_Nach = lag_nach;
            DRT_Done = drt_done;
        }

    }
}
