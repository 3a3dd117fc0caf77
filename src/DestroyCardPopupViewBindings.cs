/*
 * Widget references for a destroy-card popup with lock, destroy and cancel buttons; both
 * confirmData fields hold caller values of any type.
 */
using UnityEngine;

namespace Dorrefen
{
    public class DestroyCardPopupViewBindings : MonoBehaviour
    {
        public UILabel labelText;
        public UILabel labelText2;
        public UILabel labelTitle;
        public UIButton buttonLock;
        public UIButton buttonDestroy;
        public UIButton buttonCancel;
        public UISprite spriteBackground;

        public object confirmData;
        public object confirmData2;
    }
}
