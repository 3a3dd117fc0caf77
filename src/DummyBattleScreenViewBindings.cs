/*
 * Extends BattleScreenViewBindings with two extra prefab references named as test-only effects.
 */
using Dorrefen;
using UnityEngine;

namespace Dorrefen
{
    public class DummyBattleScreenViewBindings : BattleScreenViewBindings
    {
        public GameObject prefabTestOnlyWhiteParticles;
        public GameObject prefabTestTwoCardAnimation;
    }
}
