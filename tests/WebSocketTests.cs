using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using PRIVELIA.Helper;
using PRIVELIA.Model;
using Xunit;

namespace PRIVELIA.Tests
{
    /// <summary>
    /// The service as the program starts it, on the port its code fixes, asked by a real client;
    /// the tests of this class share that one server and run one after another.
    /// </summary>
    public class WebSocketTests
    {
        /// <summary>
        /// Filled from the client's receive thread and drained by Ask with a timeout; it is static
        /// so it outlives the per-test instances.
        /// </summary>
        private static readonly BlockingCollection<string> Replies = new BlockingCollection<string>();
        /// <summary>
        /// One connection serves the whole run; it is opened only after the server has started
        /// listening.
        /// </summary>
        private static readonly WebSocketSharp.WebSocket Client;

        /// <summary>
        /// Runs once, before the first test, so every test talks to the same server and reads the
        /// stores that this process writes.
        /// </summary>
        static WebSocketTests()
        {
            new WebSocket().WebStart();
            Client = new WebSocketSharp.WebSocket("ws://127.0.0.1:1806/");
            Client.OnMessage += (sender, e) => Replies.Add(e.Data);
            Client.Connect();
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset of both stores runs before
        /// every test.
        /// </summary>
        public WebSocketTests()
        {
            // Three lamps written a second ago, B and C group-linked, one written a minute ago and
            // one that is not connected.
            DeviceModel unconnected = Lamp("EE", "Off", "0", 1, 90, 65);
            // EE is the one lamp with isConnect "0", so getDevices is expected to leave it out
            // even though it is fresh.
            unconnected.isConnect = "0";
            WriteStore("Device.xml", new List<DeviceModel>
            {
                Lamp("AA", "Desk", "0", 1, 40, 45),
                Lamp("BB", null, "1", 1, 60, 50),
                Lamp("CC", "Shelf", "1", 1, 70, 55),
                Lamp("DD", "Old", "0", 60, 80, 60),
                unconnected
            });
            // DeckConnect starts at "0" so the tests can see whether getDevices sets it to "1".
            WriteStore("UserInfo.xml", new UserInfoModel { Language = "en", DeckConnect = "0" });
        }

        /// <summary>
        /// secondsAgo moves lastTime into the past, in the same format XmlMethod writes; 1 second
        /// falls inside the window the getDevices test expects and 60 falls outside it.
        /// </summary>
        private static DeviceModel Lamp(string mac, string name, string group, int secondsAgo, int light, int temperature)
        {
            return new DeviceModel
            {
                id = "id-" + mac, Mac = mac, ReName = name, isConnect = "1", isGroupLink = group, isOpen = "1",
                LastLight = light, LastTemperature = temperature,
                lastTime = DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy-MM-dd HH:mm:ss")
            };
        }

        /// <summary>
        /// Uses XmlSerializer on the same types as XmlMethod's Load and Save, so the service reads
        /// these files as its own.
        /// </summary>
        private static void WriteStore<T>(string name, T value)
        {
            using (FileStream stream = File.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        private static T ReadStore<T>(string name)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Single throws when the Mac is missing or appears twice, which fails the test.
        /// </summary>
        private static DeviceModel StoredLamp(string mac)
        {
            return ReadStore<List<DeviceModel>>("Device.xml").Single(p => p.Mac == mac);
        }

        /// <summary>
        /// Sends one message and takes the given number of replies; then, since a client's messages
        /// are handled in turn, waits for the reply to one more so that the first is wholly handled.
        /// </summary>
        private static List<string> Ask(string message, int count)
        {
            // Clears replies left over from an earlier Ask, such as one that the previous caller
            // did not count.
            while (Replies.TryTake(out _)) { }
            Client.Send(message);
            // The reply to this probe, with id 0, marks the end of the first message's replies.
            Client.Send("{\"id\":0,\"jsonrpc\":\"2.0\",\"method\":\"getApplicationInfo\"}");
            var replies = new List<string>();
            // Runs count + 1 times: for a count of 2 it takes the result, the change notice and
            // the probe's reply.
            for (int i = 0; i <= count; i++)
            {
                // Waits up to 5000 ms for each reply, so a silent server fails the test instead of
                // blocking it.
                Assert.True(Replies.TryTake(out string reply, 5000), "no reply to " + message);
                replies.Add(reply);
            }
            // Drops the probe's reply, which is the last one taken.
            return replies.GetRange(0, count);
        }

        [Fact]
        public void GetApplicationInfo_AnswersTheAppAndTheConfiguredVersion()
        {
            JObject reply = JObject.Parse(Ask("{\"id\":1,\"jsonrpc\":\"2.0\",\"method\":\"getApplicationInfo\"}", 1)[0]);

            // The reply echoes the request's id and its jsonrpc version.
            Assert.Equal(1, (int)reply["id"]);
            Assert.Equal("2.0", (string)reply["jsonrpc"]);
            Assert.Equal("eccw", (string)reply["result"]["appID"]);
            Assert.Equal(897, (int)reply["result"]["build"]);
            Assert.Equal(1, (int)reply["result"]["interfaceRevision"]);
            Assert.Equal("Fenvavio Live", (string)reply["result"]["name"]);
            Assert.Equal("1.0.0", (string)reply["result"]["version"]);
        }

        [Fact]
        public void BadMessageOrUnreadableStore_GetsTheDataErrorReply()
        {
            // A message that is not JSON gets a plain-text reply with the data-error prefix rather
            // than a JSON reply.
            Assert.StartsWith("数据错误:", Ask("not json", 1)[0]);

            // An unparseable Device.xml makes the service's next read fail; the next test's
            // constructor rewrites the file.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device.xml"), "<broken");
            Assert.StartsWith("数据错误:", Ask("{\"id\":2,\"jsonrpc\":\"2.0\",\"method\":\"getDevices\"}", 1)[0]);
        }

        [Fact]
        public void GetDevices_ListsTheLampsWrittenInTheLastTenSeconds()
        {
            JObject reply = JObject.Parse(Ask("{\"id\":3,\"jsonrpc\":\"2.0\",\"method\":\"getDevices\"}", 1)[0]);

            Assert.Equal(3, (int)reply["id"]);
            // Only the three connected lamps written a second ago are listed, in file order; BB
            // has no ReName, so its id stands in as its name.
            Assert.Equal(
                new[] { "AA Desk 200", "BB id-BB 200", "CC Shelf 200" },
                reply["result"].Select(d => d["deviceID"] + " " + d["name"] + " " + d["type"]).ToArray());
            // When lamps are found, DeckConnect keeps its fixture value of "0".
            Assert.Equal("0", ReadStore<UserInfoModel>("UserInfo.xml").DeckConnect);
        }

        [Fact]
        public void GetDevices_WithNoFreshLamp_RecordsDeckConnect()
        {
            // Leaves only the lamp written 60 seconds ago, which is outside the window.
            WriteStore("Device.xml", new List<DeviceModel> { Lamp("DD", "Old", "0", 60, 80, 60) });

            JObject reply = JObject.Parse(Ask("{\"id\":4,\"jsonrpc\":\"2.0\",\"method\":\"getDevices\"}", 1)[0]);

            Assert.Empty(reply["result"]);
            UserInfoModel info = ReadStore<UserInfoModel>("UserInfo.xml");
            // Language is still "en", which shows that the write kept the record's other fields.
            Assert.Equal("1", info.DeckConnect);
            Assert.Equal("en", info.Language);
        }

        [Fact]
        public void GetDeviceConfiguration_AnswersTheLampsLightsAndBattery()
        {
            JObject reply = JObject.Parse(Ask(
                "{\"id\":5,\"jsonrpc\":\"2.0\",\"method\":\"getDeviceConfiguration\",\"params\":{\"deviceID\":\"AA\"}}", 1)[0]);

            Assert.Equal(5, (int)reply["id"]);
            JToken result = reply["result"];
            Assert.Equal("AA", (string)result["deviceID"]);
            // Traced from AA: LastLight 40 gives brightness 40, LastTemperature 45 gives 4500, and
            // isOpen "1" gives on true.
            Assert.True(JToken.DeepEquals(
                JObject.Parse("{\"brightness\":40,\"hue\":0,\"on\":true,\"saturation\":0,\"temperature\":4500,\"temperatureMax\":7000,\"temperatureMin\":2900}"),
                result["lights"]));
            Assert.True(JToken.DeepEquals(
                JObject.Parse("{\"bypassMode\":0,\"connectedToPowerSupply\":1,\"level\":0}"), result["battery"]));
        }

        [Fact]
        public void SetDeviceConfiguration_WritesTheChangeAndAnnouncesTheNewState()
        {
            // Two replies are expected: the result and a deviceConfigurationChanged notice.
            List<string> replies = Ask(
                "{\"id\":6,\"jsonrpc\":\"2.0\",\"method\":\"setDeviceConfiguration\",\"params\":{\"deviceID\":\"AA\",\"lights\":{\"on\":false}}}", 2);

            Assert.Equal("{\"id\":6,\"jsonrpc\":\"2.0\",\"result\":null}", replies[0]);
            JObject changed = JObject.Parse(replies[1]);
            Assert.Equal("deviceConfigurationChanged", (string)changed["method"]);
            Assert.Equal("AA", (string)changed["params"]["deviceID"]);
            Assert.False((bool)changed["params"]["lights"]["on"]);
            // Brightness was not sent, so the notice carries the stored value of 40.
            Assert.Equal(40, (int)changed["params"]["lights"]["brightness"]);
            DeviceModel desk = StoredLamp("AA");
            // Only the sent field changes in the store: isOpen becomes "0" and SynDevice becomes
            // "1", while LastLight and ReName keep their values.
            Assert.Equal("0", desk.isOpen);
            Assert.Equal("1", desk.SynDevice);
            Assert.Equal(40, desk.LastLight);
            Assert.Equal("Desk", desk.ReName);

            // A temperature is stored in hundreds of kelvin.
            replies = Ask(
                "{\"id\":7,\"jsonrpc\":\"2.0\",\"method\":\"setDeviceConfiguration\",\"params\":{\"deviceID\":\"AA\",\"lights\":{\"temperature\":5600}}}", 2);
            Assert.Equal(5600, (int)JObject.Parse(replies[1])["params"]["lights"]["temperature"]);
            // A temperature of 5600 is stored as 56.
            Assert.Equal(56, StoredLamp("AA").LastTemperature);

            // A group-linked lamp's change reaches every group-linked lamp.
            Ask("{\"id\":8,\"jsonrpc\":\"2.0\",\"method\":\"setDeviceConfiguration\",\"params\":{\"deviceID\":\"BB\",\"lights\":{\"brightness\":33}}}", 2);
            // BB is group-linked, so CC takes the same brightness; AA and DD are not group-linked
            // and keep 40 and 80.
            Assert.Equal(33, StoredLamp("BB").LastLight);
            Assert.Equal(33, StoredLamp("CC").LastLight);
            Assert.Equal(40, StoredLamp("AA").LastLight);
            Assert.Equal(80, StoredLamp("DD").LastLight);

            // On state, brightness and temperature sent together are all written and announced.
            replies = Ask(
                "{\"id\":9,\"jsonrpc\":\"2.0\",\"method\":\"setDeviceConfiguration\",\"params\":{\"deviceID\":\"AA\",\"lights\":{\"on\":true,\"brightness\":77,\"temperature\":6000}}}", 2);
            Assert.Equal(77, (int)JObject.Parse(replies[1])["params"]["lights"]["brightness"]);
            desk = StoredLamp("AA");
            Assert.Equal("1", desk.isOpen);
            Assert.Equal(77, desk.LastLight);
            // A temperature of 6000 is stored as 60.
            Assert.Equal(60, desk.LastTemperature);
        }
    }
}
