using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Collections;
using Holoville.HOTween.Core;
using LitJson;
using System.Reflection;

namespace Dorrefen{
	/// <summary>
	/// Base for every screen controller: holds shared services, the global information popup,
	/// maximized-card preview and server-response checking. Screen-specific view bindings are only
	/// set in ActivateSharedControllerFunctions, so helpers that use them must not run before that.
	/// </summary>
	public class BaseController : IBaseController {
		private SharedDelegateTypes.GlobalEventDelegate _onGlobalEvent;
		private bool _activeController;
		
		protected BaseViewBindings na;
		protected InformationPopupViewBindings informationPopupViewBindings;
		protected GlobalGUIElementsViewbindings globalGUIElementsViewbindings;
		protected RadialMenuHelper radialMenuHelper;
		protected GameServerCommunicator gameServerCommunicator;
		protected CachedTextureLoader textureLoader;
		protected SoundManager soundManager;
		protected IAchievementManager achievementManager;
		
		protected PlayerDataStorageVo playerDataStorageVo;

		protected CoreDataStorageVo coreDataStorageVo;

		// maximzed card view
		protected CardMeshVo bigMaximizedCard;
		Tweener messageTweener;
		
		public BaseController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                      PlayerDataStorageVo playerDataStorageVo,
		                      CoreDataStorageVo coreDataStorageVo) {
			
			this.gameServerCommunicator = gameServerCommunicator;
			this.radialMenuHelper = radialMenuHelper;
			this.soundManager = soundManager;
			this.achievementManager = achievementManager;
			// Without a radial menu helper no popup bindings, exit-game listener or back-button
			// listener are set up; the popup helpers then find their bindings null.
			if(radialMenuHelper != null){
				globalGUIElementsViewbindings = radialMenuHelper.GetGlobalGUIElementsViewbindings();
				informationPopupViewBindings = radialMenuHelper.GetGlobalInformationPopupViewBindings();
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick += OnClickOkInformationPopup;
				AddShowExitGameListener();
				
				//android back button listener
				AndroidBackButtonListener backButtonListener = UnityEngine.Object.FindObjectOfType<AndroidBackButtonListener>();
				if(backButtonListener != null){
					// Removing before adding keeps this instance subscribed at most once, even if
					// the listener object survives several controller constructions.
					backButtonListener.onBackButtonClicked -= OnAndroidBackButtonClicked;
					backButtonListener.onBackButtonClicked += OnAndroidBackButtonClicked;
				}
			}
			this.textureLoader = textureLoader;
			this.playerDataStorageVo = playerDataStorageVo;
			this.coreDataStorageVo = coreDataStorageVo;
		}





		/**
		 * if there is a maximized card in a controller (card library view, battle report view)
		 * you can define a card size + position for it.
		 **/
		protected virtual Vector3 GetPositionForMaximizedCard(){
			return na.objectPositionMaximizedCard.transform.localPosition;
		}
		/**
		 * if there is a maximized card in a controller (card library view, battle report view)
		 * you can define a card size + position for it.
		 **/
		protected virtual float GetScaleMaximizedCard(){
			return na.objectPositionMaximizedCard.transform.localScale.x;
		}
		
		public virtual string[] GetNeededAssetBundles(){
			return new string[]{};
		}
		public virtual SoundName GetMusicName(){
			return SoundName.MUSIC_THEME_ONE;
		}

		#region implemented abstract members of IBaseController
		public SharedDelegateTypes.GlobalEventDelegate onGlobalEvent {
			get {
				return this._onGlobalEvent;
			}
			set {
				_onGlobalEvent = value;
			}
		}
		public bool activeController {
			get {
				return this._activeController;
			}
			set {
				_activeController = value;
			}
		}
		
		virtual protected void AddShowExitGameListener(){
			// we need to create own listener each time because each BaseController can have
			// multiple instances. When the old instance was destroyed the listener should not be in the list anymore.
			radialMenuHelper.onShowExitGameDelegate += OnShowExitGame;
		}
		
		protected void SaveTutorialStep(int stepValue){
			playerDataStorageVo.tutorialSteps.Add(stepValue);
			
			Dictionary<string,string> urlVariables = new Dictionary<string, string>();
			urlVariables.Add("stepValue", stepValue.ToString());
			string urlAction = "mobileAccount/saveTutorialStep";
			gameServerCommunicator.ProcessJSONHttpQuery(urlAction, urlVariables, ProcessSaveTutorialStep, true);
		}
		protected void ProcessSaveTutorialStep(Response response){
			
		}
		
		protected UILabel AddLabel(GameObject parentContainer, string text, int x, int y, int width, int fontSize = 40, int height = 60, UIWidget.Pivot pivot = UIWidget.Pivot.Left, GameObject prefabLabel = null){
			if(prefabLabel == null){
				prefabLabel = na.prefabLabel;
			}
			GameObject labelGameObject = NGUITools.AddChild(parentContainer, prefabLabel);
			
			labelGameObject.transform.localPosition = new Vector2(x , y);
			UILabel label = labelGameObject.GetComponentsInChildren<UILabel>(true)[0];
			label.width = width;
			label.height = height;
			label.text = text;
			label.fontSize = fontSize;
			label.pivot = pivot;
			return label;
		}
		protected GameObject AddSprite(GameObject parentContainer, UIAtlas atlas, string imageAssetname, int x, int y, int width, int height){
			GameObject labelGameObject = NGUITools.AddChild(parentContainer, na.prefabIcon);
			
			labelGameObject.transform.localPosition = new Vector2(x , y);
			UISprite sprite = labelGameObject.GetComponentInChildren<UISprite>();
			sprite.width = width;
			sprite.height = height;
			sprite.atlas = atlas;
			sprite.spriteName = imageAssetname;
			return labelGameObject;
		}
		
		protected void UpdateCardMeshVoTransform(CardMeshVo cardMeshVo, float scale, int x, int y, int cardId){
			cardMeshVo.smallCardGameObject.transform.localScale = new Vector3(scale,scale,scale);
			cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3(x, y, 0);
			cardMeshVo.smallCardGameObject.name = "Card with id "+cardId;
		}
		protected void AddMouseWheelListener(GameObject gameObject){
			BoxCollider collider = gameObject.GetComponentsInChildren<BoxCollider>(true)[0];
			
			MouseWheelScrollListener scrollListener = collider.gameObject.AddMissingComponent<MouseWheelScrollListener>();
			scrollListener.onContainerScrollChange += OnMouseWheelChanged;
		}
		
		/// <summary>
		/// Only one maximized card exists at a time; the previous one is removed and its meshes
		/// disposed first.
		/// </summary>
		protected void ShowMaxmizedCard(int cardId, Vector3 position, float scale, bool addClickListener){
			// remove previous if one exists
			RemoveBigMaximizedCard();

			int newCardId = cardId;
			bigMaximizedCard = new CardMeshVo(na.panelMaximizedCard.gameObject, textureLoader, coreDataStorageVo.GetCardDefinition (newCardId), "BIG_CARD_2D_GUI_LAYER", true);
			
			
			bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3(scale,scale,scale);
			bigMaximizedCard.bigCardGameObject.transform.localPosition = position;
			
			// Depth 107 draws the preview above the other panels of the screen.
			bigMaximizedCard.SetDepthValue(107);

			// add click listener and update layer of all childrens in the card
			if(addClickListener){
				UIEventListener.Get(bigMaximizedCard.bigCardGameObject).onClick += OnMaximizedBigCardClick;
			}else{
				// Without a click listener the collider is disabled, so a hover preview cannot
				// swallow clicks or hover events of the cards below.
				bigMaximizedCard.GetClickableSubGameObject().collider.enabled = false;
			}			
		}
		
		public void HideSceneChangeOverlay(float delay = 0f){
			UIPanel panelSCO = radialMenuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay;
			if(panelSCO.gameObject.activeSelf){
				TweenParms parms = new TweenParms().Prop("alpha", 0).Delay(delay).OnComplete(OnCompleteHideSceneChangeOverlay);
				Holoville.HOTween.HOTween.To(panelSCO,0.2f,parms);
			}
		}
		
		protected void OnCompleteHideSceneChangeOverlay(){
			NGUITools.SetActive(radialMenuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay.gameObject, false);
		}
		
		/// <summary>
		/// Killing the running fade stops an earlier message's fade-out from hiding this new
		/// message.
		/// </summary>
		protected void ShowMessage(string message){
			if(messageTweener != null){
				messageTweener.Kill();
			}
			na.labelMessage.text = message;
			na.panelMessage.alpha = 1f;
			NGUITools.SetActive(na.panelMessage.gameObject, true);
			// The coroutine runs on the view bindings, so it stops if that object is destroyed.
			na.StartCoroutine(DelayedHideMessage());
		}
		
		protected IEnumerator DelayedHideMessage(){
			yield return new WaitForSeconds(4f);
			TweenParms parms = new TweenParms().Prop("alpha", 0);
			messageTweener = Holoville.HOTween.HOTween.To(na.panelMessage,2f,parms);	
		}
		
		protected void CheckScreenRatioAndUpdateUIRoot(){
			if(na.uiRoot2d == null){
				NGUIDebug.Log(new object[]{"WARNING "+Application.loadedLevelName+"  has no uiRoot2d in view binding "});
				return;
			}
			GlobalAppSettings.CheckScreenRationAndUpdateUIRoot(na.uiRoot2d, radialMenuHelper.GetGlobalGUIElementsViewbindings(), true);
		}
		
		public virtual void ClearRessourcesBeforeSceneUnload(){
			bigMaximizedCard = null;
			HideGlassPane();
			HideInformationPopup();
		}
		/*
		 *Angeben ob die Währung/en vom neuen Response verändert wird oder angeben welche Währung verändert wird der Parameter copyModifiedCurrencies
		 */
		
		protected void UpdatePlayerDataAndMenuBars(PlayerDataVo playerDataVo, bool copyModifiedCurrencies = true){
			if(playerDataVo == null){
				return;
			}
			
			// Currency counts are read before the stored player object is replaced, because the
			// assignment below would otherwise lose them.
			int numPearls = playerDataStorageVo.playerServerVo.numPearls;
			int numRubies = playerDataStorageVo.playerServerVo.numRubies;
			int numBadges = playerDataStorageVo.playerServerVo.numBadges;
			
			
			playerDataStorageVo.playerServerVo = playerDataVo;
			// When true, the old pearl, ruby and badge counts are kept and the response's values
			// ignored; diamonds are not kept and come from the new object.
			if(copyModifiedCurrencies){
				playerDataStorageVo.playerServerVo.numPearls = numPearls;
				playerDataStorageVo.playerServerVo.numRubies = numRubies;
				playerDataStorageVo.playerServerVo.numBadges = numBadges;
			}
			
			if(radialMenuHelper != null){
				radialMenuHelper.UpdateLevelBarModel(playerDataVo.level, playerDataVo.xp, playerDataVo.nextLevelXp, playerDataVo.xpPercentage);
				radialMenuHelper.UpdatePvpBarModel(playerDataVo.secondsToNextPvpEnergyRefresh, playerDataVo.pvpEnergy, playerDataVo.maxPvpEnergy, playerDataVo.pvpEnergyRegenerationIntervalSec);
			}
		}
		
		protected void UpdatePlayerDataAndMenuBarsAndCurrencies(PlayerDataVo playerDataVo){
			
			// Passes false so the new object's currencies are kept, then pushes them to the
			// currency bar.
			UpdatePlayerDataAndMenuBars(playerDataVo, false);
			UpdatePlayerCurrencies(playerDataVo);
		}
		protected void UpdatePlayerCurrencies(PlayerDataVo playerDataVo){
			if(playerDataVo == null){
				return;
			}
			if(radialMenuHelper != null){
				radialMenuHelper.UpdateCurrencies(playerDataVo.numPearls, playerDataVo.numRubies, playerDataVo.numDiamonds, playerDataVo.numBadges);
			}
		}
		
		public virtual bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent){
			return true;
		}
		
		protected virtual void ActivateSharedControllerFunctions(BaseViewBindings baseViewBindings){
			
			na = baseViewBindings;
			
			//init default abilities
			CheckScreenRatioAndUpdateUIRoot();
			AddDefaultSoundEffectsForButtons();
		}
		
		private void AddDefaultSoundEffectsForButtons(){
			UIRoot[] uiRoots = UnityEngine.Object.FindObjectsOfType<UIRoot>();
			
			List<UIButton> uiButtons = new List<UIButton>();
			foreach(UIRoot uiRoot in uiRoots){
				// Inactive buttons are included, so popups hidden at activation also get a default
				// click sound.
				uiButtons.AddRange(uiRoot.GetComponentsInChildren<UIButton>(true));
			}
			
			foreach(UIButton uiButton in uiButtons){
				CustomUIPlaySound[] customSoundArray = uiButton.GetComponentsInChildren<CustomUIPlaySound>(true);
				
				// Buttons that already have a custom sound on themselves or any child keep it.
				if(customSoundArray.Length == 0){
					CustomUIPlaySound customUiPlaySound = uiButton.gameObject.AddComponent<CustomUIPlaySound>();
					customUiPlaySound.clickSound = SoundName.BUTTON_CLICK_DEFAULT;
				}
			}
		}
		
		//helper methods to dispatch global events
		protected void DispatchGlobalEvent(string globalEventType){
			if(onGlobalEvent != null){
				onGlobalEvent(new GlobalEvent(globalEventType, null));
			}
		} 
		
		protected void DispatchGlobalEvent(GlobalEvent globalEvent){
			if(onGlobalEvent != null){
				onGlobalEvent(globalEvent);
			}
		} 
		
		/**
		 *  Extracts the data object of the server response, mapped as a json string.
		 *  The server messages are added as keys of the json string, so this method only works
		 *  if the server answer was successfull.
		 * 
		 **/
		protected JsonData ExtractResponseErrorAsJsonData(Response response){
			JsonData jsonData = JsonMapper.ToObject(response.jsonString);
			if (!(bool)jsonData["success"]){
				throw new System.Exception("Method can only be used for server answer success:true");
			}
			return jsonData;
		}

		/**
		 * maps server error responses and returns if response had no errors (true/false)
		 * mappedResponseObject is output variable for the response object
		 * showDefaultErrorPopup lets you choose if default error popup should be shown with JSON error message
		 **/
		protected bool CheckResponseError<T>(Response response, out T mappedResponseObject, bool showDefaultErrorPopup = true){
			mappedResponseObject = default(T);
			
			// An inactive controller reports an error without showing anything, so its callers
			// skip processing a response meant for a screen that is gone; the out value stays
			// default.
			if(!activeController){
				return true;
			}
			
			// set low level error default message for unity
			string errorHeadline = G.GetMessageText("errorMessage.unity.connectionError");
			//check low level has data
			string errorOutputMessage = CheckErrorDetailsForLowLevel(response);
			
			bool forceReload = false;
			bool forceAppUpdate = false;
			if(errorOutputMessage == null){
				//parse json - if json return or parse error occurs -> warning error
				try{
					T jsonObject = JsonMapper.ToObject<T>(response.jsonString);
					
					
					// check success
					PropertyInfo successPropInfo = jsonObject.GetType().GetProperty("success");
					bool success = (bool) successPropInfo.GetValue(jsonObject, null);
					
					if(success){
						//only success true for data object
						mappedResponseObject = jsonObject;
						
						//check if playerVo was there and if so save sessionId
						PropertyInfo dataPropInfo = jsonObject.GetType().GetProperty("data");
						// A session id is only taken when the data object has a non-null
						// "playerVo" property.
						if(dataPropInfo != null) {
							object dataProp = dataPropInfo.GetValue(jsonObject, null);
							PropertyInfo propDataPlayerVo = dataProp.GetType().GetProperty("playerVo");
							if (propDataPlayerVo != null) {
								PlayerDataVo playerDataVo = (PlayerDataVo) propDataPlayerVo.GetValue(dataProp, null);
								if(playerDataVo != null){
									gameServerCommunicator.SetSessionId(playerDataVo.sessionId);
								}
							}
						}
					}else{
						//only success false for message object
						PropertyInfo dataPropInfo = jsonObject.GetType().GetProperty("data");
						object dataProp = dataPropInfo.GetValue(jsonObject, null);
						
						PropertyInfo propMessage = dataProp.GetType().GetProperty("message");
						errorOutputMessage = (string) propMessage.GetValue (dataProp, null);
						if(errorOutputMessage != null){
							//if message was there overwrite default error headline Error With Message
							errorHeadline = G.GetMessageText("errorMessage.unity.errorWithMessage");
						}
						// A null message with "success" present in the raw string is treated as no
						// error, and the method returns false.
						if(errorOutputMessage == null && !response.jsonString.Contains("success")){
							//invalid server answer
							Debug.LogWarning("Invalid server answer.");
							throw new JsonException("Invalid server answer.");
						}
						
						//check forceReload
						PropertyInfo propForceReload = dataProp.GetType().GetProperty("forceReload");
						if(propForceReload != null){
							forceReload = (bool) propForceReload.GetValue (dataProp, null);
							if(forceReload){
								// forceAppUpdate is read from raw JSON because T's data type may
								// not declare that key; it only counts when forceReload is true.
								JsonData jdata = JsonMapper.ToObject(response.jsonString);
								IDictionary dataForceUpdate = jdata ["data"];
								if(dataForceUpdate.Contains("forceAppUpdate")){
									if((bool)jdata["data"]["forceAppUpdate"]) {
										forceAppUpdate = true; //if forceAppUpdate = true
									}
								}
							}
						}
					}
				}catch(JsonException e){
					//json error
					string extractTextFromResponseString = response.jsonString;
					// Long bodies are cut to 300 characters plus "..." and newlines replaced, so
					// the popup text stays one bounded line.
					if(response.jsonString.Length > 300){
						extractTextFromResponseString = extractTextFromResponseString.Substring(0, 300)+"...";
					}
					extractTextFromResponseString = extractTextFromResponseString.Replace("\n","  ");
					
					Debug.LogWarning("No Json Response "+response.jsonString);
					errorOutputMessage = G.GetMessageText("errorMessage.unity.details.invalidAnswer",new string[]{e.Message, extractTextFromResponseString});
				}
			}
			//show error popup and return
			if(errorOutputMessage != null){
				ShowServerErrorMessage(errorHeadline, errorOutputMessage, showDefaultErrorPopup, forceReload, forceAppUpdate);
				// True means "error handled", so callers should stop; false only when the response
				// parsed with success true.
				return true;
			}else{
				return false;//if no error occured with the response
			}
		}
		
		private void ShowServerErrorMessage(string errorHeadline, string errorDetails, bool showDefaultErrorPopup, bool forceReload, bool forceAppUpdate){
			//show error popup -> remove listeners first -> see also InformationPopupHelper OnDestroySetInvisible
			if(showDefaultErrorPopup || forceReload || forceAppUpdate){
				if(informationPopupViewBindings != null){
					//we show every error in an error popup with one ok button (no callback)
					ShowInformationPopup(errorHeadline, errorDetails);
					
					//message callback
					if (forceAppUpdate) {
						// Exactly one OK handler stays attached: the matching force handler
						// replaces the default one, and it restores the default when clicked.
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopup;
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceReload;
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick += OnClickOkInformationPopupForceApplicationUpdate;
					} else if (forceReload) {
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopup;
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceApplicationUpdate;
						UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick += OnClickOkInformationPopupForceReload;
					}
				}else{
					//SHOULD NEVER HAPPEN
					Debug.LogWarning("checkResponseError: No error popup found response.message="+errorDetails);
					NGUIDebug.Log(new object[]{"checkResponseError: No error popup found response.message="+errorDetails});
				}
			}
			
			// Runs whether or not a popup was shown, so a pending scene change overlay never stays
			// up after an error.
			HideSceneChangeOverlay();
		}
		
		/**
		 * a semi virtual method
		 * the network client will call this method before showing ANY other error
		 * 
		 * only override this method if there is a special error message for the current controller
		 * 
		 * errors TIMEOUT and 500 internal server error are passed down from the low level
		 * server communication. they would not show up an error if we would not check 
		 * response.errorLowLevel first, so you can add here some additional low level error
		 * messages and respective descriptions, which are ONLY for the user side
		 * 
		 * 
		 * to show the skilled server error message remove the OnClickOkInformationPopup listener
		 * first and add your modified call back with a CheckResponseError() check
		 **/
		virtual protected string CheckErrorDetailsForLowLevel(Response response){
			string outputMessage = null;
			
			if(response.errorLowLevel){
				// Only an exact "TIMEOUT" matches; the HTTP cases match by prefix, and anything
				// else is shown with its raw message.
				if(response.messageLowLevel == "TIMEOUT"){ // timeout error
					outputMessage = G.GetMessageText("errorMessage.unity.details.timeout");
				}
				else if(response.messageLowLevel.StartsWith("503 Service Temporarily Unavailable")){ // server switched off for updating
					outputMessage = G.GetMessageText("errorMessage.unity.details.serverOffline");
				}
				else if(response.messageLowLevel.StartsWith("500 Internal Server Error")){ // 500 internal server error
					outputMessage = G.GetMessageText("errorMessage.unity.details.errorOnServer");
				}
				else{
					//general error
					outputMessage = G.GetMessageText("errorMessage.unity.details.otherError",new string[]{response.messageLowLevel});
				}
			}
			return outputMessage;
		}
		//other method progress object (usually in some kind of panel object from top of the screen)
		protected void TweenInPanelFromTop(GameObject panel, Vector3 newPosition){
			// Starts 1000 units above the target and fades in from alpha 0; the panel needs a
			// UIPanel component.
			Vector3 toPositionOriginal = new Vector3(newPosition.x, (newPosition.y+1000),0);
			panel.transform.localPosition = toPositionOriginal;
			NGUITools.SetActive(panel, true);
			Holoville.HOTween.HOTween.To(panel.transform,0.3f,new TweenParms().Prop("localPosition", newPosition).Ease(EaseType.EaseOutQuad));	
			UIPanel uiPanel = panel.GetComponent<UIPanel>();
			uiPanel.alpha = 0;
			Holoville.HOTween.HOTween.To(uiPanel,0.4f,new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutQuad));
		}
		//other method progress (usually transition from the right side of the screen
		protected void TweenInPanelFromRight(GameObject panel, Vector3 newPosition, float animationTime = 1f){
			// Starts 2000 units right of the target; the fade lasts 0.2 s longer than the move.
			Vector3 toPositionOriginal = new Vector3(newPosition.x+2000, newPosition.y,0);
			panel.transform.localPosition = toPositionOriginal;
			NGUITools.SetActive(panel, true);
			Holoville.HOTween.HOTween.To(panel.transform,animationTime,new TweenParms().Prop("localPosition", newPosition).Ease(EaseType.EaseOutQuad));	
			UIPanel uiPanel = panel.GetComponent<UIPanel>();
			uiPanel.alpha = 0;
			Holoville.HOTween.HOTween.To(uiPanel,animationTime+0.2f,new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutQuad));
		}
		
		protected void ShowInformationPopup(string title, string text){
			informationPopupViewBindings.labelTitle.text = title;
			informationPopupViewBindings.labelMessage.text = text;
			
			Vector3 toPosition = new Vector3(0, 100, 0);
			TweenInPanelFromTop(informationPopupViewBindings.panelGlobalInformationPopup.gameObject, toPosition);
			ShowGlassPane();
		}
		protected void ShowInformationPopup(){
			NGUITools.SetActive(informationPopupViewBindings.panelGlobalInformationPopup.gameObject, true);
			ShowGlassPane();
		}

		protected void HideInformationPopup(){
			if(informationPopupViewBindings.panelGlobalInformationPopup != null){
				NGUITools.SetActive(informationPopupViewBindings.panelGlobalInformationPopup.gameObject, false);
				HideGlassPane();
			}
		}
		
		protected virtual void ShowGlassPane(){
			NGUITools.SetActive(globalGUIElementsViewbindings.panelGlassPane.gameObject, true);
		}
		protected virtual void HideGlassPane(){
			NGUITools.SetActive(globalGUIElementsViewbindings.panelGlassPane.gameObject, false);
		}
		
		protected virtual void RemoveBigMaximizedCard(){
			if(bigMaximizedCard != null){
				UIEventListener.Get(bigMaximizedCard.bigCardGameObject).onClick -= OnMaximizedBigCardClick;
				bigMaximizedCard.DisposeMeshes();
				bigMaximizedCard = null;
			}
		}
		
		/// <summary>
		/// Doubles each collider height of the "Drop-down List" object, e.g. 30 becomes 60; calling
		/// twice doubles again.
		/// </summary>
		protected virtual void AdjustPopupListColliders(){
			GameObject popupList = GameObject.Find("Drop-down List");
			if(popupList == null){
				return;
			}
			//double the height of the current popup colliders
			BoxCollider[] colliders = popupList.GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider collider in colliders){
				Vector3 v = collider.size;
				v.y = v.y*2;
				collider.size = v;
			}
	
		}
		
		protected virtual void OnClickButtonStartTutorial(GameObject sender){
			if(onGlobalEvent != null){
				// The tutorial battle comes from a bundled resource, not the server; its first
				// event of the first list must be an InitGameEventDataVo.
				TextAsset combatTicksJsonFile = Resources.Load("NewTutorialBattle") as TextAsset;
				String combatTicksJsonString = combatTicksJsonFile.text;
				JsonData combatTicksJson = JsonMapper.ToObject(combatTicksJsonString);
				CustomList<CustomList<CombatEventDataVo>> replayDataVoList = CombatEventParseHelper.TranslateReplayLogCombatEventLists(combatTicksJson);
				CustomList<CombatEventDataVo> firstPart = replayDataVoList[0];//tutorial battle only for data
				//set by server - real name -> 
				InitGameEventDataVo initGameEvent = (InitGameEventDataVo)firstPart[0];
				initGameEvent.ownName = playerDataStorageVo.playerServerVo.name;
				GlobalEvent ge= new GlobalEvent("START_TUTORIAL_BATTLE", null);
				ge.activeReplayList = replayDataVoList;//we get the reply data not from a server response - but from a hardcoded json
				onGlobalEvent(ge);
			}
		}
		
		/**
		 * adds mouse and click listener for small card based on platform
		 **/
		protected void AddSmallCardEventListener(CardMeshVo cardMeshVo){
			if(PlatformCheckTool.IsDesktop()){
				UIEventListener.Get(cardMeshVo.smallCardGameObject).onHover += OnHoverSmallCardDesktop;
			}else{
				UIEventListener.Get(cardMeshVo.smallCardGameObject).onClick += OnClickSmallCardMobile;
			}
		}
		
		/// <summary>
		/// On desktop the preview shows only while hovering and is never clickable.
		/// </summary>
		protected void OnHoverSmallCardDesktop(GameObject clickedCard, bool over){
			if(!over){
				RemoveBigMaximizedCard();
			}else{
				if(clickedCard == null){
					return;
				}
				
				SmallCardViewBindings sc = clickedCard.GetComponent<SmallCardViewBindings>();
				if(sc == null){
					return;
				}
				//na.panelMaximizedCard now available
				ShowMaxmizedCard(sc.cardMeshVo.GetCardId(), GetPositionForMaximizedCard(), GetScaleMaximizedCard(), false);
			}
		}
		
		virtual protected void OnClickSmallCardMobile(GameObject clickedCard){			
			if(clickedCard == null){
				return;
			}
			
			SmallCardViewBindings sc = clickedCard.GetComponent<SmallCardViewBindings>();
			if(sc == null){
				return;
			}
			
			Vector3 positionForBigCard = GetPositionForMaximizedCard();
			float scaleForBigCard = GetScaleMaximizedCard();
			ShowMaxmizedCard(sc.cardMeshVo.GetCardId(), positionForBigCard, scaleForBigCard, true);
			// On mobile the preview is clickable to close it, and the menu bars are hidden while
			// it shows.
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
			
		}
		
		protected void OnMaximizedBigCardClick(GameObject clickedCard){
			RemoveBigMaximizedCard();
		}
		
		protected void OnClickOkInformationPopup(GameObject button){
			if(activeController){
				HideAllPopups();
			}
		}
		
		/// <summary>
		/// This handler calls ForceReload and the next calls ForceApplicationUpdate; both then
		/// restore the default OK listener.
		/// </summary>
		protected void OnClickOkInformationPopupForceReload(GameObject button){
			if(activeController){
				radialMenuHelper.ForceReload();
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceApplicationUpdate;
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceReload;
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick += OnClickOkInformationPopup;
				HideInformationPopup();
			}
		}
		
		protected void OnClickOkInformationPopupForceApplicationUpdate(GameObject button){
			if(activeController){
				radialMenuHelper.ForceApplicationUpdate();
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceApplicationUpdate;
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick -= OnClickOkInformationPopupForceReload;
				UIEventListener.Get(informationPopupViewBindings.buttonOk.gameObject).onClick += OnClickOkInformationPopup;
				HideInformationPopup();
			}
		}
		
		virtual protected void OnClickGlassPane(GameObject go){
			if(!activeController){
				return;
			}
			HideAllPopups();
			radialMenuHelper.MakeGlassPaneLessOpaque();
			radialMenuHelper.HideExitGamePopup();
			HideGlassPane();
		}
		
		/**
		 * In every controller type there are defined popups. This method is used from all
		 * other controllers to close all popups when a new popup opened, or the android back
		 * button is pressed or a popup was closed (standard behaviour). 
		 **/
		virtual public void HideAllPopups(){
			HideInformationPopup();
		}
		
		virtual protected void OnMouseWheelChanged(float delta){
		}
		protected void OnAndroidBackButtonClicked(){
			if(activeController){
				radialMenuHelper.ShowPanelExitGame();
			}
		}
		
		virtual protected void OnClickButtonClosePopup(GameObject button){
			HideGlassPane();
		}
		
		protected void OnShowExitGame(){
			if(activeController){
				HideAllPopups();
			}
		}
		#endregion
	}
	
}
