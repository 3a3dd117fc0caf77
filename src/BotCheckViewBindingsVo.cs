/*
 * Holds scene-assigned references for a numeric entry panel: question and answer labels, ten digit
 * buttons, a clear button, and buttons to send or refresh the captcha. It derives straight from
 * MonoBehaviour and has no logic of its own.
 */
using UnityEngine;

namespace Dorrefen
{
    public class BotCheckViewBindingsVo : MonoBehaviour
    {

        public UIPanel panelBotCheck;

        public UILabel labelQuestion;
        public UILabel labelAnswer;
        public UILabel labelArial;
        public UILabel labelTimes;

        public UIButton buttonNumber1;
        public UIButton buttonNumber2;
        public UIButton buttonNumber3;
        public UIButton buttonNumber4;
        public UIButton buttonNumber5;
        public UIButton buttonNumber6;
        public UIButton buttonNumber7;
        public UIButton buttonNumber8;
        public UIButton buttonNumber9;
        public UIButton buttonNumber0;
        public UIButton buttonNumberClear;
        public UIButton buttonSendCaptcha;
        public UIButton buttonRefreshCaptcha;

    }
}
