/*
 * Message popup references: OK button, message and title labels, and its panel.
 */
using UnityEngine;

namespace Dorrefen
{
    public class InformationPopupViewBindings : MonoBehaviour
    {
        public UIButton buttonOk;
        public UILabel labelMessage;
        public UILabel labelTitle;
        public UIPanel panelGlobalInformationPopup;
    }
}
