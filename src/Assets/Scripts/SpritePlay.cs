/*
 * Shows one motion of a reference-counted sprite data set on a mesh and steps through its frames.
 * The static CreateSpritePlay overloads look the data up by path through SprMotManager, or take it
 * directly, then add this component to a new GameObject and call SetSpriteDataMotion.
 * SetSpriteDataMotion retains the data and shows frame 0. Each FixedPlay call advances frame
 * timing, lets SetMotionFrameImage swap texture, shader and UV window, updates aniMatrix and steps
 * the child objects in playObjectManager. PlayRenderObject, the collision queries and the boundary
 * queries all build their transform from the current frame set's move offset, the sprite's pixel
 * size and aniMatrix.
 */
using UnityEngine;

public class SpritePlay : PlayObjectBase, IPlayObjectManager
{
    #region private variables
    /// <summary>
    /// Set only by SetMask; SetShader then picks the mask shader, unless bZTest is also set,
    /// because the z-test branch is tested first.
    /// </summary>
    private bool bMask = false;
    /// <summary>
    /// Once SetZTest sets it, SetShader always chooses a z-test shader, whatever bMask says.
    /// </summary>
    private bool bZTest = false;
    /// <summary>
    /// SetAnchor maps each value to an anchor in -0.5..0.5 per axis, with +0.5 on y meaning top and
    /// -0.5 on x meaning left.
    /// </summary>
    public enum ANCHOR : int
    {
        LEFT_TOP = 0,
        CENTER_TOP,
        RIGHT_TOP,
        LEFT_CENTER,
        CENTER,
        RIGHT_CENTER,
        LEFT_BOTTOM,
        CENTER_BOTTOM,
        RIGHT_BOTTOM
    };

    public delegate void FunctionPointer(int vertexIndex);
    private FunctionPointer WeightFunction = null;

    /// <summary>
    /// Remaining plays before the animation ends; 0 or less loops forever. With 2, the first pass
    /// through the last frame drops it to 1 and restarts, and the second drops it to 0 and ends.
    /// </summary>
    public int nLoopCount = 0;

    /// <summary>
    /// Kept within -0.5..0.5 on each axis by SetAnchor(float, float).
    /// </summary>
    protected Vector2 v2AnchorPoint = new Vector2(); //< 앵커값

    protected Vector3[] v3Ver = null;		///< 버텍스 배열.
    protected Vector2[] v2UV = null;		///< UV 배열.
    protected Vector2[] v2Weight = null;		///< 가중치 배열.
    protected int[] nTri = null;				///< 트라이앵글 버택스 리스트.
    /// <summary>
    /// Stays -1 until SetMotion accepts an index that GetMotionInfo resolves.
    /// </summary>
    protected internal int motionIndex = -1;				///< 재생중인 모션인덱스.


    /// <summary>
    /// These three are replaced together by SetMotionFrameImage and stay null until a first frame
    /// is applied; many methods return early while currentSprInfo is null.
    /// </summary>
    protected SPRITE_DATA.MotionFrame currentMotFrame = null;  ///< 모션의 현재 프레임.
    protected internal SPRITE_DATA.SpriteInfo currentSprInfo = null;  ///< 스프라이트 정보.
    protected internal SPRITE_DATA.FrameSet currentFrameSet = null;  ///< 프레임셋 정보.

    private Texture currentTexture = null;  ///< 텍스쳐 레퍼런스.
    /// <summary>
    /// Index into motionInfo.motionFrames; after a finite loop count runs out it is left one past
    /// the last index.
    /// </summary>
    private int currentFrame = 0;       ///< 재생중인 프레임 정보.
    /// <summary>
    /// FixedPlay steps spent on the current frame, compared against the frame's delayTime.
    /// </summary>
    private int currentFrameCount = 0;  ///< 프레임 카운트 변수.

    /// <summary>
    /// Together with textureOldIndex, lets SetMotionFrameImage skip reassigning mainTexture when
    /// the data name hash and the texture index are both unchanged.
    /// </summary>
    private int spriteOldHashCode = 0;   ///< 스프라이트 캐쉬 버밍 방지를 위한 변수.
    private int textureOldIndex = 0;    ///< 스프라이트 캐쉬 버밍 방지를 위한 변수.
    private bool bClipRect = false; ///< 사각형 클리핑 여부.
    protected Mesh mesh;
    #endregion

    /// <summary>
    /// Rebuilt by PlayRenderObject; only m00, m01, m10, m11, m03 and m13 are written, so the other
    /// entries keep their identity values.
    /// </summary>
    public Matrix4x4 drawMatrix4x4 = Matrix4x4.identity;

    /// <summary>
    /// Selects which entry of each motion frame's frameSetList is shown; this class never changes
    /// it from 0.
    /// </summary>
    protected int frameSetIdx = 0;

    // Member Var
    private SPRITE_DATA.SpriteData sprData = null;
    private SPRITE_DATA.MotionInfo motionInfo = null;

    /// <summary>
    /// Last offset written to the material: x from textureX_U, y as 1 minus textureHeight_V.
    /// </summary>
    public Vector2 textureOffset_Default;

    // constructor
    public SpritePlay()
    {
        this.v2AnchorPoint.Set(0f, 0f);
    }
    public SpritePlay(float anchorX, float anchorY)
    {
        // Values outside -0.5..0.5 are clamped by SetAnchor.
        this.SetAnchor(anchorX, anchorY);
    }

    public void SetMask()
    {
        // Swaps in a mesh from the mask mesh factory on the existing MeshFilter. A frame must
        // already be applied, because SetShader reads currentSprInfo.
        this.gameObject.GetComponent<MeshFilter>().mesh = this.mesh = CreateSharedMesh_Mask.shared.CreateMesh();
        bMask = true;
        SetShader(this.currentSprInfo.blendType);
    }

    public void SetZTest()
    {
        bZTest = true;
        SetShader(this.currentSprInfo.blendType);

        // The z-test setting is passed on to the attached text mesh when GetTextMesh_Play finds
        // one.
        SETextMesh_Play se_textMeshPlay = GetTextMesh_Play();
        if (se_textMeshPlay != null) {
            se_textMeshPlay.textMesh.SetZTest();
        }
    }

    public void SetSpriteData(SPRITE_DATA.SpriteData newSprData)
    {
        // 이전값 검수.
        if (sprData != null)
            sprData.Release();

        // 스프라이트 정보와 테이블 갯수를 갖는다.
        sprData = newSprData.Retain();
    }

    // Getter
    public int GetMotionIndex()
    {
        return motionIndex;
    }
    public SPRITE_DATA.SpriteData GetSpriteData()
    {
        return sprData;
    }
    public SPRITE_DATA.MotionInfo GetMotionInfo()
    {
        return motionInfo;
    }

    public void SetSpriteDataMotion(SPRITE_DATA.SpriteData sprData, int MotionIndex)
    {
        // Data must be set first, because SetMotion reads it through GetSpriteData.
        SetSpriteData(sprData);
        SetMotion(MotionIndex);
    }
    public void SetScaleYPixel(float height)
    {
        // Keeps the x scale from localMatrix._11 and converts a pixel height to a factor: height
        // 64 on originHeight 32 gives 2.
        if (this.currentSprInfo == null)
            return;
        this.SetScale(this.localMatrix._11, height / currentSprInfo.originHeight);
    }
    public void SetScalePixel(float fScalePixelX, float fScalePixelY)
    {
        if (this.currentSprInfo == null)
            return;
        // Pixel sizes become scale factors: 100 x 50 on a 200 x 100 sprite gives (0.5, 0.5).
        this.SetScale(new Vector2(fScalePixelX / currentSprInfo.originWidth, fScalePixelY / currentSprInfo.originHeight));
    }
    public void SetScalePixel(Vector2 vScalePixel)
    {
        if (this.currentSprInfo == null)
            return;
        this.SetScale(new Vector2(vScalePixel.x / currentSprInfo.originWidth, vScalePixel.y / currentSprInfo.originHeight));
    }
    public Vector2 GetScalePixel()
    {
        // With no frame applied this returns Vector2.one, a placeholder rather than a pixel size.
        if (this.currentSprInfo == null)
            return Vector2.one;
        return new Vector2(localMatrix._11 * currentSprInfo.originWidth, localMatrix._22 * currentSprInfo.originHeight);
    }
    public void ClipRectPixel(float fLeftPixel, float fRightPixel, float fTopPixel, float fBottomPixel)
    {
        if (this.currentSprInfo == null)
            return;
        Vector2 v2scale = GetScale();
        // Pixel values become fractions of the displayed size, which is origin size times current
        // scale: originWidth 100 at scale 2 turns 50 pixels into 0.25. The right and bottom values
        // are measured from the left and top edges, like the left and top values.
        ClipRect(fLeftPixel / (currentSprInfo.originWidth * v2scale.x), fRightPixel / (currentSprInfo.originWidth * v2scale.x), fTopPixel / (currentSprInfo.originHeight * v2scale.y), fBottomPixel / (currentSprInfo.originHeight * v2scale.y));
    }
    public void ClipRect(float fLeftRate, float fRightRate, float fTopRate, float fBottomRate)
    {
        Vector3[] v3;
        Vector2[] v2;
        v3 = new Vector3[4];
        v2 = new Vector2[4];

        // 정점 위치
        v3[0] = new Vector3(0.5f - (1f - fRightRate), 0.5f - (1f - fBottomRate), 0f);
        v3[1] = new Vector3(-0.5f + fLeftRate, 0.5f - (1f - fBottomRate), 0f);
        v3[2] = new Vector3(0.5f - (1f - fRightRate), -0.5f + fTopRate, 0f);
        v3[3] = new Vector3(-0.5f + fLeftRate, -0.5f + fTopRate, 0f);

        // 정점 UV
        v2[0] = new Vector2(fRightRate, 1f - fBottomRate);
        v2[1] = new Vector2(fLeftRate, 1f - fBottomRate);
        v2[2] = new Vector2(fRightRate, 1f - fTopRate);
        v2[3] = new Vector2(fLeftRate, 1f - fTopRate);

        this.mesh.vertices = v3;
        this.mesh.uv = v2;
    }
    public void SetTransformPosition(float fx, float fy)
    {
        this.transform.localPosition = new Vector3(fx, fy, 0f);
    }
    public void SetTransformScale(float fx, float fy)
    {
        this.transform.localScale = new Vector3(fx, fy, 1f);
    }
    public void SetTransformPositionUI(float fx, float fy, float zLayer)
    {
        // Treats fx as the sprite's left edge by shifting it half the scaled width; y and z are
        // used as given, in world position.
        float originWidthHalf = currentSprInfo.originWidth * 0.5f * this.transform.localScale.x;
        float originHeightHalf = currentSprInfo.originHeight * 0.5f * this.transform.localScale.y;

        this.transform.position = new Vector3(fx + originWidthHalf,fy,zLayer);
    }
    public void SetTransformPositionUI(float fx, float fy, float zLayer, float scaleX, float scaleY)
    {
        SetTransformScale(scaleX, scaleY);
        SetTransformPositionUI(fx, fy, zLayer);
    }
    public Vector3 GetTransformPositionUI()
    {
        // Converts to a top-left origin with y pointing down. With an 800 x 600 screen, a 100 x 50
        // sprite at scale 1 and position (0, 0): x = 0 + 400 - 50 = 350 and y = -(0 - 300 + 25) =
        // 275.
        float originWidthHalf = currentSprInfo.originWidth * 0.5f * this.transform.localScale.x;
        float originHeightHalf = currentSprInfo.originHeight * 0.5f * this.transform.localScale.y;

        Vector3 vec = new Vector3(this.transform.position.x + Screen.width * 0.5f - originWidthHalf, (this.transform.position.y - Screen.height * 0.5f + originHeightHalf) * -1, this.transform.position.z);
        return vec;
    }
    public Vector3 GetTransformScale()
    {
        return this.transform.localScale;
    }
    public int GetCurrSprWidth()
    {
        // The int cast truncates toward zero; width and height here use transform scale, not
        // localMatrix.
        return (int)(currentSprInfo.originWidth * this.transform.localScale.x);
    }
    public int GetCurrSprHeight()
    {
        return (int)(currentSprInfo.originHeight * this.transform.localScale.y);
    }
    public void SetFrame(int frameIdx, int delay)
    {
    }
    #region CGP
    public void CreateMotionSetFrame(float fStartFrame)
    {
        // Does nothing when no motion is set; otherwise motionInfo turns the start frame into a
        // frame index and delay.
        if (motionInfo != null)
        {
            int frameIndex = 0;
            int frameDelay = 0;
            motionInfo.MotionSetFrame(fStartFrame, ref frameIndex, ref frameDelay);

            SetFrame(frameIndex, frameDelay);
        }
    }
    public void SetAnchor(SpritePlay.ANCHOR anchor)
    {
        switch (anchor)
        {
            // A value outside the enum matches no case and leaves the anchor unchanged.
            case SpritePlay.ANCHOR.LEFT_TOP:
                this.v2AnchorPoint.x = -0.5f;
                this.v2AnchorPoint.y = 0.5f;
                break;
            case SpritePlay.ANCHOR.CENTER_TOP:
                this.v2AnchorPoint.x = 0;
                this.v2AnchorPoint.y = 0.5f;
                break;
            case SpritePlay.ANCHOR.RIGHT_TOP:
                this.v2AnchorPoint.x = 0.5f;
                this.v2AnchorPoint.y = 0.5f;
                break;
            case SpritePlay.ANCHOR.LEFT_CENTER:
                this.v2AnchorPoint.x = -0.5f;
                this.v2AnchorPoint.y = 0;
                break;
            case SpritePlay.ANCHOR.CENTER:
                this.v2AnchorPoint.x = 0;
                this.v2AnchorPoint.y = 0;
                break;
            case SpritePlay.ANCHOR.RIGHT_CENTER:
                this.v2AnchorPoint.x = 0.5f;
                this.v2AnchorPoint.y = 0;
                break;
            case SpritePlay.ANCHOR.LEFT_BOTTOM:
                this.v2AnchorPoint.x = -0.5f;
                this.v2AnchorPoint.y = -0.5f;
                break;
            case SpritePlay.ANCHOR.CENTER_BOTTOM:
                this.v2AnchorPoint.x = 0;
                this.v2AnchorPoint.y = -0.5f;
                break;
            case SpritePlay.ANCHOR.RIGHT_BOTTOM:
                this.v2AnchorPoint.x = 0.5f;
                this.v2AnchorPoint.y = -0.5f;
                break;
        }
    }
    public void SetAnchor(float fX, float fY)
    {
        // Each axis is clamped separately: SetAnchor(0.8, -1) gives (0.5, -0.5).
        this.v2AnchorPoint.Set(fX, fY);
        if (this.v2AnchorPoint.x < -0.5f) this.v2AnchorPoint.x = -0.5f;
        else if (this.v2AnchorPoint.x > 0.5f) this.v2AnchorPoint.x = 0.5f;

        if (this.v2AnchorPoint.y < -0.5f) this.v2AnchorPoint.y = -0.5f;
        else if (this.v2AnchorPoint.y > 0.5f) this.v2AnchorPoint.y = 0.5f;

    }
    #endregion


    private void InitMesh()
    {
        // Runs from Awake, so the renderer and filter exist before any data or texture is applied.
        this.gameObject.AddComponent<MeshRenderer>();
        this.gameObject.AddComponent<MeshFilter>().mesh = mesh = CreateSharedMesh.shared.CreateMesh();
    }

    public static SpritePlay CreateMask(PlayObjectBase parentPlayObject)
    {
        // Motion 0 of the helper mask data, placed under the parent, then switched to the mask
        // mesh and shader.
        SpritePlay spriteplay = SpritePlay.CreateSpritePlay(parentPlayObject,
                                                                "Data/Helper/MASK.ISP",
                                                                (int)0);
        spriteplay.SetMask();

        return spriteplay;
    }

    public static SpritePlay CreateMask()
    {
        SpritePlay spriteplay = SpritePlay.CreateSpritePlay( "Data/Helper/MASK.ISP",
                                                                (int)0);
        spriteplay.SetMask();

        return spriteplay;
    }

    public static SpritePlay CreateEntireImage()
    {
        // Motion 1 of the same helper data, tinted half-transparent black and scaled by 1000 on
        // each axis.
        SpritePlay spriteplay = SpritePlay.CreateSpritePlay("Data/Helper/MASK.ISP",
                                                                (int)1);
        spriteplay.SetColor(new Color(0f, 0f, 0f, 0.5f));
        spriteplay.SetScale(1000f, 1000f);

        return spriteplay;
    }

    public static SpritePlay CreateEntireImage(PlayObjectBase parentPlayObject)
    {
        SpritePlay spriteplay = SpritePlay.CreateSpritePlay(parentPlayObject,
                                                                "Data/Helper/MASK.ISP",
                                                                (int)1);
        spriteplay.SetColor(new Color(0f, 0f, 0f, 0.5f));
        spriteplay.SetScale(1000f, 1000f);

        return spriteplay;
    }

    public static SpritePlay CreateSpritePlay(PlayObjectBase parentPlayObject, string strResPath, int motionIndex = 0)
    {

        SpritePlay spritePlay = CreateSpritePlay(strResPath, motionIndex);
        // The new object is appended to the end of the parent's playObjectManager only when
        // creation succeeded; the parent must not be null.
        if (spritePlay != null)
            parentPlayObject.playObjectManager.InsertToLast(spritePlay);

        return spritePlay;
    }

    public static SpritePlay CreateSpritePlay(string strResPath, int motionIndex)
    {
        // Resolves the path to an index and then to the data, with 0 as the first argument of both
        // lookups; unknown paths return null before any GameObject is made.
        SPRITE_DATA.SpriteData  sprData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, strResPath));
        if (sprData == null)
        { 
            return null;
        }

        SpritePlay spriteplay =  CreateSpritePlay(sprData, motionIndex);

        return spriteplay;
    }

    public static SpritePlay CreateSpritePlay(SPRITE_DATA.SpriteData sprData, int motionIndex)
    {
        GameObject go = new GameObject(sprData.name);
        // Unity runs Awake inside AddComponent, so InitMesh has created the renderer before
        // SetSpriteDataMotion sets texture and shader.
        SpritePlay newSpritePlay = go.AddComponent<SpritePlay>();
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);

        return newSpritePlay;
    }
    public static SpritePlay CreateSpritePlay(SPRITE_DATA.SpriteData sprData, int motionIndex,string sprname)
    {
        GameObject go = new GameObject(sprname);
        SpritePlay newSpritePlay = go.AddComponent<SpritePlay>();
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);
        // Only this overload replaces aniMatrix with a new Matrix2D, and it names the GameObject
        // from sprname rather than the data.
        newSpritePlay.aniMatrix = new Matrix2D();
        return newSpritePlay;
    }

    public static SpritePlay CreateSpritePlay(SPRITE_DATA.SpriteData sprData, int motionIndex, int LoopCount)
    {
        GameObject go = new GameObject(sprData.name);
        SpritePlay newSpritePlay = go.AddComponent<SpritePlay>();
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);
        newSpritePlay.nLoopCount = LoopCount;
        return newSpritePlay;
    }

    #region CGP
    public static SpritePlay CreateSpritePlay(SPRITE_DATA.SpriteData sprData, int motionIndex, float fanchorX, float fanchorY)
    {
        GameObject go = new GameObject(sprData.name);
        SpritePlay newSpritePlay = go.AddComponent<SpritePlay>();
        // The anchor is set before the data and is clamped the same way.
        newSpritePlay.SetAnchor(fanchorX, fanchorY);
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);
        return newSpritePlay;
    }

    public static SpritePlay CreateSpritePlay(SPRITE_DATA.SpriteData sprData, int motionIndex, int LoopCount, bool bImmediatePlaying)
    {
        GameObject go = new GameObject(sprData.name);
        SpritePlay newSpritePlay = go.AddComponent<SpritePlay>();
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);
        newSpritePlay.nLoopCount = LoopCount;
        // Must follow SetSpriteDataMotion, because SetMotion clears bEndAnimation. Passing false
        // leaves the animation marked ended, so FixedPlay does not advance frames until the flag
        // is cleared.
        newSpritePlay.SetbAnimationEnd(!bImmediatePlaying);
        return newSpritePlay;
    }
    #endregion

    public static T CreateSpritePlay<T>(PlayObjectBase parentPlayObject, string strResPath, int motionIndex)
        where T : PlayObjectBase, IPlayObjectManager
    {
        SPRITE_DATA.SpriteData  sprData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, strResPath));
        if (sprData == null)
        {
            return null;
        }

        GameObject go = new GameObject();
        // The `as` cast yields a SpritePlay only when T is SpritePlay or derives from it; this
        // GameObject is left unnamed.
        SpritePlay newSpritePlay = go.AddComponent<T>() as SpritePlay;
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);

        if (newSpritePlay != null)
            parentPlayObject.playObjectManager.InsertToLast(newSpritePlay);

        return newSpritePlay as T;
    }

    public static T CreateSpritePlay<T>(string strResPath, int motionIndex)
        where T : PlayObjectBase, IPlayObjectManager
    {
        SPRITE_DATA.SpriteData  sprData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, strResPath));
        if (sprData == null)
        {
            return null;
        }

        GameObject go = new GameObject();
        SpritePlay newSpritePlay = go.AddComponent<T>() as SpritePlay;
        newSpritePlay.SetSpriteDataMotion(sprData, motionIndex);

        return newSpritePlay as T;
    }


    ///////////////////////////////////////////////////////////
    // 모션 세팅.
    // desc : 두번째 모션일경우 두번째 모션에 쓰는 버텍스 텍스쳐 우드프레임셋등으로
    // 레퍼런스 모션을 바꿔준다.
    public void SetMotion(int motionIndex_)
    {
        // An index with no motion returns early and leaves motion, frame and counters untouched.
        SPRITE_DATA.MotionInfo motInfo = ((SPRITE_DATA.SpriteData)GetSpriteData()).GetMotionInfo(motionIndex_);
        if (motInfo == null)
        {
            return;
        }
        this.motionIndex = motionIndex_;
        this.motionInfo = motInfo;
        // Frame, counter and end flag reset before frame 0 is shown. A frame object equal to the
        // current one is skipped by SetMotionFrameImage.
        currentFrame = 0;
        currentFrameCount = 0;
        bEndAnimation = false;

        SetMotionFrameImage(0);
    }

    public void SetbAnimationEnd(bool bEnd)
    {
        bEndAnimation = bEnd;
    }
    public override void SetColor(Color color)
    {
        // Stores only localColor; PlayRenderObject colors the material from aniColor.
        this.localColor = color;
    }
    protected virtual void SetShader(int blendType)
    {
        // Chosen from currentSprInfo.blendType: SCREEN gives an additive shader and every other
        // value an alpha blend one. Z-test shaders take precedence over the mask shader, and the
        // mask shader over blend type.
        if (bZTest) {
            if (currentSprInfo.blendType == (int)TEXBLEND.NORMAL) {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAlphaBlend_ZTest;
            } else if (currentSprInfo.blendType == (int)TEXBLEND.SCREEN) {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAdditive_ZTest;
            } else {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAlphaBlend_ZTest;
            }
        } else {
            if (bMask) {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DMask;
            } else if (currentSprInfo.blendType == (int)TEXBLEND.NORMAL) {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAlphaBlend;
            } else if (currentSprInfo.blendType == (int)TEXBLEND.SCREEN) {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAdditive;
            } else {
                GetComponent<Renderer>().material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DAlphaBlend;
            }
        }
    }
    private void SetMotionFrameImage(int frameIndex)
    {
        // Does nothing when the frame index has no frame or the frame object is already current.
        SPRITE_DATA.MotionFrame nextMotFrame = GetMotionInfo().GetFrame(frameIndex);
        if (nextMotFrame != null && (currentMotFrame != nextMotFrame) )
        {
            currentMotFrame = nextMotFrame;
            currentFrameSet = currentMotFrame.frameSetList[frameSetIdx];

            currentSprInfo = GetSpriteData().GetSpriteInfo(currentFrameSet.spriteIndex);
            // On failure currentMotFrame and currentFrameSet are already updated while texture and
            // shader keep the previous frame's values.
            if (currentSprInfo == null)
            {
                // 프레임세트에서 스프라이트 인덱스 가져오는거 실패.
                return;
            }
            currentTexture = GetSpriteData().GetTexture(currentSprInfo.currentSprByTextureIdx);

            // mainTexture is reassigned only when the data name hash or the texture index differs
            // from the last assignment.
            if (spriteOldHashCode != GetSpriteData().name.GetHashCode()
                || textureOldIndex != currentSprInfo.currentSprByTextureIdx)
            {
                GetComponent<Renderer>().material.mainTexture = currentTexture;
                spriteOldHashCode = GetSpriteData().name.GetHashCode();
                textureOldIndex = currentSprInfo.currentSprByTextureIdx;
            }

            SetShader(currentSprInfo.blendType);

            //// 정점과 UV 세팅
            textureOffset_Default.x = currentSprInfo.textureX_U;
            textureOffset_Default.y = (1.0f - currentSprInfo.textureHeight_V);
            GetComponent<Renderer>().material.mainTextureOffset = textureOffset_Default;
            GetComponent<Renderer>().material.mainTextureScale = new Vector2(currentSprInfo.textureWidth_U - currentSprInfo.textureX_U,
                                                                            currentSprInfo.textureHeight_V - currentSprInfo.textureY_V);
        }
    }
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Mesh creation is skipped only when the runtime type is exactly SpritePlay_WaterEffect;
        // types derived from it still get one.
        if (GetType() != typeof(SpritePlay_WaterEffect))
        {
            InitMesh();
        }
    }

    void Start()
    {
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    public virtual void FixedPlay()
    {
        // Without a motion nothing runs, not even the aniMatrix update or the child objects.
        if (GetMotionInfo() == null)
        {
            return;
        }

        // Single-frame motions and ended animations skip frame timing, but aniMatrix and children
        // are still updated below.
        if (motionInfo.motionFrames.Length > 1 && bEndAnimation == false)
        {
            // A frame stays for delayTime + 1 calls: with delayTime 3 the counter goes 0, 1, 2, 3
            // and the fourth call advances; delayTime 0 advances on every call.
            if (currentFrameCount >= currentMotFrame.delayTime)
            {
                currentFrame++;

                if (motionInfo.motionFrames.Length <= currentFrame)
                {
                    if (nLoopCount > 0)
                    {
                        nLoopCount--;
                        // When the count reaches 0 the last image stays shown and currentFrame
                        // stays one past the end.
                        if (nLoopCount == 0)
                            bEndAnimation = true;
                        else
                        {
                            currentFrame = 0;
                            currentFrameCount = 0;
                            SetMotionFrameImage(currentFrame);
                        }
                    }
                    else
                    {
                        currentFrame = 0;
                        currentFrameCount = 0;
                        SetMotionFrameImage(currentFrame);
                    }
                }
                else
                {
                    SetMotionFrameImage(currentFrame);
                    currentFrameCount = 0;
                }
            }
            else
            {
                currentFrameCount++;
            }
        }

        this.UpdateAniMatrix();

        playObjectManager.FixedPlay();
        if (bEndAnimation == false)
        {
            // Fires on the call that moves onto the last frame, because the counter was just reset
            // to 0. A single-frame motion meets this test on every call while not ended.
            if (((motionInfo.motionFrames.Length - 1) == currentFrame) && currentFrameCount == 0 && playEndDelegate != null)
            {
                playEndDelegate(this);
            }
        }
    }

    public override void  PlayRenderObject()
    {
        if (currentSprInfo == null)
            return;
        // 스프라이트 랜더 부분.
        if (this.GetComponent<Renderer>() == null) return;

        // Scales the unit quad by the sprite's pixel size and applies aniMatrix, whose _31 and _32
        // hold translation. The y row is negated to flip y. With identity aniMatrix, width 100,
        // height 50, moveX 10 and moveY 5: m00 = 100, m11 = -50, m03 = 10, m13 = -5.
        drawMatrix4x4.m00 = currentSprInfo.originWidth * aniMatrix._11;
        drawMatrix4x4.m01 = currentSprInfo.originHeight * aniMatrix._21;
        drawMatrix4x4.m10 = currentSprInfo.originWidth * -aniMatrix._12;
        drawMatrix4x4.m11 = currentSprInfo.originHeight * -aniMatrix._22;
        // The frame set's move offset is passed through aniMatrix's linear part before its
        // translation is added.
        drawMatrix4x4.m03 = currentFrameSet.moveX * aniMatrix._11 + currentFrameSet.moveY * aniMatrix._21 + aniMatrix._31;
        drawMatrix4x4.m13 = -(currentFrameSet.moveX * aniMatrix._12 + currentFrameSet.moveY * aniMatrix._22 + aniMatrix._32);
        
        // The view-projection from PlayObjectRoot is applied here; matrix and color are set before
        // SetPass and Render.
        this.GetComponent<Renderer>().materials[0].SetMatrix("_DrawMatrix", PlayObjectRoot.matVP * drawMatrix4x4);
        this.GetComponent<Renderer>().materials[0].color = aniColor;
        this.GetComponent<Renderer>().materials[0].SetPass(0);
        this.GetComponent<Renderer>().Render(0);
    }

    public PlayObjectManager GetPlayObjectManager()
    {
        return playObjectManager;
    }

    public void SetLayerInManager(int nLayer)
    {
        nLayerInManager = nLayer;
    }
    public int GetLayerInManager()
    {
        return nLayerInManager;
    }

    #region collision funcions
    // CheckCollision
    public override int checkCollisionWithPoint(Vector2 vPos)
    {
        if (currentFrameSet == null)
            return -1;
        if (currentSprInfo == null)
            return -1;

        // Each box is moved by the frame set offset and then by aniMatrix, the same product
        // getCollisionBoxWithID uses by default.
        Matrix2D matMove = new Matrix2D(1.0f, 0.0f, 0.0f, 1.0f, currentFrameSet.moveX, currentFrameSet.moveY);
        Matrix2D ret = matMove * aniMatrix;
        foreach(SPRITE_DATA.CollisionBoxInfo co in currentSprInfo.collisionBox)
        {
            OrientedRect orc = new OrientedRect(co.orc);
            orc.MultiplyMatrix(ret);

            if (orc.PtInRect(vPos))
            {
                // Boxes are tested in list order; the first one containing the point wins, and -1
                // means no hit or no frame.
                return co.colType;
            }
        }
        return -1;
    }
    public override OrientedRect getCollisionBoxWithID(int id)
    {
        return getCollisionBoxWithID(id, true);
    }

    public override OrientedRect getCollisionBoxWithID(int id, bool bApplyAniMatrix)
    {
        if (currentSprInfo == null)
            return null;

        foreach(SPRITE_DATA.CollisionBoxInfo co in currentSprInfo.collisionBox)
        {
            // Returns the first box with a matching colType, or null when none matches or no frame
            // is applied.
            if (co.colType == id)
            {
                OrientedRect ret = new OrientedRect(co.orc);

                Matrix2D matMove = new Matrix2D(1.0f, 0.0f, 0.0f, 1.0f, currentFrameSet.moveX, currentFrameSet.moveY);

                if (bApplyAniMatrix == true)    //애니메이션될 Matrix를 Mult할 필요가 있는가.
                    ret.MultiplyMatrix(matMove * aniMatrix);
                else
                    ret.MultiplyMatrix(matMove);

                return ret;
            }
        }

        return null;
    }
    #endregion

    public override  enPlayObjectType GetPlayObjectType()
    {
        return enPlayObjectType.SPR;
    }

    public void Destroy()
    {
        GetPlayObjectManager().DestroyAllObject(true);
    }
    public override bool GetBoundaryRectThisOnly(out SERect rc, bool bApplyAniMatrix)
    {
        if (currentSprInfo == null)
        {
            rc = new SERect(0f, 0f, 0f, 0f);
            return false;
        }
        // Starts from the shared mesh's vertex rect, the unit quad that PlayRenderObject scales.
        OrientedRect orc = new OrientedRect( CreateSharedMesh.shared.orcSharedMeshVertex);
        if (bApplyAniMatrix)
        {
            // Same transform as PlayRenderObject but without the y negation, so the rect stays in
            // aniMatrix space. Without aniMatrix a 100 x 50 sprite with moveX 10 is only scaled by
            // (100, 50) and offset by (10, 0).
            Matrix2D matAni = new Matrix2D(currentSprInfo.originWidth * aniMatrix._11, currentSprInfo.originWidth * aniMatrix._12, currentSprInfo.originHeight * aniMatrix._21, currentSprInfo.originHeight * aniMatrix._22,
                    currentFrameSet.moveX*aniMatrix._11 + currentFrameSet.moveY*aniMatrix._21 + aniMatrix._31,
                    currentFrameSet.moveX*aniMatrix._12 + currentFrameSet.moveY*aniMatrix._22 + aniMatrix._32
                    );
            orc.MultiplyMatrix(matAni);
        }
        else
        {
            Matrix2D matMove = new Matrix2D(currentSprInfo.originWidth, 0.0f, 0.0f, currentSprInfo.originHeight, currentFrameSet.moveX, currentFrameSet.moveY);
            orc.MultiplyMatrix(matMove);
        }

        // The oriented rect is reduced to its axis-aligned bounds.
        rc = orc.GetBoundaryRect();
        return true;
    }

    public override bool GetBoundaryRect(out SERect rc, bool bApplyAniMatrix)
    {
        if (currentSprInfo == null)
        {
            rc = new SERect(0f, 0f, 0f, 0f);
            return false;
        }
        OrientedRect orc = new OrientedRect(CreateSharedMesh.shared.orcSharedMeshVertex);
        if (bApplyAniMatrix)
        {
            Matrix2D matAni = new Matrix2D(currentSprInfo.originWidth * aniMatrix._11, currentSprInfo.originWidth * aniMatrix._12, currentSprInfo.originHeight * aniMatrix._21, currentSprInfo.originHeight * aniMatrix._22,
                    currentFrameSet.moveX * aniMatrix._11 + currentFrameSet.moveY * aniMatrix._21 + aniMatrix._31,
                    currentFrameSet.moveX * aniMatrix._12 + currentFrameSet.moveY * aniMatrix._22 + aniMatrix._32
                    );
            orc.MultiplyMatrix(matAni);
        }
        else
        {
            Matrix2D matMove = new Matrix2D(currentSprInfo.originWidth, 0.0f, 0.0f, currentSprInfo.originHeight, currentFrameSet.moveX, currentFrameSet.moveY);
            orc.MultiplyMatrix(matMove);
        }

        rc = orc.GetBoundaryRect();
        // Merges each child's bounds through their own GetBoundaryRect, so the merge runs down the
        // whole tree; children returning false are ignored.
        foreach (PlayObjectBase pbObj in playObjectManager.listPlayObjectManager)
        {
            SERect subRc;

            if (pbObj.GetBoundaryRect(out subRc, bApplyAniMatrix))
                rc.MergeRect(subRc);
        }

        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        currentTexture = null;
        // Gives back the retain taken in SetSpriteData; clearing the field keeps a later call here
        // from releasing again.
        if (sprData != null)
            sprData.Release();
        sprData = null;
    }
    protected enum TEXBLEND : int
    {
        /// <summary>
        /// Compared as ints with currentSprInfo.blendType; only NORMAL (1) and SCREEN (2) get their
        /// own shader in SetShader.
        /// </summary>
        NONE = 0x00,
        NORMAL,
        SCREEN,
        LIGHTEN,
        DARKEN,
        MULTIPLY,
        MULTIPLY2,
        DODGE,
        INVERSE,
        RT_ONEALPHA,
        TEST
    }
}
