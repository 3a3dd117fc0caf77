/*
 * Builds and drives the on-screen view of one game card, as either a small or a big card, from a
 * prefab instance and the card's server data. The constructor picks the variant from a mesh-type
 * string and instantiates the prefab under the given parent through CreateSmallCard or
 * CreateBigCard. It can also start the content texture load, whose callback fills the texture
 * widget later. The two static Init methods must set the prefab references before any card or
 * overlay is created, and the sprite-and-color table is static and shared by all instances.
 * Property setters store game values and at once rewrite labels, sprites and icons on whichever
 * bindings exist; their delayed variants run as coroutines guarded by marker objects, and
 * DisposeMeshes tears the widgets down and releases texture use references.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

namespace Dorrefen
{
	/// <summary>
	/// One instance owns one card view; the constructor sets up either smallCardViewBindings or
	/// bigCardViewBindings, and most setters write to whichever of the two is non-null.
	/// </summary>
	public class CardMeshVo
	{
		/////////////////////
		// Vars For Preview, Shop & Card Detail 2D mesh
		
		protected static GameObject objectEmpty3dLayerNode;
		/// <summary>
		/// Instanced between the layer wrapper and the small card in the 3D fight mode; its
		/// Animator is enabled and its first child is destroyed.
		/// </summary>
		protected static GameObject prefabCardAnimationRootNode;
		protected static GameObject prefabSmallCardGame;
		protected static GameObject prefabBigCardGame;
		protected static GameObject prefabActiveCardMarker;
		protected static GameObject prefabOverlayStun;
		protected static GameObject prefabOverlayRemoveStun;
		protected static GameObject prefabOverlayConfuse;
		protected static GameObject prefabOverlayDisabled;
		protected static GameObject prefabOverlayDeactivedProc;
		/// <summary>
		/// Source of the card's initial stats and image names. The current stats live in the
		/// underscore fields, so the server values act as maxima for the counters and decide
		/// whether small numbers may be shown at all.
		/// </summary>
		protected CardServerDataVo cardServerDataVo;
		/// <summary>
		/// The small card prefab instance itself, which overlays and depth changes target. In 2D
		/// mode it equals smallCardGameObject; in 3D mode smallCardGameObject is the wrapper two
		/// levels above it.
		/// </summary>
		protected GameObject smallCardInnerGameObject;
		public GameObject smallCardGameObject;
		public SmallCardViewBindings smallCardViewBindings;
		public GameObject bigCardGameObject;
		protected BigCardViewBindings bigCardViewBindings;
		protected GameObject overlayStunGameObject;
		protected GameObject overlayConfuseGameObject;
		protected GameObject overlayDisabledGameObject;
		protected GameObject overlayDeactivedProcGameObject;
		protected GameObject activeCardMarkerGameObject;
		/// <summary>
		/// Created lazily by the first constructor call and then shared by every card.
		/// </summary>
		protected static CardSpriteAndColorData spriteAndColorData;
		/// <summary>
		/// Tokens for pending delayed updates. A delayed coroutine stores a fresh object here and
		/// applies its value only if the same object is still stored after waiting. The matching
		/// setter nulls it, so a direct set cancels a pending delayed one.
		/// </summary>
		protected System.Object healthDelayedChangeMarker;
		protected System.Object baseDamageDelayedChangeMarker;
		/// <summary>
		/// Shared by bloodLust and decayCounter, so setting either one cancels a pending
		/// UpdateBloodLustDelayed.
		/// </summary>
		protected System.Object counterDelayedChangeMarker;
		/// <summary>
		/// Read by UpdateSmallCardBackground; in hand mode the inactive creature background is
		/// never chosen.
		/// </summary>
		protected bool _handCardMode;
		
		/// <summary>
		/// Variant for inventory-style small cards that also show usable and owned counts.
		/// </summary>
		public CardMeshVo(GameObject parent, CachedTextureLoader textureLoader,
		                   CardServerDataVo cardServerDataVo, string cardMeshType, bool loadContentTexture,
		                   int useableQuantity, int ownedQuantity)
		    : this(parent, textureLoader, cardServerDataVo, cardMeshType, loadContentTexture)
		{
			// Quantities apply only to the 2D small card; for any other mesh type the quantity
			// arguments are ignored.
			if (cardMeshType != "SMALL_CARD_2D_GUI_LAYER")
				return;
			
			// GetComponentInChildren finds only active components. It replaces the reference
			// CreateSmallCard obtained with inactive components included.
			smallCardViewBindings = smallCardGameObject.GetComponentInChildren<SmallCardViewBindings>();

			// ownedQuantity must be assigned first, because the useableQuantity setter builds the
			// label from _ownedQuantity. For example, 2 usable of 3 owned shows "2/3".
			this.ownedQuantity = ownedQuantity;
			this.useableQuantity = useableQuantity;
		}
		
		
		/// <summary>
		/// Initial values read later by the useableQuantity and showSmallNumbers logic.
		/// </summary>
		protected bool _showQuantity0Transparent = true;
		protected float _scaleLabelQuantityDesktop = 3f;
		protected bool _showSmallNumbers = true;

		public CardMeshVo(GameObject parent, CachedTextureLoader textureLoader,
		                   CardServerDataVo cardServerDataVo, string cardMeshType, bool loadContentTexture)
		{
			// Stored first because LoadContentTexture at the end of this constructor uses it.
			this.textureLoader = textureLoader;
			
			// Build static sprite and color bookkeeping when needed
			if (spriteAndColorData == null)
				spriteAndColorData = new CardSpriteAndColorData();
			
			// Set the card data vo
			this.cardServerDataVo = cardServerDataVo;
			
			// Writes the backing fields directly, so no setter runs here. The labels are filled
			// later, when CreateSmallCard or CreateBigCard assigns health and baseDamage through
			// their setters.
			_baseDamage = cardServerDataVo.baseDamage;
			_health = cardServerDataVo.health;
			_decayCounter = cardServerDataVo.decayCounter;
			_bloodLust = cardServerDataVo.bloodlust;
			_greyProcOne = false;
			_greyProcTwo = false;
			_greyProcThree = false;
			
			// Create mesh types
			if (cardMeshType == "SMALL_CARD_2D_GUI_LAYER" || cardMeshType == "SMALL_CARD_3D_FIGHT_LAYER") {
				// Both small variants share one builder; the 3D variant adds a layer wrapper and
				// an animation root.
				CreateSmallCard(parent, cardMeshType);
				// Adjust some widgets if we need 2D should be removed for 3D version
				if (cardMeshType == "SMALL_CARD_2D_GUI_LAYER") {
					// For the 2D GUI small card, the depth writer mesh and the backside sprite
					// object are destroyed right after instancing; only the 3D fight variant keeps
					// them.
					Object.Destroy(smallCardViewBindings.meshCubeDepthWriter);
					Object.Destroy(smallCardViewBindings.spriteBackside.gameObject);
				}
			}
			
			// A mesh-type string that matches none of the four values builds no mesh at all, and
			// both card game objects stay null.
			if (cardMeshType == "BIG_CARD_2D_GUI_LAYER" || cardMeshType == "BIG_CARD_3D_FIGHT_LAYER")
				CreateBigCard(parent, cardMeshType);
			
			// Add Content
			if (loadContentTexture) {
				///The Content for Tutorials will be loaded externaly
				LoadContentTexture();
			} 
		}
		
		// Card Mesh Event
		public void ChangeToBrightColorScheme()
		{
			// Nothing in this class sets the flag back to false. The small background therefore
			// stays bright unless the inactive creature rule applies.
			brightColorScheme = true;

			// A big card only swaps its frame sprite; a small card goes through the shared
			// background rule.
			if (bigCardViewBindings != null)
			{
				bigCardViewBindings.spriteFrame.spriteName = spriteAndColorData.spriteNameCardBigBrightBackground;
			}
			else
			{
				UpdateSmallCardBackground();
			}
		}
		
		protected void UpdateSmallCardBackground()
		{
			if (smallCardViewBindings != null)
			{
				string spriteName;
				
				// The inactive background takes priority over the color scheme. It applies to a
				// creature whose current bloodLust is below its server bloodlust, on the 3D fight
				// layer, outside hand mode. For example, 1 of 3 shows it; 3 of 3 falls back to
				// bright or dark.
				if (GetItemType() == "CREATURE" && bloodLust < GetMaxBloodLust() && smallCardGameObject.layer == DorrefenConstants.LAYER_3D_FIGHT  && !handCardMode)
				{
					spriteName = spriteAndColorData.spriteNameCardSmallInactiveBackground;
				}
				else if (brightColorScheme)
				{
					spriteName = spriteAndColorData.spriteNameCardSmallBrightBackground;
				}
				else
				{
					spriteName = spriteAndColorData.spriteNameCardSmallDarkBackground;
				}
				
				this.smallCardViewBindings.spriteFrame.spriteName = spriteName;
			}
		}
		
		// Card Mesh Properties		
		public float scaleLabelQuantity
		{
			// Only the desktop branch of the useableQuantity setter reads this, so a change shows
			// at the next useableQuantity assignment.
			get { return _scaleLabelQuantityDesktop; }
			set { _scaleLabelQuantityDesktop = value; }
		}

		protected bool _locked;
		/// <summary>
		/// Needs the small card bindings; the lock sprite's active state follows the value.
		/// </summary>
		public bool locked
		{
			get { return _locked; }
			set { 
				_locked = value; 
				if(_locked){
					NGUITools.SetActive(smallCardViewBindings.spriteLock.gameObject, true);
				}else{
					NGUITools.SetActive(smallCardViewBindings.spriteLock.gameObject, false);
				}
			}
		}
		
		protected string _required;
		/// <summary>
		/// A null value hides the requirement label; any other string, including an empty one, is
		/// written and shown.
		/// </summary>
		public string required
		{
			get { return _required; }
			set {
				_required = value;
				if(_required==null){
					NGUITools.SetActive(smallCardViewBindings.labelRequired.gameObject, false);
				}else{
					smallCardViewBindings.labelRequired.text = _required;
					NGUITools.SetActive(smallCardViewBindings.labelRequired.gameObject, true);
				}
				
			}
		}

		// Owned quantity of this card
		protected int _ownedQuantity;
		/// <summary>
		/// Plain store; the quantity label is rebuilt only when useableQuantity is set.
		/// </summary>
		public int ownedQuantity
		{
			get { return _ownedQuantity; }
			set { _ownedQuantity = value; }
		}

		// The usable quantity of this card
		protected int _useableQuantity;
		public int useableQuantity
		{
			get { return _useableQuantity; }
			set { 
				_useableQuantity = value;
				UILabel label = null;
				// Desktop uses a separate label, scaled uniformly by _scaleLabelQuantityDesktop (3
				// by default); other platforms use the plain label without rescaling.
				if(PlatformCheckTool.IsDesktop() ){
					label = smallCardViewBindings.labelQuantityDesktop;
					label.transform.localScale = new Vector3(_scaleLabelQuantityDesktop, _scaleLabelQuantityDesktop, _scaleLabelQuantityDesktop);
				}else{
					label = smallCardViewBindings.labelQuantity;
				}
				
				// owned  as ratio?
				if( _ownedQuantity > 0 ){
					// Ratio form only when ownership is known: useable 1 and owned 4 gives "1/4".
					// With owned 0 the text is "x" plus the usable count, e.g. "x1".
					label.text = _useableQuantity.ToString() + '/' + _ownedQuantity.ToString();
				}else{
					label.text = 'x' + _useableQuantity.ToString();
				}

				//Transparency for 0 useables (these ones will represent avaliable cards for purchase)
				if( _useableQuantity==0 && _showQuantity0Transparent ){
					// Zero usable copies with the flag on fades every active UIRect under the
					// small card to half alpha. Any other count sets full alpha, overriding an
					// alpha set earlier through smallAlpha.
					smallAlpha = 0.5f;
				}else{
					smallAlpha = 1f;
				}
					
				
			}
		}		
		

		
		protected bool _isUnusedItemCard;
		public bool isUnusedItemCard
		{
			get { return _isUnusedItemCard; }
			set {
				// Only a real change does anything, so assigning the current value again does not
				// re-toggle children.
				if (_isUnusedItemCard != value) {
					_isUnusedItemCard = value;
					if (smallCardInnerGameObject != null) {
						// Entering the unused state hides all children of the inner card object
						// and then re-enables the backside, plus the depth writer mesh outside
						// Android. Leaving it reactivates every child.
						if (value)
							if (Application.platform == RuntimePlatform.Android) {
								NGUITools.SetActiveChildren(smallCardInnerGameObject, false);
								NGUITools.SetActive(smallCardViewBindings.spriteBackside.gameObject, true);
							} else {
								NGUITools.SetActiveChildren(smallCardInnerGameObject, false);
								NGUITools.SetActive(smallCardViewBindings.meshCubeDepthWriter.gameObject, true);
								NGUITools.SetActive(smallCardViewBindings.spriteBackside.gameObject, true);
							}
						else
							NGUITools.SetActiveChildren(smallCardInnerGameObject, true);
					} 
				}
			} 
		}	
		
		// Helper to change the depth value of these UIWidgets
		protected int currentDepthValue = 0;
		
		/// <summary>
		/// Shifts every widget depth by the difference from the previous call, keeping the widgets'
		/// relative order. A widget at depth 5 with current value 0 becomes 15 for newDepthValue
		/// 10, then 8 for a later newDepthValue 3. Inactive widgets are included.
		/// </summary>
		public void SetDepthValue(int newDepthValue)
		{
			UIWidget[] allWidgets;

			if (bigCardGameObject != null)
			{
				allWidgets = bigCardGameObject.GetComponentsInChildren<UIWidget>(true);
			}
			else if (smallCardInnerGameObject != null)
			{
				allWidgets = smallCardInnerGameObject.GetComponentsInChildren<UIWidget>(true);
			}
			else
			{
				// With no mesh yet, only the value is recorded, and widgets created later are not
				// shifted by it.
				currentDepthValue = newDepthValue;
				return;
			}

			foreach (UIWidget currentWidget in allWidgets)
				currentWidget.depth = currentWidget.depth - currentDepthValue + newDepthValue;

			currentDepthValue = newDepthValue;
		}
		
		// Setting the static prefab references
		public static void InitPrefabsReferences(GameObject prefabCardAnimationRootNode, GameObject prefabSmallCardGame, GameObject prefabBigCardGame) {
			// Must run before any constructor call, since CreateSmallCard and CreateBigCard
			// instantiate these prefabs.
			CardMeshVo.prefabCardAnimationRootNode = prefabCardAnimationRootNode;
			CardMeshVo.prefabSmallCardGame = prefabSmallCardGame;
			CardMeshVo.prefabBigCardGame = prefabBigCardGame;
		}

		public static void InitPermanentOverlayPrefabsReferences(GameObject prefabOverlayStun, GameObject prefabOverlayRemoveStun, GameObject prefabOverlayDisabled, GameObject prefabOverlayBlackout, GameObject prefabActiveCard, GameObject prefabOverlayConfuse) {
			// Must run before any Add overlay call or RemoveStun, which instantiate these prefabs
			// under the inner small card object.
			CardMeshVo.prefabOverlayStun = prefabOverlayStun;
			CardMeshVo.prefabOverlayRemoveStun = prefabOverlayRemoveStun;
			CardMeshVo.prefabOverlayConfuse = prefabOverlayConfuse;
			CardMeshVo.prefabOverlayDisabled = prefabOverlayDisabled;
			// The blackout prefab serves as the deactivated-proc overlay.
			CardMeshVo.prefabOverlayDeactivedProc = prefabOverlayBlackout;
			
			CardMeshVo.prefabActiveCardMarker = prefabActiveCard;
		}
		
		public static void RemovePermanentOverlayPrefabsReferences() {
			// Clears the static overlay prefab references shared by all cards.
			CardMeshVo.prefabOverlayStun = null;
			CardMeshVo.prefabOverlayRemoveStun = null;
			CardMeshVo.prefabOverlayDisabled = null;
			CardMeshVo.prefabOverlayDeactivedProc = null;
			CardMeshVo.prefabOverlayDisabled = null;
			CardMeshVo.prefabOverlayStun = null;
			CardMeshVo.prefabActiveCardMarker = null;
		}
		
		//// ------------------ Game CardVo Specific -------------------- /////
		
		public string GetItemType() {
			return cardServerDataVo.type;
		}
		
		public int GetCardId() {
			return cardServerDataVo.cardId;
		}
		
		public CardServerDataVo GetCardServerDataVo() {
			return cardServerDataVo;
		}
		
		/// <summary>
		/// The maximum comes from the server data, while bloodLust holds the current count.
		/// </summary>
		public int GetMaxBloodLust() {
			return cardServerDataVo.bloodlust;
		}
		
		public bool isUnique() {
			return cardServerDataVo.uniqueCard;
		}

		// Mesh demanded properties
		protected int _health;
		/// <summary>
		/// Writes both existing bindings and cancels a pending UpdateHealthDelayed by clearing its
		/// marker. ARMOUR and WEAPON values are shown as modifiers: 2 becomes "+2", while 0 and -1
		/// stay "0" and "-1". Other types show the plain number.
		/// </summary>
		public int health
		{
			get { return _health; }
			set { 
				healthDelayedChangeMarker = null;
				_health = value;  
				string labelValue;
				
				if (GetItemType() == "ARMOUR" || GetItemType() == "WEAPON")
				{
					if (_health > 0)
					{
						labelValue = "+" + _health.ToString();
					}
					else
					{
						labelValue = _health.ToString();
					}
				}
				else
				{
					labelValue = _health.ToString();
				}
				
				if(smallCardViewBindings!=null){
					smallCardViewBindings.labelHealth.text = labelValue;
				}
				
				if(bigCardViewBindings!=null){
					bigCardViewBindings.labelHealth.text = labelValue; 
				}
			}
		}
		
		protected int _baseDamage;
		/// <summary>
		/// Same marker and formatting rule as health, applied to the damage labels; e.g. a WEAPON
		/// with 3 shows "+3".
		/// </summary>
		public int baseDamage
		{
			get { return _baseDamage; } 
			set { 
				baseDamageDelayedChangeMarker = null;
				_baseDamage = value;
				string labelValue;
				
				if (GetItemType() == "ARMOUR" || GetItemType() == "WEAPON")
				{
					if (_baseDamage > 0)
					{
						labelValue = "+" + _baseDamage.ToString();
					}
					else
					{
						labelValue = _baseDamage.ToString();
					}
				}
				else
				{
					labelValue = _baseDamage.ToString();
				}

				if(smallCardViewBindings!=null){
					smallCardViewBindings.labelBaseDamage.text = labelValue;
				}
				
				if(bigCardViewBindings!=null){
					bigCardViewBindings.labelBaseDamage.text = labelValue;
				}
			}	
		}

		//Indicates if the small numbers should be visible or not!
		public bool showSmallNumbers
		{
			get { return _showSmallNumbers; }
			set {
				_showSmallNumbers = value;
				
				if(smallCardViewBindings != null)
				{
					// Visibility also depends on the server values through the two Is...Visible
					// checks. A non-creature with zero server damage keeps its damage icon and
					// label hidden even when this is true.
					smallCardViewBindings.spriteBaseDamageType.enabled = IsSmallDamageNumberVisible();
					smallCardViewBindings.labelBaseDamage.enabled = IsSmallDamageNumberVisible();
					smallCardViewBindings.spriteHealth.enabled = IsSmallHealthNumberVisible();
					smallCardViewBindings.labelHealth.enabled = IsSmallHealthNumberVisible();	
				}
			} 
		}
		
		protected bool _showLevel;
		/// <summary>
		/// The level sprite appears only for a positive server level. _showLevel is still false
		/// during construction, so small cards start with it hidden until this is set.
		/// </summary>
		public bool showLevel
		{
			get { return _showLevel; }
			set { 
				_showLevel = value;
				
				if(smallCardViewBindings != null){
					if(_showLevel && cardServerDataVo.level > 0){
						NGUITools.SetActive(smallCardViewBindings.spriteLevel.gameObject, true);
					}else{
						NGUITools.SetActive(smallCardViewBindings.spriteLevel.gameObject, false);
					}
				}
			} 
		}
		
		protected int _bloodLust;
		public int bloodLust
		{
			get { return _bloodLust; }
			set { 
				counterDelayedChangeMarker = null;
				_bloodLust = value; 
				
				// Only creatures redraw. The counter icons keep their layout and light the first
				// _bloodLust of the server maximum; the background is then rechecked, since the
				// inactive rule compares these two values.
				if (cardServerDataVo.type == "CREATURE")
				{
					UpdateCounterIconsIntern(smallCardViewBindings, _bloodLust, cardServerDataVo.bloodlust, false);
					UpdateCounterIconsIntern(bigCardViewBindings, _bloodLust, cardServerDataVo.bloodlust, false);
		
					UpdateSmallCardBackground();
				}
			} 
		}

		/// <summary>
		/// Read only by the useableQuantity setter, so it affects the next quantity assignment.
		/// </summary>
		public bool showQuantity0Transparent
		{
			get { return _showQuantity0Transparent; }
			set {
				_showQuantity0Transparent = value;
			}
		}



		protected int _decayCounter;
		public int decayCounter
		{
			get { return _decayCounter; } 
			set {
				counterDelayedChangeMarker = null;
				_decayCounter = value; 
				
				// Only artifacts redraw; the counter row lights the first _decayCounter slots of
				// the server maximum.
				if (cardServerDataVo.type == "ARTIFACT")
				{
					UpdateCounterIconsIntern(smallCardViewBindings, _decayCounter, cardServerDataVo.decayCounter, false);
					UpdateCounterIconsIntern(bigCardViewBindings, _decayCounter, cardServerDataVo.decayCounter, false);
				}
			} 
		}

		protected bool _greyProcOne;
		/// <summary>
		/// Switches the first proc sprite between its normal and grey image on each existing
		/// binding. UpdateProcStateIntern skips the sprite when it is disabled or has no image
		/// name.
		/// </summary>
		public  bool greyProcOne
		{
			get { 
				return _greyProcOne; 
			} 
			set { 
				_greyProcOne = value;
				
				if (smallCardViewBindings != null)
				{
					UpdateProcStateIntern(smallCardViewBindings.spriteProc1, cardServerDataVo.imageUrlProc1, cardServerDataVo.imageUrlGreyProc1, _greyProcOne);
				}
				
				if (bigCardViewBindings != null)
				{
					UpdateProcStateIntern(bigCardViewBindings.spriteProc1, cardServerDataVo.imageUrlProc1, cardServerDataVo.imageUrlGreyProc1, _greyProcOne);
				}
			} 
		}
		
		protected bool _greyProcTwo;
		/// <summary>
		/// Same as greyProcOne for the second proc sprite and its images.
		/// </summary>
		public  bool greyProcTwo
		{
			get { 
				return _greyProcTwo; 
			} 
			set { 
				_greyProcTwo = value;
				
				if (smallCardViewBindings != null)
				{
					UpdateProcStateIntern(smallCardViewBindings.spriteProc2, cardServerDataVo.imageUrlProc2, cardServerDataVo.imageUrlGreyProc2, _greyProcTwo);
				}
				
				if (bigCardViewBindings != null)
				{
					UpdateProcStateIntern(bigCardViewBindings.spriteProc2, cardServerDataVo.imageUrlProc2, cardServerDataVo.imageUrlGreyProc2, _greyProcTwo);
				}
			} 
		}
		
		protected bool _greyProcThree;
		/// <summary>
		/// Same as greyProcOne for the third proc sprite and its images.
		/// </summary>
		public  bool greyProcThree
		{
			get { 
				return _greyProcThree; 
			} 
			set { 
				_greyProcThree = value;
				
				if (smallCardViewBindings != null)
				{
					UpdateProcStateIntern(smallCardViewBindings.spriteProc3, cardServerDataVo.imageUrlProc3, cardServerDataVo.imageUrlGreyProc3, _greyProcThree);
				}
				
				if (bigCardViewBindings != null)
				{
					UpdateProcStateIntern(bigCardViewBindings.spriteProc3, cardServerDataVo.imageUrlProc3, cardServerDataVo.imageUrlGreyProc3, _greyProcThree);
				}
			} 
		}
		
		public bool handCardMode
		{
			get { return _handCardMode; }
			// Any assignment, true or false, also switches to the bright color scheme and
			// re-evaluates the small background.
			set { _handCardMode = value; ChangeToBrightColorScheme(); }
		}		
		
		protected bool _isGreyTutorialCard;
		public bool isGreyTutorialCard
		{
			get { 
				return _isGreyTutorialCard; 
			} 
			set { 
				_isGreyTutorialCard = value; 
				// Small card only; the grey tutorial hand sprite is active exactly while the flag
				// is true.
				NGUITools.SetActive(smallCardViewBindings.spriteGreyTutorialHand.gameObject, _isGreyTutorialCard);
			} 
		}
		
		// Mesh maintenance delegates
		protected UnityEngine.Color IntToColor(int argb) {
			// Reads 0xRRGGBB from the low 24 bits and ignores the top byte; the three-argument
			// Color has alpha 1. For example, 0x336699 gives red 51, green 102 and blue 153, i.e.
			// 0.2, 0.4 and 0.6.
			int red = (argb & 0xff0000) >> 16;
			int green = (argb & 0x00ff00) >> 8;
			int blue = argb &  0x0000ff;
			
			return new UnityEngine.Color((red / 255f), (green / 255f), (blue / 255f));
		}
		
		// Here are some conditions when a number should not be displayed
		protected bool IsSmallDamageNumberVisible()
		{
			// A creature always qualifies for the damage number; other types qualify only with a
			// nonzero server value, and either way only while showSmallNumbers is on.
			return (cardServerDataVo.type == "CREATURE" || cardServerDataVo.baseDamage != 0) && _showSmallNumbers;
		}
		
		// Here are some conditions when a number should not be displayed
		protected bool IsSmallHealthNumberVisible()
		{
			// Same rule as the damage number, using the server health.
			return (cardServerDataVo.type == "CREATURE" || cardServerDataVo.health != 0) && _showSmallNumbers;
		}		
		
		/// <summary>
		/// Instances the small prefab under parent and fills every small widget from
		/// cardServerDataVo. This covers the level sprite, headline, damage, slots, health,
		/// counters, type icon and proc sprites.
		/// </summary>
		protected void CreateSmallCard(GameObject parent, string cardMeshType)
		{
			// Comparing a flag with this constant is the same as testing that the flag is true.
			bool NOT_SET_INTERNAL = true;
			
			if (cardMeshType == "SMALL_CARD_3D_FIGHT_LAYER") {
				// New process to add the cardGameObject beneath the parent without
				// any offset but we rather add it to the correct layer as well
				GameObject parentForLayer = NGUITools.AddChild(parent);
				// The wrapper separates the card from the parent's layer, so everything below it
				// can sit on the 3D fight layer.
				NGUITools.SetChildLayer(parentForLayer.transform, DorrefenConstants.LAYER_3D_FIGHT);
				
				// The container we hog it into has the animator in it, so the animation for the card
				// gets the right NGUI layer and can be rendered correctly
				GameObject cardAnimationRootNode = NGUITools.AddChild(parentForLayer, prefabCardAnimationRootNode);
				// The animation root needs its Animator enabled so that the card animations play
				// on this layer.
				Animator cardAnimationRootAnimator = cardAnimationRootNode.GetComponent<Animator>();
				cardAnimationRootAnimator.enabled = true;
				NGUITools.SetChildLayer(cardAnimationRootNode.transform, DorrefenConstants.LAYER_3D_FIGHT);
				
				// Get rid of the sleeper concept for now and reflect the card size slightly better
				// as it is a little larger than the hight / depth of the cards deck
				Transform transformDeckSleeper = cardAnimationRootNode.transform.GetChild(0);
				// The first child of the animation root is removed before the card is added, so
				// the card becomes its only content from the prefab.
				if (transformDeckSleeper != null)
					Object.Destroy(transformDeckSleeper.gameObject);
				
				// Add the front texture mesh
				smallCardGameObject = NGUITools.AddChild(cardAnimationRootNode, prefabSmallCardGame);
				// The object name carries the card id, e.g. "smallCard 42".
				smallCardGameObject.name = "smallCard " + cardServerDataVo.cardId;
				NGUITools.SetChildLayer(smallCardGameObject.transform, DorrefenConstants.LAYER_3D_FIGHT);
				// Overlays and depth changes later use this inner instance. smallCardGameObject
				// then moves to the wrapper, so destroying it removes the wrapper, the animation
				// root and the card together.
				smallCardInnerGameObject = smallCardGameObject;
				
				// Remember the actual parent layer so we can set
				// the depth in the renderer on that new one
				smallCardGameObject = parentForLayer;
			}
			else {
				// The older mode where we hog it directly into the parent we were handed
				smallCardGameObject = NGUITools.AddChild(parent, prefabSmallCardGame);
				// The 2D path has no wrapper, so the outer and inner references are the same
				// object.
				smallCardInnerGameObject = smallCardGameObject;
				NGUITools.SetChildLayer(smallCardGameObject.transform, DorrefenConstants.LAYER_2D_GUI);
			}
			
			// Get view bindings
			smallCardViewBindings = smallCardGameObject.GetComponentsInChildren<SmallCardViewBindings>(true)[0];
			// Lets handlers on the bindings reach this object; DisposeMeshes clears it again.
			smallCardViewBindings.cardMeshVo = this;
			// The tutorial hand starts hidden; isGreyTutorialCard shows it.
			NGUITools.SetActive(smallCardViewBindings.spriteGreyTutorialHand.gameObject, false);
			
			//Set Level
			if(cardServerDataVo.level>0){
				// Levels 1 to 3 get a named sprite; any other positive level keeps the sprite the
				// prefab came with.
				if(cardServerDataVo.level==1){
					smallCardViewBindings.spriteLevel.spriteName = "level_1";
				}else if(cardServerDataVo.level==2){
					smallCardViewBindings.spriteLevel.spriteName = "level_2";
				}else if(cardServerDataVo.level==3){
					smallCardViewBindings.spriteLevel.spriteName = "level_3";
				}
			}
			
			// showLevel is false at this point, so this always takes the hiding branch during
			// construction.
			if(showLevel && cardServerDataVo.level>0) {
				NGUITools.SetActive(smallCardViewBindings.spriteLevel.gameObject, true);
			}else{
				NGUITools.SetActive(smallCardViewBindings.spriteLevel.gameObject, false);
			}
			
			// Set card headline icon first
			smallCardViewBindings.spriteHeadline.spriteName = spriteAndColorData.smallCardHeadlineDict[cardServerDataVo.type];
			
			// Basedamage type and value
			if (cardServerDataVo.type == "CREATURE" || cardServerDataVo.baseDamage != 0) {
				// The damage icon is looked up by baseDamageType; assigning baseDamage then writes
				// the label through the setter.
				smallCardViewBindings.spriteBaseDamageType.spriteName = spriteAndColorData.smallCreatureDamageIconTypeDict[cardServerDataVo.baseDamageType];
				baseDamage = cardServerDataVo.baseDamage;
			}
			
			// Also applies the showSmallNumbers switch, which the condition above does not check.
			smallCardViewBindings.spriteBaseDamageType.enabled = IsSmallDamageNumberVisible();
			smallCardViewBindings.labelBaseDamage.enabled = IsSmallDamageNumberVisible();
			
			// Weapon Slot
			smallCardViewBindings.spriteWeaponSlot.enabled = ((cardServerDataVo.type == "CREATURE") && (cardServerDataVo.hasWeaponSlot == NOT_SET_INTERNAL));
			// Only creatures with a weapon slot show it, and its icon is looked up by the same
			// damage type as the damage icon.
			if (smallCardViewBindings.spriteWeaponSlot.enabled)
				smallCardViewBindings.spriteWeaponSlot.spriteName = spriteAndColorData.smallCreatureWeaponIconDict[cardServerDataVo.baseDamageType];
			
			// Health value
			if (cardServerDataVo.type == "CREATURE" || cardServerDataVo.health != 0) {
				// The health setter writes the label text; the widgets are enabled here directly.
				smallCardViewBindings.spriteHealth.enabled = true;
				smallCardViewBindings.labelHealth.enabled = true;
				health = cardServerDataVo.health;
			} else {
				smallCardViewBindings.spriteHealth.enabled = false;
				smallCardViewBindings.labelHealth.enabled = false;
			}
			
			// Armor Slot
			smallCardViewBindings.spriteAmorSlot.enabled = ((cardServerDataVo.type == "CREATURE") && (cardServerDataVo.hasArmourSlot == NOT_SET_INTERNAL));
			
			// BloodLust/Energy Sphere Icons
			string spriteCounterFull = null;
			// Counter sprite names stay null for types other than CREATURE and ARTIFACT, which
			// selects the hidden branch below.
			string spriteCounterEmpty = null;
			int spriteCounterCount = 0;
			
			if (cardServerDataVo.type == "CREATURE") {
				spriteCounterFull = spriteAndColorData.smallCreatureBloodLustFull;
				spriteCounterEmpty = spriteAndColorData.smallCreatureBloodLustEmpty;
				spriteCounterCount = cardServerDataVo.bloodlust;
			}

			if (cardServerDataVo.type == "ARTIFACT")
			{
				spriteCounterFull = spriteAndColorData.smallArtifactDecayCounterFull;
				spriteCounterEmpty = spriteAndColorData.smallArtifactDecayCounterEmpty;
				spriteCounterCount = cardServerDataVo.decayCounter;
			}

			if (spriteCounterFull != null)
			{
				// All five slots receive the same full and empty sprite names;
				// UpdateCounterIconsIntern decides how many are shown.
				smallCardViewBindings.spriteCounter1.spriteName = spriteCounterFull;
				smallCardViewBindings.spriteCounter2.spriteName = spriteCounterFull;
				smallCardViewBindings.spriteCounter3.spriteName = spriteCounterFull;
				smallCardViewBindings.spriteCounter4.spriteName = spriteCounterFull;
				smallCardViewBindings.spriteCounter5.spriteName = spriteCounterFull;
				
				smallCardViewBindings.spriteEmptyCounter1.spriteName = spriteCounterEmpty;
				smallCardViewBindings.spriteEmptyCounter2.spriteName = spriteCounterEmpty;
				smallCardViewBindings.spriteEmptyCounter3.spriteName = spriteCounterEmpty;
				smallCardViewBindings.spriteEmptyCounter4.spriteName = spriteCounterEmpty;
				smallCardViewBindings.spriteEmptyCounter5.spriteName = spriteCounterEmpty;
				
				// The current value equals the maximum here, so the card starts with every counter
				// lit and the row laid out for that maximum.
				UpdateCounterIconsIntern(smallCardViewBindings, spriteCounterCount, spriteCounterCount, true);
			} else {
				// Types without counters pass zero, which hides all ten counter sprites.
				UpdateCounterIconsIntern(smallCardViewBindings, 0, 0, true);
			}
			
			// Small Card type icon
			if (cardServerDataVo.type != "CREATURE") {
				// Non-creatures take their icon by card type, creatures by creature type.
				smallCardViewBindings.spriteCardType.spriteName = spriteAndColorData.smallCardTypeIconDict[cardServerDataVo.type];
			} else {
				smallCardViewBindings.spriteCardType.spriteName = spriteAndColorData.smallCreatureTypeDict[cardServerDataVo.creatureType];
			}
			
			// Update proc state
			smallCardViewBindings.spriteProc1.enabled = cardServerDataVo.procCount >= 1;
			smallCardViewBindings.spriteProc2.enabled = cardServerDataVo.procCount >= 2;
			smallCardViewBindings.spriteProc3.enabled = cardServerDataVo.procCount >= 3;
			
			// Update frame state
			smallCardViewBindings.spriteProcFrame1.enabled = cardServerDataVo.procCount >= 1;
			smallCardViewBindings.spriteProcFrame2.enabled = cardServerDataVo.procCount >= 2;
			smallCardViewBindings.spriteProcFrame3.enabled = cardServerDataVo.procCount >= 3;
			
			// Finally update the images and colors
			UpdateProcStateIntern(smallCardViewBindings.spriteProc1, cardServerDataVo.imageUrlProc1, cardServerDataVo.imageUrlGreyProc1, false);
			UpdateProcStateIntern(smallCardViewBindings.spriteProc2, cardServerDataVo.imageUrlProc2, cardServerDataVo.imageUrlGreyProc2, false);		
			UpdateProcStateIntern(smallCardViewBindings.spriteProc3, cardServerDataVo.imageUrlProc3, cardServerDataVo.imageUrlGreyProc3, false);		
		}
		
		public GameObject GetClickableSubGameObject() {
			// For a small card this is the object carrying the bindings, which in 3D mode is
			// inside the wrapper; otherwise it is the big card root.
			if (smallCardGameObject != null)
				return smallCardViewBindings.gameObject;
			else
				return bigCardGameObject;
		}
		
		/// <summary>
		/// Instances the big prefab under parent and fills the big widgets, including names, proc
		/// texts, card type text and rarity, which the small card lacks.
		/// </summary>
		protected void CreateBigCard(GameObject parent, string cardMeshType)
		{
			bool NOT_SET_INTERNAL = true;
			
			// Unlike the small 3D card, there is no wrapper or animation root; only the layer
			// differs between the two big variants.
			bigCardGameObject = NGUITools.AddChild(parent, prefabBigCardGame);
			if (cardMeshType == "BIG_CARD_3D_FIGHT_LAYER") {
				NGUITools.SetChildLayer(bigCardGameObject.transform, DorrefenConstants.LAYER_3D_FIGHT);
			} else {
				NGUITools.SetChildLayer(bigCardGameObject.transform, DorrefenConstants.LAYER_2D_GUI);
			}
			
			// Get view bindings
			bigCardViewBindings = bigCardGameObject.GetComponent<BigCardViewBindings>();
			// Lets handlers on the bindings reach this object; DisposeMeshes clears it again.
			bigCardViewBindings.cardMeshVo = this;
			
			// Top area with name and unique tag
			bigCardViewBindings.labelCardName.text = cardServerDataVo.textName.ToUpper();
			bigCardViewBindings.labelUnique.enabled = cardServerDataVo.uniqueCard;
			
			// Card headline icon
			bigCardViewBindings.spriteHeadline.spriteName = spriteAndColorData.bigCardHeadlineDict[cardServerDataVo.type];
			
			if (cardServerDataVo.type == "CREATURE" || cardServerDataVo.type == "ARTIFACT") {
				// Creatures and artifacts get the headline at y 287 with height 100; other types
				// get y 294 with height 84.
				bigCardViewBindings.spriteHeadline.transform.localPosition = new Vector3(0, (298f - 11f), 0);
				bigCardViewBindings.spriteHeadline.height = 100;
			} else {
				bigCardViewBindings.spriteHeadline.transform.localPosition = new Vector3(0, (309f - 15f), 0);
				bigCardViewBindings.spriteHeadline.height = 84;
			}
			
			// Basedamage type and value
			if (cardServerDataVo.type == "CREATURE" || cardServerDataVo.baseDamage != 0) {
				// Damage widgets are enabled directly here, with no showSmallNumbers rule on the
				// big card.
				bigCardViewBindings.spriteBaseDamageType.enabled = true;
				bigCardViewBindings.labelBaseDamage.enabled = true;
				bigCardViewBindings.spriteBaseDamageType.spriteName = spriteAndColorData.bigCreatureDamageIconTypeDict[cardServerDataVo.baseDamageType];
				baseDamage = cardServerDataVo.baseDamage;
			} else {
				bigCardViewBindings.spriteBaseDamageType.enabled = false;
				bigCardViewBindings.labelBaseDamage.enabled = false;
			}
			
			// Weapon Slot
			bigCardViewBindings.spriteWeaponSlot.enabled = ((cardServerDataVo.type == "CREATURE") && (cardServerDataVo.hasWeaponSlot == NOT_SET_INTERNAL));
			// As on the small card, only creatures with a weapon slot show it, with an icon chosen
			// by damage type.
			if (bigCardViewBindings.spriteWeaponSlot.enabled)
				bigCardViewBindings.spriteWeaponSlot.spriteName = spriteAndColorData.bigCreatureWeaponIconDict[cardServerDataVo.baseDamageType];
			
			// Health value
			if (cardServerDataVo.type == "CREATURE" || cardServerDataVo.health != 0) {
				bigCardViewBindings.spriteHealth.enabled = true;
				bigCardViewBindings.labelHealth.enabled = true;
				health = cardServerDataVo.health;
			} else {
				bigCardViewBindings.spriteHealth.enabled = false;
				bigCardViewBindings.labelHealth.enabled = false;
			}
			
			// Armor Slot
			bigCardViewBindings.spriteAmorSlot.enabled = ((cardServerDataVo.type == "CREATURE") && (cardServerDataVo.hasArmourSlot == NOT_SET_INTERNAL));
			
			// BloodLust/Energy Sphere Icons
			string spriteCounterFull = null;
			string spriteCounterEmpty = null;
			int spriteCounterCount = 0;
			
			if (cardServerDataVo.type == "CREATURE") {
				// The big card uses its own counter sprite names, but it shares the layout logic
				// with the small card.
				spriteCounterFull = spriteAndColorData.bigCreatureBloodLustFull;
				spriteCounterEmpty = spriteAndColorData.bigCreatureBloodLustEmpty;
				spriteCounterCount = cardServerDataVo.bloodlust;
			} 


			if (cardServerDataVo.type == "ARTIFACT")
			{
				spriteCounterFull = spriteAndColorData.bigArtifactDecayCounterFull;
				spriteCounterEmpty = spriteAndColorData.bigArtifactDecayCounterEmpty;
				spriteCounterCount = cardServerDataVo.decayCounter;
			}

			if (spriteCounterFull != null)
			{
				bigCardViewBindings.spriteCounter1.spriteName = spriteCounterFull;
				bigCardViewBindings.spriteCounter2.spriteName = spriteCounterFull;
				bigCardViewBindings.spriteCounter3.spriteName = spriteCounterFull;
				bigCardViewBindings.spriteCounter4.spriteName = spriteCounterFull;
				bigCardViewBindings.spriteCounter5.spriteName = spriteCounterFull;
				
				bigCardViewBindings.spriteEmptyCounter1.spriteName = spriteCounterEmpty;
				bigCardViewBindings.spriteEmptyCounter2.spriteName = spriteCounterEmpty;
				bigCardViewBindings.spriteEmptyCounter3.spriteName = spriteCounterEmpty;
				bigCardViewBindings.spriteEmptyCounter4.spriteName = spriteCounterEmpty;
				bigCardViewBindings.spriteEmptyCounter5.spriteName = spriteCounterEmpty;

				// The counters start full at the server maximum, as on the small card.
				UpdateCounterIconsIntern(bigCardViewBindings, spriteCounterCount, spriteCounterCount, true);
			} else {
				UpdateCounterIconsIntern(bigCardViewBindings, 0, 0, true);
			}
			
			// Big Card type icon
			if (cardServerDataVo.type != "CREATURE") {
				bigCardViewBindings.spriteCardType.spriteName = spriteAndColorData.bigCardTypeIconDict[cardServerDataVo.type];
			} else {
				bigCardViewBindings.spriteCardType.spriteName = spriteAndColorData.bigCreatureTypeDict[cardServerDataVo.creatureType];
			}
			
			if(cardServerDataVo.level>0){
				// Unlike the small card, the level sprite is shown whenever the server level is
				// positive, with no showLevel switch.
				if(cardServerDataVo.level==1){
					bigCardViewBindings.spriteLevel.spriteName = "level_1";
				}else if(cardServerDataVo.level==2){
					bigCardViewBindings.spriteLevel.spriteName = "level_2";
				}else if(cardServerDataVo.level==3){
					bigCardViewBindings.spriteLevel.spriteName = "level_3";
				}
				NGUITools.SetActive(bigCardViewBindings.spriteLevel.gameObject,true);
			}else{
				NGUITools.SetActive(bigCardViewBindings.spriteLevel.gameObject,false);
			}
			
			
			// Proc spheres and circles
			bigCardViewBindings.spriteProc1.enabled = cardServerDataVo.procCount >= 1;
			bigCardViewBindings.spriteProc2.enabled = cardServerDataVo.procCount >= 2;
			bigCardViewBindings.spriteProc3.enabled = cardServerDataVo.procCount >= 3;
			
			// Update proc frame state
			bigCardViewBindings.spriteProcFrame1.enabled = cardServerDataVo.procCount >= 1;
			bigCardViewBindings.spriteProcFrame2.enabled = cardServerDataVo.procCount >= 2;
			bigCardViewBindings.spriteProcFrame3.enabled = cardServerDataVo.procCount >= 3;
			
			// Proc labels containers
			bigCardViewBindings.labelProc1.enabled = cardServerDataVo.procCount >= 1;
			bigCardViewBindings.labelProc2.enabled = cardServerDataVo.procCount >= 2;
			bigCardViewBindings.labelProc3.enabled = cardServerDataVo.procCount >= 3;
			
			// Finally update the images and colors
			UpdateProcStateIntern(bigCardViewBindings.spriteProc1, cardServerDataVo.imageUrlProc1, cardServerDataVo.imageUrlGreyProc1, false);
			UpdateProcStateIntern(bigCardViewBindings.spriteProc2, cardServerDataVo.imageUrlProc2, cardServerDataVo.imageUrlGreyProc2, false);		
			UpdateProcStateIntern(bigCardViewBindings.spriteProc3, cardServerDataVo.imageUrlProc3, cardServerDataVo.imageUrlGreyProc3, false);
			
			// Texts within the proc spheres
			if (bigCardViewBindings.labelProc1.enabled)
				bigCardViewBindings.labelProc1.text = FormatProcString(cardServerDataVo.textProc1);
			
			// Each proc label receives its text only when procCount enabled it, with bold tags
			// removed.
			if (bigCardViewBindings.labelProc2.enabled)
				bigCardViewBindings.labelProc2.text = FormatProcString(cardServerDataVo.textProc2);
			
			if (bigCardViewBindings.labelProc3.enabled)
				bigCardViewBindings.labelProc3.text = FormatProcString(cardServerDataVo.textProc3);
			
			if (cardServerDataVo.type == "CREATURE") {
				// The creature type text or the general type text is shown upper-cased.
				bigCardViewBindings.labelCardType.text = cardServerDataVo.textCreatureType.ToUpper();
			} else {
				bigCardViewBindings.labelCardType.text = cardServerDataVo.textType.ToUpper();
			}
			
			// Rarity icon and card type in the container
			if (GetCardServerDataVo().imageUrlSetIcon != string.Empty) {
				// A non-empty set icon name is used as the sprite name after removing ".png", so
				// "setA.png" becomes "setA".
				bigCardViewBindings.spriteRarityIcon.enabled = true;
				string itemImageName = GetCardServerDataVo().imageUrlSetIcon.Replace(".png", string.Empty);
				bigCardViewBindings.spriteRarityIcon.spriteName = itemImageName;
			} else {
				bigCardViewBindings.spriteRarityIcon.enabled = true;
			}
			
			// The rarity background is looked up by the server rarity value.
			bigCardViewBindings.spriteRarity.spriteName = spriteAndColorData.bigCardRarityBackgroundDict[cardServerDataVo.rarity];
			bigCardViewBindings.labelSetNumbers.text = cardServerDataVo.textSetIndexNumber;
		}
		
		/// <summary>
		/// Runs at most once until DisposeMeshes resets the flag. Each existing mesh requests its
		/// own image from the items bundle path and registers this object as a user of the texture.
		/// The request is tagged with a mesh-type string that OnTextureLoadComplete uses to choose
		/// the target widget.
		/// </summary>
		public void LoadContentTexture()
		{
			if (textureContentLoaded)
				return;
			
			// Start retrieving one by one
			textureContentLoaded = true;
			
			// The small and big loads use different image names, imageUrlSmall and imageUrl.
			if (smallCardGameObject != null)
				textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath()+"/items", cardServerDataVo.imageUrlSmall, this, "SMALL_CARD_2D_GUI_LAYER", null, OnTextureLoadComplete);
			
			if (bigCardGameObject != null)
				textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath()+"/items", cardServerDataVo.imageUrl, this, "BIG_CARD_2D_GUI_LAYER", null, OnTextureLoadComplete);
		}
		
		/// <summary>
		/// The texture may arrive after DisposeMeshes has nulled the bindings, so each branch
		/// checks the bindings and the widget before writing. A null texture changes nothing.
		/// </summary>
		protected void OnTextureLoadComplete(Texture2D loadedTexture, string imageName, string requestIdString, System.Object requestIdObject)
		{
			// Since the texture arrives with some delay we need to test if the mesh
			// is already disposed - otherwise later operations on the mesh will
			// fail with access errors
			if(loadedTexture!=null){
				if (requestIdString == "SMALL_CARD_2D_GUI_LAYER" && smallCardViewBindings!=null && smallCardViewBindings.textureContent!=null)
					UpdateContentTextureIntern(smallCardViewBindings.textureContent, loadedTexture);
				if (requestIdString == "BIG_CARD_2D_GUI_LAYER" && bigCardViewBindings!=null && bigCardViewBindings.textureContent!=null)
					UpdateContentTextureIntern(bigCardViewBindings.textureContent, loadedTexture);
			}
		}
		
		/// <summary>
		/// Removes only the exact upper-case tags &lt;B&gt; and &lt;/B&gt;; e.g. "Deal
		/// &lt;B&gt;3&lt;/B&gt;" becomes "Deal 3".
		/// </summary>
		protected string FormatProcString(string procText)
		{
			string newProcString = procText.Replace("<B>", string.Empty).Replace("</B>", string.Empty);
			
			return newProcString;
		}
		
		protected void UpdateContentTextureIntern(UITexture uiTextureContent, Texture2D textureData)
		{
			// Update the texture and mask the content as it can be either standard card material which gets applied to it, too, or the card placeholder
			if (textureData == null) {
				// A null texture hides the widget as well as clearing it.
				uiTextureContent.enabled = false;
				uiTextureContent.mainTexture = null;
			} else {
				uiTextureContent.enabled = true;
				uiTextureContent.mainTexture = textureData;
			}
		}
		
		/// <summary>
		/// Leaves the sprite unchanged when it is disabled or when the normal image name is null or
		/// empty. The grey image is used only when greyProc is set and the grey name is non-empty.
		/// The last four characters are dropped, so "burn.png" becomes "burn".
		/// </summary>
		protected void UpdateProcStateIntern(UISprite currentProcSprite, string imageUrlProc, string imageUrlGreyPro, bool greyProc) {
			if (!currentProcSprite.enabled)
				return;
			if (imageUrlProc == null || imageUrlProc == string.Empty)
				return;
			
			if (!greyProc || imageUrlGreyPro == string.Empty)
				currentProcSprite.spriteName = imageUrlProc.Substring(0, imageUrlProc.Length - 4);
			else
				currentProcSprite.spriteName = imageUrlGreyPro.Substring(0, imageUrlGreyPro.Length - 4);
		}
		
		/// <summary>
		/// Coroutines are hosted on the content texture component, so they live only as long as
		/// that component's game object. The small card is checked first.
		/// </summary>
		protected MonoBehaviour GetMonoBehaviourObject() {
			if (smallCardGameObject != null)
				return smallCardViewBindings.textureContent;
			else
				return bigCardViewBindings.textureContent;
		}
		
		/// <summary>
		/// Starts the delayed change at once; the value lands after delay seconds unless it has
		/// been superseded by then.
		/// </summary>
		public void UpdateHealthDelayed(int value, float delay) {
			GetMonoBehaviourObject().StartCoroutine(UpdateHealthDelayedIntern(value, delay));
		}
		
		/// <summary>
		/// If health already equals value, nothing is scheduled and an earlier pending change is
		/// not cancelled. For example, with health 5, a delayed change to 3 followed by a delayed
		/// change to 5 still ends at 3.
		/// </summary>
		protected IEnumerator UpdateHealthDelayedIntern(int value, float delay) {
			if (health != value) {
				var localHealthDelayedChangeMarker = new System.Object();
				healthDelayedChangeMarker = localHealthDelayedChangeMarker;
				
				yield return new WaitForSeconds(delay);
				
				// A later delayed call or a direct health assignment has replaced or cleared the
				// marker, and then this change is dropped.
				if (localHealthDelayedChangeMarker == healthDelayedChangeMarker)
					health = value;
			}
		}
		
		/// <summary>
		/// Same scheme as UpdateHealthDelayed, applied to baseDamage.
		/// </summary>
		public void UpdateBaseDamageDelayed(int value, float delay) {
			GetMonoBehaviourObject().StartCoroutine(UpdateBaseDamageDelayedIntern(value, delay));
		}
		
		protected IEnumerator UpdateBaseDamageDelayedIntern(int value, float delay) {
			// Same marker check as the health coroutine, with its own marker.
			if (baseDamage != value) {
				var localBaseDamageDelayedChangeMarker = new System.Object();
				baseDamageDelayedChangeMarker = localBaseDamageDelayedChangeMarker;
				
				yield return new WaitForSeconds(delay);
				
				if (localBaseDamageDelayedChangeMarker == baseDamageDelayedChangeMarker)
					baseDamage = value;
			}			
		}
		
		/// <summary>
		/// Uses the counter marker that decayCounter also clears.
		/// </summary>
		public void UpdateBloodLustDelayed(int value, float delay) {
			GetMonoBehaviourObject().StartCoroutine(UpdateBloodLustDelayedIntern(value, delay));
		}
		
		protected IEnumerator UpdateBloodLustDelayedIntern(int value, float delay) {
			// Same marker check as the health coroutine; the final assignment goes through the
			// bloodLust setter, so the background is rechecked as well.
			if (bloodLust != value) {
				var localCounterDelayedChangeMarker = new System.Object();
				counterDelayedChangeMarker = localCounterDelayedChangeMarker;

				yield return new WaitForSeconds(delay);
				
				if (localCounterDelayedChangeMarker == counterDelayedChangeMarker)
					bloodLust = value;
			}			
		}
		
		/// <summary>
		/// Lays out and lights five counter slots: empty rings show the first maxCounterValue slots
		/// and full icons the first currentCounterValue, so 2 of 4 shows four rings with two lit.
		/// Null bindings are ignored. bigCardViewBindings is passed here too, so
		/// BigCardViewBindings is a SmallCardViewBindings.
		/// </summary>
		protected void UpdateCounterIconsIntern(SmallCardViewBindings currentViewBindings, int currentCounterValue, int maxCounterValue, bool updatePositions) {
			if (currentViewBindings == null)
				return;
			
			if (updatePositions) {
				// The delta between the balls
				var baseX = -44.0f + ((5 - maxCounterValue) * 11.5f);
				
				// Slots are 22 apart, and the start moves right by 11.5 for each slot below five.
				// A maximum of 3 gives x -21, 1 and 23; a maximum of 5 gives -44 to 44. Only x
				// changes, while y and z come from the first empty ring.
				Vector3 position = currentViewBindings.spriteEmptyCounter1.transform.localPosition;
				position.x = baseX;
				currentViewBindings.spriteEmptyCounter1.transform.localPosition = position;
				// Each full icon shares its ring's position, so a lit counter covers its empty
				// ring.
				currentViewBindings.spriteCounter1.transform.localPosition = position;
				
				position.x = baseX + 22f;
				currentViewBindings.spriteEmptyCounter2.transform.localPosition = position;
				currentViewBindings.spriteCounter2.transform.localPosition = position;
				
				position.x = baseX + (2 * 22f);
				currentViewBindings.spriteEmptyCounter3.transform.localPosition = position;
				currentViewBindings.spriteCounter3.transform.localPosition = position;
				
				position.x = baseX + (3 * 22f);
				currentViewBindings.spriteEmptyCounter4.transform.localPosition = position;
				currentViewBindings.spriteCounter4.transform.localPosition = position;
				
				position.x = baseX +  (4 * 22f); 
				currentViewBindings.spriteEmptyCounter5.transform.localPosition = position;
				currentViewBindings.spriteCounter5.transform.localPosition = position;
			}
			
			// Enable ring counter
			currentViewBindings.spriteEmptyCounter1.enabled = maxCounterValue >= 1; 
			currentViewBindings.spriteEmptyCounter2.enabled = maxCounterValue >= 2;
			currentViewBindings.spriteEmptyCounter3.enabled = maxCounterValue >= 3;
			currentViewBindings.spriteEmptyCounter4.enabled = maxCounterValue >= 4;
			currentViewBindings.spriteEmptyCounter5.enabled = maxCounterValue >= 5;
			
			// Lit up destroyed ones
			currentViewBindings.spriteCounter1.enabled = currentCounterValue >= 1;
			currentViewBindings.spriteCounter2.enabled = currentCounterValue >= 2;
			currentViewBindings.spriteCounter3.enabled = currentCounterValue >= 3;
			currentViewBindings.spriteCounter4.enabled = currentCounterValue >= 4;
			currentViewBindings.spriteCounter5.enabled = currentCounterValue >= 5;
		}

		public float bigAlpha
		{
			get {
				// The getter reports the content texture alpha, or 1 without a big card.
				if(bigCardViewBindings==null) return 1;
				return bigCardViewBindings.textureContent.alpha;
			}
			set { 
				if (bigCardGameObject == null)
					return;
				
				// Only active UIRects are found, so widgets that are inactive now keep their old
				// alpha.
				var allRects = bigCardGameObject.GetComponentsInChildren<UIRect>();

				foreach (var rect in allRects)
					rect.alpha = value;
			}
		}
		
		public float smallAlpha
		{
			get { 
				// The getter reports the content texture alpha, or 1 without a small card.
				if(smallCardViewBindings==null) return 1;
				return smallCardViewBindings.textureContent.alpha;
			}
			set { 
				if (smallCardGameObject == null)
					return;
				
				// In 3D mode the search starts at the wrapper, so the animation root's widgets are
				// faded too.
				var allRects = smallCardGameObject.GetComponentsInChildren<UIRect>();

				foreach (var rect in allRects)
					rect.alpha = value;
			}
		}
		
		/// <summary>
		/// The small path clears the widget references on the bindings and destroys the root. It
		/// returns the texture use reference under the small image name and drops the loader, the
		/// overlay references and the server data. A second call finds both roots null and only
		/// resets textureContentLoaded.
		/// </summary>
		public void DisposeMeshes()
		{
			if (smallCardGameObject != null)
			{
				// Do the most important free-up's
				smallCardViewBindings.cardMeshVo = null;
				smallCardViewBindings.labelBaseDamage = null;
				smallCardViewBindings.labelHealth = null;
				smallCardViewBindings.labelQuantity = null;
				smallCardViewBindings.labelQuantityDesktop = null;
				
				smallCardViewBindings.spriteAmorSlot = null;
				smallCardViewBindings.spriteBaseDamageType = null;
				smallCardViewBindings.spriteCardType = null;
				smallCardViewBindings.spriteHeadline = null;
				smallCardViewBindings.spriteHealth = null;
				smallCardViewBindings.spriteProc1 = null;
				smallCardViewBindings.spriteProc2 = null;
				smallCardViewBindings.spriteProc3 = null;
				smallCardViewBindings.spriteProcFrame1 = null;
				smallCardViewBindings.spriteProcFrame2 = null;
				smallCardViewBindings.spriteProcFrame3 = null;
				smallCardViewBindings.spriteWeaponSlot = null;
				
				smallCardViewBindings.spriteCounter1 = null;
				smallCardViewBindings.spriteCounter2 = null;
				smallCardViewBindings.spriteCounter3 = null;
				smallCardViewBindings.spriteCounter4 = null;
				smallCardViewBindings.spriteCounter5 = null;
				
				smallCardViewBindings.spriteEmptyCounter1 = null;
				smallCardViewBindings.spriteEmptyCounter2 = null;
				smallCardViewBindings.spriteEmptyCounter3 = null;
				smallCardViewBindings.spriteEmptyCounter4 = null;
				smallCardViewBindings.spriteEmptyCounter5 = null;

				smallCardViewBindings.spriteBackside = null;
				
				smallCardViewBindings.textureContent = null;
				
				smallCardViewBindings.meshCubeDepthWriter = null;
				
				// In 3D mode this is the wrapper, so the animation root, the card and any overlays
				// go with it.
				NGUITools.Destroy(smallCardGameObject);
				smallCardGameObject = null;
				smallCardInnerGameObject = null;
				smallCardViewBindings = null;
				
				// Only a started load registered a use reference, so only then is it removed, with
				// the same image name and owner that LoadContentTexture used.
				if (textureContentLoaded)
					textureLoader.RemoveUseReference(cardServerDataVo.imageUrlSmall, this);
				
				textureLoader = null;
				
				activeCardMarkerGameObject = null;
				overlayStunGameObject = null;
				overlayConfuseGameObject = null;
				overlayDisabledGameObject = null;
				overlayDeactivedProcGameObject = null;
				
				cardServerDataVo = null;
			}
			
			if (bigCardGameObject != null)
			{
				// Destroying the big root takes all of its widgets with it.
				NGUITools.Destroy(bigCardGameObject);
				bigCardGameObject = null;
				bigCardViewBindings.cardMeshVo = null;
				bigCardViewBindings = null;
				
				if (textureContentLoaded)
					textureLoader.RemoveUseReference(cardServerDataVo.imageUrl, this);
			}
			
			// Reset so that LoadContentTexture can run again.
			textureContentLoaded = false;
		}
		
		protected CachedTextureLoader textureLoader;
		protected bool textureContentLoaded;
		public ShopCardDataVo shopCardDataVo;
		protected bool brightColorScheme;

		public void AddStun(bool withAnimation) {
			// At most one stun overlay exists on the inner card object; repeated calls keep the
			// first.
			if (overlayStunGameObject == null) {
				overlayStunGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabOverlayStun);
			}
		}
		
		public void AddConfuse(bool withAnimation) {
			// At most one confuse overlay exists; repeated calls keep the first.
			if (overlayConfuseGameObject == null) {
				overlayConfuseGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabOverlayConfuse);
			}
		}
		
		public void AddDeactivatedProc(bool withAnimation) {
			if (overlayDeactivedProcGameObject == null) {
				// At most one blackout overlay exists, added under the inner card object.
				overlayDeactivedProcGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabOverlayDeactivedProc);
				
				if (withAnimation) {
					// The overlay starts fully transparent, and HOTween raises its alpha to 0.8
					// over 0.8 seconds at a linear pace.
					UIWidget overlayWidget = overlayDeactivedProcGameObject.GetComponent<UIWidget>();
					overlayWidget.alpha = 0;
					HOTween.To(overlayWidget, 0.8f, new TweenParms().Prop("alpha", 0.8f).Ease(EaseType.Linear));
					
				}
			}
		}
		
		public void AddDisabled(bool withAnimation) {
			if (overlayDisabledGameObject == null) {
				// At most one disabled overlay exists; repeated calls keep the first.
				overlayDisabledGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabOverlayDisabled);
			}
		}
		
		public void AddActiveMarker(bool handCardMouseOverEffect) {
			if (activeCardMarkerGameObject == null) {
				activeCardMarkerGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabActiveCardMarker);
				// The marker is scaled to 0.77 on all axes. Its first Animator plays at the
				// inverse of the global animation speed scale, so a scale of 2 gives speed 0.5.
				activeCardMarkerGameObject.transform.localScale = new Vector3(0.77f, 0.77f, 0.77f);
				
				Animator[] animations = activeCardMarkerGameObject.GetComponentsInChildren<Animator>(true);
				if (animations != null && animations.Length > 0) {
					animations[0].speed = 1.0f / GlobalAppSettings.animationSpeedScale;
				}
			}
		}
		
		public void RemoveStun() {
			// Only when a stun overlay exists is it destroyed. A one-shot remove-stun effect is
			// then added, which Unity destroys after 2 seconds.
			if (overlayStunGameObject != null) {
				Object.Destroy(overlayStunGameObject);
				overlayStunGameObject = null;
				
				// Play the remove stun effect and let it clean up itself
				GameObject overlayRemoveStunGameObject = NGUITools.AddChild(smallCardInnerGameObject, prefabOverlayRemoveStun);
				Object.Destroy(overlayRemoveStunGameObject, 2f);
			}
		}
		
		public void RemoveConfuse() {
			// Each Remove method does nothing when its overlay is absent and nulls the reference,
			// so a later Add creates a fresh one.
			if (overlayConfuseGameObject != null) {
				Object.Destroy(overlayConfuseGameObject);
				overlayConfuseGameObject = null;
			}
		}
		
		public void RemoveDeactivatedProcs() {
			if (overlayDeactivedProcGameObject != null) {
				Object.Destroy(overlayDeactivedProcGameObject);
				overlayDeactivedProcGameObject = null;
			}
		}
		
		public void RemoveDisabled() {
			if (overlayDisabledGameObject != null) {
				Object.Destroy(overlayDisabledGameObject);
				overlayDisabledGameObject = null;
			}
		}
		
		public void RemoveActiveCardMarker() {
			if (activeCardMarkerGameObject != null) {
				Object.Destroy(activeCardMarkerGameObject);
				activeCardMarkerGameObject = null;
			}
		}
	}
}
