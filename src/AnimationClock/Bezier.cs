/*
 * Models a chain of cubic Bezier segments over a list of control points and precomputes a table
 * that maps frame indices to curve time, so that stepping through frames moves along the curve by
 * distance rather than by raw parameter. Curve time is a number whose integer part selects the
 * segment between control point n and n + 1 and whose fraction is the local parameter, so valid
 * times run from 0 to count − 1. CalculateConstantSpeed samples the curve through
 * GetCurvePoint(float) to measure chord lengths and fills timeAtFrames. GetCurvePoint(int) and
 * GetTimeAtFrame read that table, and nothing here rebuilds it when control points change.
 * DrawLine renders the curve with Unity's immediate-mode GL.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//
// ベジエ曲線クラス
//
public class Bezier
{
    // 一定速度に対するフレームごとのTime値
    public List<double> timeAtFrames = new List<double>();

    // ベジエ制御点
    public List<BezierControlPoint> controlPoints = new List<BezierControlPoint>();

    //
    // コンストラクタ
    //
    public Bezier()
    {
    }

    // ベジエ制御点数の取得
    public int GetControlPointCount()
    {
        return controlPoints.Count;
    }

    // 一定速度に対する総フレーム数の取得
    public int GetConstantSpeedTotalFrame()
    {
        return timeAtFrames.Count;
    }

    // 一定速度フレーム情報を削除
    public void ClearConstantSpeedValue()
    {
        timeAtFrames.Clear();
    }

    // ベジエ制御点をすべて削除
    public void AllClear()
    {
        controlPoints.Clear();
    }

    // フレームごとのTime値を取得
    public double GetTimeAtFrame(int frameIdx)
    {
        // A single control point forms no segment, so every frame reads as time 0, and indices
        // outside the table also give 0.
        if (GetControlPointCount() == 1) return 0;
        if (frameIdx < 0 || frameIdx >= timeAtFrames.Count) return 0;
        return timeAtFrames[frameIdx];
    }

    // Time格納配列のサイズを取得
    public int GetTimeAtFrameCount()
    {
        return timeAtFrames.Count;
    }

    // ベジエ制御点取得
    public BezierControlPoint GetControlPoint(int index)
    {
        if (index < 0 || index >= controlPoints.Count) return null;
        return controlPoints[index];
    }

    // ベジエ制御点を追加
    public void AddControlPoint(BezierControlPoint controlPoint)
    {
        // -1 is the append sentinel understood by the two-argument overload.
        AddControlPoint(controlPoint, -1);
    }

    // ベジエ制御点を追加
    public void AddControlPoint(BezierControlPoint controlPoint, int insertidx)
    {
        // A null point is ignored rather than stored.
        if (controlPoint == null) return;

        if (insertidx == -1)
        {
            controlPoints.Add(controlPoint);
        }
        else
        {
            // Any other index is passed to List.Insert, which accepts 0 to Count inclusive and
            // throws ArgumentOutOfRangeException otherwise.
            controlPoints.Insert(insertidx, controlPoint);
        }
    }

    // ベジエ制御点を削除
    public void DelControlPoint(int index)
    {
        // Out-of-range indices are ignored silently.
        if (index < 0 || controlPoints.Count <= index) return;

        controlPoints.RemoveAt(index);
    }

    //
    // ベジエ曲線の一定速度に基づくフレームあたりの数値を計算
    //
    public void CalculateConstantSpeed(int bezierIdx, int totalFrame, int smoothLevel)
    {
    }

    /// <summary>
    /// Builds the table with smoothing level 0.
    /// </summary>
    public void CalculateConstantSpeed(int totalFrame)
    {
        CalculateConstantSpeed(totalFrame, 0);
    }

    //
    // ベジエ曲線の一定速度に基づくフレームあたりの数値を計算
    //
    public void CalculateConstantSpeed(int TotalFrame, int SmoothLevel)
    {
        // Bezier制御点数の取得
        int ControlPointCount = GetControlPointCount();

        // Bezier ControlPoint is only one, cannot calculate constant speed.
        // Cancel calculate constant speed.
        if (ControlPointCount == 1) return;

        // 求める精度の総数
        int SamplingCount = TotalFrame * 2;

        // ポイント割合
        double DivisionTime = (double)ControlPointCount / (double)SamplingCount;
        // ポイントカウンタ
        double CurTime = 0;

        // 曲線の長さを調査した結果を保存する配列
        Vector2 TmpVec = Vector2.zero, NextVec = Vector2.zero;

        // 始点
        GetCurvePoint(0.0f, ref TmpVec);

        float CurveTotalDistance = 0.0f;

        // PointLength[i] is the straight-line length between sample i and sample i + 1, with
        // sample 0 at time 0, so arc length is approximated by chords. With 3 control points and
        // TotalFrame 10 there are 20 samples spaced 3 / 20 = 0.15 apart in curve time.
        float[] PointLength = new float[SamplingCount];
        for (int CountIdx = 0; CountIdx < SamplingCount; CountIdx++)
        {
            // 次のポイントの計算
            CurTime = (double)(DivisionTime * (CountIdx + 1));

            // 求める時間の場所の座標を決定
            GetCurvePoint((float)CurTime, ref NextVec);

            // 始点から該当点の距離を求める
            float CurDist = (NextVec - TmpVec).magnitude;

            // 格納
            PointLength[CountIdx] = CurDist;

            // 終点を保存
            TmpVec = NextVec;

            // 総距離を更新
            CurveTotalDistance += CurDist;
        }

        // ひとつ更新するときに進む距離
        float DistanceOnce = 0.0f;

        // Smooth計算用オブジェクト
        SmoothSpeed sm = new SmoothSpeed();
        // SmoothSpeed is set up with TotalFrame − 1 steps over the measured length and the
        // SmoothLevel passed in. Its GetfSmoothSpeed value is added below as the distance to
        // advance per frame.
        sm.SetSmooth(TotalFrame - 1, CurveTotalDistance, SmoothLevel);

        // CurveIndex is the sample interval the current frame lies in, and DistanceOnce is how far
        // into that interval the frame is. Both only move forward, so the table is filled in one
        // pass over the samples. Example: with DivisionTime 0.15, CurveIndex 3 and DistanceOnce
        // 0.5 into an interval of length 2, the frame time is 0.45 + 0.25 × 0.15 = 0.4875.
        int CurveIndex = 0;

        // 一定速度テーブル
        ClearConstantSpeedValue();
        // とりあえず確保しておく
        for (int rIdx = 0; rIdx < TotalFrame; ++rIdx) timeAtFrames.Add(0);

        // 特殊条件
        if (TotalFrame == 2)
        {
            // 総フレームが2のときは0と1
            timeAtFrames[0] = 0;
            // With two frames the table is just time 0 and time 1, without walking the samples.
            timeAtFrames[1] = 1;
        }
        else
        {
            // 各サイクルの終点を演算
            for (int Idx = 0; Idx < TotalFrame; Idx++)
            {
                // 高速化条件
                while (DistanceOnce > PointLength[CurveIndex])
                {
                    // 1回更新するときに進む距離を超えた分の分をひく
                    DistanceOnce -= PointLength[CurveIndex];

                    // 辺の総距離を一辺の総距離だけ減算
                    CurveTotalDistance -= PointLength[CurveIndex];

                    // 次の背の調査に移る
                    CurveIndex++;

                    // もしそこが最後なら
                    if(CurveIndex == SamplingCount)
                    {
                        // 補完終了、次の帰る終点計算に移る
                        timeAtFrames[Idx] = DivisionTime * CurveIndex;
                        // Running past the last sample leaves the inner loop. The check just below
                        // then overwrites this entry with count − 1 and ends the fill.
                        break;
                    }
                }

                // 最終辺を超えた
                if(CurveIndex == SamplingCount)
                {
                    // 終点
                    timeAtFrames[Idx] = (ControlPointCount - 1);
                    // The frame that runs off the end lands exactly on the curve end time, count −
                    // 1.
                    break;
                }

                // 終点計算
                timeAtFrames[Idx] = DivisionTime * CurveIndex + DistanceOnce / PointLength[CurveIndex] * DivisionTime;

                // Smooth計算を進める
                sm.Play();

                // 1回更新するときに進む距離を更新
                DistanceOnce += sm.GetfSmoothSpeed();
            }
        }
    }

    /// <summary>
    /// Returns the chord-length approximation of the whole curve, using the same sampling as
    /// CalculateConstantSpeed but with a sample count chosen by the caller. With SamplingCount 0
    /// the double division gives infinity, the loop does not run and 0 is returned.
    /// </summary>
    public float GetfCurveTotalDistance(int SamplingCount)
    {
        // Bezier制御点数の取得
        int ControlPointCount = GetControlPointCount();
        // Bezier ControlPoint is only one, cannot calculate constant speed.
        // Cancel calculate constant speed.
        if (ControlPointCount == 1) return 0.0f;

        // ポイント割合
        double DivisionTime = (double)ControlPointCount / (double)SamplingCount;
        // ポイントカウンタ
        double CurTime = 0;

        // 曲線の長さを調査した結果を保存する配列
        Vector2 TmpVec = Vector2.zero, NextVec = Vector2.zero;

        // 始点
        GetCurvePoint(0.0f, ref TmpVec);

        float CurveTotalDistance = 0.0f;

        for (int CountIdx = 0; CountIdx < SamplingCount; CountIdx++)
        {
            // 次のポイントの計算
            CurTime = (double)(DivisionTime * (CountIdx + 1));

            // 求める時間の場所の座標を決定
            GetCurvePoint((float)CurTime, ref NextVec);

            // 始点から該当点の距離を現在の点から足す
            CurveTotalDistance += (NextVec - TmpVec).magnitude;

            // 終点を保存
            TmpVec = NextVec;
        }

        return CurveTotalDistance;
    }


    // コントロールポイントのインデックスを取得
    //
    // 概要:
    //      与えられたTime値から
    //      カレントのControl Pointのインデックスを取得する
    public int GetCurveIdx(double dTime)
    {
        // Bezier制御点数の取得
        int ControlPointCount = GetControlPointCount();

        if (ControlPointCount == 1) return 0;

        // The integer part of the time is the segment index, so 1.4 gives 1. An exact integer
        // above 0, such as 2.0, also gives 1, because it is treated as the end (local time 1) of
        // the previous segment, matching GetCurvePoint(float).
        int Idx = (int)(dTime / 1.0f);
        dTime -= Idx;

        // もし整数Beginの影響度で超えていたら、制御点を-1して影響度を1にする。
        if (Idx > 0 && dTime == 0) // Control Pointのときの処理
        {
            Idx--;
            dTime = 1.0;
        }

        return Idx;
    }


    // ラインチェック
    public void DrawLine()
    {
        // Draws with no extra transform.
        DrawLine(Matrix2D.Identity);
    }
    public void DrawLine(Matrix2D aniMatrix)
    {
        if (GetControlPointCount() > 0)
        {
            GL.PushMatrix();

            Matrix4x4 aniMatrix4x4;
            aniMatrix.GetMatrix(out aniMatrix4x4);
            // The combined matrix applies the animation matrix first and then negates y.
            // PushMatrix and PopMatrix restore GL's previous matrices around the drawing.
            GL.modelview = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, -1, 1)) * aniMatrix4x4;

            GL.Begin(GL.LINES);

            // 毎フレーム0.1ごとにチェック
            float t = 0.0f;
            // 終了地点
            float fEndT = GetControlPointCount() - 1;
            // 毎フレームの格納場所
            Vector2 TmpVec = Vector2.zero;
            // The start point is emitted once. Each later point is emitted twice below, so that
            // under GL.LINES it ends one segment and begins the next.
            GetCurvePoint(t, ref TmpVec);

            GL.Vertex3(TmpVec.x, TmpVec.y, 0.0f);

            // t advances by 0.1 and is clamped to count − 1. The 0.05 margin ends the loop at the
            // end point even though repeated 0.1 additions in float are not exact.
            do
            {
                // 1つ進める
                t += 0.1f;

                // 境界線確認
                if (t > fEndT) t = fEndT;

                // 次の場所の格納場所
                Vector2 TmpVecPost = TmpVec;

                // TmpVecPost starts as the previous point, so if GetCurvePoint returns false it
                // keeps that value.
                GetCurvePoint(t, ref TmpVecPost);
                GL.Vertex3(TmpVecPost.x, TmpVecPost.y, 0);

                // 最初の格納場所を更新
                TmpVec = TmpVecPost;

                GL.Vertex3(TmpVec.x, TmpVec.y, 0);

            } while (t < (fEndT - 0.05f));

            GL.End();

            GL.PopMatrix();
        }
    }

    //
    // 指定したフレームの座標を取得
    //
    public bool GetCurvePoint(int frameIdx, ref Vector2 point)
    {
        // Reads the table built by CalculateConstantSpeed. Frames past its end map to the curve
        // end, count − 1, and when the table is empty that includes every frame.
        if (GetControlPointCount() == 1) return false;
        if (frameIdx < 0) return false;

        if (frameIdx >= timeAtFrames.Count)
        {
            return GetCurvePoint((float)(GetControlPointCount() - 1), ref point);
        }

        return GetCurvePoint((float)timeAtFrames[frameIdx], ref point);
    }

    //
    // 指定したTime値の座標を取得
    //
    public bool GetCurvePoint(float time, ref Vector2 point)
    {
        // Bezier ControlPoint is only one, cannot calculate constant speed.
        // Cancel calculate constant speed.
        if (GetControlPointCount() == 1) return false;
        // Bezier制御点数の取得
        int ControlPointCount = GetControlPointCount();
        // 指定した位置の制御点を指定
        int Idx = (int)(time / 1.0f);
        // 小数点以下だけ取得し
        time -= Idx;

        // もし整数Beginの影響度で超えていたら、制御点を-1して影響度を1にする。
        if (Idx > 0 && time == 0) // Control Pointのときの処理
        {
            // Example: time 2.0 on a 4-point curve becomes segment 1 at local time 1, which is the
            // same point as segment 2 at local time 0.
            Idx--;
            time = 1.0f;
        }

        // Times at or past count − 1 after that adjustment, such as 2.5 on a 3-point curve, return
        // false and leave point untouched. An empty list also fails here, because count − 1 is −1.
        if (Idx >= ControlPointCount - 1) return false;


        float Factor = 1.0f - time;

        // This is a cubic Bernstein blend over the segment. The current point's vec[1] and vec[2]
        // and the next point's vec[0] and vec[1] act as P0 to P3 in (1−t)³P0 + 3t(1−t)²P1 +
        // 3t²(1−t)P2 + t³P3. The curve therefore passes through each point's vec[1], while the
        // other two entries only pull on it.
        BezierControlPoint CurCtlPoint = controlPoints[Idx];
        BezierControlPoint PostCtlPoint = controlPoints[Idx + 1];

        // 通常のベジェ補完
        point =
            CurCtlPoint.vec[1] * Mathf.Pow(Factor, 3) +
            CurCtlPoint.vec[2] * 3 * time * Mathf.Pow(Factor, 2) +
            PostCtlPoint.vec[0] * 3 * Mathf.Pow(time, 2) * Factor +
            PostCtlPoint.vec[1] * Mathf.Pow(time, 3);

        return true;
    }
}
