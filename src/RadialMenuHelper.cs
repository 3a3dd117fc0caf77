/*
 * Drives the global menu overlay that survives scene loads: the top bar with location progress,
 * level, PvP energy and currencies, the slide-in navigation panel, the exit-game popup and the
 * faction icon. The constructor finds or creates the menu root, applies the mobile or desktop
 * layout, wires the buttons and leaves everything hidden. Clicks become string events passed to
 * onGlobalEvent, and the last string event is kept for DispatchLastEventAgain. A one-second timer,
 * started by EnableMenu and stopped by HideMenu, counts PvP energy regeneration down locally from
 * the values last pushed through UpdatePvpBarModel.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

namespace Dorrefen 
{
	public class RadialMenuHelper {
		public SharedDelegateTypes.GlobalEventDelegate onGlobalEvent;
		public delegate void OnShowExitGameDelegate();
		public OnShowExitGameDelegate onShowExitGameDelegate;
		
		protected GlobalMenuViewBindings viewBindings;
		protected ClickAndDragContainer clickAndDragContainer;		
		protected GlobalBaseChatViewBindings chatViewBindings;

		/// <summary>
		/// Defaults for the energy cap and the regeneration interval in seconds; UpdatePvpBarModel
		/// overwrites both, while the points gained per cycle stay fixed at 3.
		/// </summary>
		protected int maxPvpEnergy = 300;
		protected int pvpEnergyRegenerationInterval = 90;
		protected int ENERGY_REGENERATION_POINTS = 3;		
		
		protected int currentPvpEnergy;
		protected float secondsToNextPvpEnergyRefresh;
		protected Timer timerGUI;
		
		/// <summary>
		/// MinValue means no server values have arrived yet; OnTimerHandler ignores ticks until
		/// UpdatePvpBarModel sets a real time.
		/// </summary>
		protected DateTime lastTimerTick = DateTime.MinValue;
		/// <summary>
		/// Starts true so that the HideMenu call at the end of the constructor gets past
		/// CloseNavigation's guard, which hides the panel and leaves this false.
		/// </summary>
		protected bool naviEnabled = true;

		protected string lastEventType;

		protected LocationDataVo currentLocationData;

		protected string imageFactionIcon;
		protected CachedTextureLoader textureLoader;
		
		protected MenuTopBars topbarMode;

		protected Vector3 posNavigationHidden;
		protected Vector3 posNavigationVisible;

		public RadialMenuHelper(GameObject prefabUIRootGlobalMenu, CachedTextureLoader textureLoader)
		{
			viewBindings = GameObject.FindObjectOfType(typeof(GlobalMenuViewBindings)) as GlobalMenuViewBindings;
		
			// If this is the first time, it will be instantiated. On all following cases it will be just found and reused ( DoNotDestroy )			
			if ( viewBindings == null)
			{
				var parent = NGUITools.AddChild( null, prefabUIRootGlobalMenu);
				viewBindings = parent.GetComponentInChildren(typeof(GlobalMenuViewBindings)) as GlobalMenuViewBindings;
				viewBindings.gameObject.name = "UIRootGlobalMenuAndChat";
			}
			// The root is kept across scene loads, which is what lets later constructions find it
			// instead of creating a second one.
			GameObject.DontDestroyOnLoad(viewBindings.gameObject);
			
			this.textureLoader = textureLoader;
			
			CustomUIDesignSwitch.ForceInitializationForAll();

			clickAndDragContainer = viewBindings.panelMenuNavigation.GetComponent(typeof(ClickAndDragContainer)) as ClickAndDragContainer;
			// Dragging stays off while the navigation is closed; ShowNavigation turns it on and
			// CloseNavigation turns it off again.
			clickAndDragContainer.enabled = false;		

			if (PlatformCheckTool.IsMobile())
			{
				InitMenuMobile();
			} else {
				InitMenuDesktop();
			}		
			
			NGUITools.SetActive(viewBindings.GetComponent<InformationPopupViewBindings>().panelGlobalInformationPopup.gameObject,false);
			GlobalAppSettings.CheckScreenRationAndUpdateUIRoot(viewBindings.GetComponent<UIRoot>());

			clickAndDragContainer.onObjectClickComplete += OnButtonClickComplete;
			UIEventListener.Get(viewBindings.buttonMenuTopOpenFaction.gameObject).onClick += OnClickButtonMenuTopOpenFaction;
			UIEventListener.Get(viewBindings.buttonOpenMenu.gameObject).onClick += OnClickButtonOpenMenu;
			UIEventListener.Get(viewBindings.buttonMenuAddDiamonds.gameObject).onClick += OnClickButtonMenuAddDiamonds;
			UIEventListener.Get(viewBindings.spriteCloseNavigationCollider.gameObject).onClick += OnClickSpriteCloseNavigationCollider;
			
			timerGUI = new Timer (1.0f,"menuTimer");
			timerGUI.onTimer += OnTimerHandler;
			
			HideMenu();
						
			// Pearls start at -1, which IsCurrencyInitialized reads from the label as "not yet
			// received"; badges of 0 keep the badge label and icon hidden.
			UpdateCurrencies (-1, -1, -1, 0);
		}
		
		private void InitMenuDesktop() 
		{
			InitChatGUI(viewBindings.prefabChatDesktop);
			var customUIDesignSwitches = viewBindings.panelMenuNavigation.GetComponentsInChildren<CustomUIDesignSwitch>( true );
			// The first CustomUIDesignSwitch under the panel, inactive ones included, supplies the
			// visible position; the hidden position is 200 units lower here and 100 units lower on
			// mobile.
			var menuTransition = customUIDesignSwitches[0];
			posNavigationVisible = menuTransition.desktopPosition;
			posNavigationHidden = new Vector3(posNavigationVisible.x, posNavigationVisible.y - 200,posNavigationVisible.z);
			
			
			UIEventListener.Get(viewBindings.buttonShowExitGame.gameObject).onClick += OnClickButtonShowExitGame;
			UIEventListener.Get(viewBindings.buttonExitGame.gameObject).onClick += OnClickButtonExitGame;
			UIEventListener.Get(viewBindings.buttonCancelExitGame.gameObject).onClick += OnClickButtonCancelExitGame;
			clickAndDragContainer.horizontalContainerDraggingEnabled = false;
		}
		
		private void InitMenuMobile() 
		{		
			InitChatGUI(viewBindings.prefabChatMobile);
		
			UIEventListener.Get(viewBindings.buttonExitGame.gameObject).onClick += OnClickButtonExitGame;
			UIEventListener.Get(viewBindings.buttonCancelExitGame.gameObject).onClick += OnClickButtonCancelExitGame;

			var customUIDesignSwitches = viewBindings.panelMenuNavigation.GetComponentsInChildren<CustomUIDesignSwitch>( true );
			var menuTransition = customUIDesignSwitches[0];
			posNavigationVisible = menuTransition.mobilePosition;
			posNavigationHidden = new Vector3(posNavigationVisible.x, posNavigationVisible.y - 100,posNavigationVisible.z);
		}
		
		private void InitChatGUI(GameObject platformChatPrefab) 
		{
			var chat = NGUITools.AddChild(viewBindings.gameObject, platformChatPrefab);
			chat.name =  platformChatPrefab.name;
			chat.transform.localPosition = platformChatPrefab.transform.localPosition;
			// The chat bindings are found by a scene-wide search after the chat prefab is added,
			// not read from the new child.
			chatViewBindings = GameObject.FindObjectOfType(typeof(GlobalBaseChatViewBindings)) as GlobalBaseChatViewBindings;
		}
		
		public void CheckScreenResultionAndUpdateMenuRoot() 
		{
			GlobalAppSettings.CheckScreenRationAndUpdateUIRoot( viewBindings.GetComponent<UIRoot>() );
		}

		public GlobalGUIElementsViewbindings GetGlobalGUIElementsViewbindings()
		{
			return viewBindings.GetComponent<GlobalGUIElementsViewbindings>();
		}
		
		public InformationPopupViewBindings GetGlobalInformationPopupViewBindings()
		{
			return viewBindings.GetComponent<InformationPopupViewBindings>();
		}

		public bool IsNaviEnabled() 
		{
			return naviEnabled;
		}

		public void EnableMenu(MenuTopBars topbarMode, MenuMiddleButton middleMode) 
		{
			this.topbarMode = topbarMode;

			NGUITools.SetActive (viewBindings.containerGlobalMenu.gameObject,true);
			// Any mode except NONE shows the top bar and level; PROGRESS_AND_LEVEL adds the
			// progress container and PVP_ENERGY_AND_LEVEL the energy container.
			NGUITools.SetActiveSelf(viewBindings.panelMenuTopBar.gameObject,topbarMode != MenuTopBars.NONE);
			
			NGUITools.SetActive (viewBindings.containerProgress ,topbarMode == MenuTopBars.PROGRESS_AND_LEVEL);
			NGUITools.SetActive (viewBindings.containerLevel, topbarMode != MenuTopBars.NONE);
			NGUITools.SetActive (viewBindings.containerPvpEnergy, topbarMode == MenuTopBars.PVP_ENERGY_AND_LEVEL);
			NGUITools.SetActive (viewBindings.containerFaction ,middleMode == MenuMiddleButton.MIDDLE_FACTION_BUTTON);
			timerGUI.Start();
		}
		
		public void HideMenu() 
		{
			timerGUI.Stop();
			CloseNavigation();			
			NGUITools.SetActive (viewBindings.containerGlobalMenu.gameObject,false);
		}

		public void UpdateProgressBarModel(int progressValue, bool isRaidScreen) 
		{
			if( isRaidScreen )
			{
				G.Message( viewBindings.labelPercentageProgress, "menu.raidProgress", progressValue.ToString() );
			}else{
				G.Message( viewBindings.labelPercentageProgress, "menu.locationProgress", progressValue.ToString() );
			}
			// progressValue is a percentage: 75 gives a fill of 0.75.
			viewBindings.spritePercentageProgress.fillAmount = progressValue * 0.01f;
		}

		public void UpdateLevelBarModel(int currentLevel, int currentXp, int nextLevelXp, int xpPercentage) 
		{
			// A level of zero or below leaves the label and the bar unchanged.
			if (currentLevel > 0) 
			{
				object[] labelVars = new object[] { currentLevel };
				G.Message(viewBindings.labelMenuLevel, "menu.level", labelVars);
				viewBindings.spriteMenuLevelProgress.fillAmount = xpPercentage * 0.01f;
			}
		}

		public void UpdatePvpBarModel(int secondsToNextPvpEnergyRefresh, int currentPvpEnergy, int maxPvpEnergy, int energyPvpRegenerationInterval) 
		{
			// Resets the local countdown base, so elapsed time is measured from the moment these
			// server values arrived.
			lastTimerTick = System.DateTime.Now;
			this.secondsToNextPvpEnergyRefresh = secondsToNextPvpEnergyRefresh;
			this.currentPvpEnergy = currentPvpEnergy;
			this.maxPvpEnergy = maxPvpEnergy;
			this.pvpEnergyRegenerationInterval = energyPvpRegenerationInterval;			

			UpdatePvpEnergyLabelsAndBar();
		}
		
		protected void OnTimerHandler(Timer sender) 
		{
			if (lastTimerTick == System.DateTime.MinValue) return;
			
			TimeSpan dif = System.DateTime.Now - lastTimerTick;
			// Holds seconds, not milliseconds, matching the units of
			// secondsToNextPvpEnergyRefresh.
			float elapsedTimeMs = (float)dif.TotalSeconds;
			
			lastTimerTick = System.DateTime.Now;
			// At or above the cap the countdown pauses and the labels are not refreshed.
			if (currentPvpEnergy < maxPvpEnergy) 
			{
				secondsToNextPvpEnergyRefresh -= elapsedTimeMs;
				// Rounding makes anything that rounds to 0 count as due. Example with interval 90:
				// 2 s left and 185 s elapsed gives -183; cycles = 2.033, truncated to 2; energy
				// grows by (2 + 1) * 3 = 9, and the next refresh is 90 - 90 * 0.033 = 87 s.
				if (Math.Round(secondsToNextPvpEnergyRefresh) <= 0) 
				{
					float energyRegenerationCyclesToTick = -(secondsToNextPvpEnergyRefresh / pvpEnergyRegenerationInterval);
					int numEnergyRegenerationCyclesToTick = (int)Math.Truncate(energyRegenerationCyclesToTick);
					currentPvpEnergy += (numEnergyRegenerationCyclesToTick + 1) * ENERGY_REGENERATION_POINTS;				
					
					if (Math.Round(secondsToNextPvpEnergyRefresh) == 0) {
						secondsToNextPvpEnergyRefresh = pvpEnergyRegenerationInterval;	
					} else {
						secondsToNextPvpEnergyRefresh = pvpEnergyRegenerationInterval - (pvpEnergyRegenerationInterval * (energyRegenerationCyclesToTick - numEnergyRegenerationCyclesToTick));
					}
					
					// Several cycles caught up at once can pass the cap, so the value is clamped.
					if (currentPvpEnergy > maxPvpEnergy) currentPvpEnergy = maxPvpEnergy;
				}

				UpdatePvpEnergyLabelsAndBar();
			}			
		}
		
		protected void UpdatePvpEnergyLabelsAndBar() 
		{					
			object[] labelPvpEnergyVars = new object[] { currentPvpEnergy.ToString() + "/" + maxPvpEnergy.ToString() };

			// A cap of 0 would divide by zero, so the bar and the energy label are then left
			// unchanged.
			if (maxPvpEnergy > 0) {
				viewBindings.spritePvpEnergyProgress.fillAmount = (1.0f * currentPvpEnergy) / maxPvpEnergy;
				G.Message(viewBindings.labelPvpEnergy, "menu.vengeance", labelPvpEnergyVars);
			}
			
			// The countdown label is shown only while time remains.
			NGUITools.SetActive(viewBindings.labelPvpEnergyTimer.gameObject, (secondsToNextPvpEnergyRefresh > 0));
			UpdateTimerLabel(viewBindings.labelPvpEnergyTimer, secondsToNextPvpEnergyRefresh);
		}
		
		protected void UpdateTimerLabel(UILabel currentLabel, float currentSecondsToNextRefresh) 
		{
			// Example: 125.4 s rounds to 125, giving 2 minutes and 5 seconds, shown as "2:05".
			int secondsToNextRefreshInt = (int)Math.Round(currentSecondsToNextRefresh);

			int seconds = secondsToNextRefreshInt % 60;
			int minutes = (int)Math.Floor(secondsToNextRefreshInt / 60.0);

			string secondsToNextRefreshString = minutes.ToString();
			secondsToNextRefreshString += ':' + (seconds < 10 ? '0' + seconds.ToString() : seconds.ToString());
			
			currentLabel.text = secondsToNextRefreshString;
		}

		protected void OnTextureLoadComplete (Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			// On a failed load the icon stays disabled, as UpdateLocationData left it.
			if ( loadedTexture == null )
			{
				return;
			}			
	
			viewBindings.textureTopFactionIcon.mainTexture = loadedTexture;
			viewBindings.textureTopFactionIcon.enabled = true;
		}
		
		public bool IsCurrencyInitialized()
		{
			return viewBindings.labelPearls.text != "-1";
		}
		
		public void UpdateCurrencies (int numPearls, int numRubies, int numDiamonds, int numBadges)
		{
			// The badge text is set only for positive counts; rubies are shown against
			// BLOOD_RUBY_CAP, as in "count/cap".
			if (numBadges > 0)
				viewBindings.labelBadges.text = numBadges.ToString () + "/2k";
			NGUITools.SetActive( viewBindings.labelBadges.gameObject, numBadges > 0 );
			NGUITools.SetActive( viewBindings.spriteMenuBadges.gameObject, numBadges > 0 );
			viewBindings.labelPearls.text =  numPearls.ToString ();
			viewBindings.labelRubies.text = numRubies.ToString () + "/" + DorrefenConstants.BLOOD_RUBY_CAP.ToString();
			viewBindings.labelDiamonds.text = numDiamonds.ToString ();
		}
		
		public void UpdateLocationData(LocationDataVo currentLocationData)
		{
			this.currentLocationData = currentLocationData;
			
			int progressVesselsOpened = 0;
			float percentage = 0;
			
			if ( this.currentLocationData != null )
			{
				
				string translatedImage = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( this.currentLocationData.factionUnityImageGray );
				// The icon is reloaded only when the translated name changes: the old use
				// reference is released, and the icon stays disabled until OnTextureLoadComplete
				// enables it.
				if (imageFactionIcon != translatedImage)
				{
					viewBindings.textureTopFactionIcon.enabled = false;
					if (imageFactionIcon != null )
					{
						textureLoader.RemoveUseReference( imageFactionIcon, this );
					}
					imageFactionIcon = translatedImage;

					textureLoader.LoadTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath()+"/factions", imageFactionIcon, this, OnTextureLoadComplete );
				}

				// Counts the unlocked rewards at the start of the list and stops at the first
				// locked one: unlocked, unlocked, locked, unlocked gives 2.
				for( int i = 0; i < currentLocationData.factionRewards.Length; i++ )
				{
					if( !currentLocationData.factionRewards[i].locked ) 
					{
						progressVesselsOpened++;
					}
					else
					{
						break;
					}
				}
				
				// The location percentage becomes a fill fraction: 40 gives 0.4.
				percentage = currentLocationData.factionProgressPercentage/100f;
			}

			//set progress ring
			if(progressVesselsOpened < 5) 
			{
				// Null location data leaves 0 vessels, an empty ring and every orb hidden; five or
				// more vessels fill the ring whatever the percentage is, and orb n shows once n
				// vessels are open.
				viewBindings.spriteTopFactionProgressRing.fillAmount = percentage;
			} else {
				viewBindings.spriteTopFactionProgressRing.fillAmount = 1;
			}
			
			//open blue status vials according to progress
			NGUITools.SetActive(viewBindings.spriteTopBlueOrb1.gameObject, (progressVesselsOpened >= 1));
			NGUITools.SetActive(viewBindings.spriteTopBlueOrb2.gameObject, (progressVesselsOpened >= 2));		
			NGUITools.SetActive(viewBindings.spriteTopBlueOrb3.gameObject, (progressVesselsOpened >= 3));			
			NGUITools.SetActive(viewBindings.spriteTopBlueOrb4.gameObject, (progressVesselsOpened >= 4));			
			NGUITools.SetActive(viewBindings.spriteTopBlueOrb5.gameObject, (progressVesselsOpened >= 5));
		}
		
		
		/// <summary>
		/// Collects colliders in this order: open-menu button, close-navigation collider, glass
		/// pane if includeGlassPane is true, then the chat background.
		/// </summary>
		public CustomList<Collider> GetGlobalBlockingColliders(bool includeGlassPane = true)
		{
			CustomList<Collider> blocking = new CustomList<Collider>();
			blocking.Add(viewBindings.buttonOpenMenu.gameObject.GetComponent(typeof(Collider)) as Collider);
			blocking.Add(viewBindings.spriteCloseNavigationCollider.gameObject.GetComponent(typeof(Collider)) as Collider);
			if (includeGlassPane) 
			{
				blocking.Add(this.GetGlobalGUIElementsViewbindings().spriteGlassPane.gameObject.GetComponent(typeof(Collider)) as Collider);
			}
			blocking.Add(chatViewBindings.spriteChatBackground.gameObject.GetComponent(typeof(Collider)) as Collider);
			return blocking;
		}
		
		public void DispatchEvent(GlobalEvent globalEvent) 
		{
			// This overload does not update lastEventType, so DispatchLastEventAgain only replays
			// string events.
			if (onGlobalEvent != null) onGlobalEvent(globalEvent);
		}
		
		public void DispatchEvent(string globalEventType) 
		{
			if (onGlobalEvent != null) 
			{
				// The event type is recorded only when a listener is attached.
				lastEventType = globalEventType;
				onGlobalEvent(new GlobalEvent(globalEventType));
			}
		}
		
		public void DispatchLastEventAgain() 
		{
			// Replays the last string event as a new GlobalEvent; nothing happens if no string
			// event was ever dispatched.
			if (lastEventType != null) onGlobalEvent(new GlobalEvent(lastEventType));
		}
		
		public void ForceReload()
		{
			DispatchEvent("FORCE_RELOAD");
		}

		public void ForceApplicationUpdate()
		{
			DispatchEvent("FORCE_APPLICATION_UPDATE");
		}

		protected void OnClickButtonMenuTopOpenFaction(GameObject sender)
		{
			DispatchEvent("MENU_TOP_BUTTON_SHOW_FACTION_REWARDS");
		}
		
		protected void OnButtonClickComplete(GameObject sender) 
		{
			// The navigation closes on every completed click, even a null sender, before the
			// sender is matched to a menu event.
			CloseNavigation();			
			if (sender == null) return;
			
			if (sender == viewBindings.buttonMenuCardOverview.gameObject) 
			{
				DispatchEvent("MENU_CARD_OVERVIEW");
			} else if (sender == viewBindings.buttonMenuDeckEditor.gameObject) {
				DispatchEvent("MENU_DECK_EDITOR");
			} else if (sender == viewBindings.buttonMenuHome.gameObject) {
				DispatchEvent("MENU_HOME");
			} else if (sender == viewBindings.buttonMenuPvp.gameObject) {
				DispatchEvent("MENU_RANKED_PVP");
			} else if (sender == viewBindings.buttonMenuQuests.gameObject) {
				DispatchEvent("MENU_QUESTS");
			} else if (sender == viewBindings.buttonMenuRaid.gameObject) {
				DispatchEvent("MENU_RAID");
			} else if (sender == viewBindings.buttonMenuSettings.gameObject) {
				DispatchEvent("MENU_SETTINGS");
			} else if (sender == viewBindings.buttonMenuShop.gameObject) {
				DispatchEvent("MENU_SHOP");
			} else if (sender == viewBindings.buttonRankings.gameObject) {
				DispatchEvent("MENU_RANKINGS");
			}
		}	
		
		protected void OnClickButtonMenuAddDiamonds(GameObject sender)
		{
			DispatchEvent("MENU_SHOW_SHOP_BLOOD_DIAMONDS");
		}

		protected void OnClickButtonOpenMenu(GameObject sender) 
		{
			ShowNavigation();
		}
		
		protected void ShowNavigation() 
		{
			// Already open: doing nothing avoids restarting the tweens and firing
			// MENU_NAVIGATION_OPENED twice.
			if (naviEnabled) return;
			naviEnabled = true;

			// Both panels are made transparent before they are activated, so they fade in over
			// 0.25 s while the navigation slides to its visible position.
			viewBindings.panelMenuNavigation.alpha = (0);
			viewBindings.panelCloseNavigationCollider.alpha = (0);
			// These two buttons stay disabled while the navigation is open; CloseNavigation
			// enables them again.
			viewBindings.buttonOpenMenu.isEnabled = false;
			viewBindings.buttonMenuAddDiamonds.isEnabled = false;
			clickAndDragContainer.enabled = true;
			
			NGUITools.SetActive( viewBindings.spriteCloseNavigationCollider.gameObject, true );
			NGUITools.SetActive( viewBindings.panelMenuNavigation.gameObject, true );
			NGUITools.SetActive( viewBindings.panelCloseNavigationCollider.gameObject, true );
			
			HOTween.To(viewBindings.panelMenuNavigation.gameObject.transform, .25f, new TweenParms().Prop("localPosition",posNavigationVisible));
			
			HOTween.To(viewBindings.panelMenuNavigation, .25f, new TweenParms().Prop("alpha", 1));
			HOTween.To(viewBindings.panelCloseNavigationCollider, .25f, new TweenParms().Prop("alpha", 1));
			
			DispatchEvent("MENU_NAVIGATION_OPENED");
		}
		
		
		protected void OnClickSpriteCloseNavigationCollider (GameObject sender)
		{
			CloseNavigation();
		}

		protected void OnClickButtonShowExitGame(GameObject sender) 
		{
			if( onShowExitGameDelegate != null )
			{
				// The listener is told before the popup and the glass pane are shown.
				onShowExitGameDelegate();
			}
			ShowPanelExitGame ();
		}
		
		protected void OnClickButtonExitGame(GameObject sender) 
		{
			Application.Quit();
		}

		public void ShowPanelExitGame ()
		{
			// The pane is raised to depth 310 with the dark sprite; cancelling goes back to depth
			// 100 and the lighter sprite.
			MakeGlassPaneMoreOpaque();
		
			NGUITools.SetActive( this.GetGlobalGUIElementsViewbindings().panelGlassPane.gameObject, true);
			NGUITools.SetActive( viewBindings.panelExitGame.gameObject, true);
		}
		
		public void MakeGlassPaneLessOpaque ()
		{
			var avbArrayGlassPane = this.GetGlobalGUIElementsViewbindings().panelGlassPane.gameObject.GetComponentsInChildren<UISprite>(true); // Child inside the collider
			// Uses the first UISprite under the pane, inactive ones included.
			var spriteGlassPane = avbArrayGlassPane[0];
			spriteGlassPane.spriteName = "glass_pane_10x10_v1";
			this.GetGlobalGUIElementsViewbindings().panelGlassPane.depth = 100;
		}
		
		public void MakeGlassPaneMoreOpaque ()
		{
			
			this.GetGlobalGUIElementsViewbindings().panelGlassPane.depth = 310; // When showing pane above the navigation (alert in login)
			var avbArrayGlassPane = this.GetGlobalGUIElementsViewbindings().panelGlassPane.gameObject.GetComponentsInChildren<UISprite>(true); // Child inside the collider
			var spriteGlassPane = avbArrayGlassPane[0];
			spriteGlassPane.spriteName = "black_90op_1px";
		}
		
		protected void OnClickButtonCancelExitGame(GameObject sender) 
		{			
			MakeGlassPaneLessOpaque ();
			
			HideExitGamePopup ();

			NGUITools.SetActive( this.GetGlobalGUIElementsViewbindings().panelGlassPane.gameObject, false);
		}
		
		public void HideExitGamePopup ()
		{
			NGUITools.SetActive( viewBindings.panelExitGame.gameObject, false);
		}
		
		protected void CloseNavigation() 
		{
			if (!naviEnabled) return;
			// Cleared at once, so OnCompleteCloseNavigation can tell whether the navigation was
			// reopened during the fade.
			naviEnabled = false;
			
			viewBindings.buttonOpenMenu.isEnabled = true;
			viewBindings.buttonMenuAddDiamonds.isEnabled = true;
			NGUITools.SetActive( viewBindings.panelCloseNavigationCollider.gameObject, false);
			clickAndDragContainer.enabled = false;

			// Both stored positions take the panel's current x, so the slide moves only vertically
			// and keeps any horizontal offset.
			posNavigationHidden.x = viewBindings.panelMenuNavigation.transform.localPosition.x;
			posNavigationVisible.x = viewBindings.panelMenuNavigation.transform.localPosition.x;
			
			HOTween.To(viewBindings.panelMenuNavigation.gameObject.transform, .25f, new TweenParms().Prop("localPosition", posNavigationHidden));
			HOTween.To(viewBindings.panelMenuNavigation, .25f, new TweenParms().Prop("alpha", 0));
			
			// The completion callback hangs on the glow fade, so the panels are deactivated only
			// after the 0.25 s tweens end.
			HOTween.To(viewBindings.spriteNavigationBlueGlow, .25f, new TweenParms().Prop("alpha", 0).OnComplete(OnCompleteCloseNavigation));
			DispatchEvent("MENU_NAVIGATION_CLOSED");
		}
		
		protected void OnCompleteCloseNavigation() 
		{
			// If ShowNavigation ran during the fade, the flag is true again and the panels stay
			// active.
			if (naviEnabled) return;
			NGUITools.SetActiveSelf( viewBindings.panelMenuNavigation.gameObject, false);
			NGUITools.SetActiveSelf( viewBindings.panelCloseNavigationCollider.gameObject, false);
		}
	}
}
