/*
 * A settings dialog with one check box and two buttons, laid out in code by InitializeComponent
 * and translated through its language component from the TextMessages strings. The constructor
 * builds the controls before it fills the box from LogSettings, and Save ends the dialog with OK
 * for the caller of ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TwLanguage;
using TWUIFramework.Controls;
using TWUIFramework.Forms;

namespace TSScanConsole.Settings
{
    /// <summary>
    /// Dialog that turns logging on or off through LogSettings. Save stores the box and closes,
    /// Cancel closes and stores nothing.
    /// </summary>
    public class ClientSettings : TwForm
    {
        // A plain file name: LogSettings resolves it in the program's folder.
        private LogSettings logSettings = new LogSettings("LogSettings.ini");

        public ClientSettings()
        {
            // Must run first: cbLogging and the buttons are null until the controls are built
            // here.
            InitializeComponent();
            // No settings file yet means logging is off.
            cbLogging.Value = logSettings.Exists() && logSettings.IsEnabled();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The ini's path goes to the registry too, where the logger looks for it.
            logSettings.Save(cbLogging.Value, true);
            // Only this handler sets OK, so a caller of ShowDialog can tell a save apart from
            // Cancel or closing the window.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            cbLogging = new TwCheckBox();
            btnCancel = new TwButton();
            btnSave = new TwButton();
            languageComponent = new TwLanguageComponent(components);
            ContainterForm.SuspendLayout();
            SuspendLayout();
            // 
            // ContainterForm
            // 
            ContainterForm.BackColor = Color.White;
            ContainterForm.Controls.Add(btnSave);
            ContainterForm.Controls.Add(btnCancel);
            ContainterForm.Controls.Add(cbLogging);
            // 
            // cbLogging
            // 
            cbLogging.BackColor = Color.White;
            cbLogging.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            cbLogging.Location = new Point(20, 24);
            cbLogging.Name = "cbLogging";
            cbLogging.Size = new Size(200, 32);
            cbLogging.TabIndex = 0;
            cbLogging.Text = "Enable logging";
            cbLogging.Value = false;
            // 
            // btnCancel
            // 
            btnCancel.BackColor = Color.Silver;
            btnCancel.ConfirmButtonStyle = false;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatAppearance.MouseOverBackColor = Color.Silver;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            btnCancel.ForeColor = Color.Black;
            btnCancel.Location = new Point(195, 76);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(100, 32);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSave
            // 
            btnSave.BackColor = Color.FromArgb(0, 120, 215);
            btnSave.ConfirmButtonStyle = true;
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            btnSave.ForeColor = Color.White;
            btnSave.Location = new Point(89, 76);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(100, 32);
            btnSave.TabIndex = 1;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // languageComponent
            // 
            languageComponent.RegistryId = RegistryLanguageProductId.TSScan;
            languageComponent.TranslationStringsTypes = new string[] { "TSScanConsole.TextMessages" };
            // 
            // ClientSettings
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(315, 128);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            LanguageComponent = languageComponent;
            MaximizeBox = false;
            Name = "ClientSettings";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TSScan - Client Settings";
            ContainterForm.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private IContainer components;
        private TwCheckBox cbLogging;
        private TwButton btnSave;
        private TwButton btnCancel;
        private TwLanguageComponent languageComponent;
    }
}
