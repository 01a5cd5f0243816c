// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UISlider, which keeps its value between 0 and 1.
using UnityEngine;

public class UISlider : EZControl
{
	[SerializeField] float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}

	// Its looks: 0 normal, 2 disabled (as a button's).
	protected override int RestState
	{
		get { return controlIsEnabled ? 0 : 2; }
	}
}
