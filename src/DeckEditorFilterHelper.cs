/*
 * Drives the deck editor's card filters. It fills the filter popup lists, wires their events,
 * turns the current control values into a filtered list of owned cards, and slides the filter
 * panel and owned-cards panel in and out. The caller constructs it, calls AddFilterEventListener
 * to store the refilter callback that every handler invokes, then calls InitFilters, whose first
 * list entries ResetFilters and SelectFilterCardType later read through items[0]. Filter state
 * lives only in the bound controls, which FilterOwnedCards reads on each call. A flag set around
 * bulk control changes stops popup selection handlers from refiltering mid-change, and panel moves
 * also shift the owned-cards drag limits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


namespace Dorrefen
{
	/// <summary>
	/// Filter helper is used to help configure filters to apply when displaying cards in the deck
	/// editor.
	/// </summary>
	public class DeckEditorFilterHelper
	{
		/// <summary>
		/// Filter state is held in these bound controls, not in fields of this class, so every
		/// filter decision reads the controls' current values.
		/// </summary>
		protected DeckEditorFilterBindings deckEditorFilterBindings;
		private DeckEditorViewBindings deckEditorViewBindings;
		/// <summary>
		/// Drag container of the owned-cards panel, looked up once in the constructor. The two
		/// owned-cards panel moves widen or narrow its containerMaxX and containerMinX limits.
		/// </summary>
		private ClickAndDragContainer clickAndDragContainerOwnedCards;
		/// <summary>
		/// Source of the owned cards whose abilities and card sets fill the ability and card set
		/// lists.
		/// </summary>
		protected ShowDeckManagerVo deckManagerData;
		/// <summary>
		/// Card definition cache, queried by item id to read each owned card's abilities and set.
		/// </summary>
		protected CoreDataStorageVo coreDataStorageVo;

		/// <summary>
		/// Localized text for the empty ability choice, set in the constructor. It doubles as the
		/// text of the empty entry in most lists, and FilterOwnedCards treats a selected ability
		/// whose text equals it as no ability filter.
		/// </summary>
		protected string noAbility = string.Empty;
		/// <summary>
		/// True only while a handler changes several filter controls at once. OnSelectFilterCards
		/// returns early while it is set, so those changes do not each trigger a refilter.
		/// </summary>
		protected bool isFilterCardTypeChanging = false;

		//Animations time in seconds
		protected float ANIMATION_TIME = 0.25f;


		// Filter owned cards delegate
		private EventDelegate.Callback filterOwnedCardsDelegate;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="deckEditorFilterBindings">All bindings necessaries for the filters.</param>
		/// <param name="deckManagerData">Deck manager data.</param>
		/// <param name="coreDataStorageVo">Core data storage vo.</param>
		public DeckEditorFilterHelper(DeckEditorFilterBindings deckEditorFilterBindings, DeckEditorViewBindings deckEditorViewBindings, ShowDeckManagerVo deckManagerData, CoreDataStorageVo coreDataStorageVo)
		{
			this.deckEditorFilterBindings = deckEditorFilterBindings;
			this.deckEditorViewBindings = deckEditorViewBindings;
			// Reads the view bindings through the field just assigned, so that assignment must
			// come first. The container is fetched once and reused by both owned-cards panel
			// moves.
			clickAndDragContainerOwnedCards = this.deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer>();
			this.deckManagerData = deckManagerData;
			this.coreDataStorageVo = coreDataStorageVo;

			// The result is stored once, so the empty list entries and the ability test in
			// FilterOwnedCards compare against the same string.
			noAbility = G.GetMessageText("deckManager.chooseAbility");
		}

		/// <summary>
		/// Adds delegates to filter elements when clicking or selecting them.
		/// </summary>
		/// <param name="onClickToggleFilter">Function to call when filters and the cards are recalculated.</param>
		/// <param name="filterCardsDelegate">On click filter delegate.</param>
		public void AddFilterEventListener(
			UIEventListener.VoidDelegate onClickToggleFilter,
			EventDelegate.Callback filterCardsDelegate)
		{
			// Stored for the handlers below, which call it without a null check, so this method
			// must run before any filter control can raise an event. The card name field's submit
			// event calls this same callback directly. Handlers are added with +=, so a second
			// call subscribes each one again and each handler then runs twice per event.
			this.filterOwnedCardsDelegate = filterCardsDelegate;
			// Add filters for card types
			UIEventListener.Get(deckEditorFilterBindings.filterVampires.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterCreatures.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterArtifacts.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterPowers.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterWeapons.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterArmour.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterMounts.gameObject).onClick += OnClickFilterCardType;
			UIEventListener.Get(deckEditorFilterBindings.filterLocations.gameObject).onClick += OnClickFilterCardType;
			// Creature type filter list
			deckEditorFilterBindings.filterCreatureType.onSelectItemDelegate += OnSelectFilterCards;
			// Every popup list refilters through OnSelectFilterCards when an item is selected,
			// while the open handlers only change a heading label.
			deckEditorFilterBindings.filterCreatureType.onOpenListDelegate += OnOpenCreatureTypeFilterList;
			deckEditorFilterBindings.filterCreatureType.onCloseListDelegate += OnCloseList;
			// Damage type filter list
			deckEditorFilterBindings.filterDamageType.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterDamageType.onOpenListDelegate += OnOpenDamageTypeFilterList;
			deckEditorFilterBindings.filterDamageType.onCloseListDelegate += OnCloseList;
			// Card slot type filter list
			deckEditorFilterBindings.filterWeaponArmourSlot.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterWeaponArmourSlot.onOpenListDelegate += OnOpenWeaponArmourSlotFilterList;
			deckEditorFilterBindings.filterWeaponArmourSlot.onCloseListDelegate += OnCloseList;
			// Rarity type filter list
			deckEditorFilterBindings.filterRarity.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterRarity.onOpenListDelegate += OnOpenRarityFilterList;
			// Rarity and card sets close into the general filter label; the other lists close into
			// the specific filter label through OnCloseList.
			deckEditorFilterBindings.filterRarity.onCloseListDelegate += OnCloseGeneralFilterList;
			// Structure points filter list
			deckEditorFilterBindings.filterStructurePoints.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterStructurePoints.onOpenListDelegate += OnOpenStructurePointsFilterList;
			deckEditorFilterBindings.filterStructurePoints.onCloseListDelegate += OnCloseList;
			// Bloodlust filter list
			deckEditorFilterBindings.filterBloodlust.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterBloodlust.onOpenListDelegate += OnOpenBloodlustFilterList;
			deckEditorFilterBindings.filterBloodlust.onCloseListDelegate += OnCloseList;
			// Card set filter list
			deckEditorFilterBindings.filterCardSets.onSelectItemDelegate += OnSelectFilterCards;
			deckEditorFilterBindings.filterCardSets.onOpenListDelegate += OnOpenCardSetsFilterList;
			deckEditorFilterBindings.filterCardSets.onCloseListDelegate += OnCloseGeneralFilterList;
			// Reset filter
			UIEventListener.Get(deckEditorFilterBindings.buttonResetFilter.gameObject).onClick += OnClickResetFilter;
			// Ability filter list
			// Ability list selection changed event handling
			deckEditorFilterBindings.filterAbility.onSelectItemDelegate += OnSelectFilterCards;
			// Selected ablitiy clear click event
			UIEventListener.Get(deckEditorFilterBindings.selectedAbilityIcon.gameObject).onClick += OnClickSelectedAbility;
			// Card name filter
			EventDelegate.Add(deckEditorFilterBindings.filterCardName.onSubmit, filterCardsDelegate);
			// Toggle filter
			UIEventListener.Get(deckEditorFilterBindings.buttonToggleFilter.gameObject).onClick += onClickToggleFilter;

		}//end AddFilterEventListener()



		/// <summary>
		/// Initializes all the filters in the editor deck panel.
		/// </summary>
		public void InitFilters()
		{
			// Every init method except InitAbilityFilter appends entries to its list's items and
			// none clears the list first, so calling InitFilters again appends a second set of
			// entries. ResetFilters and SelectFilterCardType index items[0] and need this to have
			// run.
			InitAbilityFilter();
			InitCreatureTypeFilter();
			// The ability and card set lists are built from the owned cards in deckManagerData;
			// the other lists are fixed.
			InitCardSetsFilter();
			InitDamageTypeFilter();
			InitCardSlotFilter();
			InitRarityFilter();
			InitBloodlustFilter();
			InitStructurrePointFilter();

		}//end InitFilters()



		/// <summary>
		/// Reset all the filters in the editor deck panel.
		/// </summary>
		public void ResetFilters()
		{
			// Checking all eight type boxes lets every card type through FilterOwnedCards again.
			deckEditorFilterBindings.filterVampires.value = true;
			deckEditorFilterBindings.filterCreatures.value = true;
			deckEditorFilterBindings.filterArtifacts.value = true;
			deckEditorFilterBindings.filterPowers.value = true;
			deckEditorFilterBindings.filterWeapons.value = true;
			deckEditorFilterBindings.filterArmour.value = true;
			deckEditorFilterBindings.filterMounts.value = true;
			deckEditorFilterBindings.filterLocations.value = true;

			// items[0] is the empty entry each init method adds first, with id -1, which
			// FilterOwnedCards treats as no filter. Indexing an empty items list here throws, so
			// InitFilters must have filled the lists.
			deckEditorFilterBindings.filterCardSets.value = deckEditorFilterBindings.filterCardSets.items[0];
			deckEditorFilterBindings.filterRarity.value = deckEditorFilterBindings.filterRarity.items[0];
			deckEditorFilterBindings.filterCreatureType.value = deckEditorFilterBindings.filterCreatureType.items[0];
			deckEditorFilterBindings.filterDamageType.value = deckEditorFilterBindings.filterDamageType.items[0];
			deckEditorFilterBindings.filterWeaponArmourSlot.value = deckEditorFilterBindings.filterWeaponArmourSlot.items[0];
			deckEditorFilterBindings.filterBloodlust.value = deckEditorFilterBindings.filterBloodlust.items[0];
			deckEditorFilterBindings.filterStructurePoints.value = deckEditorFilterBindings.filterStructurePoints.items[0];
			// The ability list is cleared through its ScrollableList child rather than by value,
			// the same way OnClickSelectedAbility clears it.
			deckEditorFilterBindings.filterAbility.GetComponentInChildren<ScrollableList>().ResetSelection();
			// An empty name makes FilterOwnedCards skip the name test.
			deckEditorFilterBindings.filterCardName.value = string.Empty;

			//Hide specific filers
			NGUITools.SetActive (deckEditorFilterBindings.filterCreatureType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterDamageType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterBloodlust.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, false);

			// Labels are cleared to match the empty selections set above.
			deckEditorFilterBindings.labelGeneralFilter.text = string.Empty;
			deckEditorFilterBindings.labelSpecificFilter.text = string.Empty;

			G.Message(deckEditorFilterBindings.labelCardType, "deckManager.cardGuide.cardType");

		}//end ResetFilters()


		/// <summary>
		/// Filters the owned cards given the current filters.
		/// </summary>
		/// <returns>A list of cards after applying the filters.</returns>
		/// <param name="cardIdCardDataMap">Contains all cards for the user.</param>
		/// <param name="showUnuseable">If set to <c>true</c> does not filter out cards
		/// with qty = 0 (cards in other decks).</param>
		public List<CardDataVo> FilterOwnedCards(Dictionary<int, CardDataVo> cardIdCardDataMap, bool showUnuseable)
		{
			// Each card is dropped at the first failed test through continue, so a card is kept
			// only when it passes every active test; the order of the tests changes only how early
			// a card is dropped, not the result. Each call builds a new list from the dictionary's
			// values in their enumeration order.
			List<CardDataVo> filteredDeck = new List<CardDataVo>();
			foreach(CardDataVo card in cardIdCardDataMap.Values)
			{
				// With showUnuseable false, a card with useableQuantity 0 is dropped before any
				// other test runs.
				if (!showUnuseable && card.useableQuantity == 0)
				{
					//Card shouldn't display - 0 quantity
					continue;
				}

				// An unchecked type box drops cards of that exact type string; a card whose type
				// matches none of the eight strings passes all eight tests.
				if (!deckEditorFilterBindings.filterVampires.value && card.cardServerDataVo.type == "VAMPIRE")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterCreatures.value && card.cardServerDataVo.type == "CREATURE")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterArtifacts.value && card.cardServerDataVo.type == "ARTIFACT")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterPowers.value && card.cardServerDataVo.type == "POWER")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterWeapons.value && card.cardServerDataVo.type == "WEAPON")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterArmour.value && card.cardServerDataVo.type == "ARMOUR")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterMounts.value && card.cardServerDataVo.type == "MOUNT")
				{
					continue;
				}
				if (!deckEditorFilterBindings.filterLocations.value && card.cardServerDataVo.type == "LOCATION")
				{
					continue;
				}

				// A null value or the empty entry with id -1 disables the test. Otherwise the
				// entry text, such as UNDEAD, must equal the card's creatureType exactly. The
				// card's type is not checked here, so with a creature type chosen any card with a
				// different creatureType is dropped.
				if (deckEditorFilterBindings.filterCreatureType.value != null &&
				    deckEditorFilterBindings.filterCreatureType.value.id != -1 &&
				    card.cardServerDataVo.creatureType != deckEditorFilterBindings.filterCreatureType.value.text)
				{
					continue;
				}

				// Case-insensitive substring match: a value of dra keeps a card named Dragon
				// because dragon contains dra. A null or empty value, or text equal to the literal
				// in the third condition, disables the test.
				if (deckEditorFilterBindings.filterCardName.value != null &&
					deckEditorFilterBindings.filterCardName.value != string.Empty &&
					deckEditorFilterBindings.filterCardName.value != "G.message('deckManager.searchAbility')" &&
					card.cardServerDataVo.textName.ToLower().IndexOf(deckEditorFilterBindings.filterCardName.value.ToLower()) == -1)
				{
					continue;
				}

				// Disabled when no entry is selected or the selected text equals noAbility.
				// Otherwise the card is kept if any of its three ability names equals the selected
				// text.
				if (deckEditorFilterBindings.filterAbility.selectedEntry != null &&
					deckEditorFilterBindings.filterAbility.selectedEntry.text != noAbility &&
				    card.cardServerDataVo.nameProc1 != deckEditorFilterBindings.filterAbility.selectedEntry.text &&
				    card.cardServerDataVo.nameProc2 != deckEditorFilterBindings.filterAbility.selectedEntry.text &&
				    card.cardServerDataVo.nameProc3 != deckEditorFilterBindings.filterAbility.selectedEntry.text)
				{
					continue;
				}

				// Rarity is matched by entry text, so choosing the RARE entry keeps only cards
				// whose rarity string is exactly RARE.
				if (deckEditorFilterBindings.filterRarity.value != null &&
				    deckEditorFilterBindings.filterRarity.value.id != -1 &&
				    card.cardServerDataVo.rarity != deckEditorFilterBindings.filterRarity.value.text)
				{
					continue;
				}

				// Damage type is matched by entry text against baseDamageType, in the same way as
				// creature type and rarity.
				if (deckEditorFilterBindings.filterDamageType.value != null &&
				    deckEditorFilterBindings.filterDamageType.value.id != -1 &&
				    card.cardServerDataVo.baseDamageType != deckEditorFilterBindings.filterDamageType.value.text)
				{
					continue;
				}

				// With a bloodlust entry chosen, only creatures pass, and only when their
				// bloodlust equals the entry id. Choosing id 2 drops every non-creature and keeps
				// a creature whose bloodlust is 2. Id 0 is a real choice here, since only -1
				// disables the test.
				if (deckEditorFilterBindings.filterBloodlust.value != null && deckEditorFilterBindings.filterBloodlust.value.id != -1 &&
					(!"CREATURE".Equals(card.cardServerDataVo.type) || card.cardServerDataVo.bloodlust != deckEditorFilterBindings.filterBloodlust.value.id))
				{
					continue;
				}

				// Same shape for artifacts: an entry id from 1 to 5 keeps only artifacts whose
				// decayCounter equals it, so choosing 3 drops every non-artifact and every
				// artifact with a different count.
				if (deckEditorFilterBindings.filterStructurePoints.value != null && deckEditorFilterBindings.filterStructurePoints.value.id != -1 &&
						(!"ARTIFACT".Equals(card.cardServerDataVo.type) || card.cardServerDataVo.decayCounter != deckEditorFilterBindings.filterStructurePoints.value.id))
				{
					continue;
				}

				// Compares ids, not text. The entry id was set from the set's setId in
				// InitCardSetsFilter.
				if (deckEditorFilterBindings.filterCardSets.value != null && 
					deckEditorFilterBindings.filterCardSets.value.id != -1 &&
					card.cardServerDataVo.setId != deckEditorFilterBindings.filterCardSets.value.id)
				{
					continue;
				}

				// Ids 1, 2 and 3 require a weapon slot, an armour slot, or both. With id 3, a card
				// with only a weapon slot is dropped; any other id keeps the card.
				if (deckEditorFilterBindings.filterWeaponArmourSlot.value != null && deckEditorFilterBindings.filterWeaponArmourSlot.value.id != -1)
				{
					if (deckEditorFilterBindings.filterWeaponArmourSlot.value.id == 1 && !card.cardServerDataVo.hasWeaponSlot)
					{
						continue;
					}
					else if (deckEditorFilterBindings.filterWeaponArmourSlot.value.id == 2 && !card.cardServerDataVo.hasArmourSlot)
					{
						continue;
					}
					else if (deckEditorFilterBindings.filterWeaponArmourSlot.value.id == 3 && (!card.cardServerDataVo.hasArmourSlot || !card.cardServerDataVo.hasWeaponSlot))
					{
						continue;
					}
				}

				filteredDeck.Add(card);
			}

			return filteredDeck;

		}//end FilterOwnedCards()



		/// <summary>
		/// Select the corresponding checkbox for card type
		/// and shows specific filters for some cards.
		/// </summary>
		/// <param name="checkbox">Checkbox.</param>
		public void SelectFilterCardType(GameObject checkbox)
		{
			// Matches the clicked object against each binding to pick the label key. An object
			// that matches none leaves the label unchanged but still goes through the steps below.
			if (deckEditorFilterBindings.filterVampires.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.vampire");
			}
			else if (deckEditorFilterBindings.filterCreatures.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.creature");
			}
			else if (deckEditorFilterBindings.filterArtifacts.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.artifact");
			}
			else if (deckEditorFilterBindings.filterPowers.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.power");
			}
			else if (deckEditorFilterBindings.filterWeapons.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.weapon");
			}
			else if (deckEditorFilterBindings.filterArmour.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.armour");
			}
			else if (deckEditorFilterBindings.filterMounts.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.mount");
			}
			else if (deckEditorFilterBindings.filterLocations.gameObject == checkbox)
			{
				G.Message(deckEditorFilterBindings.labelCardType, "itemType.location");
			}

			//Remove filter 
			deckEditorFilterBindings.filterVampires.value = false;
			deckEditorFilterBindings.filterCreatures.value = false;
			deckEditorFilterBindings.filterArtifacts.value = false;
			deckEditorFilterBindings.filterPowers.value = false;
			deckEditorFilterBindings.filterWeapons.value = false;
			deckEditorFilterBindings.filterArmour.value = false;
			deckEditorFilterBindings.filterMounts.value = false;
			deckEditorFilterBindings.filterLocations.value = false;

			//Only the clicked is checked
			UIToggle toggleFilter = checkbox.GetComponentInChildren<UIToggle>();
			// Setting the clicked box last, after all eight were cleared, makes its type the only
			// one FilterOwnedCards lets through: a click on Weapons leaves only WEAPON cards
			// instead of toggling Weapons alone. GetComponentInChildren also searches the clicked
			// object itself, so the UIToggle may sit on it or on a child.
			toggleFilter.value = true;

			// Creatures show the four creature filters. Structure points is reset to its empty
			// entry before it is hidden, so a hidden filter does not stay active.
			if (deckEditorFilterBindings.filterCreatures.gameObject == checkbox)
			{
				NGUITools.SetActive (deckEditorFilterBindings.filterCreatureType.gameObject, true);
				NGUITools.SetActive (deckEditorFilterBindings.filterDamageType.gameObject, true);
				NGUITools.SetActive (deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, true);
				NGUITools.SetActive (deckEditorFilterBindings.filterBloodlust.gameObject, true);

				deckEditorFilterBindings.filterStructurePoints.value = deckEditorFilterBindings.filterStructurePoints.items[0];
				NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, false);
			}
			else
			{
				// Any other type resets all five specific filters to their empty entries first, so
				// values chosen for a previous type cannot keep filtering while hidden.
				deckEditorFilterBindings.filterCreatureType.value = deckEditorFilterBindings.filterCreatureType.items[0];
				deckEditorFilterBindings.filterDamageType.value = deckEditorFilterBindings.filterDamageType.items[0];
				deckEditorFilterBindings.filterWeaponArmourSlot.value = deckEditorFilterBindings.filterWeaponArmourSlot.items[0];
				deckEditorFilterBindings.filterBloodlust.value = deckEditorFilterBindings.filterBloodlust.items[0];
				deckEditorFilterBindings.filterStructurePoints.value = deckEditorFilterBindings.filterStructurePoints.items[0];

				//Hide specific filers
				NGUITools.SetActive (deckEditorFilterBindings.filterCreatureType.gameObject, false);
				NGUITools.SetActive (deckEditorFilterBindings.filterDamageType.gameObject, false);
				NGUITools.SetActive (deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
				NGUITools.SetActive (deckEditorFilterBindings.filterBloodlust.gameObject, false);
				NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, false);
			}

			// Runs after the block above has hidden structure points, so artifacts end up with
			// only that specific filter visible.
			if (deckEditorFilterBindings.filterArtifacts.gameObject == checkbox)
			{
				NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, true);
			}

		}//end SelectFilterCardType()


		/// <summary>
		/// Moves the filter panel to the right, aka opens the panel.
		/// </summary>
		/// <param name="movedPixelsX">Moved pixels X.</param>
		private void MoveFilterPanelRight(int movedPixelsX)
		{
			// Filters panel comes into view.
			NGUITools.SetActive(deckEditorViewBindings.panelFilter.gameObject, true);
			// The panel is activated before the tween so it is visible while it slides. The path
			// runs from the current position to x plus movedPixelsX at constant speed, with z set
			// to 0.
			float y = deckEditorViewBindings.panelFilter.transform.localPosition.y;
			float x = deckEditorViewBindings.panelFilter.transform.localPosition.x;
			Vector3 pos1 = new Vector3(x, y, 0);
			Vector3 pos2 = new Vector3(x + movedPixelsX, y, 0);
			Vector3[] path = new Vector3[] {pos1, pos2};
			
			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", new PlugVector3Path( path, PathType.Linear ));
			parms.Ease( EaseType.Linear );
			// The call starts the tween and returns without waiting, so any code after a move runs
			// while the panel is still sliding.
			HOTween.To( deckEditorViewBindings.panelFilter.transform, ANIMATION_TIME, parms );

		}//end MoveFilterPanelRight()


		/// <summary>
		/// Moves the filter panel to the left, aka closes the panel.
		/// </summary>
		/// <param name="movedPixelsX">Moved pixels X.</param>
		private void MoveFilterPanelLeft(int movedPixelsX)
		{
			// Filters panel goes out of view in this animation.
			float y = deckEditorViewBindings.panelFilter.transform.localPosition.y;
			// Mirror of MoveFilterPanelRight that ends at x minus movedPixelsX; the panel is left
			// active after it slides out.
			float x = deckEditorViewBindings.panelFilter.transform.localPosition.x;
			Vector3 pos1 = new Vector3(x, y, 0);
			Vector3 pos2 = new Vector3(x - movedPixelsX, y, 0);
			Vector3[] path = new Vector3[] {pos1, pos2};
			
			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", new PlugVector3Path( path, PathType.Linear ));
			parms.Ease( EaseType.Linear );
			HOTween.To( deckEditorViewBindings.panelFilter.transform, ANIMATION_TIME, parms );

		}//end MoveFilterPanelLeft()



		/// <summary>
		/// Moves the owned cards panel to the right, aka panel move side by side with the filter one.
		/// </summary>
		/// <param name="filterWidth">Filter width.</param>
		/// <param name="containerWidthOwnedCards">Container width owned cards.</param>
		/// <param name="movedPixelsX">Moved pixels X.</param>
		private void MoveOwnedCardsPanelRight(int filterWidth, int containerWidthOwnedCards, int movedPixelsX)
		{
			// Deck filters panel invokes this animation. The owned cards panel moves aside to accommodate.
			float y = deckEditorViewBindings.panelOwnedCards.transform.localPosition.y;
			// Same tween as the filter panel, applied to the owned-cards panel so both slide by
			// the same distance over the same time.
			float x = deckEditorViewBindings.panelOwnedCards.transform.localPosition.x; 
			Vector3 pos1 = new Vector3(x, y, 0);
			Vector3 pos2 = new Vector3(x + movedPixelsX, y, 0);
			Vector3[] path = new Vector3[] {pos1, pos2};

			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", new PlugVector3Path( path, PathType.Linear ));
			parms.Ease( EaseType.Linear );
			HOTween.To( deckEditorViewBindings.panelOwnedCards.transform, ANIMATION_TIME, parms );

			//Updates owned cards max and min moving position
			clickAndDragContainerOwnedCards.containerMaxX += filterWidth;
			clickAndDragContainerOwnedCards.containerMinX = - (containerWidthOwnedCards + clickAndDragContainerOwnedCards.containerMaxX - filterWidth);

		}//end MoveOwnedCardsPanelRight()


		/// <summary>
		/// Moves the owned cards panel to the left, aka owned cards panel moves aside, to display the filters panel.
		/// </summary>
		/// <param name="filterWidth">Filter width.</param>
		/// <param name="containerWidthOwnedCards">Container width owned cards.</param>
		/// <param name="movedPixelsX">Moved pixels X.</param>
		private void MoveOwnedCardsPanelLeft(int filterWidth, int containerWidthOwnedCards, int movedPixelsX)
		{
			//Updates owned cards max and min moving position
			clickAndDragContainerOwnedCards.containerMaxX -= filterWidth;
			clickAndDragContainerOwnedCards.containerMinX = - (containerWidthOwnedCards + clickAndDragContainerOwnedCards.containerMaxX);
		
			//Close a filter - owned cards panel moves to the left
			float y = deckEditorViewBindings.panelOwnedCards.transform.localPosition.y;
			float x = deckEditorViewBindings.panelOwnedCards.transform.localPosition.x;
			Vector3 pos1 = new Vector3(x, y, 0);
			Vector3 pos2 = new Vector3(x - movedPixelsX, y, 0);
			// When the panel is already within filterWidth of the minimum, a full move would pass
			// it, so the target is clamped to containerMinX. With min -2000 and filterWidth 300, x
			// = -1900 is below -1700, so the panel goes to -2000 instead of -2200.
			if (deckEditorViewBindings.panelOwnedCards.gameObject.transform.localPosition.x < clickAndDragContainerOwnedCards.containerMinX + filterWidth)
			{
				pos2 = new Vector3(clickAndDragContainerOwnedCards.containerMinX, y, 0);
			}
			Vector3[] path = new Vector3[] {pos1, pos2};

			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", new PlugVector3Path( path, PathType.Linear ));
			parms.Ease( EaseType.Linear );
			HOTween.To( deckEditorViewBindings.panelOwnedCards.transform, ANIMATION_TIME, parms );

		}//end MoveOwnedCardsPanelLeft()




		/// <summary>
		/// Toggles the filter.
		/// </summary>
		/// <param name="filterWidth">Filter width.</param>
		/// <param name="containerWidthOwnedCards">Container width owned cards.</param>
		public void ToggleFilter(int filterWidth, int containerWidthOwnedCards)
		{
			// Both panels move by filterWidth, the same amount by which the drag limits shift, so
			// panel travel and limit shift stay equal.
			int MOVED_PIXELS_X = filterWidth;
			// Reads the toggle's current value: false opens the panel, true closes it. The
			// branches must alternate; two opens in a row would add filterWidth to containerMaxX
			// twice.
			if (!deckEditorFilterBindings.buttonToggleFilter.value)
			{

				MoveFilterPanelRight(MOVED_PIXELS_X);
				MoveOwnedCardsPanelRight(filterWidth, containerWidthOwnedCards, MOVED_PIXELS_X);

				//Change close filter button text
				G.Message(deckEditorFilterBindings.labelFilterButton, "close");
			}
			else
			{
				MoveFilterPanelLeft(MOVED_PIXELS_X);
				MoveOwnedCardsPanelLeft(filterWidth, containerWidthOwnedCards, MOVED_PIXELS_X);

				//Change close filter button text
				G.Message(deckEditorFilterBindings.labelFilterButton, "deckManager.filters");
			}

		}//end ToggleFilter()


		/// <summary>
		/// Toggles the filter for desktop.
		/// </summary>
		/// <param name="filterWidth">Filter width.</param>
		/// <param name="containerWidthOwnedCards">Container width owned cards.</param>
		public void ToggleFilterDesktop(int filterWidth, int containerWidthOwnedCards)
		{
			// Unlike ToggleFilter, only the filter panel is tweened. The owned-cards panel and its
			// drag limits are left alone, and the mouse-wheel panel jumps by filterWidth at once
			// with no tween.
			int MOVED_PIXELS_X = filterWidth;
			if (!deckEditorFilterBindings.buttonToggleFilter.value)
			{
				MoveFilterPanelRight(MOVED_PIXELS_X);
				// Assigning a Vector2 to localPosition converts it to a Vector3 with z set to 0.
				deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition = new Vector2(deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition.x + filterWidth,
				                                                                                   deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition.y);
				
				//Change close filter button text
				G.Message(deckEditorFilterBindings.labelFilterButton, "close");
			}
			else
			{
				MoveFilterPanelLeft(MOVED_PIXELS_X);
				deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition = new Vector2(deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition.x - filterWidth,
				                                                                                   deckEditorViewBindings.panelMouseWheelEvents.transform.localPosition.y);
				
				//Change close filter button text
				G.Message(deckEditorFilterBindings.labelFilterButton, "deckManager.filters");
			}
		}//end ToggleFilterDesktop()


		/// <summary>
		/// Hides the specific filters.
		/// </summary>
		public void HideSpecificFilters()
		{
			// Only hides the five specific filters and keeps their values, so a value chosen
			// earlier still applies in FilterOwnedCards while hidden.
			NGUITools.SetActive (deckEditorFilterBindings.filterCreatureType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterDamageType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterBloodlust.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, false);

		}//end HideSpecificFilters()



		/// <summary>
		/// Happens when the either reset filter button has been clicked.
		/// </summary>
		/// <param name="button">Button.</param>
		protected void OnClickResetFilter(GameObject button)
		{
			// The flag brackets ResetFilters so that any selection handlers reached while the
			// lists are reset return early. The one refilter then runs afterwards with every
			// control at its default.
			isFilterCardTypeChanging = true;
			//Reset filters to initial value
			ResetFilters();
			isFilterCardTypeChanging = false;
			
			//Refilter owned cards
			filterOwnedCardsDelegate();

		}//end OnClickResetFilter()


		/// <summary>
		/// Happens when the the user click on the icon of the selected ability.
		/// </summary>
		/// <param name="go">Go.</param>
		protected void OnClickSelectedAbility(GameObject go)
		{
			//Not filtering by ability
			deckEditorFilterBindings.filterAbility.GetComponentInChildren<ScrollableList>().ResetSelection();

			//Refilter owned cards
			filterOwnedCardsDelegate();
			
		}//end OnClickSelectedAbility()


		/// <summary>
		/// Happes when the creature type filter list is opened.
		/// </summary>
		protected void OnOpenCreatureTypeFilterList()
		{
			// Opening a specific list sets the specific label to that list's heading; OnCloseList
			// later replaces it with the chosen entry's text or clears it.
			G.Message(deckEditorFilterBindings.labelSpecificFilter, "deckManager.creatureType");
		}

		/// <summary>
		/// Heading for the damage type list, shown in the specific label while the list is open.
		/// </summary>
		protected void OnOpenDamageTypeFilterList()
		{
			G.Message(deckEditorFilterBindings.labelSpecificFilter, "deckManager.damageType");
		}

		protected void OnOpenStructurePointsFilterList()
		{
			G.Message(deckEditorFilterBindings.labelSpecificFilter, "deckManager.structurePoints");
		}


		protected void OnOpenBloodlustFilterList()
		{
			G.Message(deckEditorFilterBindings.labelSpecificFilter, "deckManager.bloodlust");
		}


		protected void OnOpenWeaponArmourSlotFilterList()
		{
			G.Message(deckEditorFilterBindings.labelSpecificFilter, "deckManager.weaponAndArmourSlot");
		}

		/// <summary>
		/// Rarity and card set headings go to the general label, which OnCloseGeneralFilterList
		/// later rewrites.
		/// </summary>
		protected void OnOpenRarityFilterList()
		{
			G.Message(deckEditorFilterBindings.labelGeneralFilter, "deckManager.rarity");
		}

		protected void OnOpenCardSetsFilterList()
		{
			G.Message(deckEditorFilterBindings.labelGeneralFilter, "deckManager.cardset");
		}


		/// <summary>
		/// Invoke when the popup list that contain specific filter are closed.
		/// </summary>
		/// <param name="selectedEntry">Selected entry.</param>
		public void OnCloseList(ListEntry selectedEntry)
		{
			// Id -1 marks the empty entry and clears the label. Otherwise the text is lowercased
			// and its first letter capitalized, so UNDEAD shows as Undead. An entry with null
			// text, as the bloodlust and structure point value entries have, leaves the heading
			// that was set when the list opened.
			if (selectedEntry.id != -1)
			{
				if (selectedEntry.text != null)
				{
					string text = selectedEntry.text.ToLower();
					text = char.ToUpper(text[0]) + text.Substring(1);	
				
					deckEditorFilterBindings.labelSpecificFilter.text = text;
				}

			}
			else
			{
				deckEditorFilterBindings.labelSpecificFilter.text = string.Empty;
			}
		}



		/// <summary>
		/// Invoke when the popup list that contain general filter are closed.
		/// </summary>
		/// <param name="selectedEntry">Selected entry.</param>
		public void OnCloseGeneralFilterList(ListEntry selectedEntry)
		{
			// Same formatting as OnCloseList for the rarity and card set lists, but with no
			// null-text check: RARE shows as Rare, and card set entries show their set name.
			if (selectedEntry.id != -1)
			{
				string text = selectedEntry.text.ToLower();
				text = char.ToUpper(text[0]) + text.Substring(1);		

				deckEditorFilterBindings.labelGeneralFilter.text = text;

			}
			else
			{
				deckEditorFilterBindings.labelGeneralFilter.text = string.Empty;
			}
		}

		
		/// <summary>
		/// Refilter owned cards when card type checkbox are swtiched.
		/// </summary>
		/// <param name="checkbox">Checkbox.</param>
		protected void OnClickFilterCardType(GameObject checkbox)
		{
			// The flag covers SelectFilterCardType, which resets specific list values, so
			// selection handlers reached during it return early; the single refilter follows.
			isFilterCardTypeChanging = true;
			//Change special filters checkboxes
			SelectFilterCardType(checkbox);
			isFilterCardTypeChanging = false;
			
			//Refilter owned cards
			filterOwnedCardsDelegate();
		}

		
		/// <summary>
		/// Refilter owned cards when the filter value changes.
		/// </summary>
		/// <param name="selectedEntry">Selected entry.</param>
		protected void OnSelectFilterCards(ListEntry selectedEntry)
		{
			//Avoid double filtering when card type filter am changing
			if (isFilterCardTypeChanging)
			{
				// Skipped while a bulk change is under way, because the handler that set the flag
				// refilters once itself.
				return;
			}

			//Refilter owned cards
			filterOwnedCardsDelegate();
		}



		/// <summary>
		/// Gets a list of all proc for the specidied deck.
		/// </summary>
		/// <returns>A list of procs associated to the specified deck.</returns>
		/// <param name="ownedCards">Deck.</param>
		protected List<ProcVo> GetProcList(DeckManagerCardDataVo[] ownedCards)
		{
			// Keyed by ability name, so each ability appears once however many cards carry it. The
			// first card seen with a name supplies its type and icon.
			Dictionary<string, ProcVo> procMap = new Dictionary<string, ProcVo>();
			ProcVo proc;
			foreach (DeckManagerCardDataVo deckItem in ownedCards)
			{
				// get the card definition from the cache using the itemId
				CardServerDataVo def = coreDataStorageVo.GetCardDefinition( deckItem.itemId );

				// Empty names are skipped. The three ability slots are handled the same way.
				if (def.nameProc1 != string.Empty && !procMap.ContainsKey(def.nameProc1))
				{
					proc = new ProcVo();
					proc.type = def.procType1;

					//Trim .swf from icon path
					if (def.imageUrlProc1 != null && def.imageUrlProc1.Length>4)
					{
						// Keeps all but the last four characters, so a 10-character path yields
						// its first 6. A null path or one of 4 characters or fewer leaves
						// assetName unset.
						proc.assetName = def.imageUrlProc1.Substring(0,def.imageUrlProc1.Length-4);
					}

					proc.name = def.nameProc1;
					procMap[def.nameProc1] = proc;
				}
				if (def.nameProc2 != string.Empty && !procMap.ContainsKey(def.nameProc2))
				{
					proc = new ProcVo();
					proc.type = def.procType2;

					//Trim .swf from icon path
					if (def.imageUrlProc2 != null && def.imageUrlProc2.Length>4)
					{
						proc.assetName = def.imageUrlProc2.Substring(0,def.imageUrlProc2.Length-4);
					}

					proc.name = def.nameProc2;
					procMap[def.nameProc2] = proc;
				}
				if (def.nameProc3 != string.Empty && !procMap.ContainsKey(def.nameProc3))
				{
					proc = new ProcVo();
					proc.type = def.procType3;

					//Trim .swf from icon path
					if (def.imageUrlProc3 != null && def.imageUrlProc3.Length>4)
					{
						proc.assetName = def.imageUrlProc3.Substring(0,def.imageUrlProc3.Length-4);
					}

					proc.name = def.nameProc3;
					procMap[def.nameProc3] = proc;
				}

			}

			// The map's values are copied into a list so they can be sorted.
			List<ProcVo> procs = new List<ProcVo>();
			foreach (string name in procMap.Keys)
			{
				procs.Add (procMap[name]);
			}

			// Sorted by name with string.CompareTo, so list order is alphabetical under the
			// current culture and does not depend on card order.
			procs.Sort(delegate(ProcVo p1, ProcVo p2)
			              { return p1.name.CompareTo(p2.name); });

			return procs;
		}



		/// <summary>
		/// Gets a list of all card sets for the specidied deck.
		/// </summary>
		/// <returns>A list of card sets associated to the specified deck.</returns>
		/// <param name="ownedCards">Deck.</param>
		protected List<CardSetVo> GetCardSetList(DeckManagerCardDataVo[] ownedCards)
		{

			// Keyed by setId, so there is one entry per set, and the first card of a set supplies
			// its icon and name. Each item id is looked up in the definition cache, as in
			// GetProcList.
			Dictionary<int, CardSetVo> cardSetMap = new Dictionary<int, CardSetVo>();
			foreach (DeckManagerCardDataVo deckItem in ownedCards)
			{
				// get the card definition from the cache using the itemId
				CardServerDataVo def = coreDataStorageVo.GetCardDefinition( deckItem.itemId );
				if (!cardSetMap.ContainsKey(def.setId))
				{
					CardSetVo cardSetVo = new CardSetVo();
					
					if (def.imageUrlSetFilterIcon != null && def.imageUrlSetFilterIcon.Length>4)
					{
						// Same four-character trim as the ability icons. A set whose icon path is
						// null or too short keeps a null assetName and is then left out by
						// InitCardSetsFilter.
						cardSetVo.assetName = def.imageUrlSetFilterIcon.Substring(0,def.imageUrlSetFilterIcon.Length-4);
					}
					
					cardSetVo.setId = def.setId;
					cardSetVo.name = def.textSetName;
					cardSetMap[def.setId] = cardSetVo;
				}
			}
			
			List<CardSetVo> sets = new List<CardSetVo>();
			foreach (int id in cardSetMap.Keys)
			{
				sets.Add (cardSetMap[id]);
			}

			// Ascending setId order: sets found as 3, 1, 2 come out as 1, 2, 3.
			sets.Sort(delegate(CardSetVo c1, CardSetVo c2)
			           { return c1.setId.CompareTo(c2.setId); });

			return sets;
		}







		/// <summary>
		/// Initializes the ability filter.
		/// </summary>
		protected virtual void InitAbilityFilter()
		{
			// The empty entry goes first, with id -1 and the noAbility text, which
			// FilterOwnedCards reads as no ability filter.
			List<ListEntry> listEntries = new List<ListEntry>();
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "proc_empty_small";
			listEntries.Add (emptySelection);
			
			List<ProcVo> procs = GetProcList(deckManagerData.data.ownedCards);
			// Ids count up from 0 in sorted name order. FilterOwnedCards matches abilities by
			// text, not by these ids.
			int i = 0;
			foreach (ProcVo proc in procs)
			{
				ListEntry entry = new ListEntry();
				entry.text = proc.name;
				entry.id = i++;
				entry.iconName = proc.assetName;
				listEntries.Add (entry);
			}
			// Unlike the other init methods, the list is handed over whole through setEntries, and
			// no entry is selected here.
			deckEditorFilterBindings.filterAbility.setEntries(listEntries);

		}//end InitAbilityFilter()



		/// <summary>
		/// Initializes the card sets filter.
		/// </summary>
		protected void InitCardSetsFilter()
		{
			List<CardSetVo> cardSets = GetCardSetList(deckManagerData.data.ownedCards);

			ListEntry emptySelection = new ListEntry();
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_card_set_off";
			emptySelection.selectedIconName = "icon_100x100_card_set_off";
			// The card set empty entry has no text; OnCloseGeneralFilterList's id check alone
			// clears the label for it.
			deckEditorFilterBindings.filterCardSets.items.Add(emptySelection);

			foreach (CardSetVo set in cardSets)
			{
				// Sets without an icon name get no entry and so cannot be chosen in this filter.
				if (set.assetName != null)
				{
					ListEntry entry = new ListEntry();
					entry.text = set.name;
					entry.id = set.setId;
					// Icon names come from the set's asset name: icons_34x37 is replaced by
					// icons_75x75 for the list icon, and by icon_100x100 plus _on for the selected
					// icon. A name without that text is used unchanged, apart from the _on suffix
					// on the selected icon.
					entry.iconName = set.assetName.Replace("icons_34x37","icons_75x75");
					string setAssetName = set.assetName.Replace("icons_34x37","icon_100x100");
					setAssetName += "_on";
					entry.selectedIconName = setAssetName;
					deckEditorFilterBindings.filterCardSets.items.Add(entry);
				}
			}

			// Selects the empty entry, so no set filter applies until the user picks one.
			deckEditorFilterBindings.filterCardSets.value = deckEditorFilterBindings.filterCardSets.items[0];

		}//end InitCardSetsFilter()


		/// <summary>
		/// Initializes the damage type filter.
		/// </summary>
		protected void InitDamageTypeFilter()
		{
			// Entry text must equal a card's baseDamageType exactly, since FilterOwnedCards
			// compares text; ids 1 to 10 only need to differ from -1.
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_damage_type_off";
			emptySelection.selectedIconName = "icon_100x100_damage_type_off";

			ListEntry physicalType = new ListEntry();
			physicalType.text = "PHYSICAL";
			physicalType.id = 1;
			physicalType.iconName = "icon_75x75_damage_type_physical_drop";
			physicalType.selectedIconName = "icon_100x100_damage_type_physical_on";
		
			ListEntry ballisticType = new ListEntry();
			ballisticType.text = "BALLISTIC";
			ballisticType.id = 2;
			ballisticType.iconName = "icon_75x75_damage_type_ballistic_drop";
			ballisticType.selectedIconName = "icon_100x100_damage_type_ballistic_on";
			
			ListEntry fireType = new ListEntry();
			fireType.text = "FIRE";
			fireType.id = 3;
			fireType.iconName = "icon_75x75_damage_type_fire_drop";
			fireType.selectedIconName = "icon_100x100_damage_type_fire_on";
			
			ListEntry iceType = new ListEntry();
			iceType.text = "ICE";
			iceType.id = 4;
			iceType.iconName = "icon_75x75_damage_type_ice_drop";
			iceType.selectedIconName = "icon_100x100_damage_type_ice_on";
			
			ListEntry shadowType = new ListEntry();
			shadowType.text = "SHADOW";
			shadowType.id = 5;
			shadowType.iconName = "icon_75x75_damage_type_shadow_drop";
			shadowType.selectedIconName = "icon_100x100_damage_type_shadow_on";

			ListEntry holyType = new ListEntry();
			holyType.text = "HOLY";
			holyType.id = 6;
			holyType.iconName = "icon_75x75_damage_type_holy_drop";
			holyType.selectedIconName = "icon_100x100_damage_type_holy_on";

			ListEntry toxicType = new ListEntry();
			toxicType.text = "TOXIC";
			toxicType.id = 7;
			toxicType.iconName = "icon_75x75_damage_type_bio_drop";
			toxicType.selectedIconName = "icon_100x100_damage_type_bio_on";

			ListEntry boltType = new ListEntry();
			boltType.text = "ELECTRIC";
			boltType.id = 8;
			boltType.iconName = "icon_75x75_damage_type_lightning_drop";
			boltType.selectedIconName = "icon_100x100_damage_type_lightning_on";

			ListEntry mysticType = new ListEntry();
			mysticType.text = "MYSTIC";
			mysticType.id = 9;
			mysticType.iconName = "icon_75x75_damage_type_mystic_drop";
			mysticType.selectedIconName = "icon_100x100_damage_type_mystic_on";

			ListEntry psychicType = new ListEntry();
			psychicType.text = "PSYCHIC";
			psychicType.id = 10;
			psychicType.iconName = "icon_75x75_damage_type_psychic_drop";
			psychicType.selectedIconName = "icon_100x100_damage_type_psychic_on";

			// The empty entry is added first so that items[0], which ResetFilters and
			// SelectFilterCardType select, is the no-filter choice.
			deckEditorFilterBindings.filterDamageType.items.Add(emptySelection);
			deckEditorFilterBindings.filterDamageType.items.Add(physicalType);
			deckEditorFilterBindings.filterDamageType.items.Add(ballisticType);
			deckEditorFilterBindings.filterDamageType.items.Add(fireType);
			deckEditorFilterBindings.filterDamageType.items.Add(iceType);
			deckEditorFilterBindings.filterDamageType.items.Add(shadowType);
			deckEditorFilterBindings.filterDamageType.items.Add(holyType);
			deckEditorFilterBindings.filterDamageType.items.Add(toxicType);
			deckEditorFilterBindings.filterDamageType.items.Add(boltType);
			deckEditorFilterBindings.filterDamageType.items.Add(mysticType);
			deckEditorFilterBindings.filterDamageType.items.Add(psychicType);
			deckEditorFilterBindings.filterDamageType.value = deckEditorFilterBindings.filterDamageType.items[0];

		}//end InitDamageTypeFilter()



		/// <summary>
		/// Initializes the creature type filter.
		/// </summary>
		protected void InitCreatureTypeFilter()
		{
			// Twelve creature types plus the empty entry. Their text is compared with
			// creatureType, so spelling and case must match the card data.
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_creature_type_off";
			emptySelection.selectedIconName = "icon_100x100_creature_type_off";

			ListEntry vampireType = new ListEntry();
			vampireType.text = "VAMPIRIC";
			vampireType.id = 1;
			vampireType.iconName = "icon_75x75_creature_type_vampire_drop";
			vampireType.selectedIconName = "icon_100x100_creature_type_vampire_on";

			ListEntry corruptedType = new ListEntry();
			corruptedType.text = "CORRUPTED";
			corruptedType.id = 2;
			corruptedType.iconName = "icon_75x75_creature_type_corrupted_drop";
			corruptedType.selectedIconName = "icon_100x100_creature_type_corrupted_on";
			
			ListEntry lycanType = new ListEntry();
			lycanType.text = "LYCANTHROPE";
			lycanType.id = 3;
			lycanType.iconName = "icon_75x75_creature_type_lycan_drop";
			lycanType.selectedIconName = "icon_100x100_creature_type_lycan_on";
			
			ListEntry undeadType = new ListEntry();
			undeadType.text = "UNDEAD";
			undeadType.id = 4;
			undeadType.iconName = "icon_75x75_creature_type_necro_drop";
			undeadType.selectedIconName = "icon_100x100_creature_type_necro_on";
			
			ListEntry bestialType = new ListEntry();
			bestialType.text = "BESTIAL";
			bestialType.id = 5;
			bestialType.iconName = "icon_75x75_creature_type_beast_drop";
			bestialType.selectedIconName = "icon_100x100_creature_type_beast_on";

			ListEntry demonicType = new ListEntry();
			demonicType.text = "DEMONIC";
			demonicType.id = 6;
			demonicType.iconName = "icon_75x75_creature_type_demonic_drop";
			demonicType.selectedIconName = "icon_100x100_creature_type_demonic_on";

			ListEntry abominableType = new ListEntry();
			abominableType.text = "ABOMINABLE";
			abominableType.id = 7;
			abominableType.iconName = "icon_75x75_creature_type_abominable_drop";
			abominableType.selectedIconName = "icon_100x100_creature_type_abominable_on";

			ListEntry technoType = new ListEntry();
			technoType.text = "TECHNO";
			technoType.id = 8;
			technoType.iconName = "icon_75x75_creature_type_techno_drop";
			technoType.selectedIconName = "icon_100x100_creature_type_techno_on";

			ListEntry righteousType = new ListEntry();
			righteousType.text = "RIGHTEOUS";
			righteousType.id = 9;
			righteousType.iconName = "icon_75x75_creature_type_holy_drop";
			righteousType.selectedIconName = "icon_100x100_creature_type_holy_on";

			ListEntry etherealType = new ListEntry();
			etherealType.text = "ETHEREAL";
			etherealType.id = 10;
			etherealType.iconName = "icon_75x75_creature_type_ethereal_drop";
			etherealType.selectedIconName = "icon_100x100_creature_type_ethereal_on";

			ListEntry draconicType = new ListEntry();
			draconicType.text = "DRACONIC";
			draconicType.id = 11;
			draconicType.iconName = "icon_75x75_creature_type_draconic_drop";
			draconicType.selectedIconName = "icon_100x100_creature_type_draconic_on";

			ListEntry xenoType = new ListEntry();
			xenoType.text = "XENO";
			xenoType.id = 12;
			xenoType.iconName = "icon_75x75_creature_type_xeno_drop";
			xenoType.selectedIconName = "icon_100x100_creature_type_xeno_on";


			deckEditorFilterBindings.filterCreatureType.items.Add(emptySelection);
			deckEditorFilterBindings.filterCreatureType.items.Add(vampireType);
			deckEditorFilterBindings.filterCreatureType.items.Add(corruptedType);
			deckEditorFilterBindings.filterCreatureType.items.Add(lycanType);
			deckEditorFilterBindings.filterCreatureType.items.Add(undeadType);
			deckEditorFilterBindings.filterCreatureType.items.Add(bestialType);
			deckEditorFilterBindings.filterCreatureType.items.Add(demonicType);
			deckEditorFilterBindings.filterCreatureType.items.Add(abominableType);
			deckEditorFilterBindings.filterCreatureType.items.Add(technoType);
			deckEditorFilterBindings.filterCreatureType.items.Add(righteousType);
			deckEditorFilterBindings.filterCreatureType.items.Add(etherealType);
			deckEditorFilterBindings.filterCreatureType.items.Add(draconicType);
			deckEditorFilterBindings.filterCreatureType.items.Add(xenoType);
			deckEditorFilterBindings.filterCreatureType.value = deckEditorFilterBindings.filterCreatureType.items[0];

		}//end InitCreatureTypeFilter()


		/// <summary>
		/// Initializes the card slot filter.
		/// </summary>
		protected void InitCardSlotFilter()
		{
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_equipment_slot_off";
			emptySelection.selectedIconName = "icon_100x100_equipment_slot_off";

			// Here the ids, not the text, drive filtering, because FilterOwnedCards branches on 1,
			// 2 and 3. The text is only shown: Weapon and Armour slot appears as Weapon and armour
			// slot after OnCloseList formats it.
			ListEntry weaponType = new ListEntry();
			weaponType.text = "Weapon slot";
			weaponType.id = 1;
			weaponType.iconName = "icon_75x75_weapons_drop";
			weaponType.selectedIconName = "icon_100x100_weapons_on";

			ListEntry armourType = new ListEntry();
			armourType.text = "Armour slot";
			armourType.id = 2;
			armourType.iconName = "icon_75x75_armour_drop";
			armourType.selectedIconName = "icon_100x100_armour_on";
			
			ListEntry weaponArmourType = new ListEntry();
			weaponArmourType.text = "Weapon and Armour slot";
			weaponArmourType.id = 3;
			weaponArmourType.iconName = "icon_75x75_armour_and_weapons_drop";
			weaponArmourType.selectedIconName = "icon_100x100_armour_and_weapons_on";

			deckEditorFilterBindings.filterWeaponArmourSlot.items.Add(emptySelection);
			deckEditorFilterBindings.filterWeaponArmourSlot.items.Add(weaponType);
			deckEditorFilterBindings.filterWeaponArmourSlot.items.Add(armourType);
			deckEditorFilterBindings.filterWeaponArmourSlot.items.Add(weaponArmourType);
			deckEditorFilterBindings.filterWeaponArmourSlot.value = deckEditorFilterBindings.filterWeaponArmourSlot.items[0];

		}//end InitCardSlotFilter()


		/// <summary>
		/// Initializes the rarity filter.
		/// </summary>
		protected void InitRarityFilter()
		{
			// Rarity text must equal the card's rarity string. A chosen entry shows in the general
			// label, so LEGENDARY appears as Legendary.
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_rarity_off";
			emptySelection.selectedIconName = "icon_100x100_rarity_off";

			ListEntry commonType = new ListEntry();
			commonType.text = "COMMON";
			commonType.id = 1;
			commonType.iconName = "icon_75x75_rarity_common_drop";
			commonType.selectedIconName = "icon_100x100_rarity_common_on";
			
			ListEntry uncommonType = new ListEntry();
			uncommonType.text = "UNCOMMON";
			uncommonType.id = 2;
			uncommonType.iconName = "icon_75x75_rarity_uncommon_drop";
			uncommonType.selectedIconName = "icon_100x100_rarity_uncommon_on";

			ListEntry rareType = new ListEntry();
			rareType.text = "RARE";
			rareType.id = 3;
			rareType.iconName = "icon_75x75_rarity_rare_drop";
			rareType.selectedIconName = "icon_100x100_rarity_rare_on";

			ListEntry epicType = new ListEntry();
			epicType.text = "EPIC";
			epicType.id = 4;
			epicType.iconName = "icon_75x75_rarity_epic_drop";
			epicType.selectedIconName = "icon_100x100_rarity_epic_on";

			ListEntry legendaryType = new ListEntry();
			legendaryType.text = "LEGENDARY";
			legendaryType.id = 5;
			legendaryType.iconName = "icon_75x75_rarity_legendary_drop";
			legendaryType.selectedIconName = "icon_100x100_rarity_legendary_on";
	
			deckEditorFilterBindings.filterRarity.items.Add(emptySelection);
			deckEditorFilterBindings.filterRarity.items.Add(commonType);
			deckEditorFilterBindings.filterRarity.items.Add(uncommonType);
			deckEditorFilterBindings.filterRarity.items.Add(rareType);
			deckEditorFilterBindings.filterRarity.items.Add(epicType);
			deckEditorFilterBindings.filterRarity.items.Add(legendaryType);

			deckEditorFilterBindings.filterRarity.value = deckEditorFilterBindings.filterRarity.items[0];

		}//end InitRarityFilter()


		/// <summary>
		/// Initializes the bloodlust filter.
		/// </summary>
		protected void InitBloodlustFilter()
		{
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_bloodlust_off";
			emptySelection.selectedIconName = "icon_100x100_bloodlust_off";

			// Value entries carry no text. Their ids 0 to 5 are compared directly with a
			// creature's bloodlust, so id 0 is a real filter and only -1 means none.
			ListEntry bl_0 = new ListEntry();
			bl_0.id = 0;
			bl_0.iconName = "icon_75x75_bloodlust_0_drop";
			bl_0.selectedIconName = "icon_100x100_bloodlust_0_on";
			
			ListEntry bl_1 = new ListEntry();
			bl_1.id = 1;
			bl_1.iconName = "icon_75x75_bloodlust_1_drop";
			bl_1.selectedIconName = "icon_100x100_bloodlust_1_on";
			
			ListEntry bl_2 = new ListEntry();
			bl_2.id = 2;
			bl_2.iconName = "icon_75x75_bloodlust_2_drop";
			bl_2.selectedIconName = "icon_100x100_bloodlust_2_on";
			
			ListEntry bl_3 = new ListEntry();
			bl_3.id = 3;
			bl_3.iconName = "icon_75x75_bloodlust_3_drop";
			bl_3.selectedIconName = "icon_100x100_bloodlust_3_on";
			
			ListEntry bl_4 = new ListEntry();
			bl_4.id = 4;
			bl_4.iconName = "icon_75x75_bloodlust_4_drop";
			bl_4.selectedIconName = "icon_100x100_bloodlust_4_on";
			
			ListEntry bl_5 = new ListEntry();
			bl_5.id = 5;
			bl_5.iconName = "icon_75x75_bloodlust_5_drop";
			bl_5.selectedIconName = "icon_100x100_bloodlust_5_on";
			
			deckEditorFilterBindings.filterBloodlust.items.Add(emptySelection);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_0);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_1);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_2);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_3);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_4);
			deckEditorFilterBindings.filterBloodlust.items.Add(bl_5);
			
			deckEditorFilterBindings.filterBloodlust.value = deckEditorFilterBindings.filterBloodlust.items[0];

		}//end InitBloodlustFilter()



		/// <summary>
		/// Initializes the structurre point filter.
		/// </summary>
		protected void InitStructurrePointFilter()
		{
			ListEntry emptySelection = new ListEntry();
			emptySelection.text = noAbility;
			emptySelection.id = -1;
			emptySelection.iconName = "icon_100x100_structure_points_off";
			emptySelection.selectedIconName = "icon_100x100_structure_points_off";

			// Ids run from 1 to 5 and are compared with an artifact's decayCounter. As with
			// bloodlust, these entries have no text, so closing the list leaves the heading in the
			// specific label.
			ListEntry sp_0 = new ListEntry();
			sp_0.id = 1;
			sp_0.iconName = "icon_75x75_structure_points_1_drop";
			sp_0.selectedIconName = "icon_100x100_structure_points_1_on";
			
			ListEntry sp_1 = new ListEntry();
			sp_1.id = 2;
			sp_1.iconName = "icon_75x75_structure_points_2_drop";
			sp_1.selectedIconName = "icon_100x100_structure_points_2_on";
			
			ListEntry sp_2 = new ListEntry();
			sp_2.id = 3;
			sp_2.iconName = "icon_75x75_structure_points_3_drop";
			sp_2.selectedIconName = "icon_100x100_structure_points_3_on";
			
			ListEntry sp_3 = new ListEntry();
			sp_3.id = 4;
			sp_3.iconName = "icon_75x75_structure_points_4_drop";
			sp_3.selectedIconName = "icon_100x100_structure_points_4_on";
			
			ListEntry sp_4 = new ListEntry();
			sp_4.id = 5;
			sp_4.iconName = "icon_75x75_structure_points_5_drop";
			sp_4.selectedIconName = "icon_100x100_structure_points_5_on";
		

			deckEditorFilterBindings.filterStructurePoints.items.Add(emptySelection);
			deckEditorFilterBindings.filterStructurePoints.items.Add(sp_0);
			deckEditorFilterBindings.filterStructurePoints.items.Add(sp_1);
			deckEditorFilterBindings.filterStructurePoints.items.Add(sp_2);
			deckEditorFilterBindings.filterStructurePoints.items.Add(sp_3);
			deckEditorFilterBindings.filterStructurePoints.items.Add(sp_4);

			deckEditorFilterBindings.filterStructurePoints.value = deckEditorFilterBindings.filterStructurePoints.items[0];

		}//end InitStructurrePointFilter()
	}
}
