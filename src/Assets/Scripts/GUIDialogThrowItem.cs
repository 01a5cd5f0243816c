/*
 * Shows a yes/no confirmation dialog with the icon of an equipment item, hosted on a temporary
 * GameObject that lives only as long as the dialog. Show creates the host and hands the callbacks
 * and item id to PrivateShow, which builds the GUIGlobalDialog and picks one of two message ids by
 * the profile's IsPaid flag. PrivateShow also registers HideDialog_End, so when the dialog
 * finishes hiding the host destroys itself.
 */
using UnityEngine;

public class GUIDialogThrowItem : MonoBehaviour
{
	SpritePlay                  sprThrowItem;
    GUIGlobalDialog             globalDialog;

	//----------------------------------------------------------------------------
	
	public static void Show( DelegateMethod_Dialog_Btn btnOK, DelegateMethod_Dialog_Btn btnNO, uint id )
	{
        // Each call builds a new host object, and PrivateShow runs at once on the freshly added
        // component.
        GameObject clsObj = new GameObject( "GUIDialogThrowItem" );
        GUIDialogThrowItem dlg = clsObj.AddComponent< GUIDialogThrowItem >();
		dlg.PrivateShow( btnOK, btnNO, id );
	}

	//----------------------------------------------------------------------------
	
    void PrivateShow( DelegateMethod_Dialog_Btn btnOK_, DelegateMethod_Dialog_Btn btnNO_, uint id_ )
	{
        GUIGlobalDialog globalDialog = GUIGlobalDialog.Create();
        globalDialog.AddButton( enGUI_GLOBAL_DIALOG_BTN.YES, btnOK_, 401010010 );
        globalDialog.AddButton( enGUI_GLOBAL_DIALOG_BTN.NO,  btnNO_, 401010020 );
		
        if (UserProfileInfo.shared.IsPaid)
        {
            globalDialog.Show( 405070050, 578.0f, 200.0f );
        }
        else
        {
            globalDialog.Show(405070055, 578.0f, 200.0f);
        }

        // The icon is placed at the panel origin, so the message text is moved to (0, -98) to keep
        // the two apart.
        globalDialog.text.SetPosition( 0, -98 );
		
		BF2TableElementEquip	evElement = BF2Table.shared.GetElement_EQUIP( id_ );

        // If the id has no equip entry, or the entry has no ItemInfo, the dialog still shows but
        // without an icon.
        if (evElement != null)
        {
            if (evElement.ItemInfo != null)
            {
                this.sprThrowItem = SpritePlay.CreateSpritePlay(globalDialog.panel, evElement.ItemInfo.IconPath, evElement.ItemInfo.IconIndex);
                this.sprThrowItem.SetPosition(0, 0);
            }
        }

        // The panel starts at zero scale, and the animation tree is refreshed at once so its state
        // reflects that scale.
        globalDialog.panel.SetScale(0.0f);
        globalDialog.panel.UpdateAnimationRecursively();

        // Without this hook the host GameObject would stay alive after the dialog closes.
        globalDialog.deleHide_End = HideDialog_End;

        this.globalDialog = globalDialog;
	}

	//----------------------------------------------------------------------------

    void HideDialog_End()
    {
        DestroyImmediate(this.gameObject);
    }

	//----------------------------------------------------------------------------
	
	void OnDestroy()
	{
		// Only the reference is dropped; the dialog object itself is not destroyed here.
		globalDialog = null;
	}

	//----------------------------------------------------------------------------
}
