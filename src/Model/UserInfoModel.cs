/*
 * Plain string records for user settings and for saved Wi-Fi credentials with their modify time.
 */
namespace PRIVELIA.Model
{
    public class UserInfoModel
    {
        public string lastTime { get; set; }
        public string Language { get; set; }
        public string IsNew { get; set; }
        public string LastForm { get; set; }
        public string iptext { get; set; }

        public string profileNames { get; set; }

        public string wifiAccount { get; set; }

        public string wifiPwd { get; set; }

        public string Mac { get; set; }
        public string Reset { get; set; }
        /// <summary>
        /// Set to "1" by the socket handler, which sends UpdateUserInfo a model where only this
        /// field is filled in.
        /// </summary>
        public string DeckConnect { get; set; }

        
    }

    public class WifiInfoModel
    {
        public string account { get; set; }
        public string pwd { get; set; }
        public string modifyTime { get; set; }
    }
}
