/*
 * Draws debug text with a SpriteText component on a GameObject named after an integer index,
 * loading a bitmap font from Resources. Screen pixel coordinates are shifted so that the screen
 * centre becomes the origin, and every label sits at a fixed z. Reusing an index finds the
 * existing object by name and updates it instead of creating another.
 */
using UnityEngine;

public class BF2Font
{
	enum FONTINFO
	{
		SIZE = 20,		
	}

	const float zLayer = -99.0f;
	public static void Printf(int idx, string str, int x, int y)
	{
		CreateSingleton(idx, str, x, y, true, 20, Color.red);
	}
	
	public static void Create(int idx, string str, int x, int y)
	{
		GameObject gmobj = SetSpriteText(idx, str, 20);
		// Screen coordinates are centred: on an 800x600 screen, x 400 and y 300 map to position
		// (0, 0, -99).
		gmobj.transform.position = new Vector3((x - Screen.width * 0.5f), (y - Screen.height * 0.5f), BF2Font.zLayer);
	}
	
	public static void Create(int idx, string str, int x, int y, bool center, float scale, Color color)
	{
		GameObject gmobj = SetSpriteText(idx, str, scale);
		SpriteText sptobj = gmobj.GetComponent<SpriteText>();
		
		gmobj.transform.position = new Vector3((x - Screen.width * 0.5f), (y - Screen.height * 0.5f), BF2Font.zLayer);
		sptobj.characterSize = scale;
		gmobj.renderer.material.SetColor("_Color", color);
		
		if(center)	sptobj.anchor = SpriteText.Anchor_Pos.Middle_Center;
	}
	public static void CreateSingleton(int idx, string str, int x, int y, bool center, float scale, Color color)
	{
		GameObject gmobj = SetSpriteText(idx, str, scale);
		SpriteText sptobj = gmobj.GetComponent<SpriteText>();
		
		gmobj.transform.position = new Vector3((x - Screen.width * 0.5f), (y - Screen.height * 0.5f), BF2Font.zLayer);
		sptobj.characterSize = scale;		
		gmobj.renderer.material.SetColor("_Color", color);
		
		if(center)	sptobj.anchor = SpriteText.Anchor_Pos.Middle_Center;
	}
	
	/// <summary>
	/// Returns null when an object with this name exists without a SpriteText, or when the
	/// bitmapfont text asset cannot be loaded.
	/// </summary>
	static GameObject SetSpriteText(int idx, string Str, float scale)
	{
		
		GameObject gmobj = GameObject.Find(idx.ToString());
		SpriteText sptobj = null;
		
		
		if(gmobj != null)	sptobj = gmobj.GetComponent<SpriteText>();
		else
		{
			gmobj = new GameObject(idx.ToString());
			sptobj = gmobj.AddComponent<SpriteText>();
		}
		
		if(sptobj == null)
		{
			Debug.LogWarning("SpriteText Script is nothing");
			return null;
		}
		
		sptobj.text = Str;
		sptobj.characterSize = scale;
		
		// The font layout comes from the bitmapfont text asset and its page texture from
		// bitmapfont_0; both are loaded again on every call.
		TextAsset fontdata = Resources.Load("bitmapfont") as TextAsset;
		if(fontdata == null)	return null;

		if(gmobj.renderer != null)
		{
			gmobj.renderer.material.mainTexture = Resources.Load("bitmapfont_0") as Texture;
			gmobj.renderer.material.shader = Shader.Find("ElmeMex/Sprite2D-AlphaBlend");
		}
		
		
		sptobj.SetFont(fontdata, gmobj.renderer.material);
		return gmobj;
	}
}
