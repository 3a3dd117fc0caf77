/*
 * Holds a result with a success flag and data carrying an array of card definitions, achievement
 * definitions, a message and a forceReload flag.
 */
namespace Dorrefen
{
    public class GetDefinitionDataForAllCardsAsJsonVo
    {
        public GetDefinitionDataForAllCardsAsJsonVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }

            public CardServerDataVo[] cards { get; set; }

            public SteamAchievementVo [] steamAchievements { get; set; }

            public bool forceReload { get; set; }
        }
    }
}
