namespace TSScanConsole
{
    public class ScanSnapEnums
    {
        /// <summary>
        /// The paper sizes offered for ScanSnap scans. The names are saved and shown as written.
        /// </summary>
        public enum SS_PaperSize
        {
            Automatic,
            A3,
            A4,
            A5,
            A6,
            B4,
            B5,
            B6,
            Postcard,
            BusinessCard,
            Letter,
            Legal
        }
    }
}
