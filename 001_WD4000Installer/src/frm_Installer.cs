/*
 * Runs a five-step install wizard on one form, where the Status byte decides which controls
 * Status_prüfen shows. Weiter and Zurück move Status by one and then redraw the step. Step 1 picks
 * the edition and lists its plug-ins, step 2 the target folder, and step 3 the shortcut option.
 * Reaching step 4 copies the edition's files from the bin folder, registers the ticked plug-ins
 * through the ini object and creates the shortcut, all on the UI thread. One more press opens the
 * chosen manuals, can start the program elevated, and ends the application.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WD_MK17_06;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;
using System.Drawing;


namespace WD4000_Installer
{
	public partial class frm_Installer : Form
	{

		/// <summary>
		/// Used only while copying, where its Pfad is set to the target folder before each plug-in
		/// entry is written.
		/// </summary>
		private ini ini;

		/// <summary>
		/// Current wizard step: 0 welcome, 1 edition and plug-ins, 2 folder, 3 shortcut, 4
		/// finished; any value of 5 or more closes the wizard.
		/// </summary>
		private byte Status;
		public frm_Installer()
		{
			this.Load += frm_Installer_Load;

			ini = new ini();

			Status = Conversions.ToByte("0");
			InitializeComponent();
		}

		private void frm_Installer_Load(object sender, EventArgs e)
		{
			Layout_definieren();
			Controls_ausblenden();
			// Status is still 0 here, so the welcome page is shown first.
			Status_prüfen();
		}

		private object Layout_definieren()
		{
			// Places the plug-in box 100 pixels right of the Industrie button and level with it,
			// replacing the designer location; with the designer X of 488 it lands at 588.
			GB_Plugins.Location = new Point(RB_Version_Industrie.Location.X + 100, RB_Version_Industrie.Location.Y);
			GB_Plugins.Size = new Size(200, 160);
			return null;
		}

		/// <summary>
		/// Hides every control except the description, Weiter and Abbrechen; because Btn_zurück
		/// stays hidden on step 0, Status cannot be decremented below zero.
		/// </summary>
		private object Controls_ausblenden()
		{
			Btn_zurück.Visible = false;
			Lbl_Dateipfad.Visible = false;
			TB_Dateipfad.Visible = false;
			Btn_search.Visible = false;
			CB_mit_Verknüpfung.Visible = false;
			Lbl_Fortschritt.Visible = false;
			PBar_Fortschritt.Visible = false;
			RB_Version_Industrie.Visible = false;
			RB_Version_Landwirtschaft.Visible = false;
			Lbl_Hinweis.Visible = false;
			Lbl_Datei.Visible = false;
			CB_WD4000_Bedienerhandbuch.Visible = false;
			CB_WD4000_Kurzanleitung.Visible = false;
			CB_WD4000_starten.Visible = false;
            GB_Plugins.Visible = false;
			return null;
		}

		/// <summary>
		/// Both radio buttons share this handler, so switching edition raises it twice (one
		/// unchecks, one checks); each call rebuilds the list, which drops any ticked plug-ins.
		/// </summary>
		private void RB_Version_CheckedChanged(object sender, EventArgs e)
		{
			Plugins_anzeigen();

        }

		private void Btn_weiter_Click(object sender, EventArgs e)
		{
			Status = Conversions.ToByte(Conversions.ToInteger(Status) + 1);
			// Reached by pressing Fertigstellen on step 3; the copy and shortcut run first, then
			// Status_prüfen below shows the completion page.
			if (Status == 4)
			{
				Lbl_Beschreibung.Text = "Installation läuft...";
				CB_mit_Verknüpfung.Visible = false;
				// The copy calls DoEvents, so Weiter and Zurück stay disabled until it is done.
				Btn_weiter.Enabled = Btn_zurück.Enabled = false;
				// Lets the new label text paint before the synchronous copy blocks the UI thread.
				Application.DoEvents();
				System.Threading.Thread.Sleep(500);
					Dateien_und_Ordner_kopieren();
				Shortcut_erstellen();
				Btn_weiter.Enabled = Btn_zurück.Enabled = true;
			}
			else if (Status >= 5)
			{
				// Reached by pressing Schließen on step 4; the manuals are opened by path, so the
				// shell picks the program associated with PDF files.
				if (CB_WD4000_Bedienerhandbuch.Checked)
					Process.Start(TB_Dateipfad.Text + @"\Dokumentation\" + "Manual.pdf");
				if (CB_WD4000_Kurzanleitung.Checked)
					Process.Start(TB_Dateipfad.Text + @"\Dokumentation\" + "Manual_Short.pdf");
				if (CB_WD4000_starten.Checked)
				{
					//Runas
					var MyPath = Path.Combine(TB_Dateipfad.Text + @"\", "sfWin2.exe");
					// The "runas" verb with shell execute asks Windows to start sfWin2.exe
					// elevated, which shows the UAC prompt.
					var ProcessInfo = new ProcessStartInfo(MyPath);
					ProcessInfo.UseShellExecute = true;
					ProcessInfo.Verb = "runas";
					Process.Start(ProcessInfo);
				}
				
				ProjectData.EndApp();
			}
			Status_prüfen();
		}

		private void Btn_zurück_Click(object sender, EventArgs e)
		{
			// The back button is hidden on steps 0 and 4, so this only runs from steps 1 to 3 and
			// Status stays at least 0.
			Status = Conversions.ToByte(Conversions.ToInteger(Status) - 1);
			Status_prüfen();
		}

		private void Btn_abbruch_Click(object sender, EventArgs e)
		{
			// Answering No leaves the wizard on its current step.
			var result = MessageBox.Show("Wollen Sie die Installation wirklich abbrechen?", "Installation abbrechen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
			{
				ProjectData.EndApp();
			}
		}

		private void Btn_search_Click(object sender, EventArgs e)
		{
			var browse = new FolderBrowserDialog();
			// Cancelling the dialog keeps the previous path.
			if (browse.ShowDialog() == DialogResult.OK)
				TB_Dateipfad.Text = browse.SelectedPath;
		}

		/// <summary>
		/// Each case sets the visibility of the controls an adjacent step may have shown, so moving
		/// forward or back leaves no stray controls.
		/// </summary>
		private object Status_prüfen()
		{
			switch (Status)
			{
				case 0:
					{ 
						Lbl_Beschreibung.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
						Lbl_Beschreibung.Text = "Vielein Dank das Sie sich für WD4000 interessieren.\r\n\r\n\r\nMit Hilfe dieses Installationsprogramms wird die \r\nDemoversion von WD4000 auf ihrem System installiert.\r\n\r\nFalls Sie bei der Installation Schwierigkeiten haben,\r\nwenden Sie sich bitte an unsere\r\nSofwareabteilung über die +49 000 00000-00.";
						Controls_ausblenden();
						Btn_weiter.Text = "Weiter";
						break;
					}

				case 1:
					{
						Lbl_Beschreibung.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
						Lbl_Beschreibung.Text = "Welche WD4000 Version wollen Sie installieren?";
						RB_Version_Industrie.Visible = true;
						RB_Version_Landwirtschaft.Visible = true;
						// Moves Landwirtschaft onto the shortcut checkbox position, (488, 215)
						// from the designer, just below the Industrie button.
						RB_Version_Landwirtschaft.Location = new Point((Size)CB_mit_Verknüpfung.Location);
						// Always reselects Industrie on entry, including on return from step 2; if
						// it was not already checked, CheckedChanged refills the plug-in list.
						RB_Version_Industrie.Checked = true;
						TB_Dateipfad.Visible = false;
						Btn_search.Visible = false;
						Lbl_Dateipfad.Visible = false;
						CB_mit_Verknüpfung.Visible = false;
						Btn_zurück.Visible = true;
						Lbl_Fortschritt.Visible = false;
						PBar_Fortschritt.Visible = false;
						Lbl_Datei.Visible = false;
                        GB_Plugins.Visible = true;
						Btn_weiter.Text = "Weiter";
						break;
					}

				case 2:
					{
						Lbl_Beschreibung.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
						Lbl_Beschreibung.Text = "Bitte wählen Sie das Verzeichnis für die Installation aus.";
						RB_Version_Industrie.Visible = false;
						RB_Version_Landwirtschaft.Visible = false;
						TB_Dateipfad.Visible = true;
						Btn_search.Visible = true;
						Lbl_Dateipfad.Visible = true;
						CB_mit_Verknüpfung.Visible = false;
						Btn_zurück.Visible = true;
						Lbl_Fortschritt.Visible = false;
						PBar_Fortschritt.Visible = false;
						Lbl_Datei.Visible = false;
                        GB_Plugins.Visible = false;
                        Btn_weiter.Text = "Weiter";
						break;
					}

				case 3:
					{
						Lbl_Beschreibung.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
						Lbl_Beschreibung.Text = "Möchten Sie eine Desktopverknüpfung erstellen?";
						Lbl_Dateipfad.Visible = false;
						TB_Dateipfad.Visible = false;
						Btn_search.Visible = false;
						CB_mit_Verknüpfung.Visible = true;
						Btn_zurück.Visible = true;
						Lbl_Fortschritt.Visible = false;
						PBar_Fortschritt.Visible = false;
						Lbl_Datei.Visible = false;
						CB_WD4000_Bedienerhandbuch.Visible = false;
						CB_WD4000_Kurzanleitung.Visible = false;
						CB_WD4000_starten.Visible = false;
                        GB_Plugins.Visible = false;
						Btn_weiter.Text = "Fertigstellen";
						break;
					}

				case 4:
					{
						Lbl_Beschreibung.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
						Lbl_Beschreibung.Text = "Installation wurde erfolgreich abgeschlossen.";
						Lbl_Hinweis.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold);
						Lbl_Hinweis.Visible = true;
						Lbl_Hinweis.Text = "Bitte führen Sie das Progamm\r\neinmalig als Administrator aus.\r\n\r\n[Rechtsklick auf das WD4000-Logo]\r\n[Als Administrator ausführen]";
						CB_mit_Verknüpfung.Visible = false;
						Btn_zurück.Visible = false;
						Btn_abbruch.Visible = false;
						Lbl_Fortschritt.Visible = false;
						PBar_Fortschritt.Visible = false;
						Lbl_Datei.Visible = false;
						CB_WD4000_Bedienerhandbuch.Visible = true;
						CB_WD4000_Kurzanleitung.Visible = true;
						CB_WD4000_starten.Visible = true;
						Btn_weiter.Text = "Schließen";
						// Forces the completion page to paint, since this runs right after the
						// blocking copy.
						Application.DoEvents();
						break;
					}
			}
			return null;
		}

		private object Dateien_und_Ordner_kopieren()
		{
			// Target folder with a trailing backslash; all destination paths below are built by
			// string concatenation onto it.
			string Zieldirectory = TB_Dateipfad.Text + @"\";
			// The source is resolved against the process's current working directory.
			string sourceDirectory = System.IO.Directory.GetCurrentDirectory() + @"\bin\";
			int AnzahlDateien;
			if ((Directory.Exists(Zieldirectory) == false))
				Directory.CreateDirectory(Zieldirectory);


			// If neither edition is checked, the files are taken straight from bin.
			if (RB_Version_Industrie.Checked)
				sourceDirectory += @"Daten1" + @"\";
			else if (RB_Version_Landwirtschaft.Checked)
				sourceDirectory += @"Daten2" + @"\";




			// Counts every file in all subfolders, including plug-in DLLs that may be skipped
			// later, which is why the bar is forced to full at the end.
			AnzahlDateien = My.MyProject.Computer.FileSystem.GetFiles((sourceDirectory),
				Microsoft.VisualBasic.FileIO.SearchOption.SearchAllSubDirectories).Count;
			PBar_Fortschritt.Maximum = AnzahlDateien;
			PBar_Fortschritt.Value = 0;

			PBar_Fortschritt.Visible = true;
			Lbl_Fortschritt.Visible = true;
			Lbl_Datei.Visible = true;

			foreach (string FolderPath in My.MyProject.Computer.FileSystem.GetDirectories((sourceDirectory), Microsoft.VisualBasic.FileIO.SearchOption.SearchAllSubDirectories))
			{
				// Mid is 1-based, so this yields the path relative to the source: for source
				// C:\S\bin\Daten1\ and folder C:\S\bin\Daten1\Dok\Img it gives Dok\Img.
				string foldername = Strings.Mid(FolderPath, Conversions.ToInteger(FolderPath.IndexOf((sourceDirectory)) + (sourceDirectory).Length) + 1);
				if ((Directory.Exists(Zieldirectory + foldername) == false))
				{
					Directory.CreateDirectory(Zieldirectory + foldername);
				}

				foreach (string FilePath in My.MyProject.Computer.FileSystem.GetFiles(FolderPath))
                {
                    // The remainder after the first occurrence of foldername starts with a
                    // backslash: for ...\Daten1\Dok\a.pdf and Dok it is \a.pdf, so the target is
                    // Zieldirectory + Dok\a.pdf; existing files are overwritten.
                    File.Copy(FilePath, Zieldirectory + foldername +
						Strings.Mid(FilePath, Conversions.ToInteger(FilePath.IndexOf((foldername)) + (foldername).Length) + 1), true);


					// Starting at LastIndexOf + 2 in the 1-based Mid shows only the file name
					// after the last backslash.
					Lbl_Datei.Text = "Wird installiert: " + Strings.Mid(FilePath, (FilePath.LastIndexOf(@"\") + 2));
					PBar_Fortschritt.Value = checked(PBar_Fortschritt.Value + 1);
                    // Sleep plus DoEvents keeps the label and bar repainting during the copy, at a
                    // cost of 50 ms per file.
                    System.Threading.Thread.Sleep(50);
					Application.DoEvents();
				}
				System.Threading.Thread.Sleep(50);
			}

			foreach (string FilePath in My.MyProject.Computer.FileSystem.GetFiles((sourceDirectory)))
			{
				// Top-level files whose path contains PI are treated as plug-ins and are copied
				// only if ticked, in the loop below.
				if ((FilePath.Contains("PI") == false))
				{
					File.Copy(FilePath, Zieldirectory + Strings.Mid(FilePath, Conversions.ToInteger(FilePath.IndexOf((sourceDirectory)) + (sourceDirectory).Length) + 1), true);

					Lbl_Datei.Text = "Wird installiert: " + Strings.Mid(FilePath, (FilePath.LastIndexOf(@"\") + 2));
					PBar_Fortschritt.Value = checked(PBar_Fortschritt.Value + 1);
					System.Threading.Thread.Sleep(50);
					Application.DoEvents();
				}
			}


			// Numbering starts at 1 and follows the order of the checked items.
			int PluginNumber = 0;
			
			// Nützliche Plugins hinzufügen
			foreach (var SelectedPlugin in CLB_Plugins.CheckedItems)
            {
				// in ini-file packen
				// Anzahl Plugins für Variable plugin# und das entsprechene Plugin
				PluginNumber += 1;
				ini.Pfad = Zieldirectory;
				// Writes the running number with the DLL name PI_<item>.dll, passing "PlugIn" and
				// "sfWin2"; the following copy overwrites that DLL if it already exists in the
				// target, like the other files.
				ini.schreiben(Conversions.ToString(PluginNumber), Conversions.ToString("PI_" + SelectedPlugin + ".dll"), "PlugIn", "sfWin2");

				// im Hauptverzeichnis kopieren
				File.Copy(sourceDirectory + @"\PI_" + SelectedPlugin + ".dll", Zieldirectory + @"\PI_" + SelectedPlugin + ".dll", true);	
			}
				

			Lbl_Datei.Text = "";
			// Unticked plug-in DLLs were counted but never advanced the bar, so it is set to full
			// here.
			PBar_Fortschritt.Value = PBar_Fortschritt.Maximum;
			return null;
		}

		private object Shortcut_erstellen()
		{
			// When the box is unchecked, no shortcut is created.
			if (CB_mit_Verknüpfung.Checked)
			{
				string DesktopPath;
				object wsh;
				object shortcut;
				// WScript.Shell is used through COM late binding; CreateShortcut only builds the
				// object in memory, and Save writes WD4000.lnk to the current user's desktop.
				wsh = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("WScript.Shell", ""));
				DesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				shortcut = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(wsh, null, "CreateShortcut", new[] { DesktopPath + @"\" + "WD4000.lnk" }, null, null, null));
				NewLateBinding.LateSet(shortcut, null, "TargetPath", new[] { TB_Dateipfad.Text + @"\" + "sfwin2.exe" }, null, null);
				NewLateBinding.LateSet(shortcut, null, "WindowStyle", new object[] { 1 }, null, null);
				// Uses icon index 0 of the program file, and the working directory is set to the
				// install folder.
				NewLateBinding.LateSet(shortcut, null, "IconLocation", new[] { TB_Dateipfad.Text + @"\" + "sfwin2.exe,0" }, null, null);
				NewLateBinding.LateSet(shortcut, null, "WorkingDirectory", new[] { TB_Dateipfad.Text }, null, null);
				NewLateBinding.LateCall(shortcut, null, "Save", new object[] { }, null, null, null, true);
			}
			return null;
		}


		private object Plugins_anzeigen()
		{
			// Clearing first means the list shows only the current edition's plug-ins, all
			// unticked.
			CLB_Plugins.Items.Clear();
			string sourceDirectory = Directory.GetCurrentDirectory() + @"\bin\";
			if (RB_Version_Industrie.Checked)
			{
				// Only top-level files are listed; for a path ending in \PI_Abc.dll with PI at
				// index p, Mid starts at 0-based p+3 and takes (p+6)-p-3 = 3 characters, giving
				// Abc.
				foreach (var f in Microsoft.VisualBasic.FileIO.FileSystem.GetFiles(sourceDirectory + @"Daten1\"))
                {
					if (f.Contains("PI"))
						CLB_Plugins.Items.Add(Strings.Mid(f, (f.LastIndexOf("PI") + 4), (f.LastIndexOf(".") - f.LastIndexOf("PI")) - 3), false);
				}
			}
			else if (RB_Version_Landwirtschaft.Checked)
			{
				foreach (var f in My.MyProject.Computer.FileSystem.GetFiles(sourceDirectory + @"Daten2\"))
				{ 
					if (f.Contains("PI"))
						CLB_Plugins.Items.Add(Strings.Mid(f, (f.LastIndexOf("PI") + 4), f.LastIndexOf(".") - f.LastIndexOf("PI") - 3), false);
				}
			}

			return null;
		}
	}
}
