/*
 * Connects DRT to the service lifecycle. OnStart creates and starts a DRT and writes its
 * StartupInfo to the event log. OnStop requests the stop, blocks until DRT reports Stopped, and
 * logs how long that took. The static _instance, set in the constructor, lets WriteLog reach this
 * service's EventLog.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using ValleVan.DRTLib;
using ValleVan.DatabaseLibrary;

namespace ValleVan.DrtService
{
    public class Service : ServiceBase
    {
        private static Service _instance;

        protected DRT drt;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Service()
        {
            ServiceName = Program.ServiceName;
            // Start and stop entries are written explicitly in OnStart and OnStop instead.
            AutoLog = false;

            _instance = this;                        
        }

        /// <summary>
        /// Wird beim Start ausgeführt
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            try
            {
                drt = new DRT();
                drt.Start();

                EventLog.WriteEntry("Der Dienst wurde gestartet.\n" + drt.StartupInfo);
            }
            catch (System.Exception ex)
            {
                ErrorLogger.WriteException(ex);
                // Rethrowing makes the service start fail instead of running without a DRT.
                throw;
            }
        }

        /// <summary>
        /// Wird beim Stoppen ausgeführt
        /// </summary>
        protected override void OnStop()
        {
            DateTime start = DateTime.Now;
            EventLog.WriteEntry("Der Dienst wird gestoppt...");

            //max 5 Minuten zum stoppen geben (Mono's mono-service has no such request and throws)
            try { RequestAdditionalTime(5 * 60 * 1000); } catch (NotImplementedException) { }
            // Polls every 20 ms after this until the timer callback sets Stopped, which happens at
            // the next tick or when the current run over all paths ends.
            drt.Stop();

            //warten, bis der Dienst gestoppt wurde
            while (drt.Stopped == false) System.Threading.Thread.Sleep(20);

            drt.Dispose();

            // Formatted with "#.0", so 1234.56 appears as "1234.6".
            double diff = (DateTime.Now - start).TotalMilliseconds;

            EventLog.WriteEntry("Der Dienst wurde gestoppt.\nDauer: " + diff.ToString("#.0") + "ms");
        }

        public static void WriteLog(string entry)
        {
            // Does nothing until a Service has been constructed, as in interactive mode.
            if (_instance != null)
            {
                //Windows-EventLog beschreiben
                _instance.EventLog.WriteEntry(entry);
            }
        }
    }
}
