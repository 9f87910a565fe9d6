/*
 * Inserts and deletes drt_base rows over the caller's DbConnection, each as one parameterised
 * command disposed after use. Debug output marks the start of each call and the start and end of
 * execution, keyed by lnummer. A trace therefore shows whether a call stopped before or during the
 * database round trip. Failures are caught, logged and reported as false rather than thrown.
 */
using System;
using ValleVan.DatabaseLibrary.Serversupport;
using System.Data.Sql;
using System.Data.SqlClient;
using ValleVan.DatabaseLibrary;
using System.Data.Common;

namespace ValleVan.DRTLib.Database
{
    public partial class DRT_Lager
    {
        /// <summary>
        /// Unlike the DRT_AusEin insert, this one has no szeit or zeit column; all eight values are
        /// parameters. Returns true once ExecuteNonQuery has returned.
        /// </summary>
        public static bool EintragenMitCheck(DbConnection connection, int lagNummer, string artikel, DateTime startdatum, int lNummer, string lfsguid, string laguid, int belegart, decimal netto)
        {
            try
            {

                ErrorLogger.DebugOut("Insert Common Start: " + lNummer.ToString());

                // The using block disposes the command even when ExecuteNonQuery throws; the catch
                // blocks below run after that disposal.
                using (DbCommand comm = connection.CreateCommand())
                {
                comm.CommandText = "INSERT INTO " + "drt_base" + " (lag, artikel, startdatum, lnummer, lfsguid, laguid, belegart, netto) VALUES (@lag, @artikel, @dat, @lnummer, @lfsguid, @laguid, @belegart, @netto)";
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


                // A trace that shows this line without the Finished line below means the execute
                // itself threw or never returned.
                ErrorLogger.DebugOut("Insert Common Execute Start: " + lNummer.ToString());

                comm.ExecuteNonQuery();
                ErrorLogger.DebugOut("Insert Common Execute Finished: " + lNummer.ToString());
                }
            }
            catch (SqlException e)
            {
                // Each SQL error entry goes to both the debug output and the error log, followed
                // by the full exception.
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
                // Non-SQL failures are only traced with their stack and return false; the error
                // log doesn't get them here.
                ErrorLogger.DebugOut(ex.StackTrace);
                ErrorLogger.DebugOut("Wtf?");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Deletes all rows with this lnummer; zero affected rows still count as success.
        /// </summary>
        public static bool Entfernen(DbConnection connection, int lnummer)
        {
            try
            {

                ErrorLogger.DebugOut("Remove Common Start: " + lnummer.ToString());

                using (DbCommand comm = connection.CreateCommand())
                {
                comm.CommandText = "DELETE FROM drt_base WHERE lnummer = @lnummer";
                DbParameter idbPar = comm.CreateParameter();
                idbPar.DbType = System.Data.DbType.Int32;
                idbPar.ParameterName = "@lnummer";
                idbPar.Direction = System.Data.ParameterDirection.Input;
                idbPar.Value = lnummer;
                comm.Parameters.Add(idbPar);

                ErrorLogger.DebugOut("Remove Common Execute Start: " + lnummer.ToString());
                comm.ExecuteNonQuery();

                ErrorLogger.DebugOut("Remove Common Execute Finished: " + lnummer.ToString());
                }
            }
            catch (SqlException e)
            {
                // SQL error entries go to the debug output only; the error log receives the whole
                // exception once.
                for (int i = 0; i < e.Errors.Count; i++)
                {
                    ErrorLogger.DebugOut("Index #" + i + "\n" +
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
                // Unlike the insert, this method writes other exceptions to the error log as well.
                ErrorLogger.WriteException(ex);
                return false;
            }

            return true;
        }
    }
}
