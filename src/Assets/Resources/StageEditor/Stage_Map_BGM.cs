/*
 * Holds a stage map's background music setup: a play type, a repeat flag and an ordered list of
 * track entries, each with a stay time, repeat count and file name. BF2Stage_Map_BGM.Load reads
 * the header, then a count, then calls MapBGMInfo.Load once per entry, so both Load methods must
 * match the stream's field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapBGMInfo
{
    private float stayTime;
    private uint repeatCount;
    private string fileName;

    public MapBGMInfo()
    {
      stayTime = 0.0f;
      // New entries default to one repeat and no file until they are set or loaded.
      repeatCount = 1U;
      fileName = (string) null;
    }

    public float StayTime
    {
      get => stayTime;
      set => stayTime = value;
    }

    public uint RepeatCount
    {
      get => repeatCount;
      set => repeatCount = value;
    }

    public string FileName
    {
      get => fileName;
      set => fileName = value;
    }

    public void Load(SEBinaryReader br)
    {
      stayTime = br.ReadSingle();
      repeatCount = br.ReadUInt32();
      fileName = br.ReadBinaryString();
    }
}

public class BF2Stage_Map_BGM
{
    private int playType;
    private bool repeat;
    private List<MapBGMInfo> listBGMInfo = new List<MapBGMInfo>();

    public BF2Stage_Map_BGM()
    {
    }

    public int PlayType
    {
      get => playType;
      set => playType = value;
    }

    public bool Repeat
    {
      get => repeat;
      set => repeat = value;
    }

    public int GetBGMInfoCount() => listBGMInfo.Count;

    public MapBGMInfo GetBGMInfo(int index) => listBGMInfo[index];

    public MapBGMInfo MakeBGMInfo()
    {
      listBGMInfo.Add(new MapBGMInfo());
      return listBGMInfo[listBGMInfo.Count - 1];
    }

    public void eraseBGMInfo(int index) => listBGMInfo.RemoveAt(index);

    public void OrderChange(int index, int toIndex)
    {
      // An out-of-range index on either side makes this a silent no-op; in range, the two entries
      // swap, so (0, 2) on three entries swaps the first and last.
      if (index < 0 || index >= listBGMInfo.Count || (toIndex < 0 || toIndex >= listBGMInfo.Count))
        return;
      MapBGMInfo mapBgmInfo = listBGMInfo[toIndex];
      listBGMInfo[toIndex] = listBGMInfo[index];
      listBGMInfo[index] = mapBgmInfo;
    }

    public void Load(SEBinaryReader br)
    {
      playType = br.ReadInt32();
      repeat = br.ReadBoolean();
      int num = br.ReadInt32();
      for (int index = 0; index < num; ++index)
      {
        listBGMInfo.Add(new MapBGMInfo());
        listBGMInfo[index].Load(br);
      }
    }
}
