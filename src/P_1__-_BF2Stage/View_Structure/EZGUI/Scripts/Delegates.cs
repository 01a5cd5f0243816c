/*
 * Callback signatures shared by the UI and play-object code: value changes, keyboard commits, drag
 * and drop, pointer input, animation events and play end, transitions, fades, dialog buttons,
 * touch phases, purchases, rewards and back presses. The file also holds the drag-drop event kinds
 * and two radio group ids. Delegates that return bool let the callee hand a result back to whoever
 * invokes them.
 */
using UnityEngine;

public delegate void EZValueChangedDelegate( IUIObject obj );
public delegate void EZKeyboardCommitDelegate( IKeyFocusable control ) ;
public delegate void EZDragDropDelegate( EZDragDropParams parms );
/// <summary>
/// The pointer is taken by ref, so changes a handler makes to the POINTER_INFO reach the caller.
/// </summary>
public delegate void EZInputDelegate( ref POINTER_INFO ptr ) ;

public delegate void EventOccurDelegate( PlayObjectBase obj, AnimationEventBase eventBase );
public delegate void PlayEndDelegate( PlayObjectBase obj );
public delegate void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase );
public delegate void DelegateMethod_GlobalInput( enGLOBAL_INPUT_STATE state, string text );
public delegate bool DelegateMethod_Dialog_Btn();
public delegate bool DelegateMethod_Dialog_UseCoupon( int discountApplyResultPrice );
public delegate void CloseDialog_End();
public delegate void DelegateMethod_GLOBAL_DIALOG_HIDE_END();
public delegate void DelegateMethod_FadeInEnd();
public delegate void DelegateMethod_FadeOutEnd();
public delegate void DelegateMethod_FishingFontEnd();
/// <summary>
/// Touch begin returns a bool to its caller, unlike the move and end callbacks.
/// </summary>
public delegate bool DelegateMethod_TouchBegin( Vector2 vLTPos, BF2Touch touch );
public delegate void DelegateMethod_TouchMove( Vector2 vLTPos, BF2Touch touch );
public delegate void DelegateMethod_TouchEnd( Vector2 vLTPos, BF2Touch touch );
public delegate void InAppPurchaseCompleteDelegate( BF2TableElementEquip tableEquip );

public enum EZDragDropEvent { Begin, Update, DragEnter, DragExit, Cancelled, CancelDone, Dropped };
public delegate void DelegateMethod_Reward_End();

public enum RADIO_GROUP
{
	CART_ITEMCURSOR = 10001,
	INVEN_ITEMCURSOR = 10002,
	
}

public delegate bool DelegateMethod_BackPressed();
