/*
 * Base type for scroll list entries; every member is a virtual no-op or fallback for subclasses to
 * override.
 */
using UnityEngine;

public class ScrollData  {

	public virtual PlayObjectPanel GetParentObjectPanel(){return null;}
	/// <summary>
	/// Returns the parent panel's boundary, so it only works when GetParentObjectPanel is
	/// overridden, since the base returns null.
	/// </summary>
	public virtual void GetBoundaryRectActiveOnly( out SERect rt ){ GetParentObjectPanel().GetBoundaryRect( out rt ); }
	public virtual void SetZTest(){}
	public virtual void SetPositionUpdateRecursively( float fx, float fy){}
	public virtual void SetContainerPosition( float fPrevPositionY, float fPrevHeight, int intervalHeightValue, bool bReverse ){}
	/// <summary>
	/// By default every entry reports FRONT.
	/// </summary>
	public virtual SCROLL_SORT_TYPE OnMessage( float scrollMinY, float scrollMaxY, int widthPixel){ return SCROLL_SORT_TYPE.FRONT; }
	public virtual void OffMessage( ){}
}
