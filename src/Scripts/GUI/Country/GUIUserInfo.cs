/*
 * Builds the user info screen and scrolls its lower area by vertical drags. Awake centres a panel
 * on the screen, adds the background, the GUIUserInfo_Top and GUIUserInfo_Scroll components, the
 * last played angler's character animation and an inventory label under it, then places the scroll
 * panel inside the background's object manager. Touch handlers are registered under key 103.
 * TouchBegin ignores the top band, starts a drag for one finger and opens the inventory when the
 * character or label is tapped. TouchMove moves the scroll panel by each vertical delta within
 * clamped bounds, and TouchEnd records a capped final speed and direction.
 */
using UnityEngine;

public class GUIUserInfo : MonoBehaviour
{
	//==================================================================
	// singleton
	public static GUIUserInfo shared = null;
    //==================================================================
	// PlayObjectPanel
	protected internal PlayObjectPanel panel = null;
	//==================================================================
	// animation
	private AnimationPlay aniBG = null;
    private AnimationPlay aniCharacter = null;
    private SETextMesh_Play invenText = null;
    //==================================================================
    // Drag
    private int fingerID;
    private bool bDrag;
    private Vector2 vDragPrev;
    private float fDragSpeed;
    private float fScrollDir;
	//==================================================================

	private void Awake()
	{
		//==================================================================
		// singleton
		shared = this;
		//==================================================================

		//==================================================================
		// PlayObjectPanel
		panel = PlayObjectPanel.CreatePanel(GUIUserInfoCustum.shared);
		panel.name = "GUIUserInfo";
		// Centres the panel; children below are placed relative to it or by world position.
		panel.SetPosition(480.0f, 320.0f);
		panel.UpdateAnimationRecursively();
		//==================================================================
		// animation
		aniBG = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.UI + "UI_CREDIT_TUTORIAL.ANI", 0);
		// The background is offset by minus the screen centre, cancelling the panel's centring so
		// the image lines up with the screen.
		aniBG.SetPosition(-BF2Screen.center);
        //==================================================================
        // user info
        gameObject.AddComponent<GUIUserInfo_Top>();
        // 캐릭터
        if (UserProfileInfo.shared.lastPlayedAngler == enANGLER.JOE)
            aniCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.UI + "UI_SELECT_CHR.ANI", 4);
        else if (UserProfileInfo.shared.lastPlayedAngler == enANGLER.BRANDEN)
            aniCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.UI + "UI_SELECT_CHR.ANI", 1);
        else
            aniCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.UI + "UI_SELECT_CHR.ANI", 7);
        // World position is used so the character lands at a fixed screen spot no matter where the
        // panel is.
        aniCharacter.SetWorldPosition(125.0f, 400.0f);
        aniCharacter.SetScale(0.8f);
        // Refreshes the hierarchy after the move and scale, before the boundary rect is read for
        // the label placement below.
        panel.UpdateAnimationRecursively();
        // 인벤토리
        SERect rect;
        aniCharacter.GetBoundaryRect(out rect);
        float fPosX = aniCharacter.GetWorldPosition().x;
        invenText = SETextMesh_Play.CreateTextMeshPlay(panel, 401040240u);
        // The label hangs 10 units below the bottom of the character's rect, centred on the
        // character's x; center-up alignment anchors its top edge there.
        invenText.SetWorldPosition(new Vector2(fPosX, rect.bottom + 10.0f));
        invenText.SetCenterUpAlignment();
        //==================================================================

        //==================================================================
        // Scroll
        gameObject.AddComponent<GUIUserInfo_Scroll>();
        // AddComponent runs GUIUserInfo_Scroll's Awake immediately, so its shared instance is
        // ready here. Its panel is inserted into the background's manager one layer above
        // background track 1.
        aniBG.GetPlayObjectManager().Insert(aniBG.GetAniTrackPlayObjectBase(1).nLayerInManager + 1, GUIUserInfo_Scroll.shared.panel);
        GUIUserInfo_Scroll.shared.panel.linkTrackIndex = -1;
        //==================================================================

        //==================================================================
        // Event Registration
		InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 103);
        panel.UpdateAnimationRecursively();
        //==================================================================
    }

    //==================================================================
    // Touch Begin
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // 상단 화면 이동
        if (touch.GetLTScreenPositionRate().y < 172.0f)
            return false;

        //==================================================================
        // Check - 입력 체크
        if (bDrag == true && fingerID != touch.fingerId)
            return true;
        //==================================================================

        //==================================================================
        // Set
        fingerID = touch.fingerId;
        // Resets speed so a new drag starts from rest.
        vDragPrev = touch.GetLTScreenPositionRate();
        fDragSpeed = 0.0f;
        bDrag = true;
        //==================================================================

        SERect rect;

        //==================================================================
        // 캐릭터
        aniCharacter.GetBoundaryRect(out rect);
        if (rect.PtInRect(touch.GetLTScreenPositionRate()) == true)
        {
            // The inventory is opened for the last played angler, the same one whose character is
            // shown.
            GUIInventory.CreateInventory(UserProfileInfo.shared.lastPlayedAngler).Show();
        }
        //==================================================================
        // 인벤토리
        invenText.GetBoundaryRect(out rect);
        if (rect.PtInRect(touch.GetLTScreenPositionRate()) == true)
        {
            GUIInventory.CreateInventory(UserProfileInfo.shared.lastPlayedAngler).Show();
        }
        //==================================================================
        return true;
    }
    //==================================================================

    //==================================================================
    // Touch Move
    public void TouchMove(Vector2 vLTPos, BF2Touch touch)
    {
        //==================================================================
        // Check - 입력 체크
        if (fingerID != touch.fingerId)
            return;
        //==================================================================

        // 스크롤
        if (bDrag == true)
        {
            // The panel moves by the change in y since the last event: from 300 to 320 moves it by
            // +20, before clamping.
            Scrolling(touch.GetLTScreenPositionRate().y - vDragPrev.y);

            //==================================================================
            // Set
            fDragSpeed = touch.GetLTScreenPositionRate().y - vDragPrev.y;
            vDragPrev = touch.GetLTScreenPositionRate();
            // fScrollDir keeps only the sign, +1 or -1, and keeps its old value when the finger
            // did not move.
            if (fDragSpeed != 0.0f)
                fScrollDir = (fDragSpeed / Mathf.Abs(fDragSpeed));
            //==================================================================
        }
    }
    //==================================================================

    //==================================================================
    // Touch End
    public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
    {
        //==================================================================
        // Check - 입력 체크
        if (fingerID != touch.fingerId)
            return;
        //==================================================================

        if (bDrag == true)
        {
            // Covers movement between the last TouchMove and the release.
            float delta = touch.GetLTScreenPositionRate().y - vDragPrev.y;

            //==================================================================
            // Check
            if (delta < 0.0f)
                fDragSpeed = Mathf.Min(fDragSpeed, delta);
            else
                fDragSpeed = Mathf.Max(fDragSpeed, delta);
            //==================================================================

            //==================================================================
            // Check
            if (Mathf.Abs(fDragSpeed) > 10.0f)
                fDragSpeed = fDragSpeed / Mathf.Abs(fDragSpeed) * 10.0f;
            //==================================================================

            //==================================================================
            // Set
            if (fDragSpeed != 0.0f)
                fScrollDir = (fDragSpeed / Mathf.Abs(fDragSpeed));
            //==================================================================

            bDrag = false;
        }
    }
    //==================================================================

    //==================================================================
    // Scrolling
    private bool Scrolling(float fPos)
    {
        // Position is clamped between 0 and minus the panel height plus 400: for a 1000-tall
        // panel, y stays between -600 and 0.
        Vector2 vPos = GUIUserInfo_Scroll.shared.panel.GetPosition();
        float fResultPosY = vPos.y + fPos;
        if (fResultPosY > 0.0f)
            fResultPosY = 0.0f;
        else if (fResultPosY < -GUIUserInfo_Scroll.shared.panel.GetSize().y + 400.0f)
            fResultPosY = -GUIUserInfo_Scroll.shared.panel.GetSize().y + 400.0f;

        GUIUserInfo_Scroll.shared.panel.SetPosition(vPos.x, fResultPosY);
        // Refreshes the panel's children after the move.
        GUIUserInfo_Scroll.shared.panel.UpdateAnimationRecursively();

        return true;
    }
    //==================================================================

    //==================================================================
    // Update
    private void Update()
    {
        if (bDrag == true)
            return;
    }
    //==================================================================

    //==================================================================
    // OnDestroy
    private void OnDestroy()
	{
		//==================================================================
		// singleton
		shared = null;
		//==================================================================

		//==================================================================
        // Event Registration
        InputControl.shared.DEL_DelegateMethod(103);
        //==================================================================
    }
	//==================================================================
}
