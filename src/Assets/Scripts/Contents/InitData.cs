/*
 * Publishes itself as the shared instance on each Awake, but only the first Awake ever run sets up
 * fonts, keeps its object across scene loads and sets the screen rate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InitData : MonoBehaviour
{
	static bool	bOnceInit	= false;

	//-------------------------------

	public static InitData shared = null;

	void	Awake()
	{
		shared = this;

		// The flag is static, so later instances skip this setup while still replacing shared.
		if( bOnceInit == false ) {
			SETextMesh.InitFonts();                 // garam fonts...
		
			DontDestroyOnLoad( this );
		    BF2Screen.SetScreenRate();
			bOnceInit = true;
		}	
	}

	void	OnDestroy()
	{
		shared = null;
	}
}
