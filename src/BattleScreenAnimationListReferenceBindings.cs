using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Points the battle screen at the prefab that carries its animation lists.
    /// </summary>
    public class BattleScreenAnimationListReferenceBindings : MonoBehaviour
    {
        public GameObject prefabBattleAnimationList;
    }
}
