/*
 * Shapes of the JSON-RPC 2.0 messages exchanged over the local WebSocket: SteamDeckData is the
 * parsed incoming message, and most other classes are serialized replies or notifications.
 * Nullable members let fields that are absent from a request stay null, so a settings change
 * touches only the values the request supplies.
 */
using System.Collections.Generic;

namespace PRIVELIA.Model
{
    public class SteamDeckData
    {
        public string jsonrpc { get; set; }
        public int? id { get; set; }
        public string method { get; set; }
        public SteamDeckDataResult result { get; set; }

        /// <summary>
        /// For device requests the handler reads deviceID and lights from here; when this is
        /// missing, those requests throw.
        /// </summary>
        public SteamDeckDataParams Params { get; set; }

    }
    /// <summary>
    /// Reply body for getDevices; id echoes the request id.
    /// </summary>
    public class getDevicesDataList
    {
        public int? id { get; set; }
        public string jsonrpc { get; set; }
        public List<DeviceResult> result { get; set; }
    }
    public class DeviceResult
    {
        public string deviceID { get; set; }
        public string name { get; set; }
        public int type { get; set; }
    }
    public class SteamDeckDataResult
    {
        public string deviceID { get; set; }
        public string appID { get; set; }
        public int? build { get; set; }
        public int? interfaceRevision { get; set; }
        public string name { get; set; }
        public string version { get; set; }
        public int type { get; set; }
        public SteamDeckDataBattery battery { get; set; }
        public SteamDeckDataLights lights { get; set; }

    }
    /// <summary>
    /// Request parameters; name and type are not read by the socket handler.
    /// </summary>
    public class SteamDeckDataParams
    {
        public string deviceID { get; set; }

        public string name { get; set; }
        public int type { get; set; }
        public SteamDeckDataLights lights { get; set; }

    }
    public class SteamDeckDataBattery
    {
        public int? bypassMode { get; set; }
        public int? connectedToPowerSupply { get; set; }
        public int? level { get; set; }
    }
    /// <summary>
    /// Wire values: temperature is the stored LastTemperature times 100, and a null on in a request
    /// leaves the on/off state unchanged.
    /// </summary>
    public class SteamDeckDataLights
    {
        public int? brightness { get; set; }
        public int? hue { get; set; }
        public bool? on { get; set; }
        public int? saturation { get; set; }
        public int? temperature { get; set; }
        public int? temperatureMax { get; set; }
        public int? temperatureMin { get; set; }
    }

    public class getApplicationInfo
    {
        public int? id { get; set; }
        public string jsonrpc { get; set; }
        public getApplicationInfoResult result { get; set; }

    }
    public class getApplicationInfoResult
    {
        public string appID { get; set; }
        public int? build { get; set; }
        public int? interfaceRevision { get; set; }
        public string name { get; set; }
        public string version { get; set; }
    }

    public class getDeviceConfigurationData
    {
        public string jsonrpc { get; set; }
        public int? id { get; set; }
        public getDeviceConfigurationResult result { get; set; }
    }
    /// <summary>
    /// Shared by the getDeviceConfiguration reply and the deviceConfigurationChanged notification,
    /// so both carry the same body.
    /// </summary>
    public class getDeviceConfigurationResult
    {
        public string deviceID { get; set; }
        public SteamDeckDataBattery battery { get; set; }
        public SteamDeckDataLights lights { get; set; }

    }

    public class SteamDeckDataClosing
    {
        public string jsonrpc { get; set; }
        public string method { get; set; }

    }

    public class DeviceSwitch
    {
        public string jsonrpc { get; set; }
        public string method { get; set; }

        public DeviceSwitchParams Params { get; set; }
    }
    public class DeviceSwitchParams
    {
        public string deviceID { get; set; }
        public string name { get; set; }
        public int type { get; set; }
    }


    /// <summary>
    /// Notification message: it has a method but no id, so clients do not answer it; its Params
    /// property is sent as params because Send renames it.
    /// </summary>
    public class SteamDeckInfo
    {
        public string jsonrpc { get; set; }
        public string method { get; set; }

        public getDeviceConfigurationResult Params { get; set; }
    }
}
