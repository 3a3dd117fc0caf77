/*
 * Shows the same rankings as 50 fixed slots in two columns and steps through the ranking array 50
 * at a time with previous and next buttons. Vertical dragging is turned off, the pager panel is
 * hidden and the paging buttons are shown. Each server reply restarts at the first page, and the
 * buttons then move the offset field and refill the slots, enabling and disabling themselves at
 * the ends. A looping background video is loaded on activation and released on scene unload.
 */
using UnityEngine;

namespace Dorrefen {	
	public class RankingsControllerDesktop : RankingsController {
		
		public RankingsControllerDesktop (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader
		                           , SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo
		                           , CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader
		                            , soundManager, achievementManager, playerDataVo, coreDataStorageVo) {
			this.rankingEntryControls = new CustomList<RankingsEntryViewBinding>();
		}	
		
		override public void ActivateController(RankingsViewBindings rankingsViewBindings) {
			base.ActivateController(rankingsViewBindings);
			
			// Registers this controller as a user of the video texture;
			// ClearRessourcesBeforeSceneUnload drops every reference held by it.
			this.textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/otherVideos"
                                                    , "Rankings_5sec_V1_windows.unity3d", this, OnMovieTextureLoadComplete);
		}
		
		override public void ClearRessourcesBeforeSceneUnload() {
			base.ClearRessourcesBeforeSceneUnload();
			
			this.textureLoader.RemoveAllUseReferencesForObject(this);
		}
		
		override protected void InitControls() {
			// The slots never move, so dragging is disabled before the 50 slots are created in the
			// container.
			this.clickAndDragContainerRankings.verticalContainerDraggingEnabled = false;
			CreateEntryControlsDesktop();
		}
		
		protected override void AddEventListeners() {
			this.rankingsViewBindings.popupListRankingType.onChange.Add(new EventDelegate(OnChangePopupListRankingType));
			UIEventListener.Get(this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
			
			NGUITools.SetActive(this.rankingsViewBindings.panelPagingButtons.gameObject, true);
			NGUITools.SetActive(this.rankingsViewBindings.panelPager.gameObject, false);
			UIEventListener.Get(this.rankingsViewBindings.buttonPrevious.gameObject).onClick += OnClickButtonPrevious;
			UIEventListener.Get(this.rankingsViewBindings.buttonNext.gameObject).onClick += OnClickButtonNext;
			// Called from the base ActivateController before it resets offset to 0, so this checks
			// the value left from earlier; on first activation it is 0 and previous starts
			// disabled.
			if (this.offset == 0) {
				this.DeactivateButton(this.rankingsViewBindings.buttonPrevious);
			}
						
			UIEventListener.Get(this.rankingsViewBindings.popupListRankingType.gameObject).onClick += OnClickPopupList;
		}
		
		protected void CreateEntryControlsDesktop() {
			this.rankingEntryControls = new CustomList<RankingsEntryViewBinding>();
			int yPosCounter = 0;
			// Slots 0-24 form the left column at x -700 and slots 25-49 the right column at x 50.
			// yPosCounter resets after slot 24, so both columns run from y 330 down to -390 in
			// 30-unit steps. Stripes hide odd slots on the left and even slots on the right, so
			// slots 0 and 25, the top of each column, both keep their background.
			for (int i=0; i<ENTRY_COUNT_PER_PAGE_DESKTOP; i++) {
				GameObject rankingEntryElement = NGUITools.AddChild(this.clickAndDragContainerRankings.gameObject, this.rankingsViewBindings.prefabRankingsEntryViewBinding);
				rankingEntryElement.name = "rankingEntry" + i.ToString();
				int xPos;
				if (i < 25) {
					xPos = -700;
				} else {
					xPos = 50;
				}
				int yPos = 330 - (yPosCounter*30);
				RankingsEntryViewBinding rankingsEntryViewBinding = rankingEntryElement.GetComponent<RankingsEntryViewBinding>();	
				if (i < 25) {
					if (i % 2 != 0) {
						NGUITools.SetActive(rankingsEntryViewBinding.spriteBackground.gameObject, false);
					}
				} else {
					if (i % 2 == 0) {
						NGUITools.SetActive(rankingsEntryViewBinding.spriteBackground.gameObject, false);
					}
				}
				rankingEntryElement.transform.localPosition = new Vector3(xPos, yPos, 0);
				NGUITools.SetActive(rankingEntryElement.gameObject, true);
				this.rankingEntryControls.Add(rankingsEntryViewBinding);
				if (i == 24) {
					yPosCounter = 0;
				} else {
					yPosCounter++;
				}
			}	
		}
		
		protected void OnMovieTextureLoadComplete(MovieTexture loadedTexture, string imageName, string requestIdString, object requestIdObject) {
			// A null texture leaves the video background inactive.
			if (loadedTexture != null) {
				NGUITools.SetActive(this.rankingsViewBindings.textureVideoBackground.gameObject, true);
				loadedTexture.loop = true;
				loadedTexture.Play();
				this.rankingsViewBindings.textureVideoBackground.mainTexture = loadedTexture;
			}
		}
		
		override protected void ProcessRankingResponse(Response e) {	
			RankingReponseVo rankingResponse;
			if(this.CheckResponseError(e, out rankingResponse)){
			} else {
				// ResetScrollPositionToStart sets offset to 0, so every newly loaded type opens at
				// page one with previous disabled and next enabled.
				ResetScrollPositionToStart();
				this.currentRankingData = rankingResponse.data.rankings;
				UpdateEntryControlsDesktop(0);
				this.DeactivateButton(this.rankingsViewBindings.buttonPrevious);
				this.ActivateButton(this.rankingsViewBindings.buttonNext);
				HideSceneChangeOverlay();
			}
		}
		
		private void ActivateButton(UIButton button) {
			button.isEnabled = true;
		}
		
		private void DeactivateButton(UIButton button) {
			button.isEnabled = false;		
		}
		
		protected void OnClickButtonPrevious(GameObject go) {
			// E.g. offset 100 goes to 50 with previous still enabled; 50 goes to 0 and disables
			// it.
			if (this.offset == 0) {
				this.DeactivateButton(this.rankingsViewBindings.buttonPrevious);
				return;
			}
			this.ActivateButton(this.rankingsViewBindings.buttonNext);
			this.offset = this.offset - ENTRY_COUNT_PER_PAGE_DESKTOP;
			if (this.offset == 0) {
				this.DeactivateButton(this.rankingsViewBindings.buttonPrevious);
			}
			UpdateEntryControlsDesktop(this.offset);
		}
		
		protected void OnClickButtonNext(GameObject go) {
			// 450 is the start of the last 50-row page within the 500-entry limit. Next disables
			// itself there, or when the following page would run past the data: with 120 rankings,
			// offset 50 leaves it on (100 ≤ 120) but offset 100 turns it off (150 > 120).
			if (this.offset == 450) {
				return;
			}
			this.ActivateButton(this.rankingsViewBindings.buttonPrevious);
			this.offset = this.offset + ENTRY_COUNT_PER_PAGE_DESKTOP;
			if (this.offset >= 450 || (this.offset + ENTRY_COUNT_PER_PAGE_DESKTOP) > this.currentRankingData.Length) {
				this.DeactivateButton(this.rankingsViewBindings.buttonNext);
			}			
			UpdateEntryControlsDesktop(this.offset);
		}		
	}
}
