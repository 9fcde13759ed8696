/*
 * Watches one registry key by building a text snapshot of its values every 200 ms and comparing it
 * with the previous snapshot. The constructor only stores the hive and path; polling begins when
 * Start is called. Handlers run on the polling thread, not on the thread that called Start.
 */
using System;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace TwainConsoleDemo
{
    /// <summary>
    /// Polls the values of one registry key on a background thread and raises RegChanged when they
    /// change.
    /// </summary>
    class RegistryMonitor
    {
        public event EventHandler RegChanged;

        private RegistryHive hive;
        private string subKey;

        public RegistryMonitor(RegistryHive registryHive, string subKey)
        {
            this.hive = registryHive;
            this.subKey = subKey;
        }

        public void Start()
        {
            // A background thread, so the process still ends when Main returns.
            Thread thread = new Thread(Monitor);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Monitor()
        {
            // The first snapshot is the baseline, so values present at start raise no event.
            string last = ReadValues();
            while (true)
            {
                Thread.Sleep(200);
                string current = ReadValues();
                // Any added, removed or changed value changes the string, and so does creating or
                // deleting the key when it holds values.
                if (current != last)
                {
                    last = current;
                    RegChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private string ReadValues()
        {
            StringBuilder values = new StringBuilder();
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey key = baseKey.OpenSubKey(subKey))
            {
                // A missing key gives an empty snapshot rather than an exception.
                if (key != null)
                {
                    foreach (string name in key.GetValueNames())
                    {
                        // Example: values A=1 and B=x give the snapshot "A=1\nB=x\n".
                        values.Append(name).Append('=').Append(key.GetValue(name)).Append('\n');
                    }
                }
            }
            return values.ToString();
        }
    }
}
