/*
 * Writes and deletes rows of the drt_base table through the DbConnection the caller passes. Each
 * method builds one parameterised command, executes it and reports success as a bool instead of
 * throwing. The caller owns the connection: it is neither opened nor closed here, and no
 * transaction is set on the commands. A SqlException is logged entry by entry and then as a whole,
 * while any other exception yields false after a stack trace. The outgoing entry first reads the
 * stored netto of the same lnummer and inserts its negation.
 */
using System;
using System.Linq;
using ValleVan.DatabaseLibrary.Serversupport;
using System.Data.Sql;
using System.Data.SqlClient;
using ValleVan.DatabaseLibrary;
using System.Data.Common;

namespace ValleVan.DRTLib.Database
{
    public partial class DRT_AusEin
    {
        /// <summary>
        /// Inserts one row with nine values bound as parameters. The zeit column comes from the
        /// database's CURTIME() rather than a parameter, so it holds the server's time of the
        /// insert, while szeit carries the caller's value. Returns true only when ExecuteNonQuery
        /// completed without an exception.
        /// </summary>
        public static bool EintragenMitCheck(DbConnection connection, int lagNummer, string artikel, DateTime startdatum, int lNummer, string lfsguid, string laguid, int belegart, decimal netto, DateTime szeit)
        {
            try
            {

                DbCommand comm = connection.CreateCommand();
                // Only the table name is concatenated into the text; every value goes in as a
                // named parameter.
                comm.CommandText = "INSERT INTO " + "drt_base" + " (lag, artikel, startdatum, lnummer, lfsguid, laguid, belegart, netto, szeit, zeit) VALUES (@lag, @artikel, @dat, @lnummer, @lfsguid, @laguid, @belegart, @netto, @szeit, CURTIME())";
                DbParameter idbPar = comm.CreateParameter();
                // Each parameter gets an explicit DbType and Input direction, so the provider
                // doesn't infer the type from the boxed value.
                idbPar.DbType = System.Data.DbType.Int32;
                idbPar.ParameterName = "@lag";
                idbPar.Direction = System.Data.ParameterDirection.Input;
                idbPar.Value = lagNummer;
                comm.Parameters.Add(idbPar);

                DbParameter idbPar2 = comm.CreateParameter();
                idbPar2.DbType = System.Data.DbType.String;
                idbPar2.ParameterName = "@artikel";
                idbPar2.Direction = System.Data.ParameterDirection.Input;
                idbPar2.Value = artikel;
                comm.Parameters.Add(idbPar2);

                DbParameter idbPar3 = comm.CreateParameter();
                idbPar3.DbType = System.Data.DbType.DateTime;
                idbPar3.ParameterName = "@dat";
                idbPar3.Direction = System.Data.ParameterDirection.Input;
                idbPar3.Value = startdatum;
                comm.Parameters.Add(idbPar3);

                DbParameter idbPar4 = comm.CreateParameter();
                idbPar4.DbType = System.Data.DbType.Int32;
                idbPar4.ParameterName = "@lnummer";
                idbPar4.Direction = System.Data.ParameterDirection.Input;
                idbPar4.Value = lNummer;
                comm.Parameters.Add(idbPar4);

                DbParameter idbPar5 = comm.CreateParameter();
                idbPar5.DbType = System.Data.DbType.String;
                idbPar5.ParameterName = "@lfsguid";
                idbPar5.Direction = System.Data.ParameterDirection.Input;
                idbPar5.Value = lfsguid;
                comm.Parameters.Add(idbPar5);

                DbParameter idbPar6 = comm.CreateParameter();
                idbPar6.DbType = System.Data.DbType.String;
                idbPar6.ParameterName = "@laguid";
                idbPar6.Direction = System.Data.ParameterDirection.Input;
                idbPar6.Value = laguid;
                comm.Parameters.Add(idbPar6);

                DbParameter idbPar7 = comm.CreateParameter();
                idbPar7.DbType = System.Data.DbType.Int32;
                idbPar7.ParameterName = "@belegart";
                idbPar7.Direction = System.Data.ParameterDirection.Input;
                idbPar7.Value = belegart;
                comm.Parameters.Add(idbPar7);

                DbParameter idbPar8 = comm.CreateParameter();
                idbPar8.DbType = System.Data.DbType.Decimal;
                idbPar8.ParameterName = "@netto";
                idbPar8.Direction = System.Data.ParameterDirection.Input;
                idbPar8.Value = netto;
                comm.Parameters.Add(idbPar8);

                DbParameter idbPar9 = comm.CreateParameter();
                idbPar9.DbType = System.Data.DbType.DateTime;
                idbPar9.ParameterName = "@szeit";
                idbPar9.Direction = System.Data.ParameterDirection.Input;
                idbPar9.Value = szeit;
                comm.Parameters.Add(idbPar9);

                // The affected row count is ignored; a rejected row shows up only as an exception.
                comm.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                // A SqlException can carry several error entries. Each entry is written to both
                // the debug output and the error log, with its number, source and procedure, and
                // then the whole exception is logged once.
                for (int i = 0; i < e.Errors.Count; i++)
                {
                    ErrorLogger.DebugOut("Index #" + i + "\n" +
                        "Message: " + e.Errors[i].Message + "\n" +
                        "Native: " + e.Errors[i].Number.ToString() + "\n" +
                        "Source: " + e.Errors[i].Source + "\n" +
                        "Procedure: " + e.Errors[i].Procedure + "\n");

                    ErrorLogger.WriteError("Index #" + i + "\n" +
                        "Message: " + e.Errors[i].Message + "\n" +
                        "Native: " + e.Errors[i].Number.ToString() + "\n" +
                        "Source: " + e.Errors[i].Source + "\n" +
                        "Procedure: " + e.Errors[i].Procedure + "\n");

                }
                ErrorLogger.WriteException(e);
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a DbException from a provider other than SQL Server's
                // client, reaches only the debug output and returns false.
                ErrorLogger.DebugOut(ex.StackTrace);
                ErrorLogger.DebugOut("Wtf?");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records an outgoing movement. It inserts a row like EintragenMitCheck but without
        /// belegart, szeit and zeit, and sets netto to the negated netto already stored under the
        /// same lnummer.
        /// </summary>
        public static bool AusgangEintragenMitCheck(DbConnection connection, int lagNummer, string artikel, DateTime startdatum, int lNummer, string lfsguid, string laguid)
        {
            try
            {
                DbCommand comm = connection.CreateCommand();
                comm.CommandText = "INSERT INTO " + "drt_base" + " (lag, artikel, startdatum, lnummer, lfsguid, laguid, netto) VALUES (@lag, @artikel, @dat, @lnummer, @lfsguid, @laguid, @netto)";
                DbParameter idbPar = comm.CreateParameter();
                idbPar.DbType = System.Data.DbType.Int32;
                idbPar.ParameterName = "@lag";
                idbPar.Direction = System.Data.ParameterDirection.Input;
                idbPar.Value = lagNummer;
                comm.Parameters.Add(idbPar);

                DbParameter idbPar2 = comm.CreateParameter();
                idbPar2.DbType = System.Data.DbType.String;
                idbPar2.ParameterName = "@artikel";
                idbPar2.Direction = System.Data.ParameterDirection.Input;
                idbPar2.Value = artikel;
                comm.Parameters.Add(idbPar2);

                DbParameter idbPar3 = comm.CreateParameter();
                idbPar3.DbType = System.Data.DbType.DateTime;
                idbPar3.ParameterName = "@dat";
                idbPar3.Direction = System.Data.ParameterDirection.Input;
                idbPar3.Value = startdatum;
                comm.Parameters.Add(idbPar3);

                DbParameter idbPar4 = comm.CreateParameter();
                idbPar4.DbType = System.Data.DbType.Int32;
                idbPar4.ParameterName = "@lnummer";
                idbPar4.Direction = System.Data.ParameterDirection.Input;
                idbPar4.Value = lNummer;
                comm.Parameters.Add(idbPar4);

                DbParameter idbPar5 = comm.CreateParameter();
                idbPar5.DbType = System.Data.DbType.String;
                idbPar5.ParameterName = "@lfsguid";
                idbPar5.Direction = System.Data.ParameterDirection.Input;
                idbPar5.Value = lfsguid;
                comm.Parameters.Add(idbPar5);

                DbParameter idbPar6 = comm.CreateParameter();
                idbPar6.DbType = System.Data.DbType.String;
                idbPar6.ParameterName = "@laguid";
                idbPar6.Direction = System.Data.ParameterDirection.Input;
                idbPar6.Value = laguid;
                comm.Parameters.Add(idbPar6);

                // The lookup is a second command on the same connection and runs before the
                // insert, because @netto needs its result. ExecuteScalar returns the first column
                // of the first row, so when several rows share the lnummer only the first one read
                // counts.
                DbCommand nettoComm = connection.CreateCommand();
                nettoComm.CommandText = "select netto from drt_base where lnummer = @lnummer";
                DbParameter nettoPar = nettoComm.CreateParameter();
                nettoPar.DbType = System.Data.DbType.Int32;
                nettoPar.ParameterName = "@lnummer";
                nettoPar.Direction = System.Data.ParameterDirection.Input;
                nettoPar.Value = lNummer;
                nettoComm.Parameters.Add(nettoPar);

                DbParameter idbPar7 = comm.CreateParameter();
                idbPar7.DbType = System.Data.DbType.Decimal;
                idbPar7.ParameterName = "@netto";
                idbPar7.Direction = System.Data.ParameterDirection.Input;
                // Convert.ToDecimal of a null result (no matching row) is 0, so netto becomes 0. A
                // DBNull netto throws InvalidCastException, which the general catch turns into
                // false. Example: a stored 12.50 gives -12.50.
                idbPar7.Value = 0.0m - System.Convert.ToDecimal(nettoComm.ExecuteScalar());
                comm.Parameters.Add(idbPar7);


                comm.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                // Here error details go to the console and the error log, not to the debug output
                // used by EintragenMitCheck.
                for (int i = 0; i < e.Errors.Count; i++)
                {
                    Console.WriteLine("Index #" + i + "\n" +
                        "Message: " + e.Errors[i].Message + "\n" +
                        "Native: " + e.Errors[i].Number.ToString() + "\n" +
                        "Source: " + e.Errors[i].Source + "\n" +
                        "Procedure: " + e.Errors[i].Procedure + "\n");

                    ErrorLogger.WriteError("Index #" + i + "\n" +
                        "Message: " + e.Errors[i].Message + "\n" +
                        "Native: " + e.Errors[i].Number.ToString() + "\n" +
                        "Source: " + e.Errors[i].Source + "\n" +
                        "Procedure: " + e.Errors[i].Procedure + "\n");

                }
                ErrorLogger.WriteException(e);
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine("Wtf?");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Deletes every drt_base row with this lnummer; a missing row isn't an error and still
        /// returns true.
        /// </summary>
        public static bool Entfernen(DbConnection connection, int lnummer)
        {
            try
            {

                DbCommand comm = connection.CreateCommand();
                comm.CommandText = "DELETE FROM drt_base WHERE lnummer = @lnummer";
                DbParameter idbPar = comm.CreateParameter();
                idbPar.DbType = System.Data.DbType.Int32;
                idbPar.ParameterName = "@lnummer";
                idbPar.Direction = System.Data.ParameterDirection.Input;
                idbPar.Value = lnummer;
                comm.Parameters.Add(idbPar);

                comm.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                // Error entries go only to the console here; the error log receives just the whole
                // exception.
                for (int i = 0; i < e.Errors.Count; i++)
                {
                    Console.WriteLine("Index #" + i + "\n" +
                        "Message: " + e.Errors[i].Message + "\n" +
                        "Native: " + e.Errors[i].Number.ToString() + "\n" +
                        "Source: " + e.Errors[i].Source + "\n" +
                        "Procedure: " + e.Errors[i].Procedure + "\n");
                }
                ErrorLogger.WriteException(e);
                return false;
            }
            catch (Exception ex)
            {
                // Other failures print their stack trace to the console and return false.
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine("Wtf?");
                return false;
            }

            return true;
        }
    }
}
