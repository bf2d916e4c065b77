// Example: does the installer host's part for SteupDll. Windows Installer and InstallUtil are
// not here, and Mono's installutil gives the installer no context and passes no parameters.
// InstallHost.exe <LogicDir>   installs (no argument: LogicDir stays unset)
// InstallHost.exe /u           uninstalls
using System;
using System.Collections;
using System.Configuration.Install;
using SteupDll;

namespace InstallHost
{
    class Program
    {
        static int Main(string[] args)
        {
            Installer1 installer = new Installer1();
            installer.Context = new InstallContext();
            if (args.Length > 0 && args[0] == "/u")
            {
                installer.Uninstall(null);
                Console.WriteLine("Uninstall completed");
                return 0;
            }
            if (args.Length > 0)
                installer.Context.Parameters["LogicDir"] = args[0];

            Hashtable state = new Hashtable();
            try
            {
                installer.Install(state);
            }
            catch (Exception e)
            {
                installer.Rollback(state);
                Console.WriteLine("Rollback completed: " + e.Message);
                return 1;
            }
            installer.Commit(state);
            Console.WriteLine("Install completed");
            return 0;
        }
    }
}
