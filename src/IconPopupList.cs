/*
 * Provides an NGUI icon drop-down. A click builds a child GameObject next to this widget holding a
 * background, a circle sprite, one clickable sprite per entry laid out in a row, and a close
 * sprite. Pressing an entry assigns value, which updates selectedIcon and calls
 * onSelectItemDelegate while the static current points at this list. When the list loses
 * selection, the child is destroyed and onCloseListDelegate gets the chosen entry. setEntries also
 * hands the items to a child ScrollableList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	public class	IconPopupList : MonoBehaviour
	{
		/// <summary>
		/// This is non-null only while onSelectItemDelegate runs, so a handler can tell which list
		/// fired.
		/// </summary>
		public static IconPopupList current;
	    public UIAtlas backgroundAtlas;
	    private ListEntry selectedItem;
        public UISprite selectedIcon;
	    private UIPanel mPanel;
	    /// <summary>
	    /// Root of the open drop-down; non-null means open, and it is cleared again in OnSelect.
	    /// </summary>
	    private GameObject mChild;
	    private UISprite mBackground;
		/// <summary>
		/// Multiplies the fixed pixel sizes and positions of the background, circle and close
		/// sprites; entry sprite sizes come from selectedIcon instead.
		/// </summary>
		public float scale = 1.0f;

		/// <summary>
		/// Added to the drop-down root's local position after it is placed at the widget's
		/// lower-left bounds.
		/// </summary>
		public int xOffsetEntries;
		public int yOffsetEntries;

		public List<ListEntry> items = new List<ListEntry>();

	    public delegate void OnOpenListDelegate();
	    public OnOpenListDelegate onOpenListDelegate;

		public delegate void OnSelectItemDelegate(ListEntry selectedEntry);
	    public OnSelectItemDelegate onSelectItemDelegate;

	    public delegate void OnCloseListDelegate(ListEntry selectedEntry);
	    public OnCloseListDelegate onCloseListDelegate;

		//scales the popup candidates
		public void SetScale(float scale)
		{
			this.scale = scale;
		}

		public void SetOffsetEntries(int xOffset, int yOffset)
		{
			this.xOffsetEntries = xOffset;
			this.yOffsetEntries = yOffset;
		}

		/// <summary>
		/// Replaces the entries and shows them as rows of the scrollable list beneath; the first
		/// entry becomes the value.
		/// </summary>
		public void setEntries(List<ListEntry> entries)
		{
			// The caller's list reference is kept, not copied, so later changes to that list show
			// up in items.
			items = entries;
			ScrollableList scrollableList = GetComponentInChildren<ScrollableList>();
			scrollableList.SetEntries(this);
			scrollableList.ResetSelection();
		}

		public ListEntry selectedEntry { get { return selectedItem; } }

	    /// <summary>
	    /// Checks to see if the popup list is currently visible.
	    /// </summary>

	    public bool isOpen { get { return mChild != null; } }

	    /// <summary>
	    /// Current value, set when one of the items gets clicked.
	    /// </summary>

	    public ListEntry value
	    {
	        get
	        {
	            return selectedItem;
	        }

            // Assigning null clears the selection without callbacks; any other entry updates
            // selectedIcon and fires TriggerCallbacks.
            set
	        {
                selectedItem = value;
	            if (selectedItem == null) return;

	            if (selectedItem != null)
	            {
	                selectedIcon.spriteName = value.selectedIconName;

                    TriggerCallbacks();
	            }
	        }
	    }


		/// <summary>
		/// Reads true when there is no UIButtonKeys or it is disabled; setting true disables
		/// UIButtonKeys, and setting anything does nothing when the component is absent.
		/// </summary>
		private bool handleEvents
		{
			get
			{
				var c = GetComponent<UIButtonKeys>();
				return c == null || c.enabled == false;
			}
			set
			{
				var c = GetComponent<UIButtonKeys>();
				if (c != null) c.enabled = !value;
			}
		}

	    /// <summary>
	    /// Call the notification callbacks.
	    /// </summary>

	    protected void TriggerCallbacks()
	    {
            current = this;
	        if (onSelectItemDelegate != null)
	        {
	            onSelectItemDelegate(selectedItem);
	           
	        }
	        current = null;
	    }

		void Start ()
		{
			// Only in play mode: with nothing preselected, the first item (if any) is chosen; a
			// preset selection is cleared and re-assigned through the setter so the icon and
			// callbacks apply.
			if (Application.isPlaying)
			{
				if (selectedItem == null)
				{
					if (items.Count > 0)
					value = items[0];
				}
				else
				{
					var v = selectedItem;
					selectedItem = null;
					value = v;
				}
			}
		}


		void OnItemHover (GameObject go, bool isOver)
		{
			if (isOver)
			{


			}

		}

void Select (UISprite sprite, bool instant)
        {
			// The entry comes back from the UIEventListener parameter that OnClick stored; the as
			// cast yields null for any other type.
			var ue = sprite.gameObject.GetComponent<UIEventListener>();

            value =  ue.parameter as ListEntry;
            selectedIcon.spriteName = value.selectedIconName;
        }

		void OnItemPress (GameObject go, bool isPressed)
		{
			// Selection happens on press down, not on release.
			if (isPressed) 
			{
				Select(go.GetComponent<UISprite>(), true);
			}
		}

	    void OnSelect (bool isSelected)
	    {
	        // This runs when NGUI deselects the widget and from the else branch of OnClick; it
	        // acts only while the drop-down exists.
	        if (!isSelected && mChild != null)
	        {
	            handleEvents = false;

	            // Remove the drop-down list
                GameObject.Destroy(mChild);
	            mBackground = null;
	            mChild = null;
                if (onCloseListDelegate != null)
                    onCloseListDelegate(selectedItem);
	        }
	    }

	    void OnClick ()
	    {
	        // The list opens only if enabled, active, not already open, given a background atlas
	        // and at least one item; otherwise the else branch closes an open list.
	        if (enabled && NGUITools.GetActive(gameObject) && mChild == null && backgroundAtlas != null && items.Count > 0)
	        {
                // The open callback fires before the panel lookup, so it still fires when no panel
                // is found and nothing is built.
                if (onOpenListDelegate != null)
                    onOpenListDelegate();

	            if (mPanel == null)
	            {
	                mPanel = UIPanel.Find(transform);

	                if (mPanel == null)
	                {
	                    return;
	                }
	            }

	            handleEvents = true;

	            // Calculate the dimensions of the object triggering the popup list so we can position it below it
	            Transform myTrans = transform;
	            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(myTrans.parent, myTrans);

	            // Create the root object for the list
	            mChild = new GameObject("Drop-down List");
	            mChild.layer = gameObject.layer;

	            var t = mChild.transform;
	            t.parent = myTrans.parent;

	            t.localPosition = bounds.min;
	            // Assigning a Vector2 sets z to 0; e.g. bounds.min (10,-40) with offsets (5,-20)
	            // gives (15,-60,0).
	            t.localPosition = new Vector2(t.localPosition.x + xOffsetEntries, t.localPosition.y + yOffsetEntries);

	            t.localRotation = Quaternion.identity;
	            t.localScale = Vector3.one;

	            // Add a sprite for the background
				mBackground = NGUITools.AddSprite(mChild, backgroundAtlas, "filter_dropdown_bg");

				mBackground.pivot = UIWidget.Pivot.TopLeft;

				// Width grows with the entry count: 3 items at scale 0.8 give ceil(240) = 240 px,
				// and the height gives ceil(108) = 108 px.
				int listBGwidth = (int)Mathf.Ceil(items.Count * 100 * scale); //in px
				int listBGheight = (int)Mathf.Ceil(135 * scale); //in px

				mBackground.width = listBGwidth;
				mBackground.height = listBGheight;

	            // NGUITools.CalculateNextDepth returns one above the highest widget depth under
	            // the panel, so the background draws over it.
	            mBackground.depth = NGUITools.CalculateNextDepth(mPanel.gameObject);
				mBackground.transform.localPosition = new Vector3((int)Mathf.Ceil(60*scale), (int)Mathf.Ceil(111*scale), -1f);

				var circle = NGUITools.AddWidget<UISprite>(mChild);

				circle.atlas = selectedIcon.atlas;
				circle.spriteName = "filter_dropdown_circle";
				circle.width = (int)Mathf.Ceil(123*scale);
				circle.height = (int)Mathf.Ceil(134*scale);
				circle.cachedTransform.localPosition = new Vector3((int)Mathf.Ceil(50*scale), (int)Mathf.Ceil(43*scale), -1f);


	            // Entries step along x by selectedIcon's width times its x scale; at width 60,
	            // scale.x 1 and scale 1 they sit at x = 50, 110, 170 with y = 50. Height also uses
	            // the x scale.
	            for (int i = 0, imax = items.Count; i < imax; i++)
	            {
	                var entry = items[i];

					

	                var sprite = NGUITools.AddWidget<UISprite>(mChild);
	                sprite.atlas = selectedIcon.atlas;
	                sprite.spriteName = entry.iconName;

	                sprite.width = (int)Mathf.Ceil(selectedIcon.width * selectedIcon.transform.localScale.x);
	                sprite.height = (int)Mathf.Ceil(selectedIcon.height * selectedIcon.transform.localScale.x);
	                sprite.cachedTransform.localPosition = new Vector3((int)Mathf.Ceil(50 * scale) + i * (selectedIcon.width * selectedIcon.transform.localScale.x), (int)Mathf.Ceil(50 * scale), -1f);

	                // The listener's parameter carries the entry for Select, and the added
	                // collider lets the sprite receive NGUI press events.
	                UIEventListener listener = UIEventListener.Get(sprite.gameObject);
	                listener.onPress = OnItemPress;
					
					//Note this parameter is important as it makes sure the outcome of each clicked element is delivered
					// we use the parameter's dataholder to store each entry
	                listener.parameter = entry;


	                NGUITools.AddWidgetCollider(sprite.gameObject);
	            }

				// No listener or collider is attached to it here, and it sits at the same local
				// position as the first entry.
				var closeButton = NGUITools.AddWidget<UISprite>(mChild);
	            closeButton.atlas = selectedIcon.atlas;
				closeButton.spriteName = "icon_75x75_remove_drop";
	            closeButton.width = (int)Mathf.Ceil(75 * scale);
	            closeButton.height = (int)Mathf.Ceil(75 * scale);
	            closeButton.cachedTransform.localPosition = new Vector3((int)Mathf.Ceil(50 * scale), (int)Mathf.Ceil(50 * scale), -1f);
			}

	        else
	        {
	            OnSelect(false);
	        }
	    }
	}
}
