/*
 * Runs as a command-line scan client. The arguments pick one task: scan, list scanners, read page
 * sizes, dump capabilities, or a ScanSnap hand-off. Functions.GetScanEngine then picks the engine:
 * V2.5 passes the task to ScanSnapController or EasyTwain, V3.0 runs a separate engine assembly in
 * its own AppDomain, and V2.0 drives the Vintasoft TWAIN DeviceManager and Device directly inside
 * Main. Results go back to the caller through ScanStatus.ini (an info code plus file name, copy
 * count and error text) and Scanners.ini (scanner list, last scanner, page sizes). The static
 * device is shared with RegMon, which cancels transfers on a registry change, and
 * CloseDeviceAndDeviceManager is the common shutdown step.
 */
using System;
using TWUIFramework.Forms;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using TSScanConsole;
using Microsoft.Win32;
using System.Threading;
using Ini;
using TSScanRDP;
using System.Reflection;
using TWLogging;
using System.Security.Policy;

namespace TwainConsoleDemo
{
    /// <summary>
    /// Holds all run state in static fields, because Main, the event handlers and RegMon read and
    /// change the same device and counters.
    /// </summary>
    class Program
    {
        ///Main Run Variables
        public static bool scan = false;
        /// <summary>
        /// Set by the "savescanners" argument; in engine V2.0 it is only acted on when scan is not
        /// also set.
        /// </summary>
        public static bool savescanners = false;
        /// <summary>
        /// Set by the "pagesizes" argument; a ScanSnap scanner name routes it to
        /// ScanSnapController, otherwise V2.0 queries the TWAIN device.
        /// </summary>
        public static bool pagesizes = false;
        /// <summary>
        /// Set by the "getcaps" argument; checked last of the V2.0 tasks, so it only runs when
        /// scan, savescanners and pagesizes are all unset.
        /// </summary>
        public static bool getcaps = false;
        /// <summary>
        /// Counts images saved in this process across every "scan more" pass; while it is 0 a page
        /// is saved even if it tests blank, so the first page is never dropped.
        /// </summary>
        public static int savedimages = 0;

        ///Main Run Variables
        public static Vintasoft.Twain.Device device;
        /// <summary>
        /// Created in the V2.0 branch and stays null in the other engines;
        /// CloseDeviceAndDeviceManager checks it for null before closing.
        /// </summary>
        public static Vintasoft.Twain.DeviceManager deviceManager;

        /// <summary>
        /// Set when any argument is a ScanSnap result INI; Main then hands the first argument to
        /// ScanSnapController.ScanFinished and exits before any engine runs.
        /// </summary>
        public static bool scanSnapScanFinished = false;

        /// <summary>
        /// Raises ActiveWindowChanged, which is wired to awindow_ActiveWindowChanged in Main so
        /// newly activated windows can be forced topmost.
        /// </summary>
        private static ActiveWindow _activeWindow = new ActiveWindow();
        /// <summary>
        /// Window handles already seen by awindow_ActiveWindowChanged, used so each handle is
        /// pushed topmost only on its first activation.
        /// </summary>
        private static ArrayList listahandle = new ArrayList();

        /// <summary>
        /// Progress threshold for _device_ImageAcquiringProgress; it is reset to 0 after each
        /// acquired image, completed scan or new pass so reporting restarts per page.
        /// </summary>
        private static int progres = 0;
        /// <summary>
        /// Built when the type is first used. The exception paths write here rather than to the
        /// StatusIni local in Main, which they cannot reach, and the file name matches the one Main
        /// deletes and rewrites.
        /// </summary>
        private static IniFile StatusexitIni = new IniFile(Functions.profilelocation("") + "ScanStatus.ini");
        /// <summary>
        /// Last message from a failed device or manager close; the process-wide exception handlers
        /// write it into the status file, and it keeps this default text if no close has failed
        /// yet.
        /// </summary>
        private static string CloseDataSourceEX = "Empty Close";

        /// <summary>
        ///  To avoid Topmost popup message
        /// </summary>
        private static void awindow_ActiveWindowChanged(object sender, string windowHeader, IntPtr hwnd)
        {
            // ScanOptions.ini is read again on every activation, so a change to settopmost takes
            // effect without restarting.
            IniFile INI = new IniFile(Functions.profilelocation("") + "ScanOptions.ini");
            // Only the exact string "True" enables the topmost behaviour; any other value,
            // including an empty or missing entry, leaves windows alone.
            if (INI.IniReadValue("scanoptions", "settopmost") == "True")
            {
                // A handle already in the list is skipped, so each window is raised only the first
                // time it becomes active.
                if (!listahandle.Contains(hwnd))
                {
                    // WindowMonitorUtil.TopMostForm receives the raw handle of the newly active
                    // window.
                    WindowMonitorUtil.TopMostForm(hwnd);
                }
                listahandle.Add(hwnd);
            }
        }

        /// <summary>
        /// Directory of the running assembly, used to locate engine\3\TSScanEngine.dll for the V3.0
        /// engine.
        /// </summary>
        private static String AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so UriBuilder.Path gives its path part, still
                // percent-encoded.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                // Unescaping turns encoded characters such as %20 back into spaces before the
                // directory name is taken.
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// parameters that console is getting
        /// </summary>
        [STAThread]   
           static void Main(string[] args)
        {
            // Logs a header line; each argument is logged on its own tab-indented line inside the
            // parsing loop below.
            TWLog.Instance.Debug("Started with following arguments: ", LogLevel.INFO, true);
            // "clientsettings" as the first argument shows the settings form modally and ends the
            // run when it closes.
            if (IsClientSettingDialog(args))
            {
                return;
            }

            // A first argument containing "snaptsscan3" hands the whole argument array to
            // TSScan3ScanSnap and skips parsing, registry setup and engines.
            if (IsSnapAdapterCall(args))
            {
                TSScanConsole.ScanSnap.TSScan3ScanSnap scansnap = new TSScanConsole.ScanSnap.TSScan3ScanSnap();
                scansnap.Scan(args);
                return;
            }

            // Arguments are matched case-sensitively and exactly, in any order, and several flags
            // may be set together; unknown arguments are only logged.
            foreach (string argument in args)
            {
                if (argument == "scan")
                {
                    scan = true;
                }
                else if (argument == "savescanners")
                {
                    savescanners = true;
                }
                else if (argument == "pagesizes")
                {
                    pagesizes = true;
                }
                else if (argument == "getcaps")
                {
                    getcaps = true;
                }
                else if (IsScanSnapResult(argument))
                {
                    scanSnapScanFinished = true;
                }

                // Every argument is logged, matched or not, after the flag checks run.
                TWLog.Instance.Debug("\t" + argument, LogLevel.INFO, true);
            }

            //Location for SscanSanner.ini metadata
            string ProfileLocation = Functions.profilelocation("");

            //Check registry for needed parameters
            Functions.CreateRegistry();

            //Cancel transfer on registry change
            RegMon reg = new RegMon();

            // Subscribed before any engine branch runs, so dialogs opened by any engine or by
            // ScanSnap can be raised topmost.
            _activeWindow.ActiveWindowChanged += new ActiveWindow.ActiveWindowChangedHandler(awindow_ActiveWindowChanged);

            // Checked after registry setup and RegMon creation, so those run even for a ScanSnap
            // result call.
            if (scanSnapScanFinished)
            {
                // Receives the first argument, which the calling side is expected to pass as the
                // result INI path.
                ScanSnapController.ScanFinished(args[0]);
                return;
            }

            // GetScanEngine is compared as an exact string against "V2.5", "V2.0" and "V3.0"; any
            // other value runs none of the branches and Main simply returns.
            if (Functions.GetScanEngine() == "V2.5")
            {
                TWLog.Instance.Debug("Using engine 2.5", LogLevel.INFO, true);
                ///Engine 2.5
                IniFile ScannerSelectIni2 = new IniFile(ProfileLocation + "Scanners.ini");
                // ScanOptions supplies the selected scanner name and settings; a name starting
                // with "scansnap" in any letter case sends scan and pagesizes to
                // ScanSnapController.
                ScanOptions options = new ScanOptions();

                if (scan && options.ScannerName.ToLower().StartsWith("scansnap"))
                {
                    // After a ScanSnap scan starts, "ScanSnap" is stored as the last scanner so
                    // the scanner list can preselect it.
                    ScanSnapController.InitScan(options, false);
                    ScannerSelectIni2.IniWriteValue("Scanners", "Last", "ScanSnap");
                }
                else if (pagesizes && options.ScannerName.ToLower().StartsWith("scansnap"))
                {
                    ScanSnapController.GetPageSizes();
                }
                else
                {
                    // Every other V2.5 case, including savescanners and getcaps, is handled by
                    // constructing EasyTwain.
                    new EasyTwain();
                }

                TWLog.Instance.Debug("Finished using engine 2.5", LogLevel.INFO, true);

                return;
            }
            else if (Functions.GetScanEngine() == "V2.0")
            {
                // In engine V2.0 every task shares one DeviceManager and reports through
                // ScanStatus.ini, with errors caught in the handlers at the end of this branch.
                TWLog.Instance.Debug("Using engine 2.0", LogLevel.INFO, true);

                ///Engine 2.0 Vintasoft.dll

                //Register twain library license
                Vintasoft.Twain.TwainGlobalSettings globalSettings = new Vintasoft.Twain.TwainGlobalSettings();
                // Registers the Vintasoft library license before any DeviceManager is created.
                globalSettings.Register("Licensed User", "licensing@vendor.example", "<VINTASOFT_REGISTRATION_CODE>");

                //Delete Status file before scan
                try
                {
                    // Deleting the previous status file matters because the UserInterfaceClosed
                    // case reads info back and treats "1" as this run's completion.
                    string ScanStatusFile = ProfileLocation + "ScanStatus.ini";

                    if (File.Exists(ScanStatusFile))
                    {
                        File.Delete(ScanStatusFile);
                    }
                }
                catch (Exception e1)
                {
                    // A failed delete is reported but does not stop the run.
                    TwMessageBox.Show("Error 202. \n\n" + e1.Message, "TSScan Client",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                //Start writing in metadata file
                IniFile StatusIni = new IniFile(ProfileLocation + "ScanStatus.ini");
                // Scanners.ini carries the scanner list, the last used scanner and the
                // SelectedScanner section read by pagesizes and getcaps.
                IniFile ScannerSelectIni = new IniFile(ProfileLocation + "Scanners.ini");
                // Anything thrown in the V2.0 tasks is caught below and turned into status info 3
                // plus an error text.
                try
                {
                    // Stored in the static field so RegMon and CloseDeviceAndDeviceManager work on
                    // the same instance.
                    deviceManager = new Vintasoft.Twain.DeviceManager();

                    //Use twain 2 for capturing ADF and DUPLEX
                    deviceManager.IsTwain2Compatible = Functions.DSM();

                    //Open twain device
                    deviceManager.Open();

                    //Set name of DataSource
                    deviceManager.ApplicationProductName = "QuaroRio TSScan";

                    // Options are read after the manager is opened; Logging from them switches on
                    // the library log file in the profile folder.
                    ScanOptions options = new ScanOptions();

                    ///+++Scan logging
                    deviceManager.Logger = new Vintasoft.Twain.DeviceManagerLogger(ProfileLocation + "TSScan2.0log.txt", true);

                    deviceManager.Logger.Enabled = options.Logging;
                    deviceManager.Logger.LogInfoLevel = Vintasoft.Twain.LogInfoLevel.Debug;
                    ///---Scan logging

                    if (scan && options.ScannerName.ToLower().StartsWith("scansnap"))
                    {
                        ScanSnapController.InitScan(options, false);
                        ScannerSelectIni.IniWriteValue("Scanners", "Last", "ScanSnap");
                    }
                    else if (pagesizes && options.ScannerName.ToLower().StartsWith("scansnap"))
                    {
                        ScanSnapController.GetPageSizes();
                    }
                    else if (scan)
                    {
                        ///Start scanning with scanner name parameters
                        //Find device by option name
                        string scanner = options.ScannerName;

                        // Stored names may hold "?" where the device name has "®", so the name is
                        // converted to the "®" form before matching.
                        if (scanner.Contains("?"))
                        {
                            scanner = scanner.Replace("?", "®");
                        }

                        // Matching on ProductName is exact; the first device with that name
                        // becomes the current device.
                        for (int i = 0; i < deviceManager.Devices.Count; i++)
                        {
                            if (deviceManager.Devices[i].Info.ProductName == scanner)
                            {
                                deviceManager.Devices.CurrentIndex = i;
                                device = deviceManager.Devices.Current;
                                break;
                            }
                        }

                        //if option name is not founded by default
                        if (device == null)
                        {
                            device = deviceManager.Devices.Current;
                        }

                        if (device != null)
                        {
                            // The device must be open before InitSettings applies the ScanOptions
                            // values to it.
                            device.Open();

                            //Set Scanner setting from ScanOptions object.
                            ScannerDevice.InitSettings();

                            //Building File path
                            string TempPath = Functions.tempfile("");  //Temp file location
                            // Counts JPG pages: each JPG gets its own numbered file, while TIF and
                            // PDF pages keep copies at 0 and reuse one file name.
                            int copies = 0;
                            // Example with copies 0 and Format "jpg": TempPath\image00.jpg; the
                            // path is rebuilt with "Image0" for every acquired image.
                            string FilePath = Path.Combine(TempPath, "image0" + copies + "." + options.Format);

                            //Device event subscribe
                            SubscribeToDeviceEvents();
                            // Holds the last AcquireModal result; the inner loop keeps pumping
                            // until it returns None.
                            Vintasoft.Twain.AcquireModalState acquireModalState = Vintasoft.Twain.AcquireModalState.None;

                            ///intify adf and duplex
                            // true means no "scan more" question after this pass. It is recomputed
                            // at the start of each pass and forced true by cancel, UI close or
                            // failure.
                            bool ScanFinished = true;
                            TWLog.Instance.Debug("Step 1", LogLevel.INFO, true);
                            // Outer loop: one pass per "scan more pages" round, repeated while
                            // ScanFinished stays false.
                            do
                            {
                                // Without the source UI, DSAsk decides whether the user is asked
                                // to scan more; with the UI, Ask decides.
                                if (options.Datasourcenoui)
                                {
                                    ScanFinished = !options.DSAsk;
                                }
                                else
                                {
                                    // Get UI options
                                    ScanFinished = !options.Ask;

                                    //if selected ui open first time so reinit settings.
                                    if (ScanFinished == false)
                                    {
                                        // When asking is on, a device found closed is reopened and
                                        // reinitialised before acquiring; a failure shows Error
                                        // 203 and acquisition is still attempted.
                                        try
                                        {

                                            //if device state is closed, so open it
                                            if (device.State == Vintasoft.Twain.DeviceState.Closed)
                                            {
                                                device.Open();

                                                //Set Scanner setting from ScanOptions object.
                                                ScannerDevice.InitSettings();
                                            }
                                        }
                                        catch (Vintasoft.Twain.TwainDeviceException er5)
                                        {
                                            TwMessageBox.Show("Error 203. \n\n" + er5.Message, "TSScan Client",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                    }
                                }
                                TWLog.Instance.Debug("Step 2", LogLevel.INFO, true);
                                // Inner loop: each AcquireModal call returns one event (image,
                                // completed, cancelled, UI closed, failed) until None means
                                // nothing more is pending.
                                do
                                {
                                    ///Start scanning---------------->
                                    acquireModalState = device.AcquireModal();
                                    TWLog.Instance.Debug("Scan using 2.0, acquireModalState: " + acquireModalState, LogLevel.INFO, true);

                                    switch (acquireModalState)
                                    {
                                        case Vintasoft.Twain.AcquireModalState.ImageAcquired:

                                            //if selected ui and auto brightness is set cannot change
                                            if (!options.ShowUI && !options.AutoBrightness && options.brightnesssetup)
                                            {
                                                //If is not black-white image try to change brightness - contrast
                                                if (device.AcquiredImages.Last.ImageInfo.PixelType != Vintasoft.Twain.TwainPixelType.BW)
                                                {
                                                    device.AcquiredImages.Last.ChangeBrightness(options.Brightness);
                                                    device.AcquiredImages.Last.ChangeContrast(options.Contrast);
                                                }
                                            }

                                            //if datasource options are set file path should be changed respectively
                                            FilePath = Path.Combine(TempPath, "Image0" + copies + "." + options.Format);
                                            // The extension chosen below replaces the one built
                                            // from options.Format when the file is saved.
                                            string DataSourceExtension = "";

                                            // Auto mapping: black-and-white goes to uncompressed
                                            // TIF; otherwise "JPG" gives jpg, "JPG(in TIFF)" gives
                                            // TIF with JPEG compression, and "NONE" gives TIF with
                                            // RLE compression.
                                            if (options.Format == "Auto")
                                            {
                                                if (device.AcquiredImages.Last.ImageInfo.PixelType == Vintasoft.Twain.TwainPixelType.BW)
                                                {
                                                    DataSourceExtension = "tif";
                                                    device.AcquiredImages.TiffCompression = Vintasoft.Twain.TiffCompression.Uncompressed;
                                                }
                                                else if (options.DataSourceCompression == "JPG")
                                                {
                                                    DataSourceExtension = "jpg";
                                                    // copies rises after FilePath is built, so three JPG
                                                    // pages go to Image00.jpg, Image01.jpg and
                                                    // Image02.jpg, leaving copies at 3.
                                                    copies++;
                                                }
                                                else if (options.DataSourceCompression == "JPG(in TIFF)")
                                                {
                                                    DataSourceExtension = "tif";
                                                    device.AcquiredImages.TiffCompression = Vintasoft.Twain.TiffCompression.Jpeg;
                                                }
                                                else if (options.DataSourceCompression == "NONE")
                                                {
                                                    DataSourceExtension = "tif";
                                                    device.AcquiredImages.TiffCompression = Vintasoft.Twain.TiffCompression.Rle;
                                                }
                                            }
                                            else
                                            {
                                                // An explicit format is used as the extension;
                                                // black-and-white TIF or PDF output is switched to
                                                // uncompressed.
                                                DataSourceExtension = options.Format;

                                                if (DataSourceExtension == "jpg")
                                                {
                                                    copies++;
                                                }
                                                else if (DataSourceExtension == "tif" || DataSourceExtension == "pdf")
                                                {
                                                    if (device.AcquiredImages.Last.ImageInfo.PixelType == Vintasoft.Twain.TwainPixelType.BW)
                                                    {
                                                        device.AcquiredImages.PdfImageCompression = Vintasoft.Twain.PdfImageCompression.Uncompressed;
                                                        device.AcquiredImages.TiffCompression = Vintasoft.Twain.TiffCompression.Uncompressed;
                                                    }
                                                }
                                            }

                                            //Skip blank page setting
                                            bool isBlank = false;

                                            if (options.SkipIfBlank)
                                            {
                                                // IsBlank is tested on the last acquired image with
                                                // the fixed 0.02 threshold, and only when
                                                // SkipIfBlank is on.
                                                isBlank = device.AcquiredImages.Last.IsBlank(0.02f);
                                            }

                                            //If blank skip option is selected first page is always saved
                                            if (!isBlank || (savedimages == 0))
                                            {
                                                // Counted before saving, so once any page is saved,
                                                // later blank pages can be skipped.
                                                savedimages++;


                                                // ChangeExtension swaps the Format-based extension,
                                                // for example Image00.Auto becomes Image00.tif in
                                                // Auto mode with a black-and-white page.
                                                FilePath = Path.ChangeExtension(FilePath, DataSourceExtension);

                                                ///Enhancements
                                                if (options.AutoCrop && !options.ShowUI)
                                                {
                                                    // Despeckle, deskew and border detection run only
                                                    // when AutoCrop is on and the scanner UI is hidden.
                                                    device.AcquiredImages.Last.Despeckle(8, 25, 30, 400);
                                                    device.AcquiredImages.Last.Deskew(Vintasoft.Twain.BorderColor.AutoDetect, 5, 5);
                                                    device.AcquiredImages.Last.DetectBorder(5);
                                                }

                                                if (options.Invert)
                                                {
                                                    // Inversion is applied to the image after the other
                                                    // enhancements and before saving.
                                                    device.AcquiredImages.Last.Invert();
                                                }

                                                /// save image
                                                device.AcquiredImages.Last.Save(FilePath);

                                                //Write status
                                                StatusIni.IniWriteValue("status", "info", "0");
                                            }


                                            //zero progress
                                            progres = 0;
                                            // Progress resets to 0 after every acquired image,
                                            // saved or skipped, so the next page reports from the
                                            // start.
                                            break;

                                        // Completion records status 1 with the last saved path and
                                        // the JPG count, and stores this scanner as the last one
                                        // used.
                                        case Vintasoft.Twain.AcquireModalState.ScanCompleted:
                                            TWLog.Instance.Debug("Scan using 2.0, message: AcquireModalState.ScanCompleted", LogLevel.INFO, true);

                                            ///Write status file
                                            StatusIni.IniWriteValue("status", "info", "1");
                                            StatusIni.IniWriteValue("status", "filename", FilePath);
                                            StatusIni.IniWriteValue("status", "copies", copies.ToString());
                                            progres = 0;
                                            ScannerSelectIni.IniWriteValue("Scanners", "Last", options.ScannerName);
                                            break;

                                        // Cancelling ends both loops, closes device and manager
                                        // and records status 2 with the current copy count.
                                        case Vintasoft.Twain.AcquireModalState.ScanCanceled:

                                            TWLog.Instance.Debug("Scan using 2.0, message: AcquireModalState.ScanCanceled", LogLevel.INFO, true);

                                            ScanFinished = true;
                                            CloseDeviceAndDeviceManager(deviceManager, device);
                                            StatusIni.IniWriteValue("status", "info", "2");
                                            StatusIni.IniWriteValue("status", "copies", copies.ToString());
                                            break;

                                        // The status is read before closing so a scan already
                                        // marked complete (1) is not overwritten with cancelled
                                        // (2).
                                        case Vintasoft.Twain.AcquireModalState.UserInterfaceClosed:

                                            TWLog.Instance.Debug("Scan using 2.0, message: AcquireModalState.UserInterfaceClosed", LogLevel.INFO, true);

                                            ScanFinished = true;

                                            //Option to detect if user cancel ui
                                            String InfoStatus = StatusIni.IniReadValue("status", "info");

                                            CloseDeviceAndDeviceManager(deviceManager, device);

                                            //If Status not finish write status 2 (cancel)
                                            if (InfoStatus != "1")
                                            {
                                                StatusIni.IniWriteValue("status", "info", "2");
                                            }
                                            break;

                                        // Failure ends both loops, closes everything and records
                                        // status 3 with the copies saved so far.
                                        case Vintasoft.Twain.AcquireModalState.ScanFailed:

                                            TWLog.Instance.Debug("Scan using 2.0, message: AcquireModalState.ScanFailed", LogLevel.INFO, true);

                                            ScanFinished = true;
                                            CloseDeviceAndDeviceManager(deviceManager, device);
                                            //Write status
                                            StatusIni.IniWriteValue("status", "info", "3");
                                            StatusIni.IniWriteValue("status", "copies", copies.ToString());
                                            break;
                                    }

                                    //Messages from TSScan , state 0 means no more messages from scanner
                                } while (acquireModalState != Vintasoft.Twain.AcquireModalState.None);

                                // Reached once AcquireModal returns None; ScanFinished now tells
                                // whether this pass ends the session.
                                TWLog.Instance.Debug("Step 2 completed", LogLevel.INFO, true);

                                ///Question if wanted to scan more
                                if (!ScanFinished)
                                {
                                    // The answer comes from a topmost Yes/No box; No ends the
                                    // session, Yes starts another pass on the same device.
                                    if (TSScan_Server.TopMostMessageBox.Show("Would you like to scan more pages?", "TSScan Question",
                                        MessageBoxButtons.YesNo) == DialogResult.No)
                                    {
                                        ScanFinished = true;
                                    }
                                }

                                // Closing here also covers passes that ended without a cancel,
                                // UI-close or failure event.
                                if (ScanFinished)
                                {
                                    ///Exit
                                    CloseDeviceAndDeviceManager(deviceManager, device);
                                }
                            /// loop for scan more
                            }
                            while (!ScanFinished);

                            // Logged after the user declines more pages or an event forces the
                            // end.
                            TWLog.Instance.Debug("Step 1 completed", LogLevel.INFO, true);
                        }
                    }
                    ///Make list of scanners and save to ini
                    else if (savescanners)
                    {

                        //Get last scanner selected
                        string LastScanner = ScannerSelectIni.IniReadValue("Scanners", "Last");

                        //Check if last scanner is in devices list
                        bool LastScannerExist = false;

                        //Counter for finding last device index
                        int finddesc = 0;
                        // Writes Scanner0..ScannerN-1 and rewrites Count on each step, so Count
                        // equals the number of TWAIN devices when the loop ends.
                        for (int i = 0; i < deviceManager.Devices.Count; i++)
                        {

                            //Increment location
                            finddesc++;

                            // finddesc was already incremented above, so after the loop it equals
                            // the device count and is the next free ScannerN index.
                            Vintasoft.Twain.DeviceInfo info = deviceManager.Devices[i].Info;


                            TWLog.Instance.Debug("Add scanner: " + info.ProductName, LogLevel.INFO, true);

                            //Make an entry for every scanner
                            ScannerSelectIni.IniWriteValue("Scanners", ("Scanner" + i), info.ProductName);

                            //Make description number of list
                            ScannerSelectIni.IniWriteValue("Scanners", "Count", (1 + i).ToString());

                            //Check if Last scanner in list
                            if (!LastScannerExist && info.ProductName == LastScanner)
                            {
                                LastScannerExist = true;
                            }
                        }

                        // A registered ScanSnap is added after the TWAIN devices; for example, two
                        // devices give Scanner2=ScanSnap and Count=3.
                        if (ScanSnapController.IsScanSnapRegistered())
                        {
                            ScannerSelectIni.IniWriteValue("Scanners", ("Scanner" + finddesc), "ScanSnap");
                            ScannerSelectIni.IniWriteValue("Scanners", "Count", (finddesc + 1).ToString());

                            if (LastScanner.Equals("ScanSnap"))
                            {
                                LastScannerExist = true;
                            }
                        }

                        //If Saved last scanner is not existing , select current
                        if (!LastScannerExist)
                        {
                            if (finddesc > 0)
                            {
                                // With no saved match, the manager's current device becomes the
                                // last scanner.
                                ScannerSelectIni.IniWriteValue("Scanners", "Last", deviceManager.Devices[deviceManager.Devices.CurrentIndex].Info.ProductName);
                            }
                            else
                            {
                                // With no TWAIN devices, Last is cleared here; the block below
                                // sets it to ScanSnap if one is registered.
                                ScannerSelectIni.IniWriteValue("Scanners", "Last", "");
                            }
                        }

                        // With no TWAIN devices, Count becomes 1 when ScanSnap is registered
                        // (matching Scanner0=ScanSnap from above) or 0 otherwise.
                        if (finddesc == 0)
                        {
                            if (ScanSnapController.IsScanSnapRegistered())
                            {
                                ScannerSelectIni.IniWriteValue("Scanners", "Count", "1");
                                ScannerSelectIni.IniWriteValue("Scanners", "Last", "ScanSnap");
                            }
                            else
                            {
                                ScannerSelectIni.IniWriteValue("Scanners", "Count", "0");
                            }
                        }

                        //Zero status at complet
                        StatusIni.IniWriteValue("status", "info", "0");
                    }
                    else if (pagesizes)
                    {
                        //Get scanner name
                        string scanner = ScannerSelectIni.IniReadValue("SelectedScanner", "scanner");

                        //Change ascii to UTF16
                        if (scanner.Contains("?"))
                        {
                            // Same "?" to "®" conversion as in the scan path, so the name matches
                            // the device's ProductName.
                            scanner = scanner.Replace("?", "®");
                        }

                        //Get device by description
                        device = deviceManager.Devices.Find(scanner);

                        //Open
                        device.Open();

                        // Online is read but not used later in this branch.
                        bool OnLine = device.Online;

                        // The current page size goes first and every entry ends with "!"; for
                        // example, current X with other supported sizes Y and Z gives "X!Y!Z!".
                        string pagesizestring = device.PageSize.ToString() + "!";

                        //Get All supported PageSizes
                        foreach (Vintasoft.Twain.PageSize ps in device.GetSupportedPageSizes())
                        {
                            // The current size is skipped in the loop so it is not listed twice.
                            if (ps != device.PageSize)
                            {
                                pagesizestring = pagesizestring + ps.ToString() + "!";
                            }
                        }

                        //Save them to ini
                        ScannerSelectIni.IniWriteValue("SelectedScanner", "pagesizes", pagesizestring);

                        //Write status
                        StatusIni.IniWriteValue("status", "info", "0");


                        //Close objects
                        deviceManager.Close();
                        // Manager and device are closed directly here rather than through
                        // CloseDeviceAndDeviceManager.
                        device.Close();
                    }
                    else if (getcaps)
                    {
                        // getcaps reads the same SelectedScanner entry as pagesizes.
                        string scanner = ScannerSelectIni.IniReadValue("SelectedScanner", "scanner");

                        //Change ascii to UTF16
                        if (scanner.Contains("?"))
                        {
                            scanner = scanner.Replace("?", "®");
                        }

                        // An empty name skips the search; a name that matches nothing leaves
                        // device null, and both fall back to the current device below.
                        if (scanner != "")
                        {
                            device = deviceManager.Devices.Find(scanner);
                        }

                        if (device == null)
                        {
                            device = deviceManager.Devices.Current;
                        }

                        // SaveCaps reads the capabilities from the open device through the shared
                        // static field.
                        device.Open();

                        SaveCaps.SaveCapsInFile();
                    }
                }
                catch (Vintasoft.Twain.TwainDeviceManagerException tdme)
                {
                    // Device-manager errors are logged and recorded as status 3 with their
                    // message, without closing anything.
                    TWLog.Instance.Debug("Exception message: " + tdme.Message, LogLevel.INFO, true);
                    Functions.log(tdme.Message, "TwainManager Exception", "", "");
                    StatusIni.IniWriteValue("status", "error", tdme.Message);
                    StatusIni.IniWriteValue("status", "info", "3");

                }
                //No twain device found on system
                catch (Vintasoft.Twain.TwainException tex)
                {
                    // Other TWAIN errors, such as no device on the system, close the device and
                    // manager before recording status 3.
                    TWLog.Instance.Debug("Exception message: " + tex.Message, LogLevel.INFO, true);
                    CloseDeviceAndDeviceManager(deviceManager, device);

                    StatusIni.IniWriteValue("status", "error", tex.Message);
                    StatusIni.IniWriteValue("status", "info", "3");
                }
                catch (Exception ex)
                {
                    // Any remaining error is handled the same way, so the caller always finds info
                    // 3 and the message.
                    TWLog.Instance.Debug("Exception message: " + ex.Message, LogLevel.INFO, true);
                    CloseDeviceAndDeviceManager(deviceManager, device);

                    StatusIni.IniWriteValue("status", "error", ex.Message);
                    StatusIni.IniWriteValue("status", "info", "3");
                }
                TWLog.Instance.Debug("Scan finished", LogLevel.INFO, true);
                return;
            }
            else if(Functions.GetScanEngine() == "V3.0")
            {
                ///Engine 3.0 TSScan dll version 3------------------------------------------------------------>
                try
                {
                    // The V3.0 engine runs in its own AppDomain, which is unloaded when it
                    // returns, so its loaded assemblies do not stay in this process.
                    AppDomain engineDomain = AppDomain.CreateDomain("TSScanEngine3");
                    // The engine DLL is executed as an entry assembly with the unchanged argument
                    // array; its integer exit code is only logged.
                    int resultFromTSScan3 = engineDomain.ExecuteAssembly(AssemblyDirectory + "\\engine\\3\\TSScanEngine.dll", new Evidence(), args);
                    TWLog.Instance.Debug("TSScan engine 3 completed with result: " + resultFromTSScan3, LogLevel.INFO, true);
                    AppDomain.Unload(engineDomain);
                    // Waits 200 ms after unloading before Main returns.
                    Thread.Sleep(200);
                }
                catch (Exception tex)
                {
                        // Any failure to load or run the engine shows Error 204 and writes no
                        // status file.
                        TwMessageBox.Show("Error 204. \n\n" + tex.Message, "TSScan Client",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Only the first argument is checked, by substring, so any first argument containing
        /// "snaptsscan3" counts as an adapter call.
        /// </summary>
        private static bool IsSnapAdapterCall(string[] args)
        {
            if (args != null && args.Length > 0 && args[0].Contains("snaptsscan3"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the first argument exactly; the settings form runs its own message loop inside
        /// this check and blocks until it closes.
        /// </summary>
        private static bool IsClientSettingDialog(string[] args)
        {
            if (args != null && args.Length > 0 && args[0].Equals("clientsettings"))
            {
                Application.Run(new TSScanConsole.Settings.ClientSettings());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive: the name must end in ".ini" and the full path, resolved against the
        /// current directory, must contain "scansnap_result".
        /// </summary>
        private static bool IsScanSnapResult(string argument)
        {
            if (argument.ToLower().EndsWith(".ini") &&
                Path.GetFullPath(argument).ToLower().Contains("scansnap_result"))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// progres rises by only 5 each time a report exceeds it; from 0, reports 3, 4, 20 forward
        /// 3 (progres 5), skip 4, then forward 20 (progres 10).
        /// </summary>
        private static void _device_ImageAcquiringProgress(object sender, Vintasoft.Twain.ImageAcquiringProgressEventArgs e)
        {
            if (e.Progress > progres)
            {
                progres = progres + 5;
                Functions.ScanningUpdate(e.Progress.ToString());
            }
            // DoEvents runs on every progress event, even unforwarded ones, so windows keep
            // responding during modal acquisition.
            System.Windows.Forms.Application.DoEvents();
        }

        //Subscribe to device events
        private static void SubscribeToDeviceEvents()
        {
            // Must run after device is assigned, since it subscribes on the device held in the
            // static field at that moment.
            device.ImageAcquiringProgress += new EventHandler<Vintasoft.Twain.ImageAcquiringProgressEventArgs>(_device_ImageAcquiringProgress);
        }

        //Unsubscribe from device events
        private static void UnsubscribeFromDeviceEvents()
        {
            // Removes the same static handler from the current device.
            device.ImageAcquiringProgress -= new EventHandler<Vintasoft.Twain.ImageAcquiringProgressEventArgs>(_device_ImageAcquiringProgress);
        }

        private void CurrentDomain_UnhandledException()
        {
        }

        /// <summary>
        /// Closes the device only while it is Opened and the manager only while its state is
        /// SourceSelected, so repeated calls do nothing once both are closed.
        /// </summary>
        private static void CloseDeviceAndDeviceManager(Vintasoft.Twain.DeviceManager deviceManager, Vintasoft.Twain.Device device)
        {
            try
            {
                // Hooks thread and AppDomain exception handlers that write status 3 with the last
                // close error and kill the process.
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                //close the device...
                if (device != null && device.State == Vintasoft.Twain.DeviceState.Opened)
                    device.Close();

                //close the device manager...
                if (deviceManager != null && deviceManager.State == Vintasoft.Twain.DeviceManagerState.SourceSelected)
                    deviceManager.Close();
            }
            catch (Exception ex1)
            {
                // A close failure is logged and written to the status file, and its message is
                // kept for the exception handlers.
                TWLog.Instance.Debug("Exception message (1): " + ex1.Message, LogLevel.INFO, true);
                StatusexitIni.IniWriteValue("status", "info", "3");
                CloseDataSourceEX = ex1.Message;
                Functions.log(ex1.Message, "Close Device Error", "", "");
                StatusexitIni.IniWriteValue("status", "error", CloseDataSourceEX);
            }
        }

        /// <summary>
        /// Records the last close error, or the default text if none occurred, as status 3 and ends
        /// the process at once.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            TWLog.Instance.Debug("Exception message (2): " + CloseDataSourceEX, LogLevel.INFO, true);
            Functions.log(CloseDataSourceEX, "Close Device Error", "", "");
            StatusexitIni.IniWriteValue("status", "error", CloseDataSourceEX);
            StatusexitIni.IniWriteValue("status", "info", "3");
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Same reporting as the AppDomain handler, for exceptions on the Windows Forms thread,
        /// followed by killing the process.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            TWLog.Instance.Debug("Exception message (3): " + CloseDataSourceEX, LogLevel.INFO, true);
            Functions.log(CloseDataSourceEX, "Close Device Error", "", "");
            StatusexitIni.IniWriteValue("status", "error", CloseDataSourceEX);
            StatusexitIni.IniWriteValue("status", "info", "3");
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
