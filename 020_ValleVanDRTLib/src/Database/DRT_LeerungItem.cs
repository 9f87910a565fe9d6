/*
 * Holds one drt_leer record in memory: the leerung number, its time stamp, lager, artikel and the
 * drt_done flag. The values are set together, either by the five-argument constructor or later by
 * SetData.
 */
using System;
using Advantage.Data.Provider;
using ValleVan.DatabaseLibrary;

namespace ValleVan.DRTLib.Database
{
    public class DRT_LeerungItem
    {
        public int Leerung { get; protected set; }
        public DateTime TimeStamp { get; protected set; }
        public int Lager { get; protected set; }
        public String Artikel { get; protected set; }
        /// <summary>
        /// This is the only property with a public setter, so callers can mark a record done
        /// without rebuilding it.
        /// </summary>
        public bool Drt_Done { get; set; }

        public DRT_LeerungItem() { }

        public DRT_LeerungItem(int leerung, DateTime timestamp, int lager, String artikel, bool drt_done)
        {
            this.SetData(leerung,timestamp,lager,artikel,drt_done);
        }

        public void SetData(int leerung, DateTime timestamp, int lager, String artikel, bool drt_done)
        {
            this.Leerung = leerung;
            this.TimeStamp = timestamp;
            this.Lager = lager;
            this.Artikel = artikel;
            this.Drt_Done = drt_done;
        }
    }
}
