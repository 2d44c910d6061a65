// Stand-in for the maker's updater, Updater.exe beside the plug-in: CoGwUpdate starts it with "-auto"
// and then closes the host. The real one downloads the new version and replaces the plug-in's files;
// this one only says that it was started and with which arguments.
using System;

namespace MelleRia.Updater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Updater started with arguments: " + string.Join(" ", args));
            return 0;
        }
    }
}
