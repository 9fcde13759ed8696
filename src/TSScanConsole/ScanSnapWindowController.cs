/*
 * Watches on a background thread for a ScanSnap message dialog or a ScanSnap Home window that
 * belongs to the same process as a given main window. StartListening records that window and
 * starts a polling loop. Every 100 ms the loop checks one top-level window of the dialog class.
 * When a matching title appears, it sets DialogShown and stops. Running is the one stop signal
 * shared between caller and thread. StopListening clears it, and the loop exits at its next check
 * without the caller waiting for the thread to end.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace TSScanConsole
{
    class ScanSnapWindowController
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, IntPtr lpszWindow);

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        internal static IntPtr MainWindowHwnd { get; private set; }

        internal static Thread WindowThread { get; private set; }
        public static bool DialogShown { get; private set; }

        public static bool Running { get; private set; }

        /// <summary>
        /// Resets DialogShown and sets Running before the thread starts, so an earlier run's
        /// DialogShown does not carry over and a StopListening that comes first is kept.
        /// </summary>
        internal static void StartListening(IntPtr hWnd)
        {
            DialogShown = false;
            Running = true;
            MainWindowHwnd = hWnd;
            WindowThread = new Thread(Start);
            WindowThread.Start();
        }

        private static void Start()
        {
            try
            {
                DialogShown = false;
                IntPtr possibleWindow = IntPtr.Zero;

                while (Running)
                {
                    // Passing the previous result as hwndChildAfter steps through top-level
                    // windows of the standard dialog class, one per pass. After the last one, the
                    // call returns zero, so the next pass starts again from the first.
                    possibleWindow = FindWindowEx(IntPtr.Zero, possibleWindow, "#32770", IntPtr.Zero);
                    uint dialogProcessId = 1;
                    uint mainProcessId = 0;
                    GetWindowThreadProcessId(possibleWindow, out dialogProcessId);
                    GetWindowThreadProcessId(MainWindowHwnd, out mainProcessId);
                    // Only dialogs owned by the same process as MainWindowHwnd are considered, so
                    // windows with the same titles in other programs are ignored.
                    if (dialogProcessId == mainProcessId)
                    {
                        string windowTitle = GetWindowTitle(possibleWindow);
                        TWLogging.TWLog.Instance.Debug("Found dialog: dialog PID: " + dialogProcessId + ", mainProcessID: " + mainProcessId + ", handle: " + possibleWindow + ", window title: " + windowTitle, TWLogging.LogLevel.INFO, true);
                        if (windowTitle.Contains("ScanSnap Manager - Message"))
                        {
                            DialogShown = true;
                            Running = false;
                            break;
                        }
                        else if (windowTitle.Equals("ScanSnap Home"))
                        {
                            DialogShown = true;
                            Running = false;
                            break;
                        }
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception e)
            {
                // Any failure ends the thread with DialogShown still false, and the failure is
                // only logged.
                TWLogging.TWLog.Instance.Debug("Dialog thread exception:  " + e.Message, TWLogging.LogLevel.INFO, true);
            }
        }

        private static string GetWindowTitle(IntPtr hWnd)
        {
            // GetWindowText counts the terminating null in nMaxCount, so doubling the reported
            // length leaves room for the whole title.
            StringBuilder stringBuilder = new StringBuilder(GetWindowTextLength(hWnd) * 2);
            GetWindowText(hWnd, stringBuilder, stringBuilder.Capacity);
            return stringBuilder.ToString();
        }

        internal static void StopListening()
        {
            try
            {
                Running = false;
            }
            catch(Exception e)
            {
                TWLogging.TWLog.Instance.Debug("Stop dialog thread exception:  " + e.Message, TWLogging.LogLevel.INFO, true);
            }
        }
    }
}
