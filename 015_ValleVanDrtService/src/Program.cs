/*
 * Entry point with three modes. A recognised command-line switch runs one ServiceHelper action and
 * exits. Otherwise, a non-interactive process hands a Service to ServiceBase.Run. An interactive
 * process runs DRT directly only when setup.ini allows LocalStart, and keeps it running until a
 * message box is confirmed.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Diagnostics;
using ValleVan.DRTLib;
using ValleVan.DatabaseLibrary;

namespace ValleVan.DrtService
{
    static class Program
    {
        /// <summary>
        /// Der Name des Dienstes, wie er unter Windows angezeigt wird und auch im
        /// Dienste-Manager auftaucht.
        /// </summary>
        public static string ServiceName
        {
            // The installer, Service and ServiceHelper all use this name to register or find the
            // service; after a change, a service installed under the old name is no longer found.
            get { return "KD-DrtService"; }
        }

        /// <summary>
        /// Die Kurzbeschreibung des Zweckes des Dienstes
        /// </summary>
        public static string ServiceDescription
        {
            get { return "Lieferscheinrückverfolgung für KD-Truck"; }
        }

        /// <summary>
        /// Der Haupteinstiegspunkt des Programms
        /// </summary>
        /// <param name="args">Kommandozeilenparameter</param>
        static void Main(string[] args)
        {
            Debug.AutoFlush = true;

            ErrorLogger.DebugOut("Main Enter");

            // Switches are matched after ToUpper, so "-install" works. The first recognised switch
            // decides and returns, and unknown arguments are ignored and fall through to normal
            // startup.
            if (args != null)
                foreach (string arg in args)
                    switch (arg.ToUpper())
                    {
                        // Dienst installieren
                        case "-INSTALL":
                            ServiceHelper.ServiceInstall();
                            ErrorLogger.DebugOut("Main Leave");
                            return;

                        // Dienst deinstallieren
                        case "-UNINSTALL":
                            ServiceHelper.ServiceUninstall();
                            ErrorLogger.DebugOut("Main Leave");
                            return;

                        // Dienst starten
                        case "-START":
                            ServiceHelper.ServiceStart();
                            ErrorLogger.DebugOut("Main Leave");
                            return;

                        // Dienst stoppen
                        case "-STOP":
                            ServiceHelper.ServiceStop();
                            ErrorLogger.DebugOut("Main Leave");
                            return;

                        // Status des Dienstes ausgeben
                        case "-STATUS":
                            ServiceHelper.ServiceStatus();
                            ErrorLogger.DebugOut("Main Leave");
                            return;

                        case "-HELP":
                        case "-INFO":
                            ServiceHelper.ServiceInfo();
                            ErrorLogger.DebugOut("Main Leave");
                            return;
                    }

            // False when the process runs as a service, so it is handed to ServiceBase.Run.
            if (Environment.UserInteractive == false)
            {
                // Runs the Service as actual service
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] { new Service() };
                ServiceBase.Run(ServicesToRun);
                ErrorLogger.DebugOut("Main Leave");
            }
            else
            {
                // Runs a single Instance of the service that waits until
                // the message box is confirmed before quitting.
                DRT c = new DRT();

                // Comes from [DRT] LocalStart, default 0, so an interactive start is refused
                // unless configured.
                if (c.LocalStartAllowed)
                {
                    c.Start();

                    // The box blocks the main thread while the timer callbacks run on pool
                    // threads.
                    System.Windows.Forms.MessageBox.Show("Das Programm läuft. Zum Beenden bitte 'OK' drücken.",
                        "KD-Drt", MessageBoxButtons.OK);
                    // Unlike Service.OnStop, nothing here waits for Stopped before Main returns.
                    c.Stop();
                    c.Dispose();
                }
                else
                {
                    // Answering Yes shows the same help text as -HELP.
                    if (System.Windows.Forms.MessageBox.Show(
                        "Das Programm kann nicht im Nutzermodus gestartet werden. Bitte installieren Sie das Programm als Dienst.\nWeitere Informationen anzeigen?",
                        ServiceName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        ServiceHelper.ServiceInfo();
                }

                ErrorLogger.DebugOut("Main Leave");
            }
        }
    }
}
