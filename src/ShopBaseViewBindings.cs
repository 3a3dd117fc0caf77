/*
 * Base for shop-like screens, shared by HomeViewBindings and ShopViewBindings: a shop atlas,
 * panels for buying, buying again, too few diamonds and opening boosters, and prefabs used to
 * build shop item tiles.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ShopBaseViewBindings : BaseViewBindings
    {

        public UIAtlas shopAtlas;

        // --- PANELS ---
        public UIPanel panelBuyPopup;
        public UIPanel panelBuyAgainPopup;

        public UIPanel panelNotEnoughDiamonds;
        public UIPanel panelBuyBoosterAgain;
        public UIPanel panelOpenBooster;
        public UIPanel panelBoosterResult;


        // --- PREFAB HOLDER ---
        public GameObject objectPositionBuyPopupCard;

        public GameObject prefabShopItemBackground;
        public GameObject prefabItemPrice;
        public GameObject prefabShopItemTexture;

        public UIPanel panelShopContent;
    }
}
