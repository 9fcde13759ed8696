/*
 * Lets the user choose ScanSnap scan settings, remembers them between runs in an ini file under
 * the user's application data folder, and on Scan copies them into the ScanOptions object given to
 * the constructor. Construction builds the controls, fills the combo lists, applies fixed defaults
 * and then overlays any saved values. Pressing Scan maps each control onto a ScanOptions field,
 * writes the same control values back to the ini file and closes the form with an OK result.
 * Cancel closes the form without touching either the options object or the ini file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ini;
using TwLanguage;
using TWUIFramework.Controls;
using TWUIFramework.Forms;
using TWUIFramework.Styles;
using TWLogging;

namespace TSScanConsole.ScanSnap
{
    public class ScanSnapOptionsDialog : TwForm
    {
        /// <summary>
        /// The caller's options object; the Update methods write straight into it, so the caller
        /// reads the user's choices from it after the dialog closes.
        /// </summary>
        private TwainConsoleDemo.ScanOptions ScanOptionsProp { get; set; }

        public ScanSnapOptionsDialog(TwainConsoleDemo.ScanOptions scanOptions)
        {
            // Controls must exist before InitializeOptions fills and sets them; the options
            // reference is stored last, so loading saved values never writes into it.
            InitializeComponent();
            InitializeOptions();
            ScanOptionsProp = scanOptions;
        }

        private const string OPT_TEXT_PDF = "PDF";
        private const string OPT_TEXT_JPEG = "JPEG";
        private const string OPT_TEXT_SIMPLEX = "Simplex";
        private const string OPT_TEXT_DUPLEX = "Duplex";
        private const string OPT_TEXT_COLOR = "Color";
        private const string OPT_TEXT_BW = "Black & white";
        private const string OPT_TEXT_GRAY = "Gray";
        private const string OPT_TEXT_NORMAL = "Normal";
        private const string OPT_TEXT_BETTER = "Better";
        private const string OPT_TEXT_BEST = "Best";
        private const string OPT_TEXT_EXCELLENT = "Excellent";

        
        private void InitializeOptions()
        {
            #region Init Options

            // Item order matters: SetDefaultOptions selects index 0 of each list (Simplex, Color,
            // Normal), and btnScan_Click relies on Gray being index 2 of cbColorMode.
            cbSide.Items.Add(OPT_TEXT_SIMPLEX);
            cbSide.Items.Add(OPT_TEXT_DUPLEX);
            cbColorMode.Items.Add(OPT_TEXT_COLOR);
            cbColorMode.Items.Add(OPT_TEXT_BW);
            cbColorMode.Items.Add(OPT_TEXT_GRAY);
            cbResolution.Items.Add(OPT_TEXT_NORMAL);
            cbResolution.Items.Add(OPT_TEXT_BETTER);
            cbResolution.Items.Add(OPT_TEXT_BEST);
            cbResolution.Items.Add(OPT_TEXT_EXCELLENT);
            // Paper-size entries are the enum member names, so the saved PaperSize text and
            // RawPageSizeName carry those names.
            foreach (String item in Enum.GetNames(typeof(ScanSnapEnums.SS_PaperSize)))
                cbPaperSize.Items.Add(item);
            #endregion

            #region Get Set Options from file

            // get the options  
            SetDefaultOptions();
            // Runs after SetDefaultOptions so that any key the ini file lacks keeps its default
            // instead of leaving the control blank or unset.
            LoadUserOptions();

            #endregion
        }

        // function retrieve the values from the ini file 
        private void LoadUserOptions()
        {
            string file = GetUserOptionsFile();
            try
            {
                IniFile saveIniFile = new IniFile(file);
                cbSide.Text = saveIniFile.IniReadValue("Options", "Side");
                cbColorMode.Text = saveIniFile.IniReadValue("Options", "ColorMode");
                cbPaperSize.Text = saveIniFile.IniReadValue("Options", "PaperSize");
                cbResolution.Text = saveIniFile.IniReadValue("Options", "Resolution");
                // int.TryParse sets its out value to 0 when parsing fails, so a missing or
                // non-numeric Brightness ends as 0 rather than the value read here.
                int brightness = tbBrightness.Value;
                int.TryParse(saveIniFile.IniReadValue("Options", "Brightness"), out brightness);
                tbBrightness.Value = brightness;
                int compression;
                // Guarded by the if, so a missing or invalid Compression keeps the default of 1
                // set earlier.
                if (int.TryParse(saveIniFile.IniReadValue("Options", "Compression"), out compression))
                {
                    tbCompression.Value = compression;
                }
                bool continueScan = cbContinueScan.Value;
                // bool.TryParse ignores case, so the "True"/"False" written by SaveUserOptions
                // reads back; a failed parse yields false.
                bool.TryParse(saveIniFile.IniReadValue("Options", "ContinueScan"), out continueScan);
                cbContinueScan.Value = continueScan;
                bool skipBlankPages = cbSkipBlankPages.Value;
                bool.TryParse(saveIniFile.IniReadValue("Options", "SkipBlankPages"), out skipBlankPages);
                cbSkipBlankPages.Value = skipBlankPages;
                bool autoRotation = false;
                bool.TryParse(saveIniFile.IniReadValue("Options", "Rotation"), out autoRotation);
                autoRotationCheckBox.Value = autoRotation;
            }
            catch (Exception ex)
            {
                // Any failure while reading is only logged; controls already assigned keep their
                // loaded values, the rest keep their defaults, and the dialog still opens.
                TWLog.Instance.Debug("Exception while saving user options, message: " + ex.Message, LogLevel.INFO, true);
            }
        }

        /// <summary>
        /// Compression 1 corresponds to quality 100 in UpdateCompression. The two plain check boxes
        /// are not reset here and keep their designer value of false.
        /// </summary>
        private void SetDefaultOptions()
        {
            cbSide.SelectedIndex = 0;
            cbColorMode.SelectedIndex = 0;
            cbResolution.SelectedIndex = 0;
            cbPaperSize.SelectedIndex = 0;
            tbBrightness.Value = 0;
            tbCompression.Value = 1;
            autoRotationCheckBox.Value = false;
        }

        /// <summary>
        /// Stores the visible texts and values as strings; the key names must match those read in
        /// LoadUserOptions.
        /// </summary>
        private void SaveUserOptions()
        {
            string file = GetUserOptionsFile();
            try
            {
                IniFile saveIniFile = new IniFile(file);
                saveIniFile.IniWriteValue("Options", "Side", cbSide.Text);
                saveIniFile.IniWriteValue("Options", "ColorMode", cbColorMode.Text);
                saveIniFile.IniWriteValue("Options", "ContinueScan", cbContinueScan.Value.ToString());
                saveIniFile.IniWriteValue("Options", "PaperSize", cbPaperSize.Text);
                saveIniFile.IniWriteValue("Options", "Resolution", cbResolution.Text);
                saveIniFile.IniWriteValue("Options", "SkipBlankPages", cbSkipBlankPages.Value.ToString());
                saveIniFile.IniWriteValue("Options", "Brightness", tbBrightness.Value.ToString());
                saveIniFile.IniWriteValue("Options", "Compression", tbCompression.Value.ToString());
                saveIniFile.IniWriteValue("Options", "Rotation", autoRotationCheckBox.Value.ToString());
            }
            catch (Exception ex)
            {
                TWLog.Instance.Debug("Exception while saving user options, message: " + ex.Message, LogLevel.INFO, true);
            }
        }

        private string GetUserOptionsFile()
        {
            // Resolves to the roaming application data folder plus TSScan\ScanSnapDlg.ini, shared
            // by load and save.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" +
                "TSScan\\ScanSnapDlg.ini";
        }

        /// <summary>
        /// Each step writes its own fields of ScanOptionsProp from the current controls, so the
        /// order of the steps does not change the result.
        /// </summary>
        private void UpdateScanOptions()
        {
            #region Update Format

            UpdateFormat();
            #endregion

            #region Update Side

            UpdateSide();
            #endregion

            #region Update Color Mode

            UpdateColor();
            #endregion

            #region Update Resolution

            UpdateResolution();
            #endregion

            #region Update paper size

            UpdatePageSize();
            #endregion

            #region Update skip blank pages

            UpdateSkipBlank();
            #endregion

            #region Update Continue scan

            UpdateContinueScan();
            #endregion

            #region Update compression

            UpdateCompression();
            #endregion

            #region Update Brightness

            UpdateBrightness();
            #endregion
                     
            UpdateRotation();
        }

        private void UpdateRotation()
        {
            ScanOptionsProp.AutoRotation = autoRotationCheckBox.Value;
        }

        private void UpdateBrightness()
        {
            // The brightness slider value goes into Threshold unchanged; the designer limits it to
            // -128..128.
            ScanOptionsProp.Threshold = tbBrightness.Value;
        }       

        private void UpdateCompression()
        {
            // Levels 1 to 5 map to quality 100 down to 20 in steps of 20, for example level 3
            // gives 60. Any other slider value leaves Quality as it was.
            switch (tbCompression.Value)
            {
                case 1:
                    {
                        ScanOptionsProp.Quality = 100;
                        break;
                    }
                case 2:
                    {
                        ScanOptionsProp.Quality = 80;
                        break;
                    }
                case 3:
                    {
                        ScanOptionsProp.Quality = 60;
                        break;
                    }
                case 4:
                    {
                        ScanOptionsProp.Quality = 40;
                        break;
                    }
                case 5:
                    {
                        ScanOptionsProp.Quality = 20;
                        break;
                    }
            }
        }

        private void UpdateContinueScan()
        {
            ScanOptionsProp.Ask = cbContinueScan.Value;
        }

        private void UpdateSkipBlank()
        {
            ScanOptionsProp.SkipIfBlank = cbSkipBlankPages.Value;
        }

        private void UpdatePageSize()
        {
            ScanOptionsProp.RawPageSizeName = cbPaperSize.Text;
        }

        private void UpdateResolution()
        {
            ScanOptionsProp.ResolutionName = cbResolution.Text;
        }

        private void UpdateColor()
        {
            // Matched against the same constants used to fill the list; any other text leaves
            // Color unchanged.
            switch (cbColorMode.Text)
            {
                case OPT_TEXT_COLOR:
                    {
                        ScanOptionsProp.Color = Vintasoft.Twain.PixelType.RGB;
                        break;
                    }
                case OPT_TEXT_BW:
                    {
                        ScanOptionsProp.Color = Vintasoft.Twain.PixelType.BW;
                        break;
                    }
                case OPT_TEXT_GRAY:
                    {
                        ScanOptionsProp.Color = Vintasoft.Twain.PixelType.Gray;
                        break;
                    }
                default:
                    break;
            }
        }

        private void UpdateSide()
        {
            // Both flags follow the one combo choice, so they are always set to the same value
            // here.
            if (cbSide.Text.Equals(OPT_TEXT_DUPLEX))
            {
                ScanOptionsProp.duplexsetup = true;
                ScanOptionsProp.duplex = true;
            }
            else
            {
                ScanOptionsProp.duplexsetup = false;
                ScanOptionsProp.duplex = false;
            }
        }

        private void UpdateFormat()
        {
            // Any casing of "pdf" becomes "pdf"; every other format becomes "jpg".
            if (ScanOptionsProp.Format.ToLower().Equals("pdf"))
                ScanOptionsProp.Format = "pdf";
            else ScanOptionsProp.Format = "jpg";
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            // Black & white with a non-PDF format prompts first: No returns and leaves the dialog
            // open; Yes selects Gray, which also fires cbColorMode_SelectedIndexChanged and
            // re-enables compression.
            if (ScanOptionsProp != null &&
                !ScanOptionsProp.Format.ToLower().Equals("pdf") && cbColorMode.Text.Equals(OPT_TEXT_BW))
            {
                //the black and white image is not supported
                if (TwMessageBox.Show(TextMessages.BWNotSupported, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
                //drop out black and white case in scan options, switching to gray
                cbColorMode.SelectedIndex = 2;                
            }
            // The result is set before Close so the caller sees OK; the options are copied and
            // then saved, so a switch to Gray above is both used and remembered.
            DialogResult = DialogResult.OK;
            UpdateScanOptions();
            SaveUserOptions();
            Close();
        }

        private void cbColorMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Brightness applies only to Black & white and compression only to Color or Gray, so
            // the matching slider and label are enabled and the other pair disabled; any other
            // text changes nothing.
            if (cbColorMode.Text.Equals(OPT_TEXT_COLOR) || cbColorMode.Text.Equals(OPT_TEXT_GRAY))
            {
                lBrightness.Enabled = false;
                tbBrightness.Enabled = false;
                lCompression.Enabled = true;
                tbCompression.Enabled = true;
            }
            else
                if (cbColorMode.Text.Equals(OPT_TEXT_BW))
                {
                    lBrightness.Enabled = true;
                    tbBrightness.Enabled = true;
                    lCompression.Enabled = false;
                    tbCompression.Enabled = false;
                }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves ScanOptionsProp and the ini file exactly as they were.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the language component created with it in InitializeComponent, so
            // disposing it releases that too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: places every control inside ContainterForm and hooks the Scan, Cancel
        /// and color-mode handlers. Both sliders get a -128..128 range here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            TwDefaultStyle brightnessStyle = new TwDefaultStyle();
            TwDefaultStyle compressionStyle = new TwDefaultStyle();
            lCompression = new Label();
            label1 = new Label();
            lBrightness = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            cbSide = new TwComboBox();
            cbColorMode = new TwComboBox();
            tbBrightness = new TwTrackBar();
            tbCompression = new TwTrackBar();
            cbResolution = new TwComboBox();
            cbPaperSize = new TwComboBox();
            cbSkipBlankPages = new TwCheckBox();
            cbContinueScan = new TwCheckBox();
            btnCancel = new TwButton();
            btnScan = new TwButton();
            languageComponent = new TwLanguageComponent(components);
            autoRotationCheckBox = new TwCheckBox();
            ContainterForm.SuspendLayout();
            SuspendLayout();
            // 
            // ContainterForm
            // 
            ContainterForm.BackColor = Color.White;
            ContainterForm.ClientSize = new Size(399, 428);
            ContainterForm.Controls.Add(autoRotationCheckBox);
            ContainterForm.Controls.Add(btnScan);
            ContainterForm.Controls.Add(btnCancel);
            ContainterForm.Controls.Add(cbContinueScan);
            ContainterForm.Controls.Add(cbSkipBlankPages);
            ContainterForm.Controls.Add(cbPaperSize);
            ContainterForm.Controls.Add(cbResolution);
            ContainterForm.Controls.Add(tbCompression);
            ContainterForm.Controls.Add(tbBrightness);
            ContainterForm.Controls.Add(cbColorMode);
            ContainterForm.Controls.Add(cbSide);
            ContainterForm.Controls.Add(lCompression);
            ContainterForm.Controls.Add(label1);
            ContainterForm.Controls.Add(lBrightness);
            ContainterForm.Controls.Add(label2);
            ContainterForm.Controls.Add(label3);
            ContainterForm.Controls.Add(label4);
            // 
            // lCompression
            // 
            lCompression.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            lCompression.Location = new Point(20, 138);
            lCompression.Name = "lCompression";
            lCompression.Size = new Size(105, 32);
            lCompression.TabIndex = 21;
            lCompression.Text = "Compression:";
            lCompression.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            label1.Location = new Point(20, 179);
            label1.Name = "label1";
            label1.Size = new Size(109, 29);
            label1.TabIndex = 16;
            label1.Text = "Resolution:";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lBrightness
            // 
            lBrightness.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            lBrightness.Location = new Point(20, 100);
            lBrightness.Name = "lBrightness";
            lBrightness.Size = new Size(105, 32);
            lBrightness.TabIndex = 20;
            lBrightness.Text = "Brightness:";
            lBrightness.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            label2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            label2.Location = new Point(20, 65);
            label2.Name = "label2";
            label2.Size = new Size(105, 29);
            label2.TabIndex = 17;
            label2.Text = "Color Mode:";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            label3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            label3.Location = new Point(20, 214);
            label3.Name = "label3";
            label3.Size = new Size(109, 32);
            label3.TabIndex = 18;
            label3.Text = "Paper Size:";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            label4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            label4.Location = new Point(20, 27);
            label4.Name = "label4";
            label4.Size = new Size(105, 29);
            label4.TabIndex = 19;
            label4.Text = "Side:";
            label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cbSide
            // 
            cbSide.BackColor = Color.Silver;
            cbSide.BackgroundImageLayout = ImageLayout.None;
            cbSide.DrawMode = DrawMode.OwnerDrawFixed;
            cbSide.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSide.Font = new Font("Segoe UI", 9F);
            cbSide.ForeColor = SystemColors.ControlText;
            cbSide.FormattingEnabled = true;
            cbSide.ItemHeight = 26;
            cbSide.Location = new Point(131, 24);
            cbSide.Name = "cbSide";
            cbSide.Size = new Size(244, 32);
            cbSide.TabIndex = 22;
            // 
            // cbColorMode
            // 
            cbColorMode.BackColor = Color.Silver;
            cbColorMode.BackgroundImageLayout = ImageLayout.None;
            cbColorMode.DrawMode = DrawMode.OwnerDrawFixed;
            cbColorMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbColorMode.Font = new Font("Segoe UI", 9F);
            cbColorMode.ForeColor = SystemColors.ControlText;
            cbColorMode.FormattingEnabled = true;
            cbColorMode.ItemHeight = 26;
            cbColorMode.Location = new Point(131, 62);
            cbColorMode.Name = "cbColorMode";
            cbColorMode.Size = new Size(244, 32);
            cbColorMode.TabIndex = 23;
            cbColorMode.SelectedIndexChanged += new EventHandler(cbColorMode_SelectedIndexChanged);
            // 
            // tbBrightness
            // 
            tbBrightness.Location = new Point(131, 100);
            tbBrightness.MaxValue = 128;
            tbBrightness.MinValue = -128;
            tbBrightness.Name = "tbBrightness";
            tbBrightness.Size = new Size(244, 32);
            tbBrightness.Style = brightnessStyle;
            tbBrightness.TabIndex = 24;
            tbBrightness.Value = 0;
            // 
            // tbCompression
            // 
            tbCompression.Location = new Point(131, 138);
            tbCompression.MaxValue = 128;
            tbCompression.MinValue = -128;
            tbCompression.Name = "tbCompression";
            tbCompression.Size = new Size(244, 32);
            tbCompression.Style = compressionStyle;
            tbCompression.TabIndex = 25;
            tbCompression.Value = 0;
            // 
            // cbResolution
            // 
            cbResolution.BackColor = Color.Silver;
            cbResolution.BackgroundImageLayout = ImageLayout.None;
            cbResolution.DrawMode = DrawMode.OwnerDrawFixed;
            cbResolution.DropDownStyle = ComboBoxStyle.DropDownList;
            cbResolution.Font = new Font("Segoe UI", 9F);
            cbResolution.ForeColor = SystemColors.ControlText;
            cbResolution.FormattingEnabled = true;
            cbResolution.ItemHeight = 26;
            cbResolution.Location = new Point(131, 176);
            cbResolution.Name = "cbResolution";
            cbResolution.Size = new Size(244, 32);
            cbResolution.TabIndex = 26;
            // 
            // cbPaperSize
            // 
            cbPaperSize.BackColor = Color.Silver;
            cbPaperSize.BackgroundImageLayout = ImageLayout.None;
            cbPaperSize.DrawMode = DrawMode.OwnerDrawFixed;
            cbPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPaperSize.Font = new Font("Segoe UI", 9F);
            cbPaperSize.ForeColor = SystemColors.ControlText;
            cbPaperSize.FormattingEnabled = true;
            cbPaperSize.ItemHeight = 26;
            cbPaperSize.Location = new Point(131, 214);
            cbPaperSize.Name = "cbPaperSize";
            cbPaperSize.Size = new Size(244, 32);
            cbPaperSize.TabIndex = 27;
            // 
            // cbSkipBlankPages
            // 
            cbSkipBlankPages.BackColor = Color.White;
            cbSkipBlankPages.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            cbSkipBlankPages.Location = new Point(131, 252);
            cbSkipBlankPages.Name = "cbSkipBlankPages";
            cbSkipBlankPages.Size = new Size(131, 32);
            cbSkipBlankPages.TabIndex = 28;
            cbSkipBlankPages.Text = "Skip Blank Pages";
            cbSkipBlankPages.Value = false;
            // 
            // cbContinueScan
            // 
            cbContinueScan.BackColor = Color.White;
            cbContinueScan.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            cbContinueScan.Location = new Point(131, 291);
            cbContinueScan.Name = "cbContinueScan";
            cbContinueScan.Size = new Size(118, 32);
            cbContinueScan.TabIndex = 29;
            cbContinueScan.Text = "Continue Scan";
            cbContinueScan.Value = false;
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
            btnCancel.Location = new Point(275, 376);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(100, 32);
            btnCancel.TabIndex = 30;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnScan
            // 
            btnScan.BackColor = Color.FromArgb(0, 120, 215);
            btnScan.ConfirmButtonStyle = true;
            btnScan.FlatAppearance.BorderSize = 0;
            btnScan.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            btnScan.FlatStyle = FlatStyle.Flat;
            btnScan.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            btnScan.ForeColor = Color.White;
            btnScan.Location = new Point(169, 376);
            btnScan.Name = "btnScan";
            btnScan.Size = new Size(100, 32);
            btnScan.TabIndex = 31;
            btnScan.Text = "Scan";
            btnScan.UseVisualStyleBackColor = false;
            btnScan.Click += new EventHandler(btnScan_Click);
            // 
            // languageComponent
            // 
            languageComponent.RegistryId = RegistryLanguageProductId.TSScan;
            languageComponent.TranslationStringsTypes = new string[] { "TSScanConsole.TextMessages" };
            // 
            // autoRotationCheckBox
            // 
            autoRotationCheckBox.BackColor = Color.White;
            autoRotationCheckBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            autoRotationCheckBox.Location = new Point(131, 329);
            autoRotationCheckBox.Name = "autoRotationCheckBox";
            autoRotationCheckBox.Size = new Size(146, 32);
            autoRotationCheckBox.TabIndex = 30;
            autoRotationCheckBox.Text = "Automatic Rotation";
            autoRotationCheckBox.Value = false;
            // 
            // ScanSnapOptionsDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(401, 462);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            LanguageComponent = languageComponent;
            Name = "ScanSnapOptionsDialog";
            ShowIcon = false;
            Text = "TSScan - ScanSnap Options";
            TopMost = true;
            ContainterForm.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label lCompression;
        private Label label1;
        private Label lBrightness;
        private Label label2;
        private Label label3;
        private Label label4;
        private TwComboBox cbSide;
        private TwComboBox cbColorMode;
        /// <summary>
        /// Its range is -128..128, but only values 1 to 5 map to a JPEG quality in
        /// UpdateCompression.
        /// </summary>
        private TwTrackBar tbCompression;
        private TwTrackBar tbBrightness;
        private TwComboBox cbPaperSize;
        private TwComboBox cbResolution;
        private TwCheckBox cbContinueScan;
        private TwCheckBox cbSkipBlankPages;
        private TwButton btnScan;
        private TwButton btnCancel;
        private TwLanguageComponent languageComponent;
        private TwCheckBox autoRotationCheckBox;
    }
}
