// One sprite of an ISP: its size in pixels, its UV rectangle on one of the ISP's textures, its blend and hit boxes.
namespace SPRITE_DATA
{
	public class SpriteInfo
	{
		public float originWidth;
		public float originHeight;
		public float halfWidth;
		public float halfHeight;

		// UV measured from the top left: (textureX_U, textureY_V) is the left-top corner, (textureWidth_U, textureHeight_V) the right-bottom one.
		public float textureX_U;
		public float textureY_V;
		public float textureWidth_U;
		public float textureHeight_V;

		public int currentSprByTextureIdx;
		public int blendType;

		public CollisionBoxInfo[] collisionBox;

		public void Load(SEBinaryReader br)
		{
			originWidth = br.ReadSingle();
			originHeight = br.ReadSingle();
			halfWidth = originWidth * 0.5f;
			halfHeight = originHeight * 0.5f;

			textureX_U = br.ReadSingle();
			textureY_V = br.ReadSingle();
			textureWidth_U = br.ReadSingle();
			textureHeight_V = br.ReadSingle();

			currentSprByTextureIdx = br.ReadInt32();
			blendType = br.ReadInt32();

			collisionBox = new CollisionBoxInfo[br.ReadInt32()];
			for (int i = 0; i < collisionBox.Length; i++)
			{
				collisionBox[i] = new CollisionBoxInfo();
				collisionBox[i].Load(br);
			}
		}
	}
}
