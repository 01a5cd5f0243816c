/*
 * Builds a dialog button from the popup-window sprite sheet, with the frame chosen by the style
 * enum and a centered text mesh on top. The shorter overload reads the label from the string table
 * by tableID.
 */
using UnityEngine;

public class GUIHelperClass {
	
	public static SpritePlay CreateButton( PlayObjectBase parent, enGUI_GLOBAL_DIALOG_BTN btnStyle, uint tableID )
	{ 
		return CreateButton( parent, btnStyle, tableID, BF2Table.shared.GetElement_STRING(tableID).GetString() ); 
	} 
	
	public static SpritePlay CreateButton( PlayObjectBase parent, enGUI_GLOBAL_DIALOG_BTN btnStyle, uint tableID, string textContent )
	{ 
		
		SpritePlay sprBtn = SpritePlay.CreateSpritePlay( parent, BF2FilePath.HUD+"UI_POPUP_WINDOW.ISP", (int)btnStyle );
		
		SETextMesh_Play textMesh = SETextMesh_Play.CreateTextMeshPlay(sprBtn, 0);
		// The table entry's settings are applied first, and then the text passed in is set as the
		// label.
		textMesh.textMesh.SetTable_PropertyOnly( tableID );
		textMesh.textMesh.SetText( textContent );
		textMesh.SetCenterAlignment();
		
		return sprBtn;	
	} 
}
