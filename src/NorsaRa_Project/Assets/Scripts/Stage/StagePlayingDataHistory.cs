/*
 * Writes a stage play history to a binary stream and reads it back in the same order. The stream
 * holds an optional single-play result, a length-prefixed array of treasure-box counts, and an
 * optional record of counters. Each optional part is preceded by a boolean presence flag. The
 * loaders must read fields in exactly the order Save writes them, and the result loader checks the
 * reader's version before reading the single point field.
 */
using System.Collections.Generic;
using System.IO;
using ElmeMex.Game.BigFish2;

public class StagePlayingDataHistory
{
    public StagePlayingDataHistory_PlaySingeResult playSingleResult = null;
    /// <summary>
    /// One counter per treasure-box kind.
    /// </summary>
    public int[] treasureBox = new int[3];
    public StagePlayingDataHistory_Record record = null;

    public void Save(BinaryWriter bw)
    {
        bw.Write(playSingleResult!=null);
        if (playSingleResult!=null)
        {
            playSingleResult.Save(bw);
        }

        // The length is written so that a reader with a different array size can still consume
        // every stored entry.
        bw.Write(treasureBox.Length);
        for(int i = 0; i < treasureBox.Length; i++)
        {
            bw.Write(treasureBox[i]);
        }

        bw.Write(record!=null);
        if (record!=null)
        {
            record.Save(bw);
        }
    }

    public void LoadFromFile(SEBinaryReader br)
    {
        bool bCheck = br.ReadBoolean();
        // When the flag is false, playSingleResult keeps whatever value it already had.
        if (bCheck)
        {
            playSingleResult = new StagePlayingDataHistory_PlaySingeResult();
            playSingleResult.LoadFromFile(br);
        }

        int c = br.ReadInt32();
        for(int i = 0; i < c; i++)
        {
            // Extra stored entries are read and discarded to keep the stream aligned; for example,
            // 5 stored entries fill 3 slots and skip 2. If fewer entries are stored, the remaining
            // slots keep their current values.
            if (i<treasureBox.Length)
            {
                treasureBox[i] = br.ReadInt32();
            }
            else
            {
                br.ReadInt32();
            }
        }

        bool bCheck2 = br.ReadBoolean();
        if (bCheck2)
        {
            record = new StagePlayingDataHistory_Record();
            record.LoadFromFile(br);
        }
    }


}

public class StagePlayingDataHistory_PlaySingeResult
{
    public uint mapCode;
    public bool isArcade;
    public bool isClear;
    public bool isFailed;
    public byte cntFailStreak;
    public byte score;
    public uint singlePoint = 0;
    public List<CaughtFishInMap> fishes = new List<CaughtFishInMap>();

    public void Save(BinaryWriter bw)
    {
        bw.Write(mapCode);
        bw.Write(isArcade);
        bw.Write(isClear);
        bw.Write(isFailed);
        bw.Write(cntFailStreak);
        bw.Write(score);
        bw.Write(singlePoint);
        // The fish count comes before the five per-fish fields so LoadFromFile knows how many to
        // read.
        bw.Write(fishes.Count);
        foreach (CaughtFishInMap fish in fishes)
        {
            bw.Write(fish.FishCode);
            bw.Write(fish.FishGrade);
            bw.Write(fish.Weight);
            bw.Write(fish.Length);
            bw.Write(fish.IsForSelling);
        }
    }

    public void LoadFromFile(SEBinaryReader br)
    {
        mapCode = br.ReadUInt32();
        isArcade = br.ReadBoolean();
        isClear = br.ReadBoolean();
        isFailed = br.ReadBoolean();
        cntFailStreak = br.ReadByte();
        score = br.ReadByte();

        // Streams whose version is below 14 have no single point field, so singlePoint keeps its
        // default of 0.
        if (br.CurrentVersion >= 14)
            singlePoint = br.ReadUInt32();
        int cnt = br.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                CaughtFishInMap fish = new CaughtFishInMap();
                fish.FishCode = br.ReadUInt32();
                fish.FishGrade = br.ReadByte();
                fish.Weight = br.ReadUInt32();
                fish.Length = br.ReadUInt32();
                fish.IsForSelling = br.ReadBoolean();
                // Fish are appended, so loading into an object that already holds fish adds to the
                // existing list.
                fishes.Add(fish);
            }
    }
}

public class StagePlayingDataHistory_Record
{
    public int perfectMov1;
    public int perfectMov2;
    public int perfectMov3;
    public int perfectMov4;
    public int perfectMov5;
    public int lineBreak;
    /// <summary>
    /// Six ints in a fixed order, which LoadFromFile reads back in the same sequence.
    /// </summary>
    public void Save(BinaryWriter bw)
    {
        bw.Write(perfectMov1);
        bw.Write(perfectMov2);
        bw.Write(perfectMov3);
        bw.Write(perfectMov4);
        bw.Write(perfectMov5);
        bw.Write(lineBreak);
    }
    public void LoadFromFile(SEBinaryReader br)
    {
        perfectMov1 = br.ReadInt32();
        perfectMov2 = br.ReadInt32();
        perfectMov3 = br.ReadInt32();
        perfectMov4 = br.ReadInt32();
        perfectMov5 = br.ReadInt32();
        lineBreak = br.ReadInt32();
    }

}
