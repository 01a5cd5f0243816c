/*
 * Shows a popup paper listing the notices from GLSLoader. Show reuses the object named
 * "GLSGameObject" if it exists, and otherwise creates it with this component, which triggers
 * Awake. Awake builds the panel, marks the last notice as read and saves it, then scales the panel
 * up from zero. The scroll list shows notices in reverse array order, so a tapped row index is
 * mapped back to the array as Length-1-row. Input handlers added in Start on the
 * GLS_MESSAGE_NOTICE layer are removed in OnDestroy.
 */
using UnityEngine;


public class GUIGLSMessagePaper : GUISystemMessagePaper
{
	public static GUIGLSMessagePaper Show( CloseDialog_End deleDialogEnd )
	{
		GameObject objGLSPaper = GameObject.Find("GLSGameObject");

		GUIGLSMessagePaper GUIMessagePaper = null;
		
		// When the object already exists, only the close callback is replaced and the existing
		// component is returned.
		if (objGLSPaper != null)
		{
			GUIMessagePaper = objGLSPaper.GetComponent<GUIGLSMessagePaper>();
			GUIMessagePaper.deleCloseDialog_End = deleDialogEnd;
			return GUIMessagePaper;
		}
		else
		{
			objGLSPaper = new GameObject("GLSGameObject");
			GUIMessagePaper = objGLSPaper.AddComponent<GUIGLSMessagePaper>();
			GUIMessagePaper.deleCloseDialog_End = deleDialogEnd;
			return GUIMessagePaper;
		}
	}
	
	protected override void Awake()
	{
		playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
		playObjectRootPanel.SetWorldPosition(BF2Screen.center);
		
		Init_UIs();
		OpenStartMessage();
		
		GLSNotice[] GLSNotices = GLSLoader.shared.GetNotices();
		
		// The last array entry is the row shown first in the list, so it counts as read as soon as
		// the paper opens.
		UserMessengerCommunity.shared.dicGLSReadData[GLSNotices[GLSNotices.Length-1].sn] = true;
		UserMessengerCommunity.shared.SaveToLocal();

		// change scale to 0
		playObjectRootPanel.SetScale(Vector2.zero);

		// reset animation
		playObjectRootPanel.UpdateAnimationRecursively();
		
		// scale
		PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, Vector2.one, 1.0f, -1000, deleOpenSystemMessagePaper);
		
		aniPopupElectra.SetAnimation((int)ANI_IDX.First);
	}

	void Start()
	{
		InputControl.shared.ADD_DelegateMethod((DelegateMethod_TouchBegin)this.touchBegin, null, null, (int)enINPUT_LAYER.GLS_MESSAGE_NOTICE);
		InputControl.shared.ADD_DelegateMethod_BackPressed(this.BackPressed, (int)enINPUT_LAYER.GLS_MESSAGE_NOTICE);
	}

	protected override void Init_ScrollSetting( PlayObjectBase parentBase )
	{
		listSystemMessageScroll = GUIScroll<GUISystemMessagePaperScrollContainer>.Create(parentBase, SCROLL_TYPE.VERTICAL, 182f,632f, 200f, 484f, 30f, 8, 15f, 0, Vector2.zero, new Vector2(960f, 200f), new Vector2(0f, 484f), new Vector2(960f, 156f));
		
		listSystemMessageScroll.SetDelegateMethod(this.deleProcessButtons, this.deleProcessScrollInButtons, null, null, null);
		
		GLSNotice[] GLSNotices = GLSLoader.shared.GetNotices();

		int iC = 0;
		// Walks the array backwards so the last notice gets row 0; with three notices, i = 2, 1, 0
		// become rows 0, 1, 2.
		for( int i = GLSNotices.Length - 1 ; i >= 0 ; --i )
		{
			GUISystemMessagePaperScrollContainer newContainer = new GUISystemMessagePaperScrollContainer(listSystemMessageScroll.listRootObjectPanel, GLSNotices[ i ].contents, GLSNotices[ i ].title, (long)0 ,450);
			listSystemMessageScroll.AddItem(newContainer , iC++ );
		}

		listSystemMessageScroll.CalculateScrollMinimumY();
		listSystemMessageScroll.RefreshScrollList();
	}

	public override void deleProcessScrollInButtons( BF2Touch touch )
	{
		int iChecked = listSystemMessageScroll.ActivateContainerMessage( touch.GetLTScreenPositionRate() ) ;
		
		if ( iChecked > -1 )
		{
			GLSNotice[] GLSNotices = GLSLoader.shared.GetNotices();

			// Reverses the row mapping from Init_ScrollSetting; with three notices, row 0 maps to
			// index 2.
			UserMessengerCommunity.shared.dicGLSReadData[ GLSNotices[ GLSNotices.Length - 1 - iChecked ].sn ] = true;

			UserMessengerCommunity.shared.SaveToLocal();
		}
	}

	protected override void OnDestroy()
	{
		listSystemMessageScroll.Destroy();
		// Drops the handlers registered in Start for this input layer.
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.GLS_MESSAGE_NOTICE);
		InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.GLS_MESSAGE_NOTICE);	
	}
}
