/*
 * Adds to the widgets inherited from SmallCardViewBindings the references a large card needs:
 * rarity sprites, name, uniqueness, type and set labels, and three proc labels.
 */
using UnityEngine;

namespace Dorrefen
{
    public class BigCardViewBindings : SmallCardViewBindings
    {
        public UISprite spriteRarity;
        public UISprite spriteRarityIcon;

        public UILabel labelCardName;

        public UILabel labelUnique;
        public UILabel labelCardType;
        public UILabel labelSetNumbers;

        public UILabel labelProc1;
        public UILabel labelProc2;
        public UILabel labelProc3;
    }
}
