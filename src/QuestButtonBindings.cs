/*
 * Sets up one quest button from a QuestDataVo and manages its texture and hover effects.
 * SetQuestData picks the normal, epic or raid visuals, shows level pips, lock state and progress,
 * chooses the particle system that hover will show, and requests the quest image from a shared
 * CachedTextureLoader with this component as a user. NGUI calls OnHover and OnPress on pointer
 * events to toggle those particles, and DisposeTextureAndGameObject releases the texture reference
 * and destroys the parent object.
 */
using UnityEngine;

namespace Dorrefen
{
    public class QuestButtonBindings : MonoBehaviour
    {
        public QuestDataVo questData;
        public GameObject outerContainer;
        public UITexture textureQuestImage;
        public UISprite spriteQuestLockedIcon;
        public UISprite spriteNormalQuestBase;
        public UISprite spriteNormalQuestProgressRing;
        public UISprite spriteNormalQuestLevel1;
        public UISprite spriteNormalQuestLevel2;
        public UISprite spriteNormalQuestLevel3;
        public GameObject particleSystemNormalQuestBlue;
        public UISprite spriteEpicQuestBase;
        public UISprite spriteEpicQuestProgressRing;
        public GameObject particleSystemEpicQuestRed;
        public UISprite spriteRaidQuestBase;
        public UISprite spriteRaidQuestProgressRing;
        public GameObject particleSystemRaidQuestPurple;

        protected CachedTextureLoader textureLoader;

        protected GameObject currentParticleSystem;

        protected string imageName;

        /// <summary>
        /// Clearing textureLoader makes a second call skip the release; the parent object is
        /// destroyed, not this one, and this button goes with it.
        /// </summary>
        public void DisposeTextureAndGameObject()
        {
            if(textureLoader != null)
            {
                textureLoader.RemoveUseReference(imageName, this);

                textureLoader = null;
            }
            
            NGUITools.Destroy(gameObject.transform.parent.gameObject);
        }

        public void SetQuestData(QuestDataVo questData, CachedTextureLoader textureLoader)
        {
            this.textureLoader = textureLoader;

            this.questData = questData;

            // A quest flagged both optional and raid shows the epic and raid visuals together; its
            // particles come from the raid set, while its progress fill goes to the epic ring.
            bool normalQuest = !questData.isOptional && !questData.isRaidQuest;

            // All three particle systems start hidden, and hover shows only the one chosen below.
            NGUITools.SetActive(particleSystemEpicQuestRed, false);
            NGUITools.SetActive(particleSystemNormalQuestBlue, false);
            NGUITools.SetActive(particleSystemRaidQuestPurple, false);

            NGUITools.SetActive(spriteNormalQuestBase.gameObject, normalQuest);
            NGUITools.SetActive(spriteNormalQuestProgressRing.gameObject, normalQuest);
            // Pips are cumulative: questLevel 2 shows pips 1 and 2, and 0 shows none.
            NGUITools.SetActive(spriteNormalQuestLevel1.gameObject.gameObject, normalQuest && questData.questLevel >= 1);
            NGUITools.SetActive(spriteNormalQuestLevel2.gameObject.gameObject, normalQuest && questData.questLevel >= 2);
            NGUITools.SetActive(spriteNormalQuestLevel3.gameObject.gameObject, normalQuest && questData.questLevel >= 3);

            NGUITools.SetActive(spriteEpicQuestBase.gameObject, questData.isOptional);
            NGUITools.SetActive(spriteEpicQuestProgressRing.gameObject, questData.isOptional);

            NGUITools.SetActive(spriteRaidQuestBase.gameObject, questData.isRaidQuest);
            NGUITools.SetActive(spriteRaidQuestProgressRing.gameObject, questData.isRaidQuest);

            NGUITools.SetActive(spriteQuestLockedIcon.gameObject, questData.isLocked);

            if(questData.isLocked)
                textureQuestImage.alpha = 0.5f;

            // For a locked quest currentParticleSystem is left as it was, null on a fresh
            // component, so hovering shows nothing.
            if(!questData.isLocked)
            {
                if(questData.isRaidQuest)
                    currentParticleSystem = particleSystemRaidQuestPurple;
                else if(questData.isOptional)
                    currentParticleSystem = particleSystemEpicQuestRed;
                else
                    currentParticleSystem = particleSystemNormalQuestBlue;
            }

            // Skipping a zero requirement avoids dividing by zero and leaves the ring's fill
            // unchanged.
            if (questData.numRequiredSuccessfulQuests > 0)
            {
                // Multiplying by 1f forces float division: 2 of 5 successes gives 0.4, where
                // integer division would give 0.
                float fillAmount = 1f * questData.numSuccessfulQuests / questData.numRequiredSuccessfulQuests;

                if(normalQuest)
                    spriteNormalQuestProgressRing.fillAmount = fillAmount;
                else if (questData.isOptional)
                    spriteEpicQuestProgressRing.fillAmount = fillAmount;
                else if (questData.isRaidQuest)
                    spriteRaidQuestProgressRing.fillAmount = fillAmount;
            }

            string targetPath = questData.unityImageSmall;
            // imageName is kept because DisposeTextureAndGameObject must release the reference
            // under the same name.
            imageName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(targetPath);
            this.textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/questdecks", imageName, this, OnTextureLoadComplete);
        }

        protected void OnTextureLoadComplete(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
        {
            // A null texture leaves the widget as it was.
            if (loadedTexture != null)
            {
                textureQuestImage.mainTexture = loadedTexture;
                textureQuestImage.enabled = true;
            }
        }

        private void OnHover(bool mouseInside)
        {
            if(currentParticleSystem != null)
            {
                NGUITools.SetActive(currentParticleSystem, mouseInside);

                // SortAllRenderQueueValues runs after each show, once the particles are active.
                if(mouseInside)
                    CustomUIParticleSorter.SortAllRenderQueueValues(true);
            }
        }

        private void OnPress(bool isPressed)
        {
            // Releasing the press hides the particles even while the pointer stays over the
            // button.
            if(currentParticleSystem != null && !isPressed)
            {
                NGUITools.SetActive(currentParticleSystem, false);
            }
        }
    }
}
