using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PRIVELIA.Model;

namespace PRIVELIA.Helper
{
    /// <summary>
    /// The device list (Device.xml) and the user-info record (UserInfo.xml), beside the program.
    /// </summary>
    public class XmlMethod
    {
        private static readonly string DevicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device.xml");
        private static readonly string UserInfoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserInfo.xml");

        /// <summary>
        /// The devices whose isConnect equals the argument; null when the file cannot be read,
        /// since another part of the program writes the same file.
        /// </summary>
        public List<DeviceModel> getDeviceModel(string isConnect)
        {
            try
            {
                return Load<List<DeviceModel>>(DevicePath).Where(p => p.isConnect == isConnect).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The device with info's Mac, and every group-linked device when isGroup is true, takes
        /// the values of info that are set; each keeps its own Mac.
        /// </summary>
        public void UpdateInfo(DeviceModel info, bool isGroup, bool isUpdateTime)
        {
            List<DeviceModel> list = Load<List<DeviceModel>>(DevicePath);
            foreach (DeviceModel item in list.Where(p => p.Mac == info.Mac || (isGroup && p.isGroupLink == "1")))
            {
                string mac = item.Mac;
                CopySetValues(info, item);
                item.Mac = mac;
                if (isUpdateTime)
                {
                    item.lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            Save(DevicePath, list);
        }

        public void UpdateUserInfo(UserInfoModel model)
        {
            UserInfoModel info = Load<UserInfoModel>(UserInfoPath);
            CopySetValues(model, info);
            Save(UserInfoPath, info);
        }

        private static void CopySetValues<T>(T from, T to)
        {
            foreach (var property in typeof(T).GetProperties())
            {
                object value = property.GetValue(from);
                if (value != null)
                {
                    property.SetValue(to, value);
                }
            }
        }

        private static T Load<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static void Save<T>(string path, T value)
        {
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
