/*
 * Implements a vertical, touch-driven scroll list of ScrollData containers. Create sets the
 * options, makes two mask sprites and a fixed outer panel holding the moving listRootObjectPanel,
 * then registers touch callbacks with InputControl on a free negative layer. touchBegin starts a
 * drag inside the view rectangle, touchMove shifts the root panel through Scrolling, and touchEnd
 * either forwards a short drag as a tap or keeps a clamped fling speed. UpdateScroll must run
 * every frame: it decays the fling, springs the list back past either end and snaps it to a
 * multiple of fYGap. Opening or closing a container re-lays out the list in the order that the
 * container's OnMessage returns, and every move hides containers outside the view.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//  받은 편지함, 친구 같은 스크롤 방식을 사용할떄 쓰인다.

public class GUIScroll<T> where T : ScrollData
{    
	/// <summary>
	/// Items in display order; selectedMessageContentIndex and every layout pass index into this
	/// list.
	/// </summary>
	public	List<T>		    listContainer = new List<T>();
	/// <summary>
	/// The panel whose y position is the scroll offset: 0 is the top end, fScrollMinY the bottom
	/// end. A non-null value is what IsScrollState reports as a live scroll.
	/// </summary>
	public	PlayObjectPanel	listRootObjectPanel;

	SCROLL_TYPE			type = new SCROLL_TYPE();
	/// <summary>
	/// Layer on which the touch callbacks are registered; Destroy removes them by this same id.
	/// </summary>
	int                 inputLayerID = 0;
	int			viewAreaItemMaxCount;
	float  				fListX;
	float  				fListMaxX;
	float  				fViewMinY;
	float  				fViewMaxY;
	float  				fYGap;
	/// <summary>
	/// Lowest allowed root y. The normal range is [fScrollMinY, 0]; beyond it Scrolling damps
	/// movement and UpdateScroll pulls the list back.
	/// </summary>
	float  				fScrollMinY;	
	/// <summary>
	/// Largest vertical drag, taken as an absolute value, that touchEnd still treats as a tap
	/// instead of a scroll.
	/// </summary>
	float  				fPermissibleRange;
	/// <summary>
	/// Sum of active heights plus intervals built by AddItem or a refresh; CalculateScrollMinimumY
	/// then rewrites it in place.
	/// </summary>
	float  				scrollTotalHeight;
    /// <summary>
    /// Layout order last returned by a container's OnMessage, kept so that closing the container
    /// lays the list out the same way it was opened.
    /// </summary>
    SCROLL_SORT_TYPE    sortTypeScrollList = new SCROLL_SORT_TYPE();

	deleMethodProcessBasicButtons 		deleProcessButtons;
	deleMethodProcessScrollInButtons 	deleProcessInButtons;
	deleMethodProcessScroll 			deleProcessScroll;
	deleMethodProcessBasicButtonsLate 	deleProcessButtonsLate;

	SpritePlay	sprScrollMaskTop;
	SpritePlay	sprScrollMaskBottom;

	/// <summary>
	/// When true, the next snap pass in UpdateScroll is skipped once and the flag is cleared.
	/// </summary>
	bool		bContainerState;

	bool    	bDrag;
	/// <summary>
	/// Set when a drag ends and cleared when the spring-back or snap settles; it drives the snap in
	/// UpdateScroll.
	/// </summary>
	bool    	bDragEnd;
	Vector2	    vStartPos;
	Vector2	    vDragPrev;
	float   	fDragSpeed;
	/// <summary>
	/// Sign of the last nonzero movement, +1 or -1; it picks the snap direction.
	/// </summary>
	float   	fScrollDir;
	/// <summary>
	/// Finger that owns the current drag; move and end events from other fingers are ignored.
	/// </summary>
	int         fingerID;

    /// <summary>
    /// Index of the opened container, or -1 when none is open.
    /// </summary>
    int        selectedMessageContentIndex = -1;
    int        messagePixelWidth = 450;
    int        intervalHeight = 0;

    deleMethodUpdateScrollList        deleUpdateScrollList;
	//----------------------------------------------------------------------------
	public bool IsScrollState()
	{
		return listRootObjectPanel != null;
	}
	//----------------------------------------------------------------------------
	public void ClearContainerList()
	{
		listContainer.Clear();
	}
	//----------------------------------------------------------------------------
	public void InitScrollPosition()
	{
		if (listRootObjectPanel != null)
		{
			// Puts the list back at its top end.
			listRootObjectPanel.SetPosition(Vector2.zero);
			listRootObjectPanel.UpdateAnimationRecursively();
		}
	}
    //----------------------------------------------------------------------------
    public static GUIScroll< T >Create(PlayObjectBase parent, SCROLL_TYPE type, float listPosX, float listMaxPosX, float viewMinY, float viewMaxY, float gapY, int itemViewCount, float permissibleRange, int intervalHeight_,
                                        Vector2 maskTopWorldPos, Vector2 maskTopScalePixel, Vector2 maskBottomWorldPos, Vector2 maskBottomScalePixel)
    {
        // Options go first because InitScrollPanel reads fListX and fViewMinY. Input is registered
        // last, so touchBegin never runs before listRootObjectPanel exists.
        GUIScroll<T> scroll = new GUIScroll<T>();

        scroll.InitScrollOption(type, listPosX, listMaxPosX, viewMinY, viewMaxY, gapY, itemViewCount, permissibleRange, intervalHeight_);
        scroll.SetScrollMask(parent, maskTopWorldPos, maskTopScalePixel, maskBottomWorldPos, maskBottomScalePixel);
        scroll.InitScrollPanel(parent);
        scroll.AddInputDelegate();

        return scroll;
    }
	//----------------------------------------------------------------------------
	void InitScrollOption(SCROLL_TYPE type, float listPosX, float listPosMaxX, float viewMinY, float viewMaxY, float gapY, int itemViewCount, float permissibleRange_, int intervalHeight_)
	{
		this.type					= type;
        fListX						= listPosX;
        fListMaxX                   = listPosMaxX;
		fViewMinY					= viewMinY;
		fViewMaxY					= viewMaxY;
        fYGap                       = gapY;
        viewAreaItemMaxCount        = itemViewCount;
		fPermissibleRange			= permissibleRange_;
        intervalHeight              = intervalHeight_;
	}
	//----------------------------------------------------------------------------
	void SetScrollMask(PlayObjectBase parentBase, Vector2 maskTopWorldPos, Vector2 maskTopScalePixel, Vector2 maskBottomWorldPos, Vector2 maskBottomScalePixel)
	{
		sprScrollMaskTop = SpritePlay.CreateMask(parentBase);
		sprScrollMaskTop.SetWorldPosition(maskTopWorldPos);
		sprScrollMaskTop.SetScalePixel(maskTopScalePixel);
		sprScrollMaskTop.UpdateAnimationRecursively();
		
		sprScrollMaskBottom = SpritePlay.CreateMask(parentBase);
		sprScrollMaskBottom.SetWorldPosition(maskBottomWorldPos);
		sprScrollMaskBottom.SetScalePixel(maskBottomScalePixel);
		sprScrollMaskBottom.UpdateAnimationRecursively();
	}
	//----------------------------------------------------------------------------
	void InitScrollPanel(PlayObjectBase parentScrollBase)
	{
        // The outer panel stays at the list origin and only the inner root panel moves, so
        // container positions are relative to the scroll offset.
        PlayObjectPanel scrollPanel = PlayObjectPanel.CreatePanel(parentScrollBase, "playObjectScrollPanel");
        scrollPanel.SetPosition(fListX, fViewMinY);
        scrollPanel.UpdateAnimationRecursively();

        listRootObjectPanel = PlayObjectPanel.CreatePanel(scrollPanel, "listRootObjectPanel");
        listRootObjectPanel.SetPosition(Vector2.zero);
        listRootObjectPanel.UpdateAnimationRecursively();
	}
	//----------------------------------------------------------------------------
    public void AddItem(T genericData, int index)
	{
		// The index must be the new item's position in listContainer, its Count before the add,
		// because the lines below look the item up by index.
		listContainer.Add(genericData);
        listContainer[index].SetZTest();
        listContainer[index].SetPositionUpdateRecursively(0, 0);

        // Visibility is tested at the current root position, so items added below the view start
        // hidden.
        UpdateSetActiveList(listContainer[index]);

        SERect contRect = new SERect();
        listContainer[index].GetBoundaryRectActiveOnly(out contRect);
        
        scrollTotalHeight += contRect.height;            // 디바이스 좌표계를 감안한 해상도의 높이
        scrollTotalHeight += (float)intervalHeight;      // 컨테이너 간격 갱신
	}
	//----------------------------------------------------------------------------
    public void SetbActivateContainerState(bool bActiveState)
    {
        bContainerState = bActiveState;
    }
	//----------------------------------------------------------------------------
    public void CalculateScrollMinimumY()
    {
        // Turns the accumulated total into the bottom limit. Example: three 100-high items with
        // interval 10 give 330; minus 10 is 320; minus a 300 view is 20; plus half the first
        // item's height (50) is 70, so fScrollMinY is -70. An empty list leaves fScrollMinY
        // unchanged.
        if (listContainer.Count > 0)
        {
            // 마지막 Container에 Gap이 존재하지 않으므로 그 Gap과 View Container의 Height를 뺀 다음 다시 /2 처리를 해 준다.

            scrollTotalHeight -= (float)intervalHeight;
            scrollTotalHeight -= (fViewMaxY - fViewMinY);

            SERect  contRect = new SERect();
            listContainer[0].GetBoundaryRectActiveOnly(out contRect);
            scrollTotalHeight += contRect.height / 2.0f;

            fScrollMinY = -scrollTotalHeight;            
        }
    }
	//----------------------------------------------------------------------------
    private void RefreshScrollListCheck(SCROLL_SORT_TYPE sortType)
    {
        // REVERSE lays out bottom-up and FRONT top-down. Any other value only shows or hides the
        // root panel.
        if (sortType == SCROLL_SORT_TYPE.REVERSE)
        {
            RefreshScrollList_Reverse();
        }
        else if (sortType == SCROLL_SORT_TYPE.FRONT)
        {
            RefreshScrollList();
        }
        else
        {
            RefreshScrollList_Begin();
        }
    }
	//----------------------------------------------------------------------------
	public void SetDelegateMethod(deleMethodProcessBasicButtons deleBaseButtons, deleMethodProcessScrollInButtons deleScrollInButtons, deleMethodProcessScroll deleScroll, deleMethodProcessBasicButtonsLate deleBaseButtonsLate, deleMethodUpdateScrollList deleUpdateScrollList_)
	{
		// Any of these may be null; every call site checks before invoking.
		deleProcessButtons		= deleBaseButtons;
		deleProcessInButtons	= deleScrollInButtons;
		deleProcessScroll		= deleScroll;
		deleProcessButtonsLate	= deleBaseButtonsLate;
        deleUpdateScrollList    = deleUpdateScrollList_;
	}
	//----------------------------------------------------------------------------
    public void OpenTheBeginMessage()
    {
        // Does nothing on an empty list; otherwise opens item 0 as if it had been touched.
        if (listContainer.Count <= 0)
        {
            return;
        }

        selectedMessageContentIndex = 0;

        // The container gets the view bounds and the fixed 450 pixel width, and its returned order
        // is remembered for closing.
        sortTypeScrollList = ActivateMessage(0, messagePixelWidth);

        RefreshScrollListCheck(sortTypeScrollList);
     }
	//----------------------------------------------------------------------------
    public int  ActivateContainerMessage(Vector2 touchPosition)
    {
        // Hit-tests each container's active bounds in list order; the first hit is opened and its
        // index returned. With no hit it returns -1 and leaves any current selection as it was.
        SERect collisionTestRect = new SERect();

        for (int i = 0; i < listContainer.Count; i++)
        {
            listContainer[i].GetBoundaryRectActiveOnly(out collisionTestRect);
            if (collisionTestRect.PtInRect(touchPosition) == true)
            {
                selectedMessageContentIndex = i;

                sortTypeScrollList = ActivateMessage(i, messagePixelWidth);

                RefreshScrollListCheck(sortTypeScrollList);

                return selectedMessageContentIndex;
            }
        }

        return -1;
    }
	//----------------------------------------------------------------------------
    private SCROLL_SORT_TYPE ActivateMessage(int index, int pixelWidth)
    {
        return listContainer[index].OnMessage(fViewMinY, fViewMaxY, pixelWidth);
    }
	//----------------------------------------------------------------------------
    public bool InActivateContainerMessageCheck()
    {
        // Acts only when a valid container is open; it closes it, clears the selection and re-lays
        // out with the order used at opening.
        if (BF2Math.InRange(selectedMessageContentIndex , 0, listContainer.Count-1) == true )
        {
            UnActivateMessage(selectedMessageContentIndex);
            selectedMessageContentIndex = -1;

            RefreshScrollListCheck(sortTypeScrollList);

            return true;
        }
        return false;
    }
	//----------------------------------------------------------------------------
    private void UnActivateMessage(int index)
    {
        listContainer[index].OffMessage();
    }
	//----------------------------------------------------------------------------
    // Normal save기능이 필요한 Scroll에 사용.
    public void RefreshScrollList()
    {
        // Top-down layout: item 0 keeps its position and each later item is placed from the
        // previous item's panel y and active height. Totals are rebuilt from zero and the bottom
        // limit is recomputed at the end.
        scrollTotalHeight = 0.0f;

        SERect  contRect = new SERect();
        for (int i = 0; i < listContainer.Count; i++)
        {
            // 현재 선택한 Container의 바로 다음 Container는 특별 처리란다. (시작 위치가 같기 때문에 자신의 Height 보다 더 내려줘야한다. )
            if (i != 0)
            {
                int previousIndex = i - 1;

                // After the open container the next item sits right at previousY + height with no
                // interval; for example, an open item at y 0 and height 200 puts the next at 200.
                if (previousIndex == selectedMessageContentIndex)
                {
                    SERect  previousContRect = new SERect();
                    listContainer[ previousIndex ].GetBoundaryRectActiveOnly(out previousContRect);

                    float previousPositionY = listContainer[ previousIndex ].GetParentObjectPanel().GetPosition().y;
                    listContainer[ i ].GetParentObjectPanel().SetPosition(0, previousPositionY + previousContRect.height);
                    listContainer[ i ].GetParentObjectPanel().UpdateAnimationRecursively();
                }
                else
                {
                    SERect  previousContRect = new SERect();
                    listContainer[ previousIndex ].GetBoundaryRectActiveOnly(out previousContRect);

                    float previousPositionY = listContainer[ previousIndex ].GetParentObjectPanel().GetPosition().y;
                    // In every other case the container's own SetContainerPosition applies the
                    // interval, with false for top-down order.
                    listContainer[ i ].SetContainerPosition(previousPositionY, previousContRect.height, intervalHeight, false);
                }
            }

            listContainer[ i ].GetBoundaryRectActiveOnly(out contRect);
            scrollTotalHeight += contRect.height;           // 전체 스크롤 사망 높이 갱신. ( 디바이스 해상도에 의존적이다.)
            scrollTotalHeight += (float)intervalHeight;     // 컨테이너 간격 갱신

			UpdateSetActiveList(listContainer[i]);
        }

        CalculateScrollMinimumY();
    }
	//----------------------------------------------------------------------------
    // Reverse - Normal 과는 다른 배치. Reverse 는 저장/사용 여부를 저장하지 않는다.
    public void RefreshScrollList_Reverse()
    {
        // Bottom-up mirror of RefreshScrollList: the last item keeps its position and each earlier
        // item is placed from the item after it.
        scrollTotalHeight = 0.0f;

        SERect  contRect = new SERect();
        for (int i = listContainer.Count-1; i >= 0; i--)
        {
            // 현재 선택한 Container의 바로 전 Container는 특별 처리. (시작 위치가 같기 때문에 자신의 Height 보다 더 내려줘야한다. )
            if (i != listContainer.Count - 1)
            {
                int nextIndex = i + 1;

                if (nextIndex == selectedMessageContentIndex)
                {
                    SERect  nextContRect = new SERect();
                    listContainer[ nextIndex ].GetBoundaryRectActiveOnly(out nextContRect);

                    float nextPositionY = listContainer[ nextIndex ].GetParentObjectPanel().GetPosition().y;
                    // The item just above the open container is placed one full height of that
                    // container above it (nextY - height).
                    listContainer[ i ].GetParentObjectPanel().SetPosition(0, nextPositionY + (nextContRect.height * -1.0f));
                    listContainer[ i ].GetParentObjectPanel().UpdateAnimationRecursively();
                }
                else
                {
                    float nextContainerPosY = listContainer[ nextIndex ].GetParentObjectPanel().GetPosition().y;
                    
                    SERect  nextContRect = new SERect();
                    listContainer[ nextIndex ].GetBoundaryRectActiveOnly(out nextContRect);

                    // Other items use SetContainerPosition with true for the reversed direction.
                    listContainer[ i ].SetContainerPosition(nextContainerPosY, nextContRect.height, intervalHeight, true);
                }
            }
            listContainer[i].GetBoundaryRectActiveOnly(out contRect);

            scrollTotalHeight += contRect.height;           // 전체 스크롤 사망 높이 갱신. ( 디바이스 해상도에 의존적이다.)
            scrollTotalHeight += (float)intervalHeight;     // 컨테이너 간격 갱신

			UpdateSetActiveList(listContainer[i]);
        }

        CalculateScrollMinimumY();
    }
	//----------------------------------------------------------------------------
    // BEGIN - 시작 컨테이너가 확대된 상태로 있을때 사용. (컨테이너가 여러개) 컨테이너가 1개일 때를 주의


    public void RefreshScrollList_Begin()
    {
        // Moves nothing and leaves fScrollMinY alone; it hides the whole root panel while any
        // container is open and shows it when none is.
        if (selectedMessageContentIndex < 0)
        {
            listRootObjectPanel.Active();
        }
        else
        {
            listRootObjectPanel.InActive();
        }
    }
	//----------------------------------------------------------------------------
	public void SetScrollMinimumY()
	{
		if (listContainer.Count == 0)
		{
			Debug.Log( "Scroll Error... You Must Scroll AddItems.." );
			return;
		}

		// Fixed-pitch limit that pairs with RefreshList. For 10 items, 4 visible and a gap of 100
		// it gives -(10-4)*100 = -600; with fewer items than fit, Min clamps it to 0, so the list
		// cannot scroll.
		fScrollMinY = Mathf.Min( 0, -(float)(listContainer.Count-viewAreaItemMaxCount) * fYGap );
	}
	//----------------------------------------------------------------------------
    public void RefreshList()
    {
        for (int i = 0; i < listContainer.Count; i++)
        {
            // Item i sits at i * fYGap from the root, whatever its own height.
            listContainer[i].GetParentObjectPanel().SetPosition(0.0f, (float)i * fYGap);
            listContainer[i].GetParentObjectPanel().UpdateAnimationRecursively();

            UpdateSetActiveList(listContainer[i]);
        }
    }
    public void UpdateSetActiveList(T container)
    {
		// The container's origin, carried through its local matrix and the root's current
		// animation matrix. It stays active while strictly between fViewMinY - fYGap and
		// fViewMaxY; the extra gap keeps an item that has just crossed the min edge visible.
		Vector2 panelPosition = (container.GetParentObjectPanel().localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2(Vector2.zero);

        if (panelPosition.y <= fViewMinY - fYGap)
        {
            container.GetParentObjectPanel().gameObject.SetActive(false);
        }
        else if (panelPosition.y >= fViewMaxY)
        {
            container.GetParentObjectPanel().gameObject.SetActive(false);
        }
        else
        {
            container.GetParentObjectPanel().gameObject.SetActive(true);
        }
    }
	//----------------------------------------------------------------------------
	void AddInputDelegate()
	{
        // The first pass finds the lowest layer already in use between -40000 and -50000. If none
        // is in use, minLayer stays -39999 and the new layer is -40000; if -40000 and -40001 are
        // taken, the new layer is -40002.
        int minLayer = -39999;
		for (int i = -40000; i >= -50000; i--)
		{
			foreach (DelegateMethod method in InputControl.listDelegateMethod)
			{
				if (method.iLayerIndex == i)
                {
                    if (minLayer > method.iLayerIndex)
                    {
                        minLayer = method.iLayerIndex;
                        break;
                    }
				}
			}
		}

		// When the lowest used layer is the floor -50000, a second pass scans down from -40000 and
		// takes the first layer with no delegate.
		if (minLayer == -50000)
		{
			for (int i = -40000; i >= -50000; i--)
			{
				bool blayerState = false;
				
				foreach (DelegateMethod method in InputControl.listDelegateMethod)
				{
					if (method.iLayerIndex == i)
					{
                        if (minLayer > method.iLayerIndex)
                        {
                            minLayer = method.iLayerIndex;
                            blayerState = true;
                            break;
                        }
					}
				}
				
				if (blayerState == false)
				{
					inputLayerID = i;
					break;
				}
			}
		}
		else
		{
			inputLayerID = minLayer - 1;
		}
		
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(touchBegin),
			new DelegateMethod_TouchMove(touchMove),
			new DelegateMethod_TouchEnd(touchEnd), inputLayerID
		);
    }
	//----------------------------------------------------------------------------
	bool touchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Touches are ignored while the outer scroll panel is inactive.
		if (listRootObjectPanel.parentPlayObject.IsActive() == false)
		{
			return false;
		}

		// Basic buttons get the first chance; a true result consumes the touch before any drag can
		// start.
		if (deleProcessButtons != null)
		{
			if (deleProcessButtons.Invoke(touch) == true)
			{
				return true;
			}
		}

		// A second finger during a drag is swallowed so it cannot take over the drag.
		if (bDrag == true && fingerID != touch.fingerId)
		{
			return true;
		}
		fingerID = touch.fingerId;

		float	x = touch.GetLTScreenPositionRate().x;
        float	y = touch.GetLTScreenPositionRate().y;

		// A drag starts only inside the view rectangle, in the same left-top screen-rate units as
		// the configured bounds.
		if (fViewMinY <= y && y <= fViewMaxY &&
            fListX <= x && x <= fListMaxX )
		{
			vStartPos	= touch.GetLTScreenPositionRate();
			vDragPrev	= vStartPos;
			fDragSpeed	= 0.0f;
			bDrag		= true;
            
			return true;
		}
		
		// A touch outside the view goes to the late button handler and returns false.
		if (deleProcessButtonsLate != null)
		{
			deleProcessButtonsLate.Invoke(touch);
		}

		return false;
	}
	//----------------------------------------------------------------------------
	void touchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
		{
			return;
		}
		
		if (bDrag == true)
		{						
			// Moves by the change since the last event, and keeps that per-event change as the
			// fling speed.
			Scrolling((touch.GetLTScreenPositionRate() - vDragPrev).y);
			
			fDragSpeed	= (touch.GetLTScreenPositionRate() - vDragPrev).y;
			vDragPrev	= touch.GetLTScreenPositionRate();

			if (fDragSpeed != 0.0f)
			{
				fScrollDir	= fDragSpeed / Mathf.Abs(fDragSpeed);
			}
		}
	}
	//----------------------------------------------------------------------------
	void touchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
		{
			return;
		}
		
		if (bDrag == true)
		{
			// Total travel from touch start to the last move; within plus or minus
			// |fPermissibleRange| the gesture counts as a tap on an item inside the scroll.
			float diffY = (vStartPos - vDragPrev).y;
			
			if (BF2Math.InRange(diffY, -Mathf.Abs(fPermissibleRange), Mathf.Abs(fPermissibleRange)))
			{
				if (deleProcessInButtons != null)
				{
					deleProcessInButtons.Invoke(touch);
				}
			}
			else
			{
				float endSpeedY	= (touch.GetLTScreenPositionRate() - vDragPrev).y;
				
				// Keeps whichever of the stored speed and the final change goes further in the
				// final direction, then clamps it to plus or minus 10. For example, 4 then 14
				// gives 14, which is clamped to 10.
				if (endSpeedY < 0.0f)	fDragSpeed = Mathf.Min(fDragSpeed, endSpeedY);
				else					fDragSpeed = Mathf.Max(fDragSpeed, endSpeedY);
				
				if (Mathf.Abs(fDragSpeed) > 10.0f)
				{
					fDragSpeed = (fDragSpeed / Mathf.Abs(fDragSpeed)) * 10.0f;
				}
				
				if (fDragSpeed != 0.0f)
				{
					fScrollDir = fDragSpeed / Mathf.Abs(fDragSpeed);
				}
					
				if (deleProcessScroll != null)
				{
					deleProcessScroll.Invoke(touch);
				}
			}
			
			bDrag = false;
			// Hands control to UpdateScroll, which now runs the fling, spring-back or snap.
			bDragEnd = true;
		}		
	}
	//----------------------------------------------------------------------------
	public void UpdateScroll()
	{
		if (IsScrollState() == false)
		{
			return;
		}
		
		// Nothing moves automatically while a finger is dragging.
		if (bDrag == true)
		{
			return;
		}
		
		// A fling above 3 per frame loses 10 per second. If Scrolling reports a far overscroll
		// (past 150), the fling stops at once.
		if (fDragSpeed > 3.0f)
		{					
			fDragSpeed -= (10.0f*Time.deltaTime);
			
			if (Scrolling(fDragSpeed))
			{
				fDragSpeed = 0;
			}
		}
		else if (fDragSpeed < -3.0f)
		{
			fDragSpeed += (10.0f*Time.deltaTime);
			
			if (Scrolling(fDragSpeed))
			{
				fDragSpeed = 0;
			}
		}
		else if (listRootObjectPanel.GetPosition().y > 0.0f)
		{
			// Spring-back at the top requests y * deltaTime * 10. At y 60 and a 0.016 s frame that
			// is 9.6, which Scrolling halves to 4.8 because the list is still past 0.
			float newValue = Mathf.Lerp(0, listRootObjectPanel.GetPosition().y, Time.deltaTime * 10.0f);
			Scrolling(-newValue);
			bDragEnd = false;
		}
		else if (listRootObjectPanel.GetPosition().y < fScrollMinY)
		{
			// Same pull toward fScrollMinY when the list is below its bottom limit.
			float temp = listRootObjectPanel.GetPosition().y - fScrollMinY;
			float newPositionY = Mathf.Lerp(0, temp, Time.deltaTime * 10.0f);
			Scrolling(-newPositionY);
			bDragEnd = false;
		}
		else if (bDragEnd == true)
		{
            /// 컨테이너 팝업창 상태면, 스크롤 연산을 하지 않는다.
            if (bContainerState == true)
            {
                bDragEnd = false;
                bContainerState = false;
            }
            else
            {
                // Distance to the previous gap multiple, in whole units; y -250 with gap 100 gives
                // remain 50. fYGap must be at least 1, or the integer modulo throws.
                int remain = (Mathf.Abs((int)listRootObjectPanel.GetPosition().y) % (int)fYGap);
                float flerp = 0;

                if (fScrollDir == 1)
                {
                    flerp = Mathf.Lerp(0, (float)remain, Time.deltaTime * 2.0f);

                    if (flerp > remain)
                    {
                        flerp = remain;
                    }

                    Scrolling(flerp);
                }
                else
                {
                    flerp = Mathf.Lerp(0, fYGap - remain, Time.deltaTime * 2.0f);

                    if (flerp > remain)
                    {
                        flerp = remain;
                    }

                    Scrolling(-flerp);
                }

                // The snap ends once the remainder is under one unit.
                if (remain < 1)
                {
                    bDragEnd = false;
                }
            }
        }

		// Any speed under 1 is zeroed so small leftovers do not keep the list drifting.
		if (Mathf.Abs(fDragSpeed) < 1.0f)
		{
			fDragSpeed = 0.0f;
		}
	}
	//----------------------------------------------------------------------------
	bool Scrolling(float fPos)
	{
        // Rubber band: past 0 or fScrollMinY only half the move applies, and more than 150 beyond
        // either end only a tenth applies, which also makes it return true. For example, y -10
        // with fPos 30 gives newY 20, past 0, so it becomes -10 + 15 = 5.
        Vector2 position = listRootObjectPanel.GetPosition();
        float newY = position.y + fPos;

        bool bScrollPassForce = false;

        if (newY > 150)
        {
            newY = position.y + fPos * 0.1f;
            bScrollPassForce = true;
        }
        else if (newY > 0)
        {
            newY = position.y + fPos * 0.5f;
        }

        if (newY < fScrollMinY - 150)
        {
            newY = position.y + fPos * 0.1f;
            bScrollPassForce = true;
        }
        else if (newY < fScrollMinY)
        {
            newY = position.y + fPos * 0.5f;
        }

        listRootObjectPanel.SetPosition(position.x, newY);
		// The animation matrix must be refreshed before UpdateList, which reads it to cull
		// containers.
		listRootObjectPanel.UpdateAniMatrix();
		UpdateList();

		// Listeners are told only about moves of at least 0.1 units.
		if (Mathf.Abs(fPos) >= 0.1f)
		{
            if (deleUpdateScrollList != null)
            {
                deleUpdateScrollList();
            }
		}
		
		listRootObjectPanel.UpdateAnimationRecursively();
		
		return bScrollPassForce ;
	}
	//----------------------------------------------------------------------------	
	void UpdateList()
	{
// 스크롤뷰 위치 영향: 
        float viewportMinY = BF2Screen.center.y + ((fViewMinY - BF2Screen.center.y) * listRootObjectPanel.aniMatrix._11);
        // Like the line above, this scales the view bound about the screen centre by the _11
        // element of the root's matrix. With a value of 1 the bounds equal fViewMinY and
        // fViewMaxY.
        float viewportMaxY = BF2Screen.center.y + ((fViewMaxY - BF2Screen.center.y) * listRootObjectPanel.aniMatrix._11);

		foreach (T container in listContainer)
		{
			// Same visibility test as UpdateSetActiveList, but against the scaled bounds.
			Vector2 vPosition = (container.GetParentObjectPanel().localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2(Vector2.zero);
			
			if (vPosition.y <= viewportMinY - fYGap)
            {
                container.GetParentObjectPanel().gameObject.SetActive(false);
            }
            else if (vPosition.y >= viewportMaxY)
            {
                container.GetParentObjectPanel().gameObject.SetActive(false);
            }
            else
            {
                container.GetParentObjectPanel().gameObject.SetActive(true);
            }
		}
	}
	//----------------------------------------------------------------------------
	public void Destroy()
	{
		listContainer.Clear();
		// Unregisters the touch callbacks by inputLayerID, so that id must not have changed since
		// registration.
		InputControl.shared.DEL_DelegateMethod(inputLayerID);
	}
}
