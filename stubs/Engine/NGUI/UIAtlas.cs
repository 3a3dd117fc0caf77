// Stand-in for NGUI's UIAtlas and UISpriteData (NGUI 3.x): a blank atlas; a replacement atlas
// answers in its place, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	UIAtlas replacementAtlas;
	List<UISpriteData> sprites = new List<UISpriteData>();
	Material material;
	Texture atlasTexture;

	public UIAtlas replacement { get { return replacementAtlas; } set { replacementAtlas = value == this ? null : value; } }

	public List<UISpriteData> spriteList
	{
		get { return replacementAtlas != null ? replacementAtlas.spriteList : sprites; }
	}

	public Material spriteMaterial
	{
		get { return replacementAtlas != null ? replacementAtlas.spriteMaterial : material ?? (material = new Material()); }
	}

	public Texture texture
	{
		get { return replacementAtlas != null ? replacementAtlas.texture : atlasTexture ?? (atlasTexture = new Texture2D(0, 0)); }
	}
}

public class UISpriteData
{
	public int x, y, width, height;

	public void SetRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}
