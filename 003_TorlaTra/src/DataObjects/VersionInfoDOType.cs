/*
 * Holds one plug-in's version details as settable strings: name, identifier, installed and
 * available versions, minimum framework version and message.
 */
using System;

namespace TorlaTra.DataObjects
{
    class VersionInfoDOType
    {
        public String PlugIn { get; set; }
        public String InstalledVersion { get; set; }
        public String AvailableVersion { get; set; }
        public String FrameworkMinVersionRequired { get; set; }
        public String Message { get; set; }
        public String PlugInGUID { get; set; }
    }
}
