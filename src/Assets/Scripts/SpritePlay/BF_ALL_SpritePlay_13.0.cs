/*
 * Drives the sprite-play scene graph and its timed tweens on Unity's fixed step. A root or
 * single-render object copies its local matrix and colour into its animated ones and then asks its
 * manager to play its children. When its camera renders, it asks the same manager to draw them.
 * Transition objects register with one shared manager when they are set up; each fixed step it
 * advances them and drops the ones that report they are done. Shared unit-quad and line meshes
 * give the drawing code geometry to use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class PlayObjectRootGUI : PlayObjectBase, IPlayObjectManager
{
	/// <summary>
	/// Holds whichever instance was `shared` before the latest Awake, so code can get back to the
	/// earlier root after a new one takes over.
	/// </summary>
	public static PlayObjectRootGUI	prevShared = null;
	public static PlayObjectRootGUI	shared = null;
	protected override void Awake()
	{
		base.Awake();

		prevShared = shared;
		shared = this;
		
		// Outside scenes whose name contains "Test", the component disables itself, so Unity stops
		// calling its FixedUpdate.
		if( Application.loadedLevelName.Contains( "Test" ) == false )
		{
			enabled = false;	// TEST SCENE이 아닐때는 이뉴얼 해제. //.
			
		}
	}
	
	
	#region PlayEndDelegate

	/// <summary>
	/// Holds pending end callbacks keyed by object, so each object has at most one entry. They run
	/// and are cleared at the start of the root's next FixedUpdate. A callback must not add to this
	/// dictionary while it runs, because the dictionary is being enumerated.
	/// </summary>
	public static Dictionary<PlayObjectBase, PlayEndDelegate> dicPlayEndDelegate = new Dictionary<PlayObjectBase, PlayEndDelegate>();

	#endregion

	/// <summary>
	/// Goes through the static `shared`, so it needs a root whose Awake has already run.
	/// </summary>
	public static void PlayObjectInsert( int layer, IPlayObjectManager playObject )
	{
		shared.playObjectManager.Insert( layer, playObject );
	}


	#region interface IPlayObjectManager

	private void	Start()
	{
	}

	public void		FixedPlay() {}
	public void FixedUpdate()
	{
		// Queued end callbacks fire before this step's animation. An object whose play ended last
		// step is therefore handled before its siblings play again.
		foreach( KeyValuePair<PlayObjectBase, PlayEndDelegate> pair in dicPlayEndDelegate )
		{
			pair.Value( pair.Key );
		}
		dicPlayEndDelegate.Clear();
		
		// The root has no parent, so its animated matrix and colour are just its local ones. They
		// must be set before the children play so they can build on them.
		aniMatrix	= localMatrix;
		aniColor	= localColor;
 		playObjectManager.FixedPlay();
 		
		if( SESoundManager.shared != null )	SESoundManager.shared.FixedPlay();	// BGM, VOICE, SE 재생을 위해. //.
	}
	void OnRenderObject()
	{
		// Draws only for the zoom camera. It builds the view-projection matrix as GPU projection
		// times world-to-camera, with `false` meaning no render-texture flip. It stores the result
		// in the static `PlayObjectRoot.matVP`, which the children's draw calls read during the
		// same render.
		if( Camera.current == FloatZoomCamera.shared.camera )
		{
			Matrix4x4	mat_gp	= GL.GetGPUProjectionMatrix( Camera.current.projectionMatrix, false );
			Matrix4x4	mat_w2c	= Camera.current.worldToCameraMatrix;
			
			PlayObjectRoot.matVP = mat_gp * mat_w2c;

			playObjectManager.OnRenderObject();
		}
	}

	public GameObject			GetGameObject() { return gameObject; }
	public PlayObjectManager	GetPlayObjectManager() { return playObjectManager; }
	public void					SetLayerInManager( int nLayer ) { nLayerInManager = nLayer; }
	public int					GetLayerInManager() { return nLayerInManager; }
	public override enPlayObjectType	GetPlayObjectType() { return enPlayObjectType.ROOT; }
	public void					Destroy() { GetPlayObjectManager().DestroyAllObject( true ); }
	#endregion
}

/// <summary>
/// Same play flow as the GUI root, without the end-callback queue or the sound step, and drawn for
/// the main camera.
/// </summary>
public class PlayObjectSingleRender : PlayObjectBase, IPlayObjectManager
{
	protected override void Awake()
	{
		base.Awake();
	}
	public void		FixedPlay() {}
	/// <summary>
	/// Sets the animated state from the local state, then plays the children, so each child sees
	/// this step's parent values.
	/// </summary>
	public void FixedUpdate()
	{
		aniMatrix	= localMatrix;
		aniColor	= localColor;
 		playObjectManager.FixedPlay();
	}
	void OnRenderObject()
	{
		// SingleRender는 Main Camera에서만 늘 Visible이어야 함..왜냐하면,//.
		// 랜더 호출이 늘 발생하기 때문에 Draw Matrix를 Update시에 일단 셋하고
		// OnRenderObject에서는 주는 Shared Matrix로 뿌려주기 때문에,
		// Main에서 Multi Render를 걸면 제대로 출력이 안되므로, Main에서만 보이도록
		// Main인지 체크해줘야 한다...막 뿌리는게 가능한 엔진이 유니티 체계인데,
		// Draw Matrix를 밖에서 이용하는게 문제가 된다...yy.mm.dd
		if( Camera.current == Camera.main )
		{
			playObjectManager.OnRenderObject();
		}
	}

	public GameObject			GetGameObject() { return gameObject; }
	public PlayObjectManager	GetPlayObjectManager() { return playObjectManager; }
	public void					SetLayerInManager( int nLayer ) { nLayerInManager = nLayer; }
	public int					GetLayerInManager() { return nLayerInManager; }
	public override enPlayObjectType	GetPlayObjectType() { return enPlayObjectType.ROOT; }
	public void					Destroy() { GetPlayObjectManager().DestroyAllObject( true ); }
}



/// <summary>
/// Shared state for one tween on one object. `FixedUpdate` returns true to stay registered and
/// false to be removed by the manager. The base version returns false, so a bare base is removed
/// the first step its delay allows.
/// </summary>
public class PlayObjectTransitionBase
{
	/// <summary>
	/// Callback fired once when the tween reaches its target; subclasses clear it before calling
	/// it.
	/// </summary>
	protected internal	PlayObjectTransitionEndDelegate	delegateEnd;
	protected internal	PlayObjectBase	playObjectBase;
	protected			float		fTime;					// 전체 시간.
	protected			int			iTweenLevel	= 0;		// Tween Level (0~4).
	/// <summary>
	/// Seconds left before the manager starts stepping this tween. The manager counts it down.
	/// </summary>
	protected internal	float		fDelay		= 0f;		// 연기 타임.
	
	/// <summary>
	/// Tracks how much of the tween is left. `FixedUpdate` reads it as `1 - GetfTotalLength()` to
	/// get the blend factor.
	/// </summary>
	protected			SmoothSpeed	smoothSpeed	= new SmoothSpeed();

	public virtual bool FixedUpdate() { return false; }

	public void SetDelegate( PlayObjectTransitionEndDelegate delegateEnd_ ) { delegateEnd = delegateEnd_; }
}

public class PlayObjectTransitionColor : PlayObjectTransitionBase
{
	/// <summary>
	/// Colour the target is eased toward.
	/// </summary>
	private	Color		vToColor;
	public PlayObjectTransitionColor( PlayObjectBase playObjectBase_ )
	{
		playObjectBase	= playObjectBase_;
	}
	public void SetTransition(	Color					vToColor_,
								float					fTime_,
								int						iTweenLevel_,
								PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		// Durations under 0.1 s are raised to 0.1 s, so the step count below is never less than 1.
		if( fTime_ < 0.1f ) fTime_ = 0.1f;

		vToColor	= vToColor_;
		fTime		= fTime_;
		iTweenLevel	= iTweenLevel_;
		delegateEnd	= delegateEnd_;

		// The first argument is the number of fixed steps the duration spans, plus one. With a
		// 0.02 s fixed step, a 1 s tween gives (int)50 + 1 = 51. Adding itself to the shared
		// manager here means the manager must already exist.
		smoothSpeed.SetSmooth( (int)(fTime_ / Time.fixedDeltaTime) + 1, 1f, iTweenLevel );
		
		PlayObjectTransitionManager.shared.AddTransition( this );
	}

	public static PlayObjectTransitionColor CreateTransitionFadeDark(	PlayObjectBase			playObjectBase_,
																		float					fTime_,
																		PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		// The current colour is taken as the start. Only its RGB is forced to black below, so
		// alpha stays as it was.
		Color	vFrColor_		= playObjectBase_.GetColor();

		playObjectBase_.SetColor( vFrColor_ );
		
		vFrColor_.r	= 0f;
		vFrColor_.g	= 0f;
		vFrColor_.b	= 0f;

		return CreateTransition( playObjectBase_, vFrColor_, fTime_, 0, delegateEnd_ );
	}
	public static PlayObjectTransitionColor CreateTransitionFadeWhite(	PlayObjectBase			playObjectBase_,
																		float					fTime_,
																		PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		// Same as the dark fade, but RGB heads to white and alpha is kept.
		Color	vFrColor_		= playObjectBase_.GetColor();

		playObjectBase_.SetColor( vFrColor_ );
		
		vFrColor_.r	= 1f;
		vFrColor_.g	= 1f;
		vFrColor_.b	= 1f;

		return CreateTransition( playObjectBase_, vFrColor_, fTime_, 0, delegateEnd_ );
	}

	public static PlayObjectTransitionColor CreateTransitionFadeIn(		PlayObjectBase			playObjectBase_,
																		float					fTime_,
																		PlayObjectTransitionEndDelegate	delegateEnd_ = null )
	{
		// Sets the object fully transparent at once, then tweens alpha to 1 while keeping its RGB.
		Color	vFrColor_		= playObjectBase_.GetColor();
		vFrColor_.a	= 0f;

		playObjectBase_.SetColor( vFrColor_ );
		
		// 완전투명에서 불투명으로 처리.//.
		vFrColor_.a	= 1f;

		return CreateTransition( playObjectBase_, vFrColor_, fTime_, 0, delegateEnd_ );
	}
	public static PlayObjectTransitionColor CreateTransitionFadeOut(	PlayObjectBase			playObjectBase_,
																		float					fTime_,
																		PlayObjectTransitionEndDelegate	delegateEnd_ = null )
	{
		// Sets alpha to 1 at once, then tweens it to 0.
		Color	vFrColor_		= playObjectBase_.GetColor();
		vFrColor_.a	= 1f;

		playObjectBase_.SetColor( vFrColor_ );
		
		// 반투명으로 처리.//.
		vFrColor_.a	= 0f;

		return CreateTransition( playObjectBase_, vFrColor_, fTime_, 0, delegateEnd_ );
	}

	public static PlayObjectTransitionColor CreateTransition(	PlayObjectBase			playObjectBase_,
																Color					vToColor_,
																float					fTime_ )
	{
		return CreateTransition( playObjectBase_, vToColor_, fTime_, 0, null );
	}
	public static PlayObjectTransitionColor CreateTransition(	PlayObjectBase			playObjectBase_,
																Color					vToColor_,
																float					fTime_,
																int						iTweenLevel )
	{
		return CreateTransition( playObjectBase_, vToColor_, fTime_, iTweenLevel, null );
	}
	/// <summary>
	/// Every creator ends here. Building the tween also registers it, so the returned object is
	/// already running.
	/// </summary>
	public static PlayObjectTransitionColor CreateTransition(	PlayObjectBase			playObjectBase_,
																Color					vToColor_,
																float					fTime_,
																int						iTweenLevel,
																PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		PlayObjectTransitionColor transition	= new PlayObjectTransitionColor( playObjectBase_ );
		
		transition.SetTransition( vToColor_, fTime_, iTweenLevel, delegateEnd_ );
		
		return transition;
	}

	public override bool FixedUpdate()
	{
		// When nothing is left, it returns true without touching the object.
		if( smoothSpeed.GetfTotalLength() != 0f )
		{
			smoothSpeed.Play();
			
			float	fBlend	= 1f - smoothSpeed.GetfTotalLength();
			
			// Each step lerps from the object's current colour, not from the starting one, so the
			// moves build on each other. Once the blend reaches exactly 1, the colour lands on the
			// target.
			playObjectBase.SetColor( Color.Lerp( playObjectBase.GetColor(), vToColor, fBlend ) );
			
			if( fBlend == 1f )
			{
				if( delegateEnd != null )
				{
					// The callback is copied and the field cleared before the call, so it runs
					// once even if it starts or removes tweens.
					PlayObjectTransitionEndDelegate	delegateEnd_	= delegateEnd;
					delegateEnd		= null;
					delegateEnd_( enPLAYOBJECT_TRANSITION.COLOR, playObjectBase );
				}
				// Returning false tells the manager to unlink this node.
				return	false;
			}
		}
		return true;
	}
}

/// <summary>
/// Tweens the object's world position with the same stepping as the colour tween.
/// </summary>
public class PlayObjectTransitionWorldPosition : PlayObjectTransitionBase
{
	private	Vector2		vToPos;
	public PlayObjectTransitionWorldPosition( PlayObjectBase playObjectBase_ )
	{
		playObjectBase	= playObjectBase_;
	}
	public void SetTransition(	Vector2					vToPos_,
								float					fTime_,
								int						iTweenLevel_,
								PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		if( fTime_ < 0.1f ) fTime_ = 0.1f;

		vToPos		= vToPos_;
		fTime		= fTime_;
		iTweenLevel	= iTweenLevel_;
		delegateEnd	= delegateEnd_;

		smoothSpeed.SetSmooth( (int)(fTime_ / Time.fixedDeltaTime) + 1, 1f, iTweenLevel );
		
		PlayObjectTransitionManager.shared.AddTransition( this );
	}

	public static PlayObjectTransitionWorldPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																		Vector2					vToPos_,
																		float					fTime_ )
	{
		return CreateTransition( playObjectBase_, vToPos_, fTime_, 0, null );
	}
	public static PlayObjectTransitionWorldPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																		Vector2					vToPos_,
																		float					fTime_,
																		int						iTweenLevel )
	{
		return CreateTransition( playObjectBase_, vToPos_, fTime_, iTweenLevel, null );
	}
	public static PlayObjectTransitionWorldPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																		Vector2					vToPos_,
																		float					fTime_,
																		int						iTweenLevel,
																		PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		PlayObjectTransitionWorldPosition transition	= new PlayObjectTransitionWorldPosition( playObjectBase_ );
		
		transition.SetTransition( vToPos_, fTime_, iTweenLevel, delegateEnd_ );
		
		return transition;
	}

	public override bool FixedUpdate()
	{
		if( smoothSpeed.GetfTotalLength() != 0f )
		{
			smoothSpeed.Play();
			
			float	fBlend	= 1f - smoothSpeed.GetfTotalLength();
			
			// Reads and writes world position, so the parent's transform is included in the start
			// point.
			playObjectBase.SetWorldPosition( Vector2.Lerp( playObjectBase.GetWorldPosition(), vToPos, fBlend ) );
			
			if( fBlend == 1f )
			{
				if( delegateEnd != null )
				{
					PlayObjectTransitionEndDelegate	delegateEnd_	= delegateEnd;
					delegateEnd		= null;
					delegateEnd_( enPLAYOBJECT_TRANSITION.POSITION, playObjectBase );
				}
				return	false;
			}
		}
		return true;
	}
}

/// <summary>
/// Tweens the position set through SetPosition/GetPosition, in contrast to the world-position tween
/// above.
/// </summary>
public class PlayObjectTransitionPosition : PlayObjectTransitionBase
{
	private	Vector2		vToPos;
	public PlayObjectTransitionPosition( PlayObjectBase playObjectBase_ )
	{
		playObjectBase	= playObjectBase_;
	}
	public void SetTransition(	Vector2					vToPos_,
								float					fTime_,
								int						iTweenLevel_,
								PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		if( fTime_ < 0.1f ) fTime_ = 0.1f;

		vToPos		= vToPos_;
		fTime		= fTime_;
		iTweenLevel	= iTweenLevel_;
		delegateEnd	= delegateEnd_;

		smoothSpeed.SetSmooth( (int)(fTime_ / Time.fixedDeltaTime) + 1, 1f, iTweenLevel );
		
		PlayObjectTransitionManager.shared.AddTransition( this );
	}

	public static PlayObjectTransitionPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																	Vector2					vToPos_,
																	float					fTime_ )
	{
		return CreateTransition( playObjectBase_, vToPos_, fTime_, 0, null );
	}
	public static PlayObjectTransitionPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																	Vector2					vToPos_,
																	float					fTime_,
																	int						iTweenLevel )
	{
		return CreateTransition( playObjectBase_, vToPos_, fTime_, iTweenLevel, null );
	}
	public static PlayObjectTransitionPosition CreateTransition(	PlayObjectBase			playObjectBase_,
																	Vector2					vToPos_,
																	float					fTime_,
																	int						iTweenLevel,
																	PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		PlayObjectTransitionPosition transition	= new PlayObjectTransitionPosition( playObjectBase_ );
		
		transition.SetTransition( vToPos_, fTime_, iTweenLevel, delegateEnd_ );
		
		return transition;
	}

	public override bool FixedUpdate()
	{
		if( smoothSpeed.GetfTotalLength() != 0f )
		{
			smoothSpeed.Play();
			
			float	fBlend	= 1f - smoothSpeed.GetfTotalLength();
			
			// Each step lerps from the current position toward the target, and reaches the target
			// when the blend is exactly 1.
			playObjectBase.SetPosition( Vector2.Lerp( playObjectBase.GetPosition(), vToPos, fBlend ) );
			
			if( fBlend == 1f )
			{
				if( delegateEnd != null )
				{
					PlayObjectTransitionEndDelegate	delegateEnd_	= delegateEnd;
					delegateEnd		= null;
					delegateEnd_( enPLAYOBJECT_TRANSITION.POSITION, playObjectBase );
				}
				return	false;
			}
		}
		return true;
	}
}

/// <summary>
/// Tweens the object's 2-D scale in the same way.
/// </summary>
public class PlayObjectTransitionScale : PlayObjectTransitionBase
{
	private	Vector2		vToScale;
	public PlayObjectTransitionScale( PlayObjectBase	playObjectBase_ )
	{
		playObjectBase = playObjectBase_;
	}
	public void SetTransition(	Vector2					vToScale_,
								float					fTime_,
								int						iTweenLevel_,
								PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		if( fTime_ < 0.1f ) fTime_ = 0.1f;

		vToScale	= vToScale_;
		fTime		= fTime_;
		iTweenLevel	= iTweenLevel_;
		delegateEnd	= delegateEnd_;

		smoothSpeed.SetSmooth( (int)(fTime_ / Time.fixedDeltaTime) + 1, 1f, iTweenLevel );
		
		PlayObjectTransitionManager.shared.AddTransition( this );
	}

	public static PlayObjectTransitionScale CreateTransition(	PlayObjectBase			playObjectBase_,
																Vector2					vToScale_,
																float					fTime_ )
	{
		return CreateTransition( playObjectBase_, vToScale_, fTime_, 0, null );
	}
	public static PlayObjectTransitionScale CreateTransition(	PlayObjectBase			playObjectBase_,
																Vector2					vToScale_,
																float					fTime_,
																int						iTweenLevel )
	{
		return CreateTransition( playObjectBase_, vToScale_, fTime_, iTweenLevel, null );
	}
	public static PlayObjectTransitionScale CreateTransition(	PlayObjectBase			playObjectBase_,
																Vector2					vToScale_,
																float					fTime_,
																int						iTweenLevel,
																PlayObjectTransitionEndDelegate	delegateEnd_ )
	{
		PlayObjectTransitionScale transition	= new PlayObjectTransitionScale( playObjectBase_ );
		
		transition.SetTransition( vToScale_, fTime_, iTweenLevel, delegateEnd_ );
		
		return transition;
	}

	public override bool FixedUpdate()
	{
		if( smoothSpeed.GetfTotalLength() != 0f )
		{
			smoothSpeed.Play();
			
			float	fBlend	= 1f - smoothSpeed.GetfTotalLength();

			// Each step lerps from the current scale, so the change is biggest early and ends on
			// the target when the blend is 1.
			playObjectBase.SetScale( Vector2.Lerp( playObjectBase.GetScale(), vToScale, fBlend ) );
			
			if( fBlend == 1f )
			{
				if( delegateEnd != null )
				{
					PlayObjectTransitionEndDelegate	delegateEnd_	= delegateEnd;
					delegateEnd		= null;
					delegateEnd_( enPLAYOBJECT_TRANSITION.POSITION, playObjectBase );
				}
				return	false;
			}
		}
		return true;
	}
}




/// <summary>
/// Holds the one list of live tweens and steps them in the order they were added. It survives scene
/// loads, so tweens keep running across scenes.
/// </summary>
public class PlayObjectTransitionManager : MonoBehaviour
{
	public static PlayObjectTransitionManager	shared = null;

	private			LinkedList<PlayObjectTransitionBase>	LListTransition = new LinkedList<PlayObjectTransitionBase>();

	/// <summary>
	/// The node the running loop will visit next. It is kept as a field so `Remove`, called from
	/// inside a tween's callback, can move it past a node it unlinks.
	/// </summary>
	private LinkedListNode<PlayObjectTransitionBase>		Next_ForFixedUpdate;

	void Awake()
	{
		shared = this;
		DontDestroyOnLoad( gameObject );
	}
	public void FixedUpdate()
	{
		LinkedListNode<PlayObjectTransitionBase>	node;
		for( node = LListTransition.First; node != null; node = Next_ForFixedUpdate )
		{
			// The next node is taken before the tween runs, because the tween's callback may
			// remove nodes or add new ones at the end.
			Next_ForFixedUpdate	= node.Next;

			if( node.Value.fDelay > 0f )
			{
				// Unity returns the fixed step for Time.deltaTime inside FixedUpdate. If the delay
				// drops to zero or below here, the tween runs in this same step.
				node.Value.fDelay	-= Time.deltaTime;
			}

			if( node.Value.fDelay <= 0f )
			{
				if( node.Value.FixedUpdate() == false )
				{
					// A callback may already have unlinked this node through `Remove`. A removed
					// node has no list, and removing it again would throw.
					if( node.List != null )	// 꼼수 on. //.
					{
						LListTransition.Remove( node );
					}
				}
			}
		}
	}
	
	public void AddTransition( PlayObjectTransitionBase transition )
	{
		// New tweens go on the end. If the loop is running, they are still visited in this step
		// once the loop reaches them.
		LListTransition.AddLast( transition );
	}

	/// <summary>
	/// Linear scan that returns true if any live tween, delayed or not, targets the object.
	/// </summary>
	public bool IsContain( PlayObjectBase playObjectBase )
	{
		LinkedListNode<PlayObjectTransitionBase>	next;
		for( LinkedListNode<PlayObjectTransitionBase> node = LListTransition.First;
			node != null;
			node		= next )
		{
			next	= node.Next;
			
			if( node.Value.playObjectBase == playObjectBase )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes every tween on the object. End callbacks do not fire.
	/// </summary>
	public void Remove( PlayObjectBase playObjectBase )
	{
		if( LListTransition.Count == 0 ) return;

		LinkedListNode<PlayObjectTransitionBase>	next;
		for( LinkedListNode<PlayObjectTransitionBase> node = LListTransition.First;
			node != null;
			node		= next )
		{
			next	= node.Next;
			
			if( node.Value.playObjectBase == playObjectBase )
			{
				// If the loop's next node is being removed, the saved pointer moves to the node
				// after it, so the loop does not go on from a detached node.
				if( Next_ForFixedUpdate == node )	// 꼼수 on. //.
				{
					Next_ForFixedUpdate	= Next_ForFixedUpdate.Next;
				}
				LListTransition.Remove( node );
			}
		}
	}

	public void ClearAll()
	{
		LListTransition.Clear();
	}

	void OnDestroy()
	{
		LListTransition.Clear();
	}
}














/// <summary>
/// Builds the unit quad shared by sprite drawing. It spans -0.5 to 0.5 on X and Y at z = 0 and
/// survives scene loads.
/// </summary>
public class CreateSharedMesh : MonoBehaviour
{
	public static	CreateSharedMesh	shared = null;

	/// <summary>
	/// Holds the same four corners as `v3Ver`, for rect maths without a mesh.
	/// </summary>
	public OrientedRect	orcSharedMeshVertex	= new OrientedRect();
	public	Vector3[]	v3Ver				= new Vector3[4];
	public	Vector2[]	v2UV				= new Vector2[4];
	public	int[]		nTri				= new int[6];

	/// <summary>
	/// Each call makes a new mesh from the current arrays, so it needs Awake to have filled them
	/// first.
	/// </summary>
	public Mesh CreateMesh()
	{
		Mesh mesh		= new Mesh();
		mesh.name		= "SpritePlay_Mesh";
		mesh.vertices	= v3Ver;
		mesh.uv			= v2UV;
		mesh.triangles	= nTri;
		return mesh;
	}
	void Awake()
	{
		DontDestroyOnLoad( gameObject );	// 씬 넘어가도 항상 유효하도록!!
		shared	= this;
		
		// The arrays from the field initialisers are replaced here, so any arrays set earlier are
		// lost.
		v3Ver		= new Vector3[4];
		v2UV		= new Vector2[4];
		nTri		= new int[6];
		
		orcSharedMeshVertex.p[0]= v3Ver[0]	= new Vector3(  0.5f,  0.5f, 0f );
		orcSharedMeshVertex.p[1]= v3Ver[1]	= new Vector3( -0.5f,  0.5f, 0f );
		orcSharedMeshVertex.p[2]= v3Ver[2]	= new Vector3(  0.5f, -0.5f, 0f );
		orcSharedMeshVertex.p[3]= v3Ver[3]	= new Vector3( -0.5f, -0.5f, 0f );
		
		// The top corners (y = 0.5) get v = 0 and the bottom ones v = 1, so the texture is mapped
		// upside down compared with Unity's bottom-up V. For example, corner 0 at (0.5, 0.5)
		// samples (1, 0).
		v2UV[0]		= new Vector2( 1f, 0f );
		v2UV[1]		= new Vector2( 0f, 0f );
		v2UV[2]		= new Vector2( 1f, 1f );
		v2UV[3]		= new Vector2( 0f, 1f );

		// Two triangles, 0-1-2 and 2-1-3, share the 1–2 diagonal and have the same winding, so
		// together they cover the quad once.
		nTri[0]		= 0;
		nTri[1]		= 1;
		nTri[2]		= 2;
		nTri[3]		= 2;
		nTri[4]		= 1;
		nTri[5]		= 3;
	}

	void OnDestroy()
	{
		shared = null;
	}
}

/// <summary>
/// Same quad and UVs as the shared mesh, but with every vertex at z = -90 and no rect copy.
/// </summary>
public class CreateSharedMesh_Mask : MonoBehaviour
{
	public static	CreateSharedMesh_Mask	shared = null;

	public	Vector3[]	v3Ver		= new Vector3[4];
	public	Vector2[]	v2UV		= new Vector2[4];
	public	int[]		nTri		= new int[6];

	public Mesh CreateMesh()
	{
		Mesh mesh		= new Mesh();
		mesh.name		= "SpritePlay_Mesh_Mask";
		mesh.vertices	= v3Ver;
		mesh.uv			= v2UV;
		mesh.triangles	= nTri;
		return mesh;
	}
	void Awake()
	{
		DontDestroyOnLoad( gameObject );	// 씬 넘어가도 항상 유효하도록!!
		shared	= this;
		
		v3Ver		= new Vector3[4];
		v2UV		= new Vector2[4];
		nTri		= new int[6];
		
		v3Ver[0]	= new Vector3(  0.5f,  0.5f, -90f );
		v3Ver[1]	= new Vector3( -0.5f,  0.5f, -90f );
		v3Ver[2]	= new Vector3(  0.5f, -0.5f, -90f );
		v3Ver[3]	= new Vector3( -0.5f, -0.5f, -90f );
		
		v2UV[0]		= new Vector2( 1f, 0f );
		v2UV[1]		= new Vector2( 0f, 0f );
		v2UV[2]		= new Vector2( 1f, 1f );
		v2UV[3]		= new Vector2( 0f, 1f );

		nTri[0]		= 0;
		nTri[1]		= 1;
		nTri[2]		= 2;
		nTri[3]		= 2;
		nTri[4]		= 1;
		nTri[5]		= 3;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}


/// <summary>
/// Draws a coloured polyline through the shared play hierarchy. It has no hit boxes and is never
/// culled.
/// </summary>
public class LinePlay : PlayObjectBase, IPlayObjectManager
{
	/// <summary>
	/// Starts as identity. PlayRenderObject overwrites only the 2-D entries, so z and w pass
	/// through unchanged.
	/// </summary>
	public	Matrix4x4	drawMatrix4x4	= Matrix4x4.identity;
	
	public static LinePlay CreateLinePlay(
		PlayObjectBase parentPlayObject,
		Vector3[] vLines, Color[] colors )
	{
		// AddComponent runs the component's Awake before the lines are set up. Without a parent,
		// the line is not in any manager and nothing plays or draws it.
		GameObject linePlayGameObject = new GameObject( "LinePlay" );
		LinePlay linePlay = linePlayGameObject.AddComponent<LinePlay>();
		linePlay.SetupLines( vLines, colors );
		if( parentPlayObject != null )
			parentPlayObject.playObjectManager.InsertToLast( linePlay );
		
		return linePlay;
	}

	public void SetupLines( Vector3[] vLines ) {
		SetupLines( vLines, null );
	}

	public void SetupLines( Vector3[] vLines, Color[] colors )
	{
		// 늘 칼라 배열이 정보가 있어야 한다.
		// 만약 갯수가 맞지 않으면, 에러가 발생되므로, 필요없으면 제외시키고 쓰도록 함.
		if( colors != null && colors.Length != vLines.Length )
		{
			Debug.LogWarning( "LinePlay::SetupLines - mismatch color count" );
			colors = null;
		}

		// 만약 정보가 없다면, 만들되 화이트 칼라로 채운다.
		if( colors == null )
		{
			colors = new Color[ vLines.Length ];
			for( int i=0; i<colors.Length; i++ ) {
				colors[i] = Color.white;
			}
		}

		// Indices 0..n-1 in a line strip join each point to the next, so n points make n-1
		// segments. For example, 3 points give 2 segments.
		int[] indices = new int[ vLines.Length ];
		for( int i=0; i<indices.Length; i++ ) {
			indices[i] = i;
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vLines;
		mesh.colors = colors;
		mesh.SetIndices( indices, MeshTopology.LineStrip, 0 );

		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		// The first call adds the renderer and filter. Later calls reuse the existing filter and
		// replace only its mesh.
		if( renderer == null ) {
			gameObject.AddComponent<MeshRenderer>();
			gameObject.AddComponent<MeshFilter>().mesh = mesh;
		} else {
			gameObject.GetComponent<MeshFilter>().mesh = mesh;
		}

		// The line shader is set each time, so BF2Global.shared must exist before any line is set
		// up.
		renderer.material.shader = BF2Global.shared.shader_ElmeMex_Line;
	}


	protected override void Awake()
	{
		base.Awake();
	}

	public GameObject GetGameObject() { return gameObject; }


	public virtual void FixedPlay()
	{
		// Its own animated matrix is updated before its children play.
		UpdateAniMatrix();
		playObjectManager.FixedPlay();
	}

	public override void PlayRenderObject()
	{
		// Copies the 2-D affine `aniMatrix` into the 4×4 form, with `_31`/`_32` as the translation
		// column and the Y row negated. For example, a pure translation with `_31 = 10` and `_32 =
		// 5` gives `m03 = 10` and `m13 = -5`.
		drawMatrix4x4.m00 = aniMatrix._11;
		drawMatrix4x4.m01 = aniMatrix._21;
		drawMatrix4x4.m10 = -aniMatrix._12;
		drawMatrix4x4.m11 = -aniMatrix._22;
		drawMatrix4x4.m03 = aniMatrix._31;
		drawMatrix4x4.m13 = -aniMatrix._32;
		
		// The matrix and tint go to the shader before the pass is set and the mesh is drawn.
		renderer.materials[0].SetMatrix ("_DrawMatrix", drawMatrix4x4);
		renderer.materials[0].color = aniColor;
		renderer.materials[0].SetPass(0);
		renderer.Render(0);
	}

	public PlayObjectManager GetPlayObjectManager() { return playObjectManager; }
	
	public void SetLayerInManager( int nLayer ) { nLayerInManager	= nLayer; }

	public int GetLayerInManager() { return nLayerInManager; }

	/// <summary>
	/// -1 and null mean the line never reports a hit or collision box.
	/// </summary>
	public override int checkCollisionWithPoint( Vector2 vPos ) { return (-1); }
	public override OrientedRect getCollisionBoxWithID( int id ) { return null; }
	public override OrientedRect getCollisionBoxWithID( int id, bool bApplyAniMatrix )	{ return null; }

	public override enPlayObjectType GetPlayObjectType() { return enPlayObjectType.LINE; }

	public void Destroy() { GetPlayObjectManager().DestroyAllObject( true ); }



	/// <summary>
	/// Every rect field must be assigned because it is an out parameter. The zero rect and `false`
	/// are what keep the line from being culled.
	/// </summary>
	public override bool GetBoundaryRect( out SERect rc, bool bApplyAniMatrix )
	{
		rc.left		= 0f;
		rc.right	= 0f;
		rc.bottom	= 0f;
		rc.top		= 0f;
		// LinePlay는 카메라 위치에 관계없이 늘 보이도록 처리
		// 현 스크립트에서는 NulRect로 리턴하게 하고 있는데,
		// 이는 카메라의 위치에 따라서 컬링 정보에 존재이다.
		// 문제는 카메라가 스크린 처음 좌표를 원점(0,0,0) 으로 맞춰져 있을 때는
		// 늘 존재하지만, 카메라가 움직이게 된다면, 일정 문제에서 사라짐 현상이
		// 발생하게 되어 버림. 그래서 NulRect로 리턴하도록 처리해 버리면,
		// Culling이 되질 않게 되고, 늘 보이는 상태로 유지해야 한다.
		return		false;
	}


	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}

/// <summary>
/// The lists are untyped ArrayLists, so each element must be cast to its data type when read.
/// </summary>
class ResourceList
{
	public ArrayList				arrSprData	= new ArrayList();		// SpriteData object's array.
	public ArrayList				arrAniData	= new ArrayList();		// AniData object's array.
	public ArrayList				arrParData	= new ArrayList();		// ParticleData object's array.
}
