/*
 * Holds a named message whose args each give a text with a target server and room, without any
 * user.
 */
namespace Dorrefen
{
    public class ReceiveServerMessageVo
    {
        public ReceiveServerMessageVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public string text { get; set; }
            public string targetServer { get; set; }
            public string targetRoom { get; set; }
        }
    }
}
