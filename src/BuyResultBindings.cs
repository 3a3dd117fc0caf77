/*
 * Widget references for a buy-result view, set in the inspector; it has no logic, so other code
 * fills and wires them.
 */
using UnityEngine;

namespace Dorrefen
{
    public class BuyResultBindings : MonoBehaviour
    {
        public UIButton buttonClose;
        public UIButton buttonBuyAgain;
        public UILabel labelBuyAgain;
        public UILabel labelClose;
        public UILabel labelBuyFor;
        public UIPanel panelCards;
    }
}
