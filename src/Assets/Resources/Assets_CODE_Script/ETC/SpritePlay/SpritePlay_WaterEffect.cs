/*
 * Builds a grid mesh for a sprite and animates two wave vectors that the water shader reads on
 * each draw. Setup creates the grid once per grid size and stores random per-vertex offsets in the
 * mesh's uv1 channel. FixedPlay moves the wave vectors and their speeds in a bounded random walk.
 * PlayRenderObject passes both vectors and the sprite's draw matrix to material 0 and renders it.
 * Setup must run before rendering so the mesh filter holds the grid.
 */
using UnityEngine;

public class SpritePlay_WaterEffect : SpritePlay 
{
	public float			fMaxWavePowerX;
	public float			fMaxWavePowerY;
	
	private AnimationPlay	animationPlay;
	private int				trackIndex;
	
	/// <summary>
	/// Two wave layers, index 0 and 1. In this code only x and y change, and the layers reach the
	/// shader as _bone1 and _bone2.
	/// </summary>
	public Vector4[]		v4WavePower = new Vector4[2] { Vector4.zero, Vector4.zero };
	
	public int[]			chWaveDirX = new int[2] { 1, 1 };
	public int[]			chWaveDirY = new int[2] { 1, 1 };
	
	public float[]			fWaveSpeedX = new float[2] { 0.25f, 0.20f };
	public float[]			fWaveSpeedY = new float[2] { 0.25f, 0.20f };
	
	public float 			fSpeedX;
	public float 			fSpeedY;
	public float 			fMaxSpeedX;
	public float 			fMaxSpeedY;
	
	public float[]			chWaveSpeedDirX = new float[2] { 1, -1 };
	public float[]			chWaveSpeedDirY = new float[2] { 1, -1 };
	
	public int				SplitX = -1;
	public int				SplitY = -1;
	
	#region SpritePlay
	
	protected override void Awake()
	{
		base.Awake();
	}

	public void Setup(float fMaxWavePowerX_, float fMaxWavePowerY_, int SplitX_, int SplitY_, AnimationPlay animationPlay_, int trackIndex_)
	{
		// Grid sizes below 2 are raised to 2, since each axis needs two vertices to form a quad.
		if(SplitX_ < 2)
		{
			SplitX_ = 2;
		}
		if(SplitY_ < 2)
		{
			SplitY_ = 2;
		}
		
		// A call with the current grid size returns here and leaves wave limits, speeds and the
		// stored animation untouched.
		if(SplitX == SplitX_ && SplitY == SplitY_)
		{
			return;
		}
		
		SplitX = SplitX_;
		SplitY = SplitY_;
		
		trackIndex		= trackIndex_;
		animationPlay	= animationPlay_;
		
		fMaxWavePowerX = fMaxWavePowerX_;
		fMaxWavePowerY = fMaxWavePowerY_;
		
		// Example: fMaxWavePowerX_ = 10 gives a speed step of 0.01, a top speed of 1, and starting
		// speeds of 1 for layer 0 and 0.5 for layer 1.
		fSpeedX = fMaxWavePowerX_ / 1000f;
		fSpeedY = fMaxWavePowerY_ / 1000f;
		
		fMaxSpeedX = fMaxWavePowerX_ / 10f;
		fMaxSpeedY = fMaxWavePowerY_ / 10f;
		
		fWaveSpeedX[0] = fMaxSpeedX;
		fWaveSpeedX[1] = fMaxSpeedX / 2;
		fWaveSpeedY[0] = fMaxSpeedY;
		fWaveSpeedY[1] = fMaxSpeedY / 2;
		
		SplitX = SplitX_;
		SplitY = SplitY_;
		
		Vector3[] verts 		= new Vector3[SplitX * SplitY];
		
		Vector2[] coords 		= new Vector2[SplitX * SplitY];
		Vector2[] userCoords	= new Vector2[SplitX * SplitY];

		int[] tris 				= new int[(SplitX - 1) * (SplitY - 1) * 6];
		
		MeshRenderer renderer 	= gameObject.GetComponent<MeshRenderer>();
		if(renderer == null)
		{
			renderer 			= gameObject.AddComponent<MeshRenderer>();
		}
		
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		if(filter == null)
		{
			filter 				= gameObject.AddComponent<MeshFilter>();
		}
		
	    int index = 0;
		//Vertex,UV 계산
		for (int y = 0; y < SplitY; y++)
		{
       		index = y * SplitX;
			for (int x = 0; x < SplitX; x++)
			{
		        // Vertex
		        int indexV = index + x;
				// Vertices span -0.5 to 0.5 on both axes, with row 0 at the top. For SplitX = 3
				// the columns sit at -0.5, 0 and 0.5.
				verts[indexV].x = (float)x / (float)(SplitX - 1) - 0.5f;
				verts[indexV].y = 1.0f - (float)y / (float)(SplitY - 1) - 0.5f;
				verts[indexV].z = 0.0f;
			
				//uv
				coords[indexV].x = (float)x / (SplitX - 1);
				coords[indexV].y = (float)y / (SplitY - 1);
				
				//userUV
    			if (y != 0 && x != 0 && y != SplitY - 1 && x != SplitX - 1)
    			{
					float fAreaRatio = 0.0f;
					if(Random.Range(0, 100) < 50)
					{
      					fAreaRatio = -0.7f;
					}
					else
					{
						fAreaRatio = 0.7f;
					}
					
					if(Random.Range(0, 100) < 50)
					{
						userCoords[indexV].x = fAreaRatio;
					}
					else
					{
						userCoords[indexV].y = fAreaRatio;
					}					
				}
			}
		}
		
		//Map
		int cnt = 0;
		// Each cell becomes two triangles that share the diagonal from its top-right to its
		// bottom-left vertex, six indices per cell. A 3 by 3 grid has 4 cells and 24 indices.
		for (int y = 0; y < SplitY - 1; y++)
		{
			int k = y * SplitX;
			for (int x = 0; x < SplitX - 1; x++)
			{
				tris[cnt ++] = k + x;
				tris[cnt ++] = k + x + 1;
				tris[cnt ++] = k + SplitX + x;

				tris[cnt ++] = k + SplitX + x;
				tris[cnt ++] = k + x + 1;
				tris[cnt ++] = k + SplitX + x + 1;
			}
		}

		mesh = new Mesh();
		
		mesh.vertices = verts;
		mesh.uv = coords;
		mesh.uv1 = userCoords;		
		mesh.triangles = tris;

		mesh.RecalculateBounds();
		mesh.Optimize();
		
		filter.mesh = mesh;
	}
	
	public override void FixedPlay()
	{
		base.FixedPlay();
		
		for(int i=0;i<2;++i)
		{
			// The wave value moves by speed times direction. Once it passes the limit, the
			// direction flips with a one in three chance per tick, so the value can overshoot for
			// several ticks.
			v4WavePower[i].x += fWaveSpeedX[i] * chWaveDirX[i];
			bool bChgWaveDirX = false;
			if(chWaveDirX[i] == -1)
			{
				bChgWaveDirX = v4WavePower[i].x < -fMaxWavePowerX;
			}
			else
			{
				bChgWaveDirX = v4WavePower[i].x > fMaxWavePowerX;
			}
			
			if(bChgWaveDirX && Random.Range(0, 3) == 0)
			{
				chWaveDirX[i] *= -1;
			}
			
			// On about half the ticks the speed is nudged by fSpeedX, and the nudge reverses when
			// speed goes above fMaxSpeedX or below half of it. Layer 1 starts at half speed moving
			// down, so its first nudge drops it below the floor and turns it upward.
			if(Random.Range(0, 2) == 0)
			{
				fWaveSpeedX[i] += (chWaveSpeedDirX[i] * fSpeedX);
				
				if(fWaveSpeedX[i] > fMaxSpeedX)
				{
					chWaveSpeedDirX[i] = -chWaveSpeedDirX[i];
				}
				else if(fWaveSpeedX[i] < (fMaxSpeedX/2.0f))
				{
					chWaveSpeedDirX[i] = -chWaveSpeedDirX[i];
				}
			}			
		}

		for(int i=0;i<2;++i)
		{
			v4WavePower[i].y += fWaveSpeedY[i] * chWaveDirY[i];
			
			bool bChgWaveDirY = false;
			if(chWaveDirY[i] == -1)
			{
				bChgWaveDirY = v4WavePower[i].y < -fMaxWavePowerY;
			}
			else
			{
				bChgWaveDirY = v4WavePower[i].y > fMaxWavePowerY;
			}

			if(bChgWaveDirY && Random.Range(0, 3) == 0)
			{
				chWaveDirY[i] *= -1;
			}
			
			if(Random.Range(0, 2) == 0)
			{
				fWaveSpeedY[i] += (chWaveSpeedDirY[i] * fSpeedY);
				if(fWaveSpeedY[i] > fMaxSpeedY)
				{
					chWaveSpeedDirY[i] = -chWaveSpeedDirY[i];
				}
				else if(fWaveSpeedY[i] < (fMaxSpeedY/2.0f))
				{
					chWaveSpeedDirY[i] = -chWaveSpeedDirY[i];
				}
			}
		}
	}

	public override void PlayRenderObject()
	{
		if(currentSprInfo != null)
		{
			// The scale rows multiply sprite size by the animation matrix, with the second row
			// negated to flip Y. The translation is the frame offset transformed by the same
			// matrix plus its translation terms, also negated in Y.
			drawMatrix4x4.m00 = currentSprInfo.originWidth  * aniMatrix._11;
			drawMatrix4x4.m01 = currentSprInfo.originHeight * aniMatrix._21;
			
			drawMatrix4x4.m10 = currentSprInfo.originWidth  * (-aniMatrix._12);
			drawMatrix4x4.m11 = currentSprInfo.originHeight * (-aniMatrix._22);
			
			
			drawMatrix4x4.m03 = (currentFrameSet.moveX * aniMatrix._11) + (currentFrameSet.moveY * aniMatrix._21) + aniMatrix._31;
			drawMatrix4x4.m13 = -((currentFrameSet.moveX * aniMatrix._12) + (currentFrameSet.moveY * aniMatrix._22) + aniMatrix._32);
			
			
			renderer.materials[0].SetVector("_bone1", v4WavePower[0]);
			renderer.materials[0].SetVector("_bone2", v4WavePower[1]);
			
			renderer.materials[0].SetMatrix("_DrawMatrix", drawMatrix4x4);
			
			renderer.materials[0].color = aniColor;
			
			renderer.materials[0].SetPass(0);
			renderer.Render(0);
		}
	}
	
	protected override void SetShader(int blendType) 
	{
		// The shader is chosen from the current sprite's blend type: 2 selects additive, and 1 or
		// any other value selects alpha blend.
		if(currentSprInfo.blendType == 1)
		{
			renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2D_WaterEffect_AlphaBlend;
		}
		else if(currentSprInfo.blendType == 2)
		{
			renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2D_WaterEffect_Additive;
		}
		else 
		{
			renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2D_WaterEffect_AlphaBlend;
		}
	}
		
	#endregion

}
