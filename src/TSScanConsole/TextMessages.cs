namespace TSScanConsole
{
    /// <summary>
    /// The translatable texts the dialogs show (named by the forms' TwLanguageComponent).
    /// </summary>
    public static class TextMessages
    {
        public static string BWNotSupported = "Black & white is not supported for this format. Would you like to switch to Gray?";
    }
}
