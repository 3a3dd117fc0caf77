using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Scrollable rows of icons and labels beneath an IconPopupList, one row for each of its
    /// entries. A clicked row becomes the popup list's value.
    /// </summary>
    public class ScrollableList : MonoBehaviour
    {
        public UIPanel list;
        public GameObject prefabEntry;

        private IconPopupList popupList;

        public void SetEntries(IconPopupList popupList)
        {
            this.popupList = popupList;
            foreach (IconLabelBindings row in list.GetComponentsInChildren<IconLabelBindings>(true))
            {
                NGUITools.Destroy(row.gameObject);
            }
            for (int i = 0; i < popupList.items.Count; i++)
            {
                ListEntry entry = popupList.items[i];
                IconLabelBindings row = NGUITools.AddChild(list.gameObject, prefabEntry).GetComponent<IconLabelBindings>();
                row.id = entry.id;
                row.label.text = entry.text;
                row.icon.spriteName = entry.iconName;
                row.transform.localPosition = new Vector3(0f, -60f * i, 0f);
                UIEventListener.Get(row.gameObject).onClick += OnClickEntry;
            }
        }

        private void OnClickEntry(GameObject rowObject)
        {
            int id = rowObject.GetComponent<IconLabelBindings>().id;
            popupList.value = popupList.items.Find(entry => entry.id == id);
        }

        /// <summary>
        /// Selects the first entry again, which stands for no selection.
        /// </summary>
        public void ResetSelection()
        {
            popupList.value = popupList.items[0];
        }
    }
}
