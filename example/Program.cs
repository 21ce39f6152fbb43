/*
 * Example program. "log NAME FOLDER MESSAGE..." drives LogWriterCOM as a COM client would;
 * "install [NAME=VALUE...]" and "uninstall [NAME=VALUE...]" do the setup host's part for Installer1:
 * create it, set its Context from the arguments and call Install or Uninstall.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;

namespace Obrenex.PACSConnector.Example
{
    class Program
    {
        static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            if (command == "log" && args.Length >= 3)
            {
                try
                {
                    LogWriterCOM writer = new LogWriterCOM();
                    writer.Initialize(args[1], args[2], 0);
                    foreach (string message in args.Skip(3))
                    {
                        writer.Log(0, message);
                    }
                    return 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return 1;
                }
            }
            if (command == "install" || command == "uninstall")
            {
                Installer1 installer = new Installer1();
                installer.Context = new InstallContext(null, args.Skip(1).ToArray());
                if (command == "install")
                {
                    installer.Install(new Hashtable());
                }
                else
                {
                    installer.Uninstall(new Hashtable());
                }
                return 0;
            }
            Console.WriteLine("usage: log NAME FOLDER MESSAGE... | install [NAME=VALUE...] | uninstall [NAME=VALUE...]");
            return 2;
        }
    }
}
