/*
 * Shows a grid of national flags in a global dialog and reports the one tapped. Open stores the
 * callback in a static field and adds this component to a new GameObject, so Awake runs at once,
 * sizes the dialog to fit the grid and places one sprite per flag. The dialog's touch and back-key
 * intercept delegates are pointed at this component. A tap on a flag hides the dialog, plays a
 * click and passes the flag's index to the callback as an enNATIONAL_FLAG; the back key only hides
 * the dialog. Because the callback is static, a second Open replaces the callback of the first.
 */
using System;
using UnityEngine;

public class GUIUserCountry_Dialog : MonoBehaviour
{
    //==================================================================
    // register
    private GUIGlobalDialog dialog = null;
    //==================================================================
    private static System.Action<enNATIONAL_FLAG> actionSelect = null;
    //==================================================================
    private SpritePlay[] sprNationalFlags = null;
    //==================================================================

    //==================================================================
    // Open
    public static GUIUserCountry_Dialog Open(System.Action<enNATIONAL_FLAG> actionSelect_)
    {
        // Stored before AddComponent, because Awake runs inside that call and the callback must
        // already be in place when touch handling is wired up.
        actionSelect = actionSelect_;

        //==================================================================
        GameObject newObj = new GameObject("GUIUserCountry_Dialog");
        return newObj.AddComponent<GUIUserCountry_Dialog>();
        //==================================================================
    }
    //==================================================================

    //==================================================================
    // Awake
    private void Awake()
    {
        //==================================================================
        // Init
        sprNationalFlags = new SpritePlay[45];
        //==================================================================

        //==================================================================
        // Layout
        float fBoundary = 10.0f;
        float fWidth = 60.0f;
        float fHeight = 60.0f;
        int widthCount = 9;
        // Ceiling division: 45 flags at 9 per row gives 5 rows; 46 would give 5 plus 1 for the
        // remainder, 6 rows.
        int heightCount = sprNationalFlags.Length / widthCount;
        if (sprNationalFlags.Length % widthCount != 0) heightCount++;
        //==================================================================

        //==================================================================
        // 창생성
        dialog = GUIGlobalDialog.Create();
        // With 9 columns and 5 rows of 60 units plus a 10-unit margin each side, the dialog is 560
        // by 320.
        float fDialogWidth = (float)widthCount * fWidth + fBoundary * 2;
        float fDialogHeight = (float)heightCount * fHeight + fBoundary * 2;
        dialog.Show(0u, string.Empty, fDialogWidth, fDialogHeight);
        //==================================================================

        float fWidthStart = -fDialogWidth / 2.0f + fBoundary + 26.0f;
        float fHeightStart = -fDialogHeight / 2.0f + fBoundary + 25.0f;

        //==================================================================
        // 국기

        for (int i = 0; i < sprNationalFlags.Length; i++)
        {
            // Row-major grid: flag 10 is column 1, row 1, at x -244+60 = -184 and y -125+60 = -65.
            float fPosX = fWidthStart + (i % widthCount) * fWidth;
            float fPosY = fHeightStart + (i / widthCount) * fHeight;
            // The frame index equals the flag index, so sprite frame i is the image for enum value
            // i.
            sprNationalFlags[i] = SpritePlay.CreateSpritePlay(dialog.panel, BF2FilePath.UI + "UI_NATIONAL_FLAG.ISP", i);
            sprNationalFlags[i].SetPosition(fPosX, fPosY);
        }
        //==================================================================

        dialog.deleBeginMethod_Intercept = TouchBegin;
        dialog.deleBackPressedMethod_Intercept = BackPressed;
    }
    //==================================================================

    //==================================================================
    // BackPressed
    // InputControl에서 백키가 눌러졌을 떄 리턴값이 true인 모니터에 메시지가 전당된다.
    private bool BackPressed()
    {
        dialog.Hide();

        //==================================================================
        // Sound
        BF2Sound.PlayButtonPush();
        //==================================================================

        return true;
    }
    //==================================================================

    //==================================================================
    // TouchBegin
    private bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        for (int i = 0; i < sprNationalFlags.Length; i++)
        {
            if (sprNationalFlags[i].checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
            {
                // The dialog is hidden before the callback runs, and the loop stops at the first
                // flag hit.
                dialog.Hide();

                //==================================================================
                // Sound
                BF2Sound.PlayButtonPush();
                //==================================================================

                actionSelect((enNATIONAL_FLAG)i);
                break;
            }
        }

        // Returns true even when no flag was hit, so the dialog takes every touch while it is
        // open.
        return true;
    }
    //==================================================================
}
