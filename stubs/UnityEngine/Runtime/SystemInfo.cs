// Plain stand-in for the Unity engine written for this project: the device, as this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_id;

        // Stable per machine: a hash of /etc/machine-id, or of the machine and user names.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    string seed = null;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                            seed = File.ReadAllText("/etc/machine-id").Trim();
                    }
                    catch (IOException)
                    {
                    }
                    if (string.IsNullOrEmpty(seed))
                        seed = Environment.MachineName + "/" + Environment.UserName;
                    using (var sha = SHA1.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("unity-standin:" + seed));
                        var sb = new StringBuilder();
                        foreach (var b in hash)
                            sb.Append(b.ToString("x2"));
                        s_id = sb.ToString();
                    }
                }
                return s_id;
            }
        }

        public static string deviceModel
        {
            // A fixed text here; Unity's gives the device's model name.
            get { return "Plain .NET stand-in"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        // In megabytes.
        public static int systemMemorySize
        {
            // Counts memory available to the .NET garbage collector, where Unity's gives the
            // system's physical memory.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
