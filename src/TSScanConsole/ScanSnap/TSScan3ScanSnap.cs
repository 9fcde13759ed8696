namespace TSScanConsole.ScanSnap
{
    /// <summary>
    /// The engine 3 adapter: runs a ScanSnap scan in jpg, whose result run joins the pages into
    /// TSSnap.tiff in the profile folder.
    /// </summary>
    public class TSScan3ScanSnap
    {
        public void Scan(string[] args)
        {
            TwainConsoleDemo.ScanOptions options = new TwainConsoleDemo.ScanOptions();
            options.Format = "jpg";
            ScanSnapController.InitScan(options, true);
        }
    }
}
