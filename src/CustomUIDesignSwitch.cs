/*
 * Switches a UI object's transform and visibility between a mobile and a desktop layout according
 * to PlatformCheckTool.IsMobile. Awake applies the layout once in play mode.
 * ForceInitializationForAll applies it ahead of time to every instance under any UIRoot, and the
 * initialized flag makes whichever path runs second skip. Unset vectors are NaN, and the transform
 * changes only when every switched-on vector has both its mobile and desktop values.
 */
using UnityEngine;

namespace Dorrefen
{
    public class CustomUIDesignSwitch : MonoBehaviour
    {
        /// <summary>
        /// NaN marks a value as not set; isValidVector treats any NaN component as missing.
        /// </summary>
        public Vector3 mobilePosition = new Vector3(float.NaN, float.NaN, float.NaN);
        public Vector3 mobileRotation = new Vector3(float.NaN, float.NaN, float.NaN);
        public Vector3 mobileScale = new Vector3(float.NaN, float.NaN, float.NaN);

        public Vector3 desktopPosition = new Vector3(float.NaN, float.NaN, float.NaN);
        public Vector3 desktopRotation = new Vector3(float.NaN, float.NaN, float.NaN);
        public Vector3 desktopScale = new Vector3(float.NaN, float.NaN, float.NaN);

        /// <summary>
        /// With useScale on by default and the scales left at NaN, a fresh component fails the
        /// validity check and leaves the transform alone.
        /// </summary>
        public bool usePosition = false;
        public bool useRotation = false;
        public bool useScale = true;

        /// <summary>
        /// When true, the position is not applied outside play mode, so an editor-side call keeps
        /// the position as placed.
        /// </summary>
        public bool keepPositionInEditor = false;

        public DesignSwitchVisibility visibility;

        private bool initialized = false;

        static public bool isMobile = true;




        /// <summary>
        /// Outside play mode it only logs an error and returns.
        /// </summary>
        void Awake()
        {
            if (Application.isPlaying == false)
            {
                Debug.LogError(" awake ausgeführt, aber Anwendung läuft nicht");
                return;
            }

            if (this.initialized == false)
            {
                this.UpdateDesign();
            }

        }

        /// <summary>
        /// Gathers every instance under each UIRoot in the scene, inactive children included, then
        /// updates those not yet initialized, so objects whose Awake hasn't run still get their
        /// layout.
        /// </summary>
        static public void ForceInitializationForAll()
        {
            UIRoot[] roots = GameObject.FindObjectsOfType<UIRoot>();
            CustomList<CustomUIDesignSwitch> csSwitchElements = new CustomList<CustomUIDesignSwitch>();

            foreach (UIRoot root in roots)
            {
                CustomUIDesignSwitch[] list = root.GetComponentsInChildren<CustomUIDesignSwitch>(true);
                foreach (CustomUIDesignSwitch scss in list)
                {
                    csSwitchElements.Add(scss);
                }
            }


            foreach (CustomUIDesignSwitch s in csSwitchElements)
            {
                if (s.initialized == false)
                {
                    s.UpdateDesign();
                }
            }

        }


        /// <summary>
        /// Visibility first, then the transform; initialized is set only in play mode, so calls
        /// outside it can repeat.
        /// </summary>
        public void UpdateDesign()
        {
            this.UpdateVisibilityState();

            this.UpdateTransform();

            if (Application.isPlaying == true)
            {
                initialized = true;
            }
        }


        /// <summary>
        /// Starts from null and appends a line for each enabled property missing either value, then
        /// a closing line; null means valid. With usePosition on and mobilePosition unset the
        /// result is "Missing position values!\nDesktop and mobile values required!".
        /// </summary>
        public string GetValidityErrorString()
        {
            string errorString = null;
            if (usePosition)
            {
                if (!isValidVector(desktopPosition) || !isValidVector(mobilePosition))
                {
                    errorString += "Missing position values!\n";
                }
            }
            if (useScale)
            {
                if (!isValidVector(desktopScale) || !isValidVector(mobileScale))
                {
                    errorString += "Missing scale values!\n";
                }
            }
            if (useRotation)
            {
                if (!isValidVector(desktopRotation) || !isValidVector(mobileRotation))
                {
                    errorString += "Missing rotation values!\n";
                }
            }

            if (errorString != null)
            {
                errorString += "Desktop and mobile values required!";
            }

            return errorString;
        }

        public bool CheckValidity()
        {
            string errorString = this.GetValidityErrorString();
            return errorString == null;
        }

        protected bool isValidVector(Vector3 currentVector)
        {
            if (!float.IsNaN(currentVector.x) && !float.IsNaN(currentVector.y) && !float.IsNaN(currentVector.z))
            {
                return true;
            }

            return false;
        }

        protected string GetValitityError()
        {

            return string.Empty;

        }






        /// <summary>
        /// The local isMobile hides the static field. NOT_MODIFIED leaves the active state as it
        /// is, while ONLY_DESKTOP and ONLY_MOBILE activate the object on the matching platform and
        /// deactivate it elsewhere.
        /// </summary>
        private void UpdateVisibilityState()
        {
            bool isMobile = PlatformCheckTool.IsMobile();
            switch (this.visibility)
            {
                case DesignSwitchVisibility.NOT_MODIFIED:

                    break;
                case DesignSwitchVisibility.ONLY_DESKTOP:
                    NGUITools.SetActiveSelf(gameObject, !isMobile);
                    break;
                case DesignSwitchVisibility.ONLY_MOBILE:
                    NGUITools.SetActiveSelf(gameObject, isMobile);
                    break;
            }
        }




        /// <summary>
        /// If any enabled vector is invalid nothing is applied; otherwise each enabled property
        /// takes the mobile or desktop value, rotation as Euler angles in degrees.
        /// </summary>
        private void UpdateTransform()
        {
            if (!this.CheckValidity())
            {
                return;
            }
            bool isMobile = PlatformCheckTool.IsMobile();
            Vector3 currentPosition = isMobile ? mobilePosition : desktopPosition;
            Vector3 currentRotation = isMobile ? mobileRotation : desktopRotation;
            Vector3 currentScale = isMobile ? mobileScale : desktopScale;

            bool usePositionValue = this.usePosition;

  // If the position value may not be kept in editor mode, disable it if the application is not running
            if (usePositionValue == true && this.keepPositionInEditor == true && Application.isPlaying == false)
            {
                usePositionValue = false;
            }

            if (usePositionValue && this.isValidVector(currentPosition))
            {
                transform.localPosition = currentPosition;
            }

            if (this.useRotation && this.isValidVector(currentRotation))
            {
                transform.localRotation = Quaternion.Euler(currentRotation);
            }

            if (this.useScale && this.isValidVector(currentScale))
            {
                transform.localScale = currentScale;
            }
        }

    }
}
