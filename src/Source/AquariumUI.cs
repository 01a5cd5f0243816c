/*
 * Drives the aquarium screen's main button panel. It wires scene buttons to handler methods by
 * name, lays them out for the owner or for a visitor, and toggles two pop-out windows: one for
 * switching among three aquariums and one for five fish-food slots. Picking a slot puts a floating
 * food icon at the touch. Each later GiveFishFood call spends one unit from the shared aquarium
 * data, saves it, and starts a four-step swing in FixedUpdate that spawns the food midway and, at
 * the end, switches to the next non-empty slot. Awake must build the count labels before Init_UIs,
 * which must find the window buttons before SetInitFishFood lays out the slots.
 */
using UnityEngine;
using System.Collections.Generic;


// Aquarium UI Panel
public class AquariumUI : SEUIBase
{
	/// <summary>
	/// Resources folder prefix; every texture name this class loads is appended to it.
	/// </summary>
	private string aquaResPath = "Data/EZGUI_IMAGE/Aquarium/";
	
	private UIPanel panel;
	private UIButton		btnExit;
	private UIButton		btnFishFood;
	private UIButton		btnAquaEditor;
	private UIButton		btnWeekTop;
	private UIButton		btnPicture;
	private UIButton		btnAquaChange;
	private UIButton		btnAddFriend;		// 친구 추가 (아쿠리움 방문하면)
	
	/// <summary>
	/// Like-button animation, created only by the visitor layout; it stays null for the owner and
	/// is nulled again after it fades out or is destroyed.
	/// </summary>
	private AnimationPlay	aniGiveCoolButton;

	/// <summary>
	/// Gates for the click handlers: each gated handler returns at once while its flag is false.
	/// All start true and change only through SetAquariumUIPushStateButtons; the aquarium switch
	/// buttons and the add-food button are not gated.
	/// </summary>
	private bool			bPushState_btnExit = true;
	private bool			bPushState_btnFishFood = true;
	private bool			bPushState_btnAquaEditor = true;
	private bool			bPushState_btnWeekTop = true;
	private bool			bPushState_btnPicture = true;
	private bool			bPushState_btnAquaChange = true;
	private bool			bPushState_btnAddFriend = true;
	
	// aquarium change window
	private GameObject		aquaChangeBase;
	private UIButton		btnAquaChangeWindow;
	private UIButton		btnAquaChange1;
	private UIButton		btnAquaChange2;
	private UIButton		btnAquaChange3;
	
	public UIButton GetBtnAquaChange1() { return btnAquaChange1; }
	public UIButton GetBtnAquaChange2() { return btnAquaChange2; }
	public UIButton GetBtnAquaChange3() { return btnAquaChange3; }
	
	// fish food window
	private GameObject		aquaFFBase;
	private UIButton		btnAquaFFWindow;
	private UIButton		btnAquaFFAdd;
	private UIButton		btnAquaFFWindowTri;
	
	/// <summary>
	/// One slot per fish-food kind. The length bounds RefreshFFTextCount and the slot loops, and it
	/// must match the five entries in SetInitFishFood's size tables and the OnFishFood0 to
	/// OnFishFood4 handlers.
	/// </summary>
	private UIButton[]		btnArrFF = new UIButton[5];
	
	private PlayObjectPanel						txtArrFFRootPanel;
	/// <summary>
	/// Count labels in the same slot order as btnArrFF. HideCurrentFood and FishFoodAutoChangeCheck
	/// read their text back as the count, so it must stay a plain integer.
	/// </summary>
	private SETextMesh_Play[]					arrTxtFFCountPlay = new SETextMesh_Play[5];			// 밥 카운트
	
	/// <summary>
	/// Floating icon for the held food, created lazily in HideCurrentFood. It is destroyed when a
	/// touch hits UI, by CloseFishFoodCheck, or when food runs out; Unity's null test then reads
	/// true, so the next pick recreates it.
	/// </summary>
	private UIButton	btnCurrentFishFood;
	
	/// <summary>
	/// Count shown beside the floating icon; it mirrors the held slot and is what GiveFishFood
	/// tests before spending.
	/// </summary>
	private SETextMesh_Play	txtCurrentFishFood;
	
	/// <summary>
	/// bGetFishFood lets GetCurrentFishFood move the icon. bGiveFishFood marks a running swing, and
	/// bSwitchGiveFishFood gives its direction: outward while true, back while false.
	/// </summary>
	private bool		bGetFishFood = false,
						bGiveFishFood = false,
						bSwitchGiveFishFood = false;
	
	/// <summary>
	/// Swing step counter; it goes from 0 to 2 on the way out and back to 0 on the return.
	/// </summary>
	private int			fishFoodRotateCount = 0;
	
	/// <summary>
	/// Slot of the held food, -1 until one is picked; CreateFishFood and GiveFishFood use it to
	/// index the shared data and the labels.
	/// </summary>
	private int			currentFishFoodIndex = -1;
	
	/// <summary>
	/// Snapshot held from OnClickPicture until the save-to-album prompt is answered; either answer
	/// destroys it.
	/// </summary>
	private UnityEngine.Texture2D		texPicture = null;
	
	/// <summary>
	/// Shared alpha for all blinking icons, ramped between 0 and 1; the flag holds the ramp
	/// direction, with SHOW meaning rising and HIDE falling.
	/// </summary>
	private float		blinkBaseIconAlpha = 0.0f;
	private UI_ICON_FLAG				blinkBaseIconFlag = UI_ICON_FLAG.SHOW;
	/// <summary>
	/// Buttons currently blinking, rebuilt from scratch by each SetBlinkAquariumUIButtons call.
	/// </summary>
	List< UIButton >					listBlinkAquariumUIButtons = new List< UIButton >();

	public UIPanel Panel { get { return panel; } set { panel = value; } }

	/// <summary>
	/// The setter ignores its value, so only this class sets the icon.
	/// </summary>
	public UIButton BtnCurrentFishFood { get { return btnCurrentFishFood; } set { } }
	
	public bool IsCurrentFishFood() { return btnCurrentFishFood != null; }

	// 좋아요(쿨) 버튼 노출 여부
	public void ShowGiveCoolButton(bool bShow)
	{
		// Does nothing when the like button was never created or has already been cleared after
		// fading out.
		if (aniGiveCoolButton != null)
		{
			if (bShow == true) aniGiveCoolButton.Active();
			else aniGiveCoolButton.InActive();
		}
	}
	
	// 가운데 메인 화면의 아이콘 버튼들을 블링킹 시킴
	public void SetBlinkAquariumUIButtons(UI_ICON_FLAG exit, UI_ICON_FLAG fishFood, UI_ICON_FLAG aquaEditor, UI_ICON_FLAG weekTop, UI_ICON_FLAG picture, UI_ICON_FLAG aquaChange, UI_ICON_FLAG addFriend)
	{
		// Buttons flagged HIDE are left out and reset to opaque white, so they do not freeze at a
		// partial alpha; any other flag adds the button. Passing HIDE for all seven empties the
		// list, which stops the blinking.
		listBlinkAquariumUIButtons.Clear();
		if (exit != UI_ICON_FLAG.HIDE)				listBlinkAquariumUIButtons.Add( btnExit );
		else										btnExit.SetColor( Color.white );
		
		if (fishFood != UI_ICON_FLAG.HIDE)			listBlinkAquariumUIButtons.Add( btnFishFood );
		else										btnFishFood.SetColor( Color.white );
		
		if (aquaEditor != UI_ICON_FLAG.HIDE)		listBlinkAquariumUIButtons.Add( btnAquaEditor );
		else										btnAquaEditor.SetColor( Color.white );
		
		if (weekTop != UI_ICON_FLAG.HIDE)			listBlinkAquariumUIButtons.Add( btnWeekTop );
		else										btnWeekTop.SetColor( Color.white );
		
		if (picture != UI_ICON_FLAG.HIDE)			listBlinkAquariumUIButtons.Add( btnPicture );
		else										btnPicture.SetColor( Color.white );
		
		if (aquaChange != UI_ICON_FLAG.HIDE)		listBlinkAquariumUIButtons.Add( btnAquaChange );
		else										btnAquaChange.SetColor( Color.white );
		
		if (addFriend != UI_ICON_FLAG.HIDE)			listBlinkAquariumUIButtons.Add( btnAddFriend );
		else										btnAddFriend.SetColor( Color.white );
	}
	
	// 가운데 메인 화면의 아이콘 버튼들을 근본 프로세스에서 실행함
	public void ProcessBlinkAquariumUIButtons()
	{
		// With no blinking buttons, the alpha and direction stay where they were, so the next
		// blink set resumes from that point.
		if (listBlinkAquariumUIButtons.Count <= 0)		return;
		
		if (blinkBaseIconFlag == UI_ICON_FLAG.SHOW)
		{
			// Steps of 0.07: from 0, the alpha is 0.98 after 14 calls and 1.05 on the 15th, which
			// is clamped to 1 and reverses the ramp, so a full fade in and out takes 30 calls.
			blinkBaseIconAlpha += 0.07f;
			if (blinkBaseIconAlpha >= 1.0f)
			{
				blinkBaseIconAlpha = 1.0f;
				blinkBaseIconFlag = UI_ICON_FLAG.HIDE;
			}
		}
		else
		{
			blinkBaseIconAlpha -= 0.07f;
			if (blinkBaseIconAlpha <= 0.0f)
			{
				blinkBaseIconAlpha = 0.0f;
				blinkBaseIconFlag = UI_ICON_FLAG.SHOW;
			}
		}
		
		// Every listed button gets the same alpha, so they blink in step.
		foreach( UIButton btn in listBlinkAquariumUIButtons )
		{
			btn.SetColor( new Color(1f, 1f, 1f, blinkBaseIconAlpha) );
		}
	}
	
	public void SetActiveAquariumUIPushStateButtons()
	{
		// Re-enables every handler gated by the push-state flags.
		SetAquariumUIPushStateButtons( true , true , true , true , true , true , true );
	}
	
	public void SetAquariumUIPushStateButtons(bool exit, bool fishFood, bool aquaEditor, bool weekTop, bool picture, bool aquaChange, bool addFriend)
	{
		bPushState_btnExit = exit;
		bPushState_btnFishFood = fishFood;
		bPushState_btnAquaEditor = aquaEditor;
		bPushState_btnWeekTop = weekTop;
		bPushState_btnPicture = picture;
		bPushState_btnAquaChange = aquaChange;
		bPushState_btnAddFriend = addFriend;
	}
	
	public void RefreshFFTextCount(int index)
	{
		// Ignores indexes outside 0 to 4. The label is refreshed from the shared aquarium data,
		// not from local counts.
		if (btnArrFF.Length <= index || index < 0)	return;
		arrTxtFFCountPlay[index].textMesh.SetText(UserAquariumInfo.MyShared().GetAquariumData().GetFishFoodInfoByIndex(index).count.ToString());
	}
	
	// AquariumUI 초기화
	public void OnMainAllUI(bool hide)
	{
		// Hides or shows the six main buttons and both pop-out windows together; the add-friend
		// button is not touched.
		btnAquaChange.Hide( hide );
		btnAquaEditor.Hide( hide );
		btnExit.Hide( hide );
		btnFishFood.Hide( hide );
		btnPicture.Hide( hide );
		btnWeekTop.Hide( hide );
		OnAquariumChangeWindow( hide );
		OnClickFishFoodWindow( hide );
	}
	
	public void OnAquariumChangeWindow(bool hide)
	{
		// The switch window background and its three buttons are always hidden or shown as one
		// group.
		btnAquaChangeWindow.Hide( hide );
		btnAquaChange1.Hide( hide );
		btnAquaChange2.Hide( hide );
		btnAquaChange3.Hide( hide );
	}
	
	public void OnClickFishFoodWindow(bool hide)
	{
		// Slots whose button does not exist are skipped, and each count label follows its button,
		// so a label never shows without its slot.
		btnAquaFFWindow.Hide( hide );
		btnAquaFFAdd.Hide( hide );
		btnAquaFFWindowTri.Hide( hide );
		for(int i = 0 ; i < btnArrFF.Length ; i++)
		{
			if (btnArrFF[i] != null)
			{
				btnArrFF[i].Hide( hide );
				
				if (arrTxtFFCountPlay[i] != null)
				{
					if (hide == true)	arrTxtFFCountPlay[i].InActive();
					else				arrTxtFFCountPlay[i].Active();
				}
			}
		}
	}
	
	// 1-1. Check FishFood UI Button is Hided
	public bool IsSelectedFishFood()
	{
		// A held icon counts only while visible, whereas IsCurrentFishFood checks only that the
		// object exists.
		return BtnCurrentFishFood != null && btnCurrentFishFood.IsHidden() == false;
	}

	// 1-2. Check FishFood UI
	public bool IsSelectedFishFoodWindow()
	{
		// The background button's visibility stands for the whole window, since
		// OnClickFishFoodWindow hides and shows its parts together.
		return btnAquaFFWindow.IsHidden() == false;
	}
	
	// 2. Check Change Aquarium UI
	public bool IsSelectedChangeAquarium()
	{
		return btnAquaChangeWindow.IsHidden() == false;
	}
	
	// init FishFood Button
	private void SetInitFishFood()
	{
		// Clears slots built by an earlier call; each count label is hidden with its button and
		// shown again only by OnClickFishFoodWindow.
		for(int i = 0 ; i < btnArrFF.Length ; i++)
		{
			if (btnArrFF[i])
			{
				GameObject.Destroy(btnArrFF[i].transform.gameObject);
				
				if (arrTxtFFCountPlay[i])	arrTxtFFCountPlay[i].InActive();
			}
		}
	
		int startIndex = 0;
		// Per-slot image sizes, with slot 0 smallest. Both tables have five entries, which fixes
		// how many slots are built and must not exceed the length of btnArrFF.
		int[] widths = { 72, 76, 76, 79, 80 };
		int[] heights = { 56, 62, 65, 70, 73 };
		
		// Every slot is read from the shared data by its index, so startIndex always ends at 5 and
		// AdjustFishFoodButton lays out five buttons.
		for(int i = 0 ; i < widths.Length ; i++)
		{
			FishFoodInfo fishInfo = UserAquariumInfo.MyShared().GetAquariumData().GetFishFoodInfoByIndex(i);
			
			AddFishFoodList( fishInfo.id, i, fishInfo.count, widths[i], heights[i] );
			startIndex++;
		}
		AdjustFishFoodButton( startIndex );
	}
	
	private void MessageFishFoodEmpty()
	{
		// The Yes button leads to OnFishFoodEmptyOK, which opens the shop on the fish-food list.
		GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( OnFishFoodEmptyOK ) ).Show( (uint)404070050 );	// 먹이가 부족합니다. 먹이 상점으로 가겠습니까?
	}
	
	public void HideCurrentFood(bool hide, UIButton currBtn, SETextMesh_Play currText, int index)
	{
		// Only picking up is gated: with hide false, a slot whose label reads 0 or less shows the
		// empty-food prompt and leaves the icon unchanged. Convert.ToInt32 throws FormatException
		// if the label is not an integer.
		if (hide == false && System.Convert.ToInt32(arrTxtFFCountPlay[index].textMesh.GetText()) <= 0)
		{
			MessageFishFoodEmpty();
			return;
		}
		
		// Created on first use or after an earlier icon was destroyed, on the GUI layer under this
		// panel.
		if (btnCurrentFishFood == null)
		{
			GameObject fish = new GameObject( "CurrentFishFood" );
			Debug.Log(fish);
			btnCurrentFishFood = fish.AddComponent< UIButton > ();
			fish.layer = LayerMask.NameToLayer( "GUI" );
			fish.transform.parent = transform;
		}
		
		// The icon copies the slot button's normal texture and is fixed at 71 by 71. Its collider
		// is turned off, so it does not catch touches meant for the scene.
		btnCurrentFishFood.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, currBtn.GetTextureByState( UIButton.CONTROL_STATE.NORMAL ) );
		btnCurrentFishFood.Hide(hide);
		btnCurrentFishFood.SetSize(71, 71);
		btnCurrentFishFood.collider.enabled = false;
		// Maps screen pixels onto the 960 by 640 layout with the origin at the centre. On a 1920
		// by 1280 screen both factors are 0.5, so a touch at (960, 640) gives -480 + 480 = 0 and
		// -320 + 320 = 0, the panel centre.
		Vector2 convert = new Vector2( 960f / Screen.width, 640f / Screen.height );
		if (InputControl.shared.lastTouch != null)
		{
			btnCurrentFishFood.transform.localPosition = new Vector3( -480f + (convert.x * InputControl.shared.lastTouch.position.x), -320f + (convert.y * InputControl.shared.lastTouch.position.y), 0 );
		}
		
		if (hide == true)
		{
			txtCurrentFishFood.InActive();
		}
		else
		{
			txtCurrentFishFood.textMesh.SetText( currText.textMesh.GetText() );
			// The label sits 38 units right of the icon and 46 below it; y is negated for the text
			// panel's coordinates.
			txtCurrentFishFood.SetWorldPosition( btnCurrentFishFood.transform.localPosition.x + 38, -btnCurrentFishFood.transform.localPosition.y - 46);
			txtCurrentFishFood.Active();
		}
		
		// From here on, each GiveFishFood call moves the icon to the touch through
		// GetCurrentFishFood.
		bGetFishFood = true;
		Debug.Log("bGetFishFood:"+bGetFishFood.ToString());
	}
	
	#region call function by string
    /// <summary>
    /// Each slot button finds its handler by the name "OnFishFood" plus its index, so these five
    /// names must match AddFishFoodList. Every handler closes the window, records the slot, then
    /// picks up its food.
    /// </summary>
    private void OnFishFood0()
    {
		OnClickFishFoodWindow( true );
		currentFishFoodIndex = 0;
		HideCurrentFood( false, btnArrFF[0], arrTxtFFCountPlay[0], 0);
    }
	
    private void OnFishFood1()
    {
		OnClickFishFoodWindow( true );
		currentFishFoodIndex = 1;
		HideCurrentFood( false, btnArrFF[1], arrTxtFFCountPlay[1], 1);
    }
	
    private void OnFishFood2()
    {
		OnClickFishFoodWindow( true );
		currentFishFoodIndex = 2;
		HideCurrentFood( false, btnArrFF[2], arrTxtFFCountPlay[2], 2);
    }
	
    private void OnFishFood3()
    {
		OnClickFishFoodWindow( true );
		currentFishFoodIndex = 3;
		HideCurrentFood( false, btnArrFF[3], arrTxtFFCountPlay[3], 3);
    }
	
    private void OnFishFood4()
    {
		OnClickFishFoodWindow( true );
		currentFishFoodIndex = 4;
		HideCurrentFood( false, btnArrFF[4], arrTxtFFCountPlay[4], 4);
    }
	#endregion
	
    /// <summary>
    /// Builds one slot button under the AquaFishFoodBase child, calling OnFishFood plus the index
    /// and textured from the food id; AdjustFishFoodButton sets its final position afterwards.
    /// </summary>
    private void AddFishFoodList(uint id, int index, int count, int width, int height)
    {
		GameObject go = new GameObject();
		
        UIButton b = go.AddComponent< UIButton > ();
		btnArrFF[index] = b;
		
        go.layer = LayerMask.NameToLayer( "GUI" );
        b.transform.parent = transform.FindChild( "AquaFishFoodBase" ).transform;
        go.name = b.name;
        go.transform.position = new Vector3( 0, 12, -1.0f );
        b.scriptWithMethodToInvoke  = this;
        b.methodToInvoke = "OnFishFood" + index.ToString();
		
		// The texture name comes from where the id sits in the food folder; the third element, for
		// example, gives AQUA_UI_FF2.
		string resName = GetResName( id );
		b.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, aquaResPath + resName );
		b.width = width;
		b.height = height;
		
		// The label is null only if Init_UIs_TextMeshPlay has not run.
		if (arrTxtFFCountPlay[index] != null)
		{
			arrTxtFFCountPlay[index].textMesh.SetText(count.ToString());
		}
    }
	
	/// <summary>
	/// Lists every element under equipment folder 50402 and its subfolders, and maps each UIID to
	/// "AQUA_UI_FF" plus its list position. CreateFishFood uses the same position as the animation
	/// index, so images and animations stay paired only while that order holds. Dictionary.Add
	/// throws on a repeated UIID, and the lookup throws KeyNotFoundException for an id not in the
	/// folder.
	/// </summary>
	private string GetResName(uint id)
	{
		// 앞자리까지만 검사
		List<BF2TableElement> listEquip = new List< BF2TableElement >();
		BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.EQUIP, (uint) 50402 ).GetElementsIncludeSubFolder( listEquip );
		Dictionary< uint, string > dicResName = new Dictionary< uint, string >();
		for(int i = 0 ; i < listEquip.Count ; i++)
		{
			dicResName.Add( listEquip[i].UIID, ("AQUA_UI_FF" + i.ToString()) );
		}
			
		return dicResName[id];
	}
	
	
    /// <summary>
    /// Places the slots 70 units apart. With startX = 70, slot 4 lands at 70 - 0 - 81 = -11 and
    /// slot 3 at -81, down to slot 0 at -291. The window is count * 88 wide (440 for five slots)
    /// and shifted by (count - 3) * -65, or -130; the add button's last assignment puts it at (52,
    /// 0).
    /// </summary>
    private void AdjustFishFoodButton(int count)
    {
        float startX = 0;
        float inter = 70;
        // btn 이미지에 따라 offset값을 보정하는 것으로 변경

        int d = 0;
		startX = inter;
        for (int i = 4; i >= 0 ; i--)
        {
            btnArrFF[i].transform.localPosition = new Vector3(startX - (d * inter) - 81, 12, -1.0f);
            d++;
        }
        btnAquaFFWindow.width = count * 88;
        btnAquaFFWindow.transform.localPosition = new Vector3((count - 3) * -65, 0, 0);
        btnAquaFFAdd.transform.localPosition = new Vector3((count - 3) * -32, -28, -1.0f);
        btnAquaFFAdd.transform.localPosition = new Vector3( 52, 0, -1.0f);

    }
	
	// Update State of GiveFishFood
	public void ProcessGiveFishFood()
	{
		// A swing lasts four calls: two turns of 22.5 degrees outward, spawning the food on the
		// second, then two turns back. fishFoodRotateCount returns to 0, so the next swing starts
		// level.
		if (bGiveFishFood == true)
		{
			if (bSwitchGiveFishFood == true)
			{
				btnCurrentFishFood.transform.Rotate(new Vector3(0,0,22.5f));
				fishFoodRotateCount++;
				if (fishFoodRotateCount >= 2)
				{
					// The food spawns at the far end of the swing, before the return.
					CreateFishFood();
					bSwitchGiveFishFood = false;
				}
			}
			else
			{
				btnCurrentFishFood.transform.Rotate(new Vector3(0,0,-22.5f));
				fishFoodRotateCount--;
				if (fishFoodRotateCount <= 0)
				{				
					bGiveFishFood = false;
					
					// Runs once the icon is level again, so an emptied slot is replaced only after
					// its last food is out.
					FishFoodAutoChangeCheck();
				}
			}
		}
	}
	
	// 밥 텍스트카운트가 0이되면 다음 밥이 있는지 확인하고 있으면 교체 아니면 종료
	private void FishFoodAutoChangeCheck()
	{
		// When the held label reads 0, this picks the first slot in index order whose label is
		// above 0; counts 0, 0, 3, 1, 0 select slot 2. If no slot has food, the empty icon stays,
		// and the next GiveFishFood shows the empty prompt.
		if (System.Convert.ToInt32(txtCurrentFishFood.textMesh.GetText()) <= 0)
		{
			for(int i = 0 ; i < btnArrFF.Length ; i++)
			{
				if (btnArrFF[i] == null)		continue;
				if (System.Convert.ToInt32(arrTxtFFCountPlay[i].textMesh.GetText()) > 0)
				{
					// HideCurrentFood does not read currentFishFoodIndex, so setting it after the
					// call still ties later spending to the new slot.
					HideCurrentFood(false, btnArrFF[i], arrTxtFFCountPlay[i], i);
					currentFishFoodIndex = i;
					
					break;
				}
			}
		}
	}
	
	// create fishfood in the aquarium
	public void CreateFishFood()
	{
		if (SESoundManager.shared != null)
		{
			// Drop sound, skipped when no sound manager exists.
			SESoundManager.shared.PlayClip( enSoundType.GUI, 42 );
		}
			
		AnimationPlay aniFishFood = AnimationPlay.CreateAnimationPlay( BF2FilePath.AQUARIUM+"FISH_FOOD.ANI" );
        // The food starts 40 units left of and 20 below the icon's stage position.
        Vector3 pos = (Vector3)this.btnCurrentFishFood.GetStagePosition();
		pos.x -= 40;
        pos.y -= 20;
		aniFishFood.SetPosition( pos );
		
		// Chooses the animation whose index is the food's position in the same folder listing that
		// GetResName uses; with no matching UIID, the animation keeps its default.
		FishFoodInfo fishFoodInfo = UserAquariumInfo.MyShared().GetAquariumData().GetFishFoodInfoByIndex(currentFishFoodIndex);
		List<BF2TableElement> listEquip = new List< BF2TableElement >();
		BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.EQUIP, (uint) 50402 ).GetElementsIncludeSubFolder( listEquip );
		for(int i = 0 ; i < listEquip.Count ; i++)
		{
			if (fishFoodInfo.id == listEquip[i].UIID)
			{
				aniFishFood.SetAnimation(i);
				break;
			}
		}
		
		// The food is added to the F2 stage layer and given a FishFood component that knows its
		// animation and slot. It is parented under the scene object named FishFoods and registered
		// with AquariumPlay, whose list GiveFishFood counts against the limit of 10.
		AquariumLayer.shared.GetPlayObjectManagerByLayer( BF2STAGE_LAYER.F2 ).InsertToLast( aniFishFood );
		
		FishFood fishFood = aniFishFood.gameObject.AddComponent< FishFood >();
		fishFood.transform.parent = GameObject.Find("FishFoods").transform;
		fishFood.AniFishFoodPlay = aniFishFood;
		fishFood.FishFoodLevelIndex = currentFishFoodIndex;
		
		AquariumPlay.shared.AddListFishFoodObject(aniFishFood);
	}
	
	/// <summary>
	/// Takes a touch position. Returns false when no visible icon is held, or when the held food
	/// has run out, in which case the icon is also destroyed. Otherwise it returns true, even when
	/// the limit of 10 food objects blocks the drop. The icon and its label follow the touch before
	/// any check.
	/// </summary>
	public bool GiveFishFood(Vector2 fishFoodPos)
	{
		if (BtnCurrentFishFood != null && btnCurrentFishFood.IsHidden() == false)
		{
			GetCurrentFishFood(fishFoodPos);
			txtCurrentFishFood.SetWorldPosition( btnCurrentFishFood.transform.localPosition.x + 38, -btnCurrentFishFood.transform.localPosition.y - 46);
			
			// 먹이 10개 이상 줄 수 없음
			if (AquariumPlay.shared.GetListFishFoodObject().Count >= 10)
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)404060110 );		// 먹이는 10개 이상 줄 수 없습니다.
				return true;
			}
			// 먹이 카운트가 없으면 먹이 주지 않음
			else if (System.Convert.ToInt32(txtCurrentFishFood.textMesh.GetText()) <= 0)
			{
				// Nothing is spent; the prompt offers the shop, and the icon is dropped, so a slot
				// must be picked again.
				MessageFishFoodEmpty();
				if (BtnCurrentFishFood != null && btnCurrentFishFood.IsHidden() == false)
				{
					GameObject.Destroy( btnCurrentFishFood.gameObject );
					txtCurrentFishFood.InActive();
				}
				return false;
			}
			
			// Decrements the count and increments the used count in the shared data, updates both
			// labels, starts the swing and saves locally. A null info skips all of this but still
			// returns true.
			FishFoodInfo fishFoodInfo = UserAquariumInfo.MyShared().GetAquariumData().GetFishFoodInfoByIndex(currentFishFoodIndex);
			if (fishFoodInfo != null)
			{
				fishFoodInfo.count--;
				fishFoodInfo.usedCount++;
				
				Debug.Log("remainCount = "+fishFoodInfo.count+" usedCount = "+fishFoodInfo.usedCount);
				
				txtCurrentFishFood.textMesh.SetText( fishFoodInfo.count.ToString() );
				arrTxtFFCountPlay[currentFishFoodIndex].textMesh.SetText( fishFoodInfo.count.ToString() );
				
				// No food is created here; the swing in ProcessGiveFishFood spawns it.
				bGiveFishFood = true;
                bSwitchGiveFishFood = true;
				
				UserAquariumInfo.MyShared().SaveToLocal();
			}
			
			return true;
		}
		return false;
	}
	
	private bool OnFishFoodEmptyOK()
	{
		// Opens the shop with the equipment and coin tabs, on the item tab scrolled to fish food,
		// and hides the aquarium's main UIs. When visiting, the like button is switched off until
		// delegate_ExitCategoryUI turns it back on.
		MainShopCategoryUI mainShopUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption( new MainShopCategoryUI.DelegateExitProcess(this.delegate_ExitCategoryUI), new SHOP_CATEGORY_TAB_ID[2] { SHOP_CATEGORY_TAB_ID.EQUIP, SHOP_CATEGORY_TAB_ID.COIN } );
		mainShopUI.CategoryIndex = SHOP_TAB_INDEX.ITEM;
		mainShopUI.SetItemScrollPos_TableEquipSub( enTABLE_EQUIP_SUB.FOOD_FISH );
		AquariumPlay.shared.HideAquariumMainUIs( true );
		if (AquariumPlay.bOtherPlayerEnterAquarium == true && aniGiveCoolButton != null)			aniGiveCoolButton.gameObject.SetActive( false );
		return true;
	}

	/// <summary>
	/// Shop exit callback; buyItem is ignored, and only the like button is restored when visiting.
	/// </summary>
	private void delegate_ExitCategoryUI( bool buyItem )
	{
		if (AquariumPlay.bOtherPlayerEnterAquarium == true && aniGiveCoolButton != null)		aniGiveCoolButton.gameObject.SetActive( true );
	}

	private void OnClickAquaChange()
	{
		// Ignored while the panel is animating. The fish-food window is closed first, so only one
		// pop-out is open; the switch window is then toggled by passing its current visibility as
		// the hide flag.
		if( !bPushState_btnAquaChange || panel.IsTransitioning ) return;
		
		if( IsSelectedFishFoodWindow() ) OnClickFishFoodWindow( !btnAquaFFWindow.IsHidden() );
        OnAquariumChangeWindow(!btnAquaChangeWindow.IsHidden());
	}
	
	public void OnClickAquaEditor()
	{
		// Unlike the other main buttons, this does not wait for a panel transition. Food in the
		// tank is removed, the main UIs are hidden and the editor UI is opened before fish
		// components are stripped, the F2 and B1 layers emptied and the editor draw rect set.
		if (!bPushState_btnAquaEditor)
			return;
		
		AquariumPlay.shared.DeleteFishFoods();
		AquariumPlay.shared.HideAquariumMainUIs( true );
		SEUIManager.shared.GetUI( SEUIType.AquariumEditorUI );
		
		// 편집창으로 가면 관련 컴포넌트 제거(사운드와 움직임만 없앤다. 보이기는 해야 한다)
		AquariumFishObjectManager.shared.RemoveComponentFishObjects();
		
		AquariumLayer.shared.GetPlayObjectManagerByLayer( BF2STAGE_LAYER.F2 ).DestroyAllObject( false );
		AquariumLayer.shared.GetPlayObjectManagerByLayer( BF2STAGE_LAYER.B1 ).DestroyAllObject( false );
		
		BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect( AquariumPlay.shared.GetCurrentAquariumEditorRect(), new SERect(0f, 128f, 768f, 640f), 0, 0f );
	}
	
	public void OnClickExit()
	{
		if (!bPushState_btnExit)
			return;

		AquariumPlay.shared.DeleteFishFoods();
		
		// Leaving clears visit mode and flags both objects and fish for a server sync.
		AquariumPlay.bOtherPlayerEnterAquarium = false;
		UserAquariumInfo.Shared().bNeedSyncAquariumObjectForServer = true;		// 아쿠리움 나갈 때 저장
		UserAquariumInfo.Shared().bNeedSyncAquariumFishForServer = true;
		
		// The destination is chosen in priority order: an explicit target scene, then a stored
		// previous scene name (cleared once used), then the pause menu's aquarium entry, and
		// otherwise the scene two steps back.
		if (BF2SceneLevel.shared.TargetScene != null)
		{
			BF2SceneLevel.shared.GotoNextScene_TargetDirect();
		}
		else if (AquariumPlay.strPrevSceneName != null)
		{
			BF2SceneLevel.shared.GotoNextScene(AquariumPlay.strPrevSceneName);
			AquariumPlay.strPrevSceneName = null;
		}
		else if (GUIStagePause.selectedMenu == enSTAGE_PAUSE_MENU.AQUARIUM)
		{
			GUIStagePause.selectedMenu = enSTAGE_PAUSE_MENU.NONE;
            // Entry from a minigame returns to the world map; otherwise the stage environment for
            // StageManager.stageID is restored before the stage scene loads.
            if( GUIStagePause.bExitFromMinigame )
			{
				BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.WORLD_MAP );
			}
			else
			{
				UserStagePlayingData.shared.SetStageManagerEnviroment( StageManager.stageID );
				BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE );
			}
		}
		else
		{
			BF2SceneLevel.shared.GotoNextScene_PrevPrev( true );
		}
	}
	
	private void OnClickFishFood()
	{
		if (!bPushState_btnFishFood)
			return;

	    // Same pattern as OnClickAquaChange: the switch window is closed, then the fish-food
	    // window is toggled.
	    if( panel.IsTransitioning ) return;
		
		if( IsSelectedChangeAquarium() ) OnAquariumChangeWindow( !btnAquaChangeWindow.IsHidden() );
	    OnClickFishFoodWindow(!btnAquaFFWindow.IsHidden());
	}
	
    /// <summary>
    /// Both publish outcomes close into the save-to-album prompt, so the snapshot is always offered
    /// for saving and freed there.
    /// </summary>
    private bool ClosePublishPictureResultMessage()
    {
		OpenMessageDialogForSaveToAlbum();

		return true;
    }

    private void PublishPictureResult(bool bResult)
    {
		// Clears the waiting overlay shown by publishToFacebook before reporting the result.
		GUIGlobalWaiting.Hide();
		
        if (bResult)
        {
            // 게시되었습니다.
            GUIGlobalDialog.Create_Confirm( new DelegateMethod_Dialog_Btn( ClosePublishPictureResultMessage ) ).Show( 409060060 );
        }
        else
        {
			// 게시 실패. 앨범에 저장하시겠습니까?
			GUIGlobalDialog.Create_Confirm( new DelegateMethod_Dialog_Btn( ClosePublishPictureResultMessage ) ).Show( 409060070 );
        }
    }
	
	/// <summary>
	/// Saves and then destroys the snapshot at once; nulling texPicture keeps the freed texture
	/// from being reused.
	/// </summary>
	private bool savePictureToAlbum()
	{
		BF2FilePath.SaveToPhotoAlbum( "BigFish2_Aquarium", texPicture );

		Object.DestroyImmediate( texPicture );
		texPicture = null;
		
		return true;
	}
	
	/// <summary>
	/// Frees the snapshot without saving.
	/// </summary>
	private bool cancelPictureToAlbum()
	{
		Object.DestroyImmediate( texPicture );
		texPicture = null;
		
		return true;
	}
	
	private void OpenMessageDialogForSaveToAlbum()
	{
		// 앨범에 저장하시겠습니까?
        GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( savePictureToAlbum ), new DelegateMethod_Dialog_Btn( cancelPictureToAlbum ) ).Show( (uint)404070100 );
	}
	
	/// <summary>
	/// Shows a waiting overlay, then sends the snapshot as PNG bytes with a caption from string
	/// 409020070; PublishPictureResult ends the wait. The snapshot is kept, because the save prompt
	/// that follows still needs it.
	/// </summary>
	private bool publishToFacebook()
	{
		GUIGlobalWaiting.Create((uint)409020080, null);
		BF2TableElementString stringFormat = BF2Table.shared.GetElement_STRING( 409020070 );

		BF2FacebookHandler.shared.publishPicture(this.PublishPictureResult,stringFormat.GetString(),texPicture.EncodeToPNG());

        return true;
	}
	
    private bool publishCancel()
    {
		OpenMessageDialogForSaveToAlbum();

		return true;
    }
	
	/// <summary>
	/// Both branches show the same dialog string, filled with the visited user's name when visiting
	/// or the player's own name otherwise. Yes publishes, and No goes straight to the save prompt.
	/// </summary>
	private void OnClickPicture()
	{
		if (!bPushState_btnPicture)
			return;
		
		// The as-cast yields null if the snapshot is not a Texture2D.
		texPicture = BF2Stage.shared.GetCurrentMap().stageTransform.GetSnapshotTexture() as Texture2D;

		SESoundManager.shared.PlayClip( enSoundType.GUI, 43 );

		if (AquariumPlay.bOtherPlayerEnterAquarium == true)
		{
			// 방문한 유저의 아쿠리움에 다녀왔습니다.
	        // facebook에 게시? 앨범에 저장?
			
			BF2TableElementString strTableFormat1 = BF2Table.shared.GetElement_STRING( 404070110 );	// %s의 아쿠리움에 다녀왔습니다.
			string strFormat = strTableFormat1.AppendFormat( 0, AquariumPlay.enterAquariumOtherUserName );
			
			GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( publishToFacebook ), new DelegateMethod_Dialog_Btn( publishCancel ) ).Show( 404070110, strFormat );
		}
		else
		{
			// 내 아쿠리움에 다녀왔습니다.
	        // facebook에 게시? 앨범에 저장?
			
			BF2TableElementString strTableFormat2 = BF2Table.shared.GetElement_STRING( 404070110 );	// %s의 아쿠리움에 다녀왔습니다.
			string strFormat = strTableFormat2.AppendFormat( 0, UserProfileInfo.shared.GetUserNameForFont() );
			
			GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( publishToFacebook ), new DelegateMethod_Dialog_Btn( publishCancel ) ).Show( 404070110, strFormat );
		}
	}
	
	/// <summary>
	/// The like button is hidden while the week-top dialog is open and restored by its end
	/// callback.
	/// </summary>
	private void OnWeekTop()
	{
		if (!bPushState_btnWeekTop)
			return;
		
		GUIAquariumOfTheWeek.Show( new CloseDialog_End( deleAquariumOfTheWeek_End ) );
		if( aniGiveCoolButton != null ) aniGiveCoolButton.InActive();
	}
	
	private void deleAquariumOfTheWeek_End()
	{
		if( aniGiveCoolButton != null ) aniGiveCoolButton.Active();
	}
	
	private void OnClickAddFriend()
	{
		if (!bPushState_btnAddFriend)
			return;

		// A visited user already in the friend list gets an info dialog naming them and no
		// request; the match is skipped for an empty name. Otherwise a Yes/No dialog asks to add
		// the visited user.
		foreach( UserFriendListData friend in UserMessengerCommunity.shared.listFriendListData )
		{
			if( friend.name == AquariumPlay.enterAquariumOtherUserName && AquariumPlay.enterAquariumOtherUserName != string.Empty )
			{
				GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm();
				dialog.Show( (uint)403060170 );
				dialog.text.textMesh.SetAppendFormatInTable( 0, friend.name );
				return;
			}
		}
		
		GUIGlobalDialog dialog2 = GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( addFriendOK ) );
		dialog2.Show( (uint)403070020 );
		dialog2.text.textMesh.SetAppendFormatInTable( 0, AquariumPlay.enterAquariumOtherUserName );
	}
	
	/// <summary>
	/// Sends the request with the visited aquarium's Nickname; it does nothing when no visited
	/// aquarium is loaded.
	/// </summary>
	private bool addFriendOK()
	{
		if( UserAquariumInfo.visitUserAqaurium == null ) return true;
		
		UserMessengerCommunity.shared.AddFriend( UserAquariumInfo.visitUserAqaurium.Nickname );
		
		return true;
	}
	
	/// <summary>
	/// The first aquarium switches locally, even in visit mode. On success, the switch button shows
	/// that aquarium's image and the active index is stored; the image for each index must match
	/// Init_UIs.
	/// </summary>
	public void OnAquaChange1()
	{
		bool aquariumChange = AquariumPlay.shared.ChangedAquarium(0, true);
		if (aquariumChange == true)
		{
			btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_19" ) as UnityEngine.Texture );
			if (AquariumPlay.shared.AquaData != null)
				AquariumPlay.shared.AquaData.activeAquariumIndex = 0;
		}
	}
	
	public void OnAquaChange2()
	{
		OnAquaChange2( false );
	}
	
	/// <summary>
	/// In visit mode, false requests the second aquarium's data from the server instead of
	/// switching, while true switches right away; outside visit mode the switch is local. The
	/// else-if is the exact complement of the first test, so one branch always runs.
	/// </summary>
	public void OnAquaChange2(bool bVisitDataLoaded)
	{
		if( UserAquariumInfo.GetbVisitMode() == true && bVisitDataLoaded == false )		// 방문 아쿠리움이면 패킷으로 해야함
		{
			UserAquariumInfo.Shared().GetVisitAquarimRequest( 1 );
		}
		else if( UserAquariumInfo.GetbVisitMode() == false || bVisitDataLoaded == true )	// 방문 아쿠리움이 아니면 로컬 or 방문데이터를 받았다면 진행
		{
			bool aquariumChange = AquariumPlay.shared.ChangedAquarium(1, true);
			if (aquariumChange == true)
			{
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_21" ) as UnityEngine.Texture );
				if (AquariumPlay.shared.AquaData != null)
					AquariumPlay.shared.AquaData.activeAquariumIndex = 1;
			}
		}
	}
	
	public void OnAquaChange3()
	{
		OnAquaChange3( false );
	}
	
	/// <summary>
	/// Same flow as OnAquaChange2, for the third aquarium at index 2.
	/// </summary>
	public void OnAquaChange3(bool bVisitDataLoaded)
	{
		if( UserAquariumInfo.GetbVisitMode() == true && bVisitDataLoaded == false )		// 방문 아쿠리움이면 패킷으로 해야함
		{
			UserAquariumInfo.Shared().GetVisitAquarimRequest( 2 );
		}
		else if( UserAquariumInfo.GetbVisitMode() == false || bVisitDataLoaded == true )	// 방문 아쿠리움이 아니면 로컬 or 방문데이터를 받았다면 진행
		{
			bool aquariumChange = AquariumPlay.shared.ChangedAquarium(2, true);
			if (aquariumChange == true)
			{
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_22" ) as UnityEngine.Texture );
				if (AquariumPlay.shared.AquaData != null)
					AquariumPlay.shared.AquaData.activeAquariumIndex = 2;
			}
		}
	}
	
	/// <summary>
	/// Not gated by a push-state flag; Yes opens the fish-food shop the same way as the empty-food
	/// prompt.
	/// </summary>
	private void OnAquaFFAdd()
	{
		GUIGlobalDialog.Create_YesNo( new DelegateMethod_Dialog_Btn( AquaFFAdd_InShopOK ) ).Show( (uint)404070050 );	// 먹이가 부족합니다. 먹이 상점으로 가겠습니까?
	}
	
	private bool AquaFFAdd_InShopOK()
	{
		MainShopCategoryUI mainShopUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption( new MainShopCategoryUI.DelegateExitProcess(this.delegate_ExitCategoryUI), new SHOP_CATEGORY_TAB_ID[2] { SHOP_CATEGORY_TAB_ID.EQUIP, SHOP_CATEGORY_TAB_ID.COIN } );
		mainShopUI.CategoryIndex = SHOP_TAB_INDEX.ITEM;
		mainShopUI.SetItemScrollPos_TableEquipSub( enTABLE_EQUIP_SUB.FOOD_FISH );
		AquariumPlay.shared.HideAquariumMainUIs( true );
		if (AquariumPlay.bOtherPlayerEnterAquarium == true && aniGiveCoolButton != null)	aniGiveCoolButton.gameObject.SetActive( false );
		
		return true;
	}	
	
    /// <summary>
    /// Does nothing until a food has been picked. It uses the same 960 by 640 mapping as
    /// HideCurrentFood but sets the world position: on a 1920 by 1280 screen, a touch at (1440,
    /// 640) gives (-960 + 1440) * 0.5 = 240 and 0.
    /// </summary>
    private void GetCurrentFishFood(Vector2 mouseVec)
	{
		if (bGetFishFood == true)
		{
			Vector2 convert = new Vector2( 960f / Screen.width, 640f / Screen.height );
			float x = (-(float)Screen.width * 0.5f + mouseVec.x) * convert.x;
			float y = (-(float)Screen.height * 0.5f + mouseVec.y) * convert.y;
			btnCurrentFishFood.transform.position = new Vector3( x, y, 0 );
		}
	}

	// 일단 독립적으로 사용하니까 여기서 UI추가 삭제를...
	public override void RemoveAllControlObject()
	{
		// Unregisters the touch handler and closes both windows before destroying the panel;
		// OnDestroy then unregisters again and frees the labels and the like button.
		InputControl.shared.DEL_DelegateMethod_Override_GUI( (int)UI_TOUCH.AQUA_MAIN_UI );
		CloseSubMenuWindow();
		GameObject.Destroy(gameObject);
	}
	
	private void CloseSubMenuWindow()
	{
		OnClickFishFoodWindow( true );
		OnAquariumChangeWindow( true );
	}
	
	/// <summary>
	/// Transition end handler and fast-hide path; it only deactivates the panel and does not
	/// destroy it.
	/// </summary>
	private void DestroyDelegate(EZTransition transition)
	{
		gameObject.SetActive( false );
	}
	
	// AquariumUI 초기화
	private void ActiveAquariumMainUIButtons(bool enabled)
	{
        // Enables or disables the six main buttons; add-friend is not among them.
        btnExit.enabled = enabled;
		btnFishFood.enabled = enabled;
		btnAquaEditor.enabled = enabled;
		btnWeekTop.enabled = enabled;
		btnPicture.enabled = enabled;
		btnAquaChange.enabled = enabled;
	}
	
	/// <summary>
	/// Visitor layout: creates the like button at (-380, 220), hides the editor button, stacks the
	/// other buttons at x = 400 and raises the count labels to y = 10. It indexes all five labels
	/// directly, so Init_UIs_TextMeshPlay must have created them first.
	/// </summary>
	private void Adjust_InitUIs_Other()
	{
		aniGiveCoolButton = AnimationPlay.CreateAnimationPlay( BF2Global.shared.GetCurrentGUICustum(), BF2FilePath.BUTTON + "UI_AQUARIUM_COOL.ANI" );
		aniGiveCoolButton.SetPosition( -380.0f, 220.0f );
		
		btnAquaEditor.gameObject.SetActive( false );
		btnExit.transform.localPosition = new Vector3(400, 210, 0);
		btnWeekTop.gameObject.SetActive( true );
		btnWeekTop.transform.localPosition = new Vector3(400, 112, 0);
		btnFishFood.transform.localPosition = new Vector3(400, 14, 0);
		btnPicture.transform.localPosition = new Vector3(400, -72, 0);
		btnAquaChange.transform.localPosition = new Vector3(400, -156, 0);
		
		for(int i = 0 ; i < 5 ; i++)
		{
			arrTxtFFCountPlay[i].SetPosition( -30.0f + ((float)i * 71.0f), 10);
		}
		
		btnAddFriend.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// The BringInBack end delegate registered here is what makes slow hides deactivate the panel.
	/// Both windows start hidden.
	/// </summary>
	private void Init_UIs()
	{
		Panel = GetComponent< UIPanel >();
		Panel.GetTransition( UIPanelManager.SHOW_MODE.BringInBack ).AddTransitionEndDelegate( new EZTransition.OnTransitionEndDelegate( DestroyDelegate ) );
		
        btnAquaChange = transform.FindChild( "AquaChange" ).GetComponent< UIButton > ();
        btnAquaChange.scriptWithMethodToInvoke = this;
        btnAquaChange.methodToInvoke = "OnClickAquaChange";
		// Picks the switch button image from the active aquarium, falling back to the first
		// aquarium's image for any other index.
		switch( AquariumPlay.shared.CurrAquariumIndex )
		{
			case 0:
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_19" ) as UnityEngine.Texture );
				break;
			case 1:
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_21" ) as UnityEngine.Texture );
				break;
			case 2:
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_22" ) as UnityEngine.Texture );
				break;
			default:
				btnAquaChange.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_19" ) as UnityEngine.Texture );
				break;
		}
        btnAquaChange.gameObject.layer = LayerMask.NameToLayer( "GUI" );
		
        btnAquaEditor = transform.FindChild( "AquaEditorButton" ).GetComponent< UIButton > ();
        btnAquaEditor.scriptWithMethodToInvoke = this;
        btnAquaEditor.methodToInvoke = "OnClickAquaEditor";
        btnAquaEditor.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_24" ) as UnityEngine.Texture );
		
        btnExit = transform.FindChild( "ExitButton" ).GetComponent< UIButton > ();
        btnExit.scriptWithMethodToInvoke = this;
        btnExit.methodToInvoke = "OnClickExit";
        btnExit.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load( aquaResPath + "AQUA_UI_14" ) as UnityEngine.Texture );

        btnFishFood = transform.FindChild("FishFoodButton").GetComponent<UIButton>();
        btnFishFood.scriptWithMethodToInvoke = this;
        btnFishFood.methodToInvoke = "OnClickFishFood";
        btnFishFood.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_15") as UnityEngine.Texture);

        btnPicture = transform.FindChild("PictureButton").GetComponent<UIButton>();
        btnPicture.scriptWithMethodToInvoke = this;
        btnPicture.methodToInvoke = "OnClickPicture";
        btnPicture.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_17") as UnityEngine.Texture);

        btnWeekTop = transform.FindChild("WeekTopButton").GetComponent<UIButton>();
        btnWeekTop.scriptWithMethodToInvoke = this;
        btnWeekTop.methodToInvoke = "OnWeekTop";
        btnWeekTop.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_16") as UnityEngine.Texture);

        btnAddFriend = transform.FindChild("AddFriend").GetComponent<UIButton>();
        btnAddFriend.scriptWithMethodToInvoke = this;
        btnAddFriend.methodToInvoke = "OnClickAddFriend";
        btnAddFriend.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_AddFriend") as UnityEngine.Texture);
		btnAddFriend.transform.localPosition = new Vector3(400, -240, 0);
		btnAddFriend.gameObject.SetActive(false);
		
		///////////////////////////////////////////////////////////////////////////////////////
		// Change Base Node for aquarium change
		aquaChangeBase = transform.FindChild("AquaChangeBase").gameObject;
		
		// window hide or show button
		{
        btnAquaChangeWindow = aquaChangeBase.transform.FindChild("AquaChangeWindow").GetComponent< UIButton >();
        btnAquaChangeWindow.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_08") as UnityEngine.Texture);
        btnAquaChangeWindow.gameObject.layer = LayerMask.NameToLayer("GUI");
		
		}
		
		SetAquariumChangeButton( aquaChangeBase, btnAquaChange1, "OnAquaChange1", Resources.Load( aquaResPath + "AQUA_UI_04" ) as Texture );
		
		{
        btnAquaChange1 = aquaChangeBase.transform.FindChild("AquaChange1").GetComponent< UIButton >();
        btnAquaChange1.scriptWithMethodToInvoke = this;
        btnAquaChange1.methodToInvoke = "OnAquaChange1";
        btnAquaChange1.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_04") as UnityEngine.Texture);
        btnAquaChange1.gameObject.layer = LayerMask.NameToLayer("GUI");
		
		}
		{
        btnAquaChange2 = aquaChangeBase.transform.FindChild("AquaChange2").GetComponent< UIButton >();
        btnAquaChange2.scriptWithMethodToInvoke = this;
        btnAquaChange2.methodToInvoke = "OnAquaChange2";
			// A locked aquarium only gets a different image; the button stays wired to
			// OnAquaChange2.
			if ( AquariumPlay.shared.GetAquariumInfo(1).enabled)
			{
				btnAquaChange2.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_03") as UnityEngine.Texture);
			}
			else
			{
				btnAquaChange2.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_06") as UnityEngine.Texture);
			}
        btnAquaChange2.gameObject.layer = LayerMask.NameToLayer("GUI");
		
		}
		{
        btnAquaChange3 = aquaChangeBase.transform.FindChild("AquaChange3").GetComponent< UIButton >();
        btnAquaChange3.scriptWithMethodToInvoke = this;
        btnAquaChange3.methodToInvoke = "OnAquaChange3";
			if ( AquariumPlay.shared.GetAquariumInfo(2).enabled)
			{
				btnAquaChange3.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_02") as UnityEngine.Texture);
			}
			else
			{
				btnAquaChange3.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_07") as UnityEngine.Texture);
			}
        btnAquaChange3.gameObject.layer = LayerMask.NameToLayer("GUI");
		
		}
		
		OnAquariumChangeWindow(true);
		
		///////////////////////////////////////////////////////////////////////////////////////
		// Create Button and more about FishFood
		aquaFFBase = transform.FindChild("AquaFishFoodBase").gameObject;
		
		{
        btnAquaFFWindow = aquaFFBase.transform.FindChild("AquaFFWindow").GetComponent< UIButton >();
        btnAquaFFWindow.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_hukidasi_02") as UnityEngine.Texture);
		}
		{
        btnAquaFFWindowTri = aquaFFBase.transform.FindChild("AquaFFWindowTri").GetComponent< UIButton >();
        btnAquaFFWindowTri.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_hukidasi_01") as UnityEngine.Texture);
		}
		{
        btnAquaFFAdd = aquaFFBase.transform.FindChild("AquaFFAdd").GetComponent< UIButton >();
        btnAquaFFAdd.scriptWithMethodToInvoke  = this;
        btnAquaFFAdd.methodToInvoke = "OnAquaFFAdd";
        btnAquaFFAdd.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load(aquaResPath+"AQUA_UI_01") as UnityEngine.Texture);
		}
		
        // Needs btnAquaFFWindow and btnAquaFFAdd to be found first, since AdjustFishFoodButton
        // moves them.
        SetInitFishFood();
		
		OnClickFishFoodWindow( true );
		
		AquariumPlay.shared.ACT_SetEditorCamera( false );

		// 새로운 UI로 재정리
		aquaFFBase.transform.localPosition = new Vector3(242, 118, 1);
		aquaChangeBase.transform.localPosition = new Vector3(242, -242, 0);
		
		// The owner layout overrides positions set in the scene; every main button sits at x = 400
		// except the editor button at 395.
		btnExit.transform.localPosition = new Vector3(400, 210, 0);
		btnFishFood.transform.localPosition = new Vector3(400, 118, 0);		// 먹이주기
		btnAquaEditor.transform.localPosition = new Vector3(395, 32, 0);
		btnWeekTop.transform.localPosition = new Vector3(400, -72, 0);
		btnPicture.transform.localPosition = new Vector3(400, -170, 0);
		btnAquaChange.transform.localPosition = new Vector3(400, -252, 0);
		
		// The visitor layout runs last, so its positions win; it also moves both windows.
		if( AquariumPlay.bOtherPlayerEnterAquarium == true )
		{
			Adjust_InitUIs_Other();
			aquaChangeBase.transform.localPosition = new Vector3(242, -160, 0);
			aquaFFBase.transform.localPosition = new Vector3(242, 16, 1);
		}
	}
	
	/// <summary>
	/// Creates five centred count labels at x = -30 + i * 71 (-30, 41, 112, 183, 254) and y = -94,
	/// plus the floating count label. All of them sit on their own panel under the shared GUI root
	/// and stay hidden until a window or a pick shows them.
	/// </summary>
	private void Init_UIs_TextMeshPlay()
	{
		txtArrFFRootPanel = PlayObjectPanel.CreatePanel( PlayObjectRootGUI.shared, "txtArrFFRootPanel" );
		
		float intervalValue = -30.0f;
		
		for(int i = 0 ; i < 5 ; i++)
		{
			arrTxtFFCountPlay[i] = SETextMesh_Play.CreateTextMeshPlay( txtArrFFRootPanel, (uint)404050010 );	// 숫자만 있는 출력값
			arrTxtFFCountPlay[i].SetPosition( intervalValue + ((float)i * 71.0f), -46 - 48);
			arrTxtFFCountPlay[i].SetCenterAlignment();
			arrTxtFFCountPlay[i].InActive();
		}
		
		txtCurrentFishFood = SETextMesh_Play.CreateTextMeshPlay( txtArrFFRootPanel, (uint)404050010 );
		txtCurrentFishFood.SetLeftCenterAlignment();
		txtCurrentFishFood.InActive();
		
		txtArrFFRootPanel.UpdateAnimationRecursively();
	}
	
	/// <summary>
	/// Creates a child GameObject named after deleMethodName under parentGO, with a UIButton on the
	/// GUI layer that calls that method on this component by name and is drawn with imageTexture.
	/// </summary>
	private void SetAquariumChangeButton(GameObject parentGO, UIButton btn, string deleMethodName, Texture imageTexture)
	{
		GameObject go = new GameObject( deleMethodName );
		btn = go.AddComponent< UIButton >();
		go.transform.parent = parentGO.transform;
		
		btn.scriptWithMethodToInvoke = this;
	    btn.methodToInvoke = deleMethodName;
	    btn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, imageTexture);
	    btn.gameObject.layer = LayerMask.NameToLayer("GUI");
	}
	
	/// <summary>
	/// Drops the held icon and its label; returns true only when a visible icon was dropped.
	/// </summary>
	public bool CloseFishFoodCheck()
	{
		if (btnCurrentFishFood != null && btnCurrentFishFood.IsHidden() == false)
		{
			GameObject.Destroy( btnCurrentFishFood.gameObject );
			txtCurrentFishFood.InActive();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Does nothing while a global dialog is open. A touch on UI while a visible icon is held drops
	/// the icon and returns true. Otherwise the like button is pushed only when the week-top dialog
	/// and fish info are both absent, the touch is within its bounds, it is fully white (not
	/// fading) and it is still on animation 0.
	/// </summary>
	private bool beginTouch( Vector2 vLTPos, BF2Touch touch )
	{
		if ( GUIGlobalDialog.bIsShowingDialog() == true )	return false;

		if (btnCurrentFishFood != null && btnCurrentFishFood.IsHidden() == false && touch.bHitUI == true)
		{
			Debug.Log("AquaUITouchBegin");
			GameObject.Destroy( btnCurrentFishFood.gameObject );
			txtCurrentFishFood.InActive();
			return true;
		}
		
		if( GUIAquariumOfTheWeek.IsValidShared() == false )
		{
			if( AquariumFishInfo.shared == null )
			 {
				if( aniGiveCoolButton != null && aniGiveCoolButton.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true && aniGiveCoolButton.GetColor() == Color.white && aniGiveCoolButton.CurrAniIdx == 0 )
					PushGiveCoolButton();
			}
		}
		
		return false;
	}
	
	private void PushGiveCoolButton()
	{
		// Switches to animation 1 for one loop, then requests a like for the visited aquarium.
		aniGiveCoolButton.SetAnimation( 1 );
		aniGiveCoolButton.bEndAnimation = false;
		aniGiveCoolButton.SetMaxLoopCnt(1);
		BF2Sound.PlayButtonPush();
		
		UserAquariumInfo.Shared().GetVisitAquariumLikeIt();
	}
	
	public void GiveCoolSuccess()
	{
		// Only when the achievement newly completes does it pop the recent completions and show a
		// reward panel at the origin for each id.
		if( UserAchievement.shared.SetComplete( (uint)701020170 ) == true )
		{
			uint[] achievementId = UserAchievement.shared.PopRecently_AchievementCompleteList();
			foreach( uint id in achievementId )
			{
				GUIAchievementReward.shared.SetupReward( id );
				GUIAchievementReward.shared.GetPanel().SetPosition( Vector2.zero );
			}
		}
	}
	
	public void GiveCoolFadeOut()
	{
		// Fades the like button out over 0.5, then destroys it and nulls the field, so
		// ShowGiveCoolButton and beginTouch skip it afterwards.
		PlayObjectTransitionColor.CreateTransitionFadeOut( aniGiveCoolButton, 0.5f, new PlayObjectTransitionEndDelegate( aniGiveCoolButtonTransitionEndDelegateColor ) );
	}
	
	private void aniGiveCoolButtonTransitionEndDelegateColor( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		aniGiveCoolButton.Destroy();
		aniGiveCoolButton = null;
	}
	
	public void ShowUIs()
	{
        // Ignored during a transition. The windows are closed before the BringInForward transition
        // starts, and the main buttons are re-enabled.
        if (!panel.IsTransitioning)
        {
            gameObject.SetActive(true);
            OnAquariumChangeWindow(true);
            OnClickFishFoodWindow(true);
            panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			ActiveAquariumMainUIButtons( true );
        }
	}
	
	public void HideUIs()
	{
		HideUIs(false);
	}
	
	/// <summary>
	/// Both paths close the windows first. With fast, the panel moves to (120, 10, 5) and is
	/// deactivated at once; otherwise BringInBack runs and its end delegate deactivates it. The
	/// main buttons are disabled either way.
	/// </summary>
	public void HideUIs(bool fast)
	{
		// 윈도우가 보여져있을 때 바로 나갈 경우 이상해저서 강제로 윈도우를 해제함
		OnAquariumChangeWindow(true);
		OnClickFishFoodWindow(true);
		
		if (fast)
		{
			transform.position = new Vector3(120, 10, 5);
			DestroyDelegate(null);
		}
		else
			panel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
		
		ActiveAquariumMainUIButtons( false );
	}
	
	/// <summary>
	/// Like the fast path of HideUIs, but it leaves the main buttons enabled and resets
	/// AquariumPlay.AquaMenuHideTime to 0.
	/// </summary>
	public void HideUIsImmediate()
	{
		// 윈도우가 보여져있을 때 바로 나갈 경우 이상해저서 강제로 윈도우를 해제함
		OnAquariumChangeWindow(true);
		OnClickFishFoodWindow(true);
		
        transform.position = new Vector3(120, 10, 5);
        gameObject.SetActive(false);
        AquariumPlay.shared.AquaMenuHideTime = 0;
	}
	
	/// <summary>
	/// Uses activeSelf, so a panel under an inactive parent still reports true.
	/// </summary>
	public bool IsActiveUIs()
	{
        return gameObject.activeSelf;
	}
	
	protected override void Awake()
	{
		// The UI type is set before base.Awake runs. Labels and buttons are built only when the
		// GUI root exists, labels first because the button setup writes and positions them; the
		// touch handler and the AquariumPlay link are set either way.
		base.type = SEUIType.AquariumMainUI;
		
		base.Awake();
		
		if ( PlayObjectRootGUI.shared != null)
		{
			Init_UIs_TextMeshPlay();
			Init_UIs();
		}
		
		InputControl.shared.ADD_DelegateMethod_Override_GUI( new DelegateMethod_TouchBegin(beginTouch), null, null, (int)UI_TOUCH.AQUA_MAIN_UI, false );
		
		AquariumPlay.shared.AquariumUIShared = this;
	}
	
	/// <summary>
	/// The count label panel lives under the shared GUI root, not this object, so it is destroyed
	/// explicitly here.
	/// </summary>
	protected override void OnDestroy()
	{
		if( aniGiveCoolButton != null )
		{
			aniGiveCoolButton.Destroy();
			aniGiveCoolButton = null;
		}
		
		if( txtArrFFRootPanel != null )
		{
			txtArrFFRootPanel.Destroy();
			txtArrFFRootPanel = null;
		}           
		
		InputControl.shared.DEL_DelegateMethod_Override_GUI( (int)UI_TOUCH.AQUA_MAIN_UI );
		
		base.OnDestroy();
	}
		
	/// <summary>
	/// The food swing and the icon blink each advance one step per fixed update, so their speed
	/// follows the fixed time step.
	/// </summary>
	private void FixedUpdate()
	{
		ProcessGiveFishFood();
		
		ProcessBlinkAquariumUIButtons();
    }
}
