// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UIRadioBtn, a button that stays on and turns off the others of its group.
using System.Collections.Generic;
using UnityEngine;

public class UIRadioBtn : EZControl
{
	public enum CONTROL_STATE
	{
		True,
		False,
		Disabled
	}

	// Every radio button made, active or not, so a group is cleared whole.
	static readonly List<UIRadioBtn> s_All = new List<UIRadioBtn>();

	public int radioGroup;
	[SerializeField] bool m_Value;

	public UIRadioBtn()
	{
		s_All.Add(this);
	}

	public bool Value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			if (value)
			{
				s_All.RemoveAll(r => !r);
				foreach (UIRadioBtn other in s_All)
				{
					if (other != this && other.radioGroup == radioGroup && other.m_Value)
					{
						other.m_Value = false;
						other.SetState(other.RestState);
					}
				}
			}
			SetState(RestState);
		}
	}

	protected override int RestState
	{
		get { return (int)(!controlIsEnabled ? CONTROL_STATE.Disabled : m_Value ? CONTROL_STATE.True : CONTROL_STATE.False); }
	}

	public void SetControlState(CONTROL_STATE state)
	{
		if (state == CONTROL_STATE.Disabled)
		{
			controlIsEnabled = false;
		}
		else
		{
			Value = state == CONTROL_STATE.True;
		}
	}

	public bool GetActivedState()
	{
		return m_Value;
	}

	public void SetTextureByState(CONTROL_STATE state, Texture texture)
	{
		SetStateTexture((int)state, texture, Vector2.zero, Vector2.one, false);
	}

	protected override void Tapped()
	{
		Value = true;
	}
}
