/*
 * Mirrors the controller panel horizontally for left-handed play, based on the hand setting read
 * when the panel wakes.
 */
using UnityEngine;

public class GUILeftMode : PlayObjectPanel
{
	private bool bLeftHand;
	
	protected override void Awake()
	{
		base.Awake();
		// Left-handed means StageManager's right-hand flag is off.
		bLeftHand = !StageManager.shared.bRightHand;
	}
	
	// Use this for initialization
	void Start()
	{
		// Runs once, in Start. It appends a horizontal flip and then a 960-unit x shift to the
		// panel's local matrix, so everything under this panel is laid out mirrored.
		if (bLeftHand == true)
		{
			{
				Matrix2D mat = Matrix2D.Identity;
				mat.SetScale(-1,1);
				
				localMatrix *= mat;
			}
			{
				Matrix2D mat = Matrix2D.Identity;
				mat.SetTranslate(960,0);
				
				localMatrix *= mat;
			}
		}
	}
	
	public override void FixedPlay()
	{
		base.FixedPlay();
	}
}
