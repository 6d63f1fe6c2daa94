/*
 * Adds or deletes an inbound Windows firewall allow rule by starting netsh.exe with elevation
 * requested. Main takes a rule name and an executable file name, and resolves the file against the
 * entry assembly's directory. A third argument "/u" deletes the rule by name instead. Both helpers
 * reject input containing a double quote, do not wait for netsh, and swallow every exception, so
 * failures go unreported.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace FirewallTool
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length >= 2)
            {
                var exceptionName = args[0];
                var exeFileName = args[1];
                var path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), exeFileName);

                // Only an exact third argument "/u" removes the rule. Any other third value, or
                // more than three arguments, adds the rule.
                if (args.Length == 3 && args[2] == "/u")
                {
                    RemoveFirewallException(exceptionName);
                    return;
                }

                AddFirewallException(exceptionName, path);
                return;
            }
            Console.WriteLine("Usage:\n FirewallTool.exe FirewallExceptionName ExeFileName [/u]");
        }

        private static void AddFirewallException(string exceptionName, string path)
        {
            try
            {
                // A double quote would end the quoted netsh value early, so such input is dropped
                // silently.
                if (exceptionName.IndexOf('"') >= 0 || path.IndexOf('"') >= 0)
                {
                    return;
                }
                var cmdArguments = string.Format("advfirewall firewall add rule name=\"{0}\" dir=in action=allow program=\"{1}\"" ,exceptionName, path);
                // The "runas" verb takes effect only with shell execution, which is enabled here
                // only on Windows.
                var cmdStartInfo = new ProcessStartInfo("netsh.exe", cmdArguments)
                {
                    CreateNoWindow = true, UseShellExecute = OperatingSystem.IsWindows(), Verb = "runas"
                };
                Process.Start(cmdStartInfo);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private static void RemoveFirewallException(string exceptionName)
        {
            try
            {
                if (exceptionName.IndexOf('"') >= 0)
                {
                    return;
                }
                string cmdArguments = string.Format("advfirewall firewall delete rule name=\"{0}\"", exceptionName);
                var processInfo = new ProcessStartInfo("netsh.exe", cmdArguments)
                {
                    CreateNoWindow = true, UseShellExecute = OperatingSystem.IsWindows(), Verb = "runas" 
                };
                Process.Start(processInfo);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
