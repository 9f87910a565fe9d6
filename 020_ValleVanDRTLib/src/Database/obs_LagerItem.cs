/*
 * Plain in-memory record of one lager entry: lager, entry number, entry time, source lager,
 * ulnummer and a geleert flag. The values are set together through the constructor or SetData.
 */
using System;

namespace ValleVan.DRTLib.Database
{
    class obs_LagerItem
    {
        public int Lager { get;  protected set; }
        public int LNummer { get;  protected set; }
        public DateTime EnterTimeStamp { get;  protected set; }
        public int Lag_Von { get;  protected set; }
        public int ULnummer { get;  protected set; }
        /// <summary>
        /// Only Geleert has a public setter; the other properties change only through SetData or a
        /// subclass.
        /// </summary>
        public bool Geleert { get; set; }

        public obs_LagerItem() { }


        public obs_LagerItem(int lager, int lnummer, DateTime enterTimeStamp, int lag_von, int ulnummer, bool geleert)
        {
            this.SetData(lager, lnummer, enterTimeStamp, lag_von, ulnummer, geleert);
        }

        public void SetData(int lager, int lnummer, DateTime enterTimeStamp, int lag_von, int ulnummer, bool geleert)
        {
           this.Lager = lager;
           this.LNummer = lnummer;
           this.EnterTimeStamp = enterTimeStamp;
           this.Lag_Von = lag_von;
           this.ULnummer = ulnummer;
           this.Geleert = geleert;
        }
    }
}
