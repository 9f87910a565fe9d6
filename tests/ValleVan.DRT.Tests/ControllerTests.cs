/*
 * Checks the tracking run end to end: each test fills a fresh Db with delivery notes, transfers,
 * emptyings or earlier tracking rows, calls RunController once, then compares query results as
 * pipe-joined rows. The constructor resets the shared Config before each test, and Basics must run
 * first so the directions and storage places the notes point at exist.
 */
using System;
using ValleVan.DRTLib;
using Xunit;

namespace ValleVan.DRT.Tests
{
    public class ControllerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so these settings are restored before each
        /// one; the filter test changes ExternalLfsFilter and would otherwise leak into the rest.
        /// </summary>
        public ControllerTests()
        {
            Config.GetInst().ExternalLfsFilter = "";
            Config.GetInst().Num_Artikel = false;
            Config.GetInst().LeerePositionenEintragen = false;
            Config.GetInst().LogAktiv = true;
            Config.GetInst().DebugPath = Db.Root;
        }

        /// <summary>
        /// Lager 1 and 2 get 100 and 50 in their second column; lager 1's 100 comes back as maxcbm
        /// 100.00 in lagerpos.
        /// </summary>
        static void Basics(Db db)
        {
            db.Exec("INSERT INTO richtung VALUES (1, 1), (2, 2)");
            db.Exec("INSERT INTO lager VALUES (1, :p0), (2, :p1)", 100m, 50m);
        }

        /// <summary>
        /// Writes one note header into the lfs table and one WEIZEN line into the lfsart table; the
        /// line's guid is the note's plus "-1", so "E1" gives "E1-1", the la_guid later seen in
        /// drt_lager.
        /// </summary>
        static void Lfs(Db db, string lfs, string lfsart, string guid, int richtung, DateTime zweit, int lnummer, int von, int nach, decimal netto)
        {
            // Date and HH:mm time go in separate columns;
            // DeliveryNoteWithoutTimeIsEnteredAtItsDate nulls the time afterwards.
            db.Exec("INSERT INTO " + lfs + " VALUES (:p0, :p1, :p2, :p3)", guid, richtung, zweit.Date, zweit.ToString("HH:mm"));
            db.Exec("INSERT INTO " + lfsart + " (la_guid, lfs_guid, lnummer, artikel, lag_von, lag_nach, netto) VALUES (:p0, :p1, :p2, 'WEIZEN', :p3, :p4, :p5)",
                guid + "-1", guid, lnummer, von, nach, netto);
        }

        [Fact]
        public void RunTracksIncomingOutgoingTransferAndEmptyingAndRecomputesStock()
        {
            using (Db db = new Db("run"))
            {
                Basics(db);
                // Incoming note 1001: direction 1, from lager 0 into lager 1, 1000 net.
                Lfs(db, "lfs100", "lfsart10", "E1", 1, new DateTime(2024, 3, 1, 8, 0, 0), 1001, 0, 1, 1000m);
                // Outgoing note 2001 a day later: direction 2, 300 out of lager 1.
                Lfs(db, "lfs200", "lfsart20", "A1", 2, new DateTime(2024, 3, 2, 9, 0, 0), 2001, 1, 0, 300m);
                // Transfer 501 moves 200 from lager 1 to lager 2; the second and third targets are
                // unused (lager 0, empty article).
                db.Exec("INSERT INTO drt_umlag (ulnummer, um_ts, lag_von, artikel, net_von, lag_nach1, art_neu1, net_nach1, lag_nach2, art_neu2, lag_nach3, art_neu3, gueltig) " +
                    "VALUES (501, '20240303100000', 1, 'WEIZEN', 200, 2, 'WEIZEN', 200, 0, '', 0, '', true)");
                // Lager 2 is emptied on 5 March, after the transfer of 3 March.
                db.Exec("INSERT INTO drt_leer (leerung, lager, artikel, leer_ts) VALUES (7, 2, 'WEIZEN', '20240305120000')");
                // An existing entry 1, so the run's booking is expected as entry 2.
                db.Exec("INSERT INTO lagerbuch (nummer, lager, artikel) VALUES (1, 1, 'WEIZEN')");

                db.RunController();

                // Lager 1 holds the incoming note; the transfer carried it into lager 2, emptied after.
                Assert.Equal(new[] { "1|1001|E1-1|0|1000.000|False|0|20240301080000", "2|1001|E1-1|501|200.000|True|7|20240303100000" },
                    db.Rows("SELECT lager, lnummer, la_guid, ulnummer, netto, geleert, leerung, ein_ts FROM drt_lager ORDER BY lager"));
                // The outgoing note stands once alone (base) and once linked to the incoming one it drew from.
                Assert.Equal(new[] { "2001|0|True|1|20240302090000", "2001|1001|False|1|20240302090000" },
                    db.Rows("SELECT lnum_aus, lnum_ein, base, lager, aus_ts FROM drt_ausein ORDER BY lnum_ein"));
                // Stock of lager 1: 1000 in, 300 out by note and 200 by transfer; lager 2 was emptied: no position.
                Assert.Equal(new[] { "1|WEIZEN|1000.000|500.000|500.000|100.00" }, db.Rows("SELECT lager, artikel, input, output, bestand, maxcbm FROM lagerpos"));
                // Only lager 1 is booked, as user DRT: 1000 − 300 − 200 = 500; the emptied lager 2
                // gets no entry.
                Assert.Equal(new[] { "2|DRT|1|1000.000|500.000|500.000|DRT;" },
                    db.Rows("SELECT nummer, nutzer, lager, input, output, best_neu, bemerk FROM lagerbuch WHERE nummer > 1"));
                // bool_and is true only when every row is true, so each source row must end marked
                // done.
                Assert.Equal(new[] { "True|True|True|True" }, db.Rows("SELECT (SELECT bool_and(drt_done) FROM lfsart10), (SELECT bool_and(drt_done) FROM lfsart20), " +
                    "(SELECT bool_and(drt_done) FROM drt_umlag), (SELECT bool_and(drt_done) FROM drt_leer)"));
            }
        }

        [Fact]
        public void ResetRemovesTrackingAndADeliveryNoteSeenTwiceIsEnteredOnce()
        {
            using (Db db = new Db("reset"))
            {
                Basics(db);
                // Earlier tracking: note 1001 in lager 1 and its transferred part in lager 2, plus
                // note 1002 in lager 1.
                db.Exec("INSERT INTO drt_lager (guid, lager, ein_ts, artikel, lnummer, la_guid, ulnummer, netto) VALUES " +
                    "('g1', 1, '20240301080000', 'WEIZEN', 1001, 'E1-1', 0, 1000), ('g2', 2, '20240303100000', 'WEIZEN', 1001, 'E1-1', 501, 200), " +
                    "('g3', 1, '20240304080000', 'WEIZEN', 1002, 'E2-1', 0, 50)");
                db.Exec("INSERT INTO drt_ausein (lnum_aus, lnum_ein, ala_guid, ela_guid, aus_ts, lager, artikel, base) VALUES " +
                    "(2001, 1001, 'A1-1', 'E1-1', '20240302090000', 1, 'WEIZEN', false), (2002, 1002, 'A2-1', 'E2-1', '20240305090000', 1, 'WEIZEN', false)");
                // Note 1001 sits in the reset tables, note 1002 in the normal ones although g3
                // already tracks it.
                Lfs(db, "drt_lfsreset", "drt_lfsartreset", "E1", 1, new DateTime(2024, 3, 1, 8, 0, 0), 1001, 0, 1, 1000m);
                Lfs(db, "lfs100", "lfsart10", "E2", 1, new DateTime(2024, 3, 4, 8, 0, 0), 1002, 0, 1, 50m);

                db.RunController();

                // Every row of 1001 is gone, and 1002 appears once despite being tracked already
                // and read again.
                Assert.Equal(new[] { "1002|1" }, db.Rows("SELECT lnummer, count(*) FROM drt_lager GROUP BY lnummer"));
                // The withdrawal drawn from 1001 goes with it; the one from 1002 stays.
                Assert.Equal(new[] { "2002|1002" }, db.Rows("SELECT lnum_aus, lnum_ein FROM drt_ausein WHERE lnum_ein <> 0"));
                Assert.Equal(new[] { "True|True" }, db.Rows("SELECT (SELECT bool_and(drt_done) FROM drt_lfsartreset), (SELECT bool_and(drt_done) FROM lfsart10)"));
                // Only note 1002's 50 is left in stock.
                Assert.Equal(new[] { "1|50.000" }, db.Rows("SELECT lager, bestand FROM lagerpos"));
            }
        }

        [Fact]
        public void EmptyingMarksEarlierStockAndDropsTransfersAndWithdrawalsAfterIt()
        {
            using (Db db = new Db("emptying"))
            {
                Basics(db);
                // Emptying 8 of lager 1 on 5 March, 12:00.
                db.Exec("INSERT INTO drt_leer (leerung, lager, artikel, leer_ts) VALUES (8, 1, 'WEIZEN', '20240305120000')");
                // Transfer 502 comes a day after the emptying and is already marked done.
                db.Exec("INSERT INTO drt_umlag (ulnummer, um_ts, lag_von, artikel, net_von, lag_nach1, art_neu1, net_nach1, lag_nach2, art_neu2, lag_nach3, art_neu3, gueltig, drt_done) " +
                    "VALUES (502, '20240306100000', 1, 'WEIZEN', 100, 2, 'WEIZEN', 100, 0, '', 0, '', true, true)");
                db.Exec("INSERT INTO drt_lager (guid, lager, ein_ts, artikel, lnummer, la_guid, ulnummer, netto, geleert, leerung) VALUES " +
                    "('g1', 1, '20240301080000', 'WEIZEN', 1001, 'E1-1', 0, 1000, false, 0), ('g2', 2, '20240306100000', 'WEIZEN', 1001, 'E1-1', 502, 100, false, 0)");
                // Withdrawal 2000 precedes the emptying; 2001 follows it, both linked to 1001 and
                // as its base row.
                db.Exec("INSERT INTO drt_ausein (lnum_aus, lnum_ein, aus_ts, lager, artikel, base) VALUES " +
                    "(2000, 1001, '20240302090000', 1, 'WEIZEN', false), (2001, 1001, '20240307090000', 1, 'WEIZEN', false), (2001, 0, '20240307090000', 1, 'WEIZEN', true)");

                db.RunController();

                // g1, stored before the emptying, is marked emptied by 8; g2 from the later
                // transfer is dropped.
                Assert.Equal(new[] { "1|1001|True|8" }, db.Rows("SELECT lager, lnummer, geleert, leerung FROM drt_lager"));
                // The linked 2001 after the emptying goes, its base row (lnum_ein 0) and 2000
                // stay.
                Assert.Equal(new[] { "2000|1001", "2001|0" }, db.Rows("SELECT lnum_aus, lnum_ein FROM drt_ausein ORDER BY lnum_aus"));
                Assert.Equal(new[] { "True" }, db.Rows("SELECT drt_done FROM drt_leer"));
            }
        }

        [Fact]
        public void DeliveryNoteWithoutTimeIsEnteredAtItsDate()
        {
            using (Db db = new Db("notime"))
            {
                Basics(db);
                Lfs(db, "lfs100", "lfsart10", "E1", 1, new DateTime(2024, 3, 1), 1001, 0, 1, 10m);
                // The note's time column becomes NULL.
                db.Exec("UPDATE lfs100 SET zeit_zweit = NULL");

                db.RunController();

                // Without a time the entry falls back to midnight of the note's date.
                Assert.Equal(new[] { "1001|20240301000000" }, db.Rows("SELECT lnummer, ein_ts FROM drt_lager"));
                Assert.Equal(new[] { "True" }, db.Rows("SELECT drt_done FROM lfsart10"));
            }
        }

        [Fact]
        public void ExternalFilterLeavesOtherDeliveryNotesUntouched()
        {
            using (Db db = new Db("filter"))
            {
                Basics(db);
                Lfs(db, "lfs100", "lfsart10", "E1", 1, new DateTime(2024, 3, 1, 8, 0, 0), 1001, 0, 1, 10m);
                Lfs(db, "lfs500", "lfsart50", "E3", 1, new DateTime(2024, 3, 1, 9, 0, 0), 1003, 0, 3, 30m);
                // The filter is an SQL condition on the article line alias la, set after the
                // inserts and before the run; it excludes the note bound for lager 3.
                Config.GetInst().ExternalLfsFilter = "la.lag_nach <> 3";

                db.RunController();

                Assert.Equal(new[] { "1001" }, db.Rows("SELECT lnummer FROM drt_lager"));
                // The excluded line stays unmarked, so a later run can still take it up.
                Assert.Equal(new[] { "True|False" }, db.Rows("SELECT (SELECT bool_and(drt_done) FROM lfsart10), (SELECT bool_and(drt_done) FROM lfsart50)"));
            }
        }
    }
}
