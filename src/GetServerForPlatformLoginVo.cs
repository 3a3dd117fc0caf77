/*
 * Holds a result with a success flag and data giving a message, a server URL and whether a new
 * account was made.
 */
namespace Dorrefen
{
    public class GetServerForPlatformLoginVo
    {
        public GetServerForPlatformLoginVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }

            public bool newAccount { get; set; }

            public string serverUrl { get; set; }
        }
    }
}
