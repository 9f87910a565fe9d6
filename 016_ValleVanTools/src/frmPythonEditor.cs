/*
 * Editor window for Python script files: opens a .py/.pyx file (decrypted), saves it back
 * (the source of a .pyx file encrypted again) and runs the source with the host's entry object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValleVan.Tools
{
	/// <summary>
	/// Built in code; the text box fills the window under a button row docked at the top.
	/// </summary>
	public class frmPythonEditor : Form
	{
		private readonly TextBox txtSource;
		/// <summary>
		/// Empty until a file is opened or saved; SaveFile asks for a name only while it is empty.
		/// </summary>
		private string filename = "";

		/// <summary>
		/// Given to the script both as its entry object and as the variable "VoComEntry".
		/// </summary>
		public IVoComEntry VoComEntry { get; set; }

		public frmPythonEditor()
		{
			Text = "Python";
			Size = new Size(800, 600);
			txtSource = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsTab = true, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			buttons.Controls.Add(NewButton("Öffnen", OpenFile));
			buttons.Controls.Add(NewButton("Speichern", SaveFile));
			buttons.Controls.Add(NewButton("Ausführen", RunSource));
			// The fill control is added first so it is docked last, taking only the space the top
			// panel leaves.
			Controls.Add(txtSource);
			Controls.Add(buttons);
		}

		private static Button NewButton(string text, Action action)
		{
			Button button = new Button { Text = text, AutoSize = true };
			// Sender and event arguments are not used; each button just runs its action.
			button.Click += (s, e) => action();
			return button;
		}

		private void OpenFile()
		{
			using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Python (*.py;*.pyx)|*.py;*.pyx" })
			{
				if (dlg.ShowDialog(this) != DialogResult.OK) return;
				PythonFile pyFile = new PythonFile();
				pyFile.LoadFromFile(dlg.FileName);
				filename = dlg.FileName;
				txtSource.Text = pyFile.Content;
				Text = "Python - " + filename;
			}
		}

		private void SaveFile()
		{
			if (filename.Length == 0)
			{
				using (SaveFileDialog dlg = new SaveFileDialog { Filter = "Python (*.py;*.pyx)|*.py;*.pyx" })
				{
					if (dlg.ShowDialog(this) != DialogResult.OK) return;
					filename = dlg.FileName;
				}
			}
			// PythonFile gets the name, so the extension decides how the text is written.
			new PythonFile().SaveToFile(filename, txtSource.Text);
			Text = "Python - " + filename;
		}

		private void RunSource()
		{
			string source = txtSource.Text;
			// Text that still holds the marked source block is decoded before it is run.
			if (source.Contains("#=====BEGIN SOURCE=====#") && source.Contains("#=====END SOURCE=====#"))
				source = new PythonFile().DecodeSource(source, false);
			Vo2Python vo2py = new Vo2Python();
			vo2py.SetVoComEntryObject(VoComEntry);
			// The source runs with no second argument and a single variable, VoComEntry.
			vo2py.RunPythonFuncEx(source, null, new Dictionary<string, object> { { "VoComEntry", VoComEntry } });
		}
	}
}
