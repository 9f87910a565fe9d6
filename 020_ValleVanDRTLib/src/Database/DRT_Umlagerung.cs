/*
 * Applies pending drt_umlag moves in um_ts order. For each valid row not yet done, CheckAll first
 * recomputes stock for the source and the used targets through DRT_Mengen. It then copies the
 * source lager's drt_lager entries since its last Leerung to the target slots. Only after both
 * steps does it set drt_done and write the row.
 */
using System;
using System.Linq;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;

namespace ValleVan.DRTLib.Database
{
    class DRT_Umlagerung
    {
        public static void CheckAll(AdsConnection connection)
        {
            DRT_UmlagServer umlaege = new DRT_UmlagServer();
            umlaege.Open("SELECT * FROM drt_umlag WHERE drt_done = false AND gueltig = true ORDER BY um_ts", connection);

            try
            {
            umlaege.GoTop();
            while (!umlaege.EOF)
            {
                ErrorLogger.DebugOut("Start Umlagerung: " + umlaege.ULNummer.ToString());
                DRT_Umlagerung.MengenKorrektur(connection, umlaege);
                DRT_Umlagerung.LfsUmlagern(connection, umlaege);

                // Done is set only after both steps succeed. An exception leaves the row undone,
                // closes the server in the finally block and propagates to the caller.
                umlaege.DRT_Done = true;
                umlaege.Update();

                umlaege.Skip(1);
            }
            }
            finally
            {
            umlaege.Close();
            }
        }

        protected static void LfsUmlagern(AdsConnection connection, DRT_UmlagServer umlagerung)
        {
            // The window of copied entries ends at the move's time. When the source had an earlier
            // Leerung, the window starts after it; without one, every earlier entry of that lager
            // and artikel qualifies.
            DRT_LeerungItem li = DRT_Leerung.VorherigeLeerungItem(connection, umlagerung.Lag_Von, umlagerung.Artikel, umlagerung.UDate);
            DRT_LagerServer drt_lager = new DRT_LagerServer();
            String cmd = "SELECT * FROM drt_lager WHERE lager = " + umlagerung.Lag_Von + " AND artikel = ";
            cmd += Config.GetInst().GetArtikelSqlPart(umlagerung.Artikel);
            cmd += " AND ein_ts < '" + Config.GetTS(umlagerung.UDate) + "'";
            if (li != null)
                cmd += " AND ein_ts > '" + Config.GetTS(li.TimeStamp) + "'";


            drt_lager.Open(cmd, connection);
            try
            {
            drt_lager.GoTop();
            while (!drt_lager.EOF)
            {
                // A slot is used only with a lager above 0 and a non-blank artikel. Each used slot
                // receives every selected entry, passed with that slot's netto.
                if (umlagerung.Lag_Nach1 > 0 && umlagerung.Art_Neu1.Trim().Length > 0) DRT_Lager.EintragenMitCheck(connection, umlagerung.Lag_Nach1, umlagerung.Art_Neu1, umlagerung.UDate, drt_lager.LNummer, drt_lager.Lfs_Guid, drt_lager.La_Guid, umlagerung.ULNummer, umlagerung.Net_Nach1);
                if (umlagerung.Lag_Nach2 > 0 && umlagerung.Art_Neu2.Trim().Length > 0) DRT_Lager.EintragenMitCheck(connection, umlagerung.Lag_Nach2, umlagerung.Art_Neu2, umlagerung.UDate, drt_lager.LNummer, drt_lager.Lfs_Guid, drt_lager.La_Guid, umlagerung.ULNummer, umlagerung.Net_Nach2);
                if (umlagerung.Lag_Nach3 > 0 && umlagerung.Art_Neu3.Trim().Length > 0) DRT_Lager.EintragenMitCheck(connection, umlagerung.Lag_Nach3, umlagerung.Art_Neu3, umlagerung.UDate, drt_lager.LNummer, drt_lager.Lfs_Guid, drt_lager.La_Guid, umlagerung.ULNummer, umlagerung.Net_Nach3);

                drt_lager.Skip(1);
            }
            }
            finally
            {
            drt_lager.Close();
            }
        }

        public static void MengenKorrektur(AdsConnection connection, DRT_UmlagServer umlagerung)
        {
            // Targets are included here when their lager is above 0, without the blank-artikel
            // check used in LfsUmlagern. In buffered DRT_Mengen mode these calls only queue the
            // pairs.
            DRT_Mengen.GetInst().MengenKorrekturEinzel(connection, umlagerung.Lag_Von, umlagerung.Artikel);
            if (umlagerung.Lag_Nach1 > 0) DRT_Mengen.GetInst().MengenKorrekturEinzel(connection, umlagerung.Lag_Nach1, umlagerung.Art_Neu1);
            if (umlagerung.Lag_Nach2 > 0) DRT_Mengen.GetInst().MengenKorrekturEinzel(connection, umlagerung.Lag_Nach2, umlagerung.Art_Neu2);
            if (umlagerung.Lag_Nach3 > 0) DRT_Mengen.GetInst().MengenKorrekturEinzel(connection, umlagerung.Lag_Nach3, umlagerung.Art_Neu3);
        }
    }
}
