using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Unity builds only include assets that a scene references or that sit under a Resources
    /// folder. Clearing any of these fields in the scene can drop that atlas from the build.
    /// </summary>
    public class ReferenceAtlasBindings : MonoBehaviour
    {
        public UIAtlas atlasEmptyRealAtlas;
        public UIAtlas atlasDeckEditorReference;
        public UIAtlas atlasGuildReference;
        public UIAtlas atlasDorrefenBigCardReference;
        public UIAtlas atlasDorrefenGUIReference;
        public UIAtlas atlasDorrefenProcsReference;
        public UIAtlas atlasDorrefenSmallCardReference;

        // The rest of them are for build settings to keep the assets that are not in the resources folder and are being
        // Referenced from the scene
        // Trash Folder Atlases
        public UIAtlas atlasSettingsReference;
        public UIAtlas atlasPvpReference;
        public UIAtlas atlasQuestReference;
        public UIAtlas atlasRewardReference;
        public UIAtlas atlasShopReference;

        // Other ones
        public UIAtlas atlasBattleScreenReference;
        public UIAtlas atlasDesktopReference;
        public UIAtlas atlasTutorialReference;

        // BG Atlases
        public UIAtlas atlasGuildBgReference;
        public UIAtlas atlasQuestAndRewardBgReference;
        public UIAtlas atlasDeckEditorBgReference;
        public UIAtlas atlasDeckEditorTwoAndShopBgReference;
        public UIAtlas atlasPvpAndRankkBgReference;

        private void Awake()
        {

        }
    }
}
