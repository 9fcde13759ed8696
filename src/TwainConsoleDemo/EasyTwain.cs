/*
 * Opens the TWAIN device manager, runs the one job chosen by Program's flags and reports through
 * ScanStatus.ini and Scanners.ini in the profile folder. The old status file is deleted first, so
 * the status read after the run comes from this run. When a step throws, the message is logged and
 * written as status 3. The finally block closes the device if it is open and then the manager. A
 * scan loops on AcquireModal, writing progress, a status per saved page and a final status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ini;
using TSScanConsole;
using Vintasoft.Twain;

namespace TwainConsoleDemo
{
    /// <summary>
    /// Engine 2.5's TWAIN path. The constructor does the job that Program's flags name (scan,
    /// savescanners, pagesizes or getcaps, in that order) and writes the same files as engine 2.0;
    /// it asks no questions and any error ends in status 3 with its message.
    /// </summary>
    class EasyTwain
    {
        /// <summary>
        /// Both files sit in the per-user profile folder; the constructor deletes StatusIni's file
        /// before writing to that path again.
        /// </summary>
        private IniFile StatusIni = new IniFile(Functions.profilelocation("") + "ScanStatus.ini");
        private IniFile ScannerSelectIni = new IniFile(Functions.profilelocation("") + "Scanners.ini");
        private ScanOptions options = new ScanOptions();

        public EasyTwain()
        {
            DeviceManager deviceManager = new DeviceManager();
            try
            {
                // Done before anything can throw, so a failed run leaves status 3 and not an older
                // run's result.
                File.Delete(Functions.profilelocation("") + "ScanStatus.ini");
                // Set before Open, from the Twain2 registry value.
                deviceManager.IsTwain2Compatible = Functions.DSM();
                deviceManager.Open();
                deviceManager.ApplicationProductName = "QuaroRio TSScan";

                // With both scan and savescanners set, the scan branch runs; with none of the four
                // flags set, no job runs and only the deleted status file remains.
                if (Program.savescanners && !Program.scan)
                {
                    SaveScanners(deviceManager);
                }
                else if (Program.scan || Program.pagesizes || Program.getcaps)
                {
                    // Each '?' in the name becomes '®' before the lookup, e.g. 'Scan?Pro' finds a
                    // device named 'Scan®Pro'. A null name makes Replace throw, which ends in
                    // status 3.
                    string scanner = Program.scan ? options.ScannerName : ScannerSelectIni.IniReadValue("SelectedScanner", "scanner");
                    Program.device = deviceManager.Devices.Find(scanner.Replace("?", "®"));

                    // Only pagesizes needs the named scanner; the others fall back to the current one.
                    if (Program.device == null && !Program.pagesizes)
                    {
                        Program.device = deviceManager.Devices.Current;
                    }
                    if (Program.device == null)
                    {
                        // The message becomes the status error text written by the catch below.
                        throw new TwainDeviceException("Scanner not found: " + scanner);
                    }
                    // Opened here; the finally block closes it only while it is still in the
                    // Opened state.
                    Program.device.Open();

                    if (Program.scan)
                    {
                        Scan(Program.device);
                    }
                    else if (Program.pagesizes)
                    {
                        // The current size comes first, then every other supported size, each
                        // followed by '!': current A4 with A4 and Letter supported gives
                        // 'A4!Letter!'.
                        string pagesizestring = Program.device.PageSize + "!";
                        foreach (PageSize ps in Program.device.GetSupportedPageSizes())
                        {
                            if (ps != Program.device.PageSize)
                            {
                                pagesizestring += ps + "!";
                            }
                        }
                        ScannerSelectIni.IniWriteValue("SelectedScanner", "pagesizes", pagesizestring);
                        // Info 0 ends the job without a scan result, as
                        // ScanSnapController.GetPageSizes also writes.
                        StatusIni.IniWriteValue("status", "info", "0");
                    }
                    else
                    {
                        SaveCaps.SaveCapsInFile();
                    }
                }
            }
            catch (Exception ex)
            {
                Functions.log(ex.Message, "EasyTwain Exception", "", "");
                StatusIni.IniWriteValue("status", "error", ex.Message);
                StatusIni.IniWriteValue("status", "info", "3");
            }
            finally
            {
                // Program.device is null when the job needed no device, and may be set but not
                // opened when Open threw.
                if (Program.device != null && Program.device.State == DeviceState.Opened)
                {
                    Program.device.Close();
                }
                deviceManager.Close();
            }
        }

        private void SaveScanners(DeviceManager deviceManager)
        {
            // Read before the list is rewritten, to check whether that scanner is still present.
            string lastScanner = ScannerSelectIni.IniReadValue("Scanners", "Last");
            List<string> names = new List<string>();
            for (int i = 0; i < deviceManager.Devices.Count; i++)
            {
                names.Add(deviceManager.Devices[i].Info.ProductName);
            }
            // ScanSnap is listed after every TWAIN device, so when present it is the last entry.
            if (ScanSnapController.IsScanSnapRegistered())
            {
                names.Add("ScanSnap");
            }
            for (int i = 0; i < names.Count; i++)
            {
                ScannerSelectIni.IniWriteValue("Scanners", "Scanner" + i, names[i]);
            }
            ScannerSelectIni.IniWriteValue("Scanners", "Count", names.Count.ToString());

            // A Last scanner that is gone is replaced by the current TWAIN scanner, else by ScanSnap.
            if (!names.Contains(lastScanner))
            {
                // Example: Last 'X' is gone, there are no TWAIN devices and ScanSnap is
                // registered, so Last becomes 'ScanSnap'; with no scanners at all it becomes
                // empty.
                ScannerSelectIni.IniWriteValue("Scanners", "Last", deviceManager.Devices.Count > 0 ?
                    deviceManager.Devices.Current.Info.ProductName : (names.Count > 0 ? names[0] : ""));
            }
            StatusIni.IniWriteValue("status", "info", "0");
        }

        private void Scan(Device device)
        {
            ScannerDevice.InitSettings();
            // Each progress event writes the value into ScanStatus.ini as the status progress key.
            device.ImageAcquiringProgress += (sender, e) => Functions.ScanningUpdate(e.Progress.ToString());
            int copies = 0;
            string filePath = "";
            AcquireModalState state;
            // Each call returns the next state, and None once the acquisition is over, which ends
            // the loop.
            while ((state = device.AcquireModal()) != AcquireModalState.None)
            {
                if (state == AcquireModalState.ImageAcquired)
                {
                    AcquiredImage image = device.AcquiredImages.Last;
                    bool bw = image.ImageInfo.PixelType == TwainPixelType.BW;
                    // Brightness and contrast are changed here only when the source UI is hidden,
                    // automatic brightness is off, brightness was set up and the page is not black
                    // and white.
                    if (!options.ShowUI && !options.AutoBrightness && options.brightnesssetup && !bw)
                    {
                        image.ChangeBrightness(options.Brightness);
                        image.ChangeContrast(options.Contrast);
                    }

                    // The same file names and compressions as engine 2.0.
                    string extension = options.Format;
                    if (options.Format == "Auto")
                    {
                        // A black-and-white page, or any compression but JPG, goes to tif: a gray
                        // page with 'JPG(in TIFF)' is saved as tif with Jpeg compression, with
                        // 'JPG' as jpg.
                        extension = bw || options.DataSourceCompression != "JPG" ? "tif" : "jpg";
                        device.AcquiredImages.TiffCompression = bw ? TiffCompression.Uncompressed :
                            options.DataSourceCompression == "JPG(in TIFF)" ? TiffCompression.Jpeg : TiffCompression.Rle;
                    }
                    else if (bw)
                    {
                        device.AcquiredImages.PdfImageCompression = PdfImageCompression.Uncompressed;
                        device.AcquiredImages.TiffCompression = TiffCompression.Uncompressed;
                    }
                    // copies rises only for jpg pages, so the jpg names run Image00.jpg,
                    // Image01.jpg and, at copies 10, Image010.jpg, while other formats keep the
                    // current number.
                    string path = Path.Combine(Functions.tempfile(""), "Image0" + copies + "." + extension);
                    // Raised before the blank check, so copies also counts jpg pages that are
                    // skipped as blank.
                    if (extension == "jpg")
                    {
                        copies++;
                    }

                    // The first page of the run is kept even when blank.
                    if (!(options.SkipIfBlank && image.IsBlank(0.02f)) || Program.savedimages == 0)
                    {
                        Program.savedimages++;
                        // Cleanup runs only when the source UI is hidden.
                        if (options.AutoCrop && !options.ShowUI)
                        {
                            image.Despeckle(8, 25, 30, 400);
                            image.Deskew(BorderColor.AutoDetect, 5, 5);
                            image.DetectBorder(5);
                        }
                        if (options.Invert)
                        {
                            image.Invert();
                        }
                        // filePath keeps the last saved page, which the ScanCompleted branch
                        // reports.
                        image.Save(path);
                        filePath = path;
                        // Info 0 while pages are still coming in.
                        StatusIni.IniWriteValue("status", "info", "0");
                    }
                }
                else if (state == AcquireModalState.ScanCompleted)
                {
                    // Info 1 with the last file and the jpg count; the last branch reads this
                    // value and leaves it in place for states that follow.
                    StatusIni.IniWriteValue("status", "info", "1");
                    StatusIni.IniWriteValue("status", "filename", filePath);
                    StatusIni.IniWriteValue("status", "copies", copies.ToString());
                    ScannerSelectIni.IniWriteValue("Scanners", "Last", options.ScannerName);
                }
                else if (state == AcquireModalState.ScanFailed)
                {
                    StatusIni.IniWriteValue("status", "info", "3");
                    StatusIni.IniWriteValue("status", "copies", copies.ToString());
                }
                else if (StatusIni.IniReadValue("status", "info") != "1")
                {
                    // Canceled, or the source's UI closed before the scan completed.
                    StatusIni.IniWriteValue("status", "info", "2");
                    // The count written with status 2 is the number of jpg pages counted so far.
                    StatusIni.IniWriteValue("status", "copies", copies.ToString());
                }
            }
        }
    }
}
