/*
 * Base controller for shop menus: it lays out shop cards, boosters, decks and items with their
 * prices, shows the buy popup when one is clicked, sends buy requests to the game server and shows
 * the result popups. A clicked entry's data goes through AdaptAndShowBuyPopupPanel into the
 * ItemPriceBindings of the buy buttons. SetLastBuyProperties keeps the last purchase in fields so
 * the result popups can rebuild a buy-again button. Boosters open in steps: ShowOpenBoosterPanel
 * stores the bought booster, OnClickOpenBooster plays the animation, and a delayed coroutine
 * tweens in the cards. On Android, billing and locale events chain into init, consume and finalize
 * calls to a payment server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Holoville.HOTween;
using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Contains shared functionality which certain menus inherit from.
	/// This way you clearly see the existing classes.
	/// You don't need to create a class per menu. 
	/// 
	/// HideAllPopups: All menus must have a hide all popups function.
	/// </summary>
	public class ShopBaseController : BaseController, IBaseController
	{
		/// <summary>
		/// Card id waiting to be shown on its own in the result popup; -1 means none, and
		/// CheckIfBuyResultPopupIsShown resets it to -1 after using it.
		/// </summary>
		protected int craftedCardId = -1; // we store this (e.g. for crafting a card) and use it afterwards
		/// <summary>
		/// Cleared when a booster is clicked open and set back only at the end of
		/// ShowBoosterCardsDelayed, so the open animation cannot start twice during the 0.25 s
		/// wait.
		/// </summary>
		protected bool canClickOnBooster = true;
		/// <summary>
		/// The lastBuy fields hold a copy of the ItemPriceBindings of the last purchase sent;
		/// AdoptLastBuyProperties writes them back into the buy-again button of a result popup.
		/// </summary>
		protected int lastBuyMerchantItemId;
		protected int lastBuyItemId;
		protected int lastBuyItemCurrencyId;
		protected int lastBuyPrice;
		protected string lastBuyShopItemType;
		/// <summary>
		/// Set by ShowOpenBoosterPanel; ShowBoosterCardsDelayed reads its card ids, and
		/// OnClickOpenBooster does nothing while it is null.
		/// </summary>
		protected BuyItemVo lastBoughtBooster;
		protected ShopBaseViewBindings shopBaseViewBindings;
		protected BuyPopupBindings buyPopupBindings;
		protected BuyResultBindings buyAgainPopupBindings;
		protected BuyResultBindings buyBoosterAgainBindings;
		protected InformationPopupViewBindings notEnoughDiamondsPopupBindings;
		/// <summary>
		/// Keyed by the request id string of an image load; BoosterImageLoadedCallback reads the
		/// entry for its key and removes it, so each entry serves exactly one loaded image.
		/// </summary>
		protected Dictionary<string, ShopBoosterDataVo> boosterNameDataMap = new Dictionary<string, ShopBoosterDataVo>();
		/// <summary>
		/// Same one-use keyed lookup as the booster map, consumed by DeckImageLoadedCallback.
		/// </summary>
		protected Dictionary<string, ShopDeckDataVo> deckNameDataMap = new Dictionary<string, ShopDeckDataVo>();
		/// <summary>
		/// Empty until AndroidLocaleInfoLoaded fills it; sent as country_code when a Google Play
		/// transaction is initialised.
		/// </summary>
		protected string countryCodeUser = string.Empty;
		/// <summary>
		/// Same one-use keyed lookup as the booster map, consumed by ItemImageLoadedCallback.
		/// </summary>
		protected Dictionary<string, ShopItemDataVo> itemNameDataMap = new Dictionary<string, ShopItemDataVo>();
		/// <summary>
		/// Card ids the player owns. ShowRarityAndNewCards reads it and adds new ids, so it must be
		/// assigned before booster results are shown.
		/// </summary>
		protected Dictionary<int,DeckManagerCardDataVo> ownedCardsMap;
		/// <summary>
		/// True from ShowOpenBoosterPanel until the booster cards have been tweened in.
		/// </summary>
		protected bool isOpeningABooster = false;
		/// <summary>
		/// Becomes true only after product details are retrieved successfully; until then
		/// ProcessInitGooglePlayTransactionResponse refuses to consume a purchase.
		/// </summary>
		protected bool _isAndroidPamentInitialized = false;
		/// <summary>
		/// The payment entry whose price label TrackPurchase reads; TrackPurchase clears it
		/// afterwards, so each selection is tracked at most once.
		/// </summary>
		protected PaymentItemBindings clickedPaymentBindings;

		/// <summary>
		/// Passes all services to BaseController; the view bindings are set later, in
		/// ActivateSharedControllerFunctions.
		/// </summary>
		public ShopBaseController(	GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, 
		                            SoundManager soundManager, IAchievementManager achievementManager, 
		                          	PlayerDataStorageVo playerDataStorageVo, CoreDataStorageVo coreDataStorageVo)
				: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataStorageVo, coreDataStorageVo){
			
		}

		/// <summary>
		/// Width of a booster image in the shop grid, applied by BoosterImageLoadedCallback;
		/// subclasses may override the size getters.
		/// </summary>
		protected virtual int GetBoosterWidth(){
			return 150;
		}
		
		/// <summary>
		/// Height that goes with GetBoosterWidth, 150 x 237 by default.
		/// </summary>
		protected virtual int GetBoosterHeight(){
			return 237;
		}

		/// <summary>
		/// Decks default to 180 x 260, larger than boosters and items, which is why
		/// DeckImageLoadedCallback also shifts them.
		/// </summary>
		protected virtual int GetDeckWidth(){
			return 180;
		}
		
		/// <summary>
		/// Height that goes with GetDeckWidth.
		/// </summary>
		protected virtual int GetDeckHeight(){
			return 260;
		}
		
		/// <summary>
		/// Width of an item image, applied by ItemImageLoadedCallback.
		/// </summary>
		protected virtual int GetItemWidth(){
			return 150;
		}
		
		/// <summary>
		/// Height that goes with GetItemWidth, 150 x 237 by default, the same as a booster.
		/// </summary>
		protected virtual int GetItemHeight(){
			return 237;
		}

		/// <summary>
		/// Only the x scale of the anchor object is read; callers apply it to all three axes, so
		/// the big card is always scaled uniformly.
		/// </summary>
		protected virtual float GetScaleMaximizedShopCard(){
			return shopBaseViewBindings.objectPositionBuyPopupCard.transform.localScale.x;
		}
			
		/// <summary>
		/// The big card copies the local position of the anchor object that its scale also comes
		/// from.
		/// </summary>
		protected virtual Vector3 GetPositionForMaximizedShopCard(){
			return shopBaseViewBindings.objectPositionBuyPopupCard.transform.localPosition;
		}

		/// <summary>
		/// Records the purchase first so the result popup can show a buy-again button for the same
		/// offer. The query carries a random value 0..999 plus the merchant and item ids, and the
		/// server reply goes straight to callback.
		/// </summary>
		protected void BuyCardOrItem(ItemPriceBindings itemBindings, GameServerCommunicator.HTTPResponseDelegate callback){
			SetLastBuyProperties(itemBindings);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			System.Random r = new System.Random();
			dict.Add("rand", "" + r.Next(0, 1000));
			dict.Add("merchantItemId", itemBindings.merchantItemId + "");
			dict.Add("itemId", itemBindings.itemId + "");
			string relativeUrl = "shop/buyItem";
			gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, dict, callback);
		}

		/// <summary>
		/// Same flow as BuyCardOrItem, but only the merchant id is sent, under the merchantDeckId
		/// key, to shop/buyDeck.
		/// </summary>
		protected void BuyDeck(ItemPriceBindings deckBindings, GameServerCommunicator.HTTPResponseDelegate callback){
			SetLastBuyProperties(deckBindings);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			System.Random r = new System.Random();
			dict.Add("rand", "" + r.Next(0, 1000));
			dict.Add("merchantDeckId", deckBindings.merchantItemId + "");
			string relativeUrl = "shop/buyDeck";
			gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, dict, callback);
		}

		/// <summary>
		/// Same flow again, sending the merchant id as merchantBoosterId to shop/buyBooster.
		/// </summary>
		protected void BuyBooster(ItemPriceBindings boosterBindings, GameServerCommunicator.HTTPResponseDelegate callback){
			SetLastBuyProperties(boosterBindings);
			Dictionary<string, string> dict = new Dictionary<string, string>();
			System.Random r = new System.Random();
			dict.Add("rand", "" + r.Next(0, 1000));
			dict.Add("merchantBoosterId", boosterBindings.merchantItemId + "");
			string relativeUrl = "shop/buyBooster";
			gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, dict, callback);
		}

		/// <summary>
		/// Used to optimize the crafting results popup.
		/// When the crafted card is showed in the same popup like other cards
		/// this methods shows this first, before showing it's rarity, level, and others.
		/// </summary>
		/// <returns><c>true</c>, if buy result popup is shown false otherwise.</returns>
		protected bool CheckIfBuyResultPopupIsShown(){
			// A crafted card is shown alone, at x 500, y 150 and 1.4 scale with dragging off. The
			// id is reset first so that a second call returns false.
			if(craftedCardId != -1){
				List<int> cardIds = new List<int>();
				cardIds.Add(craftedCardId);
				AddCardsToResultPopup(cardIds, 500, false, 1.4f, 150);
				craftedCardId = -1;
				ShowBuyResult();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Removes any enlarged card, puts up the glass pane, fills the message and tweens the
		/// panel in from the top to local position (0, 100, 0).
		/// </summary>
		protected void ShowInformationPopupNotEnoughDiamonds(string message){
			RemoveBigMaximizedCard();
			ShowGlassPane();
			notEnoughDiamondsPopupBindings.labelMessage.text = message;
			Vector3 newPosition = new Vector3(0, 100, 0);
			TweenInPanelFromTop(shopBaseViewBindings.panelNotEnoughDiamonds.gameObject, newPosition);
		}

		/// <summary>
		/// Null check lets HideAllPopups run in menus whose view has no such panel.
		/// </summary>
		protected void HideInformationPopupNotEnoughDiamonds(){
			RemoveBigMaximizedCard();
			if(shopBaseViewBindings.panelNotEnoughDiamonds != null){
				NGUITools.SetActive(shopBaseViewBindings.panelNotEnoughDiamonds.gameObject, false);
			}
		}
		
		/// <summary>
		/// Caches the shop view bindings and the popup bindings below them, then wires the popup
		/// buttons. Each handler is removed before it is added so a repeated activation never
		/// stacks duplicate handlers. Each popup binding is the first match found, including
		/// inactive objects, so at least one must exist or the indexer throws. The base call comes
		/// last.
		/// </summary>
		protected override void ActivateSharedControllerFunctions(BaseViewBindings baseViewBindings){
			shopBaseViewBindings = (ShopBaseViewBindings)baseViewBindings;
		
			/////////////////////////////////////////////////////////////////////////
			// ShopBaseViewBindings
			/////////////////////////////////////////////////////////////////////////
			if(shopBaseViewBindings.panelBuyPopup != null){
				// Once panelBuyPopup exists, the other three panels are required too, since they
				// are read without their own null checks.
				buyPopupBindings = shopBaseViewBindings.panelBuyPopup.GetComponentsInChildren<BuyPopupBindings>(true)[0];
				buyAgainPopupBindings = shopBaseViewBindings.panelBuyAgainPopup.GetComponentsInChildren<BuyResultBindings>(true)[0];
				buyBoosterAgainBindings = shopBaseViewBindings.panelBuyBoosterAgain.GetComponentsInChildren<BuyResultBindings>(true)[0];
				notEnoughDiamondsPopupBindings = shopBaseViewBindings.panelNotEnoughDiamonds.GetComponentsInChildren<InformationPopupViewBindings>(true)[0];
				
				UIEventListener.Get(buyPopupBindings.buyButton1.gameObject).onClick -= OnClickBuyButton;
				UIEventListener.Get(buyPopupBindings.buyButton1.gameObject).onClick += OnClickBuyButton;
				UIEventListener.Get(buyPopupBindings.buyButton2.gameObject).onClick -= OnClickBuyButton;
				UIEventListener.Get(buyPopupBindings.buyButton2.gameObject).onClick += OnClickBuyButton;
				
				UIEventListener.Get(buyAgainPopupBindings.buttonClose.gameObject).onClick -= OnClickButtonClosePopup;
				UIEventListener.Get(buyAgainPopupBindings.buttonClose.gameObject).onClick += OnClickButtonClosePopup;
				UIEventListener.Get(buyAgainPopupBindings.buttonBuyAgain.gameObject).onClick -= OnClickButtonBuyAgain;
				UIEventListener.Get(buyAgainPopupBindings.buttonBuyAgain.gameObject).onClick += OnClickButtonBuyAgain;
				
				UIEventListener.Get(buyBoosterAgainBindings.buttonClose.gameObject).onClick -= OnClickButtonCloseBoosterBought;
				UIEventListener.Get(buyBoosterAgainBindings.buttonClose.gameObject).onClick += OnClickButtonCloseBoosterBought;
				UIEventListener.Get(buyBoosterAgainBindings.buttonBuyAgain.gameObject).onClick -= OnClickButtonBuyAgain;
				UIEventListener.Get(buyBoosterAgainBindings.buttonBuyAgain.gameObject).onClick += OnClickButtonBuyAgain;
				
				UIEventListener.Get(notEnoughDiamondsPopupBindings.buttonOk.gameObject).onClick -= OnClickButtonNotEnoughDiamonds;
				UIEventListener.Get(notEnoughDiamondsPopupBindings.buttonOk.gameObject).onClick += OnClickButtonNotEnoughDiamonds;
				
			} // end if main not null

			base.ActivateSharedControllerFunctions(baseViewBindings);
		}

		#region UTILITY METHODS

		/// <summary>
		/// Copies the five price fields of the clicked button; every Buy method calls this before
		/// it sends its request.
		/// </summary>
		protected void SetLastBuyProperties(ItemPriceBindings itemBindings){
			lastBuyMerchantItemId = itemBindings.merchantItemId;
			lastBuyItemId = itemBindings.itemId;
			lastBuyPrice = itemBindings.price;
			lastBuyItemCurrencyId = itemBindings.itemCurrencyId;
			lastBuyShopItemType = itemBindings.shopItemType;
		}

		/// <summary>
		/// The reverse of SetLastBuyProperties: it sets the currency icon, the price label and all
		/// five fields so a buy-again click sends the same offer.
		/// </summary>
		protected void AdoptLastBuyProperties(ItemPriceBindings itemPriceBindings){
			AdaptCurrencyIcon(itemPriceBindings, lastBuyItemCurrencyId);
			itemPriceBindings.labelPrice.text = lastBuyPrice + "";
			itemPriceBindings.merchantItemId = lastBuyMerchantItemId;
			itemPriceBindings.itemId = lastBuyItemId;
			itemPriceBindings.shopItemType = lastBuyShopItemType;
			itemPriceBindings.price = lastBuyPrice;
			itemPriceBindings.itemCurrencyId = lastBuyItemCurrencyId;
		}

		/// <summary>
		/// Places cards left to right, 250 units apart times scale, starting at x. For example, x
		/// 500 at scale 1.4 puts card 0 at 500 and card 1 at 850. With dragging on, the container
		/// may move from -100 down to 1750 - count*250*scale, so five cards at scale 1 give a
		/// minimum of 500. With dragging off, both limits are -500. The container then starts at
		/// its max.
		/// </summary>
		protected void AddCardsToResultPopup(List<int> cardIds, int x, bool horizontalContainerDraggingEnabled, float scale = 1.0f, int y = 100){
			BuyResultBindings bindings = shopBaseViewBindings.panelBuyAgainPopup.gameObject.GetComponentsInChildren<BuyResultBindings>(true)[0];
			for (int i = 0; i < cardIds.Count; i++) {
				CreateBuyResultCard(cardIds[i], bindings.panelCards, x+(int)Math.Floor((double)(i * 250 * scale)), y, scale);
			}
			// The first ClickAndDragContainer below the cards panel, inactive ones included.
			ClickAndDragContainer containerBindings = bindings.panelCards.gameObject.GetComponentsInChildren<ClickAndDragContainer>(true)[0];
			containerBindings.horizontalContainerDraggingEnabled = horizontalContainerDraggingEnabled;
			if(horizontalContainerDraggingEnabled){
				containerBindings.containerMaxX = -100;
				containerBindings.containerMinX = 1750 - (int)Math.Floor((double)(cardIds.Count * 250 * scale));
			} else {
				containerBindings.containerMaxX = -500;
				containerBindings.containerMinX = -500;
			}
			containerBindings.gameObject.transform.localPosition = new Vector2(containerBindings.containerMaxX, containerBindings.gameObject.transform.localPosition.y);
			
			// The buy-again price button gets the last purchase so it repeats the same offer.
			ItemPriceBindings itemPriceBindings = shopBaseViewBindings.panelBuyAgainPopup.GetComponentsInChildren<ItemPriceBindings>(true)[0];
			AdoptLastBuyProperties(itemPriceBindings);
		}
		
		/// <summary>
		/// Cards are spaced 260 units times scale at a fixed y of 100. Each is then tweened in from
		/// x 700 over 0.25 s, and its new sticker and rarity glow fade in after that delay.
		/// </summary>
		protected void AddCardsToBoosterResultPopup(List<int> cardIds, int x, bool horizontalContainerDraggingEnabled, float scale = 1.0f){
			BuyResultBindings bindings = shopBaseViewBindings.panelBoosterResult.gameObject.GetComponentsInChildren<BuyResultBindings>(true)[0];
			List<CardMeshVo> boosterCards = new List<CardMeshVo>();
			for (int i = 0; i < cardIds.Count; i++) {
				CardMeshVo cardMeshVo = CreateBuyResultCard(cardIds[i], bindings.panelCards, x+(int)Math.Floor((double)(i * 260 * scale)), 100, scale);
				boosterCards.Add(cardMeshVo);
			}

			// This counter is only incremented.
			int cardCount = 0;
			foreach(CardMeshVo cardMeshVo in boosterCards){
				TweenInCardFromMiddle(cardMeshVo.smallCardGameObject, cardMeshVo.smallCardGameObject.transform.localPosition, 0.25f, cardMeshVo.GetCardId());
				cardCount++;
			}

			ItemPriceBindings itemPriceBindings = shopBaseViewBindings.panelBoosterResult.GetComponentsInChildren<ItemPriceBindings>(true)[0];
			AdoptLastBuyProperties(itemPriceBindings);
		}
		
		/// <summary>
		/// The card jumps to x 700 at its target y and becomes active, then eases to the target
		/// position. Its rarity and new markers start fading in once animationTime has passed.
		/// </summary>
		protected void TweenInCardFromMiddle(GameObject card, Vector3 newPosition, float animationTime, int cardId){
			Vector3 start = new Vector3(700, newPosition.y, 0);
			card.transform.localPosition = start;
			NGUITools.SetActive(card, true);
			HOTween.To(card.transform, animationTime, new TweenParms().Prop("localPosition", newPosition).Ease(EaseType.EaseInCubic));
			ShowRarityAndNewCards(cardId, newPosition.x, newPosition.y, animationTime);
		}

		/// <summary>
		/// Like TweenInCardFromMiddle, but it starts 1000 units above the target at x 700.
		/// </summary>
		protected void TweenInCardFromTop(GameObject card, Vector3 newPosition, float animationTime, int cardId){
			Vector3 start = new Vector3(700, newPosition.y+1000, 0);
			card.transform.localPosition = start;
			NGUITools.SetActive(card, true);
			HOTween.To(card.transform, animationTime, new TweenParms().Prop("localPosition", newPosition).Ease(EaseType.EaseInCubic));
			ShowRarityAndNewCards(cardId, newPosition.x, newPosition.y, animationTime);
		}

		/// <summary>
		/// For a card id missing from ownedCardsMap, it adds a new sticker at (x+90, y+170) and a
		/// label at (x+15, y+170). Both fade from alpha 0 to 1 after the delay, and the id is then
		/// added with quantity 1, so a duplicate card in the same booster is marked new only once.
		/// A 312 x 409 glow is centred on the card. Set 4 takes priority over rarity, and any other
		/// rarity gets no glow.
		/// </summary>
		protected void ShowRarityAndNewCards(int cardId, float x, float y, float animationTime){
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition(cardId);
			if(!ownedCardsMap.ContainsKey(cardId)){
				GameObject newStickerGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "NewSticker", (int)Math.Floor(x+90), (int)Math.Floor(y+170), 128, 128);
				UISprite newSticker = newStickerGO.GetComponent<UISprite>();
				newSticker.depth = 30;
				newSticker.alpha = 0;
				// Relative tween: the alpha starts at 0 and ends at 0 + 1, over 0.3 s after the
				// animationTime delay.
				HOTween.To(newSticker, 0.3f, "alpha", 1, true, EaseType.EaseInCubic, animationTime);
				UILabel newLabel = AddLabel(buyBoosterAgainBindings.panelCards.gameObject, G.GetMessageText("new") + "!", (int)Math.Floor(x+15), (int)Math.Floor(y+170), 150,55, 60, UIWidget.Pivot.Center);
				newLabel.depth = 31;
				newLabel.alpha = 0;
				HOTween.To(newLabel, 0.3f, "alpha", 1, true, EaseType.EaseInCubic, animationTime);
				DeckManagerCardDataVo newOwnedCardsData = new DeckManagerCardDataVo();
				newOwnedCardsData.ownedQuantity = 1;
				newOwnedCardsData.itemId = cardId;
				ownedCardsMap[cardId] = newOwnedCardsData;
			}
				
			GameObject rarityBorderGO = null;
			// Set id 4 gets the legendary glow whatever the card's rarity.
			if(cardServerDataVo.setId == 4){
				rarityBorderGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "card_glow_238x335_legendary", (int)x, (int)y, 312, 409);
			} else if(cardServerDataVo.rarity == "COMMON"){
				rarityBorderGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "card_glow_238x335_shadow", (int)x, (int)y, 312, 409);
			} else if(cardServerDataVo.rarity == "UNCOMMON"){
				rarityBorderGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "card_glow_238x335_uncommon", (int)x, (int)y, 312, 409);
			} else if(cardServerDataVo.rarity == "RARE"){
				rarityBorderGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "card_glow_238x335_rare", (int)x, (int)y, 312, 409);
			} else if(cardServerDataVo.rarity == "EPIC"){
				rarityBorderGO = AddSprite(buyBoosterAgainBindings.panelCards.gameObject, shopBaseViewBindings.shopAtlas, "card_glow_238x335_epic", (int)x, (int)y, 312, 409);
			} 
			// Null means neither set 4 nor one of the four rarities above matched, so no glow
			// fades in.
			if(rarityBorderGO != null){
				UISprite raritySprite = rarityBorderGO.GetComponent<UISprite>();
				raritySprite.alpha = 0;
				HOTween.To(raritySprite, 0.3f, "alpha", 1, true, EaseType.EaseInCubic, animationTime);
			}
		}
		
		/// <summary>
		/// Overload that places the price widgets in the shop content panel.
		/// </summary>
		protected virtual void AddPrices(int prizeCurrency, int itemIdCurrency, int prizeCurrency2, int itemIdCurrency2, int x, int y){
			AddPrices(prizeCurrency, itemIdCurrency, prizeCurrency2, itemIdCurrency2, x, y, shopBaseViewBindings.panelShopContent.gameObject);
		}

		/// <summary>
		/// With a second price above 0, two price widgets sit side by side with an "or" label
		/// between them. For x 200, y 300 the first goes to (130, 195), the second to (230, 195)
		/// and the label to (182, 195). A single price goes to (180, 195).
		/// </summary>
		protected virtual void AddPrices(int prizeCurrency, int itemIdCurrency, int prizeCurrency2, int itemIdCurrency2, int x, int y, GameObject parentContainer){
			GameObject buyPricesGO = NGUITools.AddChild(parentContainer, shopBaseViewBindings.prefabItemPrice);
			if(prizeCurrency2 > 0){
				buyPricesGO.transform.localPosition = new Vector2(x-70, y-105);
			} else {
				buyPricesGO.transform.localPosition = new Vector2(x-20, y-105);
			}
			// The first ItemPriceBindings in the new prefab instance; the prefab must contain one.
			ItemPriceBindings bindings = buyPricesGO.GetComponentsInChildren<ItemPriceBindings>(true)[0];
			bindings.price = prizeCurrency;
			bindings.itemCurrencyId = itemIdCurrency;
			bindings.labelPrice.text = prizeCurrency.ToString();
			AdaptCurrencyIcon(bindings, itemIdCurrency);
			if(prizeCurrency2 > 0){
				GameObject buyPricesGO2 = NGUITools.AddChild(parentContainer, shopBaseViewBindings.prefabItemPrice);
				buyPricesGO2.transform.localPosition = new Vector2(x+30, y-105);
				ItemPriceBindings bindings2 = buyPricesGO2.GetComponentsInChildren<ItemPriceBindings>(true)[0];
				bindings2.price = prizeCurrency2;
				bindings2.labelPrice.text = prizeCurrency2.ToString();
				bindings2.itemCurrencyId = itemIdCurrency2;
				AdaptCurrencyIcon(bindings2, itemIdCurrency2);
				// The label is created with the text, but upperCase is turned off only after
				// creation, so the text is assigned again to take effect without upper case.
				UILabel labelOr = AddLabel(parentContainer, G.GetMessageText("or"), x-18, y-105, 30, 20, 20, UIWidget.Pivot.Center);
				labelOr.upperCase = false;
				labelOr.text = G.GetMessageText("or");
			}
		}

		/// <summary>
		/// Builds a small card for a result popup at the given position and uniform scale, depth
		/// 20, with the small-card click listener attached.
		/// </summary>
		protected CardMeshVo CreateBuyResultCard(int cardId, UIPanel parentContainer, int x, int y, float scale, bool visibleAtStart = true){
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition(cardId);		
			CardMeshVo cardMeshVo = new CardMeshVo(parentContainer.gameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true);
			// we need a small delay before the card are shown because of the tween of the popup panel
			if(!visibleAtStart){
				NGUITools.SetActive(cardMeshVo.smallCardGameObject, false);
			}
			cardMeshVo.showLevel = true;
			cardMeshVo.smallCardGameObject.transform.localScale = new Vector3(scale, scale, scale);
			cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3(x, y, 0);
			cardMeshVo.SetDepthValue(20);
			AddSmallCardEventListener(cardMeshVo);
			return cardMeshVo;
		}

		/// <summary>
		/// Overload for a UIPanel parent; it forwards the panel's GameObject.
		/// </summary>
		protected CardMeshVo CreateNewShopCard(int cardId, UIPanel parentContainer, float scale, int x, int y, int useableQuantity = -1, int neededQuantity = -1, bool addBackground = true, bool addShopItemListener = true, float scaleBackground = 1.0f){
			return CreateNewShopCard(cardId, parentContainer.gameObject, scale, x, y, useableQuantity, neededQuantity, addBackground, addShopItemListener, scaleBackground);
		}
		
		/// <summary>
		/// Optionally puts a background prefab at (x, y) and draws the card 17 units higher on it.
		/// Quantities of -1 leave the card's own values. A click opens the buy popup, or only an
		/// enlarged view when addShopItemListener is false.
		/// </summary>
		protected CardMeshVo CreateNewShopCard(int cardId, GameObject parentContainerGameObject, float scale, int x, int y, int useableQuantity = -1, int neededQuantity = -1, bool addBackground = true, bool addShopItemListener = true, float scaleBackground = 1.0f){
			if(addBackground){
				GameObject itemBackground = NGUITools.AddChild(parentContainerGameObject, shopBaseViewBindings.prefabShopItemBackground);
				itemBackground.transform.localPosition = new Vector3(x, y, 0);
				itemBackground.transform.localScale = new Vector3(scaleBackground, scaleBackground, scaleBackground);
			}
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition(cardId);		
			CardMeshVo cardMeshVo = new CardMeshVo(parentContainerGameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true);
			cardMeshVo.showLevel = true;
			cardMeshVo.showQuantity0Transparent = false;
			cardMeshVo.smallCardGameObject.transform.localScale = new Vector3(scale, scale, scale);
			// at scale 38% it's a bit small for the quantity label, so we make it a bit bigger
			if(scale > 0.4f){
				cardMeshVo.scaleLabelQuantity = 2;
			}
			cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3(x, y+17, 0);
			// The object name carries the card id, so each card can be told apart in the scene
			// hierarchy.
			cardMeshVo.smallCardGameObject.name = "Card with id " + cardId;
			// The needed quantity is written into ownedQuantity, so the card shows how many are
			// required.
			if(neededQuantity != -1){
				cardMeshVo.ownedQuantity = neededQuantity;
			}
			if(useableQuantity != -1){
				cardMeshVo.useableQuantity = useableQuantity;
			}
			if(addShopItemListener){
				UIEventListener.Get(cardMeshVo.smallCardGameObject).onClick += OnClickShopCard;
			} else {
				UIEventListener.Get(cardMeshVo.smallCardGameObject).onClick += OnClickMaximizeShopCard;
			}
			return cardMeshVo;
		}

		/// <summary>
		/// Joins the localized lines for each requirement that is set, with no separator. Level and
		/// PvP rating count only when above 0, and faction and quest only when not null. Faction
		/// needs both its level and its name. With nothing set, the result is empty.
		/// </summary>
		protected string GetRequirementTooltip(int requiredLevel, int requiredPvpRating, string requiredFactionName, string requiredFactionLevel, string requiredQuest){
			string requirementText = string.Empty;
			if(requiredLevel > 0){
				requirementText += G.GetMessageText("shop.requiredLevel", requiredLevel);
			} 
			if(requiredPvpRating > 0){
				requirementText += G.GetMessageText("shop.requiredPvpRating", requiredPvpRating);
			} 
			if(requiredFactionName != null){
				requirementText += G.GetMessageText("shop.requiredFaction", requiredFactionLevel, requiredFactionName);
			} 
			if(requiredQuest != null){
				requirementText += G.GetMessageText("shop.requiredQuest", requiredQuest);
			}
			return requirementText;
		}

		/// <summary>
		/// Clears the texts, shows the popup and fills button 1. prizeCurrency2 of -1 means there
		/// is no second offer, so button 2 is hidden and button 1 is centred at (0, -350).
		/// Otherwise button 2 gets the same item id and type with its own merchant id, currency and
		/// price, and the buttons sit at x -220 and 230.
		/// </summary>
		protected void AdaptAndShowBuyPopupPanel(string shopItemType, int itemId, int prizeCurrency, int itemIdCurrency, int merchantItemId, 
		                                       int prizeCurrency2, int itemIdCurrency2, int merchantItemId2){
			buyPopupBindings.labelDescription.text = string.Empty;
			// ShowBuyPopup activates both buttons and removes any enlarged card, so everything it
			// would undo is set after this call.
			ShowBuyPopup();
			buyPopupBindings.labelRequirement.text = string.Empty;
			ItemPriceBindings itemPriceBindings = buyPopupBindings.buyButton1.GetComponentsInChildren<ItemPriceBindings>(true)[0];
			AdaptCurrencyIcon(itemPriceBindings, itemIdCurrency);
			itemPriceBindings.labelPrice.text = prizeCurrency + "";
			itemPriceBindings.merchantItemId = merchantItemId;
			itemPriceBindings.itemId = itemId;
			itemPriceBindings.shopItemType = shopItemType;
			itemPriceBindings.price = prizeCurrency;
			itemPriceBindings.itemCurrencyId = itemIdCurrency;
			NGUITools.SetActive(buyPopupBindings.buyButton1.gameObject, true);
			if(prizeCurrency2 != -1){
				NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, true);
				ItemPriceBindings itemPriceBindings2 = buyPopupBindings.buyButton2.GetComponentsInChildren<ItemPriceBindings>(true)[0];
				AdaptCurrencyIcon(itemPriceBindings2, itemIdCurrency2);
				itemPriceBindings2.labelPrice.text = prizeCurrency2 + "";
				itemPriceBindings2.merchantItemId = merchantItemId2;
				itemPriceBindings2.itemId = itemId;
				itemPriceBindings2.shopItemType = shopItemType;
				itemPriceBindings2.price = prizeCurrency2;
				itemPriceBindings2.itemCurrencyId = itemIdCurrency2;
				// take two times 136 as wide and show the buy buttons next to each other
				buyPopupBindings.buyButton1.transform.localPosition = new Vector2(-220, -350);
				buyPopupBindings.buyButton2.transform.localPosition = new Vector2(230, -350);
			} else {
				NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, false);
				buyPopupBindings.buyButton1.transform.localPosition = new Vector2(0, -350);
			}
		}
		
		/// <summary>
		/// Picks the currency sprite by item id; an id matching none of the five constants leaves
		/// the current sprite in place.
		/// </summary>
		protected void AdaptCurrencyIcon(ItemPriceBindings bindings, int currencyId){
			if(DorrefenConstants.ITEM_ID_BLOOD_PEARL == currencyId){
				bindings.iconCurrency.spriteName = "icon_blood_pearl";
			} else if(DorrefenConstants.ITEM_ID_BLOOD_RUBY == currencyId){
				bindings.iconCurrency.spriteName = "icon_blood_ruby";
			} else if(DorrefenConstants.ITEM_ID_BLOOD_DIAMOND == currencyId){
				bindings.iconCurrency.spriteName = "icon_blood_diamond";
			} else if(DorrefenConstants.ITEM_ID_BLOOD_BADGE == currencyId){
				bindings.iconCurrency.spriteName = "icon_pvp_badges";
			} else if(DorrefenConstants.ITEM_ID_EPIC_TOKEN == currencyId){
				bindings.iconCurrency.spriteName = "icon_epic_token_41x35";
			}
		}
		
		#endregion
		
		#region POPUP METHODS
		
		/// <summary>
		/// Removes the old enlarged card, activates both buy buttons and tweens the popup and the
		/// maximized-card panel in from the top, each to its current local position.
		/// </summary>
		protected virtual void ShowBuyPopup(){
			RemoveBigMaximizedCard();
			NGUITools.SetActive(buyPopupBindings.buyButton1.gameObject, true);
			NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, true);
			Vector3 posBuyPopup = shopBaseViewBindings.panelBuyPopup.transform.localPosition;
			TweenInPanelFromTop(shopBaseViewBindings.panelBuyPopup.gameObject, posBuyPopup);
			Vector3 posMaxCard = shopBaseViewBindings.panelMaximizedCard.transform.localPosition;
			TweenInPanelFromTop(shopBaseViewBindings.panelMaximizedCard.gameObject, posMaxCard);
		}
		
		/// <summary>
		/// Destroys the active UITextures in the popup, such as the enlarged copy from
		/// ShowIncreasedTextureInPanel, so reopening the popup never shows an old image.
		/// </summary>
		protected void HideBuyPopup(){
			if(shopBaseViewBindings.panelBuyPopup != null){
				UITexture[] boosterTextures = shopBaseViewBindings.panelBuyPopup.GetComponentsInChildren<UITexture>();
				foreach(UITexture boosterTexture in boosterTextures){
					NGUITools.Destroy(boosterTexture.gameObject);
				}
				RemoveBigMaximizedCard();
				NGUITools.SetActive(shopBaseViewBindings.panelBuyPopup.gameObject, false);
			}
		}

		/// <summary>
		/// Clears the cards of any earlier booster, shows the open-booster panel and hides the
		/// result panel until the booster is clicked. It stores the booster for
		/// ShowBoosterCardsDelayed. The particle sorter runs after the panels change state.
		/// </summary>
		protected virtual void ShowOpenBoosterPanel(BuyItemVo buyData){
			RemoveCardsFromBuyBoosterResultPopup();
			RemoveBigMaximizedCard();
			NGUITools.SetActive(shopBaseViewBindings.panelBuyBoosterAgain.gameObject, true);
			NGUITools.SetActive(shopBaseViewBindings.panelOpenBooster.gameObject, true);
			NGUITools.SetActive(shopBaseViewBindings.panelBoosterResult.gameObject, false);
			CustomUIParticleSorter.SortAllRenderQueueValues(true);
			lastBoughtBooster = buyData;
			isOpeningABooster = true;
		}
		
		/// <summary>
		/// Does nothing when the view has no buy-again panel. Otherwise it shows the glass pane and
		/// the buy-again button and tweens the panel to (100, 0, 0).
		/// </summary>
		protected virtual void ShowBuyResult(){
			if(shopBaseViewBindings.panelBuyAgainPopup != null){
				ShowGlassPane();
				NGUITools.SetActive(buyAgainPopupBindings.buttonBuyAgain.gameObject, true);
				Vector3 newPosition = new Vector3(100, 0, 0);
				TweenInPanelFromTop(shopBaseViewBindings.panelBuyAgainPopup.gameObject, newPosition);
			}
		}
		
		/// <summary>
		/// Hides the panel, then disposes the card meshes in it.
		/// </summary>
		protected void HideBuyResult(){
			if(shopBaseViewBindings.panelBuyAgainPopup != null){
				NGUITools.SetActive(shopBaseViewBindings.panelBuyAgainPopup.gameObject, false);
				RemoveCardsFromBuyResultPopup();
			}
		}

		/// <summary>
		/// The open animation is the openBoosterAnmimation object of the first BuyBoosterBindings
		/// under the buy-booster-again panel.
		/// </summary>
		protected void HideBoosterAnimation(){
			BuyBoosterBindings bindings = shopBaseViewBindings.panelBuyBoosterAgain.GetComponentsInChildren<BuyBoosterBindings>(true)[0];
			NGUITools.SetActive(bindings.openBoosterAnmimation, false);			
		}
		
		/// <summary>
		/// Shows the open animation, re-sorts the particle render queues and plays the open-booster
		/// sound.
		/// </summary>
		protected void ShowBoosterAnimation(){
			BuyBoosterBindings bindings = shopBaseViewBindings.panelBuyBoosterAgain.GetComponentsInChildren<BuyBoosterBindings>(true)[0];
			NGUITools.SetActive(bindings.openBoosterAnmimation, true);
			CustomUIParticleSorter.SortAllRenderQueueValues(true);
			soundManager.PlaySound(SoundName.OPEN_BOOSTER, 0);
		}

		/// <summary>
		/// Clears cards and markers before hiding the panel.
		/// </summary>
		protected void HideBuyBoosterResult(){
			if(shopBaseViewBindings.panelBuyBoosterAgain != null){
				RemoveCardsFromBuyBoosterResultPopup();
				NGUITools.SetActive(shopBaseViewBindings.panelBuyBoosterAgain.gameObject, false);
			}
		}

		/// <summary>
		/// Disposes the meshes of every small card in the panel, inactive ones included.
		/// </summary>
		protected void RemoveCardsFromBuyResultPopup(){
			if(shopBaseViewBindings.panelBuyAgainPopup != null){
				SmallCardViewBindings[] cardBindingsArray = shopBaseViewBindings.panelBuyAgainPopup.GetComponentsInChildren<SmallCardViewBindings>(true);
				if(cardBindingsArray != null){
					foreach(SmallCardViewBindings cardBindings in cardBindingsArray){
						cardBindings.cardMeshVo.DisposeMeshes();
					}
				}
			}
		}

		/// <summary>
		/// Destroys every active label and sprite under the cards panel, which are the new markers
		/// and rarity glows from ShowRarityAndNewCards. Then it disposes all card meshes in the
		/// panel, inactive ones included.
		/// </summary>
		protected void RemoveCardsFromBuyBoosterResultPopup(){
			UILabel[] newDataLabels = buyBoosterAgainBindings.panelCards.GetComponentsInChildren<UILabel>();
			foreach(UILabel newDataLabel in newDataLabels){
				NGUITools.Destroy(newDataLabel.gameObject);
			}
			UISprite[] rarityAndNewSprites = buyBoosterAgainBindings.panelCards.GetComponentsInChildren<UISprite>();
			foreach(UISprite raritySprite in rarityAndNewSprites){
				NGUITools.Destroy(raritySprite.gameObject);
			}
			
			if(shopBaseViewBindings.panelBuyBoosterAgain != null){
				SmallCardViewBindings[] cardBindingsArray = shopBaseViewBindings.panelBuyBoosterAgain.GetComponentsInChildren<SmallCardViewBindings>(true);
				if(cardBindingsArray != null){
					foreach(SmallCardViewBindings cardBindings in cardBindingsArray){
						cardBindings.cardMeshVo.DisposeMeshes();
					}
				}
			}
		}
		
		#endregion

		#region EVENT HANDLERS
		
		/// <summary>
		/// requestIdObject must be a boxed Vector2 with the shop grid position, or the cast throws.
		/// The background is scaled on x and y only.
		/// </summary>
		protected void AddShopItemBackground(object requestIdObject, float scaleBackground = 1.0f){
			Vector2 xyPositionInShop = (Vector2)requestIdObject;
			GameObject itemBackground = NGUITools.AddChild(shopBaseViewBindings.panelShopContent.gameObject, shopBaseViewBindings.prefabShopItemBackground);
			itemBackground.transform.localPosition = new Vector2(xyPositionInShop.x, xyPositionInShop.y);
			itemBackground.transform.localScale = new Vector2(scaleBackground, scaleBackground);
		}
		
		/// <summary>
		/// Called when a booster image has loaded. It adds a clickable texture 35 units above the
		/// grid position, sized by GetBoosterWidth and GetBoosterHeight, and attaches the booster
		/// data kept under requestIdString. That entry is then removed, so a second callback with
		/// the same key would throw. A null position object skips everything.
		/// </summary>
		protected void BoosterImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject){
			if(requestIdObject != null){
				Vector2 xyPositionInShop = (Vector2)requestIdObject;
				GameObject boosterImageGO = NGUITools.AddChild(shopBaseViewBindings.panelShopContent.gameObject, shopBaseViewBindings.prefabShopItemTexture);
				UITexture boosterTexture = boosterImageGO.GetComponentsInChildren<UITexture>(true)[0];
				ShopItemBindings bindings = boosterImageGO.GetComponentsInChildren<ShopItemBindings>(true)[0];
				boosterTexture.transform.localPosition = new Vector2(xyPositionInShop.x, xyPositionInShop.y+35);
				boosterTexture.mainTexture = loadedTexture;
				boosterTexture.MakePixelPerfect();
				boosterTexture.SetDimensions(GetBoosterWidth(), GetBoosterHeight());
				bindings.shopBoosterDataVo = boosterNameDataMap[requestIdString];
				bindings.shopItemType = "BOOSTER";
				UIEventListener.Get(boosterImageGO).onClick += OnClickBooster;
				boosterNameDataMap.Remove(requestIdString);
			}
		}
		
		/// <summary>
		/// Same flow as BoosterImageLoadedCallback for shop items, with item sizes and the
		/// OnClickShopItem handler.
		/// </summary>
		protected void ItemImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject){
			if(requestIdObject != null){
				Vector2 xyPositionInShop = (Vector2)requestIdObject;
				GameObject itemImageGO = NGUITools.AddChild(shopBaseViewBindings.panelShopContent.gameObject, shopBaseViewBindings.prefabShopItemTexture);
				UITexture itemTexture = itemImageGO.GetComponentInChildren<UITexture>();
				ShopItemBindings bindings = itemImageGO.GetComponentInChildren<ShopItemBindings>();
				itemTexture.transform.localPosition = new Vector2(xyPositionInShop.x, xyPositionInShop.y + 35);
				itemTexture.mainTexture = loadedTexture;
				itemTexture.MakePixelPerfect();
				itemTexture.SetDimensions(GetItemWidth(), GetItemHeight());
				bindings.shopItemDataVo = itemNameDataMap[requestIdString];
				bindings.shopItemType = "ITEM";
				UIEventListener.Get(itemImageGO).onClick += OnClickShopItem;
				itemNameDataMap.Remove(requestIdString);
			}
		}
		
		/// <summary>
		/// Same flow for decks, shifted 10 right and drawn 25 instead of 35 above the grid
		/// position, with deck sizes and OnClickDeck.
		/// </summary>
		protected void DeckImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject){
			if(requestIdObject != null){
				Vector2 xyPositionInShop = (Vector2)requestIdObject;
				// the deck is a bit bigger so we need to shift it a bit
				GameObject deckImageGO = NGUITools.AddChild(shopBaseViewBindings.panelShopContent.gameObject, shopBaseViewBindings.prefabShopItemTexture);
				UITexture deckTexture = deckImageGO.GetComponentInChildren<UITexture>();
				ShopItemBindings bindings = deckImageGO.GetComponentInChildren<ShopItemBindings>();
				deckTexture.transform.localPosition = new Vector2(xyPositionInShop.x+10, xyPositionInShop.y+25);
				deckTexture.mainTexture = loadedTexture;
				deckTexture.MakePixelPerfect();
				deckTexture.SetDimensions(GetDeckWidth(), GetDeckHeight());
				bindings.shopDeckDataVo = deckNameDataMap[requestIdString];
				bindings.shopItemType = "DECK";
				UIEventListener.Get(deckImageGO).onClick += OnClickDeck;
				deckNameDataMap.Remove(requestIdString);
			}
		}
		
		/// <summary>
		/// Copies the first texture of the clicked entry into a new prefab instance in panel and
		/// sizes it to width x height. With removeScaleScript, the button scale effect is removed.
		/// Otherwise only the box collider is resized, so the copy stays clickable over its full
		/// area.
		/// </summary>
		protected UITexture ShowIncreasedTextureInPanel(GameObject panel, GameObject clickedTextureItem, int x, int y, int width, int height, bool removeScaleScript = true){
			UITexture selectedTexture = clickedTextureItem.GetComponentsInChildren<UITexture>(true)[0];
			GameObject increasedShopItemGO = NGUITools.AddChild(panel, shopBaseViewBindings.prefabShopItemTexture);
			UITexture increasedShopItemTexture = increasedShopItemGO.GetComponentsInChildren<UITexture>(true)[0];
			// there is a scale script that needs to be removed
			if(removeScaleScript){
				UIButtonScale scaleScript = increasedShopItemTexture.GetComponent<UIButtonScale>();
				if(scaleScript != null){
					UnityEngine.Object.Destroy(scaleScript);
				}
			} else {
				// we only adapt the "hitbox" to the width and the height. This should be enough, wo don't want to resize the images
				BoxCollider boxCollider = increasedShopItemGO.GetComponent<BoxCollider>();
				if(boxCollider != null){
					boxCollider.size = new Vector2(width, height);
				}
			}
			increasedShopItemTexture.transform.localPosition = new Vector2(x, y);
			increasedShopItemTexture.mainTexture = selectedTexture.mainTexture;
			increasedShopItemTexture.MakePixelPerfect();
			increasedShopItemTexture.SetDimensions(width, height);
			return increasedShopItemTexture;
		}
		
		#endregion
		
		/// <summary>
		/// Closes the buy popup, the result popup and both information popups. Every step tolerates
		/// panels that are absent or already hidden.
		/// </summary>
		public override void HideAllPopups(){
			HideBuyPopup();
			HideBuyResult();
			RemoveCardsFromBuyResultPopup();
			HideInformationPopup();
			HideInformationPopupNotEnoughDiamonds();
		}

		/// <summary>
		/// Waits 0.25 s after the open animation starts, then swaps the animation panel for the
		/// result panel. A 6-card booster starts at x -190 and others at 70. With the 260 spacing,
		/// both layouts end at x 1110. Received cards are checked for achievements before the flags
		/// are reset, and booster clicks are only allowed again at the end.
		/// </summary>
		protected IEnumerator ShowBoosterCardsDelayed(){
			yield return new WaitForSeconds(0.25f);

			// hide shake animation and particles
			NGUITools.SetActive(shopBaseViewBindings.panelOpenBooster.gameObject, false);
			// show cards
			NGUITools.SetActive(shopBaseViewBindings.panelBoosterResult.gameObject, true);
			
			NGUITools.SetActive(buyBoosterAgainBindings.buttonBuyAgain.gameObject, true);
			int xPosition = 70;
			// position the first card further to the left so that we have the 6 cards in a middle position
			if(lastBoughtBooster.data.buyInfo.cardIds.Count == 6){
				xPosition = -190;
			}
			// tween in the cards from the middle
			AddCardsToBoosterResultPopup(lastBoughtBooster.data.buyInfo.cardIds, xPosition, false);

		    achievementManager.CheckCardReceivedAchievements(lastBoughtBooster.data.buyInfo.cardIds);

			isOpeningABooster = false;
			// allow to click again on booster
			canClickOnBooster = true;
		}
		
		#region OnClickedXYZ
		
		/// <summary>
		/// Needs a bought booster from ShowOpenBoosterPanel. The flag is cleared before the
		/// coroutine starts, so further clicks are ignored until ShowBoosterCardsDelayed finishes.
		/// The coroutine runs on the view bindings' StartCoroutine.
		/// </summary>
		protected void OnClickOpenBooster(GameObject clickedBooster){
			if(lastBoughtBooster != null && canClickOnBooster){
				// ugly hack so that booster can only be clicked once
				canClickOnBooster = false;
				ShowBoosterAnimation();
				shopBaseViewBindings.StartCoroutine(ShowBoosterCardsDelayed());
			}
		}
		
		/// <summary>
		/// Objects without ShopItemBindings are ignored. Locked items lose both buy buttons and
		/// show only their level requirement. These steps must come after
		/// AdaptAndShowBuyPopupPanel, which activates the buttons again. The enlarged 264 x 381
		/// image goes at (-10, 160).
		/// </summary>
		protected void OnClickShopItem(GameObject clickedItem){
			ShopItemBindings bindings = clickedItem.GetComponent<ShopItemBindings>();
			if(bindings == null){
				return;
			}
			ShowGlassPane();
			
			AdaptAndShowBuyPopupPanel("ITEM", bindings.shopItemDataVo.itemId, bindings.shopItemDataVo.prizeCurrency, 
			                          bindings.shopItemDataVo.itemIdCurrency, bindings.shopItemDataVo.merchantItemId, bindings.shopItemDataVo.prizeCurrency2AsInt, 
			                          bindings.shopItemDataVo.itemIdCurrency2AsInt, bindings.shopItemDataVo.merchantItemId2AsInt);
			buyPopupBindings.labelDescriptionHeadline.text = bindings.shopItemDataVo.name;
			buyPopupBindings.labelDescription.text = bindings.shopItemDataVo.description;
			if(bindings.shopItemDataVo.locked){
				NGUITools.SetActive(buyPopupBindings.buyButton1.gameObject, false);
				NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, false);
				buyPopupBindings.labelRequirement.text = GetRequirementTooltip(bindings.shopItemDataVo.requiredLevel, -1, null, null, null);
			}
			ShowIncreasedTextureInPanel(shopBaseViewBindings.panelBuyPopup.gameObject, 
			                            clickedItem, -10, 160, 264, 381);
		}
		
		/// <summary>
		/// Fills the buy popup for a booster. The description depends on lightBooster: light
		/// boosters list 4 cards with 1 uncommon and a rare chance, the others list 6 cards with 2
		/// uncommon plus a rare and an epic line. The bracketed hex codes are NGUI colour tags that
		/// tint each line.
		/// </summary>
		protected void OnClickBooster(GameObject clickedBooster){
			ShopItemBindings bindings = clickedBooster.GetComponent<ShopItemBindings>();
			if(bindings == null){
				return;
			}
			ShowGlassPane();
			AdaptAndShowBuyPopupPanel("BOOSTER", bindings.shopBoosterDataVo.boosterId, bindings.shopBoosterDataVo.prizeCurrency, 
			                          bindings.shopBoosterDataVo.itemIdCurrency, bindings.shopBoosterDataVo.merchantBoosterId, bindings.shopBoosterDataVo.prizeCurrency2AsInt, 
			                          bindings.shopBoosterDataVo.itemIdCurrency2AsInt, bindings.shopBoosterDataVo.merchantBoosterId2AsInt);
			buyPopupBindings.labelDescriptionHeadline.text = bindings.shopBoosterDataVo.name + " - " + G.GetMessageText("shop.booster");
			string descriptionBoosterText = string.Empty;
			if(bindings.shopBoosterDataVo.lightBooster){
				descriptionBoosterText = G.GetMessageText("shop.boosterTooltip.includes", 4, bindings.shopBoosterDataVo.name);
				descriptionBoosterText += "\n\n";
				descriptionBoosterText += "[D1D1D1]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.common", null);
				descriptionBoosterText += "\n";
				descriptionBoosterText += "[58DAA2]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.uncommon", 1);
				descriptionBoosterText += "\n";
				descriptionBoosterText += "[7DB8FF]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.chanceRare", null);
			} else {
				descriptionBoosterText = G.GetMessageText("shop.boosterTooltip.includes", 6, bindings.shopBoosterDataVo.name);
				descriptionBoosterText += "\n\n";
				descriptionBoosterText += "[D1D1D1]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.common", null);
				descriptionBoosterText += "\n";
				descriptionBoosterText += "[58DAA2]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.uncommon", 2);
				descriptionBoosterText += "\n";
				descriptionBoosterText += "[7DB8FF]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.rare", null);
				descriptionBoosterText += "\n";
				descriptionBoosterText += "[CD7DFF]";
				descriptionBoosterText += G.GetMessageText("shop.boosterTooltip.epic", null);
			}
			buyPopupBindings.labelDescription.text = descriptionBoosterText;
			// set the booster image to the open booster
			CopyClickedBoosterImageIntoOpenBoosterPanel(clickedBooster);
			
			ShowIncreasedTextureInPanel(shopBaseViewBindings.panelBuyPopup.gameObject, 
			                            clickedBooster, -10, 170, 200, 313);
		}		

		/// <summary>
		/// Destroys every earlier texture in the open-booster panel, inactive ones too, so only one
		/// booster image remains. The new copy keeps its click behaviour, gets a 200 x 313 collider
		/// and opens the booster when clicked.
		/// </summary>
		private void CopyClickedBoosterImageIntoOpenBoosterPanel(GameObject clickedBooster){
			UITexture[] openBoosterTextures = shopBaseViewBindings.panelOpenBooster.GetComponentsInChildren<UITexture>(true);
			foreach(UITexture boosterTexture in openBoosterTextures){
				NGUITools.Destroy(boosterTexture.gameObject);
			}
			UITexture shopItemOpenBooster = ShowIncreasedTextureInPanel(shopBaseViewBindings.panelOpenBooster.gameObject, 
			                            clickedBooster, -10, 70, 200, 313, false);
			UIEventListener.Get(shopItemOpenBooster.gameObject).onClick += OnClickOpenBooster;
		}
		
		/// <summary>
		/// Fills the buy popup for a deck, with the deck's card list as description and a 264 x 381
		/// image at (20, 160).
		/// </summary>
		protected void OnClickDeck(GameObject clickedDeck){
			ShopItemBindings bindings = clickedDeck.GetComponent<ShopItemBindings>();
			if(bindings == null){
				return;
			}
			ShowGlassPane();
			AdaptAndShowBuyPopupPanel("DECK", bindings.shopDeckDataVo.deckId, bindings.shopDeckDataVo.prizeCurrency, 
			                          bindings.shopDeckDataVo.itemIdCurrency, bindings.shopDeckDataVo.merchantDeckId, bindings.shopDeckDataVo.prizeCurrency2AsInt, 
			                          bindings.shopDeckDataVo.itemIdCurrency2AsInt, bindings.shopDeckDataVo.merchantDeckId2AsInt);
			buyPopupBindings.labelDescriptionHeadline.text = bindings.shopDeckDataVo.name;
			buyPopupBindings.labelDescription.text = bindings.shopDeckDataVo.deckCardsDescription;
			ShowIncreasedTextureInPanel(shopBaseViewBindings.panelBuyPopup.gameObject, 
			                            clickedDeck, 20, 160, 264, 381);
		}
		
		/// <summary>
		/// Shows the clicked small card as a big card without any buy option. The previous big card
		/// is removed first, so only one exists. The new one takes the scale and position of the
		/// maximized anchor, depth 2, and a click handler on the big card.
		/// </summary>
		protected virtual void OnClickMaximizeShopCard(GameObject clickedCard){
			if(clickedCard == null){
				return;
			}
			SmallCardViewBindings bindings = clickedCard.GetComponent<SmallCardViewBindings>();
			if(bindings == null){
				return;
			}
			RemoveBigMaximizedCard();
			ShowGlassPane();
			int cardId = bindings.cardMeshVo.GetCardId();
			bigMaximizedCard = new CardMeshVo(shopBaseViewBindings.panelMaximizedCard.gameObject, textureLoader, coreDataStorageVo.GetCardDefinition(cardId), "BIG_CARD_2D_GUI_LAYER", true);
			bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3(GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard());
			bigMaximizedCard.bigCardGameObject.transform.localPosition = GetPositionForMaximizedShopCard();
			bigMaximizedCard.SetDepthValue(2);
			UIEventListener.Get(bigMaximizedCard.bigCardGameObject).onClick += OnMaximizedBigCardClick;
		}
		
		/// <summary>
		/// Fills the buy popup from the card's shop data, then, if the card is locked, hides both
		/// buttons and lists all its requirements. The big card is created last, because
		/// ShowBuyPopup inside AdaptAndShowBuyPopupPanel removes any enlarged card.
		/// </summary>
		protected virtual void OnClickShopCard(GameObject clickedCard){
			if(clickedCard == null){
				return;
			}
			SmallCardViewBindings bindings = clickedCard.GetComponent<SmallCardViewBindings>();
			if(bindings == null){
				return;
			}
			ShowGlassPane();
			AdaptAndShowBuyPopupPanel("CARD", bindings.cardMeshVo.shopCardDataVo.itemId, bindings.cardMeshVo.shopCardDataVo.prizeCurrency, 
			                          bindings.cardMeshVo.shopCardDataVo.itemIdCurrency, bindings.cardMeshVo.shopCardDataVo.merchantItemId, bindings.cardMeshVo.shopCardDataVo.prizeCurrency2AsInt, 
			                          bindings.cardMeshVo.shopCardDataVo.itemIdCurrency2AsInt, bindings.cardMeshVo.shopCardDataVo.merchantItemId2AsInt);
			if(bindings.cardMeshVo.shopCardDataVo.locked){
				NGUITools.SetActive(buyPopupBindings.buyButton1.gameObject, false);
				NGUITools.SetActive(buyPopupBindings.buyButton2.gameObject, false);
				buyPopupBindings.labelRequirement.text = GetRequirementTooltip(bindings.cardMeshVo.shopCardDataVo.requiredLevel, bindings.cardMeshVo.shopCardDataVo.requiredPvpRating, 
				                                                               bindings.cardMeshVo.shopCardDataVo.requiredFactionName, bindings.cardMeshVo.shopCardDataVo.requiredFactionLevelName, bindings.cardMeshVo.shopCardDataVo.requiredQuestName);
			}
			int cardId = bindings.cardMeshVo.GetCardId();
			bigMaximizedCard = new CardMeshVo(shopBaseViewBindings.panelMaximizedCard.gameObject, textureLoader, coreDataStorageVo.GetCardDefinition(cardId), "BIG_CARD_2D_GUI_LAYER", true);
			bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3(GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard(), GetScaleMaximizedShopCard());
			bigMaximizedCard.bigCardGameObject.transform.localPosition = GetPositionForMaximizedShopCard();
		}

		/// <summary>
		/// Closes the buy-again popup and its glass pane.
		/// </summary>
		protected override void OnClickButtonClosePopup(GameObject button){
			HideGlassPane();
			HideBuyResult();
		}

		/// <summary>
		/// Closes the booster result, clears its cards and markers, and hides the open animation.
		/// </summary>
		protected virtual void OnClickButtonCloseBoosterBought(GameObject button){
			HideGlassPane();
			HideBuyBoosterResult();
			HideBoosterAnimation();
		}
		
		/// <summary>
		/// Only hides the popup; the glass pane is left as it is.
		/// </summary>
		protected virtual void OnClickButtonNotEnoughDiamonds(GameObject button){
			HideInformationPopupNotEnoughDiamonds();
		}
		
		/// <summary>
		/// Hides the clicked button and the buy-again popup with its cards. HideBuyResult already
		/// disposes the cards when the panel exists; the second removal repeats that.
		/// </summary>
		protected virtual void OnClickButtonBuyAgain(GameObject button){
			NGUITools.SetActive(button, false);
			HideBuyResult();
			RemoveCardsFromBuyResultPopup();
			HideBoosterAnimation();
		}
		
		/// <summary>
		/// Hides the clicked button and destroys the active textures in the buy popup and the
		/// booster panel, then closes the popup.
		/// </summary>
		protected virtual void OnClickBuyButton(GameObject button){
			NGUITools.SetActive(button, false);
			// we need to remove the old item first
			UITexture[] shopItemTextures = shopBaseViewBindings.panelBuyPopup.GetComponentsInChildren<UITexture>();
			foreach(UITexture shopItemTexture in shopItemTextures){
				NGUITools.Destroy(shopItemTexture.gameObject);
			}
			UITexture[] boosterTextures = shopBaseViewBindings.panelBuyBoosterAgain.GetComponentsInChildren<UITexture>();
			foreach(UITexture boosterTexture in boosterTextures){
				NGUITools.Destroy(boosterTexture.gameObject);
			}
			HideGlassPane();
			HideBuyPopup();
		}

		#endregion

		#region ANDROID METHODS

		/// <summary>
		/// Tracks revenue for the selected payment entry. On mobile, the price label is split on
		/// spaces and the first token parsed with the invariant culture, so "2.79 USD" gives 2.79.
		/// On Android, that amount is sent in USD as an event. The entry is cleared either way.
		/// </summary>
		private void TrackPurchase(){
			if(clickedPaymentBindings == null){
				return;
			}
			string formattedPriceString = clickedPaymentBindings.labelPrice.text;
			// if we work in a real device/app we can just track the purchase. The following formatted price is for adjust: 2,79 USD - "Diamonds 230", the first value then needs to be the amount of currency.

			if(PlatformCheckTool.IsMobile()){
				string[] splitPrice = formattedPriceString.Split (' ');
				// Throws if the first token is not a number in invariant format.
				double priceWithComma = Double.Parse (splitPrice[0], System.Globalization.CultureInfo.InvariantCulture);

				if(Application.platform == RuntimePlatform.Android){
					com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN");
					adjustEvent.setRevenue(priceWithComma, "USD");
					com.adjust.sdk.Adjust.trackEvent(adjustEvent);
				}
			}
			clickedPaymentBindings = null;
		}

		/// <summary>
		/// Empty hook, called after a Google Play purchase has been finalized.
		/// </summary>
		protected virtual void RefreshAfterPurchase(){
			
		}

		/// <summary>
		/// Registers only for billing setup, locale and consume events, not for new purchases, so
		/// this path only finishes purchases that are still open. Each handler is removed before it
		/// is added, so repeated calls never double it.
		/// </summary>
		protected void CheckForPendingAndroidPurchases(){
			// just need to listen, if purchases were still pending and not finished
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingConnected;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnAndroidBillingConnected;
			SA_Singleton<AndroidNativeUtility>.instance.LocaleInfoLoaded -= AndroidLocaleInfoLoaded;
			SA_Singleton<AndroidNativeUtility>.instance.LocaleInfoLoaded += AndroidLocaleInfoLoaded;
			AndroidInAppPurchaseManager.ActionProductConsumed -= OnAndroidProductConsumed;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
			// Locale and store loading come after the subscriptions, so their completion events
			// cannot be missed.
			SA_Singleton<AndroidNativeUtility>.instance.LoadLocaleInfo();
			AndroidInAppPurchaseManager.instance.loadStore();
		}

		/// <summary>
		/// Inits the android in app purchases.
		/// </summary>
		protected void InitAndroidInAppPurchases(){
			// Full Android setup: it registers for new purchases, consumes, billing setup and
			// locale, with remove-then-add to avoid duplicate handlers, then loads the locale and
			// the store.
			AndroidInAppPurchaseManager.ActionProductPurchased -= OnAndroidProductPurchased;
			AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed -= OnAndroidProductConsumed;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingConnected;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnAndroidBillingConnected;
			SA_Singleton<AndroidNativeUtility>.instance.LocaleInfoLoaded -= AndroidLocaleInfoLoaded;
			SA_Singleton<AndroidNativeUtility>.instance.LocaleInfoLoaded += AndroidLocaleInfoLoaded;
			SA_Singleton<AndroidNativeUtility>.instance.LoadLocaleInfo();
			AndroidInAppPurchaseManager.instance.loadStore();
		}
		
		/// <summary>
		/// First server step of a Google Play purchase. It posts the player id, which also goes as
		/// donator id, the server and external ids, the offer, order, package, token, product,
		/// device IP and country code. The reply goes to ProcessInitGooglePlayTransactionResponse.
		/// </summary>
		protected void InitGooglePlayTransaction(string offerPriceId, string orderId, string packageName, string token, string productId){
			string ipAddress = Network.player.ipAddress;
			Dictionary<string, string> dict = new Dictionary<string, string>();
			System.Random r = new System.Random();
			dict.Add("rand", "" + r.Next(0, 1000));
			dict.Add("player_id", playerDataStorageVo.playerServerVo.id+"");
			dict.Add("donator_id", playerDataStorageVo.playerServerVo.id+"");
			dict.Add("server_id", GlobalAppSettings.serverId);
			dict.Add("external_user_id", playerDataStorageVo.playerServerVo.externalUserId);
			dict.Add("offer_id", offerPriceId);
			dict.Add("ip_address", ipAddress);
			dict.Add("order_id", orderId);
			dict.Add("package_name", packageName);
			dict.Add("token", token);
			dict.Add("product_id", productId);
			dict.Add("country_code", countryCodeUser);
			string relativeUrl = "googleplay/init_google_payment_nb.php";
			gameServerCommunicator.ProcessJSONHttpQueryForPaymentServer(GlobalAppSettings.paymentServerUrl, relativeUrl, dict, ProcessInitGooglePlayTransactionResponse);
		}

		/// <summary>
		/// Final server step, sent after the purchase was consumed. It posts the same identifiers
		/// as the init step without IP and country, and the reply goes to
		/// ProcessFinalizeGooglePlayTransactionResponse.
		/// </summary>
		protected void FinalizeGooglePlayTransaction (string offerPriceId, string orderId, string packageName, string token, string productId){	
			Dictionary<string, string> dict = new Dictionary<string, string>();
			System.Random r = new System.Random();
			dict.Add("rand", "" + r.Next(0, 1000));
			dict.Add("player_id", playerDataStorageVo.playerServerVo.id+"");
			dict.Add("server_id", GlobalAppSettings.serverId);
			dict.Add("external_user_id", playerDataStorageVo.playerServerVo.externalUserId);
			dict.Add("offer_id", offerPriceId);
			dict.Add("order_id", orderId);
			dict.Add("token", token);
			dict.Add("product_id", productId);
			dict.Add("package_name", packageName);
			string relativeUrl = "googleplay/finalize_google_payment_nb.php";
			gameServerCommunicator.ProcessJSONHttpQueryForPaymentServer(GlobalAppSettings.paymentServerUrl, relativeUrl, dict, ProcessFinalizeGooglePlayTransactionResponse);
		}	
		
		/// <summary>
		/// raised after the product was successfully purchased
		/// </summary>
		/// <param name="result">Result.</param>
		/// IMPORTANT: Enable -> Use Client side Transactions Only -> also in publishing settings
		protected void OnAndroidProductPurchased(BillingResult result){
			// Only successful purchases continue; the response is logged either way.
			if(result.isSuccess) {
				OnAndroidProcessingPurchasedProduct(result.purchase);
			}
			Debug.Log("Purchased Response: " + result.response.ToString() + " " + result.message);
		}
		
		/// <summary>
		/// Runs only for the active controller, so inactive subscribed controllers do not finalize
		/// too. The offer id is the SKU with every "bd_offer" removed, and the full SKU goes as
		/// product id. A failed consume shows a native message instead.
		/// </summary>
		protected void OnAndroidProductConsumed(BillingResult result) {
			if(activeController){
				if(result.isSuccess) { 
					string skuFull = result.purchase.SKU;
					string sku = result.purchase.SKU.Replace("bd_offer", string.Empty);
					string orderId = result.purchase.orderId;
					string packageName = result.purchase.packageName;
					string token = result.purchase.token;
					FinalizeGooglePlayTransaction(sku, orderId, packageName, token, skuFull);
				} else {
					AndroidMessage.Create("Product Consume Failed", result.message);
				}
				Debug.Log("Cousume Response: " + result.response.ToString() + " " + result.message);
			}
		}
	
		/// <summary>
		/// Only purchases in the Purchased state go to the payment server, with the same
		/// SKU-to-offer conversion as the consume handler.
		/// </summary>
		protected void OnAndroidProcessingPurchasedProduct(GooglePurchaseTemplate purchase){
			if(purchase.state == GooglePurchaseTemplate.InAppPurchaseState.Purchased){
				string skuFull = purchase.SKU;
				string sku = purchase.SKU.Replace("bd_offer", string.Empty);
				InitGooglePlayTransaction(sku, purchase.orderId, purchase.packageName, purchase.token, skuFull);
			}
		}		
		
		#region CALLBACKS
		
		/// <summary>
		/// Logs the raw reply. Without a response error, it consumes the product id returned by the
		/// server, but only once payments are initialized. With an error, it reports details to the
		/// server and shows a popup, using the low-level message for low-level errors and the raw
		/// JSON otherwise.
		/// </summary>
		protected void ProcessInitGooglePlayTransactionResponse(Response response){
			Debug.Log (response.jsonString);
			ResponseWithProductIdVo initResponse;
			if(!CheckResponseError<ResponseWithProductIdVo>(response, out initResponse, true)){
				// only get the product id here,
				// we then consume the purchase, needed for 'manged purchases' for them to work
				// leave it in 'consume state'
				if(_isAndroidPamentInitialized){
					AndroidInAppPurchaseManager.instance.consume(initResponse.data.productId);
				} else {
					AndroidMessage.Create("Error", "AndroidPayments not yet initialized");
				}
			} else {
				DebugTools.DebugSendClientExceptionToServer("ShopController", "error while initializing google transaction", 
				                                  "lowlevelError " + response.errorLowLevel + " messageLowLevel: " + response.messageLowLevel + 
				                                  ", jsonString " + response.jsonString + ", calledUrl " + response.calledUrl);
				if(response.errorLowLevel){
					ShowInformationPopup(G.GetMessageText("errorMessage.unity.errorWithMessage"), G.GetMessageText("errorMessage.unity.details.otherError", response.messageLowLevel));
				} else {
					ShowInformationPopup(G.GetMessageText("errorMessage.unity.errorWithMessage"), G.GetMessageText("errorMessage.unity.details.otherError", response.jsonString));
				}
			}
		}
		
		/// <summary>
		/// Without a response error, it tracks revenue and then refreshes the shop. Otherwise it
		/// reports and shows the error in the same way as the init response.
		/// </summary>
		protected void ProcessFinalizeGooglePlayTransactionResponse(Response response){
			Debug.Log (response.jsonString);
			ResponseWithoutDataVo failResponse;
			if(!CheckResponseError<ResponseWithoutDataVo>(response, out failResponse, true)){	
				TrackPurchase();
				RefreshAfterPurchase();
			} else {
				DebugTools.DebugSendClientExceptionToServer("ShopController", "error while initializing google transaction", 
				                                  "lowlevelError " + response.errorLowLevel + " messageLowLevel: " + response.messageLowLevel + 
				                                  ", jsonString " + response.jsonString + ", calledUrl " + response.calledUrl);
				if(response.errorLowLevel){
					ShowInformationPopup(G.GetMessageText("errorMessage.unity.errorWithMessage"), G.GetMessageText("errorMessage.unity.details.otherError", response.messageLowLevel));
				} else {
					ShowInformationPopup(G.GetMessageText("errorMessage.unity.errorWithMessage"), G.GetMessageText("errorMessage.unity.details.otherError", response.jsonString));
				}
			}
		}
		
		/// <summary>
		/// Stores the country code and unsubscribes at once, so the handler runs once per
		/// registration.
		/// </summary>
		private void AndroidLocaleInfoLoaded(AN_Locale locale) {
			countryCodeUser = locale.CountryCode;
			SA_Singleton<AndroidNativeUtility>.instance.LocaleInfoLoaded -= AndroidLocaleInfoLoaded;
		}		
		
		/// <summary>
		/// One-shot handler: it unsubscribes first, and on success requests product details, with a
		/// listener for when they arrive.
		/// </summary>
		private void OnAndroidBillingConnected(BillingResult result) {
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingConnected;
			if(result.isSuccess) {
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnAndroidRetriveProductsFinished;			
				AndroidInAppPurchaseManager.instance.retrieveProducDetails();
			}
		}
		
		/// <summary>
		/// One-shot handler. On success it marks payments initialized and sends every purchase
		/// still in the inventory through the init step again, so open transactions get finished.
		/// On failure it shows the response in a native message. Either way it logs the response.
		/// </summary>
		private void OnAndroidRetriveProductsFinished(BillingResult result) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnAndroidRetriveProductsFinished;
			if(result.isSuccess) {
				_isAndroidPamentInitialized = true;
				foreach (GooglePurchaseTemplate p in AndroidInAppPurchaseManager.instance.inventory.purchases) {
					string skuFull = p.SKU;
					string sku = p.SKU.Replace("bd_offer", string.Empty);
					// we also check if there are pending transacitons and finalize them
					InitGooglePlayTransaction(sku, p.orderId, p.packageName, p.token, skuFull);
				}
			} else {
				AndroidMessage.Create("failure Connection Response", result.response.ToString() + " " + result.message);
			}
			Debug.Log("Connection Response: " + result.response.ToString() + " " + result.message);
		}
		
		#endregion

		#endregion
	}
}
