/*
 * Stores incoming stock entries in drt_lager and follows them through later drt_umlag rows.
 * EintragenMitCheck looks up the next drt_leer row after the entry date and inserts the entry. If
 * that row exists, the entry is stored with geleert true and that row's Leerung number; otherwise
 * geleert is false and Leerung is 0. It then links the entry to outgoings through
 * DRT_AusEin.EingangEintragen. After that it calls itself for each target of every done and valid
 * drt_umlag row leaving this lager inside the same window, so one entry can produce copies in
 * several lager. Entfernen deletes the entry together with all its copies.
 */
using Advantage.Data.Provider;
using System;

namespace ValleVan.DRTLib.Database
{
    partial class DRT_Lager
    {
        /// <summary>
        /// Skips the insert when a row with the same la_guid, ulnummer, lager and artikel exists.
        /// ulnummer separates each redistributed copy of an entry from the original and from the
        /// other copies.
        /// </summary>
        protected static void Eintragen(AdsConnection connection, int lager, string artikel, 
            System.DateTime date, int lnummer, string lfs_guid, string la_guid, 
            int ulnummer, decimal netto, bool geleert, int leerung)
        {
            AdsCommand command = connection.CreateCommand();
            try
            {
            command.CommandText = "IF (SELECT COUNT(*) FROM drt_lager WHERE la_guid = :la_guid AND ulnummer = :ulnummer AND lager = :lager AND artikel = :artikel) = 0 THEN ";
            command.CommandText += "INSERT INTO drt_lager (lager, guid, ein_ts, artikel, lnummer, lfs_guid, la_guid, ulnummer, netto, geleert, leerung) VALUES (:lager, :guid, :ein_ts, :artikel, :lnummer, :lfs_guid, :la_guid, :ulnummer, :netto, :geleert, :leerung);";
            command.CommandText += "ENDIF";

            command.Parameters.Add(new AdsParameter("lager", lager));
            command.Parameters.Add(new AdsParameter("guid", System.Guid.NewGuid().ToString()));
            command.Parameters.Add(new AdsParameter("ein_ts", Config.GetTS(date)));
            // Here artikel is converted with Convert.ToDecimal; non-numeric text throws before
            // execution, and finally still disposes the command.
            if (Config.GetInst().Num_Artikel)
                command.Parameters.Add(new AdsParameter("artikel", Convert.ToDecimal(artikel)));
            else
                command.Parameters.Add(new AdsParameter("artikel", artikel));
            command.Parameters.Add(new AdsParameter("lnummer", lnummer));
            command.Parameters.Add(new AdsParameter("lfs_guid", lfs_guid));
            command.Parameters.Add(new AdsParameter("la_guid", la_guid));
            command.Parameters.Add(new AdsParameter("ulnummer", ulnummer));
            command.Parameters.Add(new AdsParameter("netto", netto));
            command.Parameters.Add(new AdsParameter("geleert", geleert));
            command.Parameters.Add(new AdsParameter("leerung", leerung));
            command.ExecuteNonQuery();
            }
            finally
            {
            command.Dispose();
            }
        }


        public static void EintragenMitCheck(AdsConnection connection, int lager, string artikel, 
            System.DateTime date, int lnummer, string lfs_guid, string la_guid, int ulnummer, decimal netto)
        {
            DRT_LeerungItem item = DRT_Leerung.NaechsteLeerungItem(connection, lager, artikel, date);
            Eintragen(connection, lager, artikel, date, lnummer, lfs_guid, la_guid, ulnummer, netto, (item != null), (item != null ? item.Leerung : 0));
            // Runs with the same lager, artikel and date, so every copy at a target lager is also
            // linked to outgoings there.
            DRT_AusEin.EingangEintragen(connection, lager, artikel, date, lnummer, lfs_guid, la_guid);
            
            string sqlCommand = "SELECT * from drt_umlag WHERE lag_von = " + lager + " AND artikel = ";
            if (Config.GetInst().Num_Artikel)
                sqlCommand += Convert.ToDecimal(artikel);
            else
                sqlCommand += "'" + (artikel ?? "").Replace("'", "''") + "'";

            // Only drt_umlag rows with um_ts strictly after the entry date, marked drt_done and
            // gueltig, and before any next drt_leer timestamp are followed.
            sqlCommand += " AND um_ts > '" + Config.GetTS(date) + "'";
            sqlCommand += " AND drt_done = true AND gueltig = true";
            if (item != null)
                sqlCommand += " AND um_ts <'" + Config.GetTS(item.TimeStamp) + "'";

            DRT_UmlagServer umlag_server = new DRT_UmlagServer();
            umlag_server.Open(sqlCommand, connection);
            try
            {
            umlag_server.GoTop();
            while (!umlag_server.EOF)
            {
                // A target is used only when its lager is above 0 and its trimmed artikel is not
                // empty. The recursive call takes UDate as the new date and ULNummer as ulnummer,
                // but keeps lnummer and the guids of the original entry. For example, an entry in
                // lager 1 with a later redistribution to lager 2 gives a copy in lager 2, and
                // redistributions out of lager 2 after UDate are then followed in turn.
                if (umlag_server.Lag_Nach1 > 0 && umlag_server.Art_Neu1.Trim().Length > 0)
                    EintragenMitCheck(connection, umlag_server.Lag_Nach1, umlag_server.Art_Neu1, umlag_server.UDate, lnummer, lfs_guid, la_guid, umlag_server.ULNummer, umlag_server.Net_Nach1);
                
                if (umlag_server.Lag_Nach2 > 0 && umlag_server.Art_Neu2.Trim().Length > 0)
                    EintragenMitCheck(connection, umlag_server.Lag_Nach2, umlag_server.Art_Neu2, umlag_server.UDate, lnummer, lfs_guid, la_guid, umlag_server.ULNummer, umlag_server.Net_Nach2);

                if (umlag_server.Lag_Nach3 > 0 && umlag_server.Art_Neu3.Trim().Length > 0)
                    EintragenMitCheck(connection, umlag_server.Lag_Nach3, umlag_server.Art_Neu3, umlag_server.UDate, lnummer, lfs_guid, la_guid, umlag_server.ULNummer, umlag_server.Net_Nach3);
                
                umlag_server.Skip(1);
            }
            }
            finally
            {
            umlag_server.Close();
            }
        }

        public static void Entfernen(AdsConnection connection, int lnummer)
        {
            using (AdsCommand command = connection.CreateCommand())
            {
                // Copies share lnummer with their original, so this removes the original and every
                // redistributed copy; drt_ausein links are left alone.
                command.CommandText = "DELETE FROM drt_lager WHERE lnummer = " + lnummer;
                command.ExecuteNonQuery();
            }
        }
    }
}
