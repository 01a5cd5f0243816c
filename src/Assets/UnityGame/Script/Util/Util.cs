/*
 * Provides 2D geometry helpers, a frame-stepped easing counter and a notification front end.
 * OrientedRect keeps four corners that can be moved, scaled, rotated or multiplied by a Matrix2D.
 * It tests point containment and overlap by combining its own axis-aligned bounding box (an
 * SERect) with edge-crossing checks from BF2Math. SERect is a plain left/top/right/bottom box
 * whose Rotate goes through OrientedRect and comes back as a bounding box. SmoothSpeed is
 * configured once with SetSmooth and then stepped each frame through Play or SkipFrame.
 * SENotification forwards every call to a platform component that it creates in Start.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

#region Trası»∏«¡¯
public class OrientedRect
{
	/// <summary>
	/// The four corners. Every constructor and SetRect stores them in the order left-top,
	/// right-top, right-bottom, left-bottom, so each index pair (i, (i+1)%4) is one edge; the side
	/// tests in PtInRect rely on this ring order.
	/// </summary>
	public Vector2[] p = new Vector2[4];
	public OrientedRect()//	±‚∫ªª˝º∫¿⁄
	{
	}

	/// <summary>
	/// Copies the four corner values into this instance's own array, so later changes to orc do not
	/// move this rectangle.
	/// </summary>
	public OrientedRect(OrientedRect orc)
	{
		p[0] = orc.p[0];
		p[1] = orc.p[1];
		p[2] = orc.p[2];
		p[3] = orc.p[3];
	}

	public OrientedRect(SERect rc)//	±‚∫ªª˝º∫¿⁄
	{
		p[0].x = rc.left  ; p[0].y = rc.top    ;
		p[1].x = rc.right ; p[1].y = rc.top	;
		p[2].x = rc.right ; p[2].y = rc.bottom ;
		p[3].x = rc.left  ; p[3].y = rc.bottom ;
	}

	public OrientedRect(Rect rc)//	±‚∫ªª˝º∫¿⁄
	{
		p[0].x = rc.left  ; p[0].y = rc.top	;
		p[1].x = rc.right ; p[1].y = rc.top	;
		p[2].x = rc.right ; p[2].y = rc.bottom ;
		p[3].x = rc.left  ; p[3].y = rc.bottom ;
	}

	public OrientedRect(float _left, float _top, float _right, float _bottom )//	±‚∫ªª˝º∫¿⁄
	{
		p[0].x = _left  ; p[0].y = _top    ;
		p[1].x = _right ; p[1].y = _top	;
		p[2].x = _right ; p[2].y = _bottom ;
		p[3].x = _left  ; p[3].y = _bottom ;
	}

	/// <summary>
	/// Transforms each corner on its own through Matrix2D.MultiplyVector2, so the shape stays a
	/// four-point ring in the same index order.
	/// </summary>
	public void MultiplyMatrix( Matrix2D mat )
	{
		p[0] = mat.MultiplyVector2(p[0]);
		p[1] = mat.MultiplyVector2(p[1]);
		p[2] = mat.MultiplyVector2(p[2]);
		p[3] = mat.MultiplyVector2(p[3]);
	}

	#region јˆ«‡
	/// <summary>
	/// Returns the middle of the bounding box; for a rectangle at any rotation this is the same
	/// point as its middle.
	/// </summary>
	public Vector2 GetCenter()
	{
		return GetBoundaryRect().center;
	}


	public void Translate(float fx, float fy)
	{
		p[0].x += fx;	p[1].x += fx;	p[2].x += fx;	p[3].x += fx;
		p[0].y += fy;	p[1].y += fy;	p[2].y += fy;	p[3].y += fy;
	}

	/// <summary>
	/// Multiplies the coordinates directly, so scaling happens about the origin: (10,10)-(20,20)
	/// scaled by 2 becomes (20,20)-(40,40).
	/// </summary>
	public void Scale(float fScale)
	{
		p[0].x *= fScale; p[1].x *= fScale; p[2].x *= fScale; p[3].x *= fScale;
		p[0].y *= fScale; p[1].y *= fScale; p[2].y *= fScale; p[3].y *= fScale;
	}

	#region »∏¿¸
	/// <summary>
	/// Builds a rotation with Matrix2D.SetRotate and applies it to all four corners, so the pivot
	/// and the angle unit are whatever that matrix uses; SERect.Rotate depends on this method.
	/// </summary>
	public void Rotate( float fAngle )
	{
		Matrix2D matRot;	matRot = new Matrix2D();  matRot.SetRotate( fAngle );

		Matrix2D matMain;	matMain = matRot;

		p[0] = matMain.MultiplyVector2(p[0]);
		p[1] = matMain.MultiplyVector2(p[1]);
		p[2] = matMain.MultiplyVector2(p[2]);
		p[3] = matMain.MultiplyVector2(p[3]);
	}
	#endregion

	#endregion

	#region úŇπŽ±‚ 
	public bool PtInRect(Vector2 vPos)
	{
		// Each Eval is the cross product of the vectors from vPos to two neighbouring corners, and
		// its sign shows which side of that edge the point lies on. For square
		// (0,0),(2,0),(2,2),(0,2) and vPos (1,1), all four values are 2.
		float EvalA = (p[0].x - vPos.x) * (p[1].y - vPos.y) - (p[0].y - vPos.y) * (p[1].x - vPos.x);
		float EvalB = (p[1].x - vPos.x) * (p[2].y - vPos.y) - (p[1].y - vPos.y) * (p[2].x - vPos.x);
		float EvalC = (p[2].x - vPos.x) * (p[3].y - vPos.y) - (p[2].y - vPos.y) * (p[3].x - vPos.x);
		float EvalD = (p[3].x - vPos.x) * (p[0].y - vPos.y) - (p[3].y - vPos.y) * (p[0].x - vPos.x);

		// The point counts as inside when all four signs agree, and the two checks accept either
		// winding direction. Zero passes both, so points on an edge or corner count as inside. The
		// test holds for convex corner sets such as rectangles.
		if((EvalA >= 0) && (EvalB >= 0.0) && (EvalC >= 0) && (EvalD >= 0) )	return true;
		if((EvalA <= 0) && (EvalB <= 0.0) && (EvalC <= 0) && (EvalD <= 0) )	return true;

		return false;
	}

	public bool IntersectionRect(OrientedRect orc)
	{
		// The bounding-box test is a cheap early reject before the 16 edge-pair checks below.
		SERect          rcIntersection1;        rcIntersection1 = GetBoundaryRect();
		SERect          rcIntersection2;        rcIntersection2 = orc.GetBoundaryRect();
		if( rcIntersection1.IntersectionRect( rcIntersection2 ) == false )     return false;

		for(int i = 0; i < 4; i++)
		{
			for(int j = 0; j < 4; j++)
			{
				if(BF2Math.EvalIntersectLine(p[i], p[(i+1)%4], orc.p[j], orc.p[(j+1)%4]) == true)
				{
					return true;
				}
			}
		}

		// No edges cross here, so the shapes are either apart or one lies wholly inside the other;
		// testing a single corner of each covers both nesting cases.
		if( PtInRect(orc.p[0]) == true ) return true;
		if( orc.PtInRect(p[0]) == true ) return true;

		return false;
	}
	public bool IntersectionRect(SERect rc)
	{
		return IntersectionRect(new OrientedRect(rc));
	}

	/// <summary>
	/// Gathers candidate points of the overlap, which are the edge crossings plus each shape's
	/// corners that lie inside the other. It returns false if none are found. Otherwise it returns
	/// a random point on the segment between two randomly chosen candidates.
	/// </summary>
	public bool GetIntersection_RandomPt(OrientedRect orc, out Vector2 vRandom)
	{
		vRandom = Vector2.zero;

		List<Vector2> arrPt = new List<Vector2>();
		LineEquation m_le1 = new LineEquation();
		LineEquation m_le2 = new LineEquation();



		for(int i = 0; i < 4; i++)
		{
			m_le1.SetLineEquation(p[i], p[(i+1)%4]);
			for(int j = 0; j < 4; j++)
			{
				if(BF2Math.EvalIntersectLine(p[i], p[(i+1)%4], orc.p[j], orc.p[(j+1)%4]) == true)
				{
					m_le2.SetLineEquation(orc.p[j], orc.p[(j+1)%4]);
					Vector2 vPt =  m_le1.GetCrossPoint(m_le2);
					// A cross point of exactly (0,0) is not added.
					if(vPt.x != 0 || vPt.y != 0)	arrPt.Add(vPt);
				}
			}
		}

		for(int i = 0; i < 4; i++)  //∑≤«Ï∏È µ±ØŵŅ°ľ≠  ¡ŲĪļľ“¬ į°»ę ŅŔ³™Ī‚
		{
			if( PtInRect(orc.p[i]) == true ) arrPt.Add(orc.p[i]);
			if( orc.PtInRect(p[i]) == true ) arrPt.Add(p[i]);
		}

		if( arrPt.Count == 0 )		return false;
		if( arrPt.Count == 1 )
		{
			vRandom = arrPt[0];
		} 
		else
		{
			int idx1   = UnityEngine.Random.Range(0, arrPt.Count);
			int idx2   = 0;
			// The list holds at least two entries here, so this loop ends. The list can hold the
			// same point twice; in that case the direction is zero and the result is that point.
			do
			{
				idx2 = UnityEngine.Random.Range(0, arrPt.Count);
			} while( idx1 == idx2 );

			// Random.Range with ints excludes the upper bound, so the value runs 0..10000 and
			// fRatio runs 0.0 to 1.0 in steps of 0.0001. With points (0,0) at idx2, (4,0) at idx1
			// and ratio 0.25, the result is (1,0).
			float fRatio   = UnityEngine.Random.Range( 0, 10001 ) * 0.0001f;
			vRandom   = arrPt[idx2] + ( ( arrPt[idx1] - arrPt[idx2] ).normalized * ( Vector2.Distance( arrPt[idx1], arrPt[idx2] ) * fRatio ) );
		}

		return true;
	}

	#endregion

	#region Ľ”ľļΩ∫ √÷¥ŽĹļ»ł¡¯ , GetRandomŅŖ↑⁄
	/// <summary>
	/// The minimum x and y become left and top, and the maxima become right and bottom.
	/// </summary>
	public SERect GetBoundaryRect()			//	√÷¥ŽĹļ»ł¡¯
	{
		return new SERect(	Mathf.Min( Mathf.Min( p[0].x, p[1].x ), Mathf.Min( p[2].x, p[3].x ) ), 
							Mathf.Min( Mathf.Min( p[0].y, p[1].y ), Mathf.Min( p[2].y, p[3].y ) ),
							Mathf.Max( Mathf.Max( p[0].x, p[1].x ), Mathf.Max( p[2].x, p[3].x ) ),
							Mathf.Max( Mathf.Max( p[0].y, p[1].y ), Mathf.Max( p[2].y, p[3].y ) ) );
	}

	/// <summary>
	/// Picks a random point inside the shape. It draws an integer x within the bounding box, then
	/// scans a vertical line through that x and picks an integer y between the two places where the
	/// line crosses the edges. Boxes that are at most 2 units wide or tall return the box middle
	/// instead.
	/// </summary>
	public Vector2 GetRandomPt( )
	{
		int nMinx  = (int)Mathf.Min( Mathf.Min( p[0].x, p[1].x ), Mathf.Min( p[2].x, p[3].x ) );
		int nMaxx  = (int)Mathf.Max( Mathf.Max( p[0].x, p[1].x ), Mathf.Max( p[2].x, p[3].x ) );
		int nMiny  = (int)Mathf.Min( Mathf.Min( p[0].y, p[1].y ), Mathf.Min( p[2].y, p[3].y ) );
		int nMaxy  = (int)Mathf.Max( Mathf.Max( p[0].y, p[1].y ), Mathf.Max( p[2].y, p[3].y ) );



		/////////////////////////////////////////////
		if( nMaxx - nMinx <= 2 || nMaxy - nMiny <= 2 )
		{
			return new Vector2( nMinx + ( ( nMaxx - nMinx ) * 0.5f ), nMiny + ( ( nMaxy - nMiny ) * 0.5f ) );
		}



		/////////////////////////////////////////////
		nMinx++;	nMaxx--;





		/////////////////////////////////////////////
		float	fx = (float)nMinx + (float)UnityEngine.Random.Range(0, nMaxx - nMinx);
		// The scan segment reaches 10 units beyond the box above and below, so it fully crosses
		// any edge at x = fx.
		Vector2 vTop; vTop.x = fx;	vTop.y = nMiny - 10;
		Vector2 vBottom; vBottom.x = fx;	vBottom.y = nMaxy + 10;
		// Zero means "no crossing found yet". For box (0,0)-(10,20), the top edge gives y 0, which
		// leaves fDiff1 open; the bottom edge then fills it with 20. The result is y = 0 +
		// Range(0,20), which lies in 0..19.
		float	fDiff1 = 0.0f, fDiff2 = 0.0f;


		/////////////////////////////////////////////
		if(BF2Math.EvalIntersectLine(vTop, vBottom, p[0], p[1]) == true)
		{
			fDiff1 = ( ( p[1].y - p[0].y ) / ( p[1].x - p[0].x ) * ( fx - p[0].x ) ) + p[0].y;
		}

		if(BF2Math.EvalIntersectLine(vTop, vBottom, p[1], p[2]) == true)
		{
			if( fDiff1 == 0.0f )
			{
				fDiff1 = ( ( p[2].y - p[1].y ) / ( p[2].x - p[1].x ) * ( fx - p[1].x ) ) + p[1].y;
			} else {
				fDiff2 = ( ( p[2].y - p[1].y ) / ( p[2].x - p[1].x ) * ( fx - p[1].x ) ) + p[1].y;
			}
		}

		if( fDiff2 == 0 )
		{
			if(BF2Math.EvalIntersectLine(vTop, vBottom, p[2], p[3]) == true)
			{
				if( fDiff1 == 0 )
				{
					fDiff1 = ( ( p[3].y - p[2].y ) / ( p[3].x - p[2].x ) * ( fx - p[2].x ) ) + p[2].y;
				} else {
					fDiff2 = ( ( p[3].y - p[2].y ) / ( p[3].x - p[2].x ) * ( fx - p[2].x ) ) + p[2].y;
				}
			}

			if( fDiff2 == 0 )
			{
				if(BF2Math.EvalIntersectLine(vTop, vBottom, p[3], p[0]) == true)
				{
					if (fDiff1 == 0 )
					{
						fDiff1 = ( ( p[0].y - p[3].y ) / ( p[0].x - p[3].x ) * ( fx - p[3].x ) ) + p[3].y;
					} else {
						fDiff2 = ( ( p[0].y - p[3].y ) / ( p[0].x - p[3].x ) * ( fx - p[3].x ) ) + p[3].y;
					}
				}
			}
		}



		/////////////////////////////////////////////
		if( fDiff2 > fDiff1 )	BF2Math.Swap(ref fDiff1, ref fDiff2 );
		int nDiff  = (int)( fDiff1 - fDiff2 );

		float	fResultY;
		if(nDiff == 0)
		{
			fResultY = fDiff2;
		}
		else
		{
			fResultY = fDiff2 + UnityEngine.Random.Range(0, nDiff);
		}

		return new Vector2(fx, fResultY);
	}

	#endregion

	#region ±€∑ő∫Ľ ªť«‘ľ÷
	/// <summary>
	/// This is the bounding-box width, the same value as GetBoundaryRect().width; Height works the
	/// same way on y.
	/// </summary>
	public float Width()
	{
		return Mathf.Max( Mathf.Max( p[0].x, p[1].x ), Mathf.Max( p[2].x, p[3].x ) ) - 
			Mathf.Min( Mathf.Min( p[0].x, p[1].x ), Mathf.Min( p[2].x, p[3].x ) );
	}

	public float Height()
	{
		return Mathf.Max( Mathf.Max( p[0].y, p[1].y ), Mathf.Max( p[2].y, p[3].y ) ) -
			Mathf.Min( Mathf.Min( p[0].y, p[1].y ), Mathf.Min( p[2].y, p[3].y ) );
	}

	#endregion

	public void SetRect(SERect rc)
	{
		p[0].x = rc.left  ; p[0].y = rc.top    ;
		p[1].x = rc.right ; p[1].y = rc.top	;
		p[2].x = rc.right ; p[2].y = rc.bottom ;
		p[3].x = rc.left  ; p[3].y = rc.bottom ;

	}

	public void SetRect(float _left, float _top, float _right, float _bottom)
	{
		p[0].x = _left  ; p[0].y = _top    ;
		p[1].x = _right ; p[1].y = _top	;
		p[2].x = _right ; p[2].y = _bottom ;
		p[3].x = _left  ; p[3].y = _bottom ;
	}

	/// <summary>
	/// Reads eight floats (32 bytes) in the order p0.x, p0.y, p1.x and so on, so the stream fixes
	/// the corner order.
	/// </summary>
	public void Load( BinaryReader br )
	{
		p[0].x = br.ReadSingle(); p[0].y = br.ReadSingle();
		p[1].x = br.ReadSingle(); p[1].y = br.ReadSingle();
		p[2].x = br.ReadSingle(); p[2].y = br.ReadSingle();
		p[3].x = br.ReadSingle(); p[3].y = br.ReadSingle();    
	}
};
#endregion	

#region SERect
/// <summary>
/// The fields are not kept ordered. The min/max properties cope with left &gt; right or top &gt;
/// bottom, but PtInRect, IntersectionRect, center and Set expect left &lt;= right and top &lt;=
/// bottom, with top as the smaller y; FitLRTB restores that order.
/// </summary>
public struct SERect //rectµøĻ≠
{
	public float left;
	public float right;
	public float top;
	public float bottom;

	#region ª˝º∫¿⁄
	public SERect(SERect rc) // cpy constructor
	{
		left = rc.left ; top = rc.top ;
		right = rc.right ; bottom = rc.bottom ;
	}

	public SERect(float _left, float _top, float _right, float _bottom )
	{
		left = _left ; top = _top ;
		right = _right ; bottom = _bottom ;
	}
	#endregion

	public void SetRect(float _left, float _top, float _right, float _bottom )	// Tool∑Œ Ēņģ»Ń »ńįśĪ‚
	{
		left = _left ; top = _top ;
		right = _right ; bottom = _bottom ;
	}

	#region º≥¡§«―Īśļ
	/// <summary>
	/// Width/height form: Set(5, 5, 10, 20) gives right 15 and bottom 25.
	/// </summary>
	public void Set(float _left, float _top, float _width, float _height) //set~
	{
		left =  _left;
		top = _top;
		right = left + _width;
		bottom = top + _height;
	}

	/// <summary>
	/// Grows this box to the union of both: (0,0,10,10) merged with (5,-5,20,8) becomes
	/// (0,-5,20,10).
	/// </summary>
	public void MergeRect(SERect rc)
	{
		if(left > rc.left)	left = rc.left;
		if(top > rc.top)	top = rc.top;

		if(right < rc.right)	right = rc.right;
		if(bottom < rc.bottom)	bottom = rc.bottom;
	}
	#endregion	

	#region ¿ŐĶŅ«— Ń¬«•Ī‚¡ō
	public void Translate(float x, float y) {
		left+=x;
		right+=x;
		top+=y;
		bottom+=y;
	}

	public void Translate(Vector2 vec) {
		left+=vec.x;
		right+=vec.x;
		top+=vec.y;
		bottom+=vec.y;
	}

	/// <summary>
	/// Scales about the origin, not about the center.
	/// </summary>
	public void Scale(float fScale)
	{
		left = left * fScale;
		right = right * fScale;
		top = top * fScale;
		bottom = bottom * fScale;
	}

	#region »∏¿¸
	/// <summary>
	/// Turns the four corners and keeps only their enclosing axis-aligned box, so the result is
	/// that bounding box rather than the turned shape.
	/// </summary>
	public void Rotate(float fAngle)
	{
		OrientedRect m_Rc =  new OrientedRect(this);
		m_Rc.Rotate(fAngle);
		this = m_Rc.GetBoundaryRect();
	}
	#endregion	

	#endregion

	#region (a, b)ĺűļ¶ľ»ľ”Ī‚
	public bool IntersectionLine(Vector2 vStart, Vector2 vEnd)
	{
		SERect rcLine;
		// Builds the segment's own bounding box with ordered edges so that IntersectionRect can
		// reject far-away segments early.
		if(vStart.x < vEnd.x)		{	rcLine.left = vStart.x;		rcLine.right = vEnd.x;	}
		else						{	rcLine.right = vStart.x;	rcLine.left = vEnd.x;	}
		if(vStart.y < vEnd.y)		{	rcLine.top = vStart.y;		rcLine.bottom = vEnd.y;	}
		else						{	rcLine.bottom = vStart.y;	rcLine.top = vEnd.y;	}

		if(IntersectionRect(rcLine) == false)
		{
			return false;
		}

		//»ę◊Ų ľ»«ŌŅÕ≥°ŅŔ∂Ų ł∂Ų(¡ĖŅÕ ľżĹļ
		if(PtInRect(vStart.x, vStart.y) == true && PtInRect(vEnd.x, vEnd.y) == true) return true;



		// Beyond this point at least one endpoint lies outside, so any overlap must cross one of
		// the four edges.
		if(BF2Math.EvalIntersectLine(new Vector2(left, top), new Vector2(right, top), vStart, vEnd) == true) return true;
		if(BF2Math.EvalIntersectLine(new Vector2(right, top), new Vector2(right, bottom), vStart, vEnd) == true) return true;
		if(BF2Math.EvalIntersectLine(new Vector2(right, bottom), new Vector2(left, bottom), vStart, vEnd) == true) return true;
		if(BF2Math.EvalIntersectLine(new Vector2(left, bottom), new Vector2(left, top), vStart, vEnd) == true) return true;

		return false;
	}
	#endregion

	#region úŇ− ∫Ľ ã§«‘ľ÷

	/// <summary>
	/// For a point inside, returns its offset from the box center: box (0,0,10,10) and v (7,2) give
	/// (2,-3). An outside point returns zero, the same value as a point exactly at the center.
	/// </summary>
	public Vector2 PtInRectPos(Vector2 v)	// ľ»ľ”Ľ ľ±ŪĶ«żą «įÕňśž‘ľÕ ¡ŲĪļ¡ŲĪļł¶ POSłĮł¬«‘ľÕ
	{
		if( left <= v.x && right >= v.x && top <= v.y && bottom >= v.y )
		{
			float	fWidth = right - left;
			float	fHeight = bottom - top;
			v.x = v.x - left - fWidth / 2;
			v.y = v.y - top - fHeight / 2;
			return v;
		}
		return Vector2.zero;
	}

	public bool PtInRect(Vector2 v)
	{
		return left <= v.x && right >= v.x && top <= v.y && bottom >= v.y;
	}

	public bool PtInRect(float x, float y)
	{
		return left <= x && right >= x && top <= y && bottom >= y;
	}

	/// <summary>
	/// The comparisons are inclusive, so boxes that only touch on an edge or a corner count as
	/// intersecting.
	/// </summary>
	public bool IntersectionRect(SERect rc) {
		return rc.right >= left && rc.bottom >= top && rc.left <= right && rc.top <= bottom;
	}

	// x√ŗŅ°ľ≠¿« ľĄ∫–ľĪ ĺ»ŅĶ¿Ŗ¿« y√ŗŅ°ľ≠¿« ľĄ∫–ľĪ («ŕ¿Ŗ)ņŐ Ń°ŅįŗŔ
	// x√ŗľĄ∫–ľĪ¿« yį™ , x√ŗľĄ∫–ľĪ¿« x1į™, x2į™,
	// y√ŗľĄ∫–ľĪ¿« xį™,  y√ŗľĄ∫–ľĪ¿« y1į™, y2į™,
	// []»£
	private bool GetPointIntersectionAxisXYLine(float xLine_y, 
		float xLine_x1, float xLine_x2, 
		float yLine_x, 
		float yLine_y1, float yLine_y2)
	{
		// Tests whether a horizontal segment at y = xLine_y spanning x1..x2 meets a vertical
		// segment at x = yLine_x spanning y1..y2. The ends count, and each range must be given low
		// value first.
		return (xLine_x1 <= yLine_x && yLine_x <= xLine_x2) && (yLine_y1 <= xLine_y && xLine_y <= yLine_y2);
	}

	// SourceRC∑Œ IntersectionLocalRect ∑őƬ√ « ĶįŃ »ę◊ŲÕ≥«“ľŲ ņ÷¥Ŕį» √Ō∂Ű
	public bool GetLocalRect_Intersection(SERect SourceRC, ref SERect IntersectionLocalRect)		
	{
		if( IntersectionRect(SourceRC) == false )
		{
			return false;
		}

		// Only four slots exist. Every add that could be the fourth is followed by a break, so the
		// index never goes past 3. The do/while(false) exists only so that break can skip the
		// remaining checks.
		Vector2[] arrPt = new Vector2[4];
		int	nPtCnt = 0;

		do
		{
			// ľĖŽłžĢ ľżĹļ¡≠¿ŐŅ°Ň°³ß ĶŅľŲłÔŅņ«‘
			//get vertex in enemy
			if( PtInRect(SourceRC.left, SourceRC.top) == true ) 
			{
				arrPt[nPtCnt].x = (SourceRC.left);arrPt[nPtCnt].y = (SourceRC.top);nPtCnt++;
			}
			if( PtInRect(SourceRC.left, SourceRC.bottom) == true ) 
			{
				arrPt[nPtCnt].x = (SourceRC.left);arrPt[nPtCnt].y = (SourceRC.bottom);nPtCnt++;
			}
			if( PtInRect(SourceRC.right, SourceRC.top) == true ) 
			{
				arrPt[nPtCnt].x = (SourceRC.right);arrPt[nPtCnt].y = (SourceRC.top);nPtCnt++;
			}
			if( PtInRect(SourceRC.right, SourceRC.bottom) == true ) 
			{
				arrPt[nPtCnt].x = (SourceRC.right);arrPt[nPtCnt].y = (SourceRC.bottom);nPtCnt++;
				if( nPtCnt == 4 ) break;
			}



			// ŅņŅ°ľ≠Ň°Ňį ĶŅľŲłÔŅņ«‘
			//get vertex in player
			if( SourceRC.PtInRect(left, top) == true )
			{
				arrPt[nPtCnt].x = left; arrPt[nPtCnt].y =top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}
			if( SourceRC.PtInRect(left, bottom) == true ) 
			{
				arrPt[nPtCnt].x = left; arrPt[nPtCnt].y = bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}
			if( SourceRC.PtInRect(right, top) == true ) 
			{
				arrPt[nPtCnt].x = right; arrPt[nPtCnt].y = top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}
			if( SourceRC.PtInRect(right, bottom) == true ) 
			{
				arrPt[nPtCnt].x = right; arrPt[nPtCnt].y = bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}




			// ¿≠¿ŐľÓ ĶŅľŲłŠĹļ Ň√ĺÓį°ŅÕ⁄ĹļĶŅľŲłÔŅņ«‘
			//check arrowline and vertex
			if( GetPointIntersectionAxisXYLine(top, left, right, SourceRC.left, SourceRC.top, SourceRC.bottom) == true )
			{
				// Example: this (0,0,10,10) and Source (5,5,20,20) collect (5,5), (10,10), (5,10)
				// here and then (10,5). The result is (5,5,10,10), and since left and top are 0
				// the shift leaves it unchanged.
				arrPt[nPtCnt].x = SourceRC.left;
				arrPt[nPtCnt].y = top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(top, left, right, SourceRC.right, SourceRC.top, SourceRC.bottom) == true )
			{
				arrPt[nPtCnt].x = SourceRC.right;
				arrPt[nPtCnt].y = top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(bottom, left, right, SourceRC.left, SourceRC.top, SourceRC.bottom) == true )
			{
				arrPt[nPtCnt].x = SourceRC.left;
				arrPt[nPtCnt].y = bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(bottom, left, right, SourceRC.right, SourceRC.top, SourceRC.bottom) == true )
			{
				arrPt[nPtCnt].x = SourceRC.right;
				arrPt[nPtCnt].y = bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}




			if( GetPointIntersectionAxisXYLine(SourceRC.top, SourceRC.left, SourceRC.right, left, top, bottom) == true )
			{
				arrPt[nPtCnt].x = left;
				arrPt[nPtCnt].y = SourceRC.top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(SourceRC.top, SourceRC.left, SourceRC.right, right, top, bottom) == true )
			{
				arrPt[nPtCnt].x = right;
				arrPt[nPtCnt].y = SourceRC.top; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(SourceRC.bottom, SourceRC.left, SourceRC.right, left, top, bottom) == true )
			{
				arrPt[nPtCnt].x = left;
				arrPt[nPtCnt].y = SourceRC.bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}

			if( GetPointIntersectionAxisXYLine(SourceRC.bottom, SourceRC.left, SourceRC.right, right, top, bottom) == true )
			{
				arrPt[nPtCnt].x = right;
				arrPt[nPtCnt].y = SourceRC.bottom; nPtCnt++;
				if( nPtCnt == 4 ) break;
			}
		} while( false );



		// Ã—4į≥łÔ

		if( nPtCnt < 4 ) return false;//»ę◊Ų¿Ŗ ľ”ŅŔ∑ ł¶∂Ų
		///----------------------/////
		//4į≥ĺ»Ń“ľ”
		IntersectionLocalRect.left = Mathf.Min( arrPt[0].x, Mathf.Min( arrPt[1].x, Mathf.Min( arrPt[2].x, arrPt[3].x ) ) );
		IntersectionLocalRect.right = Mathf.Max( arrPt[0].x, Mathf.Max( arrPt[1].x, Mathf.Max( arrPt[2].x, arrPt[3].x ) ) );
		IntersectionLocalRect.top = Mathf.Min( arrPt[0].y, Mathf.Min( arrPt[1].y, Mathf.Min( arrPt[2].y, arrPt[3].y ) ) );
		IntersectionLocalRect.bottom = Mathf.Max( arrPt[0].y, Mathf.Max( arrPt[1].y, Mathf.Max( arrPt[2].y, arrPt[3].y ) ) );
		IntersectionLocalRect.Translate(-left, -top);
		return true;
	}
	#endregion	

	/// <summary>
	/// Uses Min and Abs, so it works even when the fields are unordered; the float Range can return
	/// either edge.
	/// </summary>
	public Vector2 GetRandomPt()
	{
		return new Vector2(Mathf.Min( left, right ) + UnityEngine.Random.Range( 0f, Mathf.Abs( right - left ) ), Mathf.Min( top, bottom ) + UnityEngine.Random.Range( 0f, Mathf.Abs( bottom - top ) ) );		
	}

	#region ł…πŲ¿Ő«÷¥¬ «‘ľÝĶÈ
	public Vector2 Size
	{
		get
		{
			return new Vector2( width, height );
		}
	}

	public float width
	{
		get
		{
			return Mathf.Abs( right - left );
		}
	}

	public float height
	{
		get
		{
			return Mathf.Abs( bottom - top );
		}
	}

	public Vector2 centerUp
	{
		get
		{
			return new Vector2( left + ( right - left ) / 2, top );
		}
	}

	public Vector2 center
	{
		get
		{
			return new Vector2( left + ( right - left ) / 2, top + ( bottom - top ) / 2 );
		}
		set
		{
			// Keeps the signed width and height and places them around the new center, so the box
			// moves without resizing.
			float w = (right - left);
			float h = (bottom - top);

			left = value.x - w / 2;
			right = value.x + w / 2;
			top = value.y - h / 2;
			bottom = value.y + h / 2;
		}
	}

	public Vector2 leftTop
	{
		get
		{
			return new Vector2( xMin, yMin );
		}
	}
	public Vector2 leftCenter
	{
		get
		{
			return new Vector2( xMin, top + ( bottom - top ) / 2 );
		}
	}
	public Vector2 middleTop
	{
		get
		{
			return new Vector2( xMin + ( width / 2 ), yMin );
		}
	}
	public Vector2 rightTop
	{
		get
		{
			return new Vector2( xMax, yMin );
		}
	}
	public Vector2 rightBottom
	{
		get
		{
			return new Vector2( xMax, yMax );
		}
	}
	public Vector2 leftBottom
	{
		get
		{
			return new Vector2( xMin, yMax );
		}
	}
	public Vector2 middleBottom
	{
		get
		{
			return new Vector2( xMin + ( width / 2 ), yMax );
		}
	}

	public float xMin
	{
		get
		{
			return Mathf.Min( left, right );
		}
	}

	public float xMax
	{
		get
		{
			return Mathf.Max( left, right );
		}
	}

	public float yMin
	{
		get
		{
			return Mathf.Min( top, bottom );
		}
	}
	public float yMax
	{
		get
		{
			return Mathf.Max( top, bottom );
		}
	}
	#endregion

	/// <summary>
	/// Swaps fields so that left &lt;= right and top &lt;= bottom. Call it after any transform that
	/// can flip the box, such as MultplyMatrix with a negative scale.
	/// </summary>
	public void FitLRTB()
	{
		if(left > right)	{ BF2Math.Swap(ref left, ref right); } 
		if(top > bottom)	{ BF2Math.Swap(ref top, ref bottom); }
	}

	#region Transrotscale
	public void MultplyMatrix(Matrix2D mat)
	{
		// Treats (left, top) and (right, bottom) as two points times a 3x3 matrix whose _31 and
		// _32 entries translate. The old left is saved because left is overwritten before top is
		// computed from it. Only these two corners are moved, so the result can come out
		// unordered.
		float	fBackUpLeft = left;
		left = left * mat._11 + top * mat._21 + mat._31;
		top = fBackUpLeft * mat._12 + top * mat._22 + mat._32;

		float	fBackUpRight = right;
		right = right * mat._11 + bottom * mat._21 + mat._31;
		bottom = fBackUpRight * mat._12 + bottom * mat._22 + mat._32;

	}

	public void MultplyMatrix_AquariumItemCollisionAreaOnly(Matrix2D mat, Vector2 center)
	{
		// The diagonal terms use absolute scale, so mirroring does not flip the box. fCenterX
		// minus its absolute value is 0 for a non-negative product and otherwise twice that
		// product: _11 = -1 and center.x = 5 shift x by -10.
		float fCenterX = center.x * mat._11;		// sx
		float	fBackUpLeft = left;
		left = left * Mathf.Abs(mat._11) + top * mat._21 + mat._31 + fCenterX - Mathf.Abs(center.x * mat._11);
		top = fBackUpLeft * mat._12 + top * Mathf.Abs(mat._22) + mat._32;

		float	fBackUpRight = right;
		right = right * Mathf.Abs(mat._11) + bottom * mat._21 + mat._31 + fCenterX - Mathf.Abs(center.x * mat._11);
		bottom = fBackUpRight * mat._12 + Mathf.Abs(bottom * mat._22) + mat._32;
	}
	#endregion

	/// <summary>
	/// Reads left, top, right, bottom (16 bytes), a different layout from OrientedRect.Load.
	/// </summary>
	public void Load( SEBinaryReader br )
	{
		left = br.ReadSingle();
		top = br.ReadSingle();
		right = br.ReadSingle();
		bottom = br.ReadSingle();
	}
};


#endregion	

#region  —ŲňŅĶŅňňőťÔÀ˙«…Sƒ˘ŇķÀ„’ňŽųĹūňŃ∑®
/// <summary>
/// Splits a total distance over a number of frames, with a per-frame step that changes linearly
/// from y1 to y2. Since y1 + y2 is twice the average step, the steps add up to the total.
/// SetSmooth(10, 100, 500) gives steps 5 at the first frame rising to 15 at the last.
/// </summary>
public class SmoothSpeed
{
	private float totalFrame;
	private float smoothFrame;
	/// <summary>
	/// Distance still to pay out. Each step subtracts from it, and the final Play pays any
	/// remainder in one step.
	/// </summary>
	private float totalLength;
	private float totalLength_Original;
	private float totalLength_Inverse;
	/// <summary>
	/// y1 and y2 are the step sizes at the first frame and at frame totalFrame-1.
	/// </summary>
	private float y1;
	private float y2;
	/// <summary>
	/// Output of the most recent Play or SkipFrame. It is capped at the remaining totalLength.
	/// </summary>
	private float smoothSpeed;
	private int smoothLevel;
	private float playSpeed;
	#region let property
	public float GetfSmoothSpeed() { return smoothSpeed; }
	#endregion
	#region get property
	/// <summary>
	/// Returns true until Init sets totalFrame back to 0, which happens on the Play after the
	/// remainder has been paid out.
	/// </summary>
	public bool GetbSmoothSpeed() { return totalFrame == 0 ? false : true; }
	public float GetfTotalLength() { return totalLength; }
	public float GetfTotalLength_Original() { return totalLength_Original; }
	/// <summary>
	/// Distance already consumed: the original total minus what remains.
	/// </summary>
	public float GetfTotalLength_Inverse() { return totalLength_Original - totalLength; }
	#endregion

	/// in this class
	public float TotalFrame
	{
		get { return totalFrame; }
		set { totalFrame = value; }
	}
	public float SmoothFrame
	{
		get { return smoothFrame; }
		set { smoothFrame = value; }
	}
	/// set function rest setting at speed than
	public float PlaySpeed
	{
		get { return playSpeed; }
		set 
		{
			// Restarts the run with the remaining length over the remaining frames divided by the
			// new speed, truncated. For example, 60 total frames with 20 done and speed 2 give 20
			// new frames. SetSmooth also resets smoothFrame to 0.
			SetSmooth((int)((totalFrame - smoothFrame) / value), totalLength, smoothLevel);
			playSpeed = value;
		}
	}

	public SmoothSpeed()
	{
	}

	public void Init()
	{
		smoothSpeed = 0.0f;
		totalFrame = 0;
		smoothFrame = 0;
		totalLength = 0.0f;
		y1 = 0.0f;
		y2 = 0.0f;
		smoothLevel = 0;
		playSpeed = 1;
	}
	/// <summary>
	/// sin, -sinŇõŅö πŅŲ«ŌŅ©
	/// </summary>
	/// <param name="totalframe"></param>
	/// <param name="totallength"></param>
	/// <param name="smoothlevel">(-990 ~ 990), (-990 ~ -1) < ĽŲ, (0) = Ńňľ”, (1 ~ 990) > ĽŲ</param>
	public void SetSmooth(int totalframe, float totallength, int smoothlevel)
	{
		// +- 990°č≥ľ
		if (smoothlevel > 990)
			smoothlevel = 990;
		// Clamping to ±990 keeps both factors between 0.01 and 1.99, so no step is zero or
		// negative.
		if (smoothlevel < -990)
			smoothlevel = -990;

		// Average step per frame. y1 and y2 sit equally below and above it, which keeps the steps
		// summing to totallength.
		float	length = totallength / totalframe;
		totalFrame = totalframe;
		totalLength_Original = totalLength = totallength;
		smoothFrame = 0;
		smoothLevel = smoothlevel;
		if (smoothlevel > 0)
		{
			y1 = length * ((1000 - Mathf.Abs(smoothlevel)) * 0.001f);	// (1000 - smoothlevel) / 1000;
			y2 = length * ((1000 + Mathf.Abs(smoothlevel)) * 0.001f);	// (1000 + smoothlevel) / 1000;
		} else
		{
			y1 = length * ((1000 + Mathf.Abs(smoothlevel)) / 1000.0f);
			y2 = length * ((1000 - Mathf.Abs(smoothlevel)) / 1000.0f);
		}
	}

	/// <summary>
	/// Advances up to FrameCnt frames with the same step rule as Play. At the end it pays out a
	/// remainder above 1 and otherwise calls Init, and unlike Play it does not add to
	/// totalLength_Inverse.
	/// </summary>
	public void SkipFrame(int FrameCnt)
	{
		for (; 0 < FrameCnt; FrameCnt--)
		{
			if (smoothFrame >= totalFrame)
			{
				if (totalLength > 1)
				{
					smoothSpeed = totalLength;
					totalLength = 0.0f;
					return;//łŲžśīŁŅÕ ∑○ņ÷≠•∑Áĺő¿Ŗ≥ųŅÕ
				} else
				{
					Init();
					return;
				}
			}
			// Both operands are float, so the frame ratio is a real fraction running from 0 at the
			// first frame to 1 at frame totalFrame-1.
			float	rtnValue = (y2 - y1) * (smoothFrame / (totalFrame - 1)) + y1;
			if (totalLength < rtnValue)
				smoothSpeed = totalLength;
			else
				smoothSpeed = rtnValue;

			totalLength -= rtnValue;
			smoothFrame++;
		}
	}

	public void Play()
	{
		// ĹűŅŲ ∑őŅŪ√ŗļŠ
		if (totalFrame == 0)
			return;

		// The Play after the last frame pays out any remainder left by float rounding as one step.
		// The next Play then calls Init, which ends the run.
		if (smoothFrame >= totalFrame)
		{
			if (totalLength > 0)
			{
				smoothSpeed = totalLength;
				totalLength_Inverse += totalLength;
				totalLength = 0.0f;
				return;//łŲžśīŁŅÕ ∑○ņ÷≠•∑Áĺő¿Ŗ≥ųŅÕ
			} else
			{
				Init();
				return;//łŲžśīŁŅÕ ∑○ņ÷≠•∑Áĺő¿Ŗ≥ųŅÕ
			}
		}
		float	rtnValue = (y2 - y1) * (smoothFrame / (totalFrame - 1)) + y1;

		if (totalLength < rtnValue)
			smoothSpeed = totalLength;
		else
			smoothSpeed = rtnValue;

		totalLength -= rtnValue;
		smoothFrame++;
	}
};
#endregion	

/// <summary>
/// Forwards every call to an Android notification component that Start adds to the same GameObject.
/// Both shared and that component are assigned only in Start, so these methods and
/// SENotification.shared are usable only after Start has run.
/// </summary>
public class SENotification:MonoBehaviour , SENotificationInterface
{
	protected SENotificationInterface notification;

	public static SENotification shared;

	private void Start()
	{
		notification =  gameObject.AddComponent<SENotificationAndroid>();
		
		shared = this;
		
		// Keeps the object alive across scene loads, and clears pending notifications each time
		// the component starts.
		DontDestroyOnLoad(gameObject);
		RemoveAllNotification();
	}


	public void LocalNotificationAtUTCTime(DateTime utcTime, string title, string message, enLOCAL_NOTIFICATION_TYPE type)
	{
		notification.LocalNotificationAtUTCTime(utcTime, title, message, type);
	}

	public void RemoveAllNotification()
	{
		notification.RemoveAllNotification ();
	}

	public SEPushNotification[] getPushNotification()
	{
		return notification.getPushNotification ();
	}
}
