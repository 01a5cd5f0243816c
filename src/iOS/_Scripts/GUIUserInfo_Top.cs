/*
 * Builds the user-info top bar on a panel under GUIUserInfo's panel, reading UserProfileInfo once
 * in Awake: national flag, centred name and level text, level icon and back button. Touches and
 * the back key reach this component through InputControl under key 101. That key is registered in
 * Awake and removed in OnDestroy, the same span in which the static shared reference is set.
 * Tapping the flag opens a country dialog whose callback stores, saves and shows the new flag. The
 * back button or key goes to the main title.
 */
using UnityEngine;

public class GUIUserInfo_Top : MonoBehaviour {
    
    PlayObjectPanel panel;

    SpritePlay sprNationalFlag;
    SETextMesh_Play textName;
    SETextMesh_Play textLevel;
    AnimationPlay aniLevel;
    SpritePlay sprBack;

    void Awake() {
        GUIUserInfo_Top.shared = this;

        panel = PlayObjectPanel.CreatePanel(GUIUserInfo.shared.panel);
        panel.name = "GUIUserInfo_Top";
        panel.SetPosition(-480, -320);

        sprNationalFlag = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "UI_NATIONAL_FLAG.ISP", (int)UserProfileInfo.shared.nationalflag);
        sprNationalFlag.SetPosition(760, 90);

        textName = SETextMesh_Play.CreateTextMeshPlay(panel, 401050030);
        textName.SetCenterAlignment();
        textName.textMesh.SetText(UserProfileInfo.shared.GetUserNameForFont());
        textName.SetPosition(480, 70);

        // The text this mesh is created with is replaced below: font size, font and text all come
        // from string element 401040230, with its first format slot filled by the level name.
        textLevel = SETextMesh_Play.CreateTextMeshPlay(panel, UserProfileInfo.shared.GetLevelNameString(UserProfileInfo.shared.level));
        textLevel.SetCenterAlignment();
        textLevel.SetPosition(480, 110);

        BF2TableElementString levelString = BF2Table.shared.GetElement_STRING(401040230);
        textLevel.textMesh.SetFontSize(levelString.fontSize);
        textLevel.textMesh.SetFont(levelString.fontIndex);
        textLevel.textMesh.SetText(levelString.AppendFormat(0, UserProfileInfo.shared.GetLevelNameString().GetString()));

        aniLevel = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", GUIMainMenuUserInfo.GetLevelIconIndexWithAccountState());
        aniLevel.SetPosition(200, 90);

        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        sprBack.SetPosition(905, 45);

        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 101);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 101);
    }

    void Select_NationalFlag(enNATIONAL_FLAG flag) {
        // The profile is updated and saved before the sprite changes; the sprite motion index is
        // the enum value itself.
        UserProfileInfo.shared.nationalflag = flag;
        UserProfileInfo.shared.bChangedNationalFlag = true;
        UserProfileInfo.shared.SaveToLocal();

        sprNationalFlag.SetMotion((int)flag);
    }
    bool BackPressed() {
        // While PlayObjectRoot.prevShared is set, false is returned so the back key is left to
        // other handlers.
        if (PlayObjectRoot.prevShared != null)
            return false;

        BF2Sound.PlayButtonPush();
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);

        return true;
    }
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
        int index = sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate());
        // checkCollisionWithPoint yields -1 on a miss, so any other index is a hit on the back
        // button.
        if (index != -1) {
            BackPressed();
            return true;
        }


        if (sprNationalFlag.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())) {
            BF2Sound.PlayButtonPush();

            GUIUserCountry_Dialog.Open(Select_NationalFlag);
        }


        // A flag tap also reaches this line, so opening the country dialog does not consume the
        // touch.
        return false;
    }
    
    void OnDestroy() {
        GUIUserInfo_Top.shared = null;

        // Key 101 must match the one used in Awake for both registrations.
        InputControl.shared.DEL_DelegateMethod(101);
        InputControl.shared.DEL_DelegateMethod_BackPressed(101);
    }

    public static GUIUserInfo_Top shared = null;
}
