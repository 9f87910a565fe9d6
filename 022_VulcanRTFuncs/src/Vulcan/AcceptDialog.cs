/*
 * Shows a modal prompt with a label, one text box and an OK button, and returns whatever the user
 * typed. The constructor builds the controls before it sets the prompt text. Accept reads the text
 * box only after the dialog closes and then disposes the form, so each instance serves exactly one
 * call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Vulcan.Runtime;
using PSZ=System.String;

namespace Vulcan {
	#region AcceptDialog
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	class AcceptDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label PromptText;
		private System.Windows.Forms.TextBox InputText;
		private System.Windows.Forms.Button OKButton;

		public AcceptDialog(string prompt )
		{
			InitializeComponent();
			this.PromptText.Text = prompt;
		}

		public string Accept()
		{
			string result;
			string Input = "";
			this.ShowDialog();
			Input = this.InputText.Text;
			this.Dispose();
			result = Input;
			return result;
		}

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer.. functionality.
		/// </summary>
		private void InitializeComponent()
		{
			this.PromptText = new System.Windows.Forms.Label();
			this.InputText = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// PromptText
			//
			this.PromptText.AutoSize = true;
			this.PromptText.Location = new  System.Drawing.Point(12, 9);
			this.PromptText.Name = "PromptText";
			this.PromptText.Size = new  System.Drawing.Size(35, 13);
			this.PromptText.TabIndex = 0;
			this.PromptText.Text = "label1";
			// 
			// InputText
			//
			this.InputText.Location = new  System.Drawing.Point(15, 37);
			this.InputText.Name = "InputText";
			this.InputText.Size = new  System.Drawing.Size(281, 20);
			this.InputText.TabIndex = 1;
			// 
			// OKButton
			// 
			this.OKButton.Location = new  System.Drawing.Point(303, 37);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new  System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 2;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += OKButton_Click;
			// 
			// AcceptDialog
			//
			AcceptButton=this.OKButton;
			
			this.AutoScaleDimensions = new  System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new  System.Drawing.Size(396, 70);
			this.ControlBox = false;
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.InputText);
			this.Controls.Add(this.PromptText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AcceptDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "ACCEPT";
			this.ResumeLayout(false);
			this.PerformLayout();

		}


/// <summary>
/// Closes the form that owns the clicked button. Because the button is the form's AcceptButton,
/// pressing Enter ends the dialog the same way.
/// </summary>
private void OKButton_Click(object sender, System.EventArgs e)
{
   ((System.Windows.Forms.Form)((System.Windows.Forms.Button)sender).Parent).Close();
}
#endregion
	}
	#endregion

}
