// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: SpriteText, which holds its text, size, anchor and font; and IControl and Rect3D, which the project's SpriteText look-alike (SETextMesh_EZ) names.
using UnityEngine;

public interface IControl
{
}

public struct Rect3D
{
}

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	// In the order of Unity's TextAnchor and TextAlignment, which SETextMesh_EZ casts them to.
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	[SerializeField] string m_Text = "";
	public float characterSize = 1f;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public TextAsset font;

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public void SetText(string str)
	{
		text = str;
	}

	// The font's description and the material its glyph texture is drawn with.
	public void SetFont(TextAsset fontDef, Material fontMaterial)
	{
		font = fontDef;
		renderer.material = fontMaterial;
	}
}
