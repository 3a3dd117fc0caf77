/*
 * Runs the start-deck screen: it asks the server for the start decks, puts their images on three
 * deck buttons, and lets the player pick one and, when needed, a name. Control moves through
 * chained HTTP queries. Each query hands its reply to a Process...Response method, which either
 * moves on or shows buttonSelectDeck again so the player can retry. The fetched decks live in
 * selectDeckData and the chosen deck in selectedDeckId, and both click handlers and reply handlers
 * share them. ActivateController must run first, because every handler reads
 * startDeckSelectionViewBindings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	public class StartDeckSelectionController : BaseController
	{
		protected StartdeckSelectionViewBindings startDeckSelectionViewBindings;

		/// <summary>
		/// Deck id of the last clicked deck image, copied from selectDeckData in OnClickDeckImage.
		/// It stays 0 until a deck is clicked. SelectStartdeck sends it, also when the call comes
		/// after a successful name change.
		/// </summary>
		protected int selectedDeckId;

		/// <summary>
		/// Reply from tutorial/showStartdeckSelection. OnClickDeckImage indexes its startDecks, so
		/// that reply must have arrived before a deck can be clicked.
		/// </summary>
		private ShowStartdeckSelectionVo selectDeckData;
		/// <summary>
		/// When this is set before ActivateController, the start and tutorial-completed panels are
		/// hidden and the deck picker opens at once. The server query still follows.
		/// </summary>
		public bool showDeckSelection = false;

		public StartDeckSelectionController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base (gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		/// <summary>
		/// This screen asks only for the tutorial atlas bundle.
		/// </summary>
		public override string[] GetNeededAssetBundles()
		{			
			return new string[] { "TutorialAtlas" };
		}

		/// <summary>
		/// The steps run in this order. The bindings are stored first, because AddEventListener and
		/// the panel switches read them. Then the listeners are attached and the optional jump to
		/// the deck picker happens. Last comes the server query whose reply fills the deck images.
		/// </summary>
		public virtual void ActivateController (StartdeckSelectionViewBindings startDeckSelectionViewBindings)
		{	      	
			this.startDeckSelectionViewBindings = startDeckSelectionViewBindings;

			ActivateSharedControllerFunctions(startDeckSelectionViewBindings);

		    // Handlers are added with +=, so activating twice with the same bindings would attach
		    // each handler twice and run it twice per click.
		    AddEventListener();

            if (showDeckSelection)
            {
                NGUITools.SetActive(startDeckSelectionViewBindings.panelStart.gameObject, false);
		        NGUITools.SetActive(startDeckSelectionViewBindings.panelTutorialCompleted.gameObject, false);
                NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, false);
                NGUITools.SetActive(startDeckSelectionViewBindings.panelSelectDeck.gameObject, true);
            }
		    ShowStartDeckSelection();
		}

		/// <summary>
		/// The three deck buttons share OnClickDeckImage, which tells them apart by the sender. The
		/// tutorial and choose-deck actions each have a button and a sprite wired to the same
		/// handler.
		/// </summary>
		void AddEventListener()
		{
			UIEventListener.Get(startDeckSelectionViewBindings.buttonShowDecks.gameObject).onClick += OnClickButtonShowDecks;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonSelectDeck.gameObject).onClick += OnClickButtonSelectDecks;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonDeck1.gameObject).onClick += OnClickDeckImage;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonDeck2.gameObject).onClick += OnClickDeckImage;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonDeck3.gameObject).onClick += OnClickDeckImage;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonStartTutorial.gameObject).onClick += OnClickButtonStartTutorial;
			UIEventListener.Get(startDeckSelectionViewBindings.spritePlayTutorial.gameObject).onClick += OnClickButtonStartTutorial;
			UIEventListener.Get(startDeckSelectionViewBindings.buttonChooseDeck.gameObject).onClick += OnClickButtonChooseDeck;
			UIEventListener.Get(startDeckSelectionViewBindings.spriteChooseDeck.gameObject).onClick += OnClickButtonChooseDeck;
		}
		
		/// <summary>
		/// Both click sources are unhooked before the base handler runs. A second click on the
		/// button or the sprite then no longer reaches this handler, so the tutorial is not started
		/// twice from here.
		/// </summary>
		protected override void OnClickButtonStartTutorial (GameObject sender)
		{
			UIEventListener.Get(startDeckSelectionViewBindings.buttonStartTutorial.gameObject).onClick -= OnClickButtonStartTutorial;
			UIEventListener.Get(startDeckSelectionViewBindings.spritePlayTutorial.gameObject).onClick -= OnClickButtonStartTutorial;
			base.OnClickButtonStartTutorial (sender);
		}
		
		public override void ClearRessourcesBeforeSceneUnload ()
		{
			base.ClearRessourcesBeforeSceneUnload ();
		}


		/// <summary>
		/// Sends an empty parameter set, and the reply goes to
		/// ProcessShowStartDeckSelectionResponse.
		/// </summary>
		protected void ShowStartDeckSelection()
		{
			Dictionary<string, string> param = new Dictionary<string, string>();

			string controllerPath = "tutorial/showStartdeckSelection";
			
			gameServerCommunicator.ProcessJSONHttpQuery(controllerPath, param, ProcessShowStartDeckSelectionResponse, true);
		}

		protected void ProcessShowStartDeckSelectionResponse(Response response)
		{
			selectDeckData = null;
			// Only a false result from CheckResponseError leads on to reading selectDeckData. With
			// any other result nothing further happens here: the overlay stays and no images load.
			if (!CheckResponseError<ShowStartdeckSelectionVo>(response, out selectDeckData, true))
			{
			    // A player who has already completed the tutorial goes straight to the quests
			    // menu, and the deck screen is never filled.
			    if (selectDeckData.data.tutorialAlreadyCompleted)
                {
		            radialMenuHelper.DispatchEvent("MENU_QUESTS");
		            return;
		        }		

			    // Pre-fills the name input with the stored player name, which SelectName sends as
			    // it is if the player leaves it unchanged.
			    startDeckSelectionViewBindings.playerName.value = playerDataStorageVo.playerServerVo.name;

			    // Each deck image is requested under request id i + 1, so the first deck's load
			    // carries id 1. DeckImageLoadedCallback uses that id to pick buttonDeck1, 2 or 3,
			    // so only three decks have a button.
			    for (int i = 0; i < selectDeckData.data.startDecks.Length; i++)
			    {
			        string fileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(selectDeckData.data.startDecks[i].unityImage);
                    // The bundle file name comes from the deck's unityImage. It serves both as the
                    // file to load and as the string request id, and this controller is registered
                    // as owner of the texture use.
                    textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/preconstructeddecks", fileName, this, fileName, i + 1, DeckImageLoadedCallback);
			    }

				// The overlay is hidden right after the loads are started, not after they finish,
				// so the images may reach their buttons a moment later.
				HideSceneChangeOverlay(0);
			}
		}

		/// <summary>
		/// Sends the typed name to account/selectName. On this path the deck is submitted only from
		/// the reply handler, so the name is settled before the deck.
		/// </summary>
		protected void SelectName(string userName)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("userName", userName);

			string controllerPath = "account/selectName";
			
			gameServerCommunicator.ProcessJSONHttpQuery(controllerPath, param, ProcessSelectNameResponse, true);
		}

		protected void ProcessSelectNameResponse(Response response)
		{
			SelectNameVo responseVo = null;
			if (!CheckResponseError<SelectNameVo>(response, out responseVo, true))
			{
			    // The stored name is taken from the reply rather than from the input field, so it
			    // matches what the reply reports.
			    playerDataStorageVo.playerServerVo.name = responseVo.data.playerVo.name;
			    // Hiding the name panel matters because OnClickButtonSelectDecks checks it. A
			    // retry after a failed deck selection then skips the name step and calls
			    // SelectStartdeck directly.
			    NGUITools.SetActive(startDeckSelectionViewBindings.panelSelectName.gameObject, false);
	            DispatchGlobalEvent("CHAT_PLAYER_NAME_CHANGE");
                // Chains the deck selection, using the deck id stored when the image was clicked.
                SelectStartdeck(selectedDeckId);
				return;
			}
			// Reached only on a failed reply. The select button, hidden on click, is shown again
			// so the player can change the name and retry.
			NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, true);
		}

		/// <summary>
		/// Sends the deck id as a decimal string, so 12 becomes "12". The reply goes to
		/// ProcessSelectStartdeckResponse.
		/// </summary>
		protected void SelectStartdeck(int selectedDeckId)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("selectedDeckId", selectedDeckId.ToString());

			string controllerPath = "tutorial/selectStartdeck";
			
			gameServerCommunicator.ProcessJSONHttpQuery(controllerPath, param, ProcessSelectStartdeckResponse, true);
		}

		/// <summary>
		/// On success the player leaves this screen for the quests menu. On failure the select
		/// button comes back so the same deck can be submitted again.
		/// </summary>
		protected void ProcessSelectStartdeckResponse(Response response)
		{
			ResponseWithoutDataVo responseVo = null;
			if (!CheckResponseError<ResponseWithoutDataVo>(response, out responseVo, true))
			{
				radialMenuHelper.DispatchEvent("MENU_QUESTS");
			}
			else
			{
				NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, true);
			}
		}

		/// <summary>
		/// requestIdObject is the i + 1 passed in ProcessShowStartDeckSelectionResponse. A null id
		/// leaves every button untouched.
		/// </summary>
		protected void DeckImageLoadedCallback(Texture2D loadedTexture, string imageName, string requestIdString, System.Object requestIdObject)
		{
			if (requestIdObject != null)
            {
                // The id is unboxed as int, so it must have been passed as an int. The values 1, 2
                // and 3 map to the three deck buttons in order.
                var id = (int)requestIdObject;
				GameObject btn = null;
                if (id == 1)
                {
                    btn = startDeckSelectionViewBindings.buttonDeck1.gameObject;
                }
                else if (id == 2)
                {
                    btn = startDeckSelectionViewBindings.buttonDeck2.gameObject;
                }
                else if (id == 3)
                {
                    btn = startDeckSelectionViewBindings.buttonDeck3.gameObject;
                }
				// The image goes to the first UITexture under the button, inactive ones included.
				UITexture button = btn.GetComponentsInChildren<UITexture>(true)[0];
				button.mainTexture = loadedTexture;
				// MakePixelPerfect sizes the texture to its native size, and SetDimensions then
				// overrides that with 226 by 326. Every deck image therefore ends up the same
				// size, whatever its source resolution.
				button.MakePixelPerfect();
			    button.SetDimensions(226, 326);
			}
		}

		/// <summary>
		/// Opens the deck picker from the tutorial-completed view. The select button stays hidden
		/// until a deck is clicked.
		/// </summary>
		protected void OnClickButtonShowDecks (GameObject clickedCard)
		{
		    NGUITools.SetActive(startDeckSelectionViewBindings.panelTutorialCompleted.gameObject, false);
            NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, false);
            NGUITools.SetActive(startDeckSelectionViewBindings.panelSelectDeck.gameObject, true);
		}

        /// <summary>
        /// The select button is hidden first, so a second click cannot send another request while
        /// one is pending. The reply handlers show it again on failure.
        /// </summary>
        protected void OnClickButtonSelectDecks(GameObject clickedCard)
        {
            NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, false);
            // OnClickDeckImage opens the name panel and ProcessSelectNameResponse closes it after
            // success. The first submit after a deck click therefore sends the name, and the deck
            // follows from that reply.
            if (NGUITools.GetActive(startDeckSelectionViewBindings.panelSelectName))
            {
                SelectName(startDeckSelectionViewBindings.playerName.value);
            }
		    else
		    {
                SelectStartdeck(selectedDeckId);
            }
        }

        /// <summary>
        /// Does the same as OnClickButtonShowDecks but starts from the start panel. It closes the
        /// start panel and opens the deck picker, keeping the select button hidden until a deck is
        /// picked.
        /// </summary>
        protected void OnClickButtonChooseDeck(GameObject clickedCard)
        {
            NGUITools.SetActive(startDeckSelectionViewBindings.panelStart.gameObject, false);
            NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, false);
			NGUITools.SetActive(startDeckSelectionViewBindings.panelSelectDeck.gameObject, true);
        }

	    /// <summary>
	    /// Marks one of the three decks as chosen and fills the name and description labels. The
	    /// clicked deck is scaled to 1.3 with its UIButtonScale turned off, so hover and press
	    /// scaling cannot change it back. The other two are reset to scale 1 and get their
	    /// UIButtonScale back. Buttons 1, 2 and 3 read startDecks indexes 0, 1 and 2, so the reply
	    /// must hold at least that many decks, and selectDeckData must already be set.
	    /// </summary>
	    public void OnClickDeckImage(GameObject clickedDeck)
		{
            // The name panel opens on every deck click, which routes the next submit through
            // SelectName.
            NGUITools.SetActive(startDeckSelectionViewBindings.panelSelectName.gameObject, true);
			if (clickedDeck == startDeckSelectionViewBindings.buttonDeck1.gameObject)
			{
				var scale1 = startDeckSelectionViewBindings.buttonDeck1.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale1.enabled = false;

				startDeckSelectionViewBindings.buttonDeck2.transform.localScale = new Vector2(1,1);
				var scale2 = startDeckSelectionViewBindings.buttonDeck2.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale2.enabled = true;

				startDeckSelectionViewBindings.buttonDeck3.transform.localScale = new Vector2(1,1);
				var scale3 = startDeckSelectionViewBindings.buttonDeck3.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale3.enabled = true;

				startDeckSelectionViewBindings.buttonDeck1.transform.localScale = new Vector2(1.3f,1.3f);

				selectedDeckId = selectDeckData.data.startDecks[0].deckId;
                startDeckSelectionViewBindings.labelSelectedDeckName.text = selectDeckData.data.startDecks[0].name;
                startDeckSelectionViewBindings.labelSelectedDeckDescription.text = selectDeckData.data.startDecks[0].description;
			}
			else if (clickedDeck == startDeckSelectionViewBindings.buttonDeck2.gameObject)
			{
				var scale2 = startDeckSelectionViewBindings.buttonDeck2.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale2.enabled = false;

				startDeckSelectionViewBindings.buttonDeck1.transform.localScale = new Vector2(1,1);
				var scale1 = startDeckSelectionViewBindings.buttonDeck1.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale1.enabled = true;
				
				startDeckSelectionViewBindings.buttonDeck3.transform.localScale = new Vector2(1,1);
				var scale3 = startDeckSelectionViewBindings.buttonDeck3.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale3.enabled = true;
				
				startDeckSelectionViewBindings.buttonDeck2.transform.localScale = new Vector2(1.3f,1.3f);

                selectedDeckId = selectDeckData.data.startDecks[1].deckId;
                startDeckSelectionViewBindings.labelSelectedDeckName.text = selectDeckData.data.startDecks[1].name;
                startDeckSelectionViewBindings.labelSelectedDeckDescription.text = selectDeckData.data.startDecks[1].description;
			}
			else if (clickedDeck == startDeckSelectionViewBindings.buttonDeck3.gameObject)
			{
				var scale3 = startDeckSelectionViewBindings.buttonDeck3.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale3.enabled = false;
				
				startDeckSelectionViewBindings.buttonDeck1.transform.localScale = new Vector2(1,1);
				var scale1 = startDeckSelectionViewBindings.buttonDeck1.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale1.enabled = true;
				
				startDeckSelectionViewBindings.buttonDeck2.transform.localScale = new Vector2(1,1);
				var scale2 = startDeckSelectionViewBindings.buttonDeck2.gameObject.GetComponentsInChildren<UIButtonScale>(true)[0];
				scale2.enabled = true;
				
				startDeckSelectionViewBindings.buttonDeck3.transform.localScale = new Vector2(1.3f,1.3f);

                selectedDeckId = selectDeckData.data.startDecks[2].deckId;
                startDeckSelectionViewBindings.labelSelectedDeckName.text = selectDeckData.data.startDecks[2].name;
                startDeckSelectionViewBindings.labelSelectedDeckDescription.text = selectDeckData.data.startDecks[2].description;
			}
			// Showing the select button here is what lets the player submit. The panel switches
			// keep it hidden until a deck has been clicked.
			NGUITools.SetActive(startDeckSelectionViewBindings.buttonSelectDeck.gameObject, true);
		}
	}
}
