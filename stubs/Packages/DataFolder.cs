// Stand-in helper: the phone's app data folder (Environment Personal), where the stand-ins of the
// outside packages keep what the real packages keep on the phone.
using System;
using System.IO;

namespace Stubs
{
    public static class DataFolder
    {
        public static string Path => Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

        public static string File(string name)
        {
            return System.IO.Path.Combine(Path, name);
        }
    }
}
