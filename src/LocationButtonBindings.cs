/*
 * Location button widgets with lock and selection sprites and a texture slot, plus the location id
 * and image name it stands for.
 */
using UnityEngine;

namespace Dorrefen
{
    public class LocationButtonBindings : MonoBehaviour
    {
        public int locationId;
        public string imageName;
        public UIButton buttonLocation;
        public UITexture textureLocation;
        public UILabel labelLocation;
        public UISprite spriteLocked;
        public UISprite spriteSelected;
    }
}
