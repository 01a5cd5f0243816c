using UnityEngine;

public class AnimationEventVolumeChange : AnimationEventBase
{

    public enSoundType nSoundType;
    public int iSoundIndex;
    public float fVolume;

    public SESoundInfo soundInfo;

    public override enANI_EVENT_TYPE GetEventType()
    {
        return enANI_EVENT_TYPE.VOLUME_CHANGE;
    }
    public override void Load( SEBinaryReader br )
    {
        nSoundType = (enSoundType)br.ReadSByte();
        iSoundIndex = br.ReadInt32();
        fVolume = (float)br.ReadSByte() / 100.0f;
        bLoop = br.ReadBoolean();

        soundInfo = SESoundTable.shared.GetSoundInfo(nSoundType, iSoundIndex);
	}
}
