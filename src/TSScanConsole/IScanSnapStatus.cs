namespace TSScanConsole
{
    /// <summary>
    /// Writes the result of a finished ScanSnap scan for the client.
    /// </summary>
    interface IScanSnapStatus
    {
        void GenerateStatus();
    }
}
