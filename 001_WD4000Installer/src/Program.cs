/*
 * Configures Windows Forms rendering, then runs the installer form until it closes.
 */
using System;
using System.Windows.Forms;

namespace WD4000_Installer
{
	static class Program
	{
		/// <summary>
		/// Starts the install wizard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			// Must precede creating any window.
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new frm_Installer());
		}
	}
}
