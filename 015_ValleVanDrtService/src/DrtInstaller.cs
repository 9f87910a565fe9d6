/*
 * Registers the service when the assembly is installed. RunInstaller lets the AssemblyInstaller in
 * ServiceHelper find this class, which installs the service under Program.ServiceName, running as
 * LocalSystem and starting automatically.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ValleVan.DrtService
{
    [RunInstaller(true)]
    public class DrtInstaller : System.Configuration.Install.Installer
    {
        private ServiceInstaller serviceInstaller;

        private ServiceProcessInstaller processInstaller;

        /// <summary>
        /// Der Installer für den Service
        /// </summary>
        public DrtInstaller()
        {
            processInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();
            processInstaller.Account = ServiceAccount.LocalSystem;
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            serviceInstaller.DelayedAutoStart = false;
            serviceInstaller.ServiceName = Program.ServiceName;
            serviceInstaller.DisplayName = Program.ServiceName;
            serviceInstaller.Description = Program.ServiceDescription;

            // The service installer and the process installer are added together; the process
            // installer supplies the account that the service runs under.
            Installers.Add(serviceInstaller);
            Installers.Add(processInstaller);
        }
    }
}
