/*
 * Holds a named message whose args each wrap one chat user. It has the same shape as
 * LocalRoomUserLeftVo.
 */
namespace Dorrefen
{
    public class LocalRoomUserJoinedVo
    {
        public LocalRoomUserJoinedVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public ChatUserVo user { get; set; }
        }
    }
}
