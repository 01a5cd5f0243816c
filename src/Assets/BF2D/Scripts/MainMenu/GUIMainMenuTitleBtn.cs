/*
 * Runs the title-screen menu: single, multi, aquarium and option buttons, the back key and a
 * purchase hotspot on the title animation. The buttons use animation indices offset by languageS.
 * Index +2 plays on Show and switches to +0 when it ends; +1 plays on the touched button; +3 plays
 * on the other buttons when Hide runs. PlayEndDelegate reacts to those ends by deactivating
 * buttons or, for the touched one, asking MainMenuManager to focus the matching menu. Show
 * registers TouchBegin and BackPressed with InputControl under key 110, and Hide and OnDestroy
 * remove them.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIMainMenuTitleBtns : MonoBehaviour
{
    public static GUIMainMenuTitleBtns shared = null;

    /// <summary>
    /// Offset into the button animations for the current language: 4, 8, 12 or 16 for Korean,
    /// Japanese, Simplified Chinese and Traditional Chinese, and 0 otherwise. For example, Japanese
    /// plays 10 on Show, then 8; it plays 9 when touched and 11 when hidden.
    /// </summary>
    int languageS;

    AnimationPlay aniSingle;
    AnimationPlay aniMulti;
    AnimationPlay aniAqua;
    AnimationPlay aniOption;

    AnimationPlay aniTouched;

    void Awake()
    {
        shared = this;

        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
        {
            languageS = 4;
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
        {
            languageS = 8;
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
        {
            languageS = 12;
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
        {
            languageS = 16;
        }
        else
        {
            languageS = 0;
        }

        // Buttons start on +3 and inactive; CheckTouch ignores a button while it is on +3.
        aniSingle = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_TITLE_SINGLE_BTN.ANI", languageS + 3);
        aniSingle.gameObject.SetActive(false);
        aniMulti = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_TITLE_MULTI_BTN.ANI", languageS + 3);
        aniMulti.gameObject.SetActive(false);
        aniAqua = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_TITLE_AQUA_BTN.ANI", languageS + 3);
        aniAqua.gameObject.SetActive(false);
        aniOption = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_TITLE_OPTION_BTN.ANI", languageS + 3);
        aniOption.gameObject.SetActive(false);

        aniOption.playEndDelegate = aniAqua.playEndDelegate = aniMulti.playEndDelegate = aniSingle.playEndDelegate = this.PlayEndDelegate;
    }

    public void PlayEndDelegate(PlayObjectBase obj )
    {
        AnimationPlay ani = obj as AnimationPlay;

        // Navigation starts only after the touched button's +1 animation has finished, so the menu
        // switch waits for the touch animation.
        if (ani == aniTouched)
        {
            if (aniMulti == aniTouched)
            {
                MainMenuManager.shared.FocusToMulti(false);
            }
            if (aniSingle == aniTouched)
            {
                MainMenuManager.shared.FocusToSingle(false);
            }
            if (aniAqua == aniTouched)
            {
                MainMenuManager.shared.FocusToAquarium();
            }
            if (aniOption == aniTouched)
            {
                MainMenuManager.shared.FocusToOption(false);
            }

            ani.gameObject.SetActive(false);
        }
        else if (ani != null)
        {
            // For the other buttons, the end of +2 starts +0, and the end of +1 or +3 deactivates
            // the button.
            if (ani.CurrAniIdx == languageS + 2)
            {
                ani.SetAnimation(languageS);
            }
            else if (ani.CurrAniIdx == languageS + 3 || ani.CurrAniIdx == languageS + 1)
            {
                ani.gameObject.SetActive(false);
            }
        }
    }

    bool CheckTouch(AnimationPlay aniPlay, BF2Touch touch)
    {
        // A button counts as hit only if it is not leaving (+3) and the point collides with it.
        // The hit button is remembered and plays +1, and Hide sends the rest to +3 and removes
        // input.
        if (aniPlay.CurrAniIdx != languageS + 3 && aniPlay.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            aniTouched = aniPlay;
            aniTouched.SetAnimation(languageS + 1);
            Hide();

            return true;
        }
        return false;
    }
    public void Show()
    {
        // Clearing the touched button lets TouchBegin accept touches again.
        aniTouched = null;
        aniSingle.SetAnimation(languageS + 2);
        aniSingle.gameObject.SetActive(true); 
        aniMulti.SetAnimation(languageS + 2);
        aniMulti.gameObject.SetActive(true); 
        aniAqua.SetAnimation(languageS + 2);
        aniAqua.gameObject.SetActive(true); 
        aniOption.SetAnimation(languageS + 2);
        aniOption.gameObject.SetActive(true); 

        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 110);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 110);
    }

    bool DoApplicationClose()
    {
        Application.Quit();
        return true;
    }

    bool BackPressed()
    {
        GUIGlobalDialog.Create_YesNo(DoApplicationClose, null).Show(401070430);
        return true;
    }
    public void Hide()
    {
        // The touched button is skipped so its +1 animation can finish and trigger navigation.
        if (aniSingle.CurrAniIdx != languageS + 1)
        {
            aniSingle.SetAnimation(languageS + 3);
        }

        if (aniMulti.CurrAniIdx != languageS + 1)
        {
            aniMulti.SetAnimation(languageS + 3);
        }
        if (aniAqua.CurrAniIdx != languageS + 1)
        {
            aniAqua.SetAnimation(languageS + 3);
        }
        if (aniOption.CurrAniIdx != languageS + 1)
        {
            aniOption.SetAnimation(languageS + 3);
        }


        InputControl.shared.DEL_DelegateMethod(110);
        InputControl.shared.DEL_DelegateMethod_BackPressed(110);
    }

    bool purchasePremium()
    {
        // Yes handler of the premium dialog. It runs a login check with retry, and the result
        // callback buys the item only if the check succeeded.
        GUIGlobalLoginCheck.LoginCheckWithRetryDialog(LoginCheckResult_ForPremium);
        return true;
    }

    private void LoginCheckResult_ForPremium(bool bResult)
    {
        if (bResult == true)
        {
            string iapCode = UserInAppPurchaseInfo.ConvertTableIDToIapID((uint)506020010);
            SEInAppPurchase.shared.purchaseItem(iapCode);
        }
    }
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // All touches are ignored after a button has been picked, until Show clears aniTouched.
        if (aniTouched != null)
        {
            return false;
        }
        // goto multi play
        if (CheckTouch(aniMulti, touch))
        {
            return true;
        }

            // goto single play
        else if (CheckTouch(aniSingle, touch))
        {
            return true;
        }

            // goto aquarium
        else if (CheckTouch(aniAqua, touch))
        {          
            return true;
        }

            // goto option
        else if (CheckTouch(aniOption, touch))
        {
            return true;
        }


            // purchase
        else if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPlayObjectManager().FindAniPlayByContatins("TITLE.ANI").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 1000)
        {
            if (UserProfileInfo.shared.IsPaid == false)
            {
                BF2Sound.PlayButtonPush();
                // The purchase code is needed here only to look up the price shown in the
                // confirmation dialog.
                string iapCode = UserInAppPurchaseInfo.ConvertTableIDToIapID((uint)506020010);                   

                GUIGlobalDialog.Create_YesNo(purchasePremium, null)
                              .Show(401070350, BF2Table.shared.GetElement_STRING(401070350).AppendFormat(0, UserInAppPurchaseInfo.GetPrice(iapCode)));
            }

            return true;
        }

        return false;
    }

    void OnDestroy()
    {
        shared = null;

        // The handlers are also removed here because Hide may not have run before destruction.
        InputControl.shared.DEL_DelegateMethod(110);
        InputControl.shared.DEL_DelegateMethod_BackPressed(110);
    }
}
