/*
 * Holds the battle screen's widget and prefab references as serialized public fields, added to the
 * message, maximized card and UI root fields it inherits from BaseViewBindings. One component on
 * the screen carries both sets. The class has no logic, its fields are sorted by name rather than
 * by widget type, and Unity matches each stored reference to its field name, so renaming a field
 * loses what was assigned to it.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Battle screen: buttons, labels, tutorial panels and the prefabs of the fight.
    /// </summary>
    public class BattleScreenViewBindings : BaseViewBindings
    {
        /// <summary>
        /// Buttons come first only because their names sort first; camera3d and the other types
        /// follow in the same name-sorted run.
        /// </summary>
        public UIButton buttonChangeSpeed;
        public UIButton buttonContinueTutorial;
        public UIButton buttonContinueTutorialWithoutEvent;
        public UIButton buttonHideCheat;
        public UIButton buttonManipulateEnemyHands;
        public UIButton buttonManipulateOwnHands;
        public UIButton buttonPlayDarkGift;
        public UIButton buttonReplayNextRound;
        public UIButton buttonSkipAnimations;
        public UIButton buttonSkipTutorial;
        public UIButton buttonStartTutorial;
        public UIButton buttonSurrender;
        public Camera camera3d;
        public UIToggle checkBoxAutoReplay;
        public ClickAndDragContainer clickAndDragContainer3dMaximizedCards;
        public ClickAndDragContainer clickAndDragContainerFieldCards;
        public UILabel labelErrorMessage;
        public UILabel labelOpponentName3d;
        public UILabel labelPlayerName3d;
        public UILabel labelReplay;
        public UILabel labelRoundNumber3d;
        public UILabel labelSkipTutorial;
        public UILabel labelTimerTurn;
        public UILabel labelTurnTimeoutWarning;
        public UIPanel panel2dGUI;
        public UIPanel panel3dFight;
        public UIPanel panelCheatPopup;
        public UIPanel panelReplayControls;
        public UIPanel panelTutorial;
        /// <summary>
        /// The tutorial step panels are sorted as text, so Step10 to Step19 sit between Step1 and
        /// Step2, and Step8_2 follows Step8. That makes thirty numbered panels plus Step8_2, each
        /// its own field to assign.
        /// </summary>
        public UIPanel panelTutorialStep1;
        public UIPanel panelTutorialStep10;
        public UIPanel panelTutorialStep11;
        public UIPanel panelTutorialStep12;
        public UIPanel panelTutorialStep13;
        public UIPanel panelTutorialStep14;
        public UIPanel panelTutorialStep15;
        public UIPanel panelTutorialStep16;
        public UIPanel panelTutorialStep17;
        public UIPanel panelTutorialStep18;
        public UIPanel panelTutorialStep19;
        public UIPanel panelTutorialStep2;
        public UIPanel panelTutorialStep20;
        public UIPanel panelTutorialStep21;
        public UIPanel panelTutorialStep22;
        public UIPanel panelTutorialStep23;
        public UIPanel panelTutorialStep24;
        public UIPanel panelTutorialStep25;
        public UIPanel panelTutorialStep26;
        public UIPanel panelTutorialStep27;
        public UIPanel panelTutorialStep28;
        public UIPanel panelTutorialStep29;
        public UIPanel panelTutorialStep3;
        public UIPanel panelTutorialStep30;
        public UIPanel panelTutorialStep4;
        public UIPanel panelTutorialStep5;
        public UIPanel panelTutorialStep6;
        public UIPanel panelTutorialStep7;
        public UIPanel panelTutorialStep8;
        public UIPanel panelTutorialStep8_2;
        public UIPanel panelTutorialStep9;
        /// <summary>
        /// The cheat widgets (popup panel, hide button, card list and the two hand manipulation
        /// buttons) are scattered through the sorted list rather than grouped.
        /// </summary>
        public UIPopupList popupListCheatCards;
        public GameObject prefabAnimationListReference;
        public GameObject prefabDamageNumbers;
        public GameObject prefabDrawStackCard;
        public GameObject prefabHealingNumbers;
        public GameObject prefabProcIconDummyAnimation;
        public UISprite spriteHandCardsBlockingCollider;
        public UISprite spriteOverlayDarkGiftIcon;
        public UISprite spriteOverlaySkipIcon;
        /// <summary>
        /// The three timer ring sprites pair by name with the dark gift, skip animations and
        /// wait-for-enemy overlays.
        /// </summary>
        public UISprite spriteOverlayTimerRingPlayDarkGift;
        public UISprite spriteOverlayTimerRingSkipAnimations;
        public UISprite spriteOverlayTimerRingWaitForEnemy;
        public UISprite spriteSurrenderOrnament;
        public UISprite spriteSwirlOrnament;
        public UISprite spriteThreeButtonOrnament;
        public UISprite spriteTimerTurnBg;
        public UISprite spriteWaitForEnemy;
    }
}
