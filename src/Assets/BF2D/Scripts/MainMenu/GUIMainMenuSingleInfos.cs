/*
 * Builds the single-play info panel on the main menu: mode sprite, player name, account line,
 * current map, coin count and world-rank line. Awake creates each item hidden, choosing
 * language-specific art and filling texts from the user profile, stage tables and rank data.
 * UpdateRank and UpdateCoin refresh two items later, and a successful login refreshes the name.
 * Show slides the items in from OutPosX to InPosX with a stagger held in the static
 * fMoveToInDelay, which GUIMainMenuSingleBtns.Show then continues. Hide fades them out.
 * GUIMainMenuSingleBtns attaches controls to textAccountInfo and textCurrentMap, so this Awake
 * must run before its Awake.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIMainMenuSingleInfos : BFPacketHandler
{
    public static GUIMainMenuSingleInfos shared;
    /// <summary>
    /// InPosX and OutPosX are the on-screen and off-screen x positions for the slide.
    /// fMoveToInDelay is the running stagger delay shared with GUIMainMenuSingleBtns.
    /// </summary>
    public static float InPosX = -422;
    public static float OutPosX = -1440;
    public static float fMoveToInDelay = 0;
    
    SpritePlay sprSingle;
    
    SETextMesh_Play textPlayer;
    SETextMesh_Play textName;

    /// <summary>
    /// Exposed so GUIMainMenuSingleBtns can attach the Facebook icon and the world-map shortcut to
    /// these texts.
    /// </summary>
    protected internal SETextMesh_Play textAccountInfo;
    protected internal SETextMesh_Play textCurrentMap;

    SETextMesh_Play textCoins;
    SETextMesh_Play textWorldRecord;



    protected override void Awake()
    {
        // Assigned before base.Awake, so any use of handleOrder in the base setup already sees
        // TO_LAST.
        handleOrder = (int)enSERVER_EVENT_HANDLER_ORDER.TO_LAST;
        base.Awake();

        shared = this;

        // Sprite index by language: 9, 14, 18 or 22, or the file's default for any other language.
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
        {
            sprSingle = SpritePlay.CreateSpritePlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 9);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
        {
            sprSingle = SpritePlay.CreateSpritePlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 14);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
        {
            sprSingle = SpritePlay.CreateSpritePlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 18);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
        {
            sprSingle = SpritePlay.CreateSpritePlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 22);
        }
        else
        {
            sprSingle = SpritePlay.CreateSpritePlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP");
        }
        sprSingle.SetPosition(0, 80);
        sprSingle.gameObject.SetActive(false);

        textPlayer = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040010);
        textPlayer.SetPosition(0, 172);
        textPlayer.gameObject.SetActive(false);

        // textName is a child of textPlayer, placed at the label's width, so the name follows the
        // label and moves with it.
        float width = textPlayer.GetSize().x;
        textName = SETextMesh_Play.CreateTextMeshPlay(textPlayer, 402040015);
        textName.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.GetUserNameForFont());
        textName.SetPosition(width, 0);

        // Guest accounts and other accounts get different text entries.
        if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST)
        {
            textAccountInfo = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040025);         
        }
        else
        {
            textAccountInfo = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040020);         
        }
        textAccountInfo.SetPosition(0, 221);
        textAccountInfo.UpdateAniMatrix();
        textAccountInfo.gameObject.SetActive(false);

        BF2TableElementStage stageData = null;

        // 한번도 해당 맵을 클리어 하지 않았으면 클리어 하지 않은 맵으로!
        if (UserStageInfo.shared.GetStageInfo(301010090).clearCount == 0)
        {
            foreach (BF2TableElementStage worldMapStageData in BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101).GetElements())
            {//@@#FGT기획 미니게임 전용 맵#
                if (true == worldMapStageData.isMinigameMap()) { continue; } //`가장 앞에서 계산(7월후추가됨)
                
                if (worldMapStageData.IsCanPlay_PrevStageCheck())
                {
                    stageData = worldMapStageData;
                }
            }
        }
        else
        {
            stageData = BF2Table.shared.GetElement_STAGE(UserProfileInfo.shared.lastPlayedStageID);
        }
        textCurrentMap = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040030);
       
        // Fills in the stage name and the stage's place in its world, for example 3 and 10 for the
        // third of ten stages.
        textCurrentMap.textMesh.SetAppendFormatInTable(0, stageData.GetStringName().GetString(), stageData.GetCurrentWorldStage(), stageData.GetCurrentWorldMaxStage());
        textCurrentMap.SetPosition(0, 296);
        textCurrentMap.gameObject.SetActive(false);

        textCoins = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040040);
        textCoins.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.GetCoin());
        textCoins.SetPosition(0, 366);
        textCoins.gameObject.SetActive(false);

        textWorldRecord = SETextMesh_Play.CreateTextMeshPlay(GUIMainMenuCustum.shared, 402040050);
        textWorldRecord.SetPosition(0, 441);
        textWorldRecord.gameObject.SetActive(false);


        // Called here so the rank line has text before the first Show.
        UpdateRank();
    }
    
    /// <summary>
    /// A rank of 0 selects a separate table entry with no numbers. Any other rank appends "rank /
    /// total" to the entry's string; for example, rank 12 of 3400 appends "12 / 3400".
    /// </summary>
    public void UpdateRank()
    {
        if (UserProfileInfo.shared.singleRank == 0)
        {
            textWorldRecord.textMesh.SetTable(402040055);
        }
        else
        {
            textWorldRecord.textMesh.SetTable(402040050);

            string describeText = textWorldRecord.textMesh.GetTable().GetString()
                                + UserProfileInfo.shared.singleRank + " / "
                                + UserProfileInfo.shared.totalUser;

            textWorldRecord.textMesh.SetText(describeText);
        }           
    }

    /// <summary>
    /// Reformats the coin text from the profile; call it after the coin count changes.
    /// </summary>
    public void UpdateCoin()
    {
        textCoins.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.GetCoin());
    }

    /// <summary>
    /// Fade-out end callback; items are deactivated only once they are fully transparent.
    /// </summary>
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        if (playObjectBase.GetColor().a == 0)
        {
            playObjectBase.gameObject.SetActive(false);
        }
    }
    
    public void Show()
    {
        // The delay restarts at 0 and grows by 0.05 per item, so the six items start at 0, 0.05 …
        // 0.25 seconds. fMoveToInDelay ends at 0.30, where GUIMainMenuSingleBtns.Show continues.
        fMoveToInDelay = 0;

        // Colour is reset to opaque because Hide leaves the items at alpha 0. Each item is then
        // put at OutPosX and slides to InPosX over 0.5 seconds.
        sprSingle.SetColor(Color.white);
        sprSingle.SetPosition(OutPosX, sprSingle.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(sprSingle, new Vector2(InPosX, sprSingle.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        sprSingle.gameObject.SetActive(true);


        textPlayer.SetColor(Color.white);
        textPlayer.SetPosition(OutPosX, textPlayer.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textPlayer, new Vector2(InPosX, textPlayer.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        textPlayer.gameObject.SetActive(true);

        textAccountInfo.SetColor(Color.white);
        textAccountInfo.SetPosition(OutPosX, textAccountInfo.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textAccountInfo, new Vector2(InPosX, textAccountInfo.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        textAccountInfo.gameObject.SetActive(true);

        textCurrentMap.SetColor(Color.white);
        textCurrentMap.SetPosition(OutPosX, textCurrentMap.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textCurrentMap, new Vector2(InPosX, textCurrentMap.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        textCurrentMap.gameObject.SetActive(true);

        textCoins.SetColor(Color.white);
        textCoins.SetPosition(OutPosX, textCoins.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textCoins, new Vector2(InPosX, textCoins.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        textCoins.gameObject.SetActive(true);

        textWorldRecord.SetColor(Color.white);
        textWorldRecord.SetPosition(OutPosX, textWorldRecord.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textWorldRecord, new Vector2(InPosX, textWorldRecord.GetPosition().y), 0.5f).fDelay = fMoveToInDelay;
        fMoveToInDelay += 0.05f;
        textWorldRecord.gameObject.SetActive(true);


    }

    public void Hide()
    {
        // All six items fade to alpha 0 over 0.5 seconds, and the end callback then deactivates
        // them.
        PlayObjectTransitionColor.CreateTransition(sprSingle, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        PlayObjectTransitionColor.CreateTransition(textPlayer, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        PlayObjectTransitionColor.CreateTransition(textAccountInfo, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        PlayObjectTransitionColor.CreateTransition(textCurrentMap, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        PlayObjectTransitionColor.CreateTransition(textCoins, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        PlayObjectTransitionColor.CreateTransition(textWorldRecord, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
    }

    protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch (code)
        {
            case NOTIFY_EVENT_CODE.LOGIN:
                {
                    // Only a successful login refreshes the player name; other codes and failures
                    // leave the panel unchanged.
                    if (retCode == (uint)ERR_CODE.ERR_SUCCESS)
                    {
                        textName.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.GetUserNameForFont());
                    }
                }
                break;
        }
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        shared = null;
    }
}
