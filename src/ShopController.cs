/*
 * Drives the shop screen. ActivateController wires the handlers, may show the one-time tutorial
 * and opens a page. ShowPage records that page in currentShopType, sets the tabs and panels, and
 * asks the server for it. Each reply checks currentShopType again, keeps the data in shopDataVo
 * and ownedCardsMap, clears the content panel and lays out the merchants' offers anew. Buy clicks
 * pass through ExecuteBuyAction to the base class's buy calls, whose replies update the currencies
 * and then reload the page or open the booster panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Shop screen controller (mobile). The pages are the ShopType values CARDS, FACTION, PVP and
	/// PAYMENT_PAGE that the global controller opens it with; the tabs open the other ShopType
	/// pages. Each page but the payment page is loaded with shop/showShop, the payment page with
	/// shop/showPaymentItems.
	/// </summary>
	public class ShopController : ShopBaseController
	{
		/// <summary>
		/// Set only by ActivateController; every handler and reply here reads it, so none may run
		/// before the first activation.
		/// </summary>
		protected ShopViewBindings shopViewBindings;

		//Datastorage model
		protected ShowShopVo shopDataVo;

		// The ShopType of the page shown; a reply for another page comes too late and is dropped.
		protected string currentShopType;

		// The page each tab opens; a tab with sub tabs opens its first sub page.
		protected Dictionary<UIToggle, string> tabShopTypeMap = new Dictionary<UIToggle, string>();

		public ShopController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		public override string[] GetNeededAssetBundles()
		{
			return new string[] { "ShopAtlas", "DeckEditorTwoAndShopBgAtlas", "TutorialAtlas" };
		}

		/// <summary>
		/// Also called again on the loaded shop (payment, faction or PvP page from the menu), so the
		/// listeners are removed before they are added.
		/// </summary>
		public virtual void ActivateController (ShopViewBindings shopViewBindings, string shopType)
		{
			this.radialMenuHelper.EnableMenu (MenuTopBars.NONE, MenuMiddleButton.NONE);

			// Fills the currencies from the stored player data at once; each server reply below
			// updates them again.
			UpdatePlayerDataAndMenuBarsAndCurrencies (this.playerDataStorageVo.playerServerVo);

			// Must be assigned before AddEventListener, which takes every tab and button from this
			// field.
			this.shopViewBindings = shopViewBindings;

			ActivateSharedControllerFunctions (shopViewBindings);

			// Removing a handler that is not attached does nothing, so the remove-then-add pairs
			// inside need no first-time special case.
			AddEventListener ();

			// Runs before InitTutorialPopup and ShowPage, which may switch panels on again.
			HideAllPopups ();

			// Shown only if the player has not seen this step; InitTutorialPopup returns early
			// otherwise.
			InitTutorialPopup (TutorialStepsEnums.SHOP_SCREEN_FIRST, shopViewBindings.panelTutorialFirstShop);

			// Called last: SelectTabs walks tabShopTypeMap, which AddEventListener has just
			// rebuilt.
			ShowPage (shopType);
		}

		protected void AddEventListener()
		{
			// Cleared first so that an activation with new bindings keeps no toggles from an
			// earlier one.
			tabShopTypeMap.Clear ();
			tabShopTypeMap [shopViewBindings.buttonCards] = ShopType.CARDS;
			// Several toggles share a page: buttonRewards and buttonPvpRewards both open PVP,
			// buttonArchive and buttonCardArchive both open ARCHIVE_CARDS, and buttonEvolution and
			// buttonEvolutionCards both open UPGRADES. Opening such a page therefore switches on
			// both the main tab and the sub tab in SelectTabs.
			tabShopTypeMap [shopViewBindings.buttonRewards] = ShopType.PVP;
			tabShopTypeMap [shopViewBindings.buttonPvpRewards] = ShopType.PVP;
			tabShopTypeMap [shopViewBindings.buttonFactionRewards] = ShopType.FACTION;
			tabShopTypeMap [shopViewBindings.buttonLevelRewards] = ShopType.LEVEL;
			tabShopTypeMap [shopViewBindings.buttonQuestRewards] = ShopType.QUESTS;
			tabShopTypeMap [shopViewBindings.buttonItems] = ShopType.ITEMS;
			tabShopTypeMap [shopViewBindings.buttonArchive] = ShopType.ARCHIVE_CARDS;
			tabShopTypeMap [shopViewBindings.buttonCardArchive] = ShopType.ARCHIVE_CARDS;
			tabShopTypeMap [shopViewBindings.buttonBoosterArchive] = ShopType.ARCHIVE_BOOSTERS;
			tabShopTypeMap [shopViewBindings.buttonEpicArchive] = ShopType.ARCHIVE_EPIC_CARDS;
			tabShopTypeMap [shopViewBindings.buttonEvolution] = ShopType.UPGRADES;
			tabShopTypeMap [shopViewBindings.buttonEvolutionCards] = ShopType.UPGRADES;
			tabShopTypeMap [shopViewBindings.buttonLevelingCards] = ShopType.LEVELING;
			tabShopTypeMap [shopViewBindings.buttonDiamonds] = ShopType.PAYMENT_PAGE;

			// Every mapped toggle gets the same OnClickTab handler, which finds its page by
			// looking the toggle up in this map.
			foreach (UIToggle tab in tabShopTypeMap.Keys)
			{
				UIEventListener.Get (tab.gameObject).onClick -= OnClickTab;
				UIEventListener.Get (tab.gameObject).onClick += OnClickTab;
			}

			UIEventListener.Get (shopViewBindings.buttonAvailable.gameObject).onClick -= OnClickButtonAvailable;
			UIEventListener.Get (shopViewBindings.buttonAvailable.gameObject).onClick += OnClickButtonAvailable;

			// Both continue buttons share one handler, which hides both tutorial panels whichever
			// one is showing.
			UIEventListener.Get (shopViewBindings.buttonTutorialContinue.gameObject).onClick -= OnClickButtonTutorialContinue;
			UIEventListener.Get (shopViewBindings.buttonTutorialContinue.gameObject).onClick += OnClickButtonTutorialContinue;
			UIEventListener.Get (shopViewBindings.buttonTutorialContinue2.gameObject).onClick -= OnClickButtonTutorialContinue;
			UIEventListener.Get (shopViewBindings.buttonTutorialContinue2.gameObject).onClick += OnClickButtonTutorialContinue;

			UIEventListener.Get (shopViewBindings.buttonHelpAndSupport.gameObject).onClick -= OnClickButtonHelpAndSupport;
			UIEventListener.Get (shopViewBindings.buttonHelpAndSupport.gameObject).onClick += OnClickButtonHelpAndSupport;

			UIEventListener.Get (this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick -= OnClickGlassPane;
			UIEventListener.Get (this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
		}

		/// <summary>
		/// Selects the tabs of the page, then loads it: the payment page its offers, any other page
		/// its merchants.
		/// </summary>
		protected void ShowPage(string shopType)
		{
			// Set before the request is sent, so a reply for a page requested earlier is compared
			// with the new type and dropped.
			currentShopType = shopType;

			SelectTabs (shopType);

			bool paymentPage = shopType == ShopType.PAYMENT_PAGE;
			// Exactly one of the two sides is active: the shop content, or the diamonds and
			// payment offer panels.
			NGUITools.SetActive (shopViewBindings.panelShopContent.gameObject, !paymentPage);
			NGUITools.SetActive (shopViewBindings.panelBloodDiamonds.gameObject, paymentPage);
			NGUITools.SetActive (shopViewBindings.panelPaymentItems.gameObject, paymentPage);
			// Reset so a new page does not open at the previous page's scroll position.
			shopViewBindings.verticalScrollbar.value = 0;

			if (paymentPage)
			{
				ShowPaymentItems ();
			}
			else
			{
				// The evolution tutorial belongs only to the UPGRADES and LEVELING pages, and like
				// the first one it is shown once.
				if (shopType == ShopType.UPGRADES || shopType == ShopType.LEVELING)
				{
					InitTutorialPopup (TutorialStepsEnums.SHOP_LEVEL_AND_EVOLUTION, shopViewBindings.panelTutorialEvolution);
				}
				// The old content stays on screen until the reply arrives, because
				// ProcessShowShopResponse is what clears it.
				ShowShop (shopType);
			}
		}

		protected void SelectTabs(string shopType)
		{
			// Each flag covers one row of sub tabs. CARDS, ITEMS and PAYMENT_PAGE set none of
			// them, so all three sub tab panels are hidden.
			bool rewards = shopType == ShopType.PVP || shopType == ShopType.FACTION || shopType == ShopType.LEVEL || shopType == ShopType.QUESTS;
			bool archive = shopType == ShopType.ARCHIVE_CARDS || shopType == ShopType.ARCHIVE_BOOSTERS || shopType == ShopType.ARCHIVE_EPIC_CARDS;
			bool evolution = shopType == ShopType.UPGRADES || shopType == ShopType.LEVELING;

			// Only one tab of a row is on: the page's own tab, and the main tab above it.
			foreach (KeyValuePair<UIToggle, string> tab in tabShopTypeMap)
			{
				tab.Key.value = tab.Value == shopType;
			}
			shopViewBindings.buttonRewards.value = rewards;
			shopViewBindings.buttonArchive.value = archive;
			shopViewBindings.buttonEvolution.value = evolution;

			NGUITools.SetActive (shopViewBindings.panelRewardButtons.gameObject, rewards);
			NGUITools.SetActive (shopViewBindings.panelArchiveButtons.gameObject, archive);
			NGUITools.SetActive (shopViewBindings.panelEvolutionButtons.gameObject, evolution);
		}

		protected void ShowShop(string shopType)
		{
			Dictionary<string, string> dataMap = new Dictionary<string, string>();
			// The page type is the only parameter; ProcessShowShopResponse handles the reply.
			dataMap.Add("shopType", shopType);

			string uri = "shop/showShop";

			gameServerCommunicator.ProcessJSONHttpQuery(uri, dataMap, ProcessShowShopResponse, true);
		}

		protected void ProcessShowShopResponse(Response response)
		{
			ShowShopVo shopData = null;

			// The reply is processed only when CheckResponseError reports no error; on an error
			// nothing here changes.
			if (!CheckResponseError<ShowShopVo>(response, out shopData))
			{
				// Currencies and the overlay are updated even for a stale reply, because they come
				// before the page check.
				this.UpdatePlayerDataAndMenuBarsAndCurrencies (shopData.data.playerVo);

				HideSceneChangeOverlay (0);

				// Example: FACTION is clicked and then LEVEL before FACTION's reply arrives. That
				// reply then carries FACTION while currentShopType is LEVEL, so it returns without
				// touching shopDataVo or the content.
				if (shopData.data.shopType != currentShopType)
				{
					return;
				}
				this.shopDataVo = shopData;

				// The map is rebuilt only when the reply lists owned cards; otherwise the previous
				// map stays. A repeated itemId keeps its last entry.
				if (shopDataVo.data.ownedCards != null) 
				{
					this.ownedCardsMap = new Dictionary<int, DeckManagerCardDataVo>();
					foreach (DeckManagerCardDataVo cardData in shopDataVo.data.ownedCards)
					{
						this.ownedCardsMap[cardData.itemId] = cardData;
					}
				}

				// After a card purchase the bought card is shown in the result popup.
				CheckIfBuyResultPopupIsShown ();

				// Clearing before drawing keeps old and new offers from overlapping; it also
				// disposes the card meshes.
				ClearShopContent ();

				ShowShopContent ();
			}
		}

		/// <summary>
		/// The merchants are stacked downward, each with its name and the time to its next update
		/// above and a line below; its offers follow in rows of five, 200 px apart, rows 330 px apart:
		/// cards, boosters, decks, items. With "available" on, locked offers are left out.
		/// </summary>
		protected void ShowShopContent()
		{
			GameObject content = shopViewBindings.panelShopContent.gameObject;
			bool onlyAvailable = shopViewBindings.buttonAvailable.value;
			// The merchant's name label sits 150 px above its first row of offers, at y + 150.
			int y = 250;

			foreach (ShopContentDataVo merchant in shopDataVo.data.shopContentDataList)
			{
				string nextUpdate = string.Empty;
				// -1 means no update time, so the label shows only the merchant name.
				if (merchant.nextUpdateInHAsInt != -1)
				{
					nextUpdate = G.GetMessageText("shop.nextUpdate", merchant.nextUpdateInHAsInt, merchant.nextUpdateInMinAsInt);
				}
				AddLabel(content, merchant.merchantName + "  " + nextUpdate, -560, y + 150, 800, 30, 40, UIWidget.Pivot.Left, shopViewBindings.prefabShopLabel);

				// i counts the offers of all four kinds together, so boosters, decks and items
				// continue the card rows. An offer skipped as locked takes no slot, and boosters
				// and decks are never filtered.
				int i = 0;
				foreach (ShopCardDataVo card in merchant.soldCards)
				{
					if (onlyAvailable && card.locked)
					{
						continue;
					}
					Vector2 position = GetOfferPosition(i++, y);
					ShowShopCard(content, card, (int)position.x, (int)position.y);
				}

				foreach (ShopBoosterDataVo booster in merchant.soldBoosters)
				{
					Vector2 position = GetOfferPosition(i++, y);
					// The same request id is handed to the texture loader and is the key into
					// boosterNameDataMap; the deck and item ids below work the same way with their
					// own prefixes.
					string requestId = "BOOSTER_" + booster.merchantBoosterId;
					this.boosterNameDataMap[requestId] = booster;
					AddShopItemBackground(position);
					this.textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/boosters", AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(booster.unityImage), this, requestId, position, BoosterImageLoadedCallback);
					this.AddPrices(booster.prizeCurrency, booster.itemIdCurrency, booster.prizeCurrency2AsInt, booster.itemIdCurrency2AsInt, (int)position.x, (int)position.y);
				}

				foreach (ShopDeckDataVo deck in merchant.soldDecks)
				{
					Vector2 position = GetOfferPosition(i++, y);
					string requestId = "DECK_" + deck.merchantDeckId;
					this.deckNameDataMap[requestId] = deck;
					AddShopItemBackground(position);
					this.textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/preconstructeddecks", AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(deck.unityImage), this, requestId, position, DeckImageLoadedCallback);
					this.AddPrices(deck.prizeCurrency, deck.itemIdCurrency, deck.prizeCurrency2AsInt, deck.itemIdCurrency2AsInt, (int)position.x, (int)position.y);
				}

				foreach (ShopItemDataVo item in merchant.soldItems)
				{
					if (onlyAvailable && item.locked)
					{
						continue;
					}
					Vector2 position = GetOfferPosition(i++, y);
					string requestId = "ITEM_" + item.merchantItemId;
					this.itemNameDataMap[requestId] = item;
					AddShopItemBackground(position);
					this.textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/items", AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(item.image), this, requestId, position, ItemImageLoadedCallback);
					this.AddPrices(item.prizeCurrency, item.itemIdCurrency, item.prizeCurrency2AsInt, item.itemIdCurrency2AsInt, (int)position.x, (int)position.y);
				}

				// Steps down by the number of rows used plus 120 px. With 7 offers, (7 + 4) / 5 =
				// 2 rows, so y moves by 330 * 2 + 120 = 780, from 250 to -530. With no offers it
				// moves only by 120. The line then goes at y + 170 = -360, 20 px above the next
				// merchant's label at y + 150.
				y -= 330 * ((i + 4) / 5) + 120;
				GameObject line = NGUITools.AddChild(content, shopViewBindings.prefabHorizontalLine);
				line.transform.localPosition = new Vector2(0, y + 170);
			}
		}

		protected Vector2 GetOfferPosition(int index, int y)
		{
			// Five columns, 200 px apart, starting at x = -480. Index 7 with y = 250 gives (-480 +
			// 2 * 200, 250 - 330) = (-80, -80), and index 4 gives (320, 250).
			return new Vector2(-480 + (index % 5) * 200, y - (index / 5) * 330);
		}

		/// <summary>
		/// A card with a crafting map is evolved: the cards it needs are listed left of it behind a
		/// vertical line, and its evolve button opens the buy popup. Any other card opens it itself.
		/// </summary>
		protected void ShowShopCard(GameObject content, ShopCardDataVo card, int x, int y)
		{
			int availableCards = 0;
			// Stays 0 when no reply has listed owned cards or the player has none of this card.
			if (ownedCardsMap != null && ownedCardsMap.ContainsKey(card.itemId))
			{
				availableCards = ownedCardsMap[card.itemId].useableQuantity;
			}
			// A null or empty crafting map both mean a plain card.
			bool evolution = card.craftingItemIdQuantityMap != null && card.craftingItemIdQuantityMap.Count > 0;

			CardMeshVo cardMeshVo = CreateNewShopCard(card.itemId, content, 0.55f, x, y, availableCards, -1, true, !evolution);
			cardMeshVo.shopCardDataVo = card;
			this.AddPrices(card.prizeCurrency, card.itemIdCurrency, card.prizeCurrency2AsInt, card.itemIdCurrency2AsInt, x, y);

			if (evolution)
			{
				int labelY = y + 100;
				// The needed-card labels start 100 px above the card centre and step down 40 px
				// each, so three labels sit at y + 100, y + 60 and y + 20. Keys must be numeric
				// card ids, since int.Parse throws a FormatException on anything else.
				foreach (KeyValuePair<string, int> neededCard in card.craftingItemIdQuantityMap)
				{
					CardServerDataVo neededCardData = coreDataStorageVo.GetCardDefinition(int.Parse(neededCard.Key));
					AddLabel(content, neededCard.Value + "x " + neededCardData.textName, x - 95, labelY, 90, 18, 40, UIWidget.Pivot.Right);
					labelY -= 40;
				}
				GameObject line = NGUITools.AddChild(content, shopViewBindings.prefabVerticalLine);
				line.transform.localPosition = new Vector2(x - 85, y);

				GameObject evolveButton = NGUITools.AddChild(content, shopViewBindings.prefabEvolveButton);
				evolveButton.transform.localPosition = new Vector2(x, y - 150);
				// The card travels on the button's bindings so OnClickEvolveButton can read it
				// back when the button is clicked.
				evolveButton.GetComponentsInChildren<EvolveButtonBindings>(true)[0].shopCardDataVo = card;
				UIEventListener.Get(evolveButton).onClick += OnClickEvolveButton;
			}
		}

		protected void ClearShopContent()
		{
			RemoveBigMaximizedCard ();
			// Meshes are disposed through each card's bindings before the objects are destroyed;
			// the true argument also reaches inactive cards.
			foreach (SmallCardViewBindings card in shopViewBindings.panelShopContent.GetComponentsInChildren<SmallCardViewBindings>(true))
			{
				card.cardMeshVo.DisposeMeshes();
			}
			// labels, lines, prices, backgrounds, images and evolve buttons
			for (int i = shopViewBindings.panelShopContent.transform.childCount - 1; i >= 0; i--)
			{
				NGUITools.Destroy(shopViewBindings.panelShopContent.transform.GetChild(i).gameObject);
			}
		}

		protected void ShowPaymentItems()
		{
			// Only Android sets up in-app purchases. Other platforms still load and show the
			// offers, but OnClickPaymentItem does nothing there.
			if (Application.platform == RuntimePlatform.Android)
			{
				InitAndroidInAppPurchases ();
			}

			// An empty map, since this request takes no parameters.
			Dictionary<string, string> dataMap = new Dictionary<string, string>();

			string uri = "shop/showPaymentItems";

			gameServerCommunicator.ProcessJSONHttpQuery(uri, dataMap, ProcessShowPaymentItemsResponse, true);
		}

		/// <summary>
		/// The offers of every provider in the reply are laid out in rows of four, 300 px apart, rows
		/// 330 px apart; a bought starter pack is left out. The price label reads "price currency",
		/// as the purchase tracking parses it.
		/// </summary>
		protected void ProcessShowPaymentItemsResponse(Response response)
		{
			ShowPaymentItemsVo paymentData = null;

			if (!CheckResponseError<ShowPaymentItemsVo>(response, out paymentData))
			{
				this.UpdatePlayerDataAndMenuBarsAndCurrencies (paymentData.data.playerVo);

				HideSceneChangeOverlay (0);

				// Dropped if the player left the payment page before the reply arrived.
				if (currentShopType != ShopType.PAYMENT_PAGE)
				{
					return;
				}
				// The payment panel is cleared here because ClearShopContent clears only the shop
				// content panel.
				for (int k = shopViewBindings.panelPaymentItems.transform.childCount - 1; k >= 0; k--)
				{
					NGUITools.Destroy(shopViewBindings.panelPaymentItems.transform.GetChild(k).gameObject);
				}

				// i runs across every provider, so all offers share one four-column grid. i = 5
				// lands at (-450 + 300, 150 - 330) = (-150, -180).
				int i = 0;
				foreach (List<PaymentOfferDataVo> offers in paymentData.data.providerIdPaymentOfferMap.Values)
				{
					foreach (PaymentOfferDataVo offer in offers)
					{
						// A skipped starter pack does not advance i, so it leaves no gap in the
						// grid.
						if (offer.isStarterPackage && paymentData.data.starterPackBought)
						{
							continue;
						}
						GameObject paymentItemGO = NGUITools.AddChild(shopViewBindings.panelPaymentItems.gameObject, shopViewBindings.prefabPaymentItem);
						paymentItemGO.transform.localPosition = new Vector2(-450 + (i % 4) * 300, 150 - (i / 4) * 330);
						paymentItemGO.name = "Payment offer " + offer.offerPriceId;

						PaymentItemBindings bindings = paymentItemGO.GetComponentsInChildren<PaymentItemBindings>(true)[0];
						bindings.offerPriceId = offer.offerPriceId;
						bindings.isStarterPack = offer.isStarterPackage;
						bindings.labelQuantity.text = offer.quantity;
						bindings.labelPrice.text = offer.price + " " + offer.currencyCode;
						// The sprite name is the image file name with every ".png" removed.
						bindings.spriteItem.spriteName = offer.image.Replace(".png", string.Empty);
						NGUITools.SetActive(bindings.labelStarterPack.gameObject, offer.isStarterPackage);

						UIEventListener.Get(paymentItemGO).onClick += OnClickPaymentItem;
						i++;
					}
				}
			}
		}

		protected void InitTutorialPopup(TutorialStepsEnums step, UIPanel panelTutorial)
		{
			// A step already seen returns here, so nothing is loaded or shown.
			if (playerDataStorageVo.tutorialSteps.Contains((int)step))
			{
				return;
			}
			// Any step other than SHOP_SCREEN_FIRST gets the evolution image.
			string imageName = step == TutorialStepsEnums.SHOP_SCREEN_FIRST ? "shop_first.jpg" : "shop_level_and_evolution.jpg";
			// The step's name is the request id, and OnTutorialTextureLoadComplete uses it to
			// choose the overlay.
			textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/tutorialOneTime", AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(imageName), this, step.ToString(), null, OnTutorialTextureLoadComplete);

			NGUITools.SetActive(panelTutorial.gameObject, true);

			// Saved as soon as it is shown, so leaving without pressing continue still counts as
			// seen.
			SaveTutorialStep((int)step);
		}

		protected void OnTutorialTextureLoadComplete(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			// Any id other than the first-shop step fills the evolution overlay.
			if (requestIdString == TutorialStepsEnums.SHOP_SCREEN_FIRST.ToString())
			{
				shopViewBindings.textureTutorialShopOverlay.mainTexture = loadedTexture;
			}
			else
			{
				shopViewBindings.textureTutorialEvolutionOverlay.mainTexture = loadedTexture;
			}
		}

		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent)
		{
			// Returns false in two cases: a shop menu event while this controller is active, or
			// any event while a booster is opening, which first calls OnClickOpenBooster. It
			// returns true otherwise.
			if (activeController && comingMenuEvent.type == "MENU_SHOP")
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

		protected override void RefreshAfterPurchase()
		{
			// Reloads whatever page is open, so on the payment page this fetches the offers again.
			ShowPage(currentShopType);
		}

		public override void ClearRessourcesBeforeSceneUnload()
		{  
			base.ClearRessourcesBeforeSceneUnload ();
			// Drops every texture use reference taken with this object as owner: booster, deck,
			// item and tutorial images.
			this.textureLoader.RemoveAllUseReferencesForObject(this);
		}

		//BUY ACTIONS
		private void ExecuteBuyAction(GameObject button)
		{
			// The price bindings under the clicked button decide what is bought; a type not listed
			// below does nothing.
			ItemPriceBindings itemPriceBindings = button.gameObject.GetComponentInChildren<ItemPriceBindings>();

			if (ShopItemType.CARD == itemPriceBindings.shopItemType || ShopItemType.ITEM == itemPriceBindings.shopItemType)
			{
				// Only card and item purchases remove the maximized card first.
				this.RemoveBigMaximizedCard();
				this.BuyCardOrItem(itemPriceBindings, ProcessBuyCardOrItemResponse);
			}
			else if (ShopItemType.DECK == itemPriceBindings.shopItemType)
			{
				this.BuyDeck(itemPriceBindings, ProcessBuyDeckResponse);
			}
			else if (ShopItemType.BOOSTER == itemPriceBindings.shopItemType || ShopItemType.BOOSTER_LIGHT == itemPriceBindings.shopItemType)
			{
				this.BuyBooster(itemPriceBindings, ProcessBuyBoosterResponse);
			}
		}

		/// <summary>
		/// A purchase's reply: the not-enough-diamonds popup, or the new currencies and the card
		/// achievements. Returns the reply of a purchase made, else null.
		/// </summary>
		protected BuyItemVo ProcessBuyResponse(Response response)
		{
			BuyItemVo buyInfo = null;

			// Returns null on an error or when there are not enough diamonds, and each caller then
			// does nothing further; currencies and achievements are updated only for a completed
			// purchase.
			if (CheckResponseError<BuyItemVo>(response, out buyInfo)) 
			{
				return null;
			}
			if (buyInfo.data.buyInfo.result.name == "NOT_ENOUGH_DIAMONDS") 
			{
				this.ShowInformationPopupNotEnoughDiamonds(buyInfo.data.message);
				return null;
			}
			this.UpdatePlayerDataAndMenuBarsAndCurrencies (buyInfo.data.playerVo);
			this.achievementManager.CheckCardReceivedAchievements(buyInfo.data.buyInfo.cardIds);
			return buyInfo;
		}

		/// <summary>
		/// A bought card comes in the result popup once the page is loaded again; an item without
		/// cards gets the result popup at once.
		/// </summary>
		protected void ProcessBuyCardOrItemResponse(Response response)
		{
			BuyItemVo buyInfo = ProcessBuyResponse(response);

			if (buyInfo != null) 
			{
				// Only the first card id is kept. With cardIds [412, 413], craftedCardId becomes
				// 412. When no cards came back, the result popup is filled from the empty list and
				// shown at once.
				if (buyInfo.data.buyInfo.cardIds.Count > 0)
				{
					this.craftedCardId = buyInfo.data.buyInfo.cardIds [0];
				}
				else
				{
					this.AddCardsToResultPopup(buyInfo.data.buyInfo.cardIds, 500, false);
					this.ShowBuyResult();
				}

				// Reloaded in both cases so quantities and prices match the purchase.
				this.ShowShop(currentShopType);
			}
		}

		protected void ProcessBuyDeckResponse(Response response)
		{
			BuyItemVo buyInfo = ProcessBuyResponse(response);

			if (buyInfo != null) 
			{
				// the deck's cards can be dragged sideways when they are more than seven
				this.AddCardsToResultPopup(buyInfo.data.buyInfo.cardIds, 350, true);
				this.ShowBuyResult();

				// The page reloads behind the result popup.
				this.ShowShop(currentShopType);
			}
		}

		protected void ProcessBuyBoosterResponse(Response response)
		{
			BuyItemVo buyInfo = ProcessBuyResponse(response);

			if (buyInfo != null) 
			{
				// Booster purchases do not reload the page here; the open booster panel follows
				// instead.
				this.ShowOpenBoosterPanel(buyInfo);
			}
		}

		//OnClick Methods
		protected void OnClickTab(GameObject clickedTab)
		{
			HideAllPopups();
			// Every tab in the map has this handler, so the lookup finds it; clicking the tab
			// already open requests that page again.
			ShowPage(tabShopTypeMap[clickedTab.GetComponent<UIToggle>()]);
		}

		protected void OnClickButtonAvailable(GameObject sender)
		{
			// Lays out the stored reply again without a server request; skipped before the first
			// reply and on the payment page.
			if (shopDataVo != null && currentShopType != ShopType.PAYMENT_PAGE)
			{
				ClearShopContent();
				ShowShopContent();
			}
		}

		protected void OnClickEvolveButton(GameObject button)
		{
			ShopCardDataVo card = button.GetComponentsInChildren<EvolveButtonBindings>(true)[0].shopCardDataVo;
			ShowGlassPane();
			AdaptAndShowBuyPopupPanel(ShopItemType.CARD, card.itemId, card.prizeCurrency, card.itemIdCurrency, card.merchantItemId,
			                          card.prizeCurrency2AsInt, card.itemIdCurrency2AsInt, card.merchantItemId2AsInt);
			buyPopupBindings.labelDescriptionHeadline.text = card.itemName;
			// A locked card hides both buy buttons and shows what it requires in their place.
			if (card.locked)
			{
				NGUITools.SetActive(buyPopupBindings.buyButton1.gameObject, false);
				NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, false);
				buyPopupBindings.labelRequirement.text = GetRequirementTooltip(card.requiredLevel, card.requiredPvpRating, card.requiredFactionName, card.requiredFactionLevelName, card.requiredQuestName);
			}
			bigMaximizedCard = new CardMeshVo(shopBaseViewBindings.panelMaximizedCard.gameObject, textureLoader, coreDataStorageVo.GetCardDefinition(card.itemId), "BIG_CARD_2D_GUI_LAYER", true);
			bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3(GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard());
			bigMaximizedCard.bigCardGameObject.transform.localPosition = GetPositionForMaximizedShopCard();
		}

		/// <summary>
		/// On Android the offer is bought through Google Play (SKU "bd_offer" + offer id); the
		/// purchase listeners of ShopBaseController take it from there.
		/// </summary>
		protected void OnClickPaymentItem(GameObject clickedItem)
		{
			PaymentItemBindings bindings = clickedItem.GetComponentsInChildren<PaymentItemBindings>(true)[0];
			if (Application.platform == RuntimePlatform.Android)
			{
				// Stored for the base class's purchase listeners, which act on it once Google Play
				// answers.
				clickedPaymentBindings = bindings;
				AndroidInAppPurchaseManager.instance.purchase("bd_offer" + bindings.offerPriceId);
			}
		}

		protected void OnClickButtonTutorialContinue(GameObject sender)
		{
			NGUITools.SetActive(shopViewBindings.panelTutorialFirstShop.gameObject, false);
			NGUITools.SetActive(shopViewBindings.panelTutorialEvolution.gameObject, false);
		}

		protected void OnClickButtonHelpAndSupport(GameObject sender)
		{
			ShowInformationPopup(G.GetMessageText("shop.helpAndSupport.title"), G.GetMessageText("shop.helpAndSupport.text"));
		}

		protected override void OnClickButtonNotEnoughDiamonds(GameObject button)
		{
			base.OnClickButtonNotEnoughDiamonds(button);
			HideGlassPane();
			// After the base handler, the glass pane is hidden and the payment page is opened.
			ShowPage(ShopType.PAYMENT_PAGE);
		}

		protected override void OnClickButtonBuyAgain(GameObject button)
		{
			// The buy request is sent before the base handler runs, here and in OnClickBuyButton.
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
