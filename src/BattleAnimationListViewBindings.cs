/*
 * Holds references to the battle effect animation prefabs as serialized public fields and has no
 * behaviour of its own. Unity stores each reference under its field's name in the prefab, so
 * renaming a field drops the prefab assigned to it.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Battle animation prefabs, one for each effect the battle screen plays.
    /// </summary>
    public class BattleAnimationListViewBindings : MonoBehaviour
    {
        /// <summary>
        /// The fields run in alphabetical order, ignoring case, not grouped by effect, so a new
        /// prefab goes at its sorted place.
        /// </summary>
        public GameObject prefabAdvance;
        public GameObject prefabAttunement;
        public GameObject prefabBacklash;
        /// <summary>
        /// BaseDownDirection and BaseUpDirection are two separate prefabs, as are CleaveLeft and
        /// CleaveRight below; assigning one does not fill the other.
        /// </summary>
        public GameObject prefabBaseDownDirection;
        public GameObject prefabBaseUpDirection;
        public GameObject prefabBerserk;
        public GameObject prefabBlackout;
        public GameObject prefabCleaveLeft;
        public GameObject prefabCleaveRight;
        public GameObject prefabConfuse;
        /// <summary>
        /// The plain Curse prefab is followed by one field for each named curse. Adding a curse
        /// takes a new field here and an assignment in the prefab, and a field left unassigned
        /// reads as null.
        /// </summary>
        public GameObject prefabCurse;
        public GameObject prefabCurseAngelsWrath;
        public GameObject prefabCurseFireCurse;
        public GameObject prefabCurseIceCurse;
        public GameObject prefabCurseManaCurse;
        public GameObject prefabCurseParanoia;
        public GameObject prefabCursePoisonCurse;
        public GameObject prefabCurseShadowCurse;
        public GameObject prefabCurseSlayer;
        public GameObject prefabCurseStormCurse;
        public GameObject prefabCurseTrueAim;
        public GameObject prefabDarkGift;
        public GameObject prefabDeathtouch;
        public GameObject prefabDecompose;
        public GameObject prefabDiablerie;
        public GameObject prefabDisable;
        public GameObject prefabDischarge;
        public GameObject prefabDispel;
        public GameObject prefabDisrupt;
        /// <summary>
        /// DOT and DOTTick are separate fields, each needing its own prefab.
        /// </summary>
        public GameObject prefabDOT;
        public GameObject prefabDOTTick;
        public GameObject prefabEarthQuake;
        public GameObject prefabEnrage;
        public GameObject prefabEnvenom;
        public GameObject prefabFireball;
        public GameObject prefabFullBloodlustIndicator;
        public GameObject prefabGuard;
        public GameObject prefabHailOfBullets;
        public GameObject prefabHeal;
        public GameObject prefabIceblast;
        public GameObject prefabIncite;
        /// <summary>
        /// The Increase fields form one series, one prefab per name, and sort together by their
        /// shared prefix.
        /// </summary>
        public GameObject prefabIncreaseAncientBlood;
        public GameObject prefabIncreaseCruelty;
        public GameObject prefabIncreaseDamnation;
        public GameObject prefabIncreaseExorcism;
        public GameObject prefabIncreaseFocusedMind;
        public GameObject prefabIncreaseFreeze;
        public GameObject prefabIncreaseIgnite;
        public GameObject prefabIncreaseInfection;
        public GameObject prefabIncreaseManastorm;
        public GameObject prefabIncreaseOverlord;
        public GameObject prefabIncreasePrecision;
        public GameObject prefabJinx;
        public GameObject prefabLocationPlayed;
        public GameObject prefabMindblast;
        public GameObject prefabNecrosis;
        public GameObject prefabNetherbolt;
        public GameObject prefabNightfall;
        public GameObject prefabOrbitalStrike;
        public GameObject prefabPenance;
        public GameObject prefabPreserve;
        public GameObject prefabReshuffle;
        public GameObject prefabRetreat;
        public GameObject prefabSeduction;
        public GameObject prefabShadowstep;
        public GameObject prefabShatter;
        public GameObject prefabStun;
        public GameObject prefabSummon;
        public GameObject prefabTenacity;
        public GameObject prefabViralMutation;
        public GameObject prefabVoid;
        public GameObject prefabWeaken;
    }
}
