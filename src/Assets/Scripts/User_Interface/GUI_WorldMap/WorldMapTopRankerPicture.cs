/*
 * Shows the top-ranked player of one world-map stage as a small profile picture with a speech
 * bubble listing up to three ranked players. The constructor places an invisible picture at a spot
 * chosen by stage id and requests the stage ranking with itself as the callback. Result picks the
 * global or friend list, requests the first entry's profile picture and builds the bubble.
 * FacebookProfilePictureLoaded sets the texture and bLoaded, after which ScaleUP can reveal the
 * picture once with a short pop animation.
 */
using UnityEngine;
using CyleDor.Ranking.Prilevik;
using System.Collections.Generic;

public class WorldMapTopRankerPicture : StageRanking_RequestInterface, Facebook_ProfilePictureLoadInterface
{
    public StageRankingData stageRankingData;
    public uint stageID;
    public string facebookID;
    public SpritePlay sprPicture;
    public AnimationPlay aniFrame;
    public bool bLoaded = false;
    public bool bFailed = false;
    public bool bScaleUP = false;
    public Vector2 vToScale;
    public bool bFriend = false;
    public GUIGlobalSpeech speech;
    enGUI_GLOBAL_SPEECH_POINT speechPoint;

    public WorldMapTopRankerPicture(uint stageID_, PlayObjectPanel panel)
    {
        stageID = stageID_;
        // The picture starts fully transparent and only becomes visible when ScaleUP runs.
        sprPicture = SpritePlay.CreateEntireImage(panel);
        sprPicture.SetColor(new Color(1, 1, 1, 0));
        sprPicture.SetScalePixel(50, 50);
        aniFrame = AnimationPlay.CreateAnimationPlay(sprPicture, BF2FilePath.UI + "PROFILE_PICTURE_FRAME.ANI", 1);
        // The frame is a child of the picture, so it is scaled by the inverse of the picture's
        // scale to keep its own size.
        aniFrame.SetScale(1f / sprPicture.GetScale().x, 1f / sprPicture.GetScale().y);

        // Stage ids not listed here keep whatever position and speech point they already had.
        switch (stageID)
        {

            case 301010010:
                sprPicture.SetPosition(584, 255);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010020:
                sprPicture.SetPosition(623, 505);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010030:
                sprPicture.SetPosition(900, 385);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN;
                break;
            case 301010040:
                sprPicture.SetPosition(338, 155);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010050:
                sprPicture.SetPosition(268, 477);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010060:
                sprPicture.SetPosition(98, 115);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010070:
                sprPicture.SetPosition(143, 275);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010080:
                sprPicture.SetPosition(520, 85);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN; ;
                break;
            case 301010090:
                sprPicture.SetPosition(775, 110);
                speechPoint = enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN;
                break;
        }

        // Asks for three entries, matching the three rows Result builds at most.
        UserStageRankingInfo.shared.RequestStageRankingData(stageID, false, 3, this);
    }

    public void Result(bool bFromServer, StageRankingData stageRankingData_)
    {
        stageRankingData = stageRankingData_;

        CyleDor.Ranking.Prilevik.Comm2Prilevik.UserRankingInfo[] arInfo;
        int nValidCnt = 0;
        // Counts friends with a positive score; entries with zero or less are not treated as
        // ranked.
        for (int i = 0; i < stageRankingData.friendRankInfo.Length; i++)
        {
            if (stageRankingData.friendRankInfo[i].m_score > 0) nValidCnt++;
        }

        // With no global ranks and no scored friend there is nothing to show, so bFailed is set
        // and no picture or bubble is made.
        if (stageRankingData.rankInfo.Length == 0 && nValidCnt == 0)
        {
            bFailed = true;
            return;
        }

        // Because && binds tighter than ||, the global list is used when no friend has a score,
        // when the friend list is empty, or when global ranks exist and the only scored friend
        // entry is the player's own in first place. For example, friends [self 1200, two at 0]
        // with global ranks present gives the global list; otherwise the friend list is used and
        // bFriend is set.
        if (nValidCnt == 0 || stageRankingData.friendRankInfo.Length == 0 ||stageRankingData.rankInfo.Length > 0 && nValidCnt == 1 && stageRankingData.friendRankInfo[0] == stageRankingData.friendMyInfo)
        {
            arInfo = stageRankingData.rankInfo;
            bFriend = false;
        }
        else
        {
            arInfo = stageRankingData.friendRankInfo;
            bFriend = true;
        }

        if (arInfo.Length == 0)
        {
            // An empty chosen list still sends a picture request, with "0" as the id.
            SEFacebook.shared.requestFacebookProfilePicture("0", this);
        }
        else
        {
            // m_param1 of the first entry is used as the profile id for the picture request.
            SEFacebook.shared.requestFacebookProfilePicture(arInfo[0].m_param1, this);
            if (bFriend)
            {
                // Frame animation 0 marks that the top entry is the player's own entry in
                // whichever list was chosen.
                if (stageRankingData.friendMyInfo != null && arInfo[0] == stageRankingData.friendMyInfo)
                {
                    aniFrame.SetAnimation(0);
                }
            }
            else
            {
                if (stageRankingData.myInfo != null && arInfo[0] == stageRankingData.myInfo)
                {
                    aniFrame.SetAnimation(0);
                }
            }
        }

        float maxSizeX = 0;
        List<GUIGlobalProfilePicture> aniPics = new List<GUIGlobalProfilePicture>();
        // Each row sits 30 units below the previous one, starting at y -42. The rank number is
        // right-aligned to its left, and the score, with group separators from the "n0" format, is
        // left-aligned to its right. maxSizeX keeps the widest row to size the bubble.
        for (int i = 0; i < 3 && i < arInfo.Length; i++)
        {
            GUIGlobalProfilePicture aniPic = GUIGlobalProfilePicture.Create(arInfo[i].m_param1, null, false, 27);
            aniPic.SetPosition(65, -42 + 30 * i);

            SETextMesh_Play rank = SETextMesh_Play.CreateTextMeshPlay(aniPic, 401050050);
            rank.SetPosition(-20, 0);
            rank.SetRightCenterAlignment();
            rank.textMesh.SetText((i + 1).ToString());

            SETextMesh_Play score = SETextMesh_Play.CreateTextMeshPlay(aniPic, 401050060);
            score.SetPosition(20, 0);
            score.SetLeftCenterAlignment();
            score.textMesh.SetText(arInfo[i].m_score.ToString("n0"));

            aniPics.Add(aniPic);
            aniPic.UpdateAnimationRecursively();

            maxSizeX = Mathf.Max(maxSizeX, aniPic.GetSize().x);
        }

        if (aniPics.Count > 0)
        {
            // The bubble is 24 units wider than the widest row. It is offset 30 units right of the
            // picture when its tail is LEFT_DOWN and 30 units left otherwise.
            speech = new GUIGlobalSpeech(maxSizeX + 24, 100);
            speech.Set(enGUI_GLOBAL_SPEECH_TYPE.NORMAL, speechPoint, 0.3f);
            if (speech.tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN)
                speech.SetPosition(sprPicture.GetPosition() + new Vector2(30, 0));
            else speech.SetPosition(sprPicture.GetPosition() + new Vector2(-30, 0));
            speech.TextMeshPlay.SetTable(speech.TextMeshPlay.GetTable());
            speech.TextMeshPlay.SetAlignment(TextAlignment.Center);
            speech.UpdateTRS();

            // Inserted into the picture's parent so the bubble lives in the same panel as the
            // picture.
            sprPicture.parentPlayObject.playObjectManager.InsertToLast(speech.GetPanel());

            for (int i = 0; i < aniPics.Count; i++)
            {
                speech.GetPanel().playObjectManager.InsertToLast(aniPics[i]);

                if (speech.tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN)
                {
                    Vector2 vPos = aniPics[i].GetPosition();
                    // With a right-hand tail, each row's x is mirrored inside the bubble as
                    // -maxSizeX + 63 - x; for example, maxSizeX 100 and x 65 give -102.
                    aniPics[i].SetPosition(new Vector2(-maxSizeX + 63 - vPos.x, vPos.y));
                }
            }
        }
    }

    public void FacebookProfilePictureLoaded(string id, Texture tex)
    {
        tex.filterMode = FilterMode.Bilinear;
        sprPicture.renderer.material.mainTexture = tex;
        // Scale is reapplied after the texture is swapped so the picture stays 50 by 50 pixels;
        // bLoaded then allows ScaleUP.
        sprPicture.SetScalePixel(50, 50);
        bLoaded = true;
    }

    /// <summary>
    /// Returns true only when it starts the reveal, which happens once per instance and only after
    /// the picture has loaded. The reveal is skipped while the stage has an entry in dicStageFloat
    /// whose max loop count is not 0.
    /// </summary>
    public bool ScaleUP()
    {
        if (!bLoaded)
            return false;

        if (bScaleUP)
            return false;

        BF2TableElementStage table = BF2Table.shared.GetElement_STAGE(stageID);
        if (WorldMapSelect.shared.dicStageFloat.ContainsKey(table) == false || WorldMapSelect.shared.dicStageFloat[table].GetMaxLoopCnt() == 0)
        {
            // The current 50-pixel scale is saved as the final size and the 60-pixel scale is
            // taken as the overshoot target. The picture is made opaque and grows from 0 to that
            // target in 0.1 s.
            vToScale = sprPicture.GetScale();
            sprPicture.SetScalePixel(60, 60);
            Vector2 vOriginalScale = sprPicture.GetScale();
            sprPicture.SetScale(0, 0);
            sprPicture.SetColor(new Color(1, 1, 1, 1));
            PlayObjectTransitionScale.CreateTransition(sprPicture, vOriginalScale, 0.1f, 0, PlayObjectTransitionEndDelegate_ScaleUpEnd);
            bScaleUP = true;

            SESoundManager.shared.PlayClip(enSoundType.ETC, (int)enETCSound.TOP_MEMBER);

            return true;
        }

        return false;
    }

    /// <summary>
    /// When the growth ends, a 0.033 s transition returns the picture to the scale saved in
    /// vToScale.
    /// </summary>
    public void PlayObjectTransitionEndDelegate_ScaleUpEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        PlayObjectTransitionScale.CreateTransition(sprPicture, vToScale, 0.033f, 0, PlayObjectTransitionEndDelegate_ScaleUpEnd);
    }
}
