/*
 * A dialog variant whose panel is parented to a given play object instead of the current GUI root,
 * with no input registration of its own. Create sets parentBase, then calls Init, which builds the
 * same frame, text and hidden panel as the base Awake. Awake is left empty so that build does not
 * run first during AddComponent. OverrideShow repeats the base Show layout and pop-in but skips
 * the input layer search, and OnDestroy is emptied to match, so touches reach this window only
 * when a caller routes them to its handlers.
 */
using UnityEngine;

public class GUIGlobalDialogWindow : GUIGlobalDialog
{
	/// <summary>
	/// Parent for the panel; it must be set before Init runs.
	/// </summary>
	public PlayObjectBase parentBase;

	/// <summary>
	/// Buttons can be added with AddButton once this returns, since Init has built the panel; Init
	/// sets no position, so vPos keeps its default of zero until SetPosition.
	/// </summary>
	public static GUIGlobalDialogWindow Create(PlayObjectBase parentBase_)
	{
		GUIGlobalDialogWindow result = null;
		GameObject gameObject = new GameObject("GUIGlobalDialogWindow");
		result = gameObject.AddComponent<GUIGlobalDialogWindow>();
		result.parentBase = parentBase_;
		result.Init();
		return result;
	}

	/// <summary>
	/// Left empty so AddComponent does not build a panel before parentBase is known.
	/// </summary>
	protected override void Awake()
	{
	}

	private void Init()
	{
		soundBtn = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 28);
		panel = PlayObjectPanel.CreatePanel(parentBase);
		panel.name = "GUIGlobalDialog_Panel";
		for (int i = 0; i < 4; i++)
		{
			sprEdges[i] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD + "UI_POPUP_WINDOW.ISP", 0);
			sprSides[i] = SpritePlay.CreateSpritePlay(sprEdges[i], BF2FilePath.HUD + "UI_POPUP_WINDOW.ISP", 1);
		}
		sprMain = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD + "UI_POPUP_WINDOW.ISP", 2);
		text = SETextMesh_Play.CreateTextMeshPlay(panel, 0u);
		text.SetCenterAlignment();
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Layout matches base Show, including the 60-unit text padding and the equal button gaps;
	/// buttons must be added before calling it.
	/// </summary>
	public void OverrideShow(uint stringTableID, string strText, float fMinWidth, float fMinHeight)
	{
		PlayObjectTransitionManager.shared.Remove(panel);
		bShowing = true;
		bHiding = false;
		text.textMesh.SetTable_PropertyOnly(stringTableID);
		text.textMesh.SetText(strText);
		SERect rect;
		text.GetBoundaryRect(out rect);
		Vector2 size = rect.Size;
		size.x = Mathf.Max(size.x + 60f, fMinWidth);
		size.y = Mathf.Max(size.y, fMinHeight);
		SERect rect2;
		sprMain.GetBoundaryRect(out rect2);
		SERect rect3;
		sprEdges[0].GetBoundaryRect(out rect3);
		SERect rectSide;
		sprSides[0].GetBoundaryRect(out rectSide);
		Vector2 vDialogSize = new Vector2(size.x, size.y + 86f);
		SERect rectButton = new SERect(0f, 0f, 0f, 0f);
		if (listSprBtns.Count == 0)
		{
			text.SetPosition(Vector2.zero);
			vDialogSize = new Vector2(size.x, size.y);
		}
		else
		{
			listSprBtns[0].GetBoundaryRect(out rectButton);
			int nButtonCount = listSprBtns.Count;
			float fButtonsWidth = (rectButton.width + rectSide.height * 2f) * nButtonCount + rectSide.height * 2f;
			text.SetPosition(new Vector2(0f, (0f - (rectButton.height + rectSide.height)) / 2f));
			vDialogSize = new Vector2(Mathf.Max(size.x, fButtonsWidth), size.y + rectButton.height + rectSide.height);
		}
		Vector2 vHalfSize = vDialogSize / 2f;
		sprMain.SetPosition(-vHalfSize);
		sprMain.SetScalePixel(vDialogSize);
		sprEdges[0].SetPosition(-vHalfSize);
		sprSides[0].SetScalePixel(new Vector2(vDialogSize.x, rectSide.height));
		sprEdges[1].SetRotate(90f);
		sprEdges[1].SetPosition(new Vector2(vHalfSize.x, 0f - vHalfSize.y));
		sprSides[1].SetScalePixel(new Vector2(vDialogSize.y, rectSide.height));
		sprEdges[2].SetRotate(180f);
		sprEdges[2].SetPosition(vHalfSize);
		sprSides[2].SetScalePixel(new Vector2(vDialogSize.x, rectSide.height));
		sprEdges[3].SetRotate(270f);
		sprEdges[3].SetPosition(new Vector2(0f - vHalfSize.x, vHalfSize.y));
		sprSides[3].SetScalePixel(new Vector2(vDialogSize.y, rectSide.height));
		if (listSprBtns.Count > 0)
		{
			float fFrameWidth = vDialogSize.x + rectSide.height * 2f;
			float fButtonGap = (fFrameWidth - rectButton.width * listSprBtns.Count) / (listSprBtns.Count + 1);
			for (int i = 0; i < listSprBtns.Count; i++)
			{
				if (i == 0)
				{
					listSprBtns[i].SetPosition((0f - fFrameWidth) / 2f + fButtonGap + rectButton.width / 2f, vDialogSize.y / 2f - rectButton.height / 2f);
				}
				else
				{
					listSprBtns[i].SetPosition(listSprBtns[i - 1].GetPosition().x + (fButtonGap + rectButton.width), vDialogSize.y / 2f - rectButton.height / 2f);
				}
			}
		}
		panel.UpdateAnimationRecursively();
		panel.GetBoundaryRect(out boundaryRect);
		panel.SetScale(0f);
		panel.UpdateAnimationRecursively();
		panel.gameObject.SetActive(true);
		PlayObjectTransitionScale playObjectTransitionScale = PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1.07f, 1.07f), 0.15f, 1000, PlayObjectTransitionEndDelegate_ScaleUP);
	}

	/// <summary>
	/// Empty because OverrideShow never registers input handlers, so there is nothing to remove.
	/// </summary>
	protected override void OnDestroy()
	{
	}
}
