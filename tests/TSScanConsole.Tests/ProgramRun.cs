/*
 * Gives each test its own HOME under the system temp folder, with a folder of scanner folders, a
 * pages folder, a tmp folder and the profile where the program keeps its ini files. Tests build
 * scanners and pages, write options and start the built program or a Harness scenario under mono
 * with that HOME. They then read the ini files and scanned images back, and Dispose removes the
 * whole HOME.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Ini;

namespace TSScanConsole.Tests
{
    /// <summary>
    /// A temporary HOME with a scanners folder, in which the built program runs as its client starts
    /// it: `mono TSScanConsole.exe job`, answers read from the profile's ini files.
    /// </summary>
    class ProgramRun : IDisposable
    {
        /// The test assembly where it was built (xunit runs a shadow copy of it).
        public static readonly string TestAssembly = new Uri(typeof(ProgramRun).Assembly.CodeBase).LocalPath;
        /// <summary>
        /// Four levels above the test assembly's folder, then build: where TSScanConsole.exe and
        /// ScanSnapManager.exe are started from.
        /// </summary>
        public static readonly string BuildDir = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(TestAssembly), "..", "..", "..", "..", "build"));

        /// <summary>
        /// A new GUID per instance, so each ProgramRun has its own profile, registry files and temp
        /// folder.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "tsscan-test-" + Guid.NewGuid().ToString("N"));
        public string Scanners { get { return Path.Combine(Home, "scanners"); } }
        public string Pages { get { return Path.Combine(Home, "pages"); } }
        /// <summary>
        /// Start removes XDG_CONFIG_HOME, so Mono puts the program's application data under
        /// HOME/.config, and the TSScan folder there holds the ini files read here.
        /// </summary>
        public string Profile { get { return Path.Combine(Home, ".config", "TSScan"); } }
        public string Temp { get { return Path.Combine(Home, "tmp"); } }
        public string Output = "";

        public ProgramRun()
        {
            Directory.CreateDirectory(Profile);
            Directory.CreateDirectory(Scanners);
            Directory.CreateDirectory(Temp);
        }

        /// <summary>A scanner folder: its page sizes, then one page per flag, true for a blank page.</summary>
        public void AddScanner(string name, string sizes, params bool[] blankPages)
        {
            string folder = Path.Combine(Scanners, name);
            Directory.CreateDirectory(folder);
            // pagesizes.txt takes one size per line, so "A4 USLetter" becomes two lines, A4 first.
            File.WriteAllText(Path.Combine(folder, "pagesizes.txt"), sizes.Replace(' ', '\n'));
            for (int i = 0; i < blankPages.Length; i++)
            {
                Page(Path.Combine(folder, "page" + i + ".png"), blankPages[i]);
            }
        }

        public static void Page(string path, bool blank)
        {
            // Creating the folder lets ScanSnapTests write into Pages, which the constructor
            // doesn't create.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bitmap = new Bitmap(200, 280))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                if (!blank)
                {
                    // A non-blank page is white with a 120 by 150 dark blue block; a blank one is
                    // plain white, 200 by 280.
                    g.FillRectangle(Brushes.DarkBlue, 40, 40, 120, 150);
                }
                bitmap.Save(path, path.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        /// <summary>ScanOptions.ini [scanoptions] entries given as "Key=Value".</summary>
        public void Options(params string[] entries)
        {
            IniFile ini = new IniFile(Path.Combine(Profile, "ScanOptions.ini"));
            foreach (string entry in entries)
            {
                // Each entry is split at =, giving the key and the value. Keys already in the ini
                // are overwritten and others are kept, so options build up over a test.
                ini.IniWriteValue("scanoptions", entry.Split('=')[0], entry.Split('=')[1]);
            }
        }

        public void Write(string file, string section, string key, string value)
        {
            new IniFile(Path.Combine(Profile, file)).IniWriteValue(section, key, value);
        }

        public string Read(string file, string section, string key)
        {
            return new IniFile(Path.Combine(Profile, file)).IniReadValue(section, key);
        }

        /// <summary>Chooses the engine as the README does: the ScanEngine value in Mono's registry file.</summary>
        public void Engine(string version)
        {
            // Mono keeps the CurrentUser registry as files under HOME/.mono/registry, so this sets
            // ScanEngine only for this run's HOME.
            string key = Path.Combine(Home, ".mono", "registry", "CurrentUser", "software", "quarorio", "tsscan");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values>\n<value name=\"ScanEngine\" type=\"string\">" + version + "</value>\n</values>\n");
        }

        /// <summary>The pages the program saved in its temp folders.</summary>
        public string[] ScannedFiles()
        {
            // Files in any subfolder of Temp count if their name starts with image in any case,
            // which lets a lowercase image01.pdf through; only names are returned, sorted.
            return Directory.GetFiles(Temp, "*", SearchOption.AllDirectories).Select(Path.GetFileName)
                .Where(f => f.ToLower().StartsWith("image")).OrderBy(f => f).ToArray();
        }

        public int Run(params string[] args)
        {
            return Start(Path.Combine(BuildDir, "TSScanConsole.exe"), args);
        }

        /// <summary>Runs a scenario of Harness.cs in a child process with this HOME.</summary>
        public int Harness(params string[] args)
        {
            return Start(TestAssembly, args);
        }

        public int Start(string exe, params string[] args)
        {
            // Every argument is wrapped in double quotes, so Beta? or a path with spaces stays one
            // argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            // TMPDIR makes Mono's temp path the run's Temp, where the scanned files land for
            // ScannedFiles.
            info.EnvironmentVariables["TMPDIR"] = Temp;
            // MONO_IOMAP=all makes Mono match file paths regardless of case and backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["TSSCAN_SCANNERS"] = Scanners;
            info.EnvironmentVariables["SCANSNAP_PAGES"] = Pages;
            using (Process process = Process.Start(info))
            {
                // Both streams are read before waiting, so a child that fills a pipe can't block
                // while the test waits for it to exit.
                var stdout = process.StandardOutput.ReadToEndAsync();
                var stderr = process.StandardError.ReadToEndAsync();
                // A run still going after two minutes is killed and the test fails with a
                // TimeoutException.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("No answer from " + exe + " " + string.Join(" ", args));
                }
                Output = stdout.Result + stderr.Result;
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            try
            {
                // An IOException is swallowed so a file still held open doesn't fail a test that
                // has passed.
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
