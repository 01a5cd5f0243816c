/*
 * Hosts the stage's left-hand mode panel and a full-screen white flash. When the stage manager
 * reports a left-handed setting, Start mirrors the panel horizontally by multiplying a (-1, 1)
 * scale and then a 960 x translation into localMatrix. SetFlashEffect shows the flash. FixedPlay
 * fades it in, holds it while the given time lasts, then fades it out and hides it. It tells
 * GUIFloatCamera to fade out when a flash starts and to fade in during the flash's fade-out.
 */
using UnityEngine;
public class StageLeftMode : PlayObjectPanel
{
    public static StageLeftMode shared;
    bool bLeftHand;
    SpritePlay sprFlash;
    float fFlashEffectTime;

    protected override void Awake()
    {
        base.Awake();
        shared = this;
        // Read once in Awake, so StageManager.shared must exist by then; later changes to
        // bRightHand are not picked up.
        bLeftHand = !StageManager.shared.bRightHand;

        sprFlash = SpritePlay.CreateEntireImage(this);
        sprFlash.gameObject.SetActive(false);
    }

    void Start()
    {
        // 왼손 설정이 되어 있으면 좌우 반전 해줌
        if (bLeftHand)
        {
            Matrix2D matrix;

            matrix = Matrix2D.Identity;
            matrix.SetScale(-1f, 1f);
            localMatrix *= matrix;

            matrix = Matrix2D.Identity;
            matrix.SetTranslate(960f, 0f);
            localMatrix *= matrix;
        }
    }

    public void SetFlashEffect(float fTime)
    {
        // Only a new flash resets alpha to 0 and fades the camera out; a call while the flash is
        // active only replaces the remaining time.
        if(sprFlash.gameObject.activeSelf != true)
        {
            sprFlash.gameObject.SetActive(true);
            sprFlash.SetColor(new Color(1f, 1f, 1f, 0f));

            if(GUIFloatCamera.shared != null)
            {
                GUIFloatCamera.shared.EffectFadeOut();
            }
        }

        fFlashEffectTime = fTime;
    }

    public override void FixedPlay()
    {
        if (sprFlash.gameObject.activeSelf == true)
        {
            // Example with SetFlashEffect(1): alpha reaches 1 after 0.25 s and holds until 1 s,
            // then drops by one third per second, so the sprite hides about 3 s later.
            fFlashEffectTime -= Time.deltaTime;

            if (fFlashEffectTime > 0f)
            {
                float alpha = sprFlash.GetColor().a;

                alpha += Time.deltaTime * 4;    // 걸리는시간 0.25초

                if (alpha > 1f)
                {
                    alpha = 1f;
                }

                sprFlash.SetColor(new Color(1f, 1f, 1f, alpha));
            }
            else
            {
                // fFlashEffectTime is at most 0 in this branch, so this check always passes and
                // EffectFadeIn is called on every step of the fade-out.
                if (fFlashEffectTime < 4f)
                {
                    if (GUIFloatCamera.shared != null)
                    {
                        GUIFloatCamera.shared.EffectFadeIn();
                    }
                }

                float alpha = sprFlash.GetColor().a;

                alpha -= Time.deltaTime / 3f;   // 걸리는시간 3초

                if (alpha < 0f)
                {
                    alpha = 0f;
                    sprFlash.gameObject.SetActive(false);
                }

                sprFlash.SetColor(new Color(1f, 1f, 1f, alpha));
            }
        }

        base.FixedPlay();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        shared = null;
    }
}
