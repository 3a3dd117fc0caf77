/*
 * Holds a named message whose args each carry a single string, textToRepeat, and nothing else.
 */
namespace Dorrefen
{
    public class LoginRequiredVo
    {
        public LoginRequiredVo()
        { }

        public string name { get; set; }

        public InnerDataClass[] args { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass()
            { }

            public string textToRepeat { get; set; }
        }
    }
}
