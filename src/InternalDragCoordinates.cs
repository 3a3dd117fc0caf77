using UnityEngine;


namespace Dorrefen
{
	/// <summary>
	/// Describes the active drag region inside a container, plus the container bounds used for
	/// snapping.
	/// </summary>
	public class InternalDragCoordinates
	{
		/// <summary>
		/// The region starts at the container pivot and is 200 by 200 pixels by default.
		/// </summary>
		public Vector3 activeRegionPosition = new Vector3 (0,0,0); //relative to container pivot
		public float activeRegionWidth = 200; //pixel
		public float activeRegionHeight = 200; //pixel
		//For snapping behaviour we need the container minimum and maximum coordinates
		public bool showActiveRegionDebugMarker = false;
		/// <summary>
		/// These bounds are not set here and default to 0 until a caller fills them.
		/// </summary>
		public float containerMinX;
		public float containerMaxX;
		public float containerMinY;
		public float containerMaxY;

		public InternalDragCoordinates () { }
	}
}
