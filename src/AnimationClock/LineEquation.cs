/*
 * Models a 2D line through two stored points as y = m*x + c, with a flag marking vertical (Y) or
 * horizontal (X) lines, both of which keep m at 0. SetLineEquation is the step that builds all
 * state: it stores the points, classifies the line, may swap the points based on a probe point's
 * side, and then derives m and c. MoveTo changes the points and calls SetLineEquation again. The
 * distance, perpendicular, intersection and range queries read that stored state, so
 * SetLineEquation must run before them.
 */
using UnityEngine;

// 線の定義
//	mxb
public class LineEquation
{
    private Vector2 p1;
    private Vector2 p2;
    /// <summary>
    /// Y means x is constant (vertical), X means y is constant (horizontal), and NONE means
    /// slanted.
    /// </summary>
    private LINE_EQUATION_PARALLEL parallel;
    /// <summary>
    /// Zero for both axis-parallel kinds, so methods that test m == 0 compare the x coordinates to
    /// tell vertical from horizontal.
    /// </summary>
    private float m;		// 傾き
    private float c;		// 切片のx、切片のy
    // コンストラクタ
    public LineEquation()
    {
        parallel = LINE_EQUATION_PARALLEL.NONE;
        m = 1.0f;		// 傾き
        c = 0.0f;		// 切片のx、切片のy
    }

    // 水平であるかをチェックするyが定数
    private LINE_EQUATION_PARALLEL GetParallel()
    {
        return parallel;
    }
    // 傾きを取得する
    private float GetfM()
    {
        return m;
    }
    // 切片yを取得する
    private float GetfC()
    {
        return c;
    }
    // fYを設定するたときのfXを取得する
    private float GetfX(float fY)
    {
        if (GetParallel() == LINE_EQUATION_PARALLEL.Y)
        {// 平行
            return p1.x;
        }
        else if (GetParallel() == LINE_EQUATION_PARALLEL.X)
        {// 平行
            return 0;
        }
        else
        {
            // Only reached for slanted lines, where m is nonzero; for example m=2, c=1, fY=5 gives
            // 2.
            return (fY - c) / m;
        }
    }
    // fXを設定するたときのfYを取得する
    private float GetfY(float fX)
    {
        if (GetParallel() == LINE_EQUATION_PARALLEL.Y)
        {// 平行
            return 0;
        }
        else if (GetParallel() == LINE_EQUATION_PARALLEL.X)
        {// 平行
            return p1.y;
        }
        else
        {
            return m * fX + c;
        }
    }
    // 指定点に強制移動させる
    public void MoveTo(Vector2 p)
    {
        // Vertical or horizontal: move the points along the one axis that matters.
        if (m == 0.0f)
        {
            // 垂直
            if (Mathf.Abs(p2.x - p1.x) < 0.0001f)
            {
                p1.x = p.x;
                p2.x = p.x;
            }
            else
            {
                p1.y = p.y;
                p2.y = p.y;
            }
        }
        else
        {
            // Diff is the line's y at p.x minus p.y; subtracting it from both points shifts the
            // line vertically through p. For example y=x and p=(2,5) gives Diff=-3, raising both
            // points by 3.
            float Diff = GetfY(p.x) - p.y;

            p1.y -= Diff;
            p2.y -= Diff;
        }
        SetLineEquation(p1, p2);
    }

    // 指定点と線から垂線のベクトルを生成し返す
    public Vector2 GetPHVector(Vector2 p)
    {
        if (m == 0.0f)
        {
            // 垂直
            if (Mathf.Abs(p2.x - p1.x) < 0.0001f)
            {
                // For a vertical line, this is the horizontal offset from p to the line.
                return new Vector2(p1.x - p.x, 0);
            }
            else
            {
                return new Vector2(0, p1.y - p.y);
            }
        }
        else
        {
            // ベクトルの向き調整
            Vector2 v = p2 - p1;

            // 垂線と線の交点のXを算出
            float x = (v.x * (c / m + p.x) + p.y * v.y) / (v.x / m + v.y);
            // 垂線と線の交点のYを算出
            Vector2 ansH = new Vector2((x - c) / m, x);

            // 垂線のベクトルを生成し返す
            return ansH - p;
        }
    }

    // 線のセット
    public void SetLineEquation(Vector2 p1_, Vector2 p2_)
    {
        p1 = p1_;
        p2 = p2_;
        // Differences under 0.0001 count as equal.
        if (Mathf.Abs(p2.x - p1.x) < 0.0001f)
        {// 垂直
            parallel = LINE_EQUATION_PARALLEL.Y;
            m = 0.0f;
            // Probe 10 units right of p2. Swapping negates the cross product in GetDirection, so
            // afterwards points right of the line get 1.
            Vector2 vt = new Vector2(p2.x + 10, p2.y);
            if (-1 == GetDirection(vt))
            {// 方向を変える
                BF2Math.Swap(ref p1, ref p2);
            }
        }
        else if (Mathf.Abs(p2.y - p1.y) < 0.0001f)
        {// 水平
            parallel = LINE_EQUATION_PARALLEL.X;
            m = 0.0f;
            // Probe below p2, so afterwards points below a horizontal line get 1.
            Vector2 vt = new Vector2(p2.x, p2.y - 10);
            if (-1 == GetDirection(vt))
            {// 方向を変える
                BF2Math.Swap(ref p1, ref p2);
            }
        }
        else
        {// 斜線
            parallel = LINE_EQUATION_PARALLEL.NONE;
            // Probe right of p2 by the line's x span, which is never zero in this branch.
            Vector2 vt = new Vector2(p2.x + Mathf.Abs(p2.x - p1.x), p2.y);//右側の座標を提案する
            if (-1 == GetDirection(vt))
            {// 方向を変える
                BF2Math.Swap(ref p1, ref p2);
            }
            // The slope is the same whether or not the points were swapped.
            m = (p2.y - p1.y) / (p2.x - p1.x);
        }
        // When m is 0, c becomes p1.y.
        c = p1.y - (m * p1.x);
    }

    // 指定された座標と線の距離
    // (垂線)
    //	距離 = | m*x - y + c | / √( m^2 + (-1)^2 )
    public float Distance(Vector2 p)
    {
        if (m == 0.0f)
        {// 水平か垂直
            if (Mathf.Abs(p2.x - p1.x) < 0.0001f)
            {// 垂直
                return Mathf.Abs(p.x - p1.x);
            }
            else
            {// 水平
                return Mathf.Abs(p.y - p1.y);
            }
        }
        // Standard point-line distance for y = m*x + c, written with the y coefficient -1.
        return Mathf.Abs(m * p.x - p.y + c) / Mathf.Sqrt((m * m) + 1.0f);
    }

    // 指定された座標の方向
    public sbyte GetDirection(Vector2 p)
    {
        // 線分p1_p を求める
        Vector2 tmp1 = new Vector2();
        tmp1 = p1 - p;
        // 線分p2_p を求める
        Vector2 tmp2 = new Vector2();
        tmp2 = p2 - p;
        // 単位ベクトルへ外積を求める
        float d = tmp1.x * tmp2.y - tmp2.x * tmp1.y;
        // Negative cross product gives 1; zero or positive gives -1, so points exactly on the line
        // also get -1.
        return (d < 0) ? (sbyte)1 : (sbyte)(-1);
    }

    // 指定された線との交点
    public Vector2 GetCrossPoint(LineEquation line)
    {
        if (line == null) return new Vector2(0, 0);
        // Lines of the same kind with equal slope, including two vertical or two horizontal lines,
        // return the origin.
        if (GetParallel() == line.GetParallel() && line.GetfM() == GetfM()) return new Vector2(0, 0);
        float x = 0.0f, y = 0.0f;

        if (GetParallel() == LINE_EQUATION_PARALLEL.X)
        {// X方向平行
            y = p1.y;
            x = line.GetfX(y);
        }
        else if (GetParallel() == LINE_EQUATION_PARALLEL.Y)
        {// Y方向平行
            x = p1.x;
            y = line.GetfY(x);
        }
        else if (line.GetParallel() == LINE_EQUATION_PARALLEL.X)
        {// 相手がX方向平行
            y = line.p1.y;
            x = GetfX(y);
        }
        else if (line.GetParallel() == LINE_EQUATION_PARALLEL.Y)
        {// 相手がY方向平行
            x = line.p1.x;
            y = GetfY(x);
        }
        else if (GetfC() == line.GetfC())
        {// 平行
            y = GetfC();
            x = GetfX(y);
        }else if(GetfM() != line.GetfM()){
            // Solving m1*x + c1 = m2*x + c2: for y=x and y=-x+4, x = (0-4)/(-1-1) = 2 and y = 2.
            x = (GetfC() - line.GetfC()) / (line.GetfM() - GetfM());
            y = GetfY(x);
        }

        return new Vector2(x, y);
    }

    // Set地点１の取得
    public Vector2 GetP1()
    {
        return p1;
    }

    // Set地点２の取得
    public Vector2 GetP2()
    {
        return p2;
    }

    // 指定したVectorが線の長さに含まれているかどうか
    public bool IsInLine(Vector2 p)
    {
        // Inclusive bounding-box test of the two points, which does not check that p lies on the
        // line.
        float x1, y1, x2, y2;
        if (p1.x < p2.x)
        {
            x1 = p1.x;
            x2 = p2.x;
        }
        else
        {
            x1 = p2.x;
            x2 = p1.x;
        }
        if (p1.y < p2.y)
        {
            y1 = p1.y;
            y2 = p2.y;
        }
        else
        {
            y1 = p2.y;
            y2 = p1.y;
        }
        return (x1 <= p.x && p.x <= x2 && y1 <= p.y && p.y <= y2);
    }
}
