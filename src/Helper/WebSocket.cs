/*
 * Runs a loopback WebSocket server that answers JSON-RPC 2.0 requests from a client app for
 * application info, the device list, and per-device light settings, using device records loaded
 * through XmlMethod. Each incoming message reloads the device models, keeps only devices seen in
 * the last 10 seconds, deserializes the text into SteamDeckData and branches on its method. A
 * settings change is written back through UpdateInfo, answered to the sender, and then broadcast
 * as a deviceConfigurationChanged notification through Send to every connection in the shared list
 * that the open and close handlers maintain. DeckMacList and a per-server list track listed
 * devices, and DeckConnect is set to "1" once none remain to be queried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Fleck;
using PRIVELIA.Helper.Net;
using PRIVELIA.Model;


namespace PRIVELIA.Helper
{
    /// <summary>
    /// Only WebStart creates the server; the Send overloads reach whatever connections it has
    /// registered, so they send nothing until WebStart has run and a client has connected.
    /// </summary>
    public class WebSocket
    {
        /// <summary>
        /// Shared by every connection's handlers and by Send; each access is made under a lock on
        /// this list because Fleck raises open, close and message events on its own threads.
        /// </summary>
        private static List<IWebSocketConnection> allSockets = new List<IWebSocketConnection>();

        /// <summary>
        /// Device IDs from the latest getDevices reply; each such request replaces the whole list,
        /// whichever connection sent it.
        /// </summary>
        public static List<string> DeckMacList = new List<string>();

        private  bool flag = true;
        /// <summary>
        /// Starts the server and wires the handlers for each connection; the handlers run later,
        /// once per event, while this method returns after Start.
        /// </summary>
        public void WebStart()
        {
           
            // Declared once per server, so every connection's handlers share this one list:
            // getDevices refills it, and getDeviceConfiguration removes IDs from it.
            List<string> maclist = new List<string>();
            FleckLog.Level = LogLevel.Debug;
            // Replaces the static list, dropping connections registered by any earlier call.
            allSockets = new List<IWebSocketConnection>();
            var server = new WebSocketServer("ws://127.0.0.1:1806/", true);
            server.Start(socket =>
            {
                socket.OnOpen = () =>
                {
                    lock (allSockets) allSockets.Add(socket);
                };
                socket.OnClose = () =>
                {
                    lock (allSockets) allSockets.Remove(socket);
                };
                socket.OnMessage = message =>
                {
                    try
                    {

                        // The device list is read again for every message, so each reply reflects
                        // the stored data at that moment.
                        XmlMethod op = new XmlMethod();
                        // getDeviceModel is called up to four times in total, stopping at the
                        // first result that is not null.
                        List<PRIVELIA.Model.DeviceModel> DeviceData = op.getDeviceModel("1");
                        if (DeviceData == null)
                        {
                            DeviceData = op.getDeviceModel("1");
                            if (DeviceData == null)
                            {
                                DeviceData = op.getDeviceModel("1");
                                if (DeviceData == null)
                                {
                                    DeviceData = op.getDeviceModel("1");
                                }
                            }
                        }

                         //写入灯的时间 必须在10秒之内
                        var timeout = DateTime.Now.AddSeconds(-10);
                        // Every device's lastTime must parse as a date; a value that does not
                        // parse throws, and the catch below answers with an error text instead of
                        // a reply.
                        var devicelist = DeviceData.Where(p => DateTime.Parse(p.lastTime) >= timeout).ToList();


                        // Any exception from here on, such as a missing Params on a device
                        // request, ends up in the catch block below.
                        SteamDeckData request = Json.ToObject<SteamDeckData>(message);

                        //当引用程序让服务器发送数据以初始化与服务器的连接时使用
                        if (request.method== "getApplicationInfo")
                        {

                            // Only the version comes from settings; the rest of the application
                            // info is fixed.
                            string CurrentVersion = PRIVELIA.Helper.ConfigSettings.ReadSetting("Version");

                            getApplicationInfo response = new getApplicationInfo()
                            {
                                id = request.id,
                                jsonrpc = "2.0"
                            };

                            getApplicationInfoResult result = new getApplicationInfoResult()
                            {
                                appID = "eccw",
                                build = 897,
                                interfaceRevision = 1,
                                name = "Fenvavio Live",
                                version = CurrentVersion

                            };

                            response.result = result;

                            string responseStr = Json.ToJson(response);
                            socket.Send(responseStr);
                        }

                        //当引用程序被要求列出服务器上可访问的设备时使用
                        else if (request.method == "getDevices")
                        {
                            // Reply to getDevices: one entry per recently seen device, echoing the
                            // request id.
                            getDevicesDataList response=new getDevicesDataList()
                            {
                                id = request.id,
                                jsonrpc = "2.0"
                            };
                            List<DeviceResult> result = new List<DeviceResult>();
                            foreach (var item in devicelist)
                            {
                                // The display name falls back to the device id when ReName is
                                // null, empty or whitespace; the MAC address serves as the
                                // deviceID for every later request.
                                DeviceResult xx = new DeviceResult()
                                {
                                    deviceID = item.Mac,
                                    name = string.IsNullOrWhiteSpace(item.ReName) ? item.id : item.ReName,
                                    type=200

                                };
                                result.Add(xx);
                            }
                            
                           
                            response.result = result;
                           
                            string responseStr = Json.ToJson(response);
                            socket.Send(responseStr);

                            // Resets the IDs still waiting for getDeviceConfiguration; for
                            // example, listing devices A and B gives [A, B].
                            maclist = result.Select(p => p.deviceID).ToList();

                            DeckMacList = result.Select(p => p.deviceID).ToList();

                            // With no recent devices there is nothing left to query, so
                            // DeckConnect is set to "1" right away.
                            if (!(maclist.Count > 0))
                            {
                                
                           
                                UserInfoModel model = new UserInfoModel() { DeckConnect = "1" };
                                op.UpdateUserInfo(model);
                                
                            }

                        }


                        //检索当前设备配置
                        else if (request.method == "getDeviceConfiguration")
                        {
                            // Throws when the request has no params object; the catch then sends
                            // an error text.
                            string deviceid = request.Params.deviceID;

                            // Only devices seen in the last 10 seconds can be found; an unknown or
                            // stale ID gets no reply at all.
                            DeviceModel Device = devicelist.Where(p => p.Mac == deviceid).FirstOrDefault();

                            if (Device != null)
                            {
                                getDeviceConfigurationData response = new getDeviceConfigurationData()
                                {
                                    id = request.id,
                                    jsonrpc = "2.0"
                                };

                                getDeviceConfigurationResult result = new getDeviceConfigurationResult()
                                {
                                    deviceID = Device.Mac
                                };
                                // Battery values are fixed: level 0, bypass off, on mains power.
                                SteamDeckDataBattery b = new SteamDeckDataBattery()
                                {
                                    bypassMode = 0,
                                    connectedToPowerSupply = 1,
                                    level = 0

                                };

                                // Stored temperature is one hundredth of the wire value, so a
                                // stored 45 is reported as 4500, inside the advertised 2900 to
                                // 7000 range.
                                SteamDeckDataLights l = new SteamDeckDataLights()
                                {   
                                    brightness = Device.LastLight,
                                    hue = 0,
                                    on = Device.isOpen == "1",
                                    saturation = 0,
                                    temperature = Device.LastTemperature * 100,
                                    temperatureMax = 7000,
                                    temperatureMin = 2900
                                    

                                };

                                response.result = result;
                                response.result.battery = b;
                                response.result.lights = l;
                                string responseStr = Json.ToJson(response);
                                socket.Send(responseStr);
                                // Marks this device as queried; with the list [A, B], asking for A
                                // leaves [B], and asking for B next leaves an empty list.
                                maclist.Remove(deviceid);
                            }
                            // Runs even when the device was not found, so DeckConnect becomes "1"
                            // as soon as the shared list is empty.
                            if (!(maclist.Count > 0))
                            {
                                UserInfoModel model = new UserInfoModel() { DeckConnect = "1" };
                                op.UpdateUserInfo(model);
                            }



                        }


                        //更改当前设备配置
                        else if (request.method == "setDeviceConfiguration")
                        {
                            string deviceid = request.Params.deviceID;
                            
                            DeviceModel Device = devicelist.Where(p => p.Mac == deviceid).FirstOrDefault();

                            if (Device != null)
                            {
                               
                                // Devices marked with isGroupLink "1" are updated as a group by
                                // UpdateInfo.
                                bool isGroup = false;
                                if (Device.isGroupLink == "1")
                                {
                                    isGroup = true;
                                }
                                
                                
                                    // Only the lights part of the params is used; a request
                                    // without it changes nothing and gets no reply.
                                    if (request.Params.lights != null)
                                    {
                                       
                                        // A sparse record: only Mac, SynDevice and the fields
                                        // present in the request are set, so absent light values
                                        // stay null in what UpdateInfo receives.
                                        DeviceModel DeviceInfo = new DeviceModel();
                                        DeviceInfo.Mac = deviceid;
                                        DeviceInfo.SynDevice = "1";

                                    if (request.Params.lights.on != null)
                                    {
                                        DeviceInfo.isOpen = request.Params.lights.on == true ? "1" : "0";

                                    }
                                    if (request.Params.lights.temperature != null)
                                    {
                                        // Integer division truncates: 4530 becomes 45, which is
                                        // later reported back as 4500.
                                        DeviceInfo.LastTemperature = request.Params.lights.temperature / 100;
                                        
                                    }
                                    if (request.Params.lights.brightness != null)
                                    {
                                        DeviceInfo.LastLight = request.Params.lights.brightness;
                                        
                                    }


                                    op.UpdateInfo(DeviceInfo, isGroup, false);
                                    

                                    // Built by hand rather than serialized, so the reply carries a
                                    // literal null result.
                                    string responseStr = "{\"id\":" + request.id + ",\"jsonrpc\":\"2.0\",\"result\":null}";
                                    socket.Send(responseStr);



                                    //=============================返回信息=======================

                                    SteamDeckInfo notice = new SteamDeckInfo()
                                    {

                                        jsonrpc = "2.0",
                                        method = "deviceConfigurationChanged"
                                    };

                                    getDeviceConfigurationResult changedResult = new getDeviceConfigurationResult()
                                    {
                                        deviceID = deviceid
                                    };
                                    SteamDeckDataBattery bs = new SteamDeckDataBattery()
                                    {
                                        bypassMode = 0,
                                        connectedToPowerSupply = 1,
                                        level = 0

                                    };

                                    // Each value prefers what the request set and falls back to
                                    // the stored record, so the notification shows the merged
                                    // state even for fields the request left out.
                                    SteamDeckDataLights ls = new SteamDeckDataLights()
                                    {
                                        brightness = DeviceInfo.LastLight ?? Device.LastLight,
                                        hue = 0,
                                        on = (DeviceInfo.isOpen ?? Device.isOpen) == "1",
                                        saturation = 0,
                                        temperature = (DeviceInfo.LastTemperature ?? Device.LastTemperature) * 100,
                                        temperatureMax = 7000,
                                        temperatureMin = 2900


                                    };

                                    notice.Params = changedResult;
                                    notice.Params.battery = bs;
                                    notice.Params.lights = ls;
                                    string responseStr2 = Json.ToJson(notice);
                                    // Goes through the broadcasting Send, so every open connection
                                    // gets the notification, including the one that made the
                                    // change, right after its own reply.
                                    Send(responseStr2);

                                }
                               
                                
                            }

                        }

                    }
                    catch (Exception e)
                    {

                        // Plain text, not a JSON-RPC error object, and with no request id.
                        socket.Send("数据错误:"+e.Message);
                    }
                };
            });
        }

        public void Send(byte[] value)
        {
            List<IWebSocketConnection> sockets;
            // Copies the list under the lock so that sending runs outside it, and a connection
            // opening or closing meanwhile cannot change the list being iterated.
            lock (allSockets) sockets = allSockets.ToList();
            foreach (var o in sockets)
            {
                o.Send(value);
            }
        }

        public void Send(string value)
        {
            // Renames the serialized Params property of SteamDeckInfo to params on the wire; this
            // replaces every occurrence of that text anywhere in the string.
            value = value.Replace("Params", "params");
            List<IWebSocketConnection> sockets;
            lock (allSockets) sockets = allSockets.ToList();
            foreach (var o in sockets)
            {
                o.Send(value);
            }
        }
    }
}
