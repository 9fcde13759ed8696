/*
 * Loads one scan's settings from the [scanoptions] section of ScanOptions.ini in the profile
 * folder, all at once in the constructor; nothing is written back. Each property is filled through
 * Read or one of its two parsers, which turn a missing or unparsable value into "", false or 0.
 * ScannerDevice.InitSettings builds one and copies ShowUI, Color and the duplex choice onto the
 * device.
 */
using System;
using Ini;

namespace TwainConsoleDemo
{
    /// <summary>
    /// The options of one scan, read on construction from ScanOptions.ini [scanoptions]; each key is
    /// named as its property. Missing keys give "", false, 0 and RGB.
    /// </summary>
    public class ScanOptions
    {
        public string ScannerName { get; set; }
        public string Format { get; set; }
        public bool Logging { get; set; }
        public bool Datasourcenoui { get; set; }
        public bool DSAsk { get; set; }
        public bool Ask { get; set; }
        public bool ShowUI { get; set; }
        public bool AutoBrightness { get; set; }
        public bool brightnesssetup { get; set; }
        public int Brightness { get; set; }
        public int Contrast { get; set; }
        public string DataSourceCompression { get; set; }
        public bool SkipIfBlank { get; set; }
        public bool AutoCrop { get; set; }
        public bool Invert { get; set; }
        public bool AutoRotation { get; set; }
        public int Threshold { get; set; }
        public int Quality { get; set; }
        public string RawPageSizeName { get; set; }
        public string ResolutionName { get; set; }
        public Vintasoft.Twain.PixelType Color { get; set; }
        public bool duplexsetup { get; set; }
        public bool duplex { get; set; }

        /// <summary>
        /// Field initialisers run before the constructor body, so the path is set before the first
        /// Read; the file is reloaded on every read.
        /// </summary>
        private IniFile ini = new IniFile(Functions.profilelocation("") + "ScanOptions.ini");

        public ScanOptions()
        {
            ScannerName = Read("ScannerName");
            Format = Read("Format");
            Logging = ReadBool("Logging");
            Datasourcenoui = ReadBool("Datasourcenoui");
            DSAsk = ReadBool("DSAsk");
            Ask = ReadBool("Ask");
            ShowUI = ReadBool("ShowUI");
            AutoBrightness = ReadBool("AutoBrightness");
            brightnesssetup = ReadBool("brightnesssetup");
            Brightness = ReadInt("Brightness");
            Contrast = ReadInt("Contrast");
            DataSourceCompression = Read("DataSourceCompression");
            SkipIfBlank = ReadBool("SkipIfBlank");
            AutoCrop = ReadBool("AutoCrop");
            Invert = ReadBool("Invert");
            AutoRotation = ReadBool("AutoRotation");
            Threshold = ReadInt("Threshold");
            Quality = ReadInt("Quality");
            RawPageSizeName = Read("RawPageSizeName");
            ResolutionName = Read("ResolutionName");
            Vintasoft.Twain.PixelType color;
            // Names match case-insensitively, so "bw" gives BW; an empty or unknown name falls
            // back to RGB.
            Color = Enum.TryParse(Read("Color"), true, out color) ? color : Vintasoft.Twain.PixelType.RGB;
            duplexsetup = ReadBool("duplexsetup");
            duplex = ReadBool("duplex");
        }

        private string Read(string key)
        {
            // The ?? keeps a null away from the Trim calls in ReadBool and ReadInt.
            return ini.IniReadValue("scanoptions", key) ?? "";
        }

        private bool ReadBool(string key)
        {
            bool value;
            // Only "true" or "false", in any case, parse; "1" or "yes" give false, like a missing
            // key.
            return bool.TryParse(Read(key).Trim(), out value) && value;
        }

        private int ReadInt(string key)
        {
            int value;
            // A failed parse leaves value at 0, so "abc", "" and an overflowing "99999999999" all
            // read as 0, while "-5" reads as -5.
            int.TryParse(Read(key).Trim(), out value);
            return value;
        }
    }
}
