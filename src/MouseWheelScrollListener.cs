using UnityEngine;


    /// <summary>
    /// Helper component for drag-scrollable mouse wheel list
    /// </summary>
	/// 
namespace Dorrefen
{

	/// <summary>
	/// Passes NGUI scroll deltas on to a listener; it does not move anything itself.
	/// </summary>
	public class MouseWheelScrollListener : MonoBehaviour
	{
		public delegate void FloatDelegate(float currentVerticalPos);
		public FloatDelegate onContainerScrollChange;

	    /// <summary>
	    /// The value handed on is the raw wheel delta, not a position.
	    /// </summary>
	    void OnScroll(float delta)
	    {
			if (onContainerScrollChange != null)
	            onContainerScrollChange(delta);
	    }
	}
}
