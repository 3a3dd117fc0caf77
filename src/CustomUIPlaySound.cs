/*
 * Plays the configured sounds through SoundManager when NGUI reports hover or click on this
 * object; NONE switches a sound off.
 */
using UnityEngine;

namespace Dorrefen
{
    public class CustomUIPlaySound : MonoBehaviour
    {
        public SoundName hoverSound;
        public SoundName clickSound;
        protected bool mouseInside = false; // http://forum.unity3d.com/threads/76622-OnHover-fails-after-ondrag


        /// <summary>
        /// A repeated hover-enter while already inside is ignored, and no hover sound plays on the
        /// frame the mouse button goes down.
        /// </summary>
        void OnHover(bool isOver)
        {
            if (this.mouseInside == true && isOver == true)
            {
// catch 2nd false call! http://forum.unity3d.com/threads/76622-OnHover-fails-after-ondrag
                return;
            }

            this.mouseInside = isOver;

            if (isOver && !Input.GetMouseButtonDown(0) && this.hoverSound != SoundName.NONE)
            {
                SoundManager.GetInstance().PlaySound(this.hoverSound, 0f);
            }
        }




        void OnClick()
        {

            if (this.clickSound != SoundName.NONE)
            {
                SoundManager.GetInstance().PlaySound(this.clickSound, 0f);
            }

        }
    }
}
