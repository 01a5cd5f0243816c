// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UIButton (with the members of the modified copy the project ran) and UIListItem, a button that is an item of a scroll list.
using UnityEngine;

public class UIButton : EZControl
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE,
		DISABLED
	}

	public SpriteText spriteText;
	object m_EleString;

	protected override int RestState
	{
		get { return (int)(controlIsEnabled ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED); }
	}

	protected override int PressedState
	{
		get { return (int)CONTROL_STATE.ACTIVE; }
	}

	// The table string whose properties the button's text takes (the project's BF2TableElementString; typed object so
	// that this builds before the string table does); setting it gives the button its text object, filled by spriteText.SetText.
	public object EleString
	{
		get { return m_EleString; }
		set
		{
			m_EleString = value;
			if (spriteText == null)
			{
				GameObject text = new GameObject("Text");
				text.layer = gameObject.layer;
				text.transform.parent = transform;
				text.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				spriteText = text.AddComponent<SpriteText>();
				spriteText.anchor = SpriteText.Anchor_Pos.Middle_Center;
			}
		}
	}

	public void SetTextureByState(CONTROL_STATE state, Texture texture)
	{
		SetStateTexture((int)state, texture, Vector2.zero, Vector2.one, false);
	}

	public void SetTextureByState(CONTROL_STATE state, Texture texture, Vector2 offset, Vector2 size)
	{
		SetStateTexture((int)state, texture, offset, size, false);
	}

	public void SetTextureByState(CONTROL_STATE state, string resPath)
	{
		SetTextureByState(state, Resources.Load(resPath) as Texture);
	}

	public void SetTextureByState_Fixed(CONTROL_STATE state, Texture texture, Vector2 offset, Vector2 size)
	{
		SetStateTexture((int)state, texture, offset, size, true);
	}

	public Texture GetTextureByState(CONTROL_STATE state)
	{
		return GetStateTexture((int)state);
	}

	public override void Hide(bool tf)
	{
		base.Hide(tf);
		if (spriteText != null && spriteText.renderer != null)
		{
			spriteText.renderer.enabled = !tf;
		}
	}

	public void SetGameObjectLayer(int layer)
	{
		SetLayer(transform, layer);
	}

	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	// The button's place on the 960x640 stage, origin top-left and y down, from its place in the UI (origin centre, y up).
	public Vector2 GetStagePosition()
	{
		Vector3 pos = transform.position;
		return new Vector2(pos.x + 480f, 320f - pos.y);
	}
}

public class UIListItem : UIButton, IUIListObject
{
	public int Index { get; set; }
}
