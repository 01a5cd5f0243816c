// One frame of a sprite motion: how many ticks it waits, and the sprites it shows.
namespace SPRITE_DATA
{
	public class MotionFrame
	{
		public int delayTime;
		public FrameSet[] frameSetList;

		public void Load(SEBinaryReader br)
		{
			delayTime = br.ReadInt32();
			frameSetList = new FrameSet[br.ReadInt32()];
			for (int i = 0; i < frameSetList.Length; i++)
			{
				frameSetList[i] = new FrameSet();
				frameSetList[i].Load(br);
			}
		}
	}
}
