// Stand-in for Unity's asset types (Unity 4.x): Texture, Texture2D, AudioClip, Material, Shader,
// Font (with FontStyle) and TextAsset. Missing art is blank: these keep only their simple state.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		internal Material() { }

		public Shader shader { get; set; }
		public Color color { get; set; }
		public int renderQueue { get; set; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
	}

	public sealed class Font : Object { }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextAsset : Object
	{
		internal string content = "";

		public string text { get { return content; } }
		public override string ToString() { return content; }
	}
}
