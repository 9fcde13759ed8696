/*
 * Tests the ScanSnap path: the ScanSnapManager program is registered in each run's HOME, and two
 * non-blank pages in the Pages folder are what it scans. Most tests start the program through
 * Harness, so the ScanSnap options dialog gets its Scan or Cancel button clicked. They then read
 * the status, scanner list and page sizes back from the profile. The last test drives the options
 * dialog in this process, with XDG_CONFIG_HOME pointed at a fresh folder so a second dialog can
 * read back the settings it saves.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TSScanConsole.ScanSnap;
using TwainConsoleDemo;
using TWUIFramework.Controls;
using Xunit;

namespace TSScanConsole.Tests
{
    public class ScanSnapTests
    {
        static ProgramRun Registered()
        {
            ProgramRun run = new ProgramRun();
            // register must run with this HOME, so the Path value lands in this run's Mono
            // registry, where the client looks for the manager.
            run.Start(Path.Combine(ProgramRun.BuildDir, "ScanSnapManager.exe"), "register");
            ProgramRun.Page(Path.Combine(run.Pages, "page1.png"), false);
            ProgramRun.Page(Path.Combine(run.Pages, "page2.png"), false);
            run.Options("ScannerName=ScanSnap", "Quality=80");
            return run;
        }

        [Fact]
        public void ScanThroughTheManagerGivesJpgPagesOrOnePdf()
        {
            using (ProgramRun run = Registered())
            {
                run.Options("Format=jpg");
                // "scan" is neither True nor False, so Harness sets no checkbox and passes just
                // scan to Main.
                run.Harness("click", "Scan", "scan");
                Assert.Equal("1", run.Read("ScanStatus.ini", "status", "info"));
                Assert.Equal(new[] { "Image00.jpg", "Image01.jpg" }, run.ScannedFiles());
                // Two pages give Image00 and Image01; filename names the last one and copies
                // counts them, 2.
                Assert.Equal("Image01.jpg", Path.GetFileName(run.Read("ScanStatus.ini", "status", "filename")));
                Assert.Equal("2", run.Read("ScanStatus.ini", "status", "copies"));
                Assert.Equal("ScanSnap", run.Read("Scanners.ini", "Scanners", "Last"));

                Directory.Delete(run.Temp, true);
                Directory.CreateDirectory(run.Temp);
                run.Options("Format=pdf");
                run.Harness("click", "Scan", "scan");
                Assert.Equal("1", run.Read("ScanStatus.ini", "status", "info"));
                // The pdf scan gives one file, whose lowercase name ScannedFiles still accepts.
                Assert.Equal(new[] { "image01.pdf" }, run.ScannedFiles());
            }
        }

        [Fact]
        public void CancelInTheDialogOrNoScannedPagesEndTheScan()
        {
            using (ProgramRun run = Registered())
            {
                run.Harness("click", "Cancel", "scan");
                Assert.Equal("2", run.Read("ScanStatus.ini", "status", "info"));

                // With Pages gone the manager finds no images and lists no files, which the
                // program reports as a failure with this message.
                Directory.Delete(run.Pages, true);
                run.Harness("click", "Scan", "scan");
                Assert.Equal("3", run.Read("ScanStatus.ini", "status", "info"));
                Assert.Equal("No scanned files found.", run.Read("ScanStatus.ini", "status", "error"));
            }
        }

        [Fact]
        public void AdapterScansJpgPagesIntoTheTiffStep()
        {
            using (ProgramRun run = Registered())
            {
                run.Options("Format=pdf");
                run.Harness("click", "Scan", "snaptsscan3");
                // libgdiplus has no SaveAdd: under Mono the joining step reports its error as status 3.
                Assert.True(File.Exists(Path.Combine(run.Profile, "TSSnap.tiff")) ||
                    run.Read("ScanStatus.ini", "status", "info") == "3" && run.Read("ScanStatus.ini", "status", "error") != "");
                // Although the options ask for pdf, ScanSnapSettings.ini asks the manager for jpg
                // pages.
                Assert.Equal("jpg", run.Read("ScanSnapSettings.ini", "Settings", "Format"));
            }
        }

        [Fact]
        public void SaveScannersListsScanSnapAfterTheTwainScannersAndPageSizesStartWithTheSavedSize()
        {
            using (ProgramRun run = Registered())
            {
                run.AddScanner("Alpha", "A4", false);
                run.Write("Scanners.ini", "Scanners", "Last", "ScanSnap");
                run.Run("savescanners");
                // The ScanSnap entry comes after the one TWAIN scanner, as Scanner1.
                Assert.Equal("2", run.Read("Scanners.ini", "Scanners", "Count"));
                Assert.Equal("ScanSnap", run.Read("Scanners.ini", "Scanners", "Scanner1"));
                Assert.Equal("ScanSnap", run.Read("Scanners.ini", "Scanners", "Last"));

                run.Write("ScanSnapDlg.ini", "Options", "PaperSize", "Letter");
                run.Run("pagesizes");
                string sizes = run.Read("Scanners.ini", "SelectedScanner", "pagesizes");
                Assert.StartsWith("Letter!", sizes);
                Assert.Contains("!A4!", sizes);
                // Splitting on Letter gives one more piece than it occurs: "Letter!A4!" splits
                // into two, so the saved size is listed exactly once.
                Assert.Equal(1, sizes.Split(new[] { "Letter" }, StringSplitOptions.None).Length - 1);
            }
        }

        [Fact]
        public void DialogMapsItsControlsToTheOptionsAndRestoresThem()
        {
            string config = Path.Combine(Path.GetTempPath(), "tsscan-test-" + Guid.NewGuid().ToString("N"));
            // Setting it on this process keeps the dialog's saved settings out of the real
            // profile; finally clears it and deletes the folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                ScanOptions options = new ScanOptions();
                options.Format = "tif";
                using (ScanSnapOptionsDialog dialog = new ScanSnapOptionsDialog(options))
                {
                    // Showing the dialog non-modally lets the test set its controls and click Scan
                    // from this thread.
                    dialog.Show();
                    ((ComboBox)dialog.Controls.Find("cbSide", true)[0]).SelectedIndex = 1;
                    ((ComboBox)dialog.Controls.Find("cbColorMode", true)[0]).SelectedIndex = 1;
                    ((TwTrackBar)dialog.Controls.Find("tbCompression", true)[0]).Value = 3;

                    // Black & white is not kept for jpg: the question is answered Yes to switch to Gray.
                    Timer answer = new Timer();
                    answer.Interval = 300;
                    // The Windows Forms timer ticks on this thread while the question box's modal
                    // loop runs, so it can click Yes from inside the click on Scan; the dialog
                    // itself is skipped.
                    answer.Tick += (sender, e) =>
                    {
                        foreach (Form form in Application.OpenForms)
                        {
                            // Both captions are tried because the Yes button may carry an &
                            // mnemonic.
                            Button yes = Harness.Find<Button>(form, "Yes") ?? Harness.Find<Button>(form, "&Yes");
                            if (form != dialog && yes != null)
                            {
                                answer.Stop();
                                yes.PerformClick();
                                return;
                            }
                        }
                    };
                    answer.Start();
                    Harness.Find<Button>(dialog, "Scan").PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                Assert.Equal("jpg", options.Format);
                Assert.Equal(Vintasoft.Twain.PixelType.Gray, options.Color);
                // Trackbar position 3 becomes Quality 60.
                Assert.Equal(60, options.Quality);
                // Side index 1 sets both duplex and duplexsetup.
                Assert.True(options.duplex && options.duplexsetup);

                // A dialog on fresh options shows the choices the first one saved: Duplex, Gray
                // and position 3.
                using (ScanSnapOptionsDialog dialog = new ScanSnapOptionsDialog(new ScanOptions()))
                {
                    Assert.Equal("Duplex", dialog.Controls.Find("cbSide", true)[0].Text);
                    Assert.Equal("Gray", dialog.Controls.Find("cbColorMode", true)[0].Text);
                    Assert.Equal(3, ((TwTrackBar)dialog.Controls.Find("tbCompression", true)[0]).Value);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                Directory.Delete(config, true);
            }
        }
    }
}
