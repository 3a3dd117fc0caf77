/*
 * Pairs a card's server definition with owned and usable counts and a lock flag, and sorts lists
 * of such cards. The shared comparison orders by cardServerDataVo.orderValue, lowest first, and
 * breaks ties by textName. For example, values 3, 1, 3 sort as 1, then the two 3s in name order.
 * Every card in a sorted list must carry a non-null cardServerDataVo.
 */
using System.Collections.Generic;

namespace Dorrefen
{
    public class CardDataVo
    {
        static System.Comparison<CardDataVo> comp = (CardDataVo c1, CardDataVo c2) =>
        {
            if (c1.cardServerDataVo.orderValue == c2.cardServerDataVo.orderValue)
            {
                return c1.cardServerDataVo.textName.CompareTo(c2.cardServerDataVo.textName);
            }
            else
            {
                if (c1.cardServerDataVo.orderValue > c2.cardServerDataVo.orderValue)
                {
                    return 1;
                }
                return -1;
            }
        };

        public CardDataVo()
        { }

        public int ownedQuantity { get; set; }
        public int useableQuantity { get; set; }
        public bool locked { get; set; }

        public CardServerDataVo cardServerDataVo { get; set; }

        public static void SortCardDataVoList(List<CardDataVo> cards)
        {
            cards.Sort(comp);
        }
    }
}
