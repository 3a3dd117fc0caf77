using UnityEngine;

/// <summary>
/// Put this class to the parent of a 3d model (that uses a second material as a tile material).
/// And adjust the material index.
/// Make sure that the tile texture is a tileable texture.
/// </summary>
public class ScrollingUVs : MonoBehaviour {
   /// <summary>
   /// Index into renderer.materials, which must be within range or the access throws.
   /// </summary>
   public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	/// <summary>
	/// Grows without bound, and a tileable texture makes any offset look seamless.
	/// </summary>
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() {
		// Scaling by deltaTime keeps the scroll speed in UV units per second, whatever the frame
		// rate. The offset keeps growing even while the renderer is hidden.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		if( renderer.enabled ) {
			// renderer.materials gives per-renderer material instances, so other objects sharing
			// the material are not affected.
			renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );
		}
	}
}
