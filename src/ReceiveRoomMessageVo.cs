/*
 * Holds a named message whose args each give a chat user and a text. Each also names a target
 * server, room and guild id.
 */
namespace Dorrefen
{
    public class ReceiveRoomMessageVo
    {
        public ReceiveRoomMessageVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public ChatUserVo user { get; set; }
            public string text { get; set; }
            public string targetServer { get; set; }
            public string targetRoom { get; set; }
            public string targetGuildId { get; set; }
        }
    }
}
