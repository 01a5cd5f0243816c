/*
 * Shows the player's coin balance as right-aligned text, with the coin icon placed just left of
 * the text. SetRefreshCoin rereads the balance and repositions the icon.
 */
using UnityEngine;

public class GUIInventory_FishCoin
{
    private SpritePlay sprIcon;
    private SETextMesh_Play txtFishCoin;

    public GUIInventory_FishCoin()
    {
        this.sprIcon        = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, (int)UI_INVEN_SPR_IDX.FISHCOIN);
        this.txtFishCoin    = SETextMesh_Play.CreateTextMeshPlay(GUIInventory.shared.GetPanel(), 405040070);
        this.txtFishCoin.SetRightCenterAlignment();

        this.txtFishCoin.SetPosition(324.0f, 204.0f);
        this.SetRefreshCoin();
    }
    
    //갱신
    public void SetRefreshCoin()
    {
        // "n0" adds group separators and drops decimals, so 12345 appears as 12,345 under an
        // English culture.
        this.txtFishCoin.textMesh.SetText( UserProfileInfo.shared.GetCoin().ToString("n0") );

        // The icon sits one text width plus 16 left of the text's anchor. For example, a width of
        // 60 places it at 324 − 76 = 248.
        float mesh_width = (float)this.txtFishCoin.GetSize().x + 16.0f;
        if ( null != this.sprIcon )
        {
            this.sprIcon.SetScale(1f);  // 스케일 초기화
            this.sprIcon.SetPosition( this.txtFishCoin.GetPosition().x - mesh_width, this.txtFishCoin.GetPosition().y);
        }
    }

    public void Clear()
    {
        if (this.sprIcon != null)
        {
            this.sprIcon.Destroy();
            this.sprIcon = null;
        }
    }
}
