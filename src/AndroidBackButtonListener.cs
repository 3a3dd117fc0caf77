/*
 * Each frame, checks for a fresh Escape press, which Unity reports for the Android back button,
 * and invokes onBackButtonClicked when one is assigned.
 */
using UnityEngine;

namespace Dorrefen
{
    public class AndroidBackButtonListener : MonoBehaviour
    {
        public delegate void VoidDelegate();
        public VoidDelegate onBackButtonClicked = null;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(onBackButtonClicked != null)
                {
                    onBackButtonClicked();
                }
            }
        }
    }
}
