// An event of an animation, fired by AnimationPlay when its frame is played: the header, and the factory of the three kinds.
public abstract class AnimationEventBase
{
	public int frameIdx;
	public bool bLoop;	// false = fires once until the next SetAnimation

	public abstract enANI_EVENT_TYPE GetEventType();
	public abstract void Load(SEBinaryReader br);

	public static AnimationEventBase Create(enANI_EVENT_TYPE type)
	{
		switch (type)
		{
			case enANI_EVENT_TYPE.SOUND:
				return new AnimationEventSound();
			case enANI_EVENT_TYPE.VOLUME_CHANGE:
				return new AnimationEventVolumeChange();
			case enANI_EVENT_TYPE.CUSTUM:
				return new AnimationEventCustum();
		}
		return null;
	}

	// i32 type (enANI_EVENT_TYPE), i32 frameIdx, then the payload the subclass's Load reads.
	public static AnimationEventBase LoadEvent(SEBinaryReader br)
	{
		enANI_EVENT_TYPE type = (enANI_EVENT_TYPE)br.ReadInt32();
		AnimationEventBase eventBase = Create(type);
		if (eventBase == null)
			throw new System.IO.InvalidDataException("unknown animation event type " + (int)type);
		eventBase.frameIdx = br.ReadInt32();
		eventBase.Load(br);
		return eventBase;
	}
}
