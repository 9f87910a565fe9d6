/*
 * Helpers behind Program's command-line switches. Each reports its result or error in a message
 * box instead of throwing. Install and uninstall run an AssemblyInstaller on the entry assembly,
 * which picks up DrtInstaller. Start, stop and status use a ServiceController bound to
 * Program.ServiceName.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Reflection;
using System.Windows.Forms;

namespace ValleVan.DrtService
{
    internal class ServiceHelper
    {

        public static void ServiceInstall()
        {
            try
            {
                // Installs from the entry assembly with no command-line options; UseNewContext
                // gives it a fresh install context.
                AssemblyInstaller AI = new AssemblyInstaller(Assembly.GetEntryAssembly(), null);
                AI.UseNewContext = true;
                AI.Install(null);
                // Commit runs only after Install returned; if Install throws, Commit is skipped
                // and the error is shown.
                AI.Commit(null);
                System.Windows.Forms.MessageBox.Show("Der Dienst wurde erfolgreich installiert.");
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show("Bei der Installation ist ein Fehler aufgetreten:\n" + Ex.ToString());
            }
        }

        public static void ServiceUninstall()
        {
            try
            {
                AssemblyInstaller AI = new AssemblyInstaller(Assembly.GetEntryAssembly(), null);
                AI.UseNewContext = true;
                // Removes the service registered by DrtInstaller.
                AI.Uninstall(null);
                System.Windows.Forms.MessageBox.Show("Der Dienst wurde erfolgreich deinstalliert.");
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show("Bei der Deinstallation ist ein Fehler aufgetreten:\n" + Ex.ToString());
            }
        }

        public static void ServiceStart()
        {
            try
            {
                using (ServiceController SC = new ServiceController(Program.ServiceName))
                {
                    // Start returns without waiting for the Running state, so only failures are
                    // shown and success is not confirmed.
                    SC.Start();
                    SC.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Beim Start ist ein Fehler aufgetreten:\n" + ex.ToString());
            }
        }

        public static void ServiceStop()
        {
            try
            {
                ServiceController SC = new ServiceController(Program.ServiceName);
                // The stop is sent only while Running; in any other state nothing happens and no
                // message appears.
                if (SC.Status == ServiceControllerStatus.Running)
                    SC.Stop();
                SC.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Beim Stoppen ist ein Fehler aufgetreten:\n" + ex.ToString());
            }
        }

        public static void ServiceStatus()
        {
            try
            {
                ServiceController SC = new ServiceController(Program.ServiceName);
                // Reading Status throws when no service has this name, and every exception here is
                // reported as not installed.
                System.Windows.Forms.MessageBox.Show("Status des Service: " + SC.Status.ToString());
                SC.Close();
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Der Dienst ist nicht installiert.");
            }
        }

        public static void ServiceInfo()
        {
            //möglichkeit, das Programm über die Kommandozeile zu steuern,
            //z.B. KD-DrtService -install   ->Dienst installieren
            System.Windows.Forms.MessageBox.Show("Zum installieren, deinstallieren usw. das Programm über die Kommandozeile (als Administrator) " +
                "mit folgenden Parametern starten:\n" +
                "KD-DrtService -<PARAMETER>\n" +
                "-INSTALL -> installieren des Dienstes\n" +
                "-UNINSTALL -> deinstallieren des Dienstes\n" +
                "-START -> Starten des Dienstes\n" +
                "-STOP -> Stoppen des Dienstes\n" +
                "-STATUS -> aktueller Status des Dienstes");
        }
    }
}
