/*
 * Shows player rankings for five ranking types, each fetched from its own server endpoint and
 * drawn into a scrolling column of prebuilt rows. ActivateController wires the view, builds the
 * rows and loads the XP ranking. Each loader sends a query whose reply reaches
 * ProcessRankingResponse, which stores the ranking array, fills the rows and then limits the
 * active rows to a window around the scroll position. Changing the popup selection reloads the
 * data after a short delay, and finishing a vertical drag recomputes the visible window. The
 * ranking type id also serves as the popup item index, so the item order and the RANKING_TYPE
 * constants must match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen {			
	public class RankingsController : BaseController {				
		/// <summary>
		/// Number of rows built for the scrolling layout, and so the most rankings it can show; the
		/// desktop subclass pages through the same range 50 at a time.
		/// </summary>
		protected const int ENTRY_COUNT = 500;
		protected const int ENTRY_COUNT_PER_PAGE_DESKTOP = 50;
		
		/// <summary>
		/// Ranking type ids; each equals the index of its label in the popup list filled in
		/// ActivateController, and OnChangePopupListRankingType relies on that.
		/// </summary>
		protected const int RANKING_TYPE_XP = 0;
		protected const int RANKING_TYPE_PVP_ELO = 1;
		protected const int RANKING_TYPE_PVP_WIN = 2;
		protected const int RANKING_TYPE_PASSIVE_PVP_WIN = 3;
		protected const int RANKING_TYPE_PVE_WIN = 4;
			
		protected RankingsViewBindings rankingsViewBindings;
		protected int currentPage;
		protected CustomList<RankingsEntryViewBinding> rankingEntryControls;
		protected PlayerRankingsVo[] currentRankingData;
		protected int currentRankingType;
		protected UICamera.MouseOrTouch backupOldUsedTouchData;
		protected Vector3 lastClickCoords;
		protected bool pageDragMode;
		protected ClickAndDragContainer clickAndDragContainerRankings;
		protected PagerViewBindings pagerViewBindings;
		protected string sortColumn = "id";
		
		/// <summary>
		/// Index of the first ranking shown; desktop paging moves it in steps of
		/// ENTRY_COUNT_PER_PAGE_DESKTOP, and ResetScrollPositionToStart sets it back to 0.
		/// </summary>
		protected int offset;

    	public RankingsController (
			GameServerCommunicator gameServerCommunicator
			, RadialMenuHelper radialMenuHelper
			, CachedTextureLoader textureLoader
			, SoundManager soundManager
			, IAchievementManager achievementManager
			, PlayerDataStorageVo playerDataVo
			, CoreDataStorageVo coreDataStorageVo) 
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager
				, achievementManager, playerDataVo, coreDataStorageVo) 
		{
			// Starts empty; the row-building methods replace it with the filled list.
			this.rankingEntryControls = new CustomList<RankingsEntryViewBinding>();
		}		
		
		override public string[] GetNeededAssetBundles() {
			return new string[] {"PvpAndRankBgAtlas"};
		}
			   
		/// <summary>
		/// Steps run in a fixed order. The bindings field is set before the shared setup. The
		/// container and pager are looked up before InitControls parents rows under the container
		/// and AddEventListeners hands both to the pager. The type and offset are reset only after
		/// the listeners are attached, so a subclass AddEventListeners still sees the old offset.
		/// </summary>
		virtual public void ActivateController(RankingsViewBindings rankingsViewBindings) {
			this.radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
			base.UpdatePlayerDataAndMenuBars(this.playerDataStorageVo.playerServerVo, true);
			
			this.rankingsViewBindings = rankingsViewBindings;
			
			this.ActivateSharedControllerFunctions(rankingsViewBindings);
			
			// Takes the first matching component among the children, inactive ones included; each
			// panel must hold at least one, or the index throws.
			this.clickAndDragContainerRankings = this.rankingsViewBindings.panelRankingEntries.GetComponentsInChildren<ClickAndDragContainer>(true)[0];
			this.pagerViewBindings = this.rankingsViewBindings.panelPager.GetComponentsInChildren<PagerViewBindings>(true)[0];
			
			CustomList<string> rankingListTypeItems = new CustomList<string>();
			rankingListTypeItems.Add(G.GetMessageText("rankings.sortByXp"));
			rankingListTypeItems.Add(G.GetMessageText("rankings.sortByPvpElo"));
			rankingListTypeItems.Add(G.GetMessageText("rankings.sortByPvpWins"));
			rankingListTypeItems.Add(G.GetMessageText("rankings.sortByPassivePvpWins"));
			rankingListTypeItems.Add(G.GetMessageText("rankings.sortByPveWins"));
			
			this.rankingsViewBindings.popupListRankingType.items = rankingListTypeItems;
			// Preselects the XP label to match the RANKING_TYPE_XP set below.
			this.rankingsViewBindings.popupListRankingType.value = G.GetMessageText("rankings.sortByXp");
			
			InitControls();
			AddEventListeners();
			
			this.currentRankingType = RANKING_TYPE_XP;
			this.currentPage = 0;			
			this.offset = 0;
			LoadPageData();
		}
		
		virtual protected void InitControls() {
			CreateEntryControls();
		}
		
		virtual protected void AddEventListeners() {
			this.rankingsViewBindings.popupListRankingType.onChange.Add(new EventDelegate(OnChangePopupListRankingType));
			UIEventListener.Get(this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
			
			NGUITools.SetActive(this.rankingsViewBindings.panelPager.gameObject, true);
			NGUITools.SetActive(this.rankingsViewBindings.panelPagingButtons.gameObject, false);	
			
			this.pagerViewBindings.initPager(this.clickAndDragContainerRankings, UpdateRankingEntryVisibility);
			this.clickAndDragContainerRankings.onContainerVerticalDragComplete += OnContainerRankingEntriesVerticalDragComplete;
						
			UIEventListener.Get(this.rankingsViewBindings.popupListRankingType.gameObject).onClick += OnClickPopupList;
		}
		
		/// <summary>
		/// Returns false only when this controller is already active and the incoming event is
		/// MENU_RANKINGS; any other event returns true.
		/// </summary>
		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent) {
			if (this.activeController && comingMenuEvent.type == "MENU_RANKINGS") {
				return false;
			} else {
				return true;
			}
		}		
		
		override public void ClearRessourcesBeforeSceneUnload() {
			base.ClearRessourcesBeforeSceneUnload();
		}
						
		/// <summary>
		/// Moves the container to containerMinY and marks the first pager button as selected, so a
		/// newly loaded ranking starts at its first rows.
		/// </summary>
		protected void ResetScrollPositionToStart() {
			this.offset = 0;
			this.clickAndDragContainerRankings.transform.localPosition = new Vector2(this.clickAndDragContainerRankings.transform.localPosition.x, this.clickAndDragContainerRankings.containerMinY);			
			this.pagerViewBindings.buttonPager1.value = true;
		}
		
		protected void CreateEntryControls() {	
			this.rankingEntryControls = new CustomList<RankingsEntryViewBinding>();
			// Row i sits 60 units below row i-1, starting at y 280: row 0 at 280, row 1 at 220,
			// row 499 at -29660. Odd rows hide their background sprite to give alternating
			// stripes.
			for (int i=0; i<ENTRY_COUNT; i++) {
				GameObject rankingEntryElement = NGUITools.AddChild(this.clickAndDragContainerRankings.gameObject, this.rankingsViewBindings.prefabRankingsEntryViewBinding);
				rankingEntryElement.name = "rankingEntry" + i.ToString();
			    int xPos = -670;
				int yPos = 280 - (i*60);
				RankingsEntryViewBinding rankingsEntryViewBinding = rankingEntryElement.GetComponent<RankingsEntryViewBinding>();	
				if (i % 2 != 0) {
					NGUITools.SetActive(rankingsEntryViewBinding.spriteBackground.gameObject, false);
				}
				rankingEntryElement.transform.localPosition = new Vector3(xPos, yPos, 0);
				NGUITools.SetActive(rankingEntryElement.gameObject, true);
				this.rankingEntryControls.Add(rankingsEntryViewBinding);
			}	
		}
		
		/// <summary>
		/// Fills the fifty desktop slots from the rankings starting at the offset field, so slot i
		/// shows ranking offset+i; slots past the end of the data are cleared.
		/// </summary>
		protected void UpdateEntryControlsDesktop(int offSet) {
			for (int i = 0; i < ENTRY_COUNT_PER_PAGE_DESKTOP; i++) {
				UpdateSingleRankingControl (i, this.offset, true);
			}	
		}
		
		protected void UpdateEntryControls() {		
			// Lets the container scroll one 60-unit row for each ranking beyond the first 11, e.g.
			// 500 rankings give (500-11)*60 = 29340.
			this.clickAndDragContainerRankings.containerMaxY = (this.currentRankingData.Length-11)*60;
			for (int i = 0; i < ENTRY_COUNT; i++) {
				// Passes visible=false, so every filled row ends up inactive here;
				// UpdateRankingEntryVisibility must run afterwards to reactivate the window around
				// the scroll position.
				UpdateSingleRankingControl (i, 0, false);
			}					
		}
		
		/// <summary>
		/// Writes ranking offset+i into slot i with a one-based rank number, e.g. offset 50 and i 0
		/// show 51. The value label depends on the current type, and only the Elo and PvP win types
		/// show a rank icon. Slots with no ranking get empty labels and no icon but keep their
		/// active state.
		/// </summary>
		private void UpdateSingleRankingControl(int i, int offset, bool visible) {
			if (offset + i < this.currentRankingData.Length) {
				this.rankingEntryControls[i].labelRankIndex.text = (offset + i + 1).ToString();
				this.rankingEntryControls[i].labelPlayerName.text =this.currentRankingData[offset + i].name;
				bool showPvpRanking = false;
				
				NGUITools.SetActive(this.rankingEntryControls[i].gameObject, visible);
				switch (currentRankingType) {
				case RANKING_TYPE_XP:
					this.rankingEntryControls[i].labelRankText.text = this.currentRankingData[offset + i].xp + " " + G.GetMessageText("rankings.xp");
					break;
				case RANKING_TYPE_PVP_ELO:
					this.rankingEntryControls[i].labelRankText.text = this.currentRankingData[offset + i].pvpElo + " " + G.GetMessageText("rankings.pvpElo");
					showPvpRanking = true;
					break;
				case RANKING_TYPE_PVP_WIN:
					this.rankingEntryControls[i].labelRankText.text = this.currentRankingData[offset + i].numPvPWins + " " + G.GetMessageText("rankings.pvpWins");
					showPvpRanking = true;
					break;
				case RANKING_TYPE_PASSIVE_PVP_WIN:
					this.rankingEntryControls[i].labelRankText.text = this.currentRankingData[offset + i].numPassivePvPWins + " " + G.GetMessageText("rankings.passivePvpWins");
					break;
				case RANKING_TYPE_PVE_WIN:
					this.rankingEntryControls[i].labelRankText.text = this.currentRankingData[offset + i].numPvEWins + " " + G.GetMessageText("rankings.pveWins");
					break;
				}
					
				if (showPvpRanking) {
					string pvpRank = this.currentRankingData[offset + i].pvpRank;
					// Builds the sprite name by putting an underscore before the rank string's
					// last character and lowercasing the result, e.g. a rank Gold3 becomes
					// pvp_rank_14x12_gold_3; the rank must be at least one character long.
					pvpRank = "pvp_rank_14x12_" + pvpRank.Substring(0, pvpRank.Length - 1) + "_" + pvpRank.Substring(pvpRank.Length - 1, 1);
					pvpRank = pvpRank.ToLower();
					this.rankingEntryControls[i].spriteRankIcon.spriteName = pvpRank;
				}
				NGUITools.SetActive(this.rankingEntryControls[i].spriteRankIcon.gameObject, showPvpRanking);
			} else {
				this.rankingEntryControls[i].labelRankIndex.text = string.Empty;
				this.rankingEntryControls[i].labelPlayerName.text = string.Empty;	
				this.rankingEntryControls[i].labelRankText.text = string.Empty;
				NGUITools.SetActive(this.rankingEntryControls[i].spriteRankIcon.gameObject, false);
			}
		}
		
		protected void UpdateRankingEntryVisibility() {
			// Activates a window of 31 rows, first to first+30 inclusive, starting ten rows before
			// the row at the container's Y. E.g. Y 1200 gives 1200/60-10 = 10, so rows 10 to 40
			// are active. The start is clamped to 0 and to Count-30, which is 470 for 500 rows.
			int firstVisibleEntry = (int)(this.clickAndDragContainerRankings.transform.localPosition.y / 60) - 10;
			if (firstVisibleEntry < 0) {
				firstVisibleEntry = 0;
			}
			if (firstVisibleEntry > (this.rankingEntryControls.Count - 30)) {
				firstVisibleEntry = this.rankingEntryControls.Count - 30;
			}
			int lastVisibleEntry = firstVisibleEntry + 30;			
			
			for (int i = 0; i < this.rankingEntryControls.Count; i++) {
				RankingsEntryViewBinding rankingEntryControl = this.rankingEntryControls[i];
				if (i >= firstVisibleEntry && i <= lastVisibleEntry) {
					NGUITools.SetActiveSelf(rankingEntryControl.gameObject, true);
				} else {
					NGUITools.SetActiveSelf(rankingEntryControl.gameObject, false);
				}
			}
		}
		
		/// <summary>
		/// Waits 0.1 s before loading; OnChangePopupListRankingType starts it on the view bindings
		/// component.
		/// </summary>
		protected System.Collections.IEnumerator LoadPageDataDelayed() {
			yield return new WaitForSeconds(0.1f);
			LoadPageData();
		}
		
		/// <summary>
		/// Sends the request for the current type; a value outside 0 to 4 sends nothing.
		/// </summary>
		protected void LoadPageData() {
			switch (this.currentRankingType) {
			case RANKING_TYPE_XP:
				Xp();
				break;
			case RANKING_TYPE_PVP_ELO:
				PvpElo();
				break;
			case RANKING_TYPE_PVP_WIN:
				PvpWins();
				break;
			case RANKING_TYPE_PASSIVE_PVP_WIN:
				PassivePvpWins();
				break;
			case RANKING_TYPE_PVE_WIN:
				PveWins();
				break;
			}
		}
		
		/// <summary>
		/// Each loader sends offset -1 to its rankings endpoint and routes the reply to
		/// ProcessRankingResponse, which a subclass may override.
		/// </summary>
		protected void PveWins() {
			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("offset", "-1");
			string relativeUrl = "rankings/pveWins";
			this.gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, queryParams, ProcessRankingResponse, true);
		}
		
		virtual protected void ProcessRankingResponse(Response e) {	
			RankingReponseVo rankingResponse;
			// When CheckResponseError reports an error, nothing changes here: the rows keep the
			// previous data and the overlay is not hidden.
			if(this.CheckResponseError(e, out rankingResponse)){
			} else {
				// The scroll resets before filling, so the visibility window computed after
				// UpdateEntryControls starts at the top rows.
				ResetScrollPositionToStart();
				this.currentRankingData = rankingResponse.data.rankings;
				UpdateEntryControls();
				UpdateRankingEntryVisibility();
				HideSceneChangeOverlay();
			}
		}
		
		protected void Xp() {
			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("offset", "-1");
			string relativeUrl = "rankings/xp";
			this.gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, queryParams, ProcessRankingResponse, true);
		}
		
		protected void PvpElo() {
			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("offset", "-1");
			string relativeUrl = "rankings/pvpElo";
			this.gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, queryParams, ProcessRankingResponse, true);
		}
		
		protected void PvpWins() {
			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("offset", "-1");
			string relativeUrl = "rankings/pvpWins";
			this.gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, queryParams, ProcessRankingResponse, true);
		}
		
		protected void PassivePvpWins() {
			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("offset", "-1");
			string relativeUrl = "rankings/passivePvpWins";
			this.gameServerCommunicator.ProcessJSONHttpQuery(relativeUrl, queryParams, ProcessRankingResponse, true);
		}
		
		protected void OnChangePopupListRankingType() {
			int i;
			int newSelection = -1;
			// Finds the index of the selected label; since the labels were added in RANKING_TYPE
			// order, that index is the new type.
			for (i = 0; i < this.rankingsViewBindings.popupListRankingType.items.Count; i++) {
				if (this.rankingsViewBindings.popupListRankingType.items[i] == this.rankingsViewBindings.popupListRankingType.value) {
					newSelection = i;
					break;
				}
			}
					
			// Ignores an unmatched label and a reselection of the current type, so no duplicate
			// request is sent.
			if (newSelection < 0 || newSelection == this.currentRankingType) {
				return;
			}		
			
			this.currentRankingType = newSelection;
			this.currentPage = 0;
			this.rankingsViewBindings.StartCoroutine(LoadPageDataDelayed());		
		}
		
		protected void OnContainerRankingEntriesVerticalDragComplete(float newPos) {
			UpdateRankingEntryVisibility();
		}
		
		protected void OnClickPopupList(GameObject sender) {
			AdjustPopupListColliders();
		}
	}
}
