/*
 * Version-check data: a code and message, plus DataInfo entries each holding a version number,
 * Characteristic text, package address and creation time as strings.
 */
using System.Collections.Generic;

namespace PRIVELIA.Model
{
    public class VersionInfo
    {
        public string CODE { get; set; }
        public string Message { get; set; }
        public List<DataInfo> Data { get; set; }
    }

    public class DataInfo
    {
        public string VersionNumber { get; set; }
        public string Characteristic { get; set; }
        public string InstallationPackageAddress { get; set; }
        public string CreateTime { get; set; }
    }
}
