/*
 * Holds a result with a success flag and data giving a message and a forceReload flag.
 */
namespace Dorrefen
{
    public class SaveDeckVo
    {
        public SaveDeckVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }
            public bool forceReload { get; set; }
        }
    }
}
