/*
 * Widget references for a confirm popup with OK and Cancel; confirmData and confirmData2 hold
 * caller values of any type.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ConfirmPopupViewBindings : MonoBehaviour
    {
        public UILabel labelText;
        public UILabel labelTitle;
        public UILabel labelButtonOk;
        public UILabel labelButtonCancel;
        public UIButton buttonOk;
        public UIButton buttonCancel;
        public UISprite spriteBackground;

        public object confirmData;
        public object confirmData2;
    }
}
