/*
 * Attaches a ShopCardDataVo to an evolve button object so other code can read it.
 */
using UnityEngine;

namespace Dorrefen
{
	public class EvolveButtonBindings : MonoBehaviour
	{
        public ShopCardDataVo shopCardDataVo;


    }
}
