/*
 * Stores a position, an Euler rotation and two scale factors as plain floats. It turns them into
 * the Vector3 and Quaternion values that Unity transforms take.
 */
using UnityEngine;

namespace Dorrefen
{
	public class PositionAndRotationVo
	{
		public float x;
		public float y;
		public float z;
		
		public float rotationX;
		public float rotationY;
		public float rotationZ;

		public float scaleFactorX;
		public float scaleFactorY;

		/// <summary>
		/// The eighth argument, named scaleFactorZ, is stored as scaleFactorY.
		/// </summary>
		public PositionAndRotationVo (float x, float y, float z, float rotationX, float rotationY, float rotationZ, float scaleFactorX, float scaleFactorZ)
		{
			this.x = x;
			this.y = y;
			this.z = z;

			this.rotationX = rotationX;
			this.rotationY = rotationY;
			this.rotationZ = rotationZ;

			this.scaleFactorX = scaleFactorX;
			this.scaleFactorY = scaleFactorZ;
		}

		/// <summary>
		/// Chains to the full constructor with both scale factors set to 1.
		/// </summary>
		public PositionAndRotationVo (float x, float y, float z, float rotationX, float rotationY, float rotationZ)
			: this(x, y, z, rotationX, rotationY, rotationZ, 1, 1)
		{
		}

		public Vector3 localPosition
		{
			get{ return new Vector3 (x, y, z); }
		}
		
		public Vector3 localRotationEuler
		{
			get{ return new Vector3 (rotationX, rotationY, rotationZ); }
		}

		/// <summary>
		/// Built with Quaternion.Euler from the same angles, in degrees, that localRotationEuler
		/// returns.
		/// </summary>
		public Quaternion localRotation
		{
			get{ return Quaternion.Euler (new Vector3 (rotationX, rotationY, rotationZ)); }
		}

		/// <summary>
		/// The Z scale is always 1; only X and Y come from the fields.
		/// </summary>
		public Vector3 localeScale
		{
			get{ return new Vector3 (scaleFactorX, scaleFactorY, 1); }
		}

		/// <summary>
		/// Copies all eight values into a new instance, so changing the copy leaves this one
		/// unchanged.
		/// </summary>
		public PositionAndRotationVo Clone()
		{
			return new PositionAndRotationVo( x, y, z, rotationX, rotationY, rotationZ, scaleFactorX, scaleFactorY);
		}
	}
}
