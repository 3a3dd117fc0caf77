/*
 * Holds a named message whose args each give a target server id and the complete lobby data as a
 * single string.
 */
namespace Dorrefen
{
    public class ReceivePvpLobbyDataVo
    {
        public ReceivePvpLobbyDataVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public string targetServerId { get; set; }
            public string pvpCompleteLobbyDataJSONString { get; set; }
        }
    }
}
