/*
 * Holds a result with a success flag and a nested data object. The data gives a message and flags
 * for whether a login was added or still needs confirmation.
 */
namespace Dorrefen
{
    public class AddOtherPlatformLoginToAccountVo
    {
        public AddOtherPlatformLoginToAccountVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass() { }

            public string message { get; set; }

            public bool loginAdded { get; set; }

            public bool needsConfirmation { get; set; }
        }
    }
}
