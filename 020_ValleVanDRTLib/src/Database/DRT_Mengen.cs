/*
 * Recomputes the stock of one lager and artikel pair from all movements since that pair's previous
 * Leerung, and writes the result to lagerpos and lagerbuch. One shared instance from GetInst runs
 * each correction at once. While Buffered is true, it instead collects distinct pairs for a later
 * RunBuffer call. Each correction sums incoming and outgoing netto from three delivery table pairs
 * and from drt_umlag. It then either merges the totals into lagerpos and adds a lagerbuch line, or
 * deletes the lagerpos row.
 */
using System;
using System.Collections.Generic;
using Advantage.Data.Provider;
using ValleVan.DatabaseLibrary;

namespace ValleVan.DRTLib.Database
{
    class DRT_Mengen
    {
        /// <summary>
        /// Incoming and outgoing kilograms for one pair. kg_Netto is their difference, so 1200 in
        /// and 800 out give 400. IsEmpty is true only when both values are exactly zero.
        /// </summary>
        private struct _EinAus
        {
            public decimal kg_Eingang, kg_Ausgang;
            public decimal kg_Netto { get { return kg_Eingang - kg_Ausgang; } }

            public bool IsEmpty
            {
                get
                {
                    return kg_Eingang == 0 && kg_Ausgang == 0;
                }
            }
        }

        private struct _MKEItem
        {
            public string Artikel;
            public int Lager;
        }

        /// <summary>
        /// Created lazily by GetInst; the buffer and the Buffered flag live on this one instance
        /// and are shared by every caller.
        /// </summary>
        static private DRT_Mengen __instance = null;
        private List<_MKEItem> buffer;
        private bool _bufferd;
        public bool Buffered { get => _bufferd; set =>_bufferd = value; }

        private DRT_Mengen()
        {
            this.ClearBuffer();
        }

        public static DRT_Mengen GetInst()
        {
            if (__instance == null)
                __instance = new DRT_Mengen();
            return __instance;
        }

        public void ClearBuffer()
        {
            this.buffer = new List<_MKEItem>();
        }

        /// <summary>
        /// With Buffered false the correction runs immediately. Otherwise the pair is appended only
        /// if no equal Lager and Artikel pair is already queued, so repeated calls for one pair
        /// lead to a single correction.
        /// </summary>
        public void MengenKorrekturEinzel(AdsConnection connection, int lager, string artikel)
        {
            if (!Buffered)
                this._MengenKorrekturEinzel(connection, lager, artikel);
            else
                if (!this.buffer.Exists(delegate(_MKEItem item)
                    {
                        return item.Lager == lager && item.Artikel == artikel;
                    }))
                    this.buffer.Add(new _MKEItem() { Lager = lager, Artikel = artikel });
        }

        /// <summary>
        /// Runs the queued pairs in the order they were first added. The list is not emptied here,
        /// so a second call repeats the same corrections until ClearBuffer is called.
        /// </summary>
        public void RunBuffer(AdsConnection connection)
        {
            foreach (_MKEItem item in this.buffer)
            {
                this._MengenKorrekturEinzel(connection, item.Lager, item.Artikel);
            }
        }

        private void _MengenKorrekturEinzel(AdsConnection connection, int lager, string artikel)
        {
            // ermittle TimeStamp der letzten Leerung
            DRT_LeerungItem li = DRT_Leerung.VorherigeLeerungItem(connection, lager, artikel, DateTime.Now);
            // Only movements after this previous Leerung are counted. If none is found,
            // lastLeerung stays DateTime.MinValue and every movement of the pair is included.
            DateTime lastLeerung = DateTime.MinValue;
            if (li != null) lastLeerung=li.TimeStamp;

            // lfs100 und lfsart10
            _EinAus kg = new _EinAus();

            // The four sources are summed into kg. For example, 1200 kg in via lfs100 plus 500 kg
            // out via drt_umlag, with nothing else, gives input 1200, output 500 and bestand 700.
            _EinAus lfs100 = this.CalcEinAusFromLfs("lfs100", "lfsart10", lager, artikel, lastLeerung);
            kg.kg_Eingang += lfs100.kg_Eingang;
            kg.kg_Ausgang += lfs100.kg_Ausgang;

            _EinAus lfs200 = this.CalcEinAusFromLfs("lfs200", "lfsart20", lager, artikel, lastLeerung);
            kg.kg_Eingang += lfs200.kg_Eingang;
            kg.kg_Ausgang += lfs200.kg_Ausgang;

            _EinAus lfs500 = this.CalcEinAusFromLfs("lfs500", "lfsart50", lager, artikel, lastLeerung);
            kg.kg_Eingang += lfs500.kg_Eingang;
            kg.kg_Ausgang += lfs500.kg_Ausgang;

            _EinAus umlag = this.CalcEinAusFromUmlag(lager, artikel, lastLeerung);
            kg.kg_Eingang += umlag.kg_Eingang;
            kg.kg_Ausgang += umlag.kg_Ausgang;

            AdsCommand Cmd = connection.CreateCommand();

            // With LeerePositionenEintragen set, a lagerpos row is written even when both totals
            // are zero. Otherwise a pair without any movement has its lagerpos row deleted
            // instead.
            if (Config.GetInst().LeerePositionenEintragen || !kg.IsEmpty)
            {
                // An existing row has input, output and bestand overwritten with the recomputed
                // totals, not added to them. maxcbm from the lager table is supplied only when a
                // new row is inserted.
                Cmd.CommandText = "MERGE lagerpos ON (lager = " + lager.ToString() + " and artikel = " + Config.GetInst().GetArtikelSqlPart(artikel) + ")";
                Cmd.CommandText += " WHEN MATCHED THEN UPDATE SET [input] = " + Config.GetSqlDecimal(kg.kg_Eingang) + ", [output] = " + Config.GetSqlDecimal(kg.kg_Ausgang) + ", bestand = " + Config.GetSqlDecimal(kg.kg_Netto);
                Cmd.CommandText += " WHEN NOT MATCHED THEN INSERT (lager, artikel, input, [output], bestand, maxcbm) VALUES (" + lager.ToString() + ", " + Config.GetInst().GetArtikelSqlPart(artikel) + ", " + Config.GetSqlDecimal(kg.kg_Eingang) + ", " + Config.GetSqlDecimal(kg.kg_Ausgang) + ", " + Config.GetSqlDecimal(kg.kg_Netto) + ", " + Config.GetSqlDecimal(this.GetMaxCbm(lager)) + ")";
                Cmd.ExecuteNonQuery();

                //  schreibe lagerbuch

                Cmd.CommandText = "INSERT INTO lagerbuch (nummer, datum, zeit, nutzer, lnummer, lager, artikel, best_alt, input, [output], best_neu, bemerk) VALUES ";
                // The new lagerbuch number is one above the current maximum. best_alt is recorded
                // as 0.0, with today's date and time in yyyy-MM-dd and HH:mm form.
                Cmd.CommandText += " ( (SELECT max(nummer) FROM lagerbuch)+1, '" + DateTime.Now.ToString("yyyy-MM-dd") + "', '" + DateTime.Now.ToString("HH:mm") + "', 'DRT', 0, " + lager.ToString() + ", " + Config.GetInst().GetArtikelSqlPart(artikel) + ", 0.0, " + Config.GetSqlDecimal(kg.kg_Eingang) + ", " + Config.GetSqlDecimal(kg.kg_Ausgang) + ", " + Config.GetSqlDecimal(kg.kg_Netto) + ",'DRT;')";
                Cmd.ExecuteNonQuery();

                Cmd.Dispose();
            }
            else
            {
                Cmd.CommandText = "DELETE FROM lagerpos WHERE (lager = " + lager.ToString() + " and artikel = " + Config.GetInst().GetArtikelSqlPart(artikel) + ")";
                Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads maxcbm through AdsController's default command. No row, or a NULL value, gives 0;
        /// any other value must come back as Decimal for the cast to succeed.
        /// </summary>
        private Decimal GetMaxCbm(int lager)
        {
            Decimal retVal = 0;
            String cmd = "SELECT maxcbm FROM lager WHERE lager = " + lager.ToString();
            AdsCommand adsC = AdsController.GetSingleton().CreateDefaultCommand();
            adsC.CommandText = cmd;
            object o = adsC.ExecuteScalar();
            ErrorLogger.DebugOut("  MAXCBM  " + cmd+";  "+ (o==null?"not set":o.GetType().ToString()+" Val: "+o.ToString()));
            if (o != null && o != DBNull.Value) retVal = (Decimal)o;
            return retVal;
        }

        private _EinAus CalcEinAusFromLfs(String lfs, string la, int lager, string artikel, DateTime lastLeerung)
        {
            _EinAus retval = new _EinAus();
            // Netto counts as input when the line's richtung has buchtyp 1 and as output for
            // buchtyp 2; other buchtyp values add to neither. A line matches when the lager is
            // either its lag_nach or its lag_von.
            String cmd = "SELECT sum(iif(r.buchtyp=1,la.netto,0.0)) as eingang, sum(iif(r.buchtyp=2,la.netto,0.0)) as ausgang FROM "+la+" AS la JOIN "+lfs+" AS lfs ON la.lfs_guid = lfs.lfs_guid JOIN richtung AS r ON lfs.richtung = r.richtung ";
            // A header counts when its dat_zweit is after the Leerung day, or on that day with
            // zeit_zweit at or after the Leerung time. With DateTime.MinValue the bounds become
            // 0001-01-01 and 00:00:00.
            cmd += "WHERE (lfs.dat_zweit > '" + lastLeerung.ToString("yyyy-MM-dd") + "' or (lfs.dat_zweit = '" + lastLeerung.ToString("yyyy-MM-dd") + "' and lfs.zeit_zweit>='" + lastLeerung.ToString("HH:mm:ss") + "'))"; 
            cmd += " and la.artikel = " + Config.GetInst().GetArtikelSqlPart(artikel);
            cmd += " and (la.lag_nach = " + lager.ToString() + " or la.lag_von = " + lager.ToString() + ")";

            AdsCommand adsC = AdsController.GetSingleton().CreateDefaultCommand();

            adsC.CommandText = cmd;

            AdsDataReader reader = adsC.ExecuteReader();
            if (reader.Read())
            {
                // When nothing matches, the sums are not Decimal, so only the first column's type
                // is checked and both totals stay zero.
                if (reader.GetValue(0).GetType() == typeof(Decimal))
                {
                    retval.kg_Eingang = reader.GetDecimal(0);
                    retval.kg_Ausgang = reader.GetDecimal(1);
                }
            }
            reader.Close();
            adsC.Dispose();
            return retval;
        }

        private _EinAus CalcEinAusFromUmlag(int lager, string artikel, DateTime lastLeerung)
        {
            _EinAus retval = new _EinAus();

            String art = Config.GetInst().GetArtikelSqlPart(artikel);
            // Output is net_von where the lager and artikel are the source. Input adds net_nach1
            // to net_nach3 where the lager and artikel match that slot. For example, a row moving
            // 1000 out of lager 5 with 600 into slot 1 at lager 7, same artikel, gives output 1000
            // for lager 5 and input 600 for lager 7.
            String cmd = "SELECT sum(iif(lag_von = " + lager.ToString() + " and artikel = "+art+",net_von,0.0)) as ausgang," +
                        " sum(iif(lag_nach1 = " + lager.ToString() + " and art_neu1 = "+art+",net_nach1,0.0)) as eingang1," +
                        " sum(iif(lag_nach2 = " + lager.ToString() + " and art_neu2 = "+art+",net_nach2,0.0)) as eingang2," +
                        " sum(iif(lag_nach3 = " + lager.ToString() + " and art_neu3 = "+art+",net_nach3,0.0)) as eingang3 ";
            cmd += "FROM drt_umlag "+
                        "WHERE ((lag_von = " + lager.ToString() + " and artikel = "+art+")"+
                        " OR (lag_nach1 = " + lager.ToString() + " and art_neu1 = "+art+")"+
                        " OR (lag_nach2 = " + lager.ToString() + " and art_neu2 = "+art+")"+
                        " OR (lag_nach3 = " + lager.ToString() + " and art_neu3 = "+art+"))";
            // um_ts is compared as a 14-digit yyyyMMddHHmmss string, whose text order matches time
            // order. This bound is exclusive, unlike the >= used for the delivery time.
            cmd += " AND (um_ts > '" + lastLeerung.ToString("yyyyMMddHHmmss") + "')";

            AdsCommand adsC = AdsController.GetSingleton().CreateDefaultCommand();

            adsC.CommandText = cmd;

            AdsDataReader reader = adsC.ExecuteReader();
            if (reader.Read())
            {
                if (reader.GetValue(0).GetType() == typeof(Decimal))
                {
                    retval.kg_Ausgang = reader.GetDecimal(0);
                    retval.kg_Eingang = reader.GetDecimal(1);
                    retval.kg_Eingang += reader.GetDecimal(2);
                    retval.kg_Eingang += reader.GetDecimal(3);
                }
            }
            reader.Close();
            adsC.Dispose();
            return retval;
        }
    }
}
