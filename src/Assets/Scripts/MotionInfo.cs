// One motion of an ISP: its frames in play order.
namespace SPRITE_DATA
{
	public class MotionInfo
	{
		public MotionFrame[] motionFrames;

		public MotionFrame GetFrame(int idx)
		{
			if (idx < 0 || idx >= motionFrames.Length)
				return null;
			return motionFrames[idx];
		}

		// fStartFrame is a rate (0..1) of the whole motion; a frame lasts delayTime + 1 ticks (SpritePlay.FixedPlay).
		public void MotionSetFrame(float fStartFrame, ref int frameIndex, ref int frameDelay)
		{
			frameIndex = 0;
			frameDelay = 0;

			int totalTick = 0;
			for (int i = 0; i < motionFrames.Length; i++)
				totalTick += motionFrames[i].delayTime + 1;
			if (totalTick <= 0)
				return;

			int tick = (int)(totalTick * fStartFrame) % totalTick;
			if (tick < 0)
				tick += totalTick;

			for (int i = 0; i < motionFrames.Length; i++)
			{
				int frameTick = motionFrames[i].delayTime + 1;
				if (tick < frameTick)
				{
					frameIndex = i;
					frameDelay = tick;
					return;
				}
				tick -= frameTick;
			}
		}

		public void Load(SEBinaryReader br)
		{
			motionFrames = new MotionFrame[br.ReadInt32()];
			for (int i = 0; i < motionFrames.Length; i++)
			{
				motionFrames[i] = new MotionFrame();
				motionFrames[i].Load(br);
			}
		}
	}
}
