/*
 * Captures a snapshot of a target scene behind a waiting screen drawn over a frozen copy of the
 * current frame. MakeSnapshot creates a persistent object with this component and starts loading
 * the target scene; Awake, which runs first, grabs the current frame into a texture, mutes audio,
 * blanks the stage camera, speeds time tenfold and disables input. FixedUpdate waits a randomised
 * time in the target scene, then takes the stage snapshot texture and moves to the take-shot
 * scene, where it restores volumes, culling mask and time scale and destroys itself; OnDestroy
 * frees the frame texture and re-enables input.
 */
using UnityEngine;
using System;


public class PhotoStudioMakeSnapshot : MonoBehaviour
{
	static	public	void	MakeSnapshot( string targetScene )
	{
		GameObject	go = new GameObject( "PhotoStudioMakeSnapshot" );
		
		PhotoStudioMakeSnapshot	makeShot = go.AddComponent<PhotoStudioMakeSnapshot>();
		
		// Assigned after AddComponent, whose Awake has already run, so Awake cannot use it.
		makeShot.strTargetScene = targetScene;
		
		BF2SceneLevel.shared.GotoNextScene( targetScene );
	}
	static	public	PhotoStudioMakeSnapshot	shared = null;
	
	private PlayObjectSingleRender	pob_SingleRender;
	
	protected internal	Texture		textureSnapshot;
	private				string		strTargetScene;
	
	private				float		fBakBGMVolume;
	private				float		fBakEffectVolume;
	
	private				int			bakCullingMask;
	
	void	Awake()
	{
		shared = this;
		
		// Keeps this object alive through both scene changes until it destroys itself.
		DontDestroyOnLoad( this );

		// At ten times speed a wait of 3.0 game seconds passes in roughly 0.3 real seconds.
		Time.timeScale = 10.0f;
		
		InputControl.shared.InputDisable();
		
		fBakBGMVolume 		= SettingInfo.shared.fBGMVolume;
		fBakEffectVolume 	= SettingInfo.shared.fEffectVolume;
		
		SettingInfo.shared.fBGMVolume = 0.0f;
		SettingInfo.shared.fEffectVolume = 0.0f;		
		
		// Renders the main camera once into a screen-sized temporary target and copies it into
		// tex, the frozen image shown during the wait.
		RenderTexture tempTexture = RenderTexture.GetTemporary( Screen.width, Screen.height, 16, RenderTextureFormat.Default);
	    RenderTexture.active = tempTexture;
		
		Camera.main.targetTexture = tempTexture;
		
		Camera.main.camera.DoClear();
	    Camera.main.camera.Render();

	    tex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);

		tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0);

		tex.Apply();
		
		// Reset before continuing so later rendering goes to the screen again.
		Camera.main.targetTexture = null;
		
		RenderTexture.active = null;
		GameObject.DestroyImmediate( tempTexture );
	    
	    if ( BGMScript.shared != null )
	    	BGMScript.shared.ChangedSettingInfo();
	    
	    // Saved so it can be restored briefly for the snapshot and for good in the take-shot
	    // scene; meanwhile the stage camera draws nothing.
	    bakCullingMask = StageCamera.shared.camera.cullingMask;
	    
	    StageCamera.shared.camera.cullingMask = 0;
	    
	    // fWaitingTime starts at 2, so the wait becomes 2 to 4 seconds of game time.
	    fWaitingTime += UnityEngine.Random.Range( 0.0f, 2.0f );
	    
	    // The frozen frame is drawn at 960 by 640 centred at 480, 320, with a waiting indicator on
	    // top.
	    pob_SingleRender = this.gameObject.AddComponent<PlayObjectSingleRender>();
	    
	    SpritePlay	sprSingle = SpritePlay.CreateEntireImage( pob_SingleRender );
	    
	    sprSingle.renderer.material.mainTexture = tex;
	    
		sprSingle.SetScalePixel( 960.0f, 640.0f );
		sprSingle.SetPosition( 480.0f, 320.0f );
		sprSingle.SetColor( Color.white );

		GUIGlobalWaiting.Create( 409020060, pob_SingleRender );
	}
	
	void	OnLevelWasLoaded()
	{
	}
	
	/// <summary>
	/// Frozen frame from Awake; owned here and destroyed in OnDestroy.
	/// </summary>
	Texture2D	tex = null;
	
	float		fTime = 0.0f;
	float		fWaitingTime = 2.0f;
	
	void	FixedUpdate()
	{
		if ( FloatZoomCamera.shared != null )
	    	FloatZoomCamera.shared.camera.cullingMask = 0;
	    	
		// Nothing advances while a loading manager exists.
		if ( LoadingManager.shared != null )
			return;
		
		// The timer runs only in the target scene, and the snapshot fires once, on the step where
		// fTime first reaches the wait.
		if ( BF2SceneLevel.shared.CurrentScene.Contains( strTargetScene ) == true )
		{
			if ( fTime < fWaitingTime )
			{
                fTime += Time.deltaTime;

                if (fTime >= fWaitingTime) {

                    // The stage camera is re-enabled just long enough to take the snapshot, then
                    // blanked again.
                    StageCamera.shared.camera.cullingMask = bakCullingMask;
                    PrepareSnapShot();

                    textureSnapshot = BF2Stage.shared.GetCurrentMap().stageTransform.GetSnapshotTexture();
			    	
			    	StageCamera.shared.camera.cullingMask = 0;
			    	
				    BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT );
				}
			}
		}
		else if ( BF2SceneLevel.shared.CurrentScene.Contains( SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT ) )
		{
			// Reverses every setting Awake changed; destroying the object then triggers OnDestroy,
			// which frees tex and re-enables input.
			SettingInfo.shared.fBGMVolume = fBakBGMVolume;
			SettingInfo.shared.fEffectVolume = fBakEffectVolume;
			
		    StageCamera.shared.camera.cullingMask = bakCullingMask;
		    
			Time.timeScale = 1.0f;

			if ( BGMScript.shared != null )
		    	BGMScript.shared.ChangedSettingInfo();

			GameObject.DestroyImmediate( this.gameObject );
		}
	}
	
	/// <summary>
	/// Only for the world map: hides the stage float animations, skipping null entries, and the air
	/// balloon and shop buttons so they stay out of the snapshot.
	/// </summary>
	void	PrepareSnapShot()
	{
		if ( strTargetScene == SCENE_LEVEL_NAME.WORLD_MAP )
		{
			foreach ( AnimationPlay ap in WorldMapSelect.shared.dicStageFloat.Values )
			{
				if ( ap == null)
					continue;
				
				ap.gameObject.SetActive( false );
			}
			
			GUIWorldMapWholeViewBtns.shared.play_AirBalloon.gameObject.SetActive( false );
			GUIWorldMapWholeViewBtns.shared.play_Shop.gameObject.SetActive( false );
		}
	}
	
	void	OnDestroy()
	{
		shared = null;
		
		GameObject.DestroyImmediate( tex );
		
		InputControl.shared.InputEnable();
	}
}
