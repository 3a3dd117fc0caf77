/*
 * Drives an animation test screen on top of the mobile battle renderer. Activation fills both
 * sides of the board with fixed test cards and hooks two buttons. Each click reads the speed radio
 * boxes into the global animation speed scale. It then plays a standalone global effect, or one or
 * four two-card attack animations with damage numbers, using the prefabs currently selected in the
 * scene's test view bindings. When the repeat checkbox is set, a click schedules one replay
 * through a coroutine after the projectile and target effect durations. ActivateRenderer must run
 * first, since it finds the view bindings that every later handler reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Dorrefen {
  public class AnimationTestBattleScreenRenderer : BattleScreenRendererMobile {
    /// <summary>
    /// Scene component found during activation; it holds the currently selected prefabs and runs
    /// the repeat coroutines. It stays null until ActivateRenderer runs.
    /// </summary>
    protected AnimationTestBattleScreenViewBindings animationTestBattleScreenViewBindings;

    //CONSTRUCTOR
    public AnimationTestBattleScreenRenderer(CachedTextureLoader textureLoader, CoreDataStorageVo coreDataStorageVo,
      SoundManager soundManager) : base(textureLoader, coreDataStorageVo, soundManager) {
    }

    /// <summary>
    /// Stores only the containers, bindings and volume, then seeds the test board and button
    /// handlers; the animation list and special animation bindings passed in are not used here.
    /// </summary>
    public override void ActivateRenderer(BattleScreenViewBindings battleScreenViewBinding, BattleAnimationListViewBindings battleAnimationListViewBindings,
      BattleSpecialAnimationsViewBindings battleSpecialAnimationsViewBindings,
      bool useBrightScheme, int soundVolumeInPercent) {
      this.panel3dFightContainer = battleScreenViewBinding.panel3dFight;
      this.clickAndDragContainerFieldCards = battleScreenViewBinding.clickAndDragContainer3dMaximizedCards;
      this.battleScreenViewBinding = battleScreenViewBinding;
      this.clickAndDragContainerFieldCards = battleScreenViewBinding.clickAndDragContainerFieldCards;
      this.soundVolumeInPercent = soundVolumeInPercent;
      // Updated before InitTestCards so the helper works with the container just bound.
      this.cardCoordinatesHelper.UpdateClickAndDragContainerFieldCards(this.battleScreenViewBinding.clickAndDragContainerFieldCards);
      // FindObjectOfType returns the first active instance in the scene or null if there is none,
      // and every handler below dereferences this field.
      animationTestBattleScreenViewBindings = GameObject.FindObjectOfType<AnimationTestBattleScreenViewBindings>();
      this.InitTestCards();
      this.AddButtonListeners();

      // Overrides the volume passed in, so the test screen always plays sound at full volume.
      this.soundVolumeInPercent = 100;
    }

    /// <summary>
    /// Fills slots 0 to 5 of each creature and artifact row on both sides, plus one vampire lord
    /// per side. The third argument picks the card number per row, and the two flags are set only
    /// on own creature slots 0 and 1 and opponent creature slots 0 and 3.
    /// </summary>
    public void InitTestCards() {
      this.InitSingleTestCard("OWN_VAMPIRE_LORD", 0, 5, false, false);

      this.InitSingleTestCard("OWN_ARTIFACT", 0, 246, false, false);
      this.InitSingleTestCard("OWN_ARTIFACT", 1, 246, false, false);
      this.InitSingleTestCard("OWN_ARTIFACT", 2, 246, false, false);
      this.InitSingleTestCard("OWN_ARTIFACT", 3, 246, false, false);
      this.InitSingleTestCard("OWN_ARTIFACT", 4, 246, false, false);
      this.InitSingleTestCard("OWN_ARTIFACT", 5, 246, false, false);

      this.InitSingleTestCard("OWN_CREATURE", 0, 16, true, true);
      this.InitSingleTestCard("OWN_CREATURE", 1, 16, true, false);
      this.InitSingleTestCard("OWN_CREATURE", 2, 16, false, false);
      this.InitSingleTestCard("OWN_CREATURE", 3, 16, false, false);
      this.InitSingleTestCard("OWN_CREATURE", 4, 16, false, false);
      this.InitSingleTestCard("OWN_CREATURE", 5, 16, false, false);

      this.InitSingleTestCard("OPPONENT_VAMPIRE_LORD", 0, 5, false, false);

      this.InitSingleTestCard("OPPONENT_CREATURE", 0, 17, true, true);
      this.InitSingleTestCard("OPPONENT_CREATURE", 1, 17, false, false);
      this.InitSingleTestCard("OPPONENT_CREATURE", 2, 17, false, false);
      this.InitSingleTestCard("OPPONENT_CREATURE", 3, 17, true, true);
      this.InitSingleTestCard("OPPONENT_CREATURE", 4, 17, false, false);
      this.InitSingleTestCard("OPPONENT_CREATURE", 5, 17, false, false);

      this.InitSingleTestCard("OPPONENT_ARTIFACT", 0, 245, false, false);
      this.InitSingleTestCard("OPPONENT_ARTIFACT", 1, 245, false, false);
      this.InitSingleTestCard("OPPONENT_ARTIFACT", 2, 245, false, false);
      this.InitSingleTestCard("OPPONENT_ARTIFACT", 3, 245, false, false);
      this.InitSingleTestCard("OPPONENT_ARTIFACT", 4, 245, false, false);
      this.InitSingleTestCard("OPPONENT_ARTIFACT", 5, 245, false, false);
    }

    /// <summary>
    /// Both buttons must exist under these names in the scene; GameObject.Find returns null for a
    /// missing or inactive object.
    /// </summary>
    protected void AddButtonListeners() {
      UIEventListener.Get(GameObject.Find("buttonPlaySingleEffect")).onClick += this.OnButtonPlaySingleEffectClick;
      UIEventListener.Get(GameObject.Find("buttonPlayMultipleEffects")).onClick += this.OnButtonPlayMultipleEffectsClick;
    }


    //TEST GLOBAL SPELL ANIMATION
    protected void TestGlobalAnimation() {
      // Reached only when no two-card prefab is selected but a standalone global effect is.
      StandAloneGlobalAnimationBinding standAloneGlobalAnimationBinding = animationTestBattleScreenViewBindings.prefabCurrentStandaloneGlobalEffectAnimation.GetComponent<StandAloneGlobalAnimationBinding>();
      ShowStandaloneGlobalAnimation(standAloneGlobalAnimationBinding);
    }

    /// <summary>
    /// Toggles are checked in the order slow, normal, double, quad, so if several are on the last
    /// one wins; with none on, the scale stays 1. The slow setting reuses
    /// CARD_MAXIMIZE_MOVEMENT_TIME as its scale.
    /// </summary>
    protected void CheckSpeed() {
      UIToggle slowSpeedToggle = GameObject.Find("radioboxSpeedSlow").GetComponent<UIToggle>();
      UIToggle normalSpeedToggle = GameObject.Find("radioboxSpeedNormal").GetComponent<UIToggle>();
      UIToggle doubleSpeedToggle = GameObject.Find("radioboxSpeedDouble").GetComponent<UIToggle>();
      UIToggle quadSpeedToggle = GameObject.Find("radioboxSpeedQuad").GetComponent<UIToggle>();

      float newSpeed = 1;
      if (slowSpeedToggle.value) {
        newSpeed = CARD_MAXIMIZE_MOVEMENT_TIME;
      }
      if (normalSpeedToggle.value) {
        newSpeed = 1;
      }
      if (doubleSpeedToggle.value) {
        newSpeed = 2;
      }
      if (quadSpeedToggle.value) {
        newSpeed = 4;
      }
      GlobalAppSettings.animationSpeedScale = newSpeed;
    }

    /// <summary>
    /// Plays one attack from own creature slot 0 at opponent creature slot 1, with a damage number
    /// of 3 on the target. The sender is null when the call comes from DelayedRepeat.
    /// </summary>
    protected void OnButtonPlaySingleEffectClick(GameObject sender) {
      this.CheckSpeed();

      // The global effect takes priority only when no two-card prefab is selected; when both are
      // null, the code continues into the two-card path with a null prefab.
      if (animationTestBattleScreenViewBindings.prefabCurrentTwoCardAnimation == null &&
        animationTestBattleScreenViewBindings.prefabCurrentStandaloneGlobalEffectAnimation != null) {
        this.TestGlobalAnimation();
        return;
      }

      bool playMultipleHits = GameObject.Find("checkBoxRepeatEffect").GetComponent<UIToggle>().value;

      ModifierAnimationBinding modifierAnimationBinding = null;
      if (animationTestBattleScreenViewBindings.prefabCurrentAdditionalModifierAnimation != null) {
        modifierAnimationBinding = animationTestBattleScreenViewBindings.prefabCurrentAdditionalModifierAnimation.GetComponent<ModifierAnimationBinding>();
      }

      TwoCardAnimationBinding twoCardAnimationBinding = animationTestBattleScreenViewBindings.prefabCurrentTwoCardAnimation.GetComponent<TwoCardAnimationBinding>();
      TwoCardAnimationDynamicParameters twoCardAnimationDynamicParameters = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_CREATURE", 1, false, true);
      TwoCardAnimation twoCardAnimation = this.ShowTwoCardAnimation(twoCardAnimationBinding, modifierAnimationBinding, twoCardAnimationDynamicParameters);
      // The number starts at the time the animation reports for its number update, so it lines up
      // with the hit.
      this.ShowMovingNumber(cardCoordinatesHelper.CalcCardPosition("OPPONENT_CREATURE", 1, false, -1), 3, "DAMAGE_NUMBER", twoCardAnimation.GetNumberUpdateTime());

      // Requiring a non-null sender means only a real click schedules a replay; the replay passes
      // null itself, so each click plays at most twice.
      if (playMultipleHits && sender != null) {
        // The delay is the sum of the parts present: a fly duration of 0.5 and a target effect of
        // 0.8 give 1.3 seconds. With neither prefab the delay is 0 and the replay starts almost at
        // once.
        float delayTime = 0;
        if (twoCardAnimationBinding.projectilePrefab != null) {
          delayTime += twoCardAnimationBinding.projectileFlyDuration;
        }
        if (twoCardAnimationBinding.targetEffectPrefab != null) {
          delayTime += twoCardAnimationBinding.targetEffectDuration;
        }
        // The coroutine runs on the view bindings component.
        animationTestBattleScreenViewBindings.StartCoroutine(this.DelayedRepeat(delayTime, false));
      }
    }

    /// <summary>
    /// Waits delayTime seconds of scaled time, then calls the matching handler with a null sender
    /// so it cannot schedule another repeat.
    /// </summary>
    protected IEnumerator DelayedRepeat(float delayTime, bool multipleEffects) {
      yield return new WaitForSeconds(delayTime);

      if (!multipleEffects) {
        this.OnButtonPlaySingleEffectClick(null);
      } else {
        this.OnButtonPlayMultipleEffectsClick(null);
      }
    }


    /// <summary>
    /// Plays four attacks at once from own creature slot 0 at random targets, each with a damage
    /// number of 3.
    /// </summary>
    protected void OnButtonPlayMultipleEffectsClick(GameObject sender) {
      this.CheckSpeed();

      if (animationTestBattleScreenViewBindings.prefabCurrentTwoCardAnimation == null &&
        animationTestBattleScreenViewBindings.prefabCurrentStandaloneGlobalEffectAnimation != null) {
        this.TestGlobalAnimation();
        return;
      }
      bool playMultipleHits = GameObject.Find("checkBoxRepeatEffect").GetComponent<UIToggle>().value;

      CustomList<int> randomCardPositions = new CustomList<int>();
      // Draws five distinct values from -1 to 6, since Range with ints excludes 7. There are eight
      // candidates, so the retry loop always ends.
      for (int i = 0; i < 5; i++) {
        int randomNumber = UnityEngine.Random.Range(-1, 7); //-1 is the vampire lord
        while (randomCardPositions.Contains(randomNumber)) {
          randomNumber = UnityEngine.Random.Range(-1, 7);
        }
        randomCardPositions.Add(randomNumber);
      }
      // After sorting, -1 can only sit at index 0, which is why only the first target checks for
      // the vampire lord. For example, draws 4, -1, 2, 6, 0 sort to -1, 0, 2, 4, 6: the first hit
      // goes to the opponent lord, the next three to creature slots 0, 2 and 4, and the fifth
      // value is not used.
      randomCardPositions.Sort();


      TwoCardAnimationBinding twoCardAnimationBinding = animationTestBattleScreenViewBindings.prefabCurrentTwoCardAnimation.GetComponent<TwoCardAnimationBinding>();
      ModifierAnimationBinding modifierAnimationBinding = null;
      if (animationTestBattleScreenViewBindings.prefabCurrentAdditionalModifierAnimation != null) {
        modifierAnimationBinding = animationTestBattleScreenViewBindings.prefabCurrentAdditionalModifierAnimation.GetComponent<ModifierAnimationBinding>();
      }

      // Defaults to the opponent lord and is replaced by a creature target when index 0 is not -1.
      TwoCardAnimationDynamicParameters twoCardAnimationDynamicParameters1 = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_VAMPIRE_LORD", 0, false, true);
      if (randomCardPositions[0] != -1) {
        twoCardAnimationDynamicParameters1 = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_CREATURE", randomCardPositions[0], false, true);
      }
      TwoCardAnimationDynamicParameters twoCardAnimationDynamicParameters2 = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_CREATURE", randomCardPositions[1], false, false);
      // The third hit differs in its fifth argument, and its number is shown on the own attacking
      // creature rather than on the target.
      TwoCardAnimationDynamicParameters twoCardAnimationDynamicParameters3 = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_CREATURE", randomCardPositions[2], true, false);
      TwoCardAnimationDynamicParameters twoCardAnimationDynamicParameters4 = this.GetTwoCardAnimationParameters("OWN_CREATURE", 0, "OPPONENT_CREATURE", randomCardPositions[3], false, false);
      TwoCardAnimation twoCardAnimation1 = this.ShowTwoCardAnimation(twoCardAnimationBinding, modifierAnimationBinding, twoCardAnimationDynamicParameters1);
      TwoCardAnimation twoCardAnimation2 = this.ShowTwoCardAnimation(twoCardAnimationBinding, modifierAnimationBinding, twoCardAnimationDynamicParameters2);
      // With repeating on, the reflected flag of the third hit is cleared before it is shown.
      if (playMultipleHits) {
        twoCardAnimationDynamicParameters3.reflected = false;
      }
      TwoCardAnimation twoCardAnimation3 = this.ShowTwoCardAnimation(twoCardAnimationBinding, modifierAnimationBinding, twoCardAnimationDynamicParameters3);
      TwoCardAnimation twoCardAnimation4 = this.ShowTwoCardAnimation(twoCardAnimationBinding, modifierAnimationBinding, twoCardAnimationDynamicParameters4);
      this.ShowMovingNumber(cardCoordinatesHelper.CalcCardPosition("OPPONENT_CREATURE", randomCardPositions[0], false, -1), 3, "DAMAGE_NUMBER", twoCardAnimation1.GetNumberUpdateTime());
      this.ShowMovingNumber(cardCoordinatesHelper.CalcCardPosition("OPPONENT_CREATURE", randomCardPositions[1], false, -1), 3, "DAMAGE_NUMBER", twoCardAnimation2.GetNumberUpdateTime());
      this.ShowMovingNumber(cardCoordinatesHelper.CalcCardPosition("OWN_CREATURE", 0, false, -1), 3, "DAMAGE_NUMBER", twoCardAnimation3.GetNumberUpdateTime());
      this.ShowMovingNumber(cardCoordinatesHelper.CalcCardPosition("OPPONENT_CREATURE", randomCardPositions[3], false, -1), 3, "DAMAGE_NUMBER", twoCardAnimation4.GetNumberUpdateTime());

      // Uses the same one-replay rule and delay sum as the single-effect handler, but the replay
      // calls this handler again and so draws new random targets.
      if (playMultipleHits && sender != null) {
        float delayTime = 0;
        if (twoCardAnimationBinding.projectilePrefab != null) {
          delayTime += twoCardAnimationBinding.projectileFlyDuration;
        }
        if (twoCardAnimationBinding.targetEffectPrefab != null) {
          delayTime += twoCardAnimationBinding.targetEffectDuration;
        }
        animationTestBattleScreenViewBindings.StartCoroutine(this.DelayedRepeat(delayTime, true));
      }
    }
  }
}
