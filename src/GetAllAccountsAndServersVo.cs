/*
 * Holds a result with a success flag and data listing accounts, the servers in use and the unused
 * servers, plus a message.
 */
namespace Dorrefen
{
    public class GetAllAccountsAndServersVo
    {
        public GetAllAccountsAndServersVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }

            public PlayerMobileLoginVo[] accounts { get; set; }

            public MobileGameWorldVo[] servers { get; set; }

            public MobileGameWorldVo[] unusedServers { get; set; }
        }
    }
}
