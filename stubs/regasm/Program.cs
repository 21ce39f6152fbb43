/*
 * Stand-in for the .NET Framework's regasm.exe, which Mono lacks; it writes no registry.
 * Takes the assembly path and options as Installer1 passes them ("path" /tlb /codebase, or
 * "path" /unregister /tlb), finds the assembly's public classes visible to COM and prints them;
 * with /tlb and without /unregister it writes a type library file beside the assembly listing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Regasm
{
    class Program
    {
        static int Main(string[] args)
        {
            string assemblyPath = Path.GetFullPath(args[0]);
            bool unregister = Array.IndexOf(args, "/unregister") >= 0;
            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            List<string> classes = new List<string>();
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type.IsClass && IsComVisible(type))
                {
                    classes.Add(type.FullName);
                    Console.WriteLine(String.Format("{0} {1}", unregister ? "Unregistered" : "Registered", type.FullName));
                }
            }
            if (!unregister && Array.IndexOf(args, "/tlb") >= 0)
            {
                string tlbFile = Path.ChangeExtension(assemblyPath, ".tlb");
                File.WriteAllLines(tlbFile, classes);
                Console.WriteLine(String.Format("Type library written: {0}", tlbFile));
            }
            return 0;
        }

        // Marshal.IsTypeVisibleFromCom is not implemented on Mono: the class's ComVisibleAttribute
        // decides, else the assembly's, and a type is visible when neither says.
        static bool IsComVisible(Type type)
        {
            ComVisibleAttribute attribute = (ComVisibleAttribute)Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute), false)
                ?? (ComVisibleAttribute)Attribute.GetCustomAttribute(type.Assembly, typeof(ComVisibleAttribute));
            return attribute == null || attribute.Value;
        }
    }
}
