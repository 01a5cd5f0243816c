/*
 * Builds and runs a pop-up dialog: a factory makes a named GameObject, and its Awake builds a
 * hidden panel with a body sprite, four corner pieces that each carry a stretched side piece, and
 * centred text. Buttons are added with paired click delegates. Show then sizes the frame around
 * the text and buttons, starts a pop-in scale to 1.07, and registers touch and back-key handlers
 * on a free input layer. FixedUpdate drives the rest from the bShowing, bHiding and bToScaleZero
 * flags: it eases back to scale 1 after the pop, and after Hide it overshoots and shrinks to zero.
 * The end callback of that shrink fires deleHide_End and destroys the panel and GameObject, and
 * OnDestroy removes the input handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGlobalDialog : MonoBehaviour
{
	public static uint stringTable_OK = 401010010U;

	public static uint stringTable_CANCEL = 401010020U;

	/// <summary>
	/// Layer index chosen in Show; it is used to register this dialog's handlers and again in
	/// OnDestroy to remove them.
	/// </summary>
	private int inputLayerID;

	/// <summary>
	/// True from Show until the pop-in transition ends; while set, TouchBegin swallows touches.
	/// </summary>
	protected bool bShowing;

	/// <summary>
	/// True from Hide until the shrink-to-zero transition ends and the object is destroyed.
	/// </summary>
	protected bool bHiding;

	/// <summary>
	/// Once set by DisableInputControl, TouchBegin returns false for every touch, and nothing here
	/// clears it again.
	/// </summary>
	private bool bDisableInputControl;

	protected SESoundInfo soundBtn;

	/// <summary>
	/// Corner pieces use frame 0; each owns the side piece (frame 1) at the same index in sprSides,
	/// which Show stretches along that edge.
	/// </summary>
	protected SpritePlay[] sprEdges = new SpritePlay[4];

	protected SpritePlay[] sprSides = new SpritePlay[4];

	public Vector2 vPos;

	/// <summary>
	/// Parallel to listDelegateBtns: the delegate at index i runs when button i is touched, so both
	/// lists must grow and shrink together.
	/// </summary>
	protected List<SpritePlay> listSprBtns = new List<SpritePlay>();

	private List<DelegateMethod_Dialog_Btn> listDelegateBtns = new List<DelegateMethod_Dialog_Btn>();

	protected internal PlayObjectPanel panel;

	protected SpritePlay sprMain;

	protected internal SETextMesh_Play text;

	/// <summary>
	/// Panel bounds measured in Show at full scale, before the panel is collapsed to scale 0 for
	/// the pop-in.
	/// </summary>
	protected internal SERect boundaryRect;

	/// <summary>
	/// Set once the hide overshoot has reached 1.1 and the shrink to zero has started, so
	/// FixedUpdate does not overshoot again.
	/// </summary>
	private bool bToScaleZero;

	/// <summary>
	/// Optional caller handlers; when set, each replaces the dialog's own handling of that input,
	/// and Hide clears all four.
	/// </summary>
	protected internal DelegateMethod_TouchBegin deleBeginMethod_Intercept;

	protected internal DelegateMethod_TouchMove deleMoveMethod_Intercept;

	protected internal DelegateMethod_TouchEnd deleEndMethod_Intercept;

	protected internal DelegateMethod_BackPressed deleBackPressedMethod_Intercept;

	/// <summary>
	/// Called from the fade-out end callback just before the panel and GameObject are destroyed.
	/// </summary>
	protected internal DelegateMethod_GLOBAL_DIALOG_HIDE_END deleHide_End;

	/// <summary>
	/// GameObject.Find matches active objects by name, so this sees dialogs from the three
	/// factories here but not GUIGlobalDialogWindow, which names its object differently.
	/// </summary>
	public static bool bIsShowingDialog()
	{
		return GameObject.Find("GUIGlobalDialog") != null;
	}

	/// <summary>
	/// AddComponent runs Awake at once, so the panel exists before the buttons are added; a null
	/// btnNo becomes DefaultConfirm, so that button just closes the dialog.
	/// </summary>
	public static GUIGlobalDialog Create_YesNo(DelegateMethod_Dialog_Btn btnYes, DelegateMethod_Dialog_Btn btnNo = null)
	{
		GUIGlobalDialog result = null;
		GameObject gameObject = new GameObject("GUIGlobalDialog");
		result = gameObject.AddComponent<GUIGlobalDialog>();
		result.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, btnYes, stringTable_OK);
		result.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, btnNo, stringTable_CANCEL);
		return result;
	}

	public static GUIGlobalDialog Create_Confirm(DelegateMethod_Dialog_Btn btn = null)
	{
		GUIGlobalDialog result = null;
		GameObject gameObject = new GameObject("GUIGlobalDialog");
		result = gameObject.AddComponent<GUIGlobalDialog>();
		result.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, btn, stringTable_OK);
		return result;
	}

	public static GUIGlobalDialog Create()
	{
		GUIGlobalDialog result = null;
		GameObject gameObject = new GameObject("GUIGlobalDialog");
		result = gameObject.AddComponent<GUIGlobalDialog>();
		return result;
	}

	/// <summary>
	/// Used for buttons added without a delegate; returning true makes TouchBegin hide the dialog.
	/// </summary>
	private bool DefaultConfirm()
	{
		return true;
	}

	/// <summary>
	/// Destroys every button sprite and empties both lists together so their indices stay paired,
	/// then resets the panel tint to white.
	/// </summary>
	private void Reset()
	{
		foreach (SpritePlay item in listSprBtns)
		{
			item.Destroy();
		}
		listSprBtns.Clear();
		listDelegateBtns.Clear();
		panel.SetColor(Color.white);
	}

	public SpritePlay AddButton(enGUI_GLOBAL_DIALOG_BTN nBtnStyle, DelegateMethod_Dialog_Btn delegateBtn, uint tableString)
	{
		return AddButton(nBtnStyle, delegateBtn, tableString, BF2Table.shared.GetElement_STRING(tableString).GetString());
	}

	/// <summary>
	/// Needs panel, so it works only after Awake (or Init in the window subclass) has run.
	/// </summary>
	private SpritePlay AddButton(enGUI_GLOBAL_DIALOG_BTN nBtnStyle, DelegateMethod_Dialog_Btn delegateBtn, uint tableStringStyle, string strContent)
	{
		SpritePlay spritePlay = GUIHelperClass.CreateButton(panel, nBtnStyle, tableStringStyle, strContent);
		if (delegateBtn == null)
		{
			delegateBtn = new DelegateMethod_Dialog_Btn(DefaultConfirm);
		}
		listSprBtns.Add(spritePlay);
		listDelegateBtns.Add(delegateBtn);
		return spritePlay;
	}

	/// <summary>
	/// The panel is parented to the current GUI root. Under PlayObjectRootGUI.shared the dialog
	/// sits at the world origin, otherwise at the screen centre; vPos records that position because
	/// FixedUpdate re-applies it every step.
	/// </summary>
	protected virtual void Awake()
	{
		soundBtn = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 28);
		PlayObjectBase currentGUICustum = BF2Global.shared.GetCurrentGUICustum();
		panel = PlayObjectPanel.CreatePanel(currentGUICustum);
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
		if (currentGUICustum == PlayObjectRootGUI.shared)
		{
			panel.SetWorldPosition(Vector2.zero);
			vPos = Vector2.zero;
		}
		else
		{
			panel.SetWorldPosition(BF2Screen.center);
			vPos = BF2Screen.center;
		}
	}

	/// <summary>
	/// Also stores the position in vPos, because FixedUpdate resets the panel's world position to
	/// vPos each step.
	/// </summary>
	public void SetPosition(float fX, float fY)
	{
		panel.SetWorldPosition(fX, fY);
		vPos.x = fX;
		vPos.y = fY;
	}

	public void SetPosition(Vector2 vPos_)
	{
		panel.SetWorldPosition(vPos_);
		vPos = vPos_;
	}

	public GUIGlobalDialog Show(uint stringTableID)
	{
		return Show(stringTableID, 0f, 0f);
	}

	/// <summary>
	/// An ID missing from the table is replaced with 408050010, but strText is still shown; the ID
	/// only sets the text mesh's table properties.
	/// </summary>
	public GUIGlobalDialog Show(uint stringTableID, string strText)
	{
		if (BF2Table.shared.GetElement_STRING(stringTableID) == null)
		{
			stringTableID = 408050010u;
		}
		return Show(stringTableID, strText, 0f, 0f);
	}

	/// <summary>
	/// A missing ID falls back to 408050010 with empty text; ID 0, if the table has it, also shows
	/// empty text; any other ID shows its table string.
	/// </summary>
	public GUIGlobalDialog Show(uint stringTableID, float fMinWidth, float fMinHeight)
	{
		if (BF2Table.shared.GetElement_STRING(stringTableID) == null)
		{
			return Show(408050010u, string.Empty, fMinWidth, fMinHeight);
		}
		if (stringTableID == 0)
		{
			return Show(stringTableID, string.Empty, fMinWidth, fMinHeight);
		}
		return Show(stringTableID, BF2Table.shared.GetElement_STRING(stringTableID).GetString(), fMinWidth, fMinHeight);
	}

	/// <summary>
	/// Removing pending transitions first means a Show during a running hide does not keep the old
	/// transition.
	/// </summary>
	public GUIGlobalDialog Show(uint stringTableID ,string strText, float fMinWidth, float fMinHeight)
	{
		PlayObjectTransitionManager.shared.Remove(panel);
		bShowing = true;
		bHiding = false;
		text.textMesh.SetTable_PropertyOnly(stringTableID);
		text.textMesh.SetText(strText);
		SERect rect;
		text.GetBoundaryRect(out rect);
		Vector2 size = rect.Size;
		// Text width gets 60 units of padding, then both dimensions are raised to the requested
		// minimums; e.g. text 200 wide with fMinWidth 300 gives 300.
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
		// Without buttons the frame fits the text exactly and the text is centred.
		if (listSprBtns.Count == 0)
		{
			text.SetPosition(Vector2.zero);
			vDialogSize = new Vector2(size.x, size.y);
		}
		else
		{
			listSprBtns[0].GetBoundaryRect(out rectButton);
			int nButtonCount = listSprBtns.Count;
			// Width needed for the buttons: each takes its width plus two side thicknesses, plus
			// two more at the ends; two 120-wide buttons with side 10 give 140*2+20 = 300.
			float fButtonsWidth = (rectButton.width + rectSide.height * 2f) * nButtonCount + rectSide.height * 2f;
			// The text is offset by half the button row (button height plus one side thickness),
			// and the dialog grows by that full row height.
			text.SetPosition(new Vector2(0f, (0f - (rectButton.height + rectSide.height)) / 2f));
			vDialogSize = new Vector2(Mathf.Max(size.x, fButtonsWidth), size.y + rectButton.height + rectSide.height);
		}
		// The frame is built around the panel origin. sprMain is placed at -half and scaled to
		// full size. Each corner piece turns a further 90 degrees and moves to the next corner,
		// and its side piece is stretched to that edge's length: width for 0 and 2, height for 1
		// and 3.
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
			// Spreads the buttons with equal gaps across the outer frame width. For dialog width
			// 400, side 10 and two 120-wide buttons: frame 420, gap (420-240)/3 = 60, centres at
			// -90 and 90.
			float fButtonGap = (fFrameWidth - rectButton.width * listSprBtns.Count) / (listSprBtns.Count + 1);
			for (int i = 0; i < listSprBtns.Count; i++)
			{
				if (i == 0)
				{
					// The row sits on a vertical edge of the dialog at half height minus half the
					// button height; each later button steps right by gap plus button width.
					listSprBtns[i].SetPosition((0f - fFrameWidth) / 2f + fButtonGap + rectButton.width / 2f, vDialogSize.y / 2f - rectButton.height / 2f);
				}
				else
				{
					listSprBtns[i].SetPosition(listSprBtns[i - 1].GetPosition().x + (fButtonGap + rectButton.width), vDialogSize.y / 2f - rectButton.height / 2f);
				}
			}
		}
		// Bounds are captured at full scale before the panel is set to 0; the second update
		// applies that zero scale before activation.
		panel.UpdateAnimationRecursively();
		panel.GetBoundaryRect(out boundaryRect);
		panel.SetScale(0f);
		panel.UpdateAnimationRecursively();
		panel.gameObject.SetActive(true);
		// Overshoots to 1.07; its end callback clears bShowing, and FixedUpdate then eases the
		// scale back to 1.
		PlayObjectTransitionScale playObjectTransitionScale = PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1.07f, 1.07f), 0.15f, 1000, PlayObjectTransitionEndDelegate_ScaleUP);
		int nLowestLayer = 0;
		// Dialogs under a non-root GUI use the regular handler list on layers -90000 to -110000;
		// root dialogs use the override GUI list on -9000 to -11000.
		if (panel.parentPlayObject != PlayObjectRootGUI.shared)
		{
			nLowestLayer = -89999;
			// Finds the lowest layer already used in the range (starting just above it at -89999),
			// so this dialog takes the next lower index; with none used it gets -90000.
			for (int j = -90000; j >= -110000; j--)
			{
				foreach (DelegateMethod listDelegateMethod in InputControl.listDelegateMethod)
				{
					if (listDelegateMethod.iLayerIndex == j && nLowestLayer > listDelegateMethod.iLayerIndex)
					{
						nLowestLayer = listDelegateMethod.iLayerIndex;
						break;
					}
				}
			}
			// Taken when -110000 itself is in use, where nLowestLayer - 1 would fall outside the
			// scanned range.
			if (nLowestLayer == -110000)
			{
				for (int k = -90000; k >= -110000; k--)
				{
					bool bLayerUsed = false;
					foreach (DelegateMethod listDelegateMethod2 in InputControl.listDelegateMethod)
					{
						if (listDelegateMethod2.iLayerIndex == k && nLowestLayer > listDelegateMethod2.iLayerIndex)
						{
							nLowestLayer = listDelegateMethod2.iLayerIndex;
							bLayerUsed = true;
							break;
						}
					}
					if (!bLayerUsed)
					{
						inputLayerID = k;
						break;
					}
				}
			}
			else
			{
				inputLayerID = nLowestLayer - 1;
			}
			// Touch and back-key handlers share one layer ID, which OnDestroy uses to remove both.
			InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, inputLayerID);
			InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, inputLayerID);
		}
		else
		{
			// Same search as above, on the override GUI list and its smaller range.
			nLowestLayer = -8999;
			for (int m = -9000; m >= -11000; m--)
			{
				foreach (DelegateMethod listDelegateMethod_Override_GUI in InputControl.listDelegateMethod_Override_GUI)
				{
					if (listDelegateMethod_Override_GUI.iLayerIndex == m && nLowestLayer > listDelegateMethod_Override_GUI.iLayerIndex)
					{
						nLowestLayer = listDelegateMethod_Override_GUI.iLayerIndex;
						break;
					}
				}
			}
			if (nLowestLayer == -11000)
			{
				for (int l = -9000; l >= -11000; l--)
				{
					bool bLayerUsed = false;
					foreach (DelegateMethod listDelegateMethod_Override_GUI2 in InputControl.listDelegateMethod_Override_GUI)
					{
						if (listDelegateMethod_Override_GUI2.iLayerIndex == l && nLowestLayer > listDelegateMethod_Override_GUI2.iLayerIndex)
						{
							nLowestLayer = listDelegateMethod_Override_GUI2.iLayerIndex;
							bLayerUsed = true;
							break;
						}
					}
					if (!bLayerUsed)
					{
						inputLayerID = l;
						break;
					}
				}
			}
			else
			{
				inputLayerID = nLowestLayer - 1;
			}
			InputControl.shared.ADD_DelegateMethod_Override_GUI(TouchBegin, TouchMove, TouchEnd, inputLayerID, false);
			InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, inputLayerID);
		}
		return this;
	}

	protected void PlayObjectTransitionEndDelegate_ScaleUP(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bShowing = false;
	}

	/// <summary>
	/// End of the shrink to zero: deleHide_End runs while the panel still exists; then the panel
	/// and, immediately, this GameObject are destroyed, which triggers OnDestroy.
	/// </summary>
	private void PlayObjectTransitionEndDelegate_FadeOut(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bHiding = false;
		panel.gameObject.SetActive(false);
		if (deleHide_End != null)
		{
			deleHide_End();
		}
		panel.Destroy();
		panel = null;
		Object.DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Deletes from all three handler lists because Show may have used either registration path.
	/// </summary>
	protected virtual void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod(inputLayerID);
		InputControl.shared.DEL_DelegateMethod_Override_GUI(inputLayerID);
		InputControl.shared.DEL_DelegateMethod_BackPressed(inputLayerID);
	}

	public bool isShowing()
	{
		return bShowing;
	}

	public bool isHiding()
	{
		return bHiding;
	}

	private void FixedUpdate()
	{
		if (bShowing)
		{
			// Restarts the scale-up toward 1 if the pop-in transition was removed before it
			// finished.
			if (!PlayObjectTransitionManager.shared.IsContain(panel))
			{
				PlayObjectTransitionScale playObjectTransitionScale = PlayObjectTransitionScale.CreateTransition(panel, Vector2.one, 0.15f, 1000, PlayObjectTransitionEndDelegate_ScaleUP);
			}
		}
		else if (bHiding)
		{
			if (!PlayObjectTransitionManager.shared.IsContain(panel))
			{
				// Hide overshoot: the first step below 1.1 snaps the scale to 1.1, sets
				// bToScaleZero and starts the 0.15 shrink to zero that ends in the fade-out
				// callback.
				if (!bToScaleZero)
				{
					Vector2 scale = panel.GetScale();
					if (scale.x < 1.1f)
					{
						scale.x += Time.deltaTime * 0.25f;
						if (scale.x < 1.1f)
						{
							scale.x = 1.1f;
							bToScaleZero = true;
							PlayObjectTransitionScale playObjectTransitionScale = PlayObjectTransitionScale.CreateTransition(panel, Vector2.zero, 0.15f, 1000, PlayObjectTransitionEndDelegate_FadeOut);
						}
						panel.SetScale(scale.x);
					}
				}
				else
				{
					// Restarts the shrink if its transition was removed.
					PlayObjectTransitionScale playObjectTransitionScale2 = PlayObjectTransitionScale.CreateTransition(panel, Vector2.zero, 0.15f, 1000, PlayObjectTransitionEndDelegate_FadeOut);
				}
			}
		}
		else
		{
			// Idle: eases an overshot scale back to 1 at 0.5 per second of fixed time; from 1.07
			// that takes about 0.14 seconds.
			Vector2 scale2 = panel.GetScale();
			if (scale2.x > 1f)
			{
				scale2.x -= Time.deltaTime * 0.5f;
				if (scale2.x < 1f)
				{
					scale2.x = 1f;
				}
				panel.SetScale(scale2.x);
			}
		}
		// Re-pinned every step so the panel stays at vPos.
		panel.SetWorldPosition(vPos);
	}

	/// <summary>
	/// Clearing the intercepts stops caller handlers from seeing input during the hide; the hide
	/// animation itself runs in FixedUpdate.
	/// </summary>
	public void Hide()
	{
		bShowing = false;
		bHiding = true;
		bToScaleZero = false;
		deleBeginMethod_Intercept = null;
		deleMoveMethod_Intercept = null;
		deleEndMethod_Intercept = null;
		deleBackPressedMethod_Intercept = null;
	}

	public void DisableInputControl()
	{
		bDisableInputControl = true;
	}

	private bool BackPressed()
	{
		if (deleBackPressedMethod_Intercept != null)
		{
			return deleBackPressedMethod_Intercept();
		}
		return true;
	}

	/// <summary>
	/// Order matters: disabled input returns false. During the show or hide animation, or while any
	/// transition runs, it returns true and does nothing. An intercept, when set, replaces the
	/// button handling.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (bDisableInputControl)
		{
			return false;
		}
		if (isShowing())
		{
			return true;
		}
		if (isHiding())
		{
			return true;
		}
		if (deleBeginMethod_Intercept != null)
		{
			return deleBeginMethod_Intercept(vLTPos, touch);
		}
		if (PlayObjectTransitionManager.shared.IsContain(panel))
		{
			return true;
		}
		for (int i = 0; i < listSprBtns.Count; i++)
		{
			// Hit-tests in screen-rate coordinates; the matched button's delegate returns true to
			// close the dialog or false to keep it open.
			if (listSprBtns[i].checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
			{
				SESoundManager.shared.PlayClip(soundBtn);
				if (listDelegateBtns[i]())
				{
					Hide();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only forwards; moves and ends do nothing without an intercept.
	/// </summary>
	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (deleMoveMethod_Intercept != null)
		{
			deleMoveMethod_Intercept(vLTPos, touch);
		}
	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (deleEndMethod_Intercept != null)
		{
			deleEndMethod_Intercept(vLTPos, touch);
		}
	}
}
