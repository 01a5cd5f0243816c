using UnityEngine;

public class AnimationEventCustum : AnimationEventBase
{
    public int custumData1;
    public int custumData2;

    public override enANI_EVENT_TYPE GetEventType()
    {
        return enANI_EVENT_TYPE.CUSTUM;
    }
    public override void Load( SEBinaryReader br )
    {
        custumData1 = br.ReadInt32();
        custumData2 = br.ReadInt32();
        bLoop = br.ReadBoolean();
        bLoop = true;
	}

}
