/*
 * Registers this assembly for COM with regasm during setup and unregisters it on uninstall.
 * Install and Uninstall each log the context parameters, then store ARCHITECTURE in _architecture
 * before calling Regasm, which reads that field to choose the 32 or 64-bit tool. Log appends all
 * steps to one temp-folder file, and exceptions end as a warning box rather than a failed setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Obrenex.PACSConnector
{
    [RunInstaller(true)]
    public class Installer1 : System.Configuration.Install.Installer
    {
        string _logFile = Path.Combine(Path.GetTempPath(), "RadWhereConnectorSetup_custom.log");
        /// <summary>
        /// Set from the ARCHITECTURE context parameter; only the exact value "x64" switches to the
        /// 64-bit tool, and a missing parameter leaves it null, keeping the runtime-directory
        /// regasm.
        /// </summary>
        string _architecture;
        private IContainer components;

        public Installer1()
        {
            InitializeComponent();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            try
            {
                Log("In RADWHERECOM customer installer. Number of context parameters: " + Context.Parameters.Count);
                foreach (System.Collections.DictionaryEntry de in Context.Parameters)
                {
                    Log(de.Key + ":" + de.Value);
                }
                _architecture = Context.Parameters["ARCHITECTURE"];
                // Base installers run before registration; an exception here or below is caught,
                // so setup continues after a warning instead of rolling back.
                base.Install(stateSaver);

                Regasm("/tlb /codebase");
                Log("exiting custom installer");
            }
            catch (Exception e)
            {
                Log("Exception occurred in RadWhereCOM custom installer:\r\n" + e.ToString());
                System.Windows.Forms.MessageBox.Show("Warning: An error occurred performing custom actions. Notify Nuance support. Details:\r\n" + e.ToString());
            }
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            try
            {
                Log("In RADWHERECOM customer installer. Number of context parameters: " + Context.Parameters.Count);
                foreach (System.Collections.DictionaryEntry de in Context.Parameters)
                {
                    Log(de.Key + ":" + de.Value);
                }
                _architecture = Context.Parameters["ARCHITECTURE"];

                Log("In RadWhereCOM custom un-installer. Unregistering component...");
                // Unregistration runs before the .tlb file is deleted below.
                Regasm("/unregister /tlb");

                // Derives the type library path from the assembly path, e.g. Connector.dll becomes
                // Connector.tlb in the same folder; Replace changes every ".dll" in the path,
                // folder names included.
                string tlbFile = this.GetType().Assembly.Location.Replace(".dll", ".tlb");
                Log("Removing tlb file: " + tlbFile);
                File.Delete(tlbFile);
                base.Uninstall(savedState);
                Log("exiting custom installer");
            }
            catch (Exception e)
            {
                Log("Exception occurred in RadWhereCOM custom installer:\r\n" + e.ToString());
                System.Windows.Forms.MessageBox.Show("Warning: An error occurred performing custom actions. Notify Nuance support. Details:\r\n" + e.ToString());
            }
        }

        private void Regasm(string options)
        {
            try
            {
                Process p = new Process();
                // GetRuntimeDirectory points at the runtime of the current process, so a 32-bit
                // setup host yields the 32-bit regasm.
                p.StartInfo.FileName = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), @"regasm.exe");
                // The Contains check leaves a path that is already 64-bit alone; Replace swaps
                // every "Framework" occurrence in the path.
                if (_architecture == "x64" && !p.StartInfo.FileName.Contains("Framework64"))
                {
                    // force use of 64-bit regasm since current process might be 32-bit
                    p.StartInfo.FileName = p.StartInfo.FileName.Replace("Framework", "Framework64");
                }

                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.Arguments = " \"" + this.GetType().Assembly.Location + "\" " + options;
                Log(String.Format("StartInfo.FileName: {0}", p.StartInfo.FileName));
                Log(String.Format("StartInfo.Arguments: {0}", p.StartInfo.Arguments));
                p.Start();
                // Reading all output before WaitForExit keeps regasm from blocking on a full
                // output pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // A nonzero exit code is only logged, not raised, so a failed registration does
                // not throw here.
                Log(String.Format("Regasm.exe {0}...\r\nReturn code: {1}\r\n{2}",
                    p.StartInfo.Arguments, p.ExitCode, output));
            }
            catch (Exception e)
            {
                Log("Exception occurred registering RadWhereCOM:\r\n" + e.ToString());
                System.Windows.Forms.MessageBox.Show("WARNING: an exception occurred registering RadWhereCOM:\r\n" + e.ToString());
            }
        }

        private void Log(string text)
        {
            try
            {
                // Each entry gets the local short date and time; any write failure is swallowed so
                // logging cannot abort setup.
                File.AppendAllText(_logFile, String.Format("{0} {1}\t{2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString(), text + "\r\n"));
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
