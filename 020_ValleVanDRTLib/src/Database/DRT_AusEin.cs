/*
 * Links outgoing entries to incoming stock entries in drt_ausein for one lager and artikel, with
 * each search window bounded by the nearest drt_leer row found through DRT_Leerung.
 * AusgangEintragenMitCheck first stores a base row for the outgoing entry (lnum_ein 0). It then
 * adds one link for each drt_lager entry that arrived after the previous drt_leer and before the
 * outgoing date. EingangEintragen works the other way round: for a new incoming entry, it links to
 * every base row dated after it and before the next drt_leer. Both go through Eintragen, the
 * shared insert. Entfernen removes links on either side.
 */
using System;
using System.Linq;
using Advantage.Data.Provider;
using ValleVan.DatabaseLibrary;

namespace ValleVan.DRTLib.Database
{
    partial class DRT_AusEin
    {
        /// <summary>
        /// Inserts one link row unless a row with the same aLa_Guid and eLa_Guid already exists;
        /// the check and the insert run as one SQL script on the server. A new guid is made on each
        /// call. base is true exactly when lnum_ein is 0. For example, calling with lnum_ein 0 and
        /// eLa_Guid "" stores a base row, and a second identical call inserts nothing.
        /// </summary>
        protected static void Eintragen(AdsConnection connection, int lnum_aus, string aLfs_Guid, string aLa_Guid, System.DateTime date, int lager, string artikel, int lnum_ein, string eLfs_Guid, string eLa_Guid)
        {
            AdsCommand command = connection.CreateCommand();
            try
            {
            command.CommandText = "IF (SELECT count(*) FROM drt_ausein WHERE aLa_Guid = :aLa_Guid AND eLa_Guid = :eLa_Guid) = 0 THEN ";
            command.CommandText += "INSERT INTO drt_ausein (lnum_aus, aLfs_Guid, aLa_Guid, guid, aus_ts, lager, artikel, lnum_ein, eLfs_Guid, eLa_Guid, base) VALUES (:lnum_aus, :aLfs_Guid, :aLa_Guid, :guid, :aus_ts, :lager, :artikel, :lnum_ein, :eLfs_Guid, :eLa_Guid, :base); ENDIF";
            command.Parameters.Add(new AdsParameter("lnum_aus", lnum_aus));
            command.Parameters.Add(new AdsParameter("aLfs_Guid", aLfs_Guid));
            command.Parameters.Add(new AdsParameter("aLa_Guid", aLa_Guid));
            command.Parameters.Add(new AdsParameter("guid", System.Guid.NewGuid().ToString()));
            command.Parameters.Add(new AdsParameter("aus_ts", Config.GetTS(date)));
            command.Parameters.Add(new AdsParameter("lager", lager));
            // When Num_Artikel is set, artikel must parse as an int, otherwise Convert throws
            // before anything runs; the finally block still disposes the command.
            if (Config.GetInst().Num_Artikel)
                command.Parameters.Add(new AdsParameter("artikel", Convert.ToInt32(artikel)));
            else
                command.Parameters.Add(new AdsParameter("artikel", artikel));
            command.Parameters.Add(new AdsParameter("lnum_ein", lnum_ein));
            command.Parameters.Add(new AdsParameter("eLfs_Guid", eLfs_Guid));
            command.Parameters.Add(new AdsParameter("eLa_Guid", eLa_Guid));
            command.Parameters.Add(new AdsParameter("base", (lnum_ein == 0)));
            command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }

        }

        public static void AusgangEintragenMitCheck(AdsConnection connection, int lager, string artikel, System.DateTime date, int lnummer, string aLfs_Guid, string aLa_Guid)
        {
            // The base row is written first, so incoming entries registered later can find this
            // outgoing through base = true.
            Eintragen(connection, lnummer, aLfs_Guid, aLa_Guid, date, lager, artikel, 0, "", "");
            // The most recent drt_leer row before the date sets the lower bound of the window;
            // null leaves the window open downward.
            DRT_LeerungItem item = DRT_Leerung.VorherigeLeerungItem(connection, lager, artikel, date);
            string sqlCommand;
            // artikel is written into the SQL text: as a number when Num_Artikel is set
            // (non-numeric text throws), otherwise as a quoted literal with single quotes doubled.
            if (Config.GetInst().Num_Artikel)
                sqlCommand = "SELECT * FROM drt_lager WHERE lager = " + lager + " AND artikel = " + Convert.ToDecimal(artikel);
            else
                sqlCommand = "SELECT * FROM drt_lager WHERE lager = " + lager + " AND artikel = '" + (artikel ?? "").Replace("'", "''") + "'";

            // Both ends of the window are exclusive, so an entry whose ein_ts equals the outgoing
            // date or the drt_leer timestamp is not linked. Values are compared as the string
            // literals that Config.GetTS produces.
            sqlCommand += " AND (ein_ts < '" + Config.GetTS(date) + "')";
            if (item != null)
                sqlCommand += " AND (ein_ts > '" + Config.GetTS(item.TimeStamp) + "')";
            
            DRT_LagerServer lager_server = new DRT_LagerServer();
            lager_server.Open(sqlCommand, connection);
            try
            {
            lager_server.GoTop();
            // One link is written per drt_lager row in the window; pairs that are already stored
            // are skipped inside Eintragen.
            while (!lager_server.EOF)
            {
                Eintragen(connection, lnummer, aLfs_Guid, aLa_Guid, date, lager, artikel, lager_server.LNummer, lager_server.Lfs_Guid, lager_server.La_Guid);
                lager_server.Skip(1);
            }
            }
            finally
            {
                lager_server.Close();
            }
        }

        public static void EingangEintragen(AdsConnection connection, int lager, string artikel, System.DateTime date, int lnummer, string eLfs_Guid, string eLA_Guid)
        {
            // The first drt_leer row after the incoming date caps the window, so outgoings after
            // that row are not linked to this entry.
            DRT_LeerungItem item = DRT_Leerung.NaechsteLeerungItem(connection, lager, artikel, date);
            string sqlCommand;
            if (Config.GetInst().Num_Artikel)
                sqlCommand = "SELECT drt_ausein.* FROM drt_ausein WHERE base = true AND lager = " + lager + " AND artikel = " + Convert.ToInt32(artikel);
            else
                sqlCommand = "SELECT drt_ausein.* FROM drt_ausein WHERE base = true AND lager = " + lager + " AND artikel = '" + (artikel ?? "").Replace("'", "''") + "'";

            // Only base rows are searched, one per outgoing entry, with aus_ts strictly between
            // the incoming date and the next drt_leer timestamp.
            sqlCommand += " AND aus_ts > '" + Config.GetTS(date) + "'";
            if (item != null)
                sqlCommand += " AND aus_ts < '" + Config.GetTS(item.TimeStamp) + "'";
            
            DRT_AusEinServer ausein_server = new DRT_AusEinServer();
            ausein_server.Open(sqlCommand, connection);
            try
            {
            ausein_server.GoTop();
            while (!ausein_server.EOF)
            {
                // The new row takes the outgoing entry's own number, guids and Aus_Dat, so its
                // aus_ts comes from the outgoing, not from the incoming date.
                Eintragen(connection, ausein_server.LNum_Aus, ausein_server.ALfs_Guid, ausein_server.ALa_Guid, ausein_server.Aus_Dat, lager, artikel, lnummer, eLfs_Guid, eLA_Guid);
                ausein_server.Skip(1);
            }
            }
            finally
            {
                ausein_server.Close();
            }
        }

        /// <summary>
        /// Removes every row where the number appears on either side, including the base row of an
        /// outgoing with that number.
        /// </summary>
        public static void Entfernen(AdsConnection connection, int lnummer)
        {
            using (AdsCommand command = connection.CreateCommand())
            {
                command.CommandText = "DELETE FROM drt_ausein WHERE lnum_aus = " + lnummer + " or lnum_ein = " + lnummer;
                command.ExecuteNonQuery();
            }
        }
    }
}
