using UnityEngine;

public class GUIGlobalDialogWindow : GUIGlobalDialog
{
	public PlayObjectBase parentBase;

	public static GUIGlobalDialogWindow Create(PlayObjectBase parentBase_)
	{
		GUIGlobalDialogWindow result = null;
		GameObject gameObject = new GameObject("GUIGlobalDialogWindow");
		result = gameObject.AddComponent<GUIGlobalDialogWindow>();
		result.parentBase = parentBase_;
		result.Init();
		return result;
	}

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
		SERect rect4;
		sprSides[0].GetBoundaryRect(out rect4);
		Vector2 vector = new Vector2(size.x, size.y + 86f);
		SERect rect5 = new SERect(0f, 0f, 0f, 0f);
		if (listSprBtns.Count == 0)
		{
			text.SetPosition(Vector2.zero);
			vector = new Vector2(size.x, size.y);
		}
		else
		{
			listSprBtns[0].GetBoundaryRect(out rect5);
			int num = listSprBtns.Count;
			float num2 = (rect5.width + rect4.height * 2f) * (float)num + rect4.height * 2f;
			text.SetPosition(new Vector2(0f, (0f - (rect5.height + rect4.height)) / 2f));
			vector = new Vector2(Mathf.Max(size.x, num2), size.y + rect5.height + rect4.height);
		}
		Vector2 vector2 = vector / 2f;
		sprMain.SetPosition(-vector2);
		sprMain.SetScalePixel(vector);
		sprEdges[0].SetPosition(-vector2);
		sprSides[0].SetScalePixel(new Vector2(vector.x, rect4.height));
		sprEdges[1].SetRotate(90f);
		sprEdges[1].SetPosition(new Vector2(vector2.x, 0f - vector2.y));
		sprSides[1].SetScalePixel(new Vector2(vector.y, rect4.height));
		sprEdges[2].SetRotate(180f);
		sprEdges[2].SetPosition(vector2);
		sprSides[2].SetScalePixel(new Vector2(vector.x, rect4.height));
		sprEdges[3].SetRotate(270f);
		sprEdges[3].SetPosition(new Vector2(0f - vector2.x, vector2.y));
		sprSides[3].SetScalePixel(new Vector2(vector.y, rect4.height));
		if (listSprBtns.Count > 0)
		{
			float num3 = vector.x + rect4.height * 2f;
			float num4 = (num3 - rect5.width * (float)listSprBtns.Count) / (float)(listSprBtns.Count + 1);
			for (int i = 0; i < listSprBtns.Count; i++)
			{
				if (i == 0)
				{
					listSprBtns[i].SetPosition((0f - num3) / 2f + num4 + rect5.width / 2f, vector.y / 2f - rect5.height / 2f);
				}
				else
				{
					listSprBtns[i].SetPosition(listSprBtns[i - 1].GetPosition().x + (num4 + rect5.width), vector.y / 2f - rect5.height / 2f);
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

	protected override void OnDestroy()
	{
	}
}
