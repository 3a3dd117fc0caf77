/*
 * Holds the bundle names shared by all platforms and builds three lists from them: every bundle,
 * those always used, and special resources. It also supplies expected texture sizes, a map from
 * bundle name to versioned file name, and a map from bundle name to reference atlas. The
 * constructor fills the lists through virtual Init methods. Platform subclasses override these,
 * call base first and then append with GetCombinedArray, so base names always come first. The
 * resource managers read bundleNames and the file name map to decide which file to load for each
 * bundle.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dorrefen
{ 
	public class SharedBundleNames
	{
        public const string LOCALIZATION_ALWAYS_USED = "Localization";
        public const string SMALL_CARD_ATLAS_ALWAYS_USED = "DorrefenSmallCard";
        public const string BIG_CARD_ATLAS_ALWAYS_USED = "DorrefenBigCard";
        public const string PROCS_ON_CARD_ATLAS_ALWAYS_USED = "DorrefenProcs";
        public const string GUI_ATLAS_ALWAYS_USED = "DorrefenGUIAtlas";

        public const string DECKEDITOR_ATLAS = "DeckEditorAtlas";
        public const string SHOP_ATLAS = "ShopAtlas";
        public const string REWARD_SCREEN_ATLAS = "RewardScreenAtlas";
        public const string GUILD_ATLAS = "GuildAtlas";
        public const string PVP_ATLAS = "PvpAtlas";
        public const string QUEST_ATLAS = "QuestAtlas";
        public const string SETTINGS_ATLAS = "SettingsAtlas";
        public const string TUTORIAL_ATLAS = "TutorialAtlas";
        public const string BATTLE_SCREEN_ATLAS = "BattleScreenAtlas";

        public const string GUILD_BACKGROUND_ATLAS = "GuildBgAtlas";
        public const string QUEST_AND_REWARD_BACKGROUND_ATLAS = "QuestAndRewardBgAtlas";
        public const string DECK_EDITOR_BACKGROUND_ATLAS = "DeckEditorBgAtlas";
        public const string DECK_EDITOR_TWO_AND_SHOP_BACKGROUND_ATLAS = "DeckEditorTwoAndShopBgAtlas";
        public const string PVP_AND_RANK_BACKGROUND_ATLAS = "PvpAndRankBgAtlas";

        public const string GLOBAL_SOUND_LIST_ALWAYS_USED = "GlobalSoundList";



        /// <summary>
        /// Filled once by the constructor and exposed read-only through the properties below; the
        /// arrays themselves are returned, not copies.
        /// </summary>
        protected string[] _alwaysUsedBundleNames;
        protected string[] _bundleNames;
        protected string[] _specialRessourceNames;

        /// <summary>
        /// Covers only the five background atlases; any other name has no entry.
        /// </summary>
        protected Dictionary<string, TextureSize> exspectedTextureSize;

        /// <summary>
        /// Read from GlobalAppSettings in the constructor and appended to every file name this
        /// instance builds.
        /// </summary>
        protected string platform;

        /// <summary>
        /// The virtual Init calls run here, before any subclass constructor body. Subclass
        /// overrides must therefore rely only on base state and their own constants.
        /// </summary>
        public SharedBundleNames ()
		{
            platform = GlobalAppSettings.GetTechnicalPlatformString ();
            InitAlwaysUsedBundles ();
            InitBundleList();
            InitSpecialRessourcesList ();
            InitExspectedTextureSizes();
		}

        public string[] bundleNames
        {
            get
            {
                return _bundleNames;
            }
        }

        public string[] alwaysUsedBundleNames
        {
            get
            {
                return _alwaysUsedBundleNames;
            }
        }

        public string[] specialRessourceNames
        {
            get
            {
                return _specialRessourceNames;
            }
        }

        /// <summary>
        /// Returns null for any name without an entry, for example "ShopAtlas", so callers must
        /// handle a missing size.
        /// </summary>
        public TextureSize GetExspectedTextureSize(string bundleName)
        {
            if (exspectedTextureSize.ContainsKey(bundleName)){
                return exspectedTextureSize[bundleName];
            }else{
                return null;
            }

        }


		/// <summary>
		/// Returns a new array with array2 after array1. array1 must not be null, which is why each
		/// override calls its base Init before combining.
		/// </summary>
		protected string[] GetCombinedArray(string[] array1, string[] array2)
		{
			return array1.Concat (array2).ToArray ();
		}

        /// <summary>
        /// Six bundles. Localization and GlobalSoundList are listed here but have no reference
        /// atlas entry.
        /// </summary>
        protected virtual void InitAlwaysUsedBundles()
        {
            _alwaysUsedBundleNames = new string[] { LOCALIZATION_ALWAYS_USED, GLOBAL_SOUND_LIST_ALWAYS_USED,
                SMALL_CARD_ATLAS_ALWAYS_USED, BIG_CARD_ATLAS_ALWAYS_USED,
                PROCS_ON_CARD_ATLAS_ALWAYS_USED, GUI_ATLAS_ALWAYS_USED };
        }

        protected virtual void InitSpecialRessourcesList()
        {
            _specialRessourceNames = new string[] { GLOBAL_SOUND_LIST_ALWAYS_USED };
        }

		/// <summary>
		/// Twenty names. Each of them also gets an entry in GetBundleNameToVersionFileNameDict, so
		/// lookups by any listed name find a file name.
		/// </summary>
		protected virtual void InitBundleList ()
		{
            _bundleNames = new string[]
            {
                LOCALIZATION_ALWAYS_USED,
                SMALL_CARD_ATLAS_ALWAYS_USED,
                BIG_CARD_ATLAS_ALWAYS_USED,
                PROCS_ON_CARD_ATLAS_ALWAYS_USED,
                GUI_ATLAS_ALWAYS_USED,
                GLOBAL_SOUND_LIST_ALWAYS_USED,
                SETTINGS_ATLAS,
                DECKEDITOR_ATLAS,
                SHOP_ATLAS,
                REWARD_SCREEN_ATLAS,
                GUILD_ATLAS,
                PVP_ATLAS,
                QUEST_ATLAS,
                BATTLE_SCREEN_ATLAS,
                TUTORIAL_ATLAS,
                GUILD_BACKGROUND_ATLAS,
                QUEST_AND_REWARD_BACKGROUND_ATLAS,
                DECK_EDITOR_BACKGROUND_ATLAS,
                DECK_EDITOR_TWO_AND_SHOP_BACKGROUND_ATLAS,
                PVP_AND_RANK_BACKGROUND_ATLAS
            };
		}

        /// <summary>
        /// The quest and reward background atlas is expected at 4096 by 4096; the other four
        /// backgrounds are expected at 2048 by 2048.
        /// </summary>
        public virtual void InitExspectedTextureSizes()
        {
            exspectedTextureSize = new Dictionary<string, TextureSize>();
            exspectedTextureSize.Add(QUEST_AND_REWARD_BACKGROUND_ATLAS,new TextureSize(4096,4096));
            exspectedTextureSize.Add(DECK_EDITOR_BACKGROUND_ATLAS,new TextureSize(2048,2048));
            exspectedTextureSize.Add(DECK_EDITOR_TWO_AND_SHOP_BACKGROUND_ATLAS,new TextureSize(2048,2048));
            exspectedTextureSize.Add(PVP_AND_RANK_BACKGROUND_ATLAS,new TextureSize(2048,2048));
            exspectedTextureSize.Add(GUILD_BACKGROUND_ATLAS,new TextureSize(2048,2048));
        }

		/// <summary>
		/// Localization takes localizationMessageVersion, the procs atlas takes procAtlasVersion
		/// and all other bundles take otherBundlesVersion. With a null versionVo every number is
		/// empty, giving names like "Localization_&lt;platform&gt;.unity3d", which is the form
		/// local loading uses.
		/// </summary>
		public virtual Dictionary<string, string> GetBundleNameToVersionFileNameDict(MobileAppVersionVo versionVo = null)
		{
			string localeVersionString = string.Empty;
			string procVersionString = string.Empty;
            string otherBundlesVersion = string.Empty;
            if (versionVo != null) {
				localeVersionString = versionVo.localizationMessageVersion.ToString ();
				procVersionString = versionVo.procAtlasVersion.ToString ();
                otherBundlesVersion = versionVo.otherBundlesVersion.ToString ();
			}

			Dictionary<string, string> resultDict = new CustomDictionary<string, string> ();
			AddFileNameToDictionary (resultDict, LOCALIZATION_ALWAYS_USED, localeVersionString);
			AddFileNameToDictionary (resultDict, PROCS_ON_CARD_ATLAS_ALWAYS_USED, procVersionString);

            AddFileNameToDictionary (resultDict, GLOBAL_SOUND_LIST_ALWAYS_USED, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, SMALL_CARD_ATLAS_ALWAYS_USED, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, BIG_CARD_ATLAS_ALWAYS_USED, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, GUI_ATLAS_ALWAYS_USED, otherBundlesVersion);

            AddFileNameToDictionary (resultDict, DECKEDITOR_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, SHOP_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, REWARD_SCREEN_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, SETTINGS_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, GUILD_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, PVP_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, QUEST_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, BATTLE_SCREEN_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, TUTORIAL_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, GUILD_BACKGROUND_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, QUEST_AND_REWARD_BACKGROUND_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, DECK_EDITOR_BACKGROUND_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, DECK_EDITOR_TWO_AND_SHOP_BACKGROUND_ATLAS, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, PVP_AND_RANK_BACKGROUND_ATLAS, otherBundlesVersion);

			return resultDict;
		}

		/// <summary>
		/// Each entry ends with the platform suffix read once in the constructor.
		/// </summary>
		protected void AddFileNameToDictionary(Dictionary<string, string> fileNameDict, string bundleName, string versionNumber)
		{
			// Version and name are joined directly, so "DorrefenProcs" at version 12 becomes
			// "DorrefenProcs12_<platform>.unity3d". Assigning by indexer lets a later call
			// overwrite an earlier one.
			fileNameDict [bundleName] = bundleName + versionNumber + "_" + platform + ".unity3d";
		}


        /// <summary>
        /// Maps the fifteen atlas bundles to their reference atlases. Localization and
        /// GlobalSoundList are not atlases and get no entry, so callers must handle names that are
        /// absent.
        /// </summary>
        public virtual Dictionary<string,UIAtlas> GetBundleNameToRefAtlasDict(ReferenceAtlasBindings referenceAtlasBindings)
        {
            Dictionary<string,UIAtlas> resultDict = new Dictionary<string, UIAtlas> ();
            resultDict[SMALL_CARD_ATLAS_ALWAYS_USED] = referenceAtlasBindings.atlasDorrefenSmallCardReference;
            resultDict[BIG_CARD_ATLAS_ALWAYS_USED] = referenceAtlasBindings.atlasDorrefenBigCardReference;
            resultDict[PROCS_ON_CARD_ATLAS_ALWAYS_USED] = referenceAtlasBindings.atlasDorrefenProcsReference;
            resultDict[GUI_ATLAS_ALWAYS_USED] = referenceAtlasBindings.atlasDorrefenGUIReference;

            resultDict[BATTLE_SCREEN_ATLAS] = referenceAtlasBindings.atlasBattleScreenReference;
            resultDict[DECKEDITOR_ATLAS] = referenceAtlasBindings.atlasDeckEditorReference;
            resultDict[SHOP_ATLAS] = referenceAtlasBindings.atlasShopReference;
            resultDict[REWARD_SCREEN_ATLAS] = referenceAtlasBindings.atlasRewardReference;
            resultDict[GUILD_ATLAS] = referenceAtlasBindings.atlasGuildReference;
            resultDict[PVP_ATLAS] = referenceAtlasBindings.atlasPvpReference;
            resultDict[QUEST_ATLAS] = referenceAtlasBindings.atlasQuestReference;
            resultDict[SETTINGS_ATLAS] = referenceAtlasBindings.atlasSettingsReference;
            resultDict[TUTORIAL_ATLAS] = referenceAtlasBindings.atlasTutorialReference;

            resultDict[GUILD_BACKGROUND_ATLAS] = referenceAtlasBindings.atlasGuildBgReference;
            resultDict[QUEST_AND_REWARD_BACKGROUND_ATLAS] = referenceAtlasBindings.atlasQuestAndRewardBgReference;
            resultDict[DECK_EDITOR_BACKGROUND_ATLAS] = referenceAtlasBindings.atlasDeckEditorBgReference;
            resultDict[DECK_EDITOR_TWO_AND_SHOP_BACKGROUND_ATLAS] = referenceAtlasBindings.atlasDeckEditorTwoAndShopBgReference;
            resultDict[PVP_AND_RANK_BACKGROUND_ATLAS] = referenceAtlasBindings.atlasPvpAndRankkBgReference;

            return resultDict;
        }


	}
}
