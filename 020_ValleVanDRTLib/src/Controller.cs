/*
 * Runs one pass over the delivery tables: rows not yet marked drt_done are passed to DRT_Lager,
 * DRT_AusEin and DRT_Mengen, then marked done. Run puts DRT_Mengen into buffered mode, then
 * handles the reset tables, DRT_Leerung and DRT_Umlagerung, and then the three lfs/lfsart table
 * pairs. After that it calls RunBuffer and ClearBuffer on the default connection. Errors are
 * caught and logged for each row, each table and the whole run, so one failing row or table does
 * not stop the rest.
 */
using System;
using System.Linq;
using ValleVan.DatabaseLibrary;
using ValleVan.DRTLib.Database;

namespace ValleVan.DRTLib
{
    public class Controller
    {
        public Controller()
        {
        }


        /// <summary>
        /// Every MengenKorrekturEinzel call below happens between setting Buffered and the final
        /// RunBuffer/ClearBuffer pair. If anything throws before RunBuffer, the outer catch skips
        /// both RunBuffer and ClearBuffer.
        /// </summary>
        public void Run()
        {
            ErrorLogger.DebugOut("Start Complete Run");
                        
            try
            {
                DRT_Mengen.GetInst().Buffered = true;

                // Resets run before the normal lfs tables in the same pass, so a reset row's
                // removals come before that pass's new entries.
                CheckReset("drt_lfsreset", "drt_lfsartreset");

                CheckLeerung();

                CheckUmlagerung();

                CheckLfs("lfs100", "lfsart10");

                CheckLfs("lfs200", "lfsart20");

                CheckLfs("lfs500", "lfsart50");


                // Waits a fixed 5000 ms after the last table before the buffered work is run.
                System.Threading.Thread.Sleep(5000);

                // RunBuffer uses the shared default connection, not one of the per-table
                // LfsArtServer connections.
                DRT_Mengen.GetInst().RunBuffer(AdsController.GetSingleton().GetDefaultConnection());
                DRT_Mengen.GetInst().ClearBuffer();


            }
            catch (Exception ex)
            {
                // Catches only what the per-table and per-row catches did not handle, for example
                // a failure in RunBuffer.
                ErrorLogger.WriteException(ex);
            }
            ErrorLogger.DebugOut("Finished Complete Run");

        }

        /// <summary>
        /// Undoes DRT entries for each open row of a reset table pair. An Eingang row removes its
        /// DRT_Lager and DRT_AusEin entries and re-corrects the quantity for Lag_Nach. An Ausgang
        /// row removes only its DRT_AusEin entries and re-corrects the quantity for Lag_Von.
        /// </summary>
        protected void CheckReset(string lfsName, string lfsartName)
        {
            LfsArtServer client = new LfsArtServer();

            try
            {
                client.Open(lfsName, lfsartName);

                client.GoTop();
                // Walks the query from GoTop until EOF, advancing one row per turn whether or not
                // the row was handled.
                while (!client.EOF)
                {
                    // Open already selects only drt_done = false rows; this check reads the
                    // current field value again before acting.
                    if (client.DRT_Done == false)
                    {
                        try
                        {
                            switch (client.Richtung)
                            {
                                case RichtungEnum.Eingang:
                                    ErrorLogger.DebugOut("Start Reset Eingang: " + client.LNummer.ToString());
                                    // A row whose target store is 0 or less gets no removal or
                                    // correction, but it is still marked done below and will not
                                    // come back.
                                    if (client.Lag_Nach > 0)
                                    {
                                        DRT_Lager.Entfernen(client.Connection, client.LNummer);
                                        DRT_AusEin.Entfernen(client.Connection, client.LNummer);
                                        DRT_Mengen.GetInst().MengenKorrekturEinzel(client.Connection, client.Lag_Nach, client.Artikel);
                                    }

                                    client.DRT_Done = true;
                                    client.Update();

                                    break;
                                case RichtungEnum.Ausgang:
                                    ErrorLogger.DebugOut("Start Reset Ausgang: " + client.LNummer.ToString());
                                    if (client.Lag_Von > 0)
                                    {
                                        DRT_AusEin.Entfernen(client.Connection, client.LNummer);
                                        DRT_Mengen.GetInst().MengenKorrekturEinzel(client.Connection, client.Lag_Von, client.Artikel);
                                    }

                                    client.DRT_Done = true;
                                    client.Update();

                                    break;
                                // Richtung comes out as Unknown when the joined booking type is
                                // neither 1 nor 2, or when no richtung row matched. Such rows are
                                // logged and marked done so they are not retried.
                                default:
                                    ErrorLogger.DebugOut("Reset: " + client.LNummer.ToString() + ", Richtung unbekannt");
                                    ErrorLogger.WriteError("LNummer: " + client.LNummer.ToString() + "\r\nRichtung unbekannt\r\nNummernkreis 2 nicht eingestellt?");
                                    client.DRT_Done = true;
                                    client.Update();
                                    break;
                            }
                            
                        }
                        catch (Exception ex)
                        {
                            // A row that throws before Update keeps drt_done = false, so the next
                            // run's Open selects it again.
                            ErrorLogger.WriteException(ex);
                        }
                    }
                    client.Skip(1);
                }

                client.Close();
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteException(ex);
            }
        }


        /// <summary>
        /// Books each open row of one lfs/lfsart pair. An Eingang row with a target store is
        /// entered through DRT_Lager.EintragenMitCheck, and an Ausgang row with a source store
        /// through DRT_AusEin.AusgangEintragenMitCheck. Each of these is followed by a quantity
        /// correction for that store and article. Every handled row, including unknown directions
        /// and rows with no store, is marked drt_done.
        /// </summary>
        protected void CheckLfs(string lfsName, string lfsartName)
        {
            LfsArtServer client = new LfsArtServer();

            try
            {
                client.Open(lfsName, lfsartName);

                client.GoTop();
                while (!client.EOF)
                {
                    if (client.DRT_Done == false)
                    {
                        try
                        {
                            switch (client.Richtung)
                            {
                                case RichtungEnum.Eingang:
                                    if (client.Lag_Nach > 0)
                                    {
                                        ErrorLogger.DebugOut("Start Eingang: " + client.LNummer.ToString());
                                        // Passes the booking time from Zweit, both guids, a fixed
                                        // 0 and the row's Netto value.
                                        DRT_Lager.EintragenMitCheck(client.Connection, client.Lag_Nach, client.Artikel, client.Zweit, client.LNummer, client.Lfs_Guid, client.LA_Guid, 0, client.Netto);
                                        DRT_Mengen.GetInst().MengenKorrekturEinzel(client.Connection, client.Lag_Nach, client.Artikel);
                                    }
                                    client.DRT_Done = true;
                                    client.Update();
                                    break;
                                case RichtungEnum.Ausgang:
                                    if (client.Lag_Von > 0)
                                    {
                                        ErrorLogger.DebugOut("Start Ausgang: " + client.LNummer.ToString());
                                        DRT_AusEin.AusgangEintragenMitCheck(client.Connection, client.Lag_Von, client.Artikel, client.Zweit, client.LNummer, client.Lfs_Guid, client.LA_Guid);
                                        DRT_Mengen.GetInst().MengenKorrekturEinzel(client.Connection, client.Lag_Von, client.Artikel);
                                    }
                                    client.DRT_Done = true;
                                    client.Update();
                                    break;
                                default:
                                    ErrorLogger.DebugOut("Start: " + client.LNummer.ToString() + ", Richtung unbekannt");
                                    ErrorLogger.WriteError("LNummer: " + client.LNummer.ToString() + "\r\nRichtung unbekannt\r\nNummernkreis 2 nicht eingestellt?");
                                    client.DRT_Done = true;
                                    client.Update();
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.WriteException(ex);
                        }
                    }
                    client.Skip(1);
                }

                client.Close();
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Hands the whole relocation check to DRT_Umlagerung on the default connection; any
        /// exception is only logged.
        /// </summary>
        protected void CheckUmlagerung()
        {
            try
            {
                DRT_Umlagerung.CheckAll(DatabaseLibrary.AdsController.GetSingleton().GetDefaultConnection());

            }
            catch (Exception ex)
            {
                ErrorLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Same pattern as CheckUmlagerung, for DRT_Leerung; Run calls it before CheckUmlagerung.
        /// </summary>
        protected void CheckLeerung()
        {
            try
            {
                DRT_Leerung.CheckAll(DatabaseLibrary.AdsController.GetSingleton().GetDefaultConnection());

            }
            catch (Exception ex)
            {
                ErrorLogger.WriteException(ex);
            }

        }
    }
}
