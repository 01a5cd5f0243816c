/*
 * Loads a table of sound entries, grouped by sound type, from a binary resource once when the
 * component wakes. It exposes the component through a static shared reference that survives scene
 * loads. Audio clips are loaded on first request and cached on the entry until RemoveAllAudioClip
 * drops them, after which the next request loads them again.
 */
using UnityEngine;

public class SESoundInfo
{
    public int index;
    public string strFile;
    public sbyte LoopCnt;
    public float fVolume;
    public float fPan;
    public short iSolidRange;
    public bool bSolid;
    public bool bDuplicate;
    public bool bIfChangeMotionThenStop;

    public AudioClip audioClip;
}

public class SESoundTable : MonoBehaviour
{
    private SESoundInfo[][] soundInfos;

    public static SESoundTable shared = null;

    void Awake()
    {
        shared = this;
        DontDestroyOnLoad(gameObject);
        Load();
    }

	void Load()
	{
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources( "Sound/Sound.dat" );

		int folderCount = br.ReadInt32();
		soundInfos = new SESoundInfo[folderCount][];
		for (int folderIndex = 0; folderIndex < folderCount; folderIndex++)
		{
			int tableCount = br.ReadInt32();
			soundInfos[folderIndex] = new SESoundInfo[tableCount];
			for (int tableIndex = 0; tableIndex < tableCount; tableIndex++)
			{
				int nIndex = br.ReadInt32();
				// An index of -1 marks an empty slot, which stays null and has no further bytes to
				// read.
				if( nIndex != -1 )
				{
					soundInfos[folderIndex][tableIndex] = new SESoundInfo();
					soundInfos[folderIndex][tableIndex].index = nIndex;
					br.SeekBinaryString();
					soundInfos[folderIndex][tableIndex].strFile = br.ReadBinaryString(4);
					soundInfos[folderIndex][tableIndex].LoopCnt = br.ReadSByte();
					// Volume and pan are stored as hundredths, so a volume byte of 80 gives 0.8
					// and a pan value of -50 gives -0.5.
					soundInfos[folderIndex][tableIndex].fVolume = br.ReadSByte() / 100.0f;
					soundInfos[folderIndex][tableIndex].fPan = br.ReadInt16() / 100.0f;
					soundInfos[folderIndex][tableIndex].iSolidRange = br.ReadInt16();
					soundInfos[folderIndex][tableIndex].bSolid = br.ReadBoolean();
					soundInfos[folderIndex][tableIndex].bDuplicate = br.ReadBoolean();
					// The file stores this flag inverted.
					soundInfos[folderIndex][tableIndex].bIfChangeMotionThenStop = !br.ReadBoolean();
				}
			}
		}
	}

    /// <summary>
    /// Only the button click maps to a sound; every other value returns null.
    /// </summary>
    public SESoundInfo GetPublicSound(enSoundPublicType nPublicSoundType)
    {
        switch (nPublicSoundType)
        {
            case enSoundPublicType.UI_BTN_CLICK:
                return GetSoundInfo(enSoundType.GUI, (int)GUI_SOUND_TYPE.BUTTON);
            default:
                break;
        }
        return null;
    }

    public SESoundInfo GetSoundInfo(enSoundType type, int index)
    {
		// Out-of-range indexes return null, and so do empty slots below.
		if (index < 0 || index >= soundInfos[(int)type].Length)
		{
			return null;
		}


        SESoundInfo hSoundInfo = soundInfos[(int)type][index];
        if (hSoundInfo == null)
        {
            return null;
        }
        if (hSoundInfo.audioClip == null)
        {
            // Resources.Load returns null when no asset is found, and the as cast gives null for a
            // non-clip asset. In either case the load is tried again on the next request.
            hSoundInfo.audioClip = Resources.Load(hSoundInfo.strFile) as AudioClip;
        }
        return soundInfos[(int)type][index];
	}

    public void RemoveAllAudioClip()
    {
        for (int i = 0; i < soundInfos.Length; i++)
        {
            for (int j = 0; j < soundInfos[i].Length; j++)
            {
                if (soundInfos[i][j] != null)
                {
                    soundInfos[i][j].audioClip = null;
                }
            }
        }

    }

    /// <summary>
    /// Clears the static reference so that callers see null once the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        shared = null;
    }
}
