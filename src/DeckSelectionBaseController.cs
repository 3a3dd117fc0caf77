/*
 * Drives a horizontally scrolling deck picker: it fills a panel with one prefab instance per owned
 * deck, slides the panel and its content sideways by a fixed pixel distance to open or close it,
 * keeps the panel's clip offset in step with dragging, and posts a chosen slot to the server as
 * the attack deck. deckSelectionBaseViewBindings is assigned only in
 * ActivateSharedControllerFunctions, so that call must come before any member that touches the
 * view. InitDeckList then rebuilds the list and leaves it hidden with dragging disabled until
 * ShowDecks enables both. The isDeckSelectionOpen flag is shared by ShowDecks, HideDecks and
 * OnClickToggleDecks, so each relative move is applied once per open and once per close. The rest
 * of the file holds groups of string constants for battle modes, screen states, global modes and
 * shop types, plus GlobalEvent and RewardEvent, which carry event parameters as public fields.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

namespace Dorrefen
{
	/// <summary>
	/// Its virtual members GetAnimationTimeDecks, AddSpecificEventListener, ShowDecks, HideDecks
	/// and OnClickToggleDecks are the points a derived controller can replace, while list building,
	/// clipping and the server call stay here.
	/// </summary>
	public class DeckSelectionBaseController : BaseController, IBaseController
	{
		// ##############################################################################
		// ###########################   CONSTANTS   ####################################
		// ##############################################################################

		protected const int X_OFFSET_DECKS = 500;

		// Technical constant
		protected const int ELEMENT_WIDTH_DECK = 280; 

		/// <summary>
		/// Default slide duration in seconds, returned by GetAnimationTimeDecks. The two distances
		/// below are how far ShowDecks moves the panels right and how far HideDecks moves them back
		/// left.
		/// </summary>
		protected const float ANIMATION_TIME_DECKS = 0.25f;
		// Deckeditor Deck Selection
		protected const int MOVED_PIXELS_X_DECKS_DECKEDITOR = 1140; 
		// Quest and PVP Deck Selection
		protected const int MOVED_PIXELS_X_DECKS_PVP_AND_QUESTS = 1340;

		// ##############################################################################
		// ###########################   VIEW BINDINGS   ################################
		// ##############################################################################	
	
		protected DeckSelectionBaseViewBindings deckSelectionBaseViewBindings;
		
		// ##############################################################################
		// #############################   MEMBER VARS   ################################
		// ##############################################################################


		protected int newSelectedDeckSlot;
		
		/// <summary>
		/// True while the panels sit in the open position. ShowDecks and HideDecks check and flip
		/// it first, because both move relative to the current position and a second call in the
		/// same state would add another full shift.
		/// </summary>
		protected bool isDeckSelectionOpen = false;
		
		/// <summary>
		/// Stored by AddSpecificEventListener so the drag-complete handler can be attached; the
		/// other methods fetch the same component again with GetComponent instead of reading this
		/// field.
		/// </summary>
		protected ClickAndDragContainer clickAndDragContainerDecks;

		/// <summary>
		/// Maps deck slot to the deck shown for it. It is rebuilt from scratch by InitDeckList and
		/// emptied by ClearRessourcesBeforeSceneUnload.
		/// </summary>
		protected Dictionary<int, DeckDataVo> slotDeckMap = new Dictionary<int, DeckDataVo>();

		// ##############################################################################
		// ###########################   INITIALIZATION   ###############################
		// ##############################################################################		
	
		public DeckSelectionBaseController(
			GameServerCommunicator gameServerCommunicator,
			RadialMenuHelper radialMenuHelper,
			CachedTextureLoader textureLoader,
			SoundManager soundManager,
			IAchievementManager achievementManager,
			PlayerDataStorageVo playerDataStorageVo,
			CoreDataStorageVo coreDataStorageVo) : 
				base(
					gameServerCommunicator,
					radialMenuHelper,
					textureLoader,
					soundManager,
					achievementManager,
					playerDataStorageVo,	
					coreDataStorageVo) {}

		/// <summary>
		/// Slide duration used by both click handlers. An override returning 0 or less makes
		/// ShowDecks and HideDecks jump straight to the end position without a tween.
		/// </summary>
		protected virtual float GetAnimationTimeDecks () {
			return ANIMATION_TIME_DECKS;
		}

		// ##############################################################################
		// #########################   PUBLIC FUNCTIONS   ###############################
		// ##############################################################################	

		protected void SetActiveDeck(int slot, GameServerCommunicator.HTTPResponseDelegate callback) {
			
			// Sends the slot together with a random integer from 0 to 999 under the key rand to
			// deckManager/setAsAttackDeck. The result only reaches the caller through callback,
			// and nothing in the UI is changed here.
			Dictionary<string, string> data = new Dictionary<string, string>();
			System.Random rand = new System.Random();		
			data.Add("rand", String.Empty + rand.Next(0, 1000));
			data.Add("slot", String.Empty + slot);
			string url = "deckManager/setAsAttackDeck";
			gameServerCommunicator.ProcessJSONHttpQuery(url, data, callback, true);
		}

		/// <summary>
		/// Reads the container from panelDecksContent, so the bindings must already be set. Each
		/// call adds another subscription, so calling it twice would run
		/// OnDeckContainerHorizontalDragComplete twice per drag.
		/// </summary>
		protected virtual void AddSpecificEventListener() {
			// Get container of the scroll list of decks
			clickAndDragContainerDecks = deckSelectionBaseViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();
			clickAndDragContainerDecks.onContainerHorizontalDragComplete += OnDeckContainerHorizontalDragComplete;
		} 

		/// <summary>
		/// The explicit cast throws InvalidCastException for any other bindings type. The bindings
		/// are stored before the base class runs.
		/// </summary>
		protected override void ActivateSharedControllerFunctions(BaseViewBindings baseViewBindings) {
			deckSelectionBaseViewBindings = ((DeckSelectionBaseViewBindings)baseViewBindings);
			// Decks toggle button
			if (deckSelectionBaseViewBindings.buttonToggleDecks != null) {
				// Starting the toggle as true matches the closed state: HideDecks sets it back to
				// true and ShowDecks sets it to false.
				deckSelectionBaseViewBindings.buttonToggleDecks.value = true;
				UIEventListener.Get (deckSelectionBaseViewBindings.buttonToggleDecks.gameObject).onClick += OnClickToggleDecks;

				// init click and drag container for decklist
				var deckSelectionContainer = deckSelectionBaseViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();				

				// The special button can only open the picker, always with the PVP and quest
				// distance. Its presence also decides which argument GetGlobalBlockingColliders
				// receives, and the returned colliders are appended to the container's blocking
				// list.
				if (deckSelectionBaseViewBindings.buttonSpecialOpenDeckSelection != null) {
					UIEventListener.Get (deckSelectionBaseViewBindings.buttonSpecialOpenDeckSelection.gameObject).onClick += OnClickButtonSpecialOpenDeckSelection;
					// Disable drag action over the open/close decks button
					deckSelectionContainer.blockingOverlappingColliders.AddRange(radialMenuHelper.GetGlobalBlockingColliders(false));
				}	
				else {
					// Disable drag action over the open/close decks button
					deckSelectionContainer.blockingOverlappingColliders.AddRange(radialMenuHelper.GetGlobalBlockingColliders(true));
				}
			}
			// Base setup runs last, after the deck bindings and click handlers are in place.
			base.ActivateSharedControllerFunctions(baseViewBindings);
		}

		/// <summary>
		/// Destroys the old deck images, adds one prefab child per owned deck with
		/// OnClickSelectedDeck as its click handler, fills in badges and labels, and recomputes the
		/// scroll range. currentDeck must not be null whenever ownedDecks has entries, because its
		/// slot is read for every deck. An empty ownedDecks still resets the map, hides the arrow
		/// and collapses the range to zero. The panel ends inactive and the container disabled, so
		/// ShowDecks must be called to display it.
		/// </summary>
		protected void InitDeckList(DeckDataVo[] ownedDecks, DeckDataVo currentDeck, UIEventListener.VoidDelegate OnClickSelectedDeck, bool showPassiveDeck = false) {
			slotDeckMap = new Dictionary<int, DeckDataVo>();
			var deckSelectionContainer = deckSelectionBaseViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();						
				
			int countDecks = 0;
			
			// remove old decks
			DeckImageBindings[] deckImagesInContainer = deckSelectionBaseViewBindings.panelDecksContent.GetComponentsInChildren<DeckImageBindings>(true);
			// The lookup above passes true so deck images under the inactive panel are found too,
			// which matters because this method itself leaves the panel inactive. Unity's Destroy
			// takes effect only at the end of the frame.
			foreach(DeckImageBindings deckImageOld in deckImagesInContainer) {
				GameObject.Destroy(deckImageOld.gameObject);
			}
			
			foreach(DeckDataVo deck in ownedDecks) {	
				
				// NGUITools.AddChild instantiates the prefab under panelDecksContent. The click
				// listener goes on the new root object, while the bindings come from the first
				// DeckImageBindings found in it, inactive ones included.
				GameObject deckGo = NGUITools.AddChild(
					deckSelectionBaseViewBindings.panelDecksContent.gameObject,
					deckSelectionBaseViewBindings.deckImagePrefab);
				
				UIEventListener.Get (deckGo.gameObject).onClick += OnClickSelectedDeck;
				DeckImageBindings deckImageBindings = deckGo.GetComponentsInChildren<DeckImageBindings>(true)[0];
				
				deckImageBindings.deckDataVo = deck;
				
				// Badges are only switched on here, never off, since every deck gets a newly added
				// prefab instance.
				if(deck.isAttackDeck) {
					deckImageBindings.labelActiveDeck.text = G.GetMessageText("deckManager.setAsAttackDeck");
					NGUITools.SetActive (deckImageBindings.activeDeckImage.gameObject, true);
					NGUITools.SetActive (deckImageBindings.labelActiveDeck.gameObject, true);
				}
				
				// The defensive badge is switched on only when the caller passes showPassiveDeck
				// as true and the deck is marked defensive. With the default false it is never
				// shown.
				if(showPassiveDeck && deck.isDefensiveDeck) {
					deckImageBindings.labelDefensiveDeck.text = G.GetMessageText("deckManager.setAsPvpDeck");
					NGUITools.SetActive (deckImageBindings.defensiveDeckImage.gameObject, true);
					NGUITools.SetActive (deckImageBindings.labelDefensiveDeck.gameObject, true);
				}
				
				// The full sprite marks the deck whose slot equals currentDeck's slot, which need
				// not be the attack deck. UpdateActiveDeck later ties the full sprite to the newly
				// selected slot instead.
				if(currentDeck.slot == deck.slot) {
					deckImageBindings.deckImage.spriteName =  "deck_full";
				}

				deckImageBindings.labelDeckName.text = deck.name;
				// A deck without a card list shows 0 rather than failing on Count.
				if (deck.deckCards != null) {
					deckImageBindings.labelQuantityCards.text = deck.deckCards.Count.ToString();
				} else {
					deckImageBindings.labelQuantityCards.text = "0";
				}

				// Position of the deck in the list
				deckGo.transform.localPosition = new Vector3(countDecks*ELEMENT_WIDTH_DECK, -100, 0);

				// Dictionary.Add throws ArgumentException if two owned decks share a slot. The
				// loop then stops, the remaining decks are not created, and the rest of the method
				// does not run.
				slotDeckMap.Add(deck.slot, deck);
				countDecks++;
				
			}
			
			// Example for the layout above: the third deck has countDecks 2 and sits at x 560, y
			// -100. The arrow is shown only for five or more decks, matching the four that the
			// scroll range below subtracts.
			if(countDecks>4) {
				NGUITools.SetActive (deckSelectionBaseViewBindings.spriteArrowMoreDecks.gameObject, true);
			}
			else {
				NGUITools.SetActive (deckSelectionBaseViewBindings.spriteArrowMoreDecks.gameObject, false);
			}

			// do the drag list correction ( minX correction) 
			var containerMaxY = deckSelectionContainer.containerMaxX;
			// Example: with containerMaxX 0 and 6 decks the minimum becomes 0 - 2*280 = -560,
			// allowing two deck widths of scrolling. With 3 decks the formula gives +280, and
			// Math.Min clamps it back to the maximum, so the list cannot scroll.
			var containerMinY = containerMaxY - (countDecks - 4) * ELEMENT_WIDTH_DECK ;
			deckSelectionContainer.containerMinX = System.Math.Min(containerMinY, containerMaxY);

			// To make the right result on desktop we must consider the scale
			var dc = deckSelectionContainer.GetDesktopCoordinates();
			// Desktop coordinates are optional. When present, the same range is computed in
			// desktop units by scaling the deck width with the container's local x scale; for
			// example, 6 decks at scale 0.5 give containerMaxXDesktop minus 280.
			if(dc!=null)
			{
				var containerScale = deckSelectionContainer.gameObject.transform.localScale.x;
				containerMinY = dc.containerMaxXDesktop - (countDecks - 4) * ELEMENT_WIDTH_DECK  * containerScale;
				dc.containerMinXDesktop = System.Math.Min(containerMinY, dc.containerMaxXDesktop);
			}

			// The list is left hidden and not draggable; ShowDecks re-enables both.
			NGUITools.SetActive (deckSelectionBaseViewBindings.panelDecksContent.gameObject, false);
			deckSelectionContainer.enabled = false;
		}

		/// <summary>
		/// Waits half a second before applying the clip offset. It is started on panelDecks, so if
		/// that object is deactivated or destroyed first, Unity stops the coroutine and the offset
		/// is never applied.
		/// </summary>
		protected IEnumerator AdaptDecklistClipOffsetWithDelay(float newClippingXOffset) {
			yield return new WaitForSeconds(0.5f);
			deckSelectionBaseViewBindings.panelDecksContent.clipOffset = new Vector2(newClippingXOffset, 0);
		}
		
		/// <summary>
		/// Gives the deck whose slot equals newSelectedDeckSlot the active badge, label and full
		/// sprite, and clears them from every other deck; if slots are unique, one deck at most
		/// shows as active afterwards. newSelectedDeckSlot must be set before the call, and every
		/// binding needs its deckDataVo, as InitDeckList assigns. The defensive badge is left
		/// unchanged.
		/// </summary>
		protected void UpdateActiveDeck(DeckImageBindings[] deckBindings) {
			foreach (DeckImageBindings deckBinding in deckBindings) {
				if (deckBinding.deckDataVo.slot == this.newSelectedDeckSlot) {
					NGUITools.SetActive (deckBinding.activeDeckImage.gameObject, true);
					deckBinding.deckImage.spriteName = "deck_full";
					deckBinding.labelActiveDeck.text = G.GetMessageText("deckManager.setAsAttackDeck");
					NGUITools.SetActive (deckBinding.labelActiveDeck.gameObject, true);
				}
				else {
					NGUITools.SetActive (deckBinding.activeDeckImage.gameObject, false);
					NGUITools.SetActive (deckBinding.labelActiveDeck.gameObject, false);
					deckBinding.deckImage.spriteName = "deck_empty";
				}
			}
		}

		/// <summary>
		/// Opens the picker by moving panelDecks and panelDecksContent right by movedPixelsX from
		/// wherever they are now. The move runs either along a curved HOTween path over
		/// animationTime or instantly. Example: panelDecks at x -1200 moved by the PVP and quest
		/// distance ends at x 140.
		/// </summary>
		protected virtual void ShowDecks(float animationTime, int movedPixelsX) {
			if(isDeckSelectionOpen) {
				return;
			}
			// The flag is set before any movement, so a second ShowDecks during the tween returns
			// at the guard instead of stacking another shift.
			isDeckSelectionOpen = true;
			
			var deckSelectionContainer = deckSelectionBaseViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();						
			deckSelectionContainer.enabled = true;
			deckSelectionBaseViewBindings.buttonToggleDecks.value = false;

			float actualPosY = deckSelectionBaseViewBindings.panelDecks.transform.localPosition.y;
			float actualPosX = deckSelectionBaseViewBindings.panelDecks.transform.localPosition.x;
			Vector3 nextHeightPos = new Vector3(actualPosX, actualPosY, 0);
			// Each path runs from the current position to the shifted one, keeping y and setting z
			// to 0.
			Vector3 nextHeightPosBig = new Vector3(actualPosX + movedPixelsX, actualPosY, 0);		
			Vector3[] panelDecksPathNext = new Vector3[2] { nextHeightPos, nextHeightPosBig };	
			
			float actualPosY2 = deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition.y;
			float actualPosX2 = deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition.x;
			Vector3 nextHeightPos2 = new Vector3(actualPosX2, actualPosY2, 0);	
			Vector3 nextHeightPosBig2 = new Vector3(actualPosX2 + movedPixelsX, actualPosY2, 0);	
			Vector3[] panelDecksPathNext2 = new Vector3[2] { nextHeightPos2, nextHeightPosBig2 };	
			
			// Both tweens use the same duration and linear ease, so the frame and its content stay
			// aligned while moving.
			if (animationTime > 0) {
				HOTween.To(deckSelectionBaseViewBindings.panelDecks.transform, animationTime, 
				           new TweenParms().Prop("localPosition", new PlugVector3Path( panelDecksPathNext, PathType.Curved)).Ease(EaseType.Linear));
				HOTween.To(deckSelectionBaseViewBindings.panelDecksContent.transform, animationTime, 
				           new TweenParms().Prop("localPosition", new PlugVector3Path(  panelDecksPathNext2, PathType.Curved)).Ease(EaseType.Linear));
			} else {
				// Assigning a Vector2 to localPosition converts it to a Vector3 with z 0, the same
				// z the tween paths end at.
				deckSelectionBaseViewBindings.panelDecks.transform.localPosition = new Vector2(actualPosX + movedPixelsX, actualPosY);
				deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition = new Vector2(actualPosX2 + movedPixelsX, actualPosY2);
			}

			// The content is activated only after the moves are set up. HideDecks deactivates it
			// before moving, so the list is never visible while closing.
			NGUITools.SetActive(deckSelectionBaseViewBindings.panelDecksContent.gameObject, true);

			// message needs to be in the end to allow to move while loading the texts from server
			G.Message(deckSelectionBaseViewBindings.labelDecksButton, "close");
		}
		
		/// <summary>
		/// Moves both panels left by movedPixelsX, hiding the content and disabling dragging before
		/// the move starts. It must receive the distance used to open, or the panels end up offset
		/// from where they started.
		/// </summary>
		protected virtual void HideDecks(float animationTime, int movedPixelsX) {
			if(!isDeckSelectionOpen) {
				return;
			}
			isDeckSelectionOpen = false;
			var deckSelectionContainer = deckSelectionBaseViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();						
			
			NGUITools.SetActive(deckSelectionBaseViewBindings.panelDecksContent.gameObject, false);
			deckSelectionContainer.enabled = false;
			deckSelectionBaseViewBindings.buttonToggleDecks.value = true;
			
			float actualPosY = deckSelectionBaseViewBindings.panelDecks.transform.localPosition.y;
			float actualPosX = deckSelectionBaseViewBindings.panelDecks.transform.localPosition.x;
			Vector3 nextHeightPos = new Vector3(actualPosX, actualPosY, 0);	
			// Example: panelDecks at x 140 closed with 1340 returns to x -1200.
			Vector3 nextHeightPosBig = new Vector3(actualPosX - movedPixelsX, actualPosY, 0);	
			Vector3[] panelDecksPathNext = new Vector3[2] { nextHeightPos, nextHeightPosBig };	
			
			float actualPosY2 = deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition.y;
			float actualPosX2 = deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition.x;
			Vector3 nextHeightPos2 = new Vector3(actualPosX2, actualPosY2, 0);	
			Vector3 nextHeightPosBig2 = new Vector3(actualPosX2 - movedPixelsX, actualPosY2, 0);	
			Vector3[] panelDecksPathNext2 = new Vector3[2] { nextHeightPos2, nextHeightPosBig2 };	
			
			if (animationTime > 0) {
				HOTween.To(deckSelectionBaseViewBindings.panelDecks.transform, animationTime, 
				           new TweenParms().Prop("localPosition", new PlugVector3Path(panelDecksPathNext, PathType.Curved)).Ease(EaseType.Linear));
				HOTween.To(deckSelectionBaseViewBindings.panelDecksContent.transform, animationTime, 
				           new TweenParms().Prop("localPosition", new PlugVector3Path(panelDecksPathNext2, PathType.Curved)).Ease(EaseType.Linear));
			} else {
				deckSelectionBaseViewBindings.panelDecks.transform.localPosition = new Vector2(actualPosX - movedPixelsX, actualPosY);
				deckSelectionBaseViewBindings.panelDecksContent.transform.localPosition = new Vector2(actualPosX2 - movedPixelsX, actualPosY2);
			}
			
			// message needs to be in the end to allow to move while loading the texts from server
			G.Message(deckSelectionBaseViewBindings.labelDecksButton, "deckManager.decks");				   
		}
		
		// ##############################################################################
		// ##########################   PUBLIC FUNCS   ##################################
		// ##############################################################################

		public override void ClearRessourcesBeforeSceneUnload() {
			// Base cleanup runs first; the slot map is then replaced by an empty one, so this
			// controller holds no deck data across the unload.
			base.ClearRessourcesBeforeSceneUnload();
			slotDeckMap = new Dictionary<int, DeckDataVo>();
		}
		
		// ==============================================================================
		// ==========================   HELPER   ========================================
		// ==============================================================================
		
		protected float GetClipOffsetXDeckContainer(float xOffseT) {
			// Negates the drag offset, subtracts a fixed 950 and divides by the content's x scale.
			// Example: offset 100 at scale 1 gives -1050, and at scale 2 gives -525. A scale of 0
			// yields infinity or NaN rather than throwing.
			float containerScale = deckSelectionBaseViewBindings.panelDecksContent.transform.localScale.x;
			float clipOffSet = (-xOffseT-950f)/containerScale;
			return clipOffSet;
		}

		// ==============================================================================
		// ==========================   DECK DRAG   ========================================
		// ==============================================================================

		protected void OnDeckContainerHorizontalDragPositionChange(float xOffseT) {
			// Applies the clip offset at once for each drag position, unlike the drag-complete
			// handler below, which delays it.
			var clipOffSet = GetClipOffsetXDeckContainer(xOffseT);
			// adapt the panel clipping according to the drag
			deckSelectionBaseViewBindings.panelDecksContent.clipOffset = new Vector2(clipOffSet, 0);
		}

		protected void OnDeckContainerHorizontalDragComplete(float xOffseT) {
			// Each completed drag starts its own coroutine. Two drags finishing within half a
			// second apply their offsets in the order they were started.
			var clipOffSet = GetClipOffsetXDeckContainer(xOffseT);
			// adapt the panel clipping with a delay to not see that the drawing order of the panel is wrong			
			deckSelectionBaseViewBindings.panelDecks.StartCoroutine(AdaptDecklistClipOffsetWithDelay(clipOffSet));
		}

		// ==============================================================================
		// ==========================   CLICK HANDLERS   ================================
		// ==============================================================================		

		protected void OnClickButtonSpecialOpenDeckSelection(GameObject button) {
			// Can only open, always with the PVP and quest distance. ShowDecks ignores the click
			// when the picker is already open.
			ShowDecks(GetAnimationTimeDecks(), MOVED_PIXELS_X_DECKS_PVP_AND_QUESTS);
		}

		protected virtual void OnClickToggleDecks(GameObject button) {
			// Screens without the special open button use the deck editor distance of 1140, all
			// others 1340. The same condition is evaluated on open and on close, so the panels
			// return to where they began.
			var movedPixelsXDecks = (deckSelectionBaseViewBindings.buttonSpecialOpenDeckSelection == null) ? MOVED_PIXELS_X_DECKS_DECKEDITOR : MOVED_PIXELS_X_DECKS_PVP_AND_QUESTS;
			if(!isDeckSelectionOpen) {
				ShowDecks (GetAnimationTimeDecks(), movedPixelsXDecks);
			}
			else {
				HideDecks (GetAnimationTimeDecks(), movedPixelsXDecks);
			}
		}
	}

	/// <summary>
	/// String constants naming battle modes. As const fields they can be used as switch case labels
	/// and are compiled into the code that reads them.
	/// </summary>
	public class BattleMode
	{
		public const string QUEST_BATTLE = "QUEST_BATTLE";
		public const string RAID_QUEST_BATTLE = "RAID_QUEST_BATTLE";
		public const string OFFLINE_PVP_BATTLE = "OFFLINE_PVP_BATTLE";
		public const string LIVE_PVP_BATTLE = "LIVE_PVP_BATTLE";
		public const string REPLAY_BATTLE = "REPLAY_BATTLE";
		public const string TUTORIAL_BATTLE = "TUTORIAL_BATTLE";
	}

	/// <summary>
	/// Unlike the other constant groups, these are static fields rather than const, so they cannot
	/// be used as switch case labels and can be reassigned at run time.
	/// </summary>
	public class BattleScreenControllerState
	{
		public static string LOADING_PHASE_BUNDLE = "LOADING_PHASE_BUNDLE";
		public static string LOADING_PHASE_CARDS = "LOADING_PHASE_CARDS";
		public static string OWN_TURN_POSSIBLE = "OWN_TURN_POSSIBLE";
		public static string WAITING_FOR_OWN_TURN_RESPONSE = "WAITING_FOR_OWN_TURN_RESPONSE";
		public static string SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE = "SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE";
		public static string WAITING_FOR_ENEMY = "WAITING_FOR_ENEMY";
		public static string SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY = "SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY";
		public static string GAME_OVER = "GAME_OVER";
	}

	/// <summary>
	/// String constants for the states of the battle screen hand buttons; compare against the
	/// constants rather than retyped text.
	/// </summary>
	public class BattleScreenHandButtonState
	{
		public const string OWN_TURN_POSSIBLE = "OWN_TURN_POSSIBLE";
		public const string SKIP_ANIMATIONS = "SKIP_ANIMATION";
		public const string WAIT_FOR_ENEMY = "WAIT_FOR_ENEMY";
        public const string NO_BUTTONS = "NO_BUTTONS";
        public const string SKIP_ANIMATIONS_GREY = "SKIP_ANIMATIONS_GREY";
	}

	/// <summary>
	/// String constants naming the global controller modes.
	/// </summary>
	public class GlobalControllerMode
	{
		public const string LOADING_SCREEN = "LOADING_SCREEN";
		public const string BATTLE_SCREEN_MODE = "BATTLE_SCREEN_MODE";
		public const string LOGIN_OR_REGISTER_MODE = "LOGIN_OR_REGISTER_MODE";
		public const string HOME_SCREEN_MODE = "HOME_SCREEN_MODE";
		public const string DECKEDITOR_MODE = "DECKEDITOR_MODE";
		public const string CARDOVERVIEW_MODE = "CARDOVERVIEW_MODE";
		public const string CARDDESTRUCTION_MODE = "CARDDESTRUCTION_MODE";
		public const string SHOP_MODE = "SHOP_MODE";
		public const string QUESTS_MODE = "QUESTS_MODE";
		public const string PVP_MODE = "PVP_MODE";
		public const string PVP_LOBBY_MODE = "PVP_LOBBY_MODE";
		public const string REWARD_MODE = "REWARD_MODE";
		public const string SETTINGS_MODE = "SETTINGS_MODE";
		public const string RANKINGS_MODE = "RANKINGS_MODE";
		public const string GUILD_MODE = "GUILD_MODE";
		public const string OWN_GUILD_MODE = "OWN_GUILD_MODE";
		public const string RAID_MODE = "RAID_MODE";
		public const string START_DECK_SELECTION_MODE = "START_DECK_SELECTION_MODE";
		public const string ANIMATION_TEST_BATTLE_SCREEN_MODE = "ANIMATION_TEST_BATTLE_SCREEN_MODE";
	}

	/// <summary>
	/// String constants for the main steps of the reward screen after a battle.
	/// </summary>
	public class RewardScreenMainState
	{
		public const string ERROR = "ERROR";
		public const string DEFEAT_FIRST_STEP = "DEFEAT_FIRST_STEP";
		public const string PVE_DEFEAT_LAST_STEP = "PVE_DEFEAT_LAST_STEP";
		public const string PVP_DEFEAT_LAST_STEP = "PVP_DEFEAT_LAST_STEP";
		public const string VICTORY_FIRST_STEP = "VICTORY_FIRST_STEP";
		public const string PVE_VICTORY_LAST_STEP = "PVE_VICTORY_LAST_STEP";
		public const string PVP_VICTORY_LAST_STEP = "PVP_VICTORY_LAST_STEP";
		public const string VICTORY_CARD_LOOT = "VICTORY_CARD_LOOT";
		public const string VICTORY_CARD_UNLOCKED = "VICTORY_CARD_UNLOCKED";
		public const string VICTORY_CARD_LOOT_AND_UNLOCKED = "VICTORY_CARD_LOOT_AND_UNLOCKED";
	}

	/// <summary>
	/// String constants for the sub-steps shown within a victory on the reward screen.
	/// </summary>
	public class RewardScreenVictorySubState
	{
		public const string YOU_WON_PLACEHOLDER = "YOU_WON_PLACEHOLDER";
		public const string REPUTATION_INCREASE = "REPUTATION_INCREASE";
		public const string LEVEL_INCREASE = "LEVEL_INCREASE";
		public const string QUEST_COMPLETED = "QUEST_COMPLETED";
	}

	/// <summary>
	/// ShopItemType names kinds of purchasable items, while ShopType below names shop categories;
	/// both hold plain string constants.
	/// </summary>
	public class ShopItemType
	{
		public const string CARD = "CARD";
		public const string BOOSTER = "BOOSTER";
		public const string BOOSTER_LIGHT = "BOOSTER_LIGHT";
		public const string DECK = "DECK";
		public const string ITEM = "ITEM";
	}

	public class ShopType
	{
		public const string CARDS = "CARDS";
		public const string PVP = "PVP";
		public const string FACTION = "FACTION";
		public const string QUESTS = "QUESTS";
		public const string LEVEL = "LEVEL";
		public const string ITEMS = "ITEMS";
		public const string UPGRADES = "UPGRADES";
		public const string LEVELING = "LEVELING";
		public const string ARCHIVE_BOOSTERS = "ARCHIVE_BOOSTERS";
		public const string ARCHIVE_CARDS = "ARCHIVE_CARDS";
		public const string PAYMENT_PAGE = "PAYMENT_PAGE";
		public const string ARCHIVE_EPIC_CARDS = "ARCHIVE_EPIC_CARDS";
	}

	/// <summary>
	/// The event type is one of the string constants below. The constructor sets only type and
	/// backToGlobalMode, and every other field keeps its default until the sender assigns it.
	/// </summary>
	public class GlobalEvent {

		// ==============================================================================
		// ============================   EVENT TYPES   =================================
		// ==============================================================================

		public const string CHAT_PLAYER_NAME_CHANGE = "CHAT_PLAYER_NAME_CHANGE";
		public const string SERVER_SWITCH_LOGIN = "SERVER_SWITCH_LOGIN";
		public const string LOGOUT_COMPLETE = "LOGOUT_COMPLETE";
		public const string LOGIN_BUNDLE_VERSIONS_RECEIVED = "LOGIN_BUNDLE_VERSIONS_RECEIVED";
		public const string LOGIN_COMPLETE_AFTER_APP_START = "LOGIN_COMPLETE_AFTER_APP_START";
		public const string LOGIN_COMPLETE_AFTER_SERVER_SWITCH = "LOGIN_COMPLETE_AFTER_SERVER_SWITCH";
		public const string LOCALE_CHANGE = "LOCALE_CHANGE";

		public const string START_REPLAY_BATTLE = "START_REPLAY_BATTLE";

		public const string START_TUTORIAL_BATTLE = "START_TUTORIAL_BATTLE";
		public const string START_QUEST_BATTLE = "START_QUEST_BATTLE";
		public const string START_RAID_QUEST_BATTLE = "START_RAID_QUEST_BATTLE";
		public const string TUTORIAL_START_QUEST_BATTLE = "TUTORIAL_START_QUEST_BATTLE";
		public const string START_LIVE_PVP_BATTLE = "START_LIVE_PVP_BATTLE";
		public const string START_PASSIVE_PVP_BATTLE = "START_PASSIVE_PVP_BATTLE";
		public const string SHOW_SHOP = "SHOW_SHOP";
		public const string BATTLE_PVE_SURRENDER = "BATTLE_PVE_SURRENDER";
		public const string SHOW_REWARD = "SHOW_REWARD";
		public const string SHOW_STARTDECK_SELECTION = "SHOW_STARTDECK_SELECTION";
		public const string SHOW_BUY_FIRST_LIGHT_BOOSTER = "SHOW_BUY_FIRST_LIGHT_BOOSTER";
		public const string SHOW_PVP_LOBBY = "SHOW_PVP_LOBBY";
		public const string REINIT_RANKED_PVP = "REINIT_RANKED_PVP";
		public const string PVP_LOBBY_CHALLENGE_SAME_PLAYER_AGAIN = "PVP_LOBBY_CHALLENGE_SAME_PLAYER_AGAIN";
		public const string SHOW_QUESTSCREEN_FACTION_REWARDS = "SHOW_QUESTSCREEN_FACTION_REWARDS";
		public const string SHOW_RAIDQUESTSCREEN_FACTION_REWARDS = "SHOW_RAIDQUESTSCREEN_FACTION_REWARDS";
		public const string SHOW_OWN_GUILD = "SHOW_OWN_GUILD";
		public const string SHOW_GUILD_LIST = "SHOW_GUILD_LIST";
		public const string SHOW_RAID = "SHOW_RAID";

		public const string SHOW_HOME = "SHOW_HOME";
		public const string MENU_RANKINGS = "MENU_RANKINGS";
		public const string MENU_SHOP = "MENU_SHOP";
		public const string MENU_DECK_EDITOR = "MENU_DECK_EDITOR";
		public const string MENU_HOME = "MENU_HOME";
		public const string MENU_QUESTS = "MENU_QUESTS";
		public const string MENU_RANKED_PVP = "MENU_RANKED_PVP";
		public const string MENU_SETTINGS = "MENU_SETTINGS";
		public const string MENU_RAID = "MENU_RAID";
		public const string MENU_CARD_OVERVIEW = "MENU_CARD_OVERVIEW";
		public const string MENU_CARD_DESTRUCTION_OVERVIEW = "MENU_CARD_DESTRUCTION_OVERVIEW";
		
		public const string FORCE_RELOAD = "FORCE_RELOAD";
		public const string FORCE_APPLICATION_UPDATE = "FORCE_APPLICATION_UPDATE";
		public const string MENU_REFILL_BUTTON = "MENU_REFILL_BUTTON";
		public const string MENU_FREE_ENERGY_BUTTON = "MENU_FREE_ENERGY_BUTTON";
		public const string MENU_SHOW_SHOP_BLOOD_DIAMONDS = "MENU_SHOW_SHOP_BLOOD_DIAMONDS";
		public const string MENU_SHOW_SHOP_FACTION = "MENU_SHOW_SHOP_FACTION";
		public const string MENU_SHOW_SHOP_PVP = "MENU_SHOW_SHOP_PVP";
		public const string MENU_TOP_BUTTON_SHOW_FACTION_REWARDS = "MENU_TOP_BUTTON_SHOW_FACTION_REWARDS";
		
		public const string MENU_NAVIGATION_OPENED = "MENU_NAVIGATION_OPENED";
		public const string MENU_NAVIGATION_CLOSED = "MENU_NAVIGATION_CLOSED";

		// Debug FTUE
		public const string DEBUG_ANIMATION_BATTLE_SCREEN = "DEBUG_ANIMATION_BATTLE_SCREEN";

		// ==============================================================================
		// ============================   VARIABLES   ===================================
		// ==============================================================================
		
		public string type;
		public string backToGlobalMode;

		// Available dependant on the event type
		public int 		battleStartParamId = -1;
		/// <summary>
		/// A receiver sees -1 and the empty string when the sender sets no battle start parameter.
		/// The remaining fields default to false, 0 or null.
		/// </summary>
		public string	battleStartParamText = string.Empty;
		public bool		battleIsContinued;

		public CustomList<CombatEventDataVo> battlePvpInitServerCombatEventList;
		public string	battlePvpInitGameResponse;
		public string	battlePvpGamesSessionId;
		public bool		battlePvpFirstTurn;
		
		public string 	newServerUrl;
		
		public MobileAppVersionVo bundleVersionInfo;
		
		/// <summary>
		/// Each entry of the outer list is itself a list of combat events.
		/// </summary>
		public CustomList<CustomList<CombatEventDataVo>> activeReplayList;

		// ==============================================================================
		// ============================   CONSTRUCTOR   =================================
		// ==============================================================================

		public GlobalEvent(
			string type, 
			string backToGlobalMode = null 
		)
		{
			this.type = type;
			this.backToGlobalMode = backToGlobalMode;
		}
	}

	/// <summary>
	/// Adds battle result data to GlobalEvent. Its constructor passes only type to the base, so
	/// backToGlobalMode stays null unless set afterwards, and the quest, tutorial popup and captcha
	/// fields start at their defaults.
	/// </summary>
	public class RewardEvent : GlobalEvent {
		
		// ==============================================================================
		// ============================   VARIABLES   ===================================
		// ==============================================================================
		
		public int 				playerIdWinner;
		public string			battleMode;
		public FightRewardDataVo fightRewardWinnerDataVo;
		public FightRewardDataVo fightRewardLoserDataVo;
		
		public string			lastPlayedQuestName;
		public int				lastPlayedQuestId;

		public bool showTutorialPopup;
        public bool captchaNeeded;
		
		// ==============================================================================
		// ============================   CONSTRUCTOR   =================================
		// ==============================================================================
		
		public RewardEvent(
			string 	type, 
			string	battleMode,
			int 	playerIdWinner,
			FightRewardDataVo fightRewardWinnerDataVo,
			FightRewardDataVo fightRewardLoserDataVo
		) : base(type)
		{
			this.battleMode					= battleMode;
			this.playerIdWinner				= playerIdWinner;
			this.fightRewardLoserDataVo		= fightRewardLoserDataVo;
			this.fightRewardWinnerDataVo	= fightRewardWinnerDataVo;
		}
	}

	/// <summary>
	/// Holds nothing but an empty public constructor.
	/// </summary>
	public class SharedDelegates {

		public SharedDelegates() {
		}
	}
}
