/*
 * Runs Installer1 as a setup host would and checks two things: the text each run appends to a
 * shared setup log in the temp folder, and the type library file beside the assembly. Install
 * should register with /tlb /codebase, and uninstall should unregister and delete that file.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Xunit;

namespace Obrenex.PACSConnector.Tests
{
    // Needs the regasm stand-in in Mono's runtime directory (the README's setup), so that no
    // warning box is shown.
    public class Installer1Tests
    {
        static readonly string SetupLog = Path.Combine(Path.GetTempPath(), "RadWhereConnectorSetup_custom.log");
        static readonly string TlbFile = Path.ChangeExtension(typeof(Installer1).Assembly.Location, ".tlb");

        // Does the setup host's part: sets Context from the arguments, runs the action and
        // returns what it added to the setup log.
        static string Run(bool install, params string[] arguments)
        {
            // The log only grows across runs, so its length beforehand marks where this run's text
            // starts; with no log yet the whole file is returned.
            long start = File.Exists(SetupLog) ? new FileInfo(SetupLog).Length : 0;
            Installer1 installer = new Installer1();
            installer.Context = new InstallContext(null, arguments);
            if (install)
            {
                installer.Install(new Hashtable());
            }
            else
            {
                installer.Uninstall(new Hashtable());
            }
            return File.ReadAllText(SetupLog).Substring((int)start);
        }

        [Fact]
        public void InstallLogsParametersAndRegistersWithTypeLibrary()
        {
            string log = Run(true, "ARCHITECTURE=x64", "TARGETDIR=/opt/pacs");

            Assert.Contains("Number of context parameters: 2", log);
            // InstallContext keeps parameters in a StringDictionary, which lowercases keys, so
            // ARCHITECTURE=x64 shows as architecture:x64.
            Assert.Contains("architecture:x64", log);
            Assert.Contains("targetdir:/opt/pacs", log);
            // The leading quote closes the quoted assembly path ahead of the options.
            Assert.Contains("\" /tlb /codebase", log);
            Assert.Contains("Return code: 0", log);
            Assert.Contains("exiting custom installer", log);
            Assert.Contains(typeof(LogWriterCOM).FullName, File.ReadAllLines(TlbFile));
        }

        [Fact]
        public void UninstallUnregistersAndDeletesTypeLibrary()
        {
            // Installs first so a type library exists for uninstall to remove.
            Run(true);
            Assert.True(File.Exists(TlbFile));
            string log = Run(false);

            Assert.Contains("\" /unregister /tlb", log);
            Assert.Contains("Return code: 0", log);
            Assert.Contains("Removing tlb file: " + TlbFile, log);
            Assert.False(File.Exists(TlbFile));
        }
    }
}
