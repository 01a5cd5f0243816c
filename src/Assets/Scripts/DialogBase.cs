/*
 * Builds a modal dialog entirely from the static settings in SEUIDialogOption. Awake switches the
 * popup camera on. Init_UI then finds a nine-piece frame and a backdrop under the ImageBase child,
 * textures them from one shared image, and creates a UIButton per configured button, a text mesh
 * per configured text and a UIButton per configured image. Text and button heights give the dialog
 * height unless SEUIDialogOption.Size is set, and AdjustMessageWindow places the frame. The popup
 * camera reference is static and shared by every instance, and RemoveAllControlObject destroys the
 * dialog, turns that camera off and clears the options.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogBase : SEUIBase
{
	public DialogBase shared = null;
	
	/// <summary>
	/// Nine frame pieces (four edges, four corners, center) found in Init_UI; they stay null until
	/// then, so Hide and both sizing methods must run after Awake.
	/// </summary>
	UIButton Top;
	UIButton TopLeft;
	UIButton TopRight;
	UIButton Bottom;
	UIButton BottomLeft;
	UIButton BottomRight;
	UIButton Left;
	UIButton Right;
	UIButton Center;
	/// <summary>
	/// Backdrop that AdjustMessageWindow always sizes to 960x640 and Init_UI tints black at alpha
	/// 0.4.
	/// </summary>
	UIButton BackgroundAlpha;
	
	/// <summary>
	/// Played once in Init_UI, only when the component exists and SEUIDialogOption.bDialogSound is
	/// set.
	/// </summary>
	AudioSource dialogSound;
	
	/// <summary>
	/// Cached after the first successful lookup by name and shared across instances; it stays null
	/// when the object is absent, and Init_UI then renders buttons through the camera on
	/// UICameraObject instead.
	/// </summary>
	static GameObject popupCamera = null;

	public void Hide(bool hide)
	{
		Top.Hide(hide);
		TopLeft.Hide(hide);
		TopRight.Hide(hide);
		Bottom.Hide(hide);
		BottomLeft.Hide(hide);
		BottomRight.Hide(hide);
		Left.Hide(hide);
		Right.Hide(hide);
		Center.Hide(hide);
		BackgroundAlpha.Hide(hide);
	}

	/// <summary>
	/// Searches by name only while the cache is null and does nothing if nothing is found. Besides
	/// toggling the object, it sets enabled on each Behaviour on it, the camera included, so they
	/// follow the same state.
	/// </summary>
	static public void ActivePopupCamera(bool active)
	{
		if (popupCamera == null) {
			popupCamera = GameObject.Find("UICameraObject_ForPopup");
			if (popupCamera == null) {
				return;
			}
		}
		
		popupCamera.SetActive(active);

		var comps = popupCamera.GetComponents<Behaviour>();
		foreach(Behaviour c in comps) {
			c.enabled = active;
		}
	}

	public void Clear()
	{
		// Only the ten frame pieces are passed to Hide; the buttons and texts created in Init_UI
		// are not touched here.
		Hide(true);
	}

	/// <summary>
	/// Fixed layout that ignores SEUIDialogOption: a 464x224 center, 464-wide strips at y ±85,
	/// 224-tall strips at x ±265 and 16x16 corners at (±265, ±85), all at z 0.
	/// </summary>
	public void SetDefaultSize_DialogMessage()
	{
		Top.transform.localPosition = new Vector3(0f, 85f, 0f);
		Top.SetSize(464f, 16f);
				
		TopLeft.transform.localPosition = new Vector3(-265f, 85f, 0f);
		TopLeft.SetSize(16f, 16f);

		TopRight.transform.localPosition = new Vector3(265f, 85f, 0f);
		TopRight.SetSize(16f, 16f);

		Bottom.transform.localPosition = new Vector3(0f, -85f, 0f);
		Bottom.SetSize(464f, 16f);

		BottomLeft.transform.localPosition = new Vector3(-265f, -85f, 0f);
		BottomLeft.SetSize(16f, 16f);

		BottomRight.transform.localPosition = new Vector3(265f, -85f, 0f);
		BottomRight.SetSize(16f, 16f);
		
		Left.transform.localPosition = new Vector3(-265f, 0f, 0f);
		Left.SetSize(16f, 224f);

		Right.transform.localPosition = new Vector3(265f, 0f, 0f);
		Right.SetSize(16f, 224f);

		Center.transform.localPosition = Vector3.zero;
		Center.SetSize(464f, 224f);
	}

	/// <summary>
	/// Lays the frame out as a width x height rectangle centered on pos, with each 16-pixel border
	/// piece centered 8 inside the outer edge and the center and strips shortened by 32. Example:
	/// 780 x 300 at the origin gives a 748x268 center, the top strip at y 142, the left strip at x
	/// -382 and corners at (±382, ±142).
	/// </summary>
	void AdjustMessageWindow(Vector2 pos, int width, int height)
	{
		// The clamp to at least 40 keeps the center and strips at a positive size (40 - 32 = 8).
		if (width < 40) {
			width = 40;
		}
		if (height < 40) {
			height = 40;
		}
		
		int space = 32;
		
		// The frame sits at z -2 and the backdrop at z -1. Init_UI puts buttons at -10 and texts
		// at -20.
		float backZ = -1f;
		float lineZ = -2f;
		
		
		Center.transform.localPosition = new Vector3(pos.x, pos.y, lineZ);
		Center.SetSize(width - space, height - space);
		
		Bottom.transform.localPosition = new Vector3(0f+pos.x, -height * 0.5f + 8f+pos.y, lineZ);
		Bottom.SetSize(width - space, 16f);
		
		Top.transform.localPosition = new Vector3(0f+pos.x, height * 0.5f - 8f+pos.y, lineZ);
		Top.SetSize(width - space, 16f);
		
		Left.transform.localPosition = new Vector3(-width * 0.5f + 8f+pos.x, 0f+pos.y, lineZ);
		Left.SetSize(16f, height - space);
		
		Right.transform.localPosition = new Vector3(width * 0.5f - 8f+pos.x, 0f+pos.y, lineZ);
		Right.SetSize(16f, height - space);
		
		TopLeft.transform.localPosition = new Vector3(-width * 0.5f + 8f+pos.x, height * 0.5f - 8f+pos.y, lineZ);
		TopLeft.SetSize(16f, 16f);
		
		TopRight.transform.localPosition = new Vector3(width * 0.5f - 8f+pos.x, height * 0.5f - 8f+pos.y, lineZ);
		TopRight.SetSize(16f, 16f);
		
		BottomLeft.transform.localPosition = new Vector3(-width * 0.5f + 8f+pos.x, -height * 0.5f + 8f+pos.y, lineZ);
		BottomLeft.SetSize(16f, 16f);
		
		BottomRight.transform.localPosition = new Vector3(width * 0.5f - 8f+pos.x, -height * 0.5f + 8f+pos.y, lineZ);
		BottomRight.SetSize(16f, 16f);

		// The backdrop ignores pos and the requested size.
		BackgroundAlpha.transform.localPosition = new Vector3(0, 0, backZ);
		BackgroundAlpha.SetSize(960, 640);
	}

	/// <summary>
	/// Clears the static options that Init_UI reads, besides destroying the object and turning the
	/// shared popup camera off.
	/// </summary>
	public override void RemoveAllControlObject() {
		Object.Destroy(gameObject);
		ActivePopupCamera(false);
		SEUIDialogOption.Clear();
	}
	void Close_Common()
	{	
	}

	/// <summary>
	/// Calls base.Awake itself because the overriding Awake does not. Everything built here comes
	/// from SEUIDialogOption, so that data has to be filled in before this object wakes.
	/// </summary>
	void Init_UI()
	{
		base.Awake();

		dialogSound = gameObject.GetComponent<AudioSource>();
		if (dialogSound != null && SEUIDialogOption.bDialogSound) {
			dialogSound.Play();
		}

		// GUI_Popup is used whenever the popup camera object exists, otherwise GUI. Every frame
		// piece, button, image and text below gets this layer.
		int layer = LayerMask.NameToLayer("GUI");
		
		if (GameObject.Find("UICameraObject_ForPopup") != null)
			layer = LayerMask.NameToLayer("GUI_Popup");
		
		// Expects ImageBase to hold children named Top, TopLeft, TopRight, Bottom, BottomLeft,
		// BottomRight, Left, Right, Center and BG. A missing one throws on the GetComponent call
		// below.
		Transform bg = transform.FindChild("ImageBase");
		for (int i = 0; i < bg.childCount; i++)
		{
			bg.GetChild(i).gameObject.layer = layer;
		}

		Top = bg.FindChild("Top").GetComponent<UIButton>();
		TopLeft = bg.FindChild("TopLeft").GetComponent<UIButton>();
		TopRight = bg.FindChild("TopRight").GetComponent<UIButton>();

		Bottom = bg.FindChild("Bottom").GetComponent<UIButton>();
		BottomLeft = bg.FindChild("BottomLeft").GetComponent<UIButton>();
		BottomRight = bg.FindChild("BottomRight").GetComponent<UIButton>();

		Left = bg.FindChild("Left").GetComponent<UIButton>();
		Right = bg.FindChild("Right").GetComponent<UIButton>();

		Center =  bg.FindChild("Center").GetComponent<UIButton>();
		BackgroundAlpha = bg.FindChild("BG").GetComponent<UIButton>();

		Texture baseTex = new Texture();
		baseTex = Resources.Load("Data/EZGUI_IMAGE/Dialog_UI_18") as Texture;

		// Each piece takes a different region of the one image. Corners use 0.4x0.4 at offsets 0
		// or 0.6, edges use 0.2 along their stretched axis, and Center and BG share the 0.2x0.2
		// middle.
		Top.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.4f, 0.6f), new Vector2(0.2f, 0.4f));
		Top.SetUVs(new Rect(0, 0, 1, 1));

		TopLeft.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0f, 0.6f), new Vector2(0.4f, 0.4f));
		TopLeft.SetUVs(new Rect(0, 0, 1, 1));

		TopRight.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.6f, 0.6f), new Vector2(0.4f, 0.4f));
		TopRight.SetUVs(new Rect(0, 0, 1, 1));

		Bottom.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.4f, 0f), new Vector2(0.2f, 0.4f));
		Bottom.SetUVs(new Rect(0, 0, 1, 1));

		BottomLeft.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0f, 0f), new Vector2(0.4f, 0.4f));
		BottomLeft.SetUVs(new Rect(0, 0, 1, 1));

		BottomRight.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.6f, 0f), new Vector2(0.4f, 0.4f));
		BottomRight.SetUVs(new Rect(0, 0, 1, 1));

		Left.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0f, 0.4f), new Vector2(0.4f, 0.2f));
		Left.SetUVs(new Rect(0, 0, 1, 1));

		Right.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.6f, 0.4f), new Vector2(0.4f, 0.2f));
		Right.SetUVs(new Rect(0, 0, 1, 1));

		Center.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.2f));
		Center.SetUVs(new Rect(0, 0, 1, 1));

		BackgroundAlpha.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, baseTex, new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.2f));
		BackgroundAlpha.SetUVs(new Rect(0, 0, 1, 1));
		BackgroundAlpha.SetColor(new Color(0, 0, 0, 0.4f));


		
		UIButton baseBtn = null;
		
		GameObject go = null;

		int heightMax = 0;
		List<UIButton> vButtons = new List<UIButton>();
		
		// One UIButton per Btns entry, named after its methodStr and rendered through the popup
		// camera when one was cached.
		for (int i = 0; i < SEUIDialogOption.Btns.Count; i++) {
			go  = new GameObject(SEUIDialogOption.Btns[i].methodStr.ToString());
			baseBtn = go.AddComponent<UIButton>();
			go.transform.parent = transform;
			
			if (popupCamera == null) {
				baseBtn.RenderCamera = GameObject.Find("UICameraObject").GetComponent<Camera>();
			}
			else {
				baseBtn.RenderCamera = popupCamera.camera;
			}

			// Without a methodScript, the method named by methodStr is invoked on this dialog.
			// Otherwise it is invoked on the given script.
			if(SEUIDialogOption.Btns[i].methodScript == null && SEUIDialogOption.Btns[i].methodStr != null)
			{
				baseBtn.scriptWithMethodToInvoke = this;
				baseBtn.methodToInvoke = SEUIDialogOption.Btns[i].methodStr;
			}
			else
			{
				baseBtn.scriptWithMethodToInvoke = SEUIDialogOption.Btns[i].methodScript;
				baseBtn.methodToInvoke = SEUIDialogOption.Btns[i].methodStr;
			}

			baseBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, SEUIDialogOption.Btns[i].tex);

			// Message is applied only when eleStringForProperty is set too.
			if(SEUIDialogOption.Btns[i].eleStringForProperty != null)
			{
				baseBtn.EleString = SEUIDialogOption.Btns[i].eleStringForProperty;
			
				if(SEUIDialogOption.Btns[i].Message != null)
				{
					baseBtn.spriteText.SetText(SEUIDialogOption.Btns[i].Message);
				}
			}

			baseBtn.soundOnClick = SEUIDialogOption.Btns[i].audio;

			// Sized to the texture's pixel size. heightMax keeps the tallest button for the layout
			// below.
			baseBtn.SetSize(SEUIDialogOption.Btns[i].tex.width, SEUIDialogOption.Btns[i].tex.height);

			go.layer = layer;
			baseBtn.SetGameObjectLayer(layer);
			
			vButtons.Add(baseBtn);
			
			if (heightMax < baseBtn.height)
				heightMax = (int)baseBtn.height;
		}
		
		// Starts at 60 and adds each text's height. The dialog height is this sum plus heightMax
		// plus 60. Example: two texts 30 high and buttons 80 high give 120 + 80 + 60 = 260.
		float fTextPositonY = 60;
		List<SETextMesh_EZ> vTextMesh_EZ = new List<SETextMesh_EZ>();
		
		for (int i = 0; i < SEUIDialogOption.Texts.Count; i++) {
			SETextMesh_EZ textMesh_EZ = SETextMesh_EZ.CreateTextMesh_EZ();
			go = textMesh_EZ.gameObject;
			go.transform.parent = transform;
			textMesh_EZ.SetTable_PropertyOnly(SEUIDialogOption.Texts[i].eleStringForProperty);
			textMesh_EZ.SetText(SEUIDialogOption.Texts[i].Message);
			textMesh_EZ.transform.localPosition = SEUIDialogOption.Texts[i].pos;
			textMesh_EZ.alignment = (SpriteText.Alignment_Type)SEUIDialogOption.Texts[i].alignment;
			
			go.layer = layer;
			
			fTextPositonY += textMesh_EZ.GetSize().y;
			
			vTextMesh_EZ.Add(textMesh_EZ);
		}
		
		float fDialogHeight = heightMax + 60 + fTextPositonY;
		
		for (int i = 0; i < vTextMesh_EZ.Count; i++)
		{
			// Texts with a nonzero pos keep it and only get z -20. Others are centered in x and
			// placed fontSize below half the dialog height, scaled by BF2Screen.ScreenRateHeight.
			// Example: height 260 and fontSize 24 give 106 times that rate.
			vTextMesh_EZ[i].SetAnchor(TextAnchor.UpperCenter);
			if(SEUIDialogOption.Texts[i].pos != Vector2.zero) {
				vTextMesh_EZ[i].transform.localPosition = new Vector3(SEUIDialogOption.Texts[i].pos.x, SEUIDialogOption.Texts[i].pos.y, -20);
			}
			else{
				float _y = 0 + vTextMesh_EZ[i].textMesh.fontSize;
				vTextMesh_EZ[i].transform.localPosition = new Vector3(0, (fDialogHeight * 0.5f - _y) * BF2Screen.ScreenRateHeight, -20);
			}
		}
		
		// A nonzero Size replaces the computed frame size, and buttons are not positioned in that
		// branch.
		if(SEUIDialogOption.Size != Vector2.zero)
		{
			AdjustMessageWindow(Vector2.zero, (int)SEUIDialogOption.Size.x, (int)SEUIDialogOption.Size.y);
		}
		else {
			// Automatic layout: a 780-wide frame, and each row is centered so the tallest button's
			// bottom sits 30 above the lower edge (height 260, heightMax 80: y -60). One button
			// goes at x 0, two at ±165, three at 0 and at ±(first width + 40). Buttons after the
			// third are not positioned.
			float fBtnPositionY = 30;
			AdjustMessageWindow(Vector2.zero, 780, (int)fDialogHeight);
			if (vButtons.Count == 1) {
				vButtons[0].transform.localPosition = new Vector3(0, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
			}
			else if (vButtons.Count == 2) {
				vButtons[0].transform.localPosition = new Vector3(-165, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
				vButtons[1].transform.localPosition = new Vector3(165, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
			}
			else if (vButtons.Count >= 3) {
				float width = vButtons[0].width;
				vButtons[0].transform.localPosition = new Vector3(-width - 40, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
				vButtons[1].transform.localPosition = new Vector3(0, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
				vButtons[2].transform.localPosition = new Vector3(width + 40, -fDialogHeight * 0.5f + fBtnPositionY + heightMax * 0.5f, -10);
			}
		}
		
		
		// Image buttons get no click handler here. Each takes its texture size and given pos, and
		// starts active only when show is true.
		for (int i = 0; i < SEUIDialogOption.BtnImgs.Count; i++) {
			go  = new GameObject(SEUIDialogOption.BtnImgs[i].tex.ToString());
			baseBtn = go.AddComponent<UIButton>();
			go.transform.parent = transform;
			
			if (popupCamera == null) {
				baseBtn.RenderCamera = GameObject.Find("UICameraObject").GetComponent<Camera>();
			}
			else {
				baseBtn.RenderCamera = popupCamera.camera;
			}

			baseBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, SEUIDialogOption.BtnImgs[i].tex);
			baseBtn.SetSize(SEUIDialogOption.BtnImgs[i].tex.width, SEUIDialogOption.BtnImgs[i].tex.height);
			
			baseBtn.transform.localPosition = SEUIDialogOption.BtnImgs[i].pos;
			
			go.layer = layer;
			baseBtn.SetGameObjectLayer(layer);
			
			if (SEUIDialogOption.BtnImgs[i].show)
			{
				go.SetActive(true);
			}
			else
			{
				go.SetActive(false);
			}
		}
		// Unhides the frame once everything is built.
		Hide(false);
	}
	
	public bool TouchBegin_DMPopUp(Vector2 vLTPos, BF2Touch touch) {
		return false;
	}

	public void TouchMove_DMPopUp(Vector2 vLTPos, BF2Touch touch) {
	}

	public void TouchEnd_DMPopUp(Vector2 vLTPos, BF2Touch touch) {
	}

	/// <summary>
	/// Order matters: ActivePopupCamera fills the static popupCamera cache that Init_UI checks when
	/// choosing each button's camera.
	/// </summary>
	protected override void Awake()
	{
		shared = this;

		ActivePopupCamera(true);

		Init_UI();
	}
	
	protected override void OnDestroy()
	{
		// Cleared before the base teardown runs.
		shared = null;

		base.OnDestroy();
	}
}
