/*
 * Attaches a QuestDataVo to a button object so other code can read it.
 */
using UnityEngine;

namespace Dorrefen
{
	public class DamageMeterButtonBindings : MonoBehaviour
    {
        public QuestDataVo questData;
    }
}
