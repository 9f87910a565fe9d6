/*
 * Finds drt_leer rows and applies them to drt_lager and drt_ausein. NaechsteLeerungItem and
 * VorherigeLeerungItem return the nearest drt_leer row after or before a date for a lager and
 * artikel, or null; DRT_Lager and DRT_AusEin use them to bound their windows. CheckAll takes every
 * drt_leer row not yet drt_done, in leer_ts order. For each drt_lager entry that came in before
 * that row, CheckLfs removes the redistributed copies and the drt_ausein links made after it, up
 * to the entry's next arrival. It then marks the entry geleert with the row's Leerung number, and
 * afterwards DRT_Mengen corrects quantities and the row is flagged done.
 */
using Advantage.Data.Provider;
using System;
using System.Linq;
using System.Text;

namespace ValleVan.DRTLib.Database
{
    class DRT_Leerung
    {
        /// <summary>
        /// Looks only at rows with leer_ts strictly after date, sorted ascending, and returns the
        /// earliest one, or null when none exists.
        /// </summary>
        public static DRT_LeerungItem NaechsteLeerungItem(AdsConnection connection, int lager, string artikel, System.DateTime date)
        {
            DRT_LeerungItem item = null;
            DRT_LeerungServer leerung = new DRT_LeerungServer();
            if(Config.GetInst().Num_Artikel)
                leerung.Open("SELECT * FROM drt_leer WHERE lager = " + lager + " AND artikel = " + Convert.ToDecimal(artikel) + " AND leer_ts > '" + Config.GetTS(date) + "'", connection);
            else
                leerung.Open("SELECT * FROM drt_leer WHERE lager = " + lager + " AND artikel = '" + (artikel ?? "").Replace("'", "''") + "' AND leer_ts > '" + Config.GetTS(date) + "'", connection);

            leerung.Sort = "leer_ts";
            leerung.GoTop();
            // On an empty result both EOF and BOF are true, so the condition fails and null is
            // returned.
            if (!leerung.EOF || !leerung.BOF)
            {
                item = new DRT_LeerungItem(leerung.Leerung, leerung.Leer_Dat, leerung.Lager, leerung.Artikel, leerung.DRT_Done);
            }
            leerung.Close();

            return item;
        }


        /// <summary>
        /// Same filter as above but with leer_ts strictly before date, sorted descending, so the
        /// latest earlier row is returned.
        /// </summary>
        public static DRT_LeerungItem VorherigeLeerungItem(Advantage.Data.Provider.AdsConnection connection, int lager, string artikel, System.DateTime date)
        {
            DRT_LeerungItem item = null;
            DRT_LeerungServer leerung = new DRT_LeerungServer();
            if(Config.GetInst().Num_Artikel)
                leerung.Open("SELECT * FROM drt_leer WHERE lager = " + lager + " AND artikel = " + Convert.ToDecimal(artikel) + " AND leer_ts < '" + Config.GetTS(date) + "'", connection);
            else
                leerung.Open("SELECT * FROM drt_leer WHERE lager = " + lager + " AND artikel = '" + (artikel ?? "").Replace("'", "''") + "' AND leer_ts < '" + Config.GetTS(date) + "'", connection);

            leerung.Sort = "leer_ts desc";
            leerung.GoTop();
            if (!leerung.EOF || !leerung.BOF)
            {
                item = new DRT_LeerungItem(leerung.Leerung, leerung.Leer_Dat, leerung.Lager, leerung.Artikel, leerung.DRT_Done);
            }
            leerung.Close();

            return item;
        }


        public static void CheckAll(AdsConnection connection)
        {
            DRT_LeerungServer leerung = new DRT_LeerungServer();
            // ORDER BY leer_ts works through older rows first, so a later drt_leer overwrites
            // Leerung on entries an earlier one already marked.
            leerung.Open("SELECT * FROM drt_leer WHERE drt_done = false ORDER BY leer_ts", connection);
            leerung.GoTop();
            ErrorLogger.DebugOut("Leerung.RecCount: " + leerung.RecCount);
            while (!leerung.EOF)
            {
                // Rows whose Leer_Dat is DateTime.MinValue are logged and skipped without being
                // marked done, so every later run selects them again.
                if (leerung.Leer_Dat > DateTime.MinValue)
                {
                    ErrorLogger.DebugOut("Start Leerung: " + leerung.Leerung + " vom: " + leerung.Leer_Dat.ToString() + "  Lager: " + leerung.Lager.ToString() + "  Artikel: " + leerung.Artikel);
                    CheckLfs(leerung);
                    DRT_Mengen.GetInst().MengenKorrekturEinzel(connection, leerung.Lager, leerung.Artikel);
                    // drt_done is set only after CheckLfs and MengenKorrekturEinzel return; if
                    // either throws, the row stays pending for the next run.
                    leerung.DRT_Done = true;
                    leerung.Update();
                }
                else
                {
                    ErrorLogger.DebugOut("Fehler Leerung: " + leerung.Leerung + " vom: " + leerung.Leer_Dat.ToString() + " == MinDate" );
                }
                leerung.Skip(1);
            }
            leerung.Close();
        }


        /// <summary>
        /// Selects every drt_lager row for the lager and artikel with ein_ts before leer_ts,
        /// whether or not it is already geleert, which includes copies produced by earlier
        /// redistributions.
        /// </summary>
        protected static void CheckLfs(DRT_LeerungServer leerung)
        {
            DRT_LagerServer lager = new DRT_LagerServer();
            System.Text.StringBuilder sb = new System.Text.StringBuilder("SELECT * FROM drt_lager WHERE lager = ");
            sb.Append(leerung.Lager.ToString());
            sb.Append(" AND artikel = ");
            if(Config.GetInst().Num_Artikel)
                sb.Append(Convert.ToDecimal(leerung.Artikel));
            else
                sb.Append("'").Append(leerung.Artikel.Replace("'", "''")).Append("'");
            sb.Append(" AND ein_ts < '");
            sb.Append(Config.GetTS(leerung.Leer_Dat));
            sb.Append("'");
            lager.Open(sb.ToString(), leerung.Connection);
            lager.GoTop();
            while (!lager.EOF)
            {
                ErrorLogger.DebugOut("  Leerung: " + leerung.Leerung.ToString() + " Lager: " + leerung.Lager.ToString() + "  Artikel: " + leerung.Artikel.ToString() + "  LNummer: " + lager.LNummer);
                CheckUmlagerung(leerung.Connection, lager.LNummer, leerung.Artikel, lager.Lager, leerung.Leer_Dat);
                CheckAusEin(leerung.Connection, lager.LNummer, lager.Artikel, lager.Lager, leerung.Leer_Dat);
                // Update writes geleert and leerung back by guid, using the column info that
                // DRT_LagerServer.Open registers.
                lager.Geleert = true;
                lager.Leerung = leerung.Leerung;
                lager.Update();
                lager.Skip(1);
            }
            lager.Close();
        }

        /// <summary>
        /// Returns the earliest ein_ts after baseTime for the same lnummer, lager and artikel,
        /// meaning the entry's next arrival there, or DateTime.MaxValue when there is none, which
        /// leaves the window open upward.
        /// </summary>
        protected static System.DateTime GetNextLfsDate(Advantage.Data.Provider.AdsConnection connection, int lnummer, string artikel, int lager, System.DateTime baseTime)
        {
            DRT_LagerServer lagerServer = new DRT_LagerServer();
            string sqlCommand = "SELECT TOP 1 * FROM drt_lager WHERE lnummer = " + lnummer;
            sqlCommand += " AND lager = " + lager;
            sqlCommand += " AND ein_ts > '" + Config.GetTS(baseTime) + "'";
            if (Config.GetInst().Num_Artikel)
                sqlCommand += " AND artikel = " + Convert.ToDecimal(artikel);
            else
                sqlCommand += " AND artikel = '" + (artikel ?? "").Replace("'", "''") + "'";
            sqlCommand += " ORDER BY ein_ts";
            lagerServer.Open(sqlCommand, connection);
            lagerServer.GoTop();
            System.DateTime nextEin = System.DateTime.MaxValue;
            if (!lagerServer.EOF)
                nextEin = lagerServer.Ein_Dat;

            lagerServer.Close();

            return nextEin;
        }

        /// <summary>
        /// Looks at drt_umlag rows out of this lager between leer_date and the entry's next
        /// arrival. Where a copy with this lnummer and the row's ULNummer exists, it deletes the
        /// copy and repeats the same check at each target lager from UDate onward.
        /// </summary>
        protected static void CheckUmlagerung(AdsConnection connection, int lnummer, string artikel, int lager, System.DateTime leer_date)
        {
            System.DateTime nextLfs = GetNextLfsDate(connection, lnummer, artikel, lager, leer_date);

            DRT_UmlagServer umlagServer = new DRT_UmlagServer();
            umlagServer.Open(connection, lager, -1, artikel, leer_date, nextLfs);
            umlagServer.GoTop();

            ErrorLogger.DebugOut("    Leerung:  CheckUmlagerung: " + leer_date.ToString() + "  Lager: " + lager.ToString() + "  Artikel: " + artikel + "  LNummer: " + lnummer + "   Umlagerung.RecCount: " + umlagServer.RecCount);
            // Both commands are created once and get fresh parameter values on each loop pass.
            AdsCommand deleteCommand = connection.CreateCommand();
            deleteCommand.CommandText = "DELETE FROM drt_lager WHERE lnummer = :lnummer AND ulnummer = :ulnummer";
            deleteCommand.Parameters.Add(new AdsParameter("lnummer", System.Data.DbType.Decimal));
            deleteCommand.Parameters.Add(new AdsParameter("ulnummer", System.Data.DbType.Decimal));

            AdsCommand checkCommand = connection.CreateCommand();
            checkCommand.CommandText = "SELECT count(*) FROM drt_lager WHERE lnummer = :lnummer AND ulnummer = :ulnummer";
            checkCommand.Parameters.Add(new AdsParameter("lnummer", System.Data.DbType.Decimal));
            checkCommand.Parameters.Add(new AdsParameter("ulnummer", System.Data.DbType.Decimal));

            while (!umlagServer.EOF)
            {
                checkCommand.Parameters["lnummer"].Value = lnummer;
                checkCommand.Parameters["ulnummer"].Value = umlagServer.ULNummer;
                // Checking before deleting means recursion follows only redistributions that
                // actually produced a copy of this entry, so chains with nothing stored stop here.
                if ((int)checkCommand.ExecuteScalar() > 0)
                {
                    deleteCommand.Parameters["lnummer"].Value = lnummer;
                    deleteCommand.Parameters["ulnummer"].Value = umlagServer.ULNummer;
                    deleteCommand.ExecuteNonQuery();
                    ErrorLogger.DebugOut("    Leerung:  Umlagerung: " + umlagServer.ULNummer + "  Lager1: " + umlagServer.Lag_Nach1 + "  Lager2: " + umlagServer.Lag_Nach2 + "  Lager3: " + umlagServer.Lag_Nach3 + "  Datum: " + umlagServer.UDate);
                    if (umlagServer.Lag_Nach1 > 0)
                        CheckUmlagerung(connection, lnummer, umlagServer.Art_Neu1, umlagServer.Lag_Nach1, umlagServer.UDate);
                    if (umlagServer.Lag_Nach2 > 0)
                        CheckUmlagerung(connection, lnummer, umlagServer.Art_Neu2, umlagServer.Lag_Nach2, umlagServer.UDate);
                    if (umlagServer.Lag_Nach3 > 0)
                        CheckUmlagerung(connection, lnummer, umlagServer.Art_Neu3, umlagServer.Lag_Nach3, umlagServer.UDate);
                }

                umlagServer.Skip(1);
            }
            deleteCommand.Dispose();
            checkCommand.Dispose();
            umlagServer.Close();
        }

        /// <summary>
        /// Deletes links in which this lnummer is the incoming side, in the same lager and artikel,
        /// with aus_ts strictly between leer_date and the entry's next arrival. Base rows have
        /// lnum_ein 0, so they are removed only when lnummer is 0. For example, for entry 17
        /// emptied at leer_date, a link from an outgoing after leer_date to 17 is removed, and
        /// links from earlier outgoings stay.
        /// </summary>
        protected static void CheckAusEin(AdsConnection connection, int lnummer, string artikel, int lager, System.DateTime leer_date)
        {
            System.DateTime nextLfs = GetNextLfsDate(connection, lnummer, artikel, lager, leer_date);
            AdsCommand command = connection.CreateCommand();
            command.CommandText = "DELETE FROM drt_ausein WHERE lnum_ein = :lnummer AND aus_ts > :leer_ts AND artikel = :artikel AND lager = :lager AND aus_ts < :nextLfs";
            command.Parameters.Add(new AdsParameter("lnummer", Convert.ToDecimal(lnummer)));
            command.Parameters.Add(new AdsParameter("leer_ts", Config.GetTS(leer_date)));
            command.Parameters.Add(new AdsParameter("nextLfs", Config.GetTS(nextLfs)));
            command.Parameters.Add(new AdsParameter("lager", Convert.ToDecimal(lager)));
            if(Config.GetInst().Num_Artikel)
                command.Parameters.Add(new AdsParameter("artikel", Convert.ToInt32(artikel)));
            else
                command.Parameters.Add(new AdsParameter("artikel", artikel));
            command.ExecuteNonQuery();
            command.Dispose();
        }
    }
}
