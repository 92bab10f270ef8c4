// Stand-in for the program's wrapper of Windows' Native Wifi API (wlanapi.dll), which is
// Windows-only and not served: only the types that src/Model/WIFISSID.cs names, empty.
namespace PRIVELIA
{
    public class Wlan
    {
        public struct Dot11Ssid
        {
        }

        public enum Dot11AuthAlgorithm
        {
        }
    }

    public class WlanClient
    {
        public class WlanInterface
        {
        }
    }
}
