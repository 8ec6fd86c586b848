using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace TorlaTra.Utilities
{
    /// <summary>
    /// What .NET reports about the machine the program runs on: shown by SystemInfoDLG, written into
    /// error reports and sent as the hardware information at start.
    /// </summary>
    internal static class SystemInfo
    {
        internal static IDictionary<string, string> GetSystemInfo()
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("Machine Name", Environment.MachineName);
            info.Add("User Name", Environment.UserName);
            info.Add("Operating System", RuntimeInformation.OSDescription);
            info.Add("OS Version", Environment.OSVersion.VersionString);
            info.Add("OS Architecture", RuntimeInformation.OSArchitecture.ToString());
            info.Add("64-bit Operating System", Environment.Is64BitOperatingSystem.ToString());
            info.Add("Processor Count", Environment.ProcessorCount.ToString());
            info.Add("Process Architecture", RuntimeInformation.ProcessArchitecture.ToString());
            info.Add("Memory (MB)", (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)).ToString());
            info.Add(".NET Version", RuntimeInformation.FrameworkDescription);
            info.Add("Culture", CultureInfo.CurrentCulture.Name);
            info.Add("System Directory", Environment.SystemDirectory);
            return info;
        }

        /// <summary>
        /// One "Name: Value" line per entry of GetSystemInfo.
        /// </summary>
        internal static string GetSystemInfoAsString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in GetSystemInfo())
            {
                sb.AppendLine(pair.Key + ": " + pair.Value);
            }
            return sb.ToString();
        }
    }
}
