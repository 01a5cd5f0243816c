/*
 * Sends the outcome of a single-play map run and decodes the server's reply. The request lists the
 * map code, flags, failure streak, score, point delta and the fish caught. Each fish is sent as
 * code, grade, weight, length and a sale flag. On a zero result code the reply carries the stage's
 * updated totals, then representative fish with optional new maxima, then the caught fish with
 * aquarium number and lifetime. On any other result only the map code comes before the signature
 * check.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class PlaySingleResultPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public uint m_mapCode;
        public byte m_flags;
        public byte m_cntFailedStreak;
        public byte m_score;
        public uint m_mapPointDelta;

        /// <summary>
        /// Fish sent with the request; this must be set before encoding because its Count is read.
        /// </summary>
        public List<CaughtFishInMap> m_fishes;

        /// <summary>
        /// m_stage, m_repFishes and m_caughtfishes are assigned only when a zero result code is
        /// decoded.
        /// </summary>
        public Stage m_stage;
        public List<RepFish> m_repFishes;
        public List<CaughtFish> m_caughtfishes;

        public PlaySingleResultPacket()
        {
            m_code = (uint)PACKET_CODE.PLAY_SINGLE_RESULT;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies the request fields; the clone shares the same m_fishes list, so changing the
            // list affects both.
            return new PlaySingleResultPacket(){ 
                m_transNum = this.m_transNum,
                m_mapCode = this.m_mapCode,
                m_flags = this.m_flags,
                m_cntFailedStreak = this.m_cntFailedStreak,
                m_score = this.m_score,
                m_mapPointDelta = this.m_mapPointDelta,
                m_fishes = this.m_fishes
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode4(m_mapCode);
            ossStream.Encode1(m_flags);
            ossStream.Encode1(m_cntFailedStreak);
            ossStream.Encode1(m_score);
            ossStream.Encode4(m_mapPointDelta);

            // The count is one byte, so at most 255 fish fit. A list of 256 would send a count of
            // 0 while 256 fish entries still follow.
            ossStream.Encode1((byte)m_fishes.Count);
            foreach (var fish in m_fishes)
            {
                ossStream.Encode4(fish.FishCode);
                ossStream.Encode1(fish.FishGrade);
                ossStream.Encode4(fish.Weight);
                ossStream.Encode4(fish.Length);
                // The bool is sent as one byte, 1 for true and 0 for false.
                ossStream.Encode1(fish.IsForSelling ? (byte)1 : (byte)0);
            }
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            m_mapCode = issStream.Decode4();

            // For a non-zero result no further fields are read, and the three result members stay
            // as they were.
            if (m_resultCode == 0)
            {
                // MapCode comes from the map code already read above, not from a second field in
                // the reply.
                m_stage = new Stage();
                m_stage.MapCode = m_mapCode;
                m_stage.CntClear = issStream.Decode4();
                m_stage.CntFailed = issStream.Decode4();
                m_stage.ScoreArcade = issStream.Decode1();
                m_stage.ScoreSimulation = issStream.Decode1();
                m_stage.FailStArcade = issStream.Decode1();
                m_stage.FailStSimulation = issStream.Decode1();
                m_stage.MapPoint = issStream.Decode4();

                m_repFishes = new List<RepFish>();
                byte cntRepFish = issStream.Decode1();
                for (byte i = 0; i < cntRepFish; ++i)
                {
                    RepFish repFish = new RepFish();
                    repFish.FishCode = issStream.Decode4();
                    repFish.Count = issStream.Decode4();

                    // Any non-zero byte counts as true.
                    repFish.IsMaxDirty = (issStream.Decode1() > 0 ? true : false);
                    // The three max fields are present only when the flag is set; otherwise they
                    // are not read and stay as the new RepFish has them.
                    if (repFish.IsMaxDirty)
                    {
                        repFish.FishGradeMax = issStream.Decode1();
                        repFish.WeightMax = issStream.Decode4();
                        repFish.LengthMax = issStream.Decode4();
                    }
                    m_repFishes.Add(repFish);
                }
                m_caughtfishes = new List<CaughtFish>();
                // Each caught fish takes 8+1+4+1+4+4+4+1 = 27 bytes, read in exactly this order.
                byte cntFish = issStream.Decode1();
                for (byte i = 0; i < cntFish; ++i)
                {
                    CaughtFish fish = new CaughtFish();
                    fish.SN = issStream.Decode8();
                    fish.AquaNum = issStream.Decode1();
                    fish.FishCode = issStream.Decode4();
                    fish.FishGrade = issStream.Decode1();
                    fish.Weight = issStream.Decode4();
                    fish.Length = issStream.Decode4();
                    fish.RemainedLifeTime = issStream.Decode4();
                    fish.CntEaten = issStream.Decode1();

                    m_caughtfishes.Add(fish);
                }
            }

            return issStream.CheckSignature();
        }
    }
}
