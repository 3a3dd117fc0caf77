/*
 * Preloads server images in the background for cards and other entity types, skipping ids already
 * recorded in PlayerPrefs. ActivatePreloader works only on local-area reachability. It builds one
 * flat request list, then starts a coroutine that checks twice per second. A batch of up to five
 * requests is issued only when none of its own are pending and no other texture loads run.
 * OnPreloadImageComplete decrements the pending count, records an entity's id once its last image
 * finishes, saves the changed id sets, and starts the next batch. Ids are stored per type as
 * comma-separated strings under PRELOADED_IDS_ plus the type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorrefen
{
	public class ContentPreloaderTool
	{
		protected CustomList<string> cardImageList;
		protected CustomList<PreloadRequest> preloadRequests;
		protected int loadingIndex;
		protected MonoBehaviour coroutineObject;
		protected CoreDataStorageVo coreDataStorageVo;
		protected GameServerCommunicator gameServerCommunicator;
		protected int pendingPreloadsCounter;
		/// <summary>
		/// MinValue means no preload has been issued yet. The first batch replaces it with the
		/// current time.
		/// </summary>
		protected DateTime firstPreloadCommand = DateTime.MinValue;
		protected DateTime lastPreloadCommand = DateTime.MinValue;
		protected string debugLastPreloadMessage = "Preloader not activated";
		protected string debugOtherTransfer;
		protected GetPreloadingDataVo preloadingDataVo;


		/// <summary>
		/// For each asset type, the ids whose images are recorded as preloaded. They are filled
		/// from PlayerPrefs in the constructor.
		/// </summary>
		protected Dictionary<string, HashSet<int>> preloadedIdMaps;
		/// <summary>
		/// For each asset type, whether its id set was added to. Only flagged types are written to
		/// PlayerPrefs.
		/// </summary>
		protected Dictionary<string, bool> modiedIdListsMap;

		public ContentPreloaderTool ()
		{
			InitPreloadDictionary();
		}


		private void InitPreloadDictionary()
		{
			modiedIdListsMap = new Dictionary<string, bool>() ;
			preloadedIdMaps = new Dictionary<string, HashSet<int>>();
			InitPreloadEntry("ITEM_SMALL");
			InitPreloadEntry("ITEM_BIG");
			InitPreloadEntry("FACTION");
			InitPreloadEntry("LOCATION");
			InitPreloadEntry("QUEST_DECK");
			InitPreloadEntry("BOOSTER");
			InitPreloadEntry("PRECONSTRUCTED_DECK");

		}

		private void InitPreloadEntry(string assetType)
		{
			modiedIdListsMap[assetType] = false;
			preloadedIdMaps [assetType] = new HashSet<int>();

			string savedIdMap = PlayerPrefs.GetString(GetPlayerSettingsKeyName(assetType), string.Empty);

			List<int> idList = GetIdListFromString(savedIdMap);

			idList.ForEach ((currentId) => {
				preloadedIdMaps [assetType].Add (currentId);
			});

		}

		/// <summary>
		/// Pieces that fail int.TryParse are dropped. For example, "12,7,x" gives 12 and 7, and an
		/// empty string gives an empty list.
		/// </summary>
		private List<int> GetIdListFromString (string idString)
		{
			string[] stringIdArray = idString.Split(',');
			List<int> idList = new List<int>();

			foreach (string currentString in stringIdArray) {
				int currentId;
				if (int.TryParse (currentString, out currentId)) {
					idList.Add (currentId);
				}
			}

			return idList;
		}

		private string GetPlayerSettingsKeyName(string assetType)
		{
			return "PRELOADED_IDS_" + assetType;
		}

		private void SaveModifiedIdListsToPlayerPrefs()
		{
			SaveModifiedIdListToPlayerPrefs("ITEM_SMALL");
			SaveModifiedIdListToPlayerPrefs("ITEM_BIG");
			SaveModifiedIdListToPlayerPrefs("BOOSTER");
			SaveModifiedIdListToPlayerPrefs("FACTION");
			SaveModifiedIdListToPlayerPrefs("LOCATION");
			SaveModifiedIdListToPlayerPrefs("PRECONSTRUCTED_DECK");
			SaveModifiedIdListToPlayerPrefs("QUEST_DECK");
		}

		private void SaveModifiedIdListToPlayerPrefs(string assetType)
		{
			if (!modiedIdListsMap[assetType]) {
				return;
			}

			int[] intArray = preloadedIdMaps[assetType].ToArray();

			string keyName = GetPlayerSettingsKeyName(assetType);
			string idString = GetIdStringFromIdArray(intArray);

			PlayerPrefs.SetString (keyName, idString);

			modiedIdListsMap[assetType] = true;
		}

		/// <summary>
		/// Joins the ids with commas in the set's enumeration order, the format GetIdListFromString
		/// reads back.
		/// </summary>
		private string GetIdStringFromIdArray(int[] intIds)
		{
			string[] stringIds = intIds.Select (n => n.ToString()).ToArray() ;
			string result = string.Join (",", stringIds);

			return result;
		}


		/// <summary>
		/// Only LAN reachability, such as Wi-Fi or cable, counts. On a mobile data connection the
		/// preloader is never started.
		/// </summary>
		protected bool CheckIfWirelessConnection()
		{
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				return true;
			}
			return false;

		}

		/// <summary>
		/// Without LAN reachability it returns before storing any argument. preloadingDataVo must
		/// be assigned before CreateImagesLoadList reads its data.
		/// </summary>
		public void ActivatePreloader(
			MonoBehaviour coroutineObject, 
			CoreDataStorageVo coreDataStorageVo, 
			GetPreloadingDataVo preloadingDataVo,
			GameServerCommunicator gameServerCommunicator)
		{
			if (!CheckIfWirelessConnection ()) {
				return;
			}

			this.coreDataStorageVo = coreDataStorageVo;
			this.coroutineObject = coroutineObject;
			this.gameServerCommunicator = gameServerCommunicator;
			this.preloadingDataVo = preloadingDataVo;

			PlayerPrefs.SetInt ("maxItemId", 0);

			CreateImagesLoadList ();

			if (preloadRequests.Count == 0) {
				debugLastPreloadMessage = "Preloading: Everthing preloaded earlier";
			}

			// The coroutine starts only while requests remain past loadingIndex.
			if (loadingIndex < preloadRequests.Count) {
				this.coroutineObject.StartCoroutine (PreLoadingCheckLoop());
			}

		}

		public string GetDebugPreloadingMessage()
		{
			return debugLastPreloadMessage;
		}

		protected void ShowDebugMessage(string message)
		{
			GameObject debugLabel = GameObject.Find("labelDebugPreloading") ;
			if (debugLabel != null) {
				UILabel uiLabel = debugLabel.GetComponent<UILabel>() ;
				uiLabel.text = message ;
			}

		}





		/// <summary>
		/// Ends once every request has been issued. Both this loop and the completion callback can
		/// start a batch. The pending counter keeps a new batch from starting while the previous
		/// one is still outstanding.
		/// </summary>
		protected System.Collections.IEnumerator PreLoadingCheckLoop()
		{
			while (true) {
				yield return new WaitForSeconds(0.5f);

				if (loadingIndex >= preloadRequests.Count) {
					break;
				}

				if (pendingPreloadsCounter <=0 && IsOtherDataTransferActive() == false) {
					PreloadNextImage ();
				}
				debugLastPreloadMessage = lastPreloadCommand.ToLongTimeString() + " Preload " + loadingIndex.ToString() + "/" + preloadRequests.Count.ToString() ;
				ShowDebugMessage(debugLastPreloadMessage);
			}

			lastPreloadCommand = System.DateTime.Now ;
			debugLastPreloadMessage = "Preload complete " + loadingIndex.ToString() + "/" + preloadRequests.Count.ToString() + "  Timespan: " + (lastPreloadCommand - firstPreloadCommand).ToString();
			ShowDebugMessage(debugLastPreloadMessage);

		}

		/// <summary>
		/// Each request issued advances loadingIndex and pendingPreloadsCounter. Past the end of
		/// the list the loop issues nothing.
		/// </summary>
		protected void PreloadNextImage()
		{
			if (firstPreloadCommand == DateTime.MinValue) {
				firstPreloadCommand = System.DateTime.Now ;
			}
			lastPreloadCommand = System.DateTime.Now ;


			int maxSimultaneousLoads = 5;


			for (int i = 0; i < maxSimultaneousLoads; ++i) {

				if (loadingIndex < preloadRequests.Count) {

					string currentPath = GetImagePath(preloadRequests[loadingIndex].type) ;
					// Only an entity's last image passes its type. Earlier images pass null, so
					// the callback records nothing for them, and an id is marked preloaded only
					// when its final image completes.
					if (preloadRequests[loadingIndex].lastImageOfEntity == true) {
						SimpleTextureAndSoundLoader.PreloadTextureWithoutKeepingFromServer(
							currentPath,
							preloadRequests[loadingIndex].image,
							preloadRequests[loadingIndex].type,
							preloadRequests[loadingIndex].dbId,
							this.OnPreloadImageComplete
						);

					} else {
						SimpleTextureAndSoundLoader.PreloadTextureWithoutKeepingFromServer(
							currentPath,
							preloadRequests[loadingIndex].image,
							null,
							preloadRequests[loadingIndex].dbId,
							this.OnPreloadImageComplete
						);
					}

					++loadingIndex ;
					++pendingPreloadsCounter;
				}

			}

		}

		/// <summary>
		/// Both item sizes share the items folder. An unknown type gets just the base path.
		/// </summary>
		private string GetImagePath(string assetType)
		{
			string currentPath = GlobalAppSettings.GetBundleDefaultPath();

			switch (assetType) {
			case "BOOSTER":
				currentPath = currentPath + "/boosters";
				break;
			case "FACTION":
				currentPath = currentPath + "/factions";
				break;
			case "ITEM_BIG":
				currentPath = currentPath + "/items";
				break;
			case "ITEM_SMALL":
				currentPath = currentPath + "/items";
				break;
			case "LOCATION":
				currentPath = currentPath + "/locations";
				break;
			case "PRECONSTRUCTED_DECK":
				currentPath = currentPath + "/preconstructeddecks";
				break;
			case "QUEST_DECK":
				currentPath = currentPath + "/questdecks";
				break;
			}
			return currentPath ;
		}


		/// <summary>
		/// Any pending texture load counts, not only this tool's own requests.
		/// </summary>
		protected bool IsOtherDataTransferActive()
		{
			int imageTransferCountTrueOnly = SimpleTextureAndSoundLoader.GetPendingTextureLoadCount ();
			if (imageTransferCountTrueOnly > 0) {
				debugOtherTransfer = "other transfer: images" ;
				return true;
			}

			debugOtherTransfer = null ;
			return false;
		}

		/// <summary>
		/// requestObject is the dbId handed to the loader, unboxed as int. A null type means the
		/// request was not the last image of its entity.
		/// </summary>
		protected void OnPreloadImageComplete(string loadedAssetType, object requestObject)
		{
			int currentDbId = (int)requestObject;

			if (loadedAssetType != null) {
				//save as preloaded 
				preloadedIdMaps [loadedAssetType].Add(currentDbId);
				modiedIdListsMap [loadedAssetType] = true;
			}

			--pendingPreloadsCounter ;
			if (pendingPreloadsCounter <=0 && IsOtherDataTransferActive() == false) {
				SaveModifiedIdListsToPlayerPrefs();
				PreloadNextImage ();
			}

		}


		/// <summary>
		/// The order of the list is the order of loading: small item images first, big item images
		/// last.
		/// </summary>
		protected void CreateImagesLoadList()
		{
			preloadRequests = new CustomList<PreloadRequest>() ;

			//Item Small
			CustomList<PreloadRequest> preloadImagesItemSmall = CreateCardLoadList ("ITEM_SMALL") ;
			CustomList<PreloadRequest> preloadImagesItemBig = CreateCardLoadList ("ITEM_BIG") ;

			//Booster
			CustomList<PreloadRequest> preloadImagesBooster = CreateOtherAssetLoadList("BOOSTER", preloadingDataVo.data.availableBoosterImagesMap);

			//Preconstructed decks
			CustomList<PreloadRequest> preloadPreconstructedDecks = CreateOtherAssetLoadList("PRECONSTRUCTED_DECK", preloadingDataVo.data.availablePreconstructedDeckImagesMap);

			//QuestDecks
			CustomList<PreloadRequest> preloadQuestDecks = CreateOtherAssetLoadList("QUEST_DECK", preloadingDataVo.data.availableQuestImagesMap);

			//Locations
			CustomList<PreloadRequest> preloadLocations = CreateOtherAssetLoadList("LOCATION", preloadingDataVo.data.availableLocationImagesMap);

			//Factions
			CustomList<PreloadRequest> preloadFactions = CreateOtherAssetLoadList("FACTION", preloadingDataVo.data.availableFactionImagesMap);

			//Merge together
			preloadRequests.AddRange (preloadImagesItemSmall);
			preloadRequests.AddRange (preloadPreconstructedDecks);
			preloadRequests.AddRange (preloadImagesBooster);
			preloadRequests.AddRange (preloadFactions);
			preloadRequests.AddRange (preloadLocations);
			preloadRequests.AddRange (preloadQuestDecks);
			preloadRequests.AddRange (preloadImagesItemBig);
		}


		/// <summary>
		/// Keys are entity ids as strings; a non-numeric key makes Int32.Parse throw. Example: key
		/// "5" with images a and b gives two requests, and only b is flagged as the last image of
		/// entity 5.
		/// </summary>
		protected CustomList<PreloadRequest> CreateOtherAssetLoadList(string assetType, Dictionary<string, string[]> availableImagesMap)
		{
			if (availableImagesMap == null) {
				return new CustomList<PreloadRequest>();
			}

			List<int> availableOtherIds = availableImagesMap.Keys.Select (n => Int32.Parse(n)).ToList();
			CustomList<PreloadRequest> preloadRequestsOthers = new CustomList<PreloadRequest>();

			foreach (int otherId in availableOtherIds) {
				if (preloadedIdMaps [assetType].Contains (otherId) == false) {
					string[] fileNameList = availableImagesMap [otherId.ToString()];

					for (int i = 0; i < fileNameList.Length; ++i) {
						string currentImage = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(fileNameList[i]);
						preloadRequestsOthers.Add (new PreloadRequest (currentImage, assetType, otherId, (i == fileNameList.Length - 1)));
					}
				}
			}
			return preloadRequestsOthers;
		}

		protected CustomList<PreloadRequest> CreateCardLoadList(string cardImageType)
		{
			// Card requests use the card's own image URL and are always flagged as the last image,
			// since each card has one image per size.
			if (cardImageType != "ITEM_SMALL" && cardImageType != "ITEM_BIG")
			{
				throw(new InvalidOperationException("Invalid param, use ITEM_SMALL or ITEM_BIG") ) ;
			}

			int[] cardIdList = preloadingDataVo.data.availableCardIds ;
			List<int> cardsToLoad = new CustomList<int>();
			CustomList<PreloadRequest> preloadRequestsCards = new CustomList<PreloadRequest>();

			//Find cards not preloaded
			foreach (int currentCardId in cardIdList) {
				if (preloadedIdMaps [cardImageType].Contains (currentCardId) == false) {
					cardsToLoad.Add (currentCardId);
				}
			}

			//Create load list
			foreach (int currentCardId in cardsToLoad) {
				// Every available card id needs a definition in coreDataStorageVo, because its
				// image URL is read from it.
				CardServerDataVo vo = coreDataStorageVo.GetCardDefinition (currentCardId) ;

				string currentImage = (cardImageType == "ITEM_SMALL") ? vo.imageUrlSmall : vo.imageUrl ;
				preloadRequestsCards.Add (new PreloadRequest(currentImage, cardImageType, vo.cardId, true));
			}

			return preloadRequestsCards;
		}
	}
}
