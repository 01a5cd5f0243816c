/*
 * Plays a boss-fish animation at a random spot on the current stage map, alongside a light
 * animation centred on screen. Awake builds both players hidden, inserts them into two map layers
 * and publishes the instance through a static reference that OnDestroy clears. Show reveals both,
 * and end callbacks hide the fish or move the light to its next animation.
 */
using UnityEngine;

public class StageBossFishEvent : MonoBehaviour {

    public static StageBossFishEvent    shared;

    protected internal AnimationPlay aniBossFish;
    protected internal AnimationPlay aniLight;

	void Awake() {
        shared = this;

        // boss fish
        aniBossFish = AnimationPlay.CreateAnimationPlay( BF2FilePath.MINIGAME + "MINI_BOSS_FISH.ANI", 0 );
        aniBossFish.playEndDelegate = PlayEndDelegate;
        aniBossFish.gameObject.SetActive( false );

        // light
        aniLight = AnimationPlay.CreateAnimationPlay( BF2FilePath.LOCALMAP + "LOCAL_09_CAVE.ANI", 7 );
        aniLight.playEndDelegate = PlayEndDelegate_Light;
        aniLight.SetPosition( BF2Screen.center );
        aniLight.SetMaxLoopCnt( 1 );
        aniLight.gameObject.SetActive( false );

        // insert game stage
        BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast( BF2STAGE_LAYER.B2, aniBossFish );
        BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast( BF2STAGE_LAYER.F1, aniLight );
	}

    public void PlayEndDelegate_Light( PlayObjectBase obj ) {
        // Only the single pass of animation 7 set in Awake reaches this branch; switching to
        // animation 0 keeps later ends from repeating it.
        if ( aniLight.CurrAniIdx == 7 ) {
            aniLight.SetAnimation( 0 );
            aniLight.bEndAnimation = false;
            aniLight.SetMaxLoopCnt( 0 );
        }
    }

    public void            PlayEndDelegate( PlayObjectBase obj ) {
        aniBossFish.gameObject.SetActive( false );
    }

    public void Show() {
        Vector2[] positions = {
            new Vector2( 600, 290 ),
            new Vector2( 350, 380 ),
            new Vector2( 640, 380 ),
        };
        // Integer Random.Range excludes its upper bound, so this picks one of the three positions
        // and animation 0 or 1.
        aniBossFish.SetPosition( positions[Random.Range(0, 3)] );
        aniBossFish.SetAnimation( Random.Range( 0, 2 ) );
        // One loop lets the fish play once per Show before PlayEndDelegate hides it.
        aniBossFish.bEndAnimation = false;
        aniBossFish.SetMaxLoopCnt( 1 );
        aniBossFish.gameObject.SetActive( true );

        aniLight.gameObject.SetActive( true );
    }

    void OnDestroy() {
        shared = null;
    }
}
