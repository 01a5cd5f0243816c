using UnityEngine;

public class AnimationEventSound : AnimationEventBase
{
    public enSoundType nSoundType;
    public int iSoundIndex;
    public sbyte MotionLoopCnt;
    public ushort DelayTime;

    public SESoundInfo soundInfo;

    public override enANI_EVENT_TYPE GetEventType()
    {
        return enANI_EVENT_TYPE.SOUND;
    }
    public override void Load( SEBinaryReader br )
    {
        nSoundType = (enSoundType)br.ReadSByte();
        iSoundIndex = br.ReadInt32();
        MotionLoopCnt = br.ReadSByte();
        DelayTime = br.ReadUInt16();
        bLoop = br.ReadBoolean();
        
        soundInfo = SESoundTable.shared.GetSoundInfo( nSoundType, iSoundIndex );
	}

}
