/*
 * A resizable WinForms window that shows an error text read-only in a monospaced box, with a Close
 * button that returns DialogResult.OK and a button that copies the text to the clipboard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Vulcan
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ErrorDialog : Form
	{
		public TextBox ErrorText;

		private Button CloseButton;

		private Button CopyButton;

		private IContainer components;

		public ErrorDialog(Exception e)
		{
			this.InitializeComponent();
			// InitializeComponent must run first, because it sets the title prefix that the
			// calling assembly's path is appended to.
			this.Text = this.Text + System.Reflection.Assembly.GetCallingAssembly().Location;
			this.ErrorText.Text = e.ToString();
			// Leaves the caret at the start with no text highlighted.
			this.ErrorText.Select(0, 0);
		}

		public ErrorDialog(string txt)
		{
			this.InitializeComponent();
			this.Text = this.Text + System.Reflection.Assembly.GetCallingAssembly().Location;
			this.ErrorText.Text = txt;
			this.ErrorText.Select(0, 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ErrorText = new TextBox();
			this.CloseButton = new Button();
			this.CopyButton = new Button();
			base.SuspendLayout();
			this.ErrorText.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.ErrorText.BackColor = SystemColors.Window;
			this.ErrorText.CausesValidation = false;
			this.ErrorText.Font = new Font("Consolas", 8f);
			this.ErrorText.Location = new Point(13, 12);
			this.ErrorText.Multiline = true;
			this.ErrorText.Name = "ErrorText";
			this.ErrorText.ReadOnly = true;
			this.ErrorText.ScrollBars = ScrollBars.Both;
			this.ErrorText.Size = new Size(782, 279);
			this.ErrorText.TabIndex = 0;
			this.ErrorText.WordWrap = false;
			this.CloseButton.Anchor = AnchorStyles.Bottom;
			this.CloseButton.CausesValidation = false;
			this.CloseButton.DialogResult = DialogResult.OK;
			this.CloseButton.Location = new Point(302, 297);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new Size(75, 23);
			this.CloseButton.TabIndex = 1;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CopyButton.Anchor = AnchorStyles.Bottom;
			this.CopyButton.Location = new Point(383, 297);
			this.CopyButton.Name = "CopyButton";
			this.CopyButton.Size = new Size(122, 23);
			this.CopyButton.TabIndex = 2;
			this.CopyButton.Text = "&Copy To Clipboard";
			this.CopyButton.UseVisualStyleBackColor = true;
			this.CopyButton.Click += new EventHandler(this.CopyButton_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(807, 332);
			base.Controls.Add(this.CopyButton);
			base.Controls.Add(this.CloseButton);
			base.Controls.Add(this.ErrorText);
			base.Name = "ErrorDialog";
			this.Text = "Application Error - ";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void CopyButton_Click(object sender, EventArgs e)
		{
			// Passing true keeps the text on the clipboard after the application exits.
			Clipboard.SetDataObject(this.ErrorText.Text, true);
		}
	}
}
