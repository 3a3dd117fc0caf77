/*
 * Describes one buy popup: which ShopItemType it sells, two buy buttons, and labels for
 * description, headline and requirement.
 */
using UnityEngine;

namespace Dorrefen
{
    public class BuyPopupBindings : MonoBehaviour
    {
        public ShopItemType shopItemType;

        public UIButton buyButton1;
        public UILabel labelDescription;
        public UILabel labelDescriptionHeadline;
        public UILabel labelRequirement;
        public UIButton buyButton2;
    }
}
