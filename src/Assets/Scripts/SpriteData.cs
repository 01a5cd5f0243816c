// The data of one ISP file: textures, sprites and motions, shared through SprMotManager and reference-counted.
using UnityEngine;

namespace SPRITE_DATA
{
	public class SpriteData
	{
		public const string FILE_TAG = "ISP";
		public const int FILE_VERSION = 1;

		public string name;
		public Texture[] textures;
		public SpriteInfo[] spriteInfos;
		public MotionInfo[] motionInfos;

		internal int resGroup = -1;
		private int refCount = 0;

		public Texture GetTexture(int idx)
		{
			if (idx < 0 || idx >= textures.Length)
				return null;
			return textures[idx];
		}

		public SpriteInfo GetSpriteInfo(int idx)
		{
			if (idx < 0 || idx >= spriteInfos.Length)
				return null;
			return spriteInfos[idx];
		}

		public MotionInfo GetMotionInfo(int idx)
		{
			if (idx < 0 || idx >= motionInfos.Length)
				return null;
			return motionInfos[idx];
		}

		public SpriteData Retain()
		{
			if (refCount++ == 0)
				SprMotManager.Revive(this);
			return this;
		}

		// The last release drops the data from SprMotManager's cache (it is loaded again when asked for).
		public void Release()
		{
			if (refCount <= 0)
				return;
			if (--refCount == 0)
				SprMotManager.Forget(this);
		}

		// "ISP\0" (read by SprMotManager), i32 version, i32 textureCount, i32 n × SpriteInfo, i32 n × MotionInfo.
		public bool Load(SEBinaryReader br)
		{
			if (br.ReadInt32() != FILE_VERSION)
				return false;

			int textureCount = br.ReadInt32();

			spriteInfos = new SpriteInfo[br.ReadInt32()];
			for (int i = 0; i < spriteInfos.Length; i++)
			{
				spriteInfos[i] = new SpriteInfo();
				spriteInfos[i].Load(br);
			}

			motionInfos = new MotionInfo[br.ReadInt32()];
			for (int i = 0; i < motionInfos.Length; i++)
			{
				motionInfos[i] = new MotionInfo();
				motionInfos[i].Load(br);
			}

			CreateTextures(textureCount);
			return true;
		}

		// The art is not in the file: each texture is a blank placeholder, as large as its sprites' size / UV span imply
		// (at most MAX_TEXTURE_SIZE a side, the devices' limit).
		private const int MAX_TEXTURE_SIZE = 2048;

		private void CreateTextures(int textureCount)
		{
			int[] width = new int[textureCount];
			int[] height = new int[textureCount];
			foreach (SpriteInfo info in spriteInfos)
			{
				int t = info.currentSprByTextureIdx;
				if (t < 0 || t >= textureCount)
					continue;
				float spanU = info.textureWidth_U - info.textureX_U;
				float spanV = info.textureHeight_V - info.textureY_V;
				width[t] = Mathf.Max(width[t], Mathf.RoundToInt(spanU > 0f ? info.originWidth / spanU : info.originWidth));
				height[t] = Mathf.Max(height[t], Mathf.RoundToInt(spanV > 0f ? info.originHeight / spanV : info.originHeight));
			}

			textures = new Texture[textureCount];
			for (int i = 0; i < textureCount; i++)
			{
				Texture2D texture = new Texture2D(System.Math.Clamp(width[i], 1, MAX_TEXTURE_SIZE), System.Math.Clamp(height[i], 1, MAX_TEXTURE_SIZE));
				texture.name = name + "#" + i;
				textures[i] = texture;
			}
		}
	}
}
