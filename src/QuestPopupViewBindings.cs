/*
 * Field references for the quest detail popup, filled by other code: quest id and lock flag,
 * reward labels and panels, the quest image with lock icon and hover container, and three sets of
 * frame visuals, each with a base, color ring, overlay and particles, for normal, epic and raid
 * quests; only the normal set adds three level sprites.
 */
using UnityEngine;

namespace Dorrefen
{
    public class QuestPopupViewBindings : MonoBehaviour
    {
        /// <summary>
        /// questId and isLocked hold data about a quest, unlike the other fields, which are scene
        /// object references.
        /// </summary>
        public int questId;
        public bool isLocked;
        public UILabel labelQuestName;
        public UILabel labelNumXp;
        public UILabel labelNumFactionPoints;
        public UILabel labelNumPearls;
        public UILabel labelLevel;
        public UILabel labelCompleted;
        public UILabel labelInfo;
        public UILabel labelNumBloodRubies;
        public UILabel labelBloodRubies;
        public UISprite spriteIconBloodRubies;
        public UITexture textureIconFaction;
        public UIPanel panelRewards;
        public UIPanel panelLoot;
        public UITexture textureQuestPopupImage;
        public UISprite spriteQuestPopupLockedIcon;
        public GameObject containerEffectMouseOver;
        public UILabel labelClickFirstQuest;
        /// <summary>
        /// These groups follow the normal, epic and raid split of the quest button, with an overlay
        /// sprite added to each.
        /// </summary>
        public UISprite spriteNormalQuestPopupBase;
        public UISprite spriteNormalQuestPopupColorRing;
        public UISprite spriteNormalQuestPopupLevel1;
        public UISprite spriteNormalQuestPopupLevel2;
        public UISprite spriteNormalQuestPopupLevel3;
        public UISprite spriteNormalQuestPopupOverlay;
        public GameObject particleSystemNormalPopup;
        public UISprite spriteEpicQuestPopupBase;
        public UISprite spriteEpicQuestPopupColorRing;
        public UISprite spriteEpicQuestPopupOverlay;
        public GameObject particleSystemEpicPopup;
        public UISprite spriteRaidQuestPopupBase;
        public UISprite spriteRaidQuestPopupColorRing;
        public UISprite spriteRaidQuestPopupOverlay;
        public GameObject particleSystemRaidPopup;

    }
}
