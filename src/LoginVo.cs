/*
 * Holds a result with a success flag and login data. The data has a message, the player data and
 * the tutorial steps as integers. It also has separate game and chat access tokens with chat user
 * and guild ids, bundle version info and a server id. Flags mark a second login, a forced reload
 * and a new install.
 */
namespace Dorrefen
{
    public class LoginVo
    {
        public LoginVo()
        { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public string message { get; set; }
            public PlayerDataVo playerVo { get; set; }
            public int[] tutorialSteps { get; set; }
            public string accessToken { get; set; }
            public string chatUserId { get; set; }
            public string chatGuildId { get; set; }
            public string chatAccessToken { get; set; }
            public bool secondLogin { get; set; }
            public MobileAppVersionVo bundles { get; set; }
            public string serverId { get; set; }
            public bool forceReload { get; set; }
            public bool newInstall { get; set; }
        }
    }
}
