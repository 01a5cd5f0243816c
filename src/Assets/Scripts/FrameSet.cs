// One sprite placed in a motion frame: which sprite of the ISP, and its offset.
namespace SPRITE_DATA
{
	public class FrameSet
	{
		public int spriteIndex;
		public float moveX;
		public float moveY;

		public void Load(SEBinaryReader br)
		{
			spriteIndex = br.ReadInt32();
			moveX = br.ReadSingle();
			moveY = br.ReadSingle();
		}
	}
}
