/*
 * A Texture subclass with a loop flag and a Play method whose body is empty.
 */
using UnityEngine;


namespace Dorrefen
{
	public class MovieTexture : Texture
	{
		public bool loop;
		
		public void Play () {}
	}
}
