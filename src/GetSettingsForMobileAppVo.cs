/*
 * Holds a result with a success flag and data giving a message, a platform name and whether a
 * transfer password exists.
 */
namespace Dorrefen
{
    public class GetSettingsForMobileAppVo
    {
        public GetSettingsForMobileAppVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }
            public string platform { get; set; }
            public bool hasTransferPassword { get; set; }
        }
    }
}
