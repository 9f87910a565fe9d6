using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace WD4000_Installer
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frm_Installer : System.Windows.Forms.Form
    {

        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Wird vom Windows Form-Designer benötigt.
        private System.ComponentModel.IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(frm_Installer));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.Btn_abbruch = new System.Windows.Forms.Button();
            this.Btn_abbruch.Click += new EventHandler(this.Btn_abbruch_Click);
            this.Btn_weiter = new System.Windows.Forms.Button();
            this.Btn_weiter.Click += new EventHandler(this.Btn_weiter_Click);
            this.Btn_zurück = new System.Windows.Forms.Button();
            this.Btn_zurück.Click += new EventHandler(this.Btn_zurück_Click);
            this.Lbl_Beschreibung = new System.Windows.Forms.Label();
            this.TB_Dateipfad = new System.Windows.Forms.TextBox();
            this.Lbl_Dateipfad = new System.Windows.Forms.Label();
            this.CB_mit_Verknüpfung = new System.Windows.Forms.CheckBox();
            this.Btn_search = new System.Windows.Forms.Button();
            this.Btn_search.Click += new EventHandler(this.Btn_search_Click);
            this.PBar_Fortschritt = new System.Windows.Forms.ProgressBar();
            this.Lbl_Fortschritt = new System.Windows.Forms.Label();
            this.RB_Version_Landwirtschaft = new System.Windows.Forms.RadioButton();
            this.RB_Version_Landwirtschaft.CheckedChanged += new EventHandler(this.RB_Version_CheckedChanged);
            this.RB_Version_Industrie = new System.Windows.Forms.RadioButton();
            this.RB_Version_Industrie.CheckedChanged += new EventHandler(this.RB_Version_CheckedChanged);
            this.Lbl_Hinweis = new System.Windows.Forms.Label();
            this.Lbl_Datei = new System.Windows.Forms.Label();
            this.CB_WD4000_starten = new System.Windows.Forms.CheckBox();
            this.CB_WD4000_Kurzanleitung = new System.Windows.Forms.CheckBox();
            this.CB_WD4000_Bedienerhandbuch = new System.Windows.Forms.CheckBox();
            this.GB_Plugins = new System.Windows.Forms.GroupBox();
            this.CLB_Plugins = new System.Windows.Forms.CheckedListBox();
            this.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox1).BeginInit();
            this.GB_Plugins.SuspendLayout();
            this.SuspendLayout();
            // 
            // Panel1
            // 
            this.Panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Panel1.Controls.Add(this.PictureBox1);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.Panel1.Location = new System.Drawing.Point(0, 0);
            this.Panel1.Margin = new System.Windows.Forms.Padding(6);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(398, 571);
            this.Panel1.TabIndex = 1;
            // 
            // PictureBox1
            // 
            this.PictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.PictureBox1.Image = global::WD4000_Installer.My.Resources.Resources.Waagen_Meltenix_GmbH_Anschrift_Tel_Fax_Internet_unter_dem_Logo_für_Skizzen_Datenblätter_klein1;
            this.PictureBox1.Location = new System.Drawing.Point(0, 0);
            this.PictureBox1.Margin = new System.Windows.Forms.Padding(6);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(396, 246);
            this.PictureBox1.TabIndex = 0;
            this.PictureBox1.TabStop = false;
            // 
            // Btn_abbruch
            // 
            this.Btn_abbruch.Location = new System.Drawing.Point(996, 508);
            this.Btn_abbruch.Margin = new System.Windows.Forms.Padding(6);
            this.Btn_abbruch.Name = "Btn_abbruch";
            this.Btn_abbruch.Size = new System.Drawing.Size(150, 44);
            this.Btn_abbruch.TabIndex = 2;
            this.Btn_abbruch.Text = "Abbrechen";
            this.Btn_abbruch.UseVisualStyleBackColor = true;
            // 
            // Btn_weiter
            // 
            this.Btn_weiter.Location = new System.Drawing.Point(834, 508);
            this.Btn_weiter.Margin = new System.Windows.Forms.Padding(6);
            this.Btn_weiter.Name = "Btn_weiter";
            this.Btn_weiter.Size = new System.Drawing.Size(150, 44);
            this.Btn_weiter.TabIndex = 3;
            this.Btn_weiter.Text = "Weiter";
            this.Btn_weiter.UseVisualStyleBackColor = true;
            // 
            // Btn_zurück
            // 
            this.Btn_zurück.Location = new System.Drawing.Point(672, 508);
            this.Btn_zurück.Margin = new System.Windows.Forms.Padding(6);
            this.Btn_zurück.Name = "Btn_zurück";
            this.Btn_zurück.Size = new System.Drawing.Size(150, 44);
            this.Btn_zurück.TabIndex = 4;
            this.Btn_zurück.Text = "Zurück";
            this.Btn_zurück.UseVisualStyleBackColor = true;
            // 
            // Lbl_Beschreibung
            // 
            this.Lbl_Beschreibung.AutoSize = true;
            this.Lbl_Beschreibung.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Lbl_Beschreibung.Location = new System.Drawing.Point(482, 115);
            this.Lbl_Beschreibung.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Lbl_Beschreibung.Name = "Lbl_Beschreibung";
            this.Lbl_Beschreibung.Size = new System.Drawing.Size(613, 30);
            this.Lbl_Beschreibung.TabIndex = 5;
            this.Lbl_Beschreibung.Text = "Hier wird ein kleiner Begrüßungstext hingeschrieben.\r\n";
            // 
            // TB_Dateipfad
            // 
            this.TB_Dateipfad.Location = new System.Drawing.Point(482, 321);
            this.TB_Dateipfad.Margin = new System.Windows.Forms.Padding(6);
            this.TB_Dateipfad.Name = "TB_Dateipfad";
            this.TB_Dateipfad.Size = new System.Drawing.Size(614, 31);
            this.TB_Dateipfad.TabIndex = 6;
            this.TB_Dateipfad.Text = "C:\\WD4000";
            // 
            // Lbl_Dateipfad
            // 
            this.Lbl_Dateipfad.AutoSize = true;
            this.Lbl_Dateipfad.Location = new System.Drawing.Point(482, 285);
            this.Lbl_Dateipfad.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Lbl_Dateipfad.Name = "Lbl_Dateipfad";
            this.Lbl_Dateipfad.Size = new System.Drawing.Size(104, 25);
            this.Lbl_Dateipfad.TabIndex = 7;
            this.Lbl_Dateipfad.Text = "Dateipfad";
            // 
            // CB_mit_Verknüpfung
            // 
            this.CB_mit_Verknüpfung.AutoSize = true;
            this.CB_mit_Verknüpfung.Checked = true;
            this.CB_mit_Verknüpfung.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_mit_Verknüpfung.Location = new System.Drawing.Point(488, 215);
            this.CB_mit_Verknüpfung.Margin = new System.Windows.Forms.Padding(6);
            this.CB_mit_Verknüpfung.Name = "CB_mit_Verknüpfung";
            this.CB_mit_Verknüpfung.Size = new System.Drawing.Size(342, 29);
            this.CB_mit_Verknüpfung.TabIndex = 9;
            this.CB_mit_Verknüpfung.Text = "Desktopverknüpfung erstellen?";
            this.CB_mit_Verknüpfung.UseVisualStyleBackColor = true;
            // 
            // Btn_search
            // 
            this.Btn_search.Image = global::WD4000_Installer.My.Resources.Resources.Ordner_klein;
            this.Btn_search.Location = new System.Drawing.Point(1106, 321);
            this.Btn_search.Margin = new System.Windows.Forms.Padding(6);
            this.Btn_search.Name = "Btn_search";
            this.Btn_search.Size = new System.Drawing.Size(40, 38);
            this.Btn_search.TabIndex = 8;
            this.Btn_search.UseVisualStyleBackColor = true;
            // 
            // PBar_Fortschritt
            // 
            this.PBar_Fortschritt.Location = new System.Drawing.Point(482, 390);
            this.PBar_Fortschritt.Margin = new System.Windows.Forms.Padding(6);
            this.PBar_Fortschritt.Name = "PBar_Fortschritt";
            this.PBar_Fortschritt.Size = new System.Drawing.Size(664, 44);
            this.PBar_Fortschritt.TabIndex = 10;
            // 
            // Lbl_Fortschritt
            // 
            this.Lbl_Fortschritt.AutoSize = true;
            this.Lbl_Fortschritt.Location = new System.Drawing.Point(482, 360);
            this.Lbl_Fortschritt.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Lbl_Fortschritt.Name = "Lbl_Fortschritt";
            this.Lbl_Fortschritt.Size = new System.Drawing.Size(108, 25);
            this.Lbl_Fortschritt.TabIndex = 11;
            this.Lbl_Fortschritt.Text = "Fortschritt";
            // 
            // RB_Version_Landwirtschaft
            // 
            this.RB_Version_Landwirtschaft.AutoSize = true;
            this.RB_Version_Landwirtschaft.Location = new System.Drawing.Point(634, 171);
            this.RB_Version_Landwirtschaft.Margin = new System.Windows.Forms.Padding(6);
            this.RB_Version_Landwirtschaft.Name = "RB_Version_Landwirtschaft";
            this.RB_Version_Landwirtschaft.Size = new System.Drawing.Size(182, 29);
            this.RB_Version_Landwirtschaft.TabIndex = 12;
            this.RB_Version_Landwirtschaft.TabStop = true;
            this.RB_Version_Landwirtschaft.Text = "Landwirtschaft";
            this.RB_Version_Landwirtschaft.UseVisualStyleBackColor = true;
            // 
            // RB_Version_Industrie
            // 
            this.RB_Version_Industrie.AutoSize = true;
            this.RB_Version_Industrie.Location = new System.Drawing.Point(488, 171);
            this.RB_Version_Industrie.Margin = new System.Windows.Forms.Padding(6);
            this.RB_Version_Industrie.Name = "RB_Version_Industrie";
            this.RB_Version_Industrie.Size = new System.Drawing.Size(125, 29);
            this.RB_Version_Industrie.TabIndex = 13;
            this.RB_Version_Industrie.TabStop = true;
            this.RB_Version_Industrie.Text = "Industrie";
            this.RB_Version_Industrie.UseVisualStyleBackColor = true;
            // 
            // Lbl_Hinweis
            // 
            this.Lbl_Hinweis.AutoSize = true;
            this.Lbl_Hinweis.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Lbl_Hinweis.Location = new System.Drawing.Point(482, 179);
            this.Lbl_Hinweis.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Lbl_Hinweis.Name = "Lbl_Hinweis";
            this.Lbl_Hinweis.Size = new System.Drawing.Size(613, 30);
            this.Lbl_Hinweis.TabIndex = 14;
            this.Lbl_Hinweis.Text = "Hier wird ein kleiner Begrüßungstext hingeschrieben.\r\n";
            // 
            // Lbl_Datei
            // 
            this.Lbl_Datei.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Lbl_Datei.Location = new System.Drawing.Point(476, 281);
            this.Lbl_Datei.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Lbl_Datei.Name = "Lbl_Datei";
            this.Lbl_Datei.Size = new System.Drawing.Size(664, 37);
            this.Lbl_Datei.TabIndex = 15;
            this.Lbl_Datei.Text = "Dateiname";
            // 
            // CB_WD4000_starten
            // 
            this.CB_WD4000_starten.AutoSize = true;
            this.CB_WD4000_starten.Checked = true;
            this.CB_WD4000_starten.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_WD4000_starten.Location = new System.Drawing.Point(488, 463);
            this.CB_WD4000_starten.Margin = new System.Windows.Forms.Padding(6);
            this.CB_WD4000_starten.Name = "CB_WD4000_starten";
            this.CB_WD4000_starten.Size = new System.Drawing.Size(423, 29);
            this.CB_WD4000_starten.TabIndex = 16;
            this.CB_WD4000_starten.Text = "WD4000 jetzt als Administrator starten?";
            this.CB_WD4000_starten.UseVisualStyleBackColor = true;

            // 
            // CB_WD4000_Kurzanleitung
            // 
            this.CB_WD4000_Kurzanleitung.AutoSize = true;
            this.CB_WD4000_Kurzanleitung.Checked = true;
            this.CB_WD4000_Kurzanleitung.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_WD4000_Kurzanleitung.Location = new System.Drawing.Point(488, 419);
            this.CB_WD4000_Kurzanleitung.Margin = new System.Windows.Forms.Padding(6);
            this.CB_WD4000_Kurzanleitung.Name = "CB_WD4000_Kurzanleitung";
            this.CB_WD4000_Kurzanleitung.Size = new System.Drawing.Size(331, 29);
            this.CB_WD4000_Kurzanleitung.TabIndex = 17;
            this.CB_WD4000_Kurzanleitung.Text = "WD4000 Kurzanleitung öffnen";
            this.CB_WD4000_Kurzanleitung.UseVisualStyleBackColor = true;
            // 
            // CB_WD4000_Bedienerhandbuch
            // 
            this.CB_WD4000_Bedienerhandbuch.AutoSize = true;
            this.CB_WD4000_Bedienerhandbuch.Location = new System.Drawing.Point(488, 375);
            this.CB_WD4000_Bedienerhandbuch.Margin = new System.Windows.Forms.Padding(6);
            this.CB_WD4000_Bedienerhandbuch.Name = "CB_WD4000_Bedienerhandbuch";
            this.CB_WD4000_Bedienerhandbuch.Size = new System.Drawing.Size(380, 29);
            this.CB_WD4000_Bedienerhandbuch.TabIndex = 18;
            this.CB_WD4000_Bedienerhandbuch.Text = "WD4000 Bedienerhandbuch öffnen";
            this.CB_WD4000_Bedienerhandbuch.UseVisualStyleBackColor = true;
            // 
            // GB_Plugins
            // 
            this.GB_Plugins.Controls.Add(this.CLB_Plugins);
            this.GB_Plugins.Location = new System.Drawing.Point(860, 13);
            this.GB_Plugins.Name = "GB_Plugins";
            this.GB_Plugins.Size = new System.Drawing.Size(298, 132);
            this.GB_Plugins.TabIndex = 19;
            this.GB_Plugins.TabStop = false;
            this.GB_Plugins.Text = "Mögliche Plugins";
            // 
            // CLB_Plugins
            // 
            this.CLB_Plugins.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CLB_Plugins.FormattingEnabled = true;
            this.CLB_Plugins.Location = new System.Drawing.Point(3, 27);
            this.CLB_Plugins.Name = "CLB_Plugins";
            this.CLB_Plugins.Size = new System.Drawing.Size(292, 102);
            this.CLB_Plugins.TabIndex = 0;
            // 
            // frm_Installer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1170, 571);
            this.Controls.Add(this.GB_Plugins);
            this.Controls.Add(this.CB_WD4000_Bedienerhandbuch);
            this.Controls.Add(this.CB_WD4000_Kurzanleitung);
            this.Controls.Add(this.CB_WD4000_starten);
            this.Controls.Add(this.Lbl_Datei);
            this.Controls.Add(this.Lbl_Hinweis);
            this.Controls.Add(this.RB_Version_Industrie);
            this.Controls.Add(this.RB_Version_Landwirtschaft);
            this.Controls.Add(this.Lbl_Fortschritt);
            this.Controls.Add(this.PBar_Fortschritt);
            this.Controls.Add(this.CB_mit_Verknüpfung);
            this.Controls.Add(this.Btn_search);
            this.Controls.Add(this.Lbl_Dateipfad);
            this.Controls.Add(this.TB_Dateipfad);
            this.Controls.Add(this.Lbl_Beschreibung);
            this.Controls.Add(this.Btn_zurück);
            this.Controls.Add(this.Btn_weiter);
            this.Controls.Add(this.Btn_abbruch);
            this.Controls.Add(this.Panel1);
            this.Icon = ((System.Drawing.Icon)resources.GetObject("$this.Icon"));
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "frm_Installer";
            this.Text = "WD4000 Installation";
            this.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.PictureBox1).EndInit();
            this.GB_Plugins.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        internal virtual PictureBox PictureBox1 { get; set; }
        internal virtual Panel Panel1 { get; set; }
        internal virtual Button Btn_abbruch { get; set; }

        internal virtual Button Btn_weiter { get; set; }

        internal virtual Button Btn_zurück { get; set; }

        internal virtual Label Lbl_Beschreibung { get; set; }

        internal virtual TextBox TB_Dateipfad { get; set; }

        internal virtual Label Lbl_Dateipfad { get; set; }

        internal virtual Button Btn_search { get; set; }

        internal virtual CheckBox CB_mit_Verknüpfung { get; set; }

        internal virtual ProgressBar PBar_Fortschritt { get; set; }

        internal virtual Label Lbl_Fortschritt { get; set; }

        internal virtual RadioButton RB_Version_Landwirtschaft { get; set; }

        internal virtual RadioButton RB_Version_Industrie { get; set; }

        internal virtual Label Lbl_Hinweis { get; set; }

        internal virtual Label Lbl_Datei { get; set; }

        internal virtual CheckBox CB_WD4000_starten { get; set; }

        internal virtual CheckBox CB_WD4000_Kurzanleitung { get; set; }

        internal virtual CheckBox CB_WD4000_Bedienerhandbuch { get; set; }

        internal virtual GroupBox GB_Plugins { get; set; }

        internal virtual CheckedListBox CLB_Plugins { get; set; }
    }
}
