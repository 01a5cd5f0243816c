/*
 * Stores a stage map's weather and time-of-day type codes, both zero by default; Load reads them
 * as two consecutive 32-bit integers, weather first.
 */
using UnityEngine;
using System.IO;

public class BF2Stage_Map_Enviroment
{
    private int mapWeatherType;
    private int mapTimeType;

    public BF2Stage_Map_Enviroment()
    {
      mapWeatherType = 0;
      mapTimeType = 0;
    }

    public int MapWeatherType
    {
      get => mapWeatherType;
      set => mapWeatherType = value;
    }

    public int MapTimeType
    {
      get => mapTimeType;
      set => mapTimeType = value;
    }

    public void Load(BinaryReader br)
    {
      mapWeatherType = br.ReadInt32();
      mapTimeType = br.ReadInt32();
    }
}
