/*
 * Sets a renderer's render queue so it draws relative to an NGUI widget. A positive
 * fixedRenderQueueValue is used as is; otherwise the queue follows the widget's draw call.
 * SortAllRenderQueueValues applies this to every active instance, either at once or 0.1 seconds
 * later through a coroutine run on the first instance found.
 */
using UnityEngine;
using System.Collections;
namespace Dorrefen 
{

public class CustomUIParticleSorter : MonoBehaviour {

    public UIWidget sortWidget;
    /// <summary>
    /// Zero or less means no fixed value, so the widget's draw call decides.
    /// </summary>
    public int fixedRenderQueueValue = -1;
    public bool placeBehindSortWidget = true;

    /// <summary>
    /// Acts only in play mode and writes through Renderer.material, which gives this renderer its
    /// own material instance, and only when the queue differs from the target.
    /// </summary>
    public void SortRenderQueueValue()
    {
        if (Application.isPlaying == false)
        {
            return;
        }

        if (this.sortWidget == null && this.fixedRenderQueueValue <= 0)
        {
            return;
        }


        if (this.GetComponent<Renderer>() == null || this.GetComponent<Renderer>().sharedMaterial == null)
        {
            return;
        }

        if (this.fixedRenderQueueValue > 0)
        {
            if (this.GetComponent<Renderer>().material.renderQueue != this.fixedRenderQueueValue)
            {
                Material m = this.GetComponent<Renderer>().material;
                m.renderQueue = this.fixedRenderQueueValue;
                this.GetComponent<Renderer>().material = m;
            }

            return;
        }

        // Without a draw call there is no queue to follow, so nothing changes until a later call.
        if (this.sortWidget.drawCall == null)
        {
            return;
        }

        // One less than the draw call's queue draws this renderer just before the widget: a draw
        // call at 3000 gives 2999, or 3000 when placeBehindSortWidget is false.
        int newRenderQueueValue = this.sortWidget.drawCall.renderQueue + (this.placeBehindSortWidget == true ? -1 : 0);

        if (this.GetComponent<Renderer>().material.renderQueue != newRenderQueueValue)
        {
            Material m = this.GetComponent<Renderer>().material;
            m.renderQueue = newRenderQueueValue;
            this.GetComponent<Renderer>().material = m;
        }
    }

    static public void SortAllRenderQueueValues(bool withCoroutineDelay)
    {
        CustomUIParticleSorter[] sortElements = GameObject.FindObjectsOfType<CustomUIParticleSorter>();

        if (sortElements.Length > 0)
        {
            if (withCoroutineDelay == true)
            {
                // The coroutine runs on the first instance, so the delayed pass happens only if
                // that instance stays active for the 0.1 seconds.
                sortElements[0].StartCoroutine(sortElements[0].SortAllRenderQueueValuesDelayed(sortElements));
            }
            else
            {
                SortAllRenderQueueValuesIntern(sortElements);
            }
        }

    }

    protected IEnumerator SortAllRenderQueueValuesDelayed(CustomUIParticleSorter[] sortElements)
    {
        yield return new WaitForSeconds(0.1f);

        SortAllRenderQueueValuesIntern(sortElements);
    }

    protected static void SortAllRenderQueueValuesIntern(CustomUIParticleSorter[] sortElements)
    {
        for (int i = 0; i < sortElements.Length; i += 1)
        {
            sortElements[i].SortRenderQueueValue();
        }

    }


}
}
