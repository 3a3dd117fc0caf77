/*
 * Holds a named message whose args each carry a success flag and an error code string.
 */
namespace Dorrefen
{
    public class LoginSocketResponseVo
    {
        public LoginSocketResponseVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public bool success { get; set; }
        	public string errorCode { get; set; }
        }
    }
}
