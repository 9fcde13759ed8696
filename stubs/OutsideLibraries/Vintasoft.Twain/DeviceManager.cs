// Stands in for the Vintasoft.Twain TWAIN library and its scanners: the device manager. Its scanners
// are the subfolders (by name) of the folder named by the environment variable TSSCAN_SCANNERS.
using System;
using System.IO;
using System.Linq;

namespace Vintasoft.Twain
{
    public class DeviceManager
    {
        public bool IsTwain2Compatible { get; set; }
        public string ApplicationProductName { get; set; }
        public DeviceManagerLogger Logger { get; set; }
        public DeviceCollection Devices { get; private set; }
        public DeviceManagerState State { get; private set; }

        public void Open()
        {
            string folder = Environment.GetEnvironmentVariable("TSSCAN_SCANNERS");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                throw new TwainDeviceManagerException("TWAIN device manager not found: no scanner folder at TSSCAN_SCANNERS (" + folder + ").");
            }

            string[] folders = Directory.GetDirectories(folder);
            Array.Sort(folders, StringComparer.Ordinal);
            Devices = new DeviceCollection(folders.Select(f => new Device(this, f)).ToArray());
            // The first scanner is selected; a manager without scanners stays Opened.
            State = Devices.Count > 0 ? DeviceManagerState.SourceSelected : DeviceManagerState.Opened;
            Log("DeviceManager Open: " + Devices.Count + " device(s)");
        }

        public void Close()
        {
            State = DeviceManagerState.Closed;
            Log("DeviceManager Close");
        }

        // Appends a dated line to the logger's file while it is enabled (CancelTransfer may call it
        // from another thread).
        internal void Log(string text)
        {
            if (Logger != null && Logger.Enabled)
            {
                lock (Logger)
                {
                    File.AppendAllText(Logger.FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
                }
            }
        }
    }

    public class DeviceCollection
    {
        private readonly Device[] devices;

        internal DeviceCollection(Device[] devices)
        {
            this.devices = devices;
        }

        public int Count
        {
            get { return devices.Length; }
        }

        public Device this[int index]
        {
            get { return devices[index]; }
        }

        public int CurrentIndex { get; set; }

        public Device Current
        {
            get { return devices.Length > 0 ? devices[CurrentIndex] : null; }
        }

        /// <summary>The device with exactly this ProductName, null when there is none.</summary>
        public Device Find(string productName)
        {
            return devices.FirstOrDefault(d => d.Info.ProductName == productName);
        }
    }
}
