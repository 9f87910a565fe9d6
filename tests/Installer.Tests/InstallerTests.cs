/*
 * Walks the installer form through its steps by clicking its buttons (Btn_weiter, Btn_zurück) and
 * setting its controls, which are reached through non-public properties by reflection. The
 * constructor builds a source tree with two editions under root/bin, makes root the current
 * directory, points XDG_DESKTOP_DIR at root/Desktop and shows the form; Dispose restores the old
 * directory and deletes root. The tests check the copied files, the plug-in entries written to
 * sfWin2.ini, the desktop link, re-installs into the same folder, a Weiter press during the copy,
 * and the ini class on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WD4000_Installer;
using WD_MK17_06;
using Xunit;

public class InstallerTests : IDisposable
{
	/// <summary>
	/// A unique folder per test instance, so installs never meet files from another test.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "inst" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read when the instance is made, before the constructor changes the current directory, so
	/// Dispose can restore it.
	/// </summary>
	readonly string oldDir = Directory.GetCurrentDirectory();
	readonly frm_Installer form = new frm_Installer();

	public InstallerTests()
	{
		foreach (var f in new[] { @"bin/Daten1/sfwin2.exe", @"bin/Daten1/PI_Abc.dll", @"bin/Daten1/PI_Waage.dll",
			@"bin/Daten1/Dokumentation/Manual.pdf", @"bin/Daten1/Dokumentation/Bilder/x.png", @"bin/Daten2/sfwin2.exe", @"bin/Daten2/PI_Feld.dll" })
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, f)));
			File.WriteAllText(Path.Combine(root, f), f);
		}
		Directory.SetCurrentDirectory(root);
		Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(root, "Desktop"));
		Directory.CreateDirectory(Path.Combine(root, "Desktop"));
		form.Show();
	}

	public void Dispose()
	{
		form.Dispose();
		Directory.SetCurrentDirectory(oldDir);
		Directory.Delete(root, true);
	}

	/// <summary>
	/// Looks up a non-public instance property by name; a wrong name makes GetProperty return null
	/// and the call throws.
	/// </summary>
	T Control<T>(string name) => (T)typeof(frm_Installer).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

	void Press(string button) => Control<Button>(button).PerformClick();

	string[] Plugins() => Control<CheckedListBox>("CLB_Plugins").Items.Cast<string>().ToArray();

	// Industrie with plug-in Abc ticked, into target, up to the Fertigstellen step.
	void ToLastStep(string target)
	{
		// Step one keeps the default edition, Industrie, whose plug-ins are Abc and Waage; only
		// Abc is ticked.
		Press("Btn_weiter");
		Control<CheckedListBox>("CLB_Plugins").SetItemChecked(Plugins().ToList().IndexOf("Abc"), true);
		Press("Btn_weiter");
		Control<TextBox>("TB_Dateipfad").Text = target;
		Press("Btn_weiter");
	}

	[Fact]
	public void InstallCopiesEditionTicksPluginsAndWritesIni()
	{
		string target = Path.Combine(root, "WD4000");
		Press("Btn_weiter");
		var plugins = Control<CheckedListBox>("CLB_Plugins");
		plugins.SetItemChecked(plugins.Items.IndexOf("Abc"), true);
		Press("Btn_weiter");
		Control<TextBox>("TB_Dateipfad").Text = target;
		Press("Btn_weiter");
		Assert.Equal("Fertigstellen", Control<Button>("Btn_weiter").Text);
		Press("Btn_weiter");

		Assert.Equal("Schließen", Control<Button>("Btn_weiter").Text);
		Assert.True(File.Exists(Path.Combine(target, "sfwin2.exe")));
		Assert.True(File.Exists(Path.Combine(target, "Dokumentation/Manual.pdf")));
		Assert.True(File.Exists(Path.Combine(target, "Dokumentation/Bilder/x.png")));
		Assert.True(File.Exists(Path.Combine(target, "PI_Abc.dll")));
		Assert.False(File.Exists(Path.Combine(target, "PI_Waage.dll")));
		Assert.Contains("[PlugIn]", File.ReadAllText(Path.Combine(target, "sfWin2.ini")));
		Assert.Equal("PI_Abc.dll", new ValleVan.Tools.IniFile(Path.Combine(target, "sfWin2.ini")).GetString("PlugIn", "1", null));
		// The link's text has to hold the target path with a backslash and sfwin2.exe.
		Assert.Contains("TargetPath=" + target + @"\sfwin2.exe", File.ReadAllText(Path.Combine(root, "Desktop/WD4000.lnk")));
	}

	[Fact]
	public void InstallAgainIntoTheSameFolderReplacesTheTickedPlugin()
	{
		string target = Path.Combine(root, "WD4000");
		Directory.CreateDirectory(target);
		// A file of an earlier install; after installing again it must hold the source file's text
		// instead of "old".
		File.WriteAllText(Path.Combine(target, "PI_Abc.dll"), "old");
		ToLastStep(target);
		Press("Btn_weiter");

		Assert.Equal("Schließen", Control<Button>("Btn_weiter").Text);
		Assert.Equal("bin/Daten1/PI_Abc.dll", File.ReadAllText(Path.Combine(target, "PI_Abc.dll")));
	}

	[Fact]
	public void WeiterPressedDuringTheCopyDoesNotEndTheInstall()
	{
		string target = Path.Combine(root, "WD4000");
		ToLastStep(target);
		bool pressed = false;
		// The first change of the file label queues one more Weiter press through BeginInvoke, so
		// it runs while the copy is still under way; pressed stops it from being queued again.
		Control<Label>("Lbl_Datei").TextChanged += (s, e) => { if (!pressed) form.BeginInvoke((Action)(() => Press("Btn_weiter"))); pressed = true; };
		Press("Btn_weiter");

		Assert.Equal("Schließen", Control<Button>("Btn_weiter").Text);
		Assert.True(File.Exists(Path.Combine(target, "sfwin2.exe")));
	}

	[Fact]
	public void StepOneListsThePluginsOfTheChosenEditionAndBackReturnsToWelcome()
	{
		Press("Btn_weiter");
		Assert.Equal(new[] { "Abc", "Waage" }, Plugins().OrderBy(p => p).ToArray());
		// Choosing the other edition swaps the plug-in list for that edition's plug-ins.
		Control<RadioButton>("RB_Version_Landwirtschaft").Checked = true;
		Assert.Equal(new[] { "Feld" }, Plugins());
		Press("Btn_zurück");
		Assert.False(Control<RadioButton>("RB_Version_Industrie").Visible);
		Assert.False(Control<Button>("Btn_zurück").Visible);
	}

	[Fact]
	public void IniKeepsEntriesOfOtherSectionsAndReplacesTheSameKey()
	{
		// Three sections, one of which already has key 1 in PlugIn; the two writes below must
		// replace that key, add key 2, and leave Path and Other as they were.
		File.WriteAllText(Path.Combine(root, "sfWin2.ini"), "[Path]\r\nMain=C:\\x\r\n[PlugIn]\r\n1=PI_Old.dll\r\n[Other]\r\nA=1\r\n");
		var ini = new ini { Pfad = root + "/" };
		ini.schreiben("1", "PI_Abc.dll", "PlugIn", "sfWin2");
		ini.schreiben("2", "PI_Waage.dll", "PlugIn", "sfWin2");
		var file = new ValleVan.Tools.IniFile(Path.Combine(root, "sfWin2.ini"));
		Assert.Equal("PI_Abc.dll", file.GetString("PlugIn", "1", null));
		Assert.Equal("PI_Waage.dll", file.GetString("PlugIn", "2", null));
		Assert.Equal("C:\\x", file.GetString("Path", "Main", null));
		Assert.Equal("1", file.GetString("Other", "A", null));
	}
}
