/*
 * A shop item type string plus item, deck and booster data slots for one shop entry.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ShopItemBindings : MonoBehaviour
    {
        public string shopItemType;
        public ShopItemDataVo shopItemDataVo;
        public ShopDeckDataVo shopDeckDataVo;
        public ShopBoosterDataVo shopBoosterDataVo;
    }
}
