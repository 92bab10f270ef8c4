/*
 * Describes one wireless network: SSID, default authentication and cipher, whether it can be
 * connected and why not, signal quality, security, its WlanInterface and connection state.
 */
namespace PRIVELIA.Model
{
    public class WIFISSID
    {
        public string profileNames;
        public string Mac { get; set; }

        public Wlan.Dot11Ssid SSID;

        public Wlan.Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
        public string dot11DefaultCipherAlgorithm = "";

        /// <summary>
        /// Defaults to connectable with an empty reason and zero quality until these are filled in.
        /// </summary>
        public bool networkConnectable = true;
        public string wlanNotConnectableReason = "";
        public int wlanSignalQuality = 0;
        public bool securityEnabled;

        public WlanClient.WlanInterface wlanInterface = null;

        public bool connected = false;

    }
}
