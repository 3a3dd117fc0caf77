/*
 * Keeps five pager toggles and a vertically dragged ClickAndDragContainer in step both ways.
 * initPager must run first: it stores the container and an optional refresh callback, makes each
 * toggle click jump the container to a fixed fraction of containerMaxY, and hooks the container's
 * drag-complete event to UpdatePagerSelection, which picks the toggle for where the drag ended.
 */
using UnityEngine;

namespace Dorrefen
{
    public class PagerViewBindings : MonoBehaviour
    {
        public UIToggle buttonPager1;
        public UIToggle buttonPager2;
        public UIToggle buttonPager3;
        public UIToggle buttonPager4;
        public UIToggle buttonPager5;

        public ClickAndDragContainer clickAndDragContainer;

        public delegate void UpdateContainerDelegate();
        public UpdateContainerDelegate updateContainerDelegate;

        /// <summary>
        /// Each call adds another set of handlers with +=, so calling it twice runs every click and
        /// drag handler twice.
        /// </summary>
        public void initPager(ClickAndDragContainer clickAndDragContainer, UpdateContainerDelegate updateContainerDelegate = null)
        {
			this.clickAndDragContainer = clickAndDragContainer;
            this.updateContainerDelegate = updateContainerDelegate;

            UIEventListener.Get(buttonPager1.gameObject).onClick += OnClickButtonPager1;
            UIEventListener.Get(buttonPager2.gameObject).onClick += OnClickButtonPager2;
            UIEventListener.Get(buttonPager3.gameObject).onClick += OnClickButtonPager3;
            UIEventListener.Get(buttonPager4.gameObject).onClick += OnClickButtonPager4;
            UIEventListener.Get(buttonPager5.gameObject).onClick += OnClickButtonPager5;

            clickAndDragContainer.onContainerVerticalDragComplete += UpdatePagerSelection;
        }

        public void ResetPager()
        {
            // Assigning a Vector2 to localPosition keeps x, takes containerMinY as y and sets z to
            // 0; the click handlers below set position the same way.
            clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, clickAndDragContainer.containerMinY);
			buttonPager1.value = true;
        }
        
        public void UpdatePagerSelection(float newPos)
        {
            // The y position is split into fifths of containerMaxY with strict bounds. With
            // containerMaxY 1000, 450 selects toggle 3, anything below 200 (negatives included)
            // selects toggle 1, and exactly 200, 400, 600 or 800, or 1000 and above, matches no
            // branch and leaves the toggles as they were.
            if(newPos < clickAndDragContainer.containerMaxY * 0.2f)
            {
                buttonPager1.value = true;
            }else if(newPos > clickAndDragContainer.containerMaxY * 0.2f && newPos < clickAndDragContainer.containerMaxY * 0.4f)
            {
                buttonPager2.value = true;
            }else if(newPos > clickAndDragContainer.containerMaxY * 0.4f && newPos < clickAndDragContainer.containerMaxY * 0.6f)
            {
                buttonPager3.value = true;
            }else if(newPos > clickAndDragContainer.containerMaxY * 0.6f && newPos < clickAndDragContainer.containerMaxY * 0.8f)
            {
                buttonPager4.value = true;
            }else if(newPos > clickAndDragContainer.containerMaxY * 0.8f && newPos < clickAndDragContainer.containerMaxY)
            {
                buttonPager5.value = true;
            }
        }

        protected void OnClickButtonPager1(GameObject sender)
        {
			// Toggle 1 jumps to y 0, whereas ResetPager uses containerMinY; the delegate then lets
			// the owner refresh after the move.
			clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, 0);

            if(updateContainerDelegate != null)
			    updateContainerDelegate();
        }

        protected void OnClickButtonPager2(GameObject sender)
        {
            // 0.25 of containerMaxY falls in the 0.2 to 0.4 band that UpdatePagerSelection maps to
            // toggle 2, just as 0.5 and 0.75 fall in the bands for toggles 3 and 4.
            clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, clickAndDragContainer.containerMaxY * 0.25f);

			if(updateContainerDelegate != null)
				updateContainerDelegate();
        }

        protected void OnClickButtonPager3(GameObject sender)
        {
            clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, clickAndDragContainer.containerMaxY * 0.5f);

			if(updateContainerDelegate != null)
				updateContainerDelegate();
        }

        protected void OnClickButtonPager4(GameObject sender)
        {
            clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, clickAndDragContainer.containerMaxY * 0.75f);

			if(updateContainerDelegate != null)
				updateContainerDelegate();
        }

        protected void OnClickButtonPager5(GameObject sender)
        {
            // containerMaxY itself lies outside every band of UpdatePagerSelection, whose last
            // band needs a value below containerMaxY.
            clickAndDragContainer.gameObject.transform.localPosition = new Vector2(clickAndDragContainer.gameObject.transform.localPosition.x, clickAndDragContainer.containerMaxY);

			if(updateContainerDelegate != null)
				updateContainerDelegate();
        }
    }
}
