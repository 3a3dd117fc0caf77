/*
 * Widget references for a small card view, filled by other code: stat labels, with a second
 * quantity label for desktop, frame, slot and type sprites, three proc icons with frames, five
 * filled and five empty counter sprites, a lock, level, card back and tutorial hand, a content
 * texture, and the CardMeshVo for the card.
 */
using UnityEngine;

namespace Dorrefen
{
    public class SmallCardViewBindings : MonoBehaviour
    {
        public CardMeshVo cardMeshVo;

        public UILabel labelBaseDamage;
        public UILabel labelHealth;
        public UILabel labelQuantity;
        public UILabel labelQuantityDesktop;
        public UILabel labelRequired;

        public UISprite spriteFrame;
        public UISprite spriteAmorSlot;
        public UISprite spriteBaseDamageType;
        public UISprite spriteCardType;
        public UISprite spriteHeadline;
        public UISprite spriteHealth;
        public UISprite spriteProc1;
        public UISprite spriteProc2;
        public UISprite spriteProc3;
        public UISprite spriteProcFrame1;
        public UISprite spriteProcFrame2;
        public UISprite spriteProcFrame3;
        public UISprite spriteWeaponSlot;
        public UISprite spriteLock;
        public UISprite spriteLevel;
        public UISprite spriteCounter1;
        public UISprite spriteCounter2;
        public UISprite spriteCounter3;
        public UISprite spriteCounter4;
        public UISprite spriteCounter5;
        public UISprite spriteEmptyCounter1;
        public UISprite spriteEmptyCounter2;
        public UISprite spriteEmptyCounter3;
        public UISprite spriteEmptyCounter4;
        public UISprite spriteEmptyCounter5;
        public UISprite spriteBackside;
        public UISprite spriteGreyTutorialHand;
        public UITexture textureContent;

        /// <summary>
        /// A plain GameObject rather than an NGUI widget, held next to the card's sprites.
        /// </summary>
        public GameObject meshCubeDepthWriter;

    }
}
