using Ini;

namespace TwainConsoleDemo
{
    /// <summary>
    /// Writes the supported page sizes of Program.device to caps.ini under
    /// CAPS/ICAP_SUPPORTEDSIZES.
    /// </summary>
    class SaveCaps
    {
        ///Save caps in external file
        public static void SaveCapsInFile()
        {
            IniFile CapsIni = new IniFile(Functions.profilelocation("") + "caps.ini");

            //Make a string with all Pagesizes from a scanner
            string pagesizestring = string.Empty;

            // Every size ends with ';', and the current one gets ":True", for example
            // "<current>:True;<other>;".
            foreach (Vintasoft.Twain.PageSize ps in Program.device.GetSupportedPageSizes())
            {
                if (Program.device.PageSize == ps)
                {
                    pagesizestring = pagesizestring + ps.ToString() + ":True" + ";";
                }
                else
                {
                    pagesizestring = pagesizestring + ps.ToString() + ";";
                }
            }

            //Save them to ini
            CapsIni.IniWriteValue("CAPS", "ICAP_SUPPORTEDSIZES", pagesizestring);
        }
    }
}
