/*
 * On wake, builds the photo-studio preview animation at the clip index that callers set in
 * photoAniIndex beforehand.
 */
using UnityEngine;

public class PhotoPreviewManager : MonoBehaviour
{
	private AnimationPlay	aniPhotoPreview;
	
	static	public	int	photoAniIndex = 0;
	
	void	Awake()
	{
		aniPhotoPreview = AnimationPlay.CreateAnimationPlay( PlayObjectRoot.shared, BF2FilePath.MINIGAME + "PHOTOSTUDIO/MINI_PHOTOSTUDIO.ANI", photoAniIndex );
	}
}
