/*
 * Plain data holders: DeviceModel is one light's stored record, with flags kept as "1"/"0"
 * strings, and IpModel pairs an IPAddress with its text form.
 */
namespace PRIVELIA.Model
{
    public class DeviceModel
    {
        public string sort { get; set; }
        public string id { get; set; }
        public string isConnect { get; set; }
        public string ip { get; set; }
        /// <summary>
        /// Parsed with DateTime.Parse by the socket handler; a device is listed only when this is
        /// at most 10 seconds old.
        /// </summary>
        public string lastTime { get; set; }
        public string connectTime { get; set; }
        public string isOpen { get; set; }
        public string isShrink { get; set; }
        /// <summary>
        /// Holds one hundredth of the colour temperature sent to socket clients, for example 45 for
        /// 4500.
        /// </summary>
        public int? LastTemperature { get; set; }
        public int? LastLight { get; set; }
        public string IsDel { get; set; }

        public string Mac { get; set; }

        public string ReName { get; set; }

        public string isGroupLink { get; set; }
        public string isWifi { get; set; }

        public string LastDevice { get; set; }

        public string LocalIp { get; set; }

        /// <summary>
        /// The socket handler sets this to "1" on every settings change it passes to UpdateInfo.
        /// </summary>
        public string SynDevice { get; set; }
        
    }

    public class IpModel
    {
        public System.Net.IPAddress ip { get; set; }
        public string IPtext { get; set; }
    }
}
