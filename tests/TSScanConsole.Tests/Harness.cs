using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TwainConsoleDemo;
using TWUIFramework.Controls;

namespace TSScanConsole.Tests
{
    /// <summary>
    /// Entry point of the test assembly when ProgramRun.Harness starts it in a child process: runs
    /// Program.Main in-process (Mono's registry is per process, and dialogs need someone to click).
    /// "cancel value|delete": a scan that the TwainCancel key cancels after its first page starts (a
    /// value set, or the key, holding a value from the start, deleted);
    /// "click TEXT [CHECKED] ARGS…": Main(ARGS) with the button TEXT of the first dialog clicked
    /// (its checkbox set to CHECKED first). Anything else goes to Main as it is.
    /// </summary>
    static class Harness
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args[0] == "cancel")
            {
                const string cancelKey = "Software\\QuaroRio\\TSScan\\TwainCancel";
                bool delete = args[1] == "delete";
                if (delete)
                {
                    Registry.CurrentUser.CreateSubKey(cancelKey).SetValue("Cancel", "0");
                }
                Thread watcher = new Thread(() =>
                {
                    while (Program.device == null)
                    {
                        Thread.Sleep(5);
                    }
                    bool sent = false;
                    Program.device.ImageAcquiringProgress += (sender, e) =>
                    {
                        if (!sent)
                        {
                            sent = true;
                            if (delete)
                            {
                                Registry.CurrentUser.DeleteSubKeyTree(cancelKey);
                            }
                            else
                            {
                                Registry.CurrentUser.OpenSubKey(cancelKey, true).SetValue("Cancel", "1");
                            }
                            Thread.Sleep(1500);
                        }
                    };
                });
                watcher.IsBackground = true;
                watcher.Start();
                args = new[] { "scan" };
            }
            else if (args[0] == "click")
            {
                string button = args[1];
                bool? check = args[2] == "True" || args[2] == "False" ? bool.Parse(args[2]) : (bool?)null;
                args = args.Skip(check == null ? 2 : 3).ToArray();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 300;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        timer.Stop();
                        if (check != null)
                        {
                            Find<TwCheckBox>(form, null).Value = check.Value;
                        }
                        Find<Button>(form, button).PerformClick();
                        return;
                    }
                };
                timer.Start();
            }
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        public static T Find<T>(Control parent, string text) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                T found = control as T;
                if (found == null || (text != null && found.Text != text))
                {
                    found = Find<T>(control, text);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
