/*
 * Runs the home screen. ActivateController wires the menu, labels and click handlers, then
 * ShowHome requests home/showHome, and ProcessShowHomeScreenResponse rebuilds the screen from the
 * reply. The reply is kept in homeDataVo, which ShowShopPanel, ShowNews, ShowPreviousNews and
 * ShowDailyRewards all read, so they run only after a successful response and after
 * homeViewBindings has been set. Buy clicks go through ExecuteBuyAction to a card or booster
 * purchase; a card purchase reloads the whole screen through ShowHome, while a booster purchase
 * opens the booster panel. Images arrive through asynchronous texture callbacks that carry their
 * own placement data.
 */
using Dorrefen;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnionAssets.FLE;
using UnityEngine;

namespace Dorrefen
{

	public class HomeController : ShopBaseController
	{
		//Others
		protected HomeViewBindings homeViewBindings;

		//Datastorage model
		protected ShowHomeVo homeDataVo;

		//DailyLoginRewards
		protected DailyRewardsViewBindings dailyRewardsViewBindings;

		public HomeController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{

			// Hides the panel at construction so it stays out of view until the reply handling
			// shows it.
			if (GameObject.Find ("panelHome") != null) 
			{
				NGUITools.SetActive(GameObject.Find ("panelHome"), false); 
			}
		}

		protected override int GetBoosterWidth()
		{
			return 131;
		}

		protected override int GetBoosterHeight()
		{
			return 207;
		}

		public override string[] GetNeededAssetBundles()
		{
			return new string[] { "ShopAtlas"};
		}

		public virtual void ActivateController (HomeViewBindings homeViewBindings)
		{
			this.radialMenuHelper.EnableMenu (MenuTopBars.NONE, MenuMiddleButton.NONE);
			
			UpdatePlayerDataAndMenuBarsAndCurrencies (this.playerDataStorageVo.playerServerVo);
			
			this.homeViewBindings = homeViewBindings;
			
			ActivateSharedControllerFunctions (homeViewBindings);
			
			// Takes the first DailyRewardsViewBindings under the rewards panel, inactive ones
			// included, so it is found even while the panel is hidden.
			dailyRewardsViewBindings = homeViewBindings.panelRewards.GetComponentsInChildren<DailyRewardsViewBindings> (true) [0];
			
			
			// AddEventListener uses dailyRewardsViewBindings, so it must come after the lookup
			// above.
			AddEventListener ();
			
			// Requires a GlobalControllerStarter in the scene; in skip-login mode the animation
			// test button is hidden.
			if (GameObject.FindObjectOfType<GlobalControllerStarter> ().debugSkipLogin) 
			{
				NGUITools.SetActive (homeViewBindings.buttonAnimationTest.gameObject, false);
			}
			
			UIEventListener.Get (homeViewBindings.buttonHomeExitGame.gameObject).onClick += OnClickButtonShowExitGameDesktop;
			
			if(this.playerDataStorageVo.isLoggedIn)
			{
				// The account label is filled only for a logged-in player and shows the player
				// name together with the server id.
				G.Message(this.homeViewBindings.labelCurrentAccount, "account.unity.currentAccount", new string[] {this.playerDataStorageVo.playerServerVo.name, GlobalAppSettings.serverId});
			}
			
			
			if (Application.platform == RuntimePlatform.Android) 
			{
				G.Message (this.homeViewBindings.labelGameVersion, "home.gameVersion", new string[] { "1.000_1f_m" });
			} 
			else 
			{
				G.Message (this.homeViewBindings.labelGameVersion, "home.gameVersion", new string[] { "1.002_1f" });
			}

			// Only starts the server request; the rest of the screen is built later in
			// ProcessShowHomeScreenResponse.
			ShowHome ();
			
			if (Application.isEditor) 
			{
				NGUITools.SetActive (this.homeViewBindings.buttonPlayReplay.gameObject, true);
			}
			
			CheckForPendingAndroidPurchases ();




			// The explanation stays visible until a useAchievements preference exists;
			// OnConnectionResultReceived hides it again.
			if (!PlayerPrefs.HasKey ("useAchievements") ) 
			{
				NGUITools.SetActive (this.homeViewBindings.labelAchievementExplanation.gameObject, true);
			}
		}

		protected void AddEventListener()
		{

			UIEventListener.Get (homeViewBindings.buttonPlayReplay.gameObject).onClick += OnClickButtonPlayReplaySelectFile;
			
			UIEventListener.Get (homeViewBindings.buttonAnimationTest.gameObject).onClick += OnClickButtonAnimationTest;
			
			UIEventListener.Get (dailyRewardsViewBindings.buttonOk.gameObject).onClick += OnClickButtonCloseRewardPopup;
			
			UIEventListener.Get (this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
		}

		protected void ShowHome()
		{
			Dictionary<string, string> dataMap = new Dictionary<string, string>();

			string uri = "home/showHome";

			// Sends an empty parameter map, and the reply goes to ProcessShowHomeScreenResponse;
			// RefreshAfterPurchase and ProcessBuyCardResponse reuse this method to reload
			// everything.
			gameServerCommunicator.ProcessJSONHttpQuery(uri, dataMap, ProcessShowHomeScreenResponse, true);
		}

		protected void ProcessShowHomeScreenResponse(Response response)
		{
			this.homeDataVo = null;

			// CheckResponseError returns true on an error; in that case nothing below runs,
			// including hiding the scene-change overlay.
			if (!CheckResponseError<ShowHomeVo>(response, out this.homeDataVo))
			{
				this.UpdatePlayerDataAndMenuBarsAndCurrencies (this.homeDataVo.data.playerVo);

				// While a purchase result popup is still open, the old shop content is kept, but
				// player data and currencies are still refreshed.
				bool stillShowingResultPopup = CheckIfBuyResultPopupIsShown();

				if( !stillShowingResultPopup ) 
				{
					// Clearing first is needed because ShowShopPanel and ShowPreviousNews add new
					// children on each call.
					ClearNewsAndShopContent ();

					ShowDailyRewards ();

					ShowShopPanel(); // always show

					ShowNews ();

					ShowPreviousNews ();
				}

				HideSceneChangeOverlay (0);

				// GetInt is checked only when the key exists, so a missing preference or a value
				// of 1 turns achievements on, and 0 turns them off.
				if (!PlayerPrefs.HasKey ("useAchievements") || PlayerPrefs.GetInt ("useAchievements") == 1) 
				{			
					achievementManager.onConnectionResultReceived += OnConnectionResultReceived;
					achievementManager.InitAchievementManager (coreDataStorageVo.achievements);
				}
		
				NGUITools.SetActive(this.homeViewBindings.buttonAchievements.gameObject, true);

				// Removing before adding keeps a single click handler, even though this handler
				// runs again after every reload.
				UIEventListener.Get (homeViewBindings.buttonAchievements.gameObject).onClick -= OnClickButtonAchievements;
				UIEventListener.Get (homeViewBindings.buttonAchievements.gameObject).onClick += OnClickButtonAchievements;
			}
		}
			

		public void OnConnectionResultReceived()
		{			
			// The explanation label is hidden as soon as any connection result arrives.
			NGUITools.SetActive (this.homeViewBindings.labelAchievementExplanation.gameObject, false);
			
			
			// Unsubscribing makes this run once for each initialization started in
			// ProcessShowHomeScreenResponse.
			achievementManager.onConnectionResultReceived -= OnConnectionResultReceived;
			
			if(!achievementManager.IsActive())
			{						
				// When the connection did not make the manager active, a coroutine on the view
				// bindings object retries through ReInitAchievementManager after ten seconds.
				homeViewBindings.StartCoroutine( ReInitAchievementManagerDelayed());
				
			}
				
		}
		
		protected IEnumerator ReInitAchievementManagerDelayed()
		{
			yield return new WaitForSeconds(10.0f);

			achievementManager.ReInitAchievementManager(coreDataStorageVo.achievements);
		}
		
		protected void OnClickButtonAchievements(GameObject sender)
		{
			Debug.Log ("this.achievementManager.IsActive() " + achievementManager.IsActive () + " PlayerPrefs.GetInt " + PlayerPrefs.GetInt ("useAchievements"));
			// GetInt returns 0 for a missing key, so with no preference stored the manager is
			// initialized before the UI opens, the same as when it is inactive or turned off.
			if (!achievementManager.IsActive () || PlayerPrefs.GetInt ("useAchievements") == 0)
			{
					achievementManager.InitAchievementManager (coreDataStorageVo.achievements);
					
					GooglePlayManager.instance.ShowAchievementsUI ();
					
			}
			else
			{	
					GooglePlayManager.instance.ShowAchievementsUI ();
			}
		}

		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent)
		{
			// Returns false in two cases: a MENU_HOME event while this controller is active, and
			// any event while a booster is being opened, where OnClickOpenBooster(null) is called
			// first; all other events return true.
			if (activeController && comingMenuEvent.type == "MENU_HOME")
			{
				return false;
			}

			if (isOpeningABooster) 
			{
				OnClickOpenBooster(null);
				return false;
			}

			return true;
		}

		protected void ShowShopPanel()
		{
			// The owned-cards map is rebuilt only when the reply lists owned cards; a repeated
			// itemId keeps the last entry.
			if (homeDataVo.data.ownedCards != null) 
			{
				this.ownedCardsMap = new Dictionary<int, DeckManagerCardDataVo>();
				for(int k = 0; k < homeDataVo.data.ownedCards.Length; k++)
				{
					DeckManagerCardDataVo cardData = homeDataVo.data.ownedCards[k];
					this.ownedCardsMap[cardData.itemId] = cardData;
				}
			}
			
			for(int i = 0; i < homeDataVo.data.premiumMerchantShopContentDataVo.soldCards.Count; i++)
			{
				ShopCardDataVo CardData = homeDataVo.data.premiumMerchantShopContentDataVo.soldCards[i];

				int availableCards = 0;
				// availableCards stays 0 for cards the player does not own.
				if(ownedCardsMap.ContainsKey(CardData.itemId))
				{
					DeckManagerCardDataVo cardData = ownedCardsMap[CardData.itemId];
					availableCards = cardData.useableQuantity;
				}

				int offsetCardImageY = 0;
				// Cards are spaced 170 apart starting at x = -60, e.g. the third card (i = 2) sits
				// at 280, and its price uses the same x.
				int positionOfCard = -60 + (i * 170);
				
				CardMeshVo cardMeshVo = CreateNewShopCard(CardData.itemId, homeViewBindings.panelShopContent, 0.55f, positionOfCard, offsetCardImageY, availableCards);
				cardMeshVo.shopCardDataVo = CardData;
				
				this.AddPrices(CardData.prizeCurrency, CardData.itemIdCurrency, CardData.prizeCurrency2AsInt, CardData.itemIdCurrency2AsInt, positionOfCard, offsetCardImageY);
			}
			
			for (int i = 0; i < homeDataVo.data.boosterMerchantShopContentDataVo.soldBoosters.Count; i++) 
			{
				ShopBoosterDataVo booster = homeDataVo.data.boosterMerchantShopContentDataVo.soldBoosters[i];

				int offsetBoosterY = -7;

				// Boosters start at x = 660 with a spacing of 200, e.g. i = 1 gives 860; the price
				// is placed 7 above the image offset, at y = 0.
				int posXBooster = 660 + (i * 200) ;

				string fileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(booster.unityImage);

				// Dictionary.Add throws on a key that is already present, so translated file names
				// must not repeat in boosterNameDataMap.
				this.boosterNameDataMap.Add(fileName, booster);

				// The file name serves as the request id and the position as the request object;
				// BoosterImageLoadedCallback receives both once the texture has loaded.
				this.textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/boosters", fileName, this, fileName, new Vector2(posXBooster, offsetBoosterY), BoosterImageLoadedCallback);
				this.AddPrices(booster.prizeCurrency, booster.itemIdCurrency, booster.prizeCurrency2AsInt, booster.itemIdCurrency2AsInt, posXBooster, offsetBoosterY + 7);
			}  
		}

		protected override void RefreshAfterPurchase()
		{
			this.ShowHome();
		}

		protected void ClearNewsAndShopContent()
		{
			// Only the card meshes are disposed here; the price widgets and textures below are
			// destroyed as whole objects.
			SmallCardViewBindings[] cards = homeViewBindings.panelShopContent.GetComponentsInChildren<SmallCardViewBindings>(true);
			foreach (SmallCardViewBindings card in cards)
			{
				card.cardMeshVo.DisposeMeshes();
			}
			
			ItemPriceBindings[] itemPrices = homeViewBindings.panelShopContent.GetComponentsInChildren<ItemPriceBindings>(true);
			foreach (ItemPriceBindings itemPrice in itemPrices)
			{
				NGUITools.Destroy(itemPrice.gameObject);
			}
			
			UITexture[] imageTextures = homeViewBindings.panelShopContent.GetComponentsInChildren<UITexture>(true);
			foreach (UITexture imageTexture in imageTextures)
			{
				NGUITools.Destroy(imageTexture.gameObject);
			}
			
			UITexture[] previousNewsTextures = homeViewBindings.panelPreviousNews.GetComponentsInChildren<UITexture>(true);
			foreach (UITexture previousNewsTexture in previousNewsTextures)
			{
				NGUITools.Destroy(previousNewsTexture.gameObject);
			}
		}

		protected void ShowNews()
		{
			string imageFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(homeDataVo.data.latestNews.image);

			// Loads from the news folder of the bundle server URL through the always-from-server
			// loader; NewsImageLoadedCallback ignores the ids passed here.
			this.textureLoader.LoadTextureAlwaysFromServerAndAddUseReference(GlobalAppSettings.GetBundleServerUrl() + "/news", imageFileName, this, homeDataVo.data.latestNews.image, null, NewsImageLoadedCallback);
			// Title and text are replaced only when present, so a null value leaves the previous
			// text in place.
			if (homeDataVo.data.latestNews.title != null)
			{
				homeViewBindings.labelNewsTitle.text = homeDataVo.data.latestNews.title;
			}
			
			
			if (homeDataVo.data.latestNews.text != null)
			{
				homeViewBindings.labelNewsText.text = homeDataVo.data.latestNews.text;
			}
		}
		
		protected void ShowPreviousNews()
		{
			if(homeDataVo.data.previousNewsVo.Length > 0)
			{
				NGUITools.SetActive(homeViewBindings.panelPreviousNews.gameObject, true);

				// Entries are stacked 104 apart downward from (690, 316), e.g. the third entry (i
				// = 2) lands at y = 108.
				int startX = 690;
				int startY = 316;

				for (int i = 0; i < homeDataVo.data.previousNewsVo.Length; i++) 
				{
					NewsDataBindingsNonMonoBehaviour newsData = new NewsDataBindingsNonMonoBehaviour();
					newsData.title = homeDataVo.data.previousNewsVo[i].title;
					newsData.text = homeDataVo.data.previousNewsVo[i].text;
					newsData.x = startX ;
					newsData.y = startY - (i * 104) ;			
					
					string imageFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(homeDataVo.data.previousNewsVo[i].image);

					// Each load carries its own newsData, so every image lands in its own slot
					// whatever order the callbacks arrive in.
					this.textureLoader.LoadTextureAlwaysFromServerAndAddUseReference(GlobalAppSettings.GetBundleServerUrl() + "/news", imageFileName, this, homeDataVo.data.previousNewsVo[i].image, newsData, PreviousNewsImageLoadedCallback);
				} //for loop
			} // if has previous news data

		} // end show previous news
		
		protected void PreviousNewsImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			// Without placement data there is nothing to build, so such callbacks are ignored.
			if (requestIdObject != null) 
			{
				NewsDataBindingsNonMonoBehaviour newsDataBindings = (NewsDataBindingsNonMonoBehaviour) requestIdObject;
				
				GameObject newsGo = NGUITools.AddChild(homeViewBindings.panelPreviousNews.gameObject, homeViewBindings.prefabNewsTexture);
				
				UITexture imageTexture = newsGo.GetComponentsInChildren<UITexture>(true)[0];
				NewsDataBindings newsItemDataBindings = newsGo.GetComponentsInChildren<NewsDataBindings>(true)[0];
				
				newsItemDataBindings.text = newsDataBindings.text;
				newsItemDataBindings.title = newsDataBindings.title;
				
				imageTexture.transform.localPosition = new Vector2(newsDataBindings.x, newsDataBindings.y);
				
				imageTexture.mainTexture = loadedTexture;
				// SetDimensions follows MakePixelPerfect, so every thumbnail ends at 163 by 92
				// whatever the source size.
				imageTexture.MakePixelPerfect();
				imageTexture.SetDimensions(163, 92);
				
				
				// OnClickNews reads NewsDataBindings and UITexture from this same root object.
				UIEventListener.Get(newsGo).onClick += OnClickNews;
				
			} // end if requestIdObject not null
			
		} // end PreviousNewsImageLoadedCallback

		protected void NewsImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			
			this.homeViewBindings.textureLatestNews.mainTexture = loadedTexture;
			this.homeViewBindings.textureLatestNews.MakePixelPerfect();
			// Forced to 720 by 405 after MakePixelPerfect, regardless of the image size.
			this.homeViewBindings.textureLatestNews.SetDimensions(720, 405);
			
			
		} // end NewsImageLoadedCallback


		protected override void ShowBuyPopup()
		{
			base.ShowBuyPopup ();
		}

		protected void HideHomePanel()
		{		
			NGUITools.SetActive (this.homeViewBindings.panelHome.gameObject, false);
		}

		protected void HideShopContentPanel()
		{		
			NGUITools.SetActive (this.homeViewBindings.panelShopContent.gameObject, false);
		}
		
		protected void ShowHomePanel()
		{		
			TweenInPanelFromRight (this.homeViewBindings.panelHome.gameObject, this.homeViewBindings.panelHome.transform.localPosition);
		}

		protected void ShowShopContentPanel()
		{		
			TweenInPanelFromRight (this.homeViewBindings.panelShopContent.gameObject, this.homeViewBindings.panelShopContent.transform.localPosition);
		}

		protected void ShowDailyRewards()
		{
			// A reward block in the reply means the popup replaces the home and shop panels;
			// without one, those panels are tweened in directly.
			if (homeDataVo.data.loginRewards != null) 
			{
				HideHomePanel();
				HideShopContentPanel();
				ShowDailyRewardPopup();
				
				if (homeDataVo.data.loginRewards.rubyCapReached) 
				{
					dailyRewardsViewBindings.labelRubyCapInformation.text = "[ff0000]" + G.GetMessageText("home.rubyCapReached");
				} 
				else 
				{
					dailyRewardsViewBindings.labelRubyCapInformation.text = string.Empty;
				}
				
				// Indexes 0 through 6 map to the seven day views in order.
				for (int i = 0; i < homeDataVo.data.loginRewards.dailyRewards.Length; i++) 
				{
					DailyLoginRewardVo loginReward = homeDataVo.data.loginRewards.dailyRewards [i];
					
					DailyRewardViewBindings loginRewardView = null;
					if (i == 0)
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay1.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 1) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay2.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 2) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay3.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 3) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay4.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 4) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay5.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 5) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay6.GetComponent<DailyRewardViewBindings> ();
					} 
					else if (i == 6) 
					{
						loginRewardView = dailyRewardsViewBindings.rewardDay7.GetComponent<DailyRewardViewBindings> ();
					}
					
					// Sprite names are image file names without the extension, e.g. "reward.png"
					// becomes "reward".
					string imageName = loginReward.imageReward.Replace(".png", string.Empty);
					loginRewardView.iconReward.spriteName = imageName;
					loginRewardView.labelCurrencyReward.text = loginReward.quantity.ToString();
					
					if (loginReward.isRubyReward) 
					{
						loginRewardView.currencyIconReward.spriteName = "icon_blood_ruby";
					} 
					else 
					{
						loginRewardView.currencyIconReward.spriteName = "icon_blood_pearl";
					}
					
					// Received days show the check icon at full opacity; pending days are drawn at
					// half opacity without it.
					if (loginReward.alreadyReceived) 
					{
						NGUITools.SetActive (loginRewardView.iconReceived.gameObject, true);
						loginRewardView.iconReward.alpha = 1;
					} 
					else 
					{
						NGUITools.SetActive (loginRewardView.iconReceived.gameObject, false);
						loginRewardView.iconReward.alpha = 0.5f;
					}
				}
				// Shows the current rubies against the cap in the form current/cap.
				dailyRewardsViewBindings.labelTotalRubies.text = playerDataStorageVo.playerServerVo.numRubies + "/" + DorrefenConstants.BLOOD_RUBY_CAP;
			
			} 
			else 
			{
				ShowShopContentPanel();
				ShowHomePanel();
			}  
		}

		//BUY ACTIONS
		private void ExecuteBuyAction(GameObject button)
		{
			
			// The price widget sits on the button or on one of its children; its shopItemType
			// picks the purchase, and any other type does nothing.
			ItemPriceBindings itemPriceBindings = button.gameObject.GetComponentInChildren<ItemPriceBindings>();

			if("CARD" == itemPriceBindings.shopItemType)
			{
				// A maximized card is removed before a card purchase; booster purchases skip this
				// step.
				this.RemoveBigMaximizedCard();
				this.BuyCardOrItem(itemPriceBindings, ProcessBuyCardResponse);
			}
			else if("BOOSTER" == itemPriceBindings.shopItemType || "BOOSTER_LIGHT" == itemPriceBindings.shopItemType)
			{
				this.BuyBooster(itemPriceBindings, ProcessBuyBoosterResponse);																								
			}
			
		}
		
		protected void ProcessBuyCardResponse(Response response)
		{
			BuyItemVo buyInfo = null;
			
			if (!CheckResponseError<BuyItemVo>(response, out buyInfo)) 
			{				
				// A NOT_ENOUGH_DIAMONDS result only shows the popup, and player data is not
				// updated.
				if (buyInfo.data.buyInfo.result.name == "NOT_ENOUGH_DIAMONDS") 
				{
					this.ShowInformationPopupNotEnoughDiamonds(buyInfo.data.message);
				}
				else
				{					
					this.UpdatePlayerDataAndMenuBarsAndCurrencies (buyInfo.data.playerVo);

					this.achievementManager.CheckCardReceivedAchievements(buyInfo.data.buyInfo.cardIds);
					
					// Keeps the first card id of the purchase, so the reply must list at least
					// one; ShowHome then rebuilds the shop.
					this.craftedCardId = buyInfo.data.buyInfo.cardIds [0];

					this.ShowHome();
															
				}
				
			}
			
		}
		
		protected void ProcessBuyBoosterResponse(Response response)
		{
			BuyItemVo buyInfo = null;

			if (!CheckResponseError<BuyItemVo>(response, out buyInfo)) 
			{
				if (buyInfo.data.buyInfo.result.name == "NOT_ENOUGH_DIAMONDS") 
				{
					this.ShowInformationPopupNotEnoughDiamonds(buyInfo.data.message);
				}
				else
				{					
					this.UpdatePlayerDataAndMenuBarsAndCurrencies (buyInfo.data.playerVo);					
					this.achievementManager.CheckCardReceivedAchievements(buyInfo.data.buyInfo.cardIds);
														
					// Unlike a card purchase, the screen is not reloaded here; the booster panel
					// is shown with the purchase result.
					this.ShowOpenBoosterPanel(buyInfo);
				}
			}						
		}

		protected virtual float GetScaleBoughtCard()
		{
			return 1;
		}

		/// <summary>
		/// Six cards start further left, at -150 instead of 100; HomeControllerDesktop overrides
		/// these numbers.
		/// </summary>
		protected virtual int GetXPosCardInBooster(int cardCount)
		{
			int xPosCard = 100;
			if (cardCount == 6) 
			{
				xPosCard = -150;
			}
			return xPosCard;
		}


		
		protected void ShowDailyRewardPopup()
		{
			// Both panels are hidden first so that only the popup is visible.
			HideShopContentPanel ();
			HideHomePanel ();
			
			Vector3 resultPopupEndPosition = new Vector3 (300, 50, 0);
			
			TweenInPanelFromRight(this.homeViewBindings.panelRewards.gameObject, resultPopupEndPosition);
			
			NGUITools.SetActive (homeViewBindings.panelRewards.gameObject, true);
			
		}
		
		protected void HideDailyRewardPopup()
		{
			NGUITools.SetActive (homeViewBindings.panelRewards.gameObject, false);
		}
		
		protected void OnAddCard(GameObject go)
		{	
			float cardSize = 1.0f;
			int cardPosX = 100;
			int cardPosY = 100;
			int cardDefenition = 5;
			// Builds card definition 5 on the home panel at (100, 100) with scale 1.
			CardServerDataVo cardDefinition = coreDataStorageVo.GetCardDefinition(cardDefenition);
			CardMeshVo cardMeshVo = new CardMeshVo(this.homeViewBindings.panelHome.gameObject, textureLoader, cardDefinition, "SMALL_CARD_2D_GUI_LAYER", true);
			this.UpdateCardMeshVoTransform(cardMeshVo, cardSize, cardPosX, cardPosY, cardDefenition);
		}
		
		protected void OnRemoveCard(GameObject go)
		{
			// Without the inactive flag, only cards on active objects under the home panel are
			// found.
			SmallCardViewBindings[] cardBindings = homeViewBindings.panelHome.GetComponentsInChildren<SmallCardViewBindings>();
			
			for (int i = 0; i < cardBindings.Length; i++)
			{
				cardBindings[i].cardMeshVo.DisposeMeshes();
				cardBindings[i].cardMeshVo = null;
			}
			
			// Releases NGUI draw calls left inactive once the meshes are gone.
			UIDrawCall.ReleaseInactive();
		}
		
		public override void ClearRessourcesBeforeSceneUnload()
		{  
			base.ClearRessourcesBeforeSceneUnload ();	
		}

		protected override void OnClickButtonNotEnoughDiamonds(GameObject button)
		{
			base.OnClickButtonNotEnoughDiamonds(button);
			// The base handling runs first, then the menu is asked to open the diamond shop.
			this.radialMenuHelper.DispatchEvent("MENU_SHOW_SHOP_BLOOD_DIAMONDS");
		}		
		
		//OnClick Methods
		public void OnClickButtonAnimationTest(GameObject sender)
		{
			NGUIDebug.Clear();

			// The global event is raised only when a listener is attached.
			if (onGlobalEvent != null) 
			{
				onGlobalEvent(new GlobalEvent("DEBUG_ANIMATION_BATTLE_SCREEN", null));
			}
		}
		
		protected void OnClickNews(GameObject clickedNews)
		{			
			NewsDataBindings newsDataBindings = clickedNews.GetComponent<NewsDataBindings>(); 
			UITexture clickedNewsTexture = clickedNews.GetComponent<UITexture>();
			
			// Objects without NewsDataBindings are ignored; otherwise the clicked thumbnail's
			// texture, title and text become the main news.
			if(newsDataBindings == null)
			{
				return;
			}

			this.homeViewBindings.textureLatestNews.mainTexture = clickedNewsTexture.mainTexture;
			this.homeViewBindings.labelNewsTitle.text = newsDataBindings.title;
			this.homeViewBindings.labelNewsText.text = newsDataBindings.text;
		}

		public void OnClickButtonCloseRewardPopup(GameObject sender)
		{
			HideDailyRewardPopup();
			// Restores the two panels that were hidden when the popup opened.
			ShowHomePanel();
			ShowShopContentPanel();
		}

		public void OnClickButtonShowExitGameDesktop(GameObject sender)
		{
			radialMenuHelper.ShowPanelExitGame();
		}
		
		public void OnClickButtonPlayReplaySelectFile(GameObject sender)
		{
			NGUIDebug.Clear();

			if (onGlobalEvent != null) 
			{
			}
		}
		
		public void OnClickButtonPlayReplayFile(GameObject sender)
		{
			NGUIDebug.Clear();

			if (onGlobalEvent != null) 
			{
				string replayFile = "replayTest.txt";
				
				// Reads the replay from a fixed file under the data folder, parses it as JSON into
				// combat event lists and attaches them to the replay battle event.
				StreamReader sr = new StreamReader(Application.dataPath + "/Ressources_NOTUSED/" + replayFile);
				Debug.Log("file dir is" + replayFile);
			
				string rawfileData = sr.ReadToEnd();
			
				sr.Close ();

				JsonData replayLogsJson = JsonMapper.ToObject (rawfileData);

				CustomList<CustomList<CombatEventDataVo>> combatEventBundles = CombatEventParseHelper.TranslateReplayLogCombatEventLists(replayLogsJson);
				
				GlobalEvent initBattleEvent = new GlobalEvent("START_REPLAY_BATTLE", null);
				initBattleEvent.activeReplayList = combatEventBundles;
				
				onGlobalEvent(initBattleEvent);
			}
		}


		protected override void OnClickButtonBuyAgain(GameObject button)
		{
			// The purchase request is sent before the base click handling runs.
			ExecuteBuyAction(button);
			base.OnClickButtonBuyAgain (button);
		}

		protected override void OnClickBuyButton (GameObject button)
		{				
			ExecuteBuyAction(button);			
			base.OnClickBuyButton(button);		
		}
		
	}

}
