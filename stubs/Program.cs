// Stand-in for the vendor's installer, which the launcher carries as a resource, unpacks and
// starts. The real installer can't be had; this one installs nothing.
using System;

namespace InstallerStandIn
{
    public static class Program
    {
        public static int Main()
        {
            Console.WriteLine("Installer stand-in: nothing was installed.");
            return 0;
        }
    }
}
