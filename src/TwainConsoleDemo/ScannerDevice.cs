namespace TwainConsoleDemo
{
    /// <summary>
    /// Applies the scan options to the opened Program.device.
    /// </summary>
    class ScannerDevice
    {
        public static void InitSettings()
        {
            ScanOptions options = new ScanOptions();

            Program.device.ShowUI = options.ShowUI;
            Program.device.PixelType = options.Color;

            // Duplex is changed only when the client asked to set it up.
            if (options.duplexsetup)
            {
                Program.device.DuplexEnabled = options.duplex;
            }
        }
    }
}
