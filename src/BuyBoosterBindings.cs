/*
 * Keeps a single scene reference to the booster-opening animation object.
 */
using UnityEngine;

namespace Dorrefen
{
    public class BuyBoosterBindings : MonoBehaviour
    {
        public GameObject openBoosterAnmimation;
    }
}
