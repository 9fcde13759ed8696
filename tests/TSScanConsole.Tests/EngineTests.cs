/*
 * Runs the built program on the scanner folders made by ProgramRun and reads back the ini files it
 * writes. These cover scanner lists, page sizes, capabilities, scans in jpg, tif, pdf and Auto
 * format, blank-page skipping, cancelling through the registry and the choice of engine. In these
 * tests the info value of ScanStatus.ini gives the outcome: 0 for a finished list job, 1 for a
 * finished scan, 2 for a cancelled one and 3 for a failure. The assembly attribute runs every test
 * of the assembly one at a time. That keeps the process-wide XDG_CONFIG_HOME that one test sets,
 * and the log settings beside the test assembly, from reaching another test.
 */
using System.IO;
using BitMiracle.LibTiff.Classic;
using PdfSharp.Pdf.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TSScanConsole.Tests
{
    /// <summary>The TWAIN jobs of engines 2.0 (the default), 2.5 and 3.0, run as the client runs them.</summary>
    public class EngineTests
    {
        [Fact]
        public void SaveScannersListsEveryScannerAndKeepsOrReplacesLast()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4", false);
                run.AddScanner("Beta®", "A4", false);
                // Gone names no scanner, so savescanners replaces it with the first listed one,
                // Alpha; a Last naming a listed scanner, Beta® below, is kept.
                run.Write("Scanners.ini", "Scanners", "Last", "Gone");
                run.Run("savescanners");
                Assert.Equal("2", run.Read("Scanners.ini", "Scanners", "Count"));
                Assert.Equal("Alpha", run.Read("Scanners.ini", "Scanners", "Scanner0"));
                Assert.Equal("Beta®", run.Read("Scanners.ini", "Scanners", "Scanner1"));
                Assert.Equal("Alpha", run.Read("Scanners.ini", "Scanners", "Last"));
                Assert.Equal("0", run.Read("ScanStatus.ini", "status", "info"));

                run.Write("Scanners.ini", "Scanners", "Last", "Beta®");
                run.Run("savescanners");
                Assert.Equal("Beta®", run.Read("Scanners.ini", "Scanners", "Last"));
            }
        }

        [Fact]
        public void PageSizesOfTheSelectedScannerCurrentFirstAndUnknownScannerFails()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4 USLetter", false);
                run.AddScanner("Beta®", "USLetter A4 A5", false);
                // Beta? finds the folder Beta®: the answer is Beta®'s sizes, not Alpha's, each
                // followed by !. USLetter, the first line of its pagesizes.txt, leads.
                run.Write("Scanners.ini", "SelectedScanner", "scanner", "Beta?");
                run.Run("pagesizes");
                Assert.Equal("USLetter!A4!A5!", run.Read("Scanners.ini", "SelectedScanner", "pagesizes"));
                Assert.Equal("0", run.Read("ScanStatus.ini", "status", "info"));

                // A name with no scanner folder makes the job fail with info 3.
                run.Write("Scanners.ini", "SelectedScanner", "scanner", "Nobody");
                run.Run("pagesizes");
                Assert.Equal("3", run.Read("ScanStatus.ini", "status", "info"));
            }
        }

        [Fact]
        public void GetCapsMarksTheCurrentSize()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4 USLetter", false);
                run.Run("getcaps");
                // Each size ends with ;, and the first size of pagesizes.txt, A4 here, is marked
                // :True as the current one.
                Assert.Equal("A4:True;USLetter;", run.Read("caps.ini", "CAPS", "ICAP_SUPPORTEDSIZES"));
            }
        }

        [Fact]
        public void ScanJpgSavesEveryPageNumberedAndReportsCopies()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4", false, false);
                // Beta®'s three pages are non-blank, blank and non-blank; with SkipIfBlank off,
                // all three are saved as Image00 to Image02.
                run.AddScanner("Beta®", "A4", false, true, false);
                run.Options("ScannerName=Beta?", "Format=jpg");
                run.Run("scan");
                Assert.Equal(new[] { "Image00.jpg", "Image01.jpg", "Image02.jpg" }, run.ScannedFiles());
                Assert.Equal("1", run.Read("ScanStatus.ini", "status", "info"));
                // filename is the last page saved and copies counts the pages, 3; Last takes the
                // name as given in the options, Beta?, not the folder name.
                Assert.Equal("Image02.jpg", Path.GetFileName(run.Read("ScanStatus.ini", "status", "filename")));
                Assert.Equal("3", run.Read("ScanStatus.ini", "status", "copies"));
                Assert.Equal("100", run.Read("ScanStatus.ini", "status", "progress"));
                Assert.Equal("Beta?", run.Read("Scanners.ini", "Scanners", "Last"));
            }
        }

        [Fact]
        public void SkipIfBlankDropsBlankPagesButNeverTheFirst()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // The pages are blank, non-blank, blank: the first is kept although it is blank
                // and the third is dropped, giving two files. copies still counts all three
                // acquired pages.
                run.AddScanner("Alpha", "A4", true, false, true);
                run.Options("Format=jpg", "SkipIfBlank=True");
                run.Run("scan");
                Assert.Equal(new[] { "Image00.jpg", "Image01.jpg" }, run.ScannedFiles());
                Assert.Equal("3", run.Read("ScanStatus.ini", "status", "copies"));
            }
        }

        [Fact]
        public void ScanTifAndPdfJoinEveryPageInOneFile()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4", false, true, false);
                run.Options("Format=tif");
                run.Run("scan");
                string tif = run.Read("ScanStatus.ini", "status", "filename");
                Assert.Equal("Image00.tif", Path.GetFileName(tif));
                // One file holds all three pages here, and copies reads 0 rather than the page
                // count.
                Assert.Equal("0", run.Read("ScanStatus.ini", "status", "copies"));
                using (Tiff tiff = Tiff.Open(tif, "r"))
                {
                    Assert.Equal(3, tiff.NumberOfDirectories());
                }

                // Options writes into the same ini, so Format=pdf replaces tif and Color=BW is the
                // only other change.
                run.Options("Format=pdf", "Color=BW");
                run.Run("scan");
                string pdf = run.Read("ScanStatus.ini", "status", "filename");
                Assert.Equal("Image00.pdf", Path.GetFileName(pdf));
                Assert.Equal(3, PdfReader.Open(pdf, PdfDocumentOpenMode.Import).PageCount);
            }
        }

        [Fact]
        public void AutoFormatGivesTifForBlackAndWhiteAndJpgForJpgCompression()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.AddScanner("Alpha", "A4", false, false);
                // Under Auto, two black-and-white pages join into one tif, while Gray with JPG
                // compression below gives one jpg per page.
                run.Options("Format=Auto", "Color=BW");
                run.Run("scan");
                Assert.Equal(new[] { "Image00.tif" }, run.ScannedFiles());

                // Removing Temp keeps the first run's tif out of the second listing.
                Directory.Delete(run.Temp, true);
                run.Options("Format=Auto", "Color=Gray", "DataSourceCompression=JPG");
                run.Run("scan");
                Assert.Equal(new[] { "Image00.jpg", "Image01.jpg" }, run.ScannedFiles());
            }
        }

        [Fact]
        public void ScanWithoutScannersFolderFailsWithTheManagersMessage()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // The folder is still empty, so a non-recursive delete works; without it the scan
                // fails with info 3 and a non-empty error.
                Directory.Delete(run.Scanners);
                run.Run("scan");
                Assert.Equal("3", run.Read("ScanStatus.ini", "status", "info"));
                Assert.NotEqual("", run.Read("ScanStatus.ini", "status", "error"));
            }
        }

        [Fact]
        public void ChangeOrDeletionOfTwainCancelStopsTheScan()
        {
            foreach (string change in new[] { "value", "delete" })
            {
                using (ProgramRun run = new ProgramRun())
                {
                    // Five non-blank pages leave room for the cancel, sent once the first page
                    // starts, to stop the scan before all are saved.
                    run.AddScanner("Alpha", "A4", false, false, false, false, false);
                    run.Options("Format=jpg");
                    // Each change gets a fresh ProgramRun, so the cancel key in that run's
                    // HOME-based Mono registry starts from nothing; a cancelled scan still exits
                    // with 0.
                    Assert.Equal(0, run.Harness("cancel", change));
                    Assert.Equal("2", run.Read("ScanStatus.ini", "status", "info"));
                    Assert.True(run.ScannedFiles().Length < 5);
                }
            }
        }

        [Fact]
        public void Engine25ScansAndListsScannersLikeEngine20()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Engine("V2.5");
                run.AddScanner("Alpha", "A4", false, false);
                // Beta® has a blank first page and then a non-blank one; skipping never drops the
                // first, so both are saved and copies is 2.
                run.AddScanner("Beta®", "A4", true, false);
                run.Options("ScannerName=Beta?", "Format=jpg", "SkipIfBlank=True");
                run.Run("scan");
                Assert.Equal(new[] { "Image00.jpg", "Image01.jpg" }, run.ScannedFiles());
                Assert.Equal("1", run.Read("ScanStatus.ini", "status", "info"));
                Assert.Equal("2", run.Read("ScanStatus.ini", "status", "copies"));

                run.Run("savescanners");
                Assert.Equal("2", run.Read("Scanners.ini", "Scanners", "Count"));
                Assert.Equal("Beta®", run.Read("Scanners.ini", "Scanners", "Scanner1"));
            }
        }

        [Fact]
        public void Engine3RunsTheEngineBesideTheProgramWithTheSameArguments()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Engine("V3.0");
                // The engine program prints its arguments, so Output shows that scan reached it
                // unchanged; Output is also the failure message when the exit code isn't 0.
                Assert.True(run.Run("scan") == 0, run.Output);
                Assert.Contains("TSScanEngine 3 arguments: scan", run.Output);
            }
        }
    }
}
