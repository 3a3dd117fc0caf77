/*
 * Background, rank icon, and name, index and rank text labels for one rankings row.
 */
using UnityEngine;

namespace Dorrefen
{
    public class RankingsEntryViewBinding : MonoBehaviour
    {
        public UISprite spriteBackground;
        public UISprite spriteRankIcon;
        public UILabel labelPlayerName;
        public UILabel labelRankIndex;
        public UILabel labelRankText;
    }
}
