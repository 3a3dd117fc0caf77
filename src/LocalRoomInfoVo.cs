/*
 * Holds a named message whose args are a single array of chat rooms.
 */
namespace Dorrefen
{
    public class LocalRoomInfoVo
    {
        public LocalRoomInfoVo()
        { }

        public string name { get; set; }

        public ChatRoomVo[] args { get; set; }
    }
}
