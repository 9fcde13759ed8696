/*
 * Ticks or clears the client settings dialog's checkbox through Harness, saves it, and checks the
 * effect on logging. With it on, LogSettings.ini holds Enabled=True and a savescanners run writes
 * "Add scanner: Alpha" to LogSettings.log. With it off, that run leaves no log at all.
 */
using System.IO;
using Ini;
using Xunit;

namespace TSScanConsole.Tests
{
    public class ClientSettingsTests
    {
        [Fact]
        public void DialogTurnsLoggingOnAndOff()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // The harness runs the program's code from its own folder, where LogSettings keeps its ini.
                string folder = Path.GetDirectoryName(ProgramRun.TestAssembly);
                string log = Path.Combine(folder, "LogSettings.log");
                run.AddScanner("Alpha", "A4", false);

                run.Harness("click", "Save", "True", "clientsettings");
                Assert.Equal("True", new IniFile(Path.Combine(folder, "LogSettings.ini")).IniReadValue("Log", "Enabled"));
                // Deleting the log first means its content, or its absence, comes from the next
                // run alone.
                File.Delete(log);
                run.Harness("savescanners");
                Assert.Contains("Add scanner: Alpha", File.ReadAllText(log));

                run.Harness("click", "Save", "False", "clientsettings");
                File.Delete(log);
                run.Harness("savescanners");
                Assert.False(File.Exists(log));
            }
        }
    }
}
