/*
 * Shared base for the character tab icons: holds the tab sprite and the purchase flag. Clear
 * destroys the sprite and nulls it, so repeated calls do nothing.
 */
using UnityEngine;

public class GUIInventory_Char_Tab_Base
{
    ///////////////////////////////////////////////////////////////////////////
    //인밴토리 캐릭터 표시
    protected SpritePlay sprIcon;
    protected bool buyChar;     //Character를 구매 했는가?

    public GUIInventory_Char_Tab_Base()
    {        
    }

    protected void Clear()
    {
        if (this.sprIcon != null)
        {
            this.sprIcon.Destroy();
            this.sprIcon = null;
        }        
    }
}
