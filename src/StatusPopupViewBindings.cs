/*
 * Status popup references: cancel button, message, title and counter labels, and a waiting sprite.
 */
using UnityEngine;

namespace Dorrefen
{
    public class StatusPopupViewBindings : MonoBehaviour
    {
        public UIButton buttonCancel;
        public UILabel labelMessage;
        public UILabel labelTitle;
        public UISprite waitingImage;
        public UILabel labelCounter;
    }
}
