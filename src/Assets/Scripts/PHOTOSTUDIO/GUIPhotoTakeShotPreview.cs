/*
 * Builds the live camera preview over a 960x640 studio snapshot. Awake finds the near-white,
 * almost transparent marker pixels in the selected frame animation's sprite and cuts transparent
 * holes in the snapshot around each one. It then places and sizes the webcam sprite to the
 * bounding box of those markers so the camera image shows through. SetCamSize applies that size
 * with a per-camera multiplier, and GUIPhotoTakeShotBtns calls it again after a camera switch.
 */
using UnityEngine;

public class GUIPhotoTakeShotPreview : MonoBehaviour
{
	public static GUIPhotoTakeShotPreview shared = null;

	protected internal PlayObjectPanel	panel;

	SpritePlay							sprSnapShot;
	Texture2D							textureSnapshot;

	SpritePlay							sprBigFish2;

	/// <summary>
	/// Size of the marker bounding box, widened to a 3:2 aspect; SetCamSize scales it for display.
	/// </summary>
	Vector2								camSize;

	void	Awake()
	{
		shared							= this;

		panel							= PlayObjectPanel.CreatePanel(GUIPhotoTakeShotCustum.shared, "GUIPhotoTakeShotPreview");

		WebCamStreamTexture.Create();
		WebCamStreamTexture.shared.Play();
		panel.playObjectManager.InsertToLast(WebCamStreamTexture.shared.spr);
		WebCamStreamTexture.shared.spr.gameObject.SetActive(true);

		sprSnapShot						= SpritePlay.CreateEntireImage(panel);
		// textureSnapshot refers to the same texture as
		// PhotoStudioMakeSnapshot.shared.textureSnapshot, so the edits below change that texture
		// and OnDestroy destroys it.
		textureSnapshot					= PhotoStudioMakeSnapshot.shared.textureSnapshot as Texture2D;
		sprSnapShot.renderer.material.mainTexture	= PhotoStudioMakeSnapshot.shared.textureSnapshot;
		sprSnapShot.SetScalePixel(960, 640);
		sprSnapShot.SetPosition(480, 320);
		sprSnapShot.SetColor(Color.white);

		enPHOTOSTUDIO_ANI		aniPlay		= GUIPhotoStudioMain.GetAniForID(GUIPhotoStudioMain.selectID);
		AnimationPlay			ani			= GUIPhotoStudioMain.CreatePhotoAnimation(panel, aniPlay);
		ani.SetPosition(480, 320);
		// Updating first fills track 0's current sprite info, frame set and matrix, which are read
		// below.
		ani.UpdateAnimationRecursively();

		Texture2D				fTex		= ani.GetAniTrackSpritePlay(0).renderer.material.mainTexture as Texture2D;
		// The sprite texture is encoded to PNG and decoded into originTex, and the marker scan
		// reads its pixels from that copy.
		byte[]					fPNG		= fTex.EncodeToPNG();
		Texture2D				originTex	= new Texture2D(fTex.width, fTex.height, TextureFormat.BGRA32, false);
		originTex.LoadImage(fPNG);

		SPRITE_DATA.SpriteInfo	info		= ani.GetAniTrackSpritePlay(0).currentSprInfo;
		SPRITE_DATA.FrameSet	frame		= ani.GetAniTrackSpritePlay(0).currentFrameSet;
		Matrix2D				acum		= ani.GetAniTrackSpritePlay(0).aniMatrix;
		float					width		= (originTex.width / 2f);
		float					height		= (originTex.height / 2f);

		// Scale from 960x640 design units to snapshot pixels; a 1920x1280 snapshot gives 2.0 on
		// both axes.
		float					snapSx		= textureSnapshot.width	/		(960.0f);
		float					snapSy		= textureSnapshot.height/		(640.0f);

		// Fully transparent white, painted into the holes.
		Color					color		= new Color(1, 1, 1, 0);
		/////////////////////////////	정보
		int						txs			= (int)(info.textureX_U				* originTex.width);
		int						xw			= txs + (int)(info.textureWidth_U	* originTex.width);

		int						ty1			= (int)(info.textureY_V				* originTex.height);
		int						h			= +		(int)(info.textureHeight_V	* originTex.height);

		// Texture rows count from the bottom, so the V range is flipped against the texture height
		// to get the rows to scan.
		int						ty2			= originTex.height - ty1;
		ty1							= originTex.height - h;


		// Makes every snapshot pixel opaque first, so afterwards the only transparent pixels are
		// the punched holes.
		for (int i = 0; i < textureSnapshot.width; i++)
		{
			for (int j = 0; j < textureSnapshot.height; j++)
			{
				Color		aaa			= textureSnapshot.GetPixel(i, j);
				aaa.a			= 1.0f;
				textureSnapshot.SetPixel(i, j, aaa);
			}
		}

		textureSnapshot.wrapMode		= TextureWrapMode.Clamp;

		float					minX	= 1000;
		float					minY	= 1000;
		float					maxX	= -1000;
		float					maxY	= -1000;


		for (int i = txs; i < xw; i++)
		{
			for (int j = ty1; j < ty2; j++)
			{
				Color		ppp;

				// Coordinates that make GetPixel throw are skipped.
				try			{	ppp		= originTex.GetPixel(i,	 j);		}
				catch		{	continue;	}


				// A marker pixel is near white and has an alpha above zero but below 0.1.
				if (ppp.r > 0.9f && ppp.g > 0.9f && ppp.b > 0.9f)
				{
					if (ppp.a != 0 && ppp.a < 0.1f)
					{
						// Converts the pixel to a position relative to the sprite centre; the
						// frame offset and the animation matrix then map it to screen design
						// coordinates.
						float		ppx	= i - txs - info.halfWidth;
						float		ppy	= info.halfHeight - (j - ty1);

						Vector2		final	= new Vector2(ppx + frame.moveX, ppy + frame.moveY);

						final				= acum.MultiplyVector2(final);

						if (final.x < minX)		minX	= final.x;
						if (final.x > maxX)		maxX	= final.x;
						if (final.y < minY)		minY	= final.y;
						if (final.y > maxY)		maxY	= final.y;

						// Builds a 12x12 design-unit square around the marker in snapshot pixels;
						// a marker at (480,320) with scale 2 gives x from 948 to 972.
						int		ssXS		= (int)((final.x - 6.0f)			* snapSx);
						int		ssYS		= (int)((final.y - 6.0f)			* snapSy);
						int		ssXE		= ssXS + (int)(12f * snapSx);
						int		ssYE		= ssYS + (int)(12f * snapSy);
						// Flipping Y to bottom-up rows reverses start and end, which is why they
						// are swapped; the same marker gives rows 628 to 652 on a 1280-high
						// snapshot.
						ssYS		= textureSnapshot.height - ssYS;
						ssYE		= textureSnapshot.height - ssYE;

						BF2Math.Swap(ref ssYS, ref ssYE);

						for (; ssXS < ssXE; ssXS++)
						{
							for (int j2 = ssYS; j2 < ssYE; j2++)
							{
								textureSnapshot.SetPixel(ssXS, j2, color);
							}
						}
					}
				}
			}
		}

		textureSnapshot.Apply();


		{
			SERect		seRect		= new SERect(minX, minY, maxX, maxY);

			// Centres the webcam sprite on the marker box.
			WebCamStreamTexture.shared.spr.SetPosition(seRect.center);

			camSize						= seRect.Size;
			// Widens the short side to reach 3:2: a 200x300 box becomes 450x300, and a 300x100 box
			// becomes 300x200.
			if (camSize.x < camSize.y)
			{
				camSize.x					= 960f * (camSize.y / 640f);
			}
			else
			{
				camSize.y					= 640f * (camSize.x / 960f);
			}

			SetCamSize();

		}
	}

	public void		SetCamSize()
	{

		Vector2			vTemp;
		if (WebCamStreamTexture.shared.isFront())
		{
			// The front camera doubles the box and the rear camera triples it, so 450x300 becomes
			// 900x600 or 1350x900.
			vTemp						= camSize * 2;
		}
		else
		{
			vTemp						= camSize * 3;
		}

		// Once the width reaches the screen width, the preview fills the full 960x640 screen; the
		// 1350-wide case ends here.
		if (vTemp.x >= 960)
		{
			vTemp.x						= 960f;
			vTemp.y						= 640;
		}

		// The negative width mirrors the camera image horizontally.
		WebCamStreamTexture.shared.spr.SetScalePixel(-vTemp.x, vTemp.y);
	}

	void OnDestroy()
	{
		shared					= null;
		Object.DestroyImmediate(textureSnapshot);
	}
}
