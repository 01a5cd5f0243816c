/*
 * Represents a 2D affine transform as a 3x2 matrix applied to row vectors, so a point maps as [x y
 * 1] times the matrix and the third row holds the translation. Setters overwrite the fields in
 * place, inverse copies the struct before inverting it, and the * operator composes transforms
 * with the left operand applied first. GetMatrix and the Matrix4x4 constructor transpose between
 * this layout and Unity's column-vector matrices. SetTransform breaks the matrix down into a
 * scale, a z rotation and a position on a Transform.
 */
using System;
using UnityEngine;

//
// 2D座標変換行列クラス
//
public struct Matrix2D
{
    /// <summary>
    /// Rows one and two are the images of the x and y axes, and row three is the translation that
    /// MultiplyVector2 and the * operator add.
    /// </summary>
    public float _11, _12;
    public float _21, _22;
    public float _31, _32;

    //コンストラクタ
    public Matrix2D(Matrix4x4 mat4x4)
    {
        // Unity's Matrix4x4 uses column vectors, so its entries are transposed into these rows and
        // its m03/m13 column becomes the translation row; the z row and column are dropped.
        _11 = mat4x4.m00; _21 = mat4x4.m01; _31 = mat4x4.m03;
        _12 = mat4x4.m10; _22 = mat4x4.m11; _32 = mat4x4.m13;
    }

    public Matrix2D(float __11, float __12,
                    float __21, float __22,
                    float __31, float __32)
    {
        _11 = __11; _12 = __12;
        _21 = __21; _22 = __22;
        _31 = __31; _32 = __32;
    }

    // プロパティ
    // 単位行列
    public static Matrix2D Identity
    {
        get { return new Matrix2D(1, 0,
                                  0, 1,
                                  0, 0);}
    }

    // X座標のみ反転する行列
    public static Matrix2D XFlip
    {
        get{ return new Matrix2D(-1,0,
                                 0, 1,
                                 0, 0);}
    }

    // Y座標のみ反転する行列
    public static Matrix2D YFlip
    {
        get{return new Matrix2D( 1, 0,
                                 0,-1,
                                 0, 0);}
    }

    // 2D座標変換演算 Vector2 * Matrix2D
    public Vector2 MultiplyVector2(Vector2 v2)
    {
        // Row vector times matrix: after SetTranslate(3, 4), the point (1, 2) becomes (4, 6).
        return new Vector2( v2.x * _11 + v2.y * _21 + _31,
                            v2.x * _12 + v2.y * _22 + _32 );
    }

    // 座標をセット
    public void Set(Matrix2D mat)
    {
        _11 = mat._11; _12 = mat._12; 
        _21 = mat._21; _22 = mat._22; 
        _31 = mat._31; _32 = mat._32; 
    }

    // 座標をセット
    public void Set(float __11, float __12,
                    float __21, float __22,
                    float __31, float __32)
    {
        _11 = __11; _12 = __12;
        _21 = __21; _22 = __22;
        _31 = __31; _32 = __32;
    }

    // 行列を反転する
    public void SetSubTrack()
    {
        // Negates every entry, translation included, so each point maps to the negation of its old
        // result.
        _11 = -_11; _12 = -_12;
        _21 = -_21; _22 = -_22;
        _31 = -_31; _32 = -_32;
    }

    // 単位行列を行う
    public void SetIdentity()
    {
        _11 = _22 = 1;
        _12 = _21 = _31 = _32 = 0;
    }

    // 逆行列を取得
    public static Matrix2D SetInverse(Matrix2D inv)
    {
        Matrix2D res = new Matrix2D();
        // Structs copy by value, so the argument stays unchanged and only the copy is inverted.
        res = inv;
        res.SetInverse();
        return res;
    }

    // 逆行列を取得
    public Matrix2D inverse()
    {
        Matrix2D res = this;
        res.SetInverse();
        return res;
    }

    public void SetInverse()
    {
        float det =
            _11 * _22 -
            _12 * _21;

        // A singular linear part (det 0) leaves the matrix as it was, so there is no division by
        // zero.
        if ( det == 0 ) {}
        else
        {
            float x = 1.0f / det;
            float a11 =   _22;
            float a21 = -_21;

            float a12 = -_12;
            float a22 =  _11;

            // The new translation is minus the old translation times the inverted 2x2 part,
            // expanded here before x scales it.
            float a31 =   (_21 * _32 - _22 * _31);
            float a32 = -(_11 * _32 - _12 * _31);

            _11 = a11 * x; _12 = a12 * x;
            _21 = a21 * x; _22 = a22 * x;
            _31 = a31 * x; _32 = a32 * x;
        }
    }

    /// <summary>
    /// Replaces the whole matrix, translation included, with a pure axis scale.
    /// </summary>
    public void SetScale(float fx, float fy)
    {
        _21 = _31 = _12 = _32 = 0;
        _11 = fx;
        _22 = fy;
    }

    // スケーリングの取得
    public Vector3 GetScale()
    {
        return new Vector3(_11, _22, 1.0f);
    }

    // 座標の取得
    public Vector3 GetPosition()
    {
        return new Vector3(_31, _32, 0);
    }

    // 回転の取得
    public Quaternion GetRotate()
    {
        // 回転のセットで実装した通り
        // さらに回転した後のベクトルを取得できるので、
        // そのFromToのQuaternion
        Vector2 xVec = new Vector2(_11, _12);

        // The first row is where the x axis points after the transform, so the rotation is the one
        // that takes Vector2.right there; translation does not affect it.
        return Quaternion.FromToRotation(Vector2.right, xVec);
    }

    // 回転をセット
    public void SetRotate(float fAngle)
    {
        float rad = (Mathf.PI / 180.0f) * fAngle;
        // Positive angles turn counterclockwise: at 90 degrees, (1, 0) maps to (0, 1). Translation
        // is cleared.
        _22 = _11 = (float) Math.Cos(rad);
        _12 = (float) Math.Sin(rad);
        _21 = -_12;
        _31 = _32 = 0;
    }

    // 座標移動をセット
    public void SetTranslate(float fx, float fy)
    {
        // Resets the linear part to identity, so any earlier scale or rotation is lost.
        _22 = _11 = 1;
        _21 = _12 = 0;
        _31 = fx;
        _32 = fy;
    }

    // matの座標とstruct内部の座標が同じか判定する
    public bool IsEqual( Matrix2D mat )
    {
        // Exact float comparison with no tolerance.
        return (_11 == mat._11 && _12 == mat._12 &&
                _21 == mat._21 && _22 == mat._22 &&
                _31 == mat._31 && _32 == mat._32 );
    }
    
    // Unity用の変換行列設定
    public void GetMatrix(out Matrix4x4 pOutput)
    {
        pOutput = new Matrix4x4();
        pOutput.m00 = _11;
        // Transposed back to Unity's column layout; z passes through unchanged because m22 is 1.
        pOutput.m01 = _21;
        pOutput.m02 = 0;
        pOutput.m03 = _31;
        pOutput.m10 = _12;
        pOutput.m11 = _22;
        pOutput.m12 = 0;
        pOutput.m13 = _32;
        pOutput.m20 = 0;
        pOutput.m21 = 0;
        pOutput.m22 = 1;
        pOutput.m23 = 0;
        pOutput.m30 = 0;
        pOutput.m31 = 0;
        pOutput.m32 = 0;
        pOutput.m33 = 1;
    }

    //
    // 行列からゲーム内の変換を行う
    // 
    // インプット:
    //  transform:          変換を行いたいTransform
    //  imageWidth:         元画像のグラフィックサイズの幅
    //  imageHeight:        元画像のグラフィックサイズの高さ
    //
    public void SetTransform(Transform transform, 
                            float imageWidth, float imageHeight)
    {
        // 画像サイズでスケーリングする
        Matrix2D backupMatdScale = new Matrix2D();
        backupMatdScale.SetScale(imageWidth, imageHeight);
        // The left operand applies first, so the unit quad is scaled to image size before this
        // matrix acts. The scale has no translation, so the origin maps to this matrix's own (_31,
        // _32).
        Matrix2D m = backupMatdScale * this;

        // 左下
        Vector2 LDPoint = m.MultiplyVector2(new Vector2(-0.5f,-0.5f));
        // 右下
        Vector2 RDPoint = m.MultiplyVector2(new Vector2(0.5f,-0.5f));
        // 左上
        Vector2 LUPoint = m.MultiplyVector2(new Vector2(-0.5f,0.5f));
        // 右上
        Vector2 RUPoint = m.MultiplyVector2(new Vector2(0.5f,0.5f));

        // 原点
        Vector2 ORIGINPos = m.MultiplyVector2(new Vector2(0.0f,0.0f));

        // ピボットからのベクトル
        Vector2 xVec = LUPoint - LDPoint;
        // xVec is the transformed left edge and yVec the transformed bottom edge; for the identity
        // with a 100 by 50 image they are (0, 50) and (100, 0).
        Vector2 yVec = RDPoint - LDPoint;

        // 直軸
        float scaleXnVec = Vector3.Cross(xVec, yVec).z > 0 ? -1 : 1;

        // scale対応、aabbの頂点が左下に行くと、ゲーム基準の左下がが右下になるため、左右反転時のxScaleを調整する
        float scaleY = 0.0f;
        // The cross z of xVec and yVec above is positive only when the transform mirrors the quad.
        // The identity gives -1, so scaleXnVec is 1; XFlip gives 1, so it is -1.
        float rotateZ = 0.0f;

        // 左右反転と上下反転が同時には起こらない
        // 起こった場合2重に反転が行われ、前の状態と同じになる。
        if( -1 == scaleXnVec )// 左右反転があった場合
        {
            // 対応する回転Z、 180-270、90-180のとき 左反転

            // X軸ベクトルからY座標への差
            Vector2 XBackVec = LDPoint - RDPoint;
            // 正面ベクトル
            Vector2 frontAxis = new Vector2(1,0);

            // この時点で対応する
            rotateZ = Vector2.Angle(frontAxis, XBackVec);
            // Vector2.Angle is unsigned, so an edge with positive y gets 360 minus the angle;
            // rotateZ ends up as the clockwise angle in [0, 360), matching the negated y of
            // localPosition.
            if(Vector3.Cross(frontAxis, XBackVec).z > 0) rotateZ = 360 - rotateZ;

            // This cross is the negation of the one that chose this branch, so scaleY is 1 and the
            // negative x scale carries the mirror alone; YFlip thus becomes x scale -1 with
            // rotateZ 180.
            scaleY = Vector3.Cross(yVec, xVec).z > 0 ? -1 : 1;
        }else//通常の場合
        {
            // 正面ベクトル
            Vector2 frontAxis = new Vector2(1,0);
            // この時点で対応する
            rotateZ = Vector2.Angle(frontAxis, yVec);
            if(Vector3.Cross(frontAxis, yVec).z > 0) rotateZ = 360 - rotateZ;
            // A degenerate quad with collinear edges gives cross 0 and so scaleY -1. For the
            // identity with a 100 by 50 image, rotateZ is 0 and localScale becomes (100, 50, 1).
            scaleY = Vector3.Cross(yVec, xVec).z > 0 ? 1 : -1;
        }

        // 指定
        transform.localScale = new Vector3(
            yVec.magnitude * scaleXnVec,
            xVec.magnitude * scaleY,
            1);

        // 回転
        transform.localRotation = Quaternion.AngleAxis(rotateZ, Vector3.forward);

        // 配置
        transform.localPosition = new Vector3(
            ORIGINPos.x,
            -ORIGINPos.y,
            transform.localPosition.z );
    }

    // * 演算子オーバーロード
    public static Matrix2D operator  *(Matrix2D l2D, Matrix2D r2D)
    {
        // v * (l * r) equals (v * l) * r: the left translation passes through the right linear
        // part, and then the right translation is added.
        return new Matrix2D(
        l2D._11 * r2D._11 + l2D._12 * r2D._21,
        l2D._11 * r2D._12 + l2D._12 * r2D._22,

        l2D._21 * r2D._11 + l2D._22 * r2D._21,
        l2D._21 * r2D._12 + l2D._22 * r2D._22,

        l2D._31 * r2D._11 + l2D._32 * r2D._21 + r2D._31,
        l2D._31 * r2D._12 + l2D._32 * r2D._22 + r2D._32);
    }
}
