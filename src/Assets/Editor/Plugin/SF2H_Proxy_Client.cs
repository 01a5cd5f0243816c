using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;
using UnityEngine;
 
namespace ElmeMex.Game.BigFish2
{
    /// <summary>
    /// Cumulative match counters filled from the network stream. The setters are internal, so
    /// outside callers can only read them. Clone lets a caller keep a snapshot that later reads or
    /// updates do not change.
    /// </summary>
    public class Record : SimpleStreamSerializable, ICloneable, INwiSerializable
    {
        public Record() : 
                base(21059, 1, 1)
        {
        }
		
    	/// <summary>
    	/// MemberwiseClone is a shallow copy. Every property declared here is a value type (uint or
    	/// ushort), so the clone's counters are independent of the source.
    	/// </summary>
    	public object Clone()
    	{
    	    return base.MemberwiseClone();
    	}
        
        //  Serialize into the stream.
        //
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            return false;
        }

        //  DeSerialize from the given stream.
        //
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            // Fields are read in a fixed order with fixed widths: 4 bytes for each uint and 2
            // bytes for DrawStreak, 43 bytes in all. This order must match the sender's layout
            // exactly, because any reorder shifts every later field.
            try 
            {
                Win                    = decoder.Decode4();
                Lose                   = decoder.Decode4();
                PlayedTotal            = decoder.Decode4();
                DrawTotal              = decoder.Decode4();
                DrawStreak             = decoder.Decode2();
                PerfectMov1            = decoder.Decode4();
                PerfectMov2            = decoder.Decode4();
                PerfectMov3            = decoder.Decode4();
                PerfectMov4            = decoder.Decode4();
                PerfectMov5            = decoder.Decode4();
                LineBreak              = decoder.Decode4();
            }
            catch (Exception)
            {
                // If a decode throws partway through, the properties assigned before the failure
                // keep their new values, so the object can hold a mix of old and new counters.
                return false;
            }
            // Finishing without an exception is not enough; the decoder's own validity state
            // decides the result.
            return decoder.IsValid();
        }

        public uint Win
        {
            get;
            internal set;
        }
        
        public uint Lose
        {
            get;
            internal set;
        }
        
        public uint PlayedTotal
        {
            get;
            internal set;
        }
        
        public uint DrawTotal
        {
            get;
            internal set;
        }
        
        public ushort DrawStreak
        {
            get;
            internal set;
        }
        public uint PerfectMov1
        {
            get;
            internal set;
        }
        public uint PerfectMov2
        {
            get;
            internal set;
        }
        public uint PerfectMov3
        {
            get;
            internal set;
        }
        public uint PerfectMov4
        {
            get;
            internal set;
        }
        public uint PerfectMov5
        {
            get;
            internal set;
        }
        public uint LineBreak
        {
            get;
            internal set;
        }
      }
    /// <summary>
    /// Built by the caller (its setters are public) to describe the fish landed in a multiplayer
    /// round, and then passed to Room.PlayMultiEnd.
    /// </summary>
    public class CaughtFishInMulti
    {
        public CaughtFishInMulti()
        {
        }

        public uint FishCode
        {
            get;
            set;
        }
        
        public byte FishGrade
        {
            get;
            set;
        }
        
        public uint Weight
        {
            get;
            set;
        }
        
        public uint Length
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Per-round outcome of a multiplayer play. ScoreDelte is signed, so a round can lower a score;
    /// Room.UpdateScore applies such a delta with a floor of zero.
    /// </summary>
    public class MultiPlayResult
    {
        public MultiPlayResult()
        {
        }

        public bool IsFailed
        {
            get;
            internal set;
        }
        
        public int ScoreDelte
        {
            get;
            internal set;
        }
        
        public CaughtFishInMulti CaughtFish
        {
            get;
            internal set;
        }
        
        public uint PerfectBonus
        {
            get;
            internal set;
        }
        
        public uint ControlBonus
        {
            get;
            internal set;
        }
    }
    
    /// <summary>
    /// Final standing of one participant after a multiplayer game, keyed by UserSN, with the summed
    /// bonuses and rewards for that player.
    /// </summary>
    public class MultiGameResult
    {
        public MultiGameResult()
        {
        }
        
        public byte Rank
        {
            get;
            internal set;
        }
        
        public uint UserSN
        {
            get;
            internal set;
        }
        
        public uint Score
        {
            get;
            internal set;
        }
        
        public uint SumPerfectBonus
        {
            get;
            internal set;
        }
        
        public uint SumWeight
        {
            get;
            internal set;
        }
        
        public uint RewardCoin
        {
            get;
            internal set;
        }
        
        public uint RewardMultiPoint
        {
            get;
            internal set;
        }
    }
    
    /// <summary>
    /// Describes up to two item uses: who used each one, its type, its target and the signed score
    /// change it caused. The targets' scores can be adjusted with Room.UpdateScore using these
    /// deltas.
    /// </summary>
    public class AppliedItemInfo
    {
        public AppliedItemInfo()
        {
        }
        
        public uint FirstItemUserSN
        {
            get;
            internal set;
        }
        
        public byte FirstItemType
        {
            get;
            internal set;
        }
        
        public uint FirstTargetSN
        {
            get;
            internal set;
        }
        
        public int FirstTargetScoreDelta
        {
            get;
            internal set;
        }
        
        public uint SecondItemUserSN
        {
            get;
            internal set;
        }
        
        public byte SecondItemType
        {
            get;
            internal set;
        }
        
        public uint SecondTargetSN
        {
            get;
            internal set;
        }
        
        public int SecondTargetScoreDelta
        {
            get;
            internal set;
        }
    }
    
    /// <summary>
    /// Client-side view of a multiplayer room. Public action methods only forward to the
    /// ProxyServer, and the internal Set/Update methods apply the server's notifications to the
    /// local player (m_user) and the opponents (m_oppos). m_lock guards the opponent list and the
    /// per-member ready, signal and score changes.
    /// </summary>
    public class Room
    {
        private ProxyServer m_server;
        private uint m_mapCode;
        private byte m_cntMember;
		/// <summary>
		/// The local player. SetUser must be called before SetGameFrozen, SetMemberReady,
		/// SetGameStarted, SetMemberSignaled, UpdateScore or UpdateUserInfo, since each of them
		/// dereferences m_user.
		/// </summary>
		private DeleUser m_user;
		/// <summary>
		/// Other members only, excluding m_user; AddMember and DelMember change it under m_lock.
		/// </summary>
		private List<DeleUser> m_oppos = new List<DeleUser>();
        private bool m_isFrozen;
        private bool m_isGameStarted;
        private object m_lock = new object();
        
        public Room(ProxyServer server, uint mapCode, byte cntMember)
        {
            m_server = server;
            m_mapCode = mapCode;
            m_cntMember = cntMember;
        }

        public uint MapCode
        {
            get
            {
                return m_mapCode;
            }
        }
        
        public byte MaxMember
        {
            get
            {
                return m_cntMember;
            }
        }

		public DeleUser User
        {
            get 
            {
				return m_user;
            }
        }
        
		/// <summary>
		/// Returns a copy taken under the lock, so callers can iterate it while AddMember or
		/// DelMember run on another thread. The DeleUser objects themselves are shared, not copied.
		/// </summary>
		public List<DeleUser> Oppos
        {
            get
            {
                lock (m_lock)
                {
					return new List<DeleUser>(m_oppos);
                }
            }
        }

        /// <summary>
        /// These flags are read and written outside m_lock. SetGameFrozen and SetGameStarted set
        /// them to true inside the lock.
        /// </summary>
        public bool IsFrozen
        {
            get
            {
                return m_isFrozen;
            }
            internal set
            {
                m_isFrozen = value;
            }
        }
        
        public bool IsGameStarted
        {
            get
            {
                return m_isGameStarted;
            }
            internal set
            {
                m_isGameStarted = value;
            }
        }
        
        /// <summary>
        /// Each action below is a request sent through the server. The room's local state changes
        /// only when the matching internal method is called later.
        /// </summary>
        public void ExitRoom()
        {
            m_server.ExitRoom();
        }
        
        public void SetReady(bool isReady)
        {
            m_server.SetReady(isReady);
        }
        
        public void SignalOthers()
        {
            m_server.SignalOthers();
        }
        
        public void PlayMultiStart()
        {
            m_server.PlayMultiStart();
        }

        public void PlayMultiEnd(bool isFailed, CaughtFishInMulti fish, uint perfectBonus, uint controlBonus)
        {
            m_server.PlayMultiEnd(isFailed, fish, perfectBonus, controlBonus);
        }

        public void PlayMultiItem(byte itemType)
        {
            m_server.PlayMultiItem(itemType);
        }
        
        public void AcquireMultiItem(byte itemType, bool isAcquired)
        {
            m_server.AcquireMultiItem(itemType, isAcquired);
        }

        //  Internal Methods.
        //
        internal void SetUser(DeleUser user)
        {
			m_user = user;
        }
        
        internal void AddMember(DeleUser duser)
        {
            lock (m_lock)
            {
				m_oppos.Add(duser);
            }
        }

        /// <summary>
        /// Removes only the first opponent with a matching serial number. The break is required
        /// because removing from m_oppos invalidates the foreach enumerator, and continuing would
        /// throw. An unknown userSN leaves the list unchanged.
        /// </summary>
        internal void DelMember(uint userSN)
        {
            lock (m_lock)
            {
				foreach(DeleUser duser in m_oppos)
				{
					if (duser.UserSN == userSN)
					{
						m_oppos.Remove(duser);
						break;
					}
				}
            }
        }
        
        /// <summary>
        /// Freezing also clears every member's ready flag, the local player included. Everyone must
        /// set ready again after a freeze.
        /// </summary>
        internal void SetGameFrozen()
        {
            lock (m_lock)
            {
                m_isFrozen = true;
                m_user.IsReady = false;
                foreach(DeleUser duser in m_oppos)
                {
                    duser.IsReady = false;
                }
            }
        }
        
        /// <summary>
        /// There is no else between the two checks, so m_oppos is scanned even when the local
        /// player matched. Only the first matching opponent is updated.
        /// </summary>
        internal void SetMemberReady(uint userSN, bool isReady)
        {
            lock (m_lock)
            {
                if (m_user.UserSN == userSN)
                {
                    m_user.IsReady = isReady;
                }
                foreach(DeleUser duser in m_oppos)
                {
                    if (duser.UserSN == userSN)
                    {
                        duser.IsReady = isReady;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Starting a game resets every member's Score to 0, so the deltas from UpdateScore
        /// accumulate from zero for each game.
        /// </summary>
        internal void SetGameStarted()
        {
            lock (m_lock)
            {
                m_isGameStarted = true;
                m_user.Score = 0;
                foreach(DeleUser duser in m_oppos)
                {
                    duser.Score = 0;
                }
            }
        }

        /// <summary>
        /// The flag is only ever set to true here and is not cleared in this class.
        /// </summary>
        internal void SetMemberSignaled(uint userSN)
        {
            lock (m_lock)
            {
                if (m_user.UserSN == userSN)
                {
                    m_user.IsSignaled = true;
                }
                foreach(DeleUser duser in m_oppos)
                {
                    if (duser.UserSN == userSN)
                    {
                        duser.IsSignaled = true;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// The local player is checked first; only if it doesn't match are opponents scanned. An
        /// unknown userSN changes nothing.
        /// </summary>
        internal void UpdateScore(uint userSN, int scoreDelta)
        {
            lock (m_lock)
            {
                if (m_user.UserSN == userSN)
                {
                    // The delta is added as a signed value and the result is floored at zero. For
                    // example, Score 5 with delta -8 gives -3, which becomes 0, while Score 5 with
                    // delta +3 gives 8.
                    int newScore = (int)m_user.Score + scoreDelta;
                    if (newScore < 0)
                        newScore = 0;
                    m_user.Score = (uint)newScore;
                }
                else
                {
                    foreach(DeleUser duser in m_oppos)
                    {
                        if (duser.UserSN == userSN)
                        {
                            int newScore = (int)duser.Score + scoreDelta;
                            if (newScore < 0)
                                newScore = 0;
                            duser.Score = (uint)newScore;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only the local player's record changes, whichever member won.
        /// </summary>
        internal void UpdateUserInfo(byte state, uint myRank, uint totalRank)
        {
            lock (m_lock)
            {
				// State 1 counts a win and state 2 a loss. Any other value, such as a draw,
				// changes neither counter but still increments PlayedTotal and overwrites both
				// ranks.
				if (state == 1) // Win
                {
					m_user.Win++;
                }
				else if (state == 2) // Lose
                {
					m_user.Lose++;
                }
				m_user.PlayedTotal++;
				m_user.MultiRank = myRank;
				m_user.TotalRank = totalRank;
            }
        }
    }
    /// <summary>
    /// Describes one fish from a single-player map; a list of these is passed to
    /// StageBox.PlaySingleResult. IsForSelling marks a fish for sale rather than for keeping.
    /// </summary>
    public class CaughtFishInMap
    {
        public CaughtFishInMap()
        {
        }

        public uint FishCode
        {
            get;
            set;
        }
        public byte FishGrade
        {
            get;
            set;
        }
        public uint Weight
        {
            get;
            set;
        }
        public uint Length
        {
            get;
            set;
        }
        public bool IsForSelling
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Best catch record for one fish kind on a stage: how many were caught and the highest grade,
    /// weight and length seen.
    /// </summary>
    public class RepFish : SimpleStreamSerializable, INwiSerializable
    {
        public RepFish() : 
                base(21062, 1, 1)
        {
        }
        
        //  Serialize into the stream.
        //
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            // Read Only;
            return true;
        }

        //  DeSerialize from the given stream.
        //
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try 
            {
                // The layout is 4+4+1+4+4 bytes, with FishGradeMax the only single-byte field.
                FishCode = decoder.Decode4();
                Count = decoder.Decode4();
                FishGradeMax = decoder.Decode1();
                WeightMax = decoder.Decode4();
                LengthMax = decoder.Decode4();
            }
            catch (Exception)
            {
                return false;
            }
            return decoder.IsValid();
        }

        /// <summary>
        /// Not part of the wire data. Stage.UpdateRepFish uses it to decide whether an incoming
        /// record replaces the stored one (true) or only refreshes its Count (false).
        /// </summary>
        internal bool IsMaxDirty
        {
            get;
            set;
        }

        public uint FishCode
        {
            get;
            internal set;
        }

        public uint Count
        {
            get;
            internal set;
        }

        public byte FishGradeMax
        {
            get;
            internal set;
        }

        public uint WeightMax
        {
            get;
            internal set;
        }

        public uint LengthMax
        {
            get;
            internal set;
        }
    }
    /// <summary>
    /// Detailed progress on one map, including its dictionary of RepFish keyed by FishCode.
    /// StageBox first creates these with only MapCode filled; a full deserialize later sets IsSync.
    /// </summary>
    public class Stage : SimpleStreamSerializable, INwiSerializable
    {
        /// <summary>
        /// Becomes true only after a full OnDeSerialize reads every field and every fish without an
        /// exception.
        /// </summary>
        private bool m_isSync;
        private uint m_mapCode;
        private uint m_cntClear;
        private uint m_cntFailed;
        private byte m_scoreArcade;
        private byte m_scoreSimulation;
        private byte m_failStArcade;
        private byte m_failStSimulation;
        private byte m_rankCode;
        private uint m_mapPoint;
        private Dictionary<uint, RepFish> m_repFishes = new Dictionary<uint,RepFish>();
        
        public Stage() : 
                base(21332, 1, 1)
        {
        }
        
        //  Serialize into the stream.
        //
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            // Read Only!
            return true;
        }

        //  DeSerialize from the given stream.
        //
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try 
            {
                m_mapCode = decoder.Decode4();
                m_cntClear = decoder.Decode4();
                m_cntFailed = decoder.Decode4();
                m_scoreArcade = decoder.Decode1();
                m_scoreSimulation = decoder.Decode1();
                m_failStArcade = decoder.Decode1();
                m_failStSimulation = decoder.Decode1();
                m_rankCode = decoder.Decode1();
                m_mapPoint = decoder.Decode4();
                // The fish count is one byte, so a stage carries at most 255 fish records.
                byte cnt = decoder.Decode1();
                for (byte i=0; i<cnt; i++)
                {
					RepFish fish = new RepFish();
                    // Each fish reads its own bytes from the same stream, right after the stage
                    // header. The loop therefore depends on each RepFish consuming exactly its own
                    // record.
                    fish.DeSerialize(stream);
					// Entries are added to the existing dictionary without clearing it. A FishCode
					// already present, whether repeated in the stream or left from an earlier
					// read, makes Add throw, and the method returns false with m_isSync unchanged.
					m_repFishes.Add(fish.FishCode, fish);
                }
                m_isSync = true;
            }
            catch (Exception)
            {
                return false;
            }
            return decoder.IsValid();
        }

        public bool IsSync
        {
            get
            {
                return m_isSync;
            }
        }

        public uint MapCode
        {
            get
            {
                return m_mapCode;
            }
            internal set
            {
                m_mapCode = value;
            }
        }

        public uint CntClear
        {
            get
            {
                return m_cntClear;
            }
            internal set
            {
                m_cntClear = value;
            }
        }

        public uint CntFailed
        {
            get
            {
                return m_cntFailed;
            }
            internal set
            {
                m_cntFailed = value;
            }
        }

        public byte ScoreArcade
        {
            get
            {
                return m_scoreArcade;
            }
            internal set
            {
                m_scoreArcade = value;
            }
        }

        public byte ScoreSimulation
        {
            get
            {
                return m_scoreSimulation;
            }
            internal set
            {
                m_scoreSimulation = value;
            }
        }

        public byte FailStArcade
        {
            get
            {
                return m_failStArcade;
            }
            internal set
            {
                m_failStArcade = value;
            }
        }

        public byte FailStSimulation
        {
            get
            {
                return m_failStSimulation;
            }
            internal set
            {
                m_failStSimulation = value;
            }
        }

        public byte RankCode
        {
            get
            {
                return m_rankCode;
            }
            internal set
            {
                m_rankCode = value;
            }
        }

        public uint MapPoint
        {
            get
            {
                return m_mapPoint;
            }
            internal set
            {
                m_mapPoint = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes by a caller are seen by
        /// UpdateRepFish.
        /// </summary>
        public Dictionary<uint, RepFish> RepFishes
        {
            get
            {
                return m_repFishes;
            }
        }
        
        /// <summary>
        /// Merges incoming records by FishCode. A new code is added. An existing code whose new
        /// record is flagged IsMaxDirty is replaced by the new object. Otherwise only Count is
        /// copied onto the stored record, and its maxima are kept. For example, stored Count 3,
        /// WeightMax 900 and incoming Count 4 without the flag give Count 4, WeightMax 900.
        /// </summary>
        internal void UpdateRepFish(List<RepFish> fishes)
        {
            foreach(RepFish newFish in fishes)
            {
                RepFish oldFish;
                if (m_repFishes.TryGetValue(newFish.FishCode, out oldFish))
                {
                    if (newFish.IsMaxDirty)
                    {
                        // Remove followed by Add puts the new object under the same key.
                        m_repFishes.Remove(newFish.FishCode);
                        m_repFishes.Add(newFish.FishCode, newFish);
                    }
                    else
                    {
                        oldFish.Count = newFish.Count;
                    }
                }
                else
                {
                    m_repFishes.Add(newFish.FishCode, newFish);
                }
            }
        }
    }
    /// <summary>
    /// The player's set of stages keyed by map code, plus forwarding of single-player requests to
    /// the ProxyServer. Deserialization lists only the map codes. Details arrive later through
    /// SetStage or UpdateStage.
    /// </summary>
    public class StageBox : SimpleStreamSerializable, INwiSerializable
    {
        /// <summary>
        /// Null until SetServer is called, and the three public request methods dereference it.
        /// </summary>
        private ProxyServer m_server;
        private Dictionary<uint, Stage> m_stages = new Dictionary<uint, Stage>();
        
        public StageBox() : 
                base(21314, 1, 1)
        {
        }
        
        //  Serialize into the stream.
        //
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            // Read Only
            return true;
        }

        //  DeSerialize from the given stream.
        //
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try 
            {
                // The box is cleared before reading, so each deserialize replaces the whole stage
                // set. The Stage objects that callers got earlier are no longer tracked.
                m_stages.Clear();
				byte cnt = decoder.Decode1();
				for (byte i=0; i<cnt; i++)
				{
					Stage stage = new Stage();
					// Only the map code is on the wire here; the other Stage fields stay at
					// defaults and IsSync stays false.
					stage.MapCode = decoder.Decode4();
					// A map code repeated in the stream makes Add throw, so the method returns
					// false with the box holding only the stages read before it.
					m_stages.Add(stage.MapCode, stage);
				}
            }
            catch (Exception)
            {
                return false;
            }
            return decoder.IsValid();
        }

        /// <summary>
        /// The byte argument is used as a map code key, not a position. index 3 returns the stage
        /// whose MapCode is 3, and a code not in the box throws KeyNotFoundException.
        /// </summary>
        public Stage this[byte index]
        {
            get
            {
				return m_stages[(uint)index];
            }
        }
        
        /// <summary>
        /// Returns a new dictionary each call, so adding or removing entries in it doesn't affect
        /// the box. The Stage objects inside are the same instances.
        /// </summary>
        public Dictionary<uint, Stage> Stages
        {
            get
            {
				Dictionary<uint, Stage> dic = new Dictionary<uint, Stage>(m_stages);
				return dic;
            }
        }
        
        public void GetStageDetail(uint mapCode)
        {
            m_server.GetStageDetail(mapCode);
        }
        
        public void PlaySingleResult(uint mapCode, bool isArcade, bool isClear, bool isFailed, byte cntFailStreak, byte score, uint mapPointDelta, List<CaughtFishInMap> fishes)
        {
            m_server.PlaySingleResult(mapCode, isArcade, isClear, isFailed, cntFailStreak, score, mapPointDelta, fishes);
        }

        public void PlaySingleRecord(byte perfectMov1, byte perfectMov2, byte perfectMov3, byte perfectMov4, byte perfectMov5, byte lineBreak)
        {
            m_server.PlaySingleRecord(perfectMov1, perfectMov2, perfectMov3, perfectMov4, perfectMov5, lineBreak);
        }
        //  Internal Methods.
        internal void SetServer(ProxyServer server)
        {
            m_server = server;
        }

        /// <summary>
        /// Inserts the stage or replaces any stage with the same MapCode; unlike OnDeSerialize, it
        /// does not throw on an existing key.
        /// </summary>
        internal void SetStage(Stage stage)
        {
            m_stages.Remove(stage.MapCode);
            m_stages.Add(stage.MapCode, stage);
        }
        
        /// <summary>
        /// Updates the stored stage in place, so references to it stay valid. A map code not
        /// already in the box is ignored. MapCode and RankCode are not copied, and the fish list is
        /// merged through Stage.UpdateRepFish rather than replaced.
        /// </summary>
        internal void UpdateStage(Stage stage, List<RepFish> fishes)
        {
            Stage oldStage;
            if (m_stages.TryGetValue(stage.MapCode, out oldStage))
            {
                oldStage.CntClear = stage.CntClear;
                oldStage.CntFailed = stage.CntFailed;
                oldStage.ScoreArcade = stage.ScoreArcade;
                oldStage.ScoreSimulation = stage.ScoreSimulation;
                oldStage.FailStArcade = stage.FailStArcade;
                oldStage.FailStSimulation = stage.FailStSimulation;
                oldStage.MapPoint = stage.MapPoint;
                oldStage.UpdateRepFish(fishes);
            }
        }
    }
    /// <summary>
    /// A value type, so copies of it are independent and a default instance has GoodsCode 0 and
    /// Extra 0.
    /// </summary>
    public struct MultipleGoods
    {
        public uint GoodsCode
        {
            get;
            set;
        }
        public byte Extra
        {
            get;
            set;
        }
    }
    /// <summary>
    /// One gift as read on this client. Setters are internal, so outside code only reads it.
    /// ExpiringRemainedSeconds is a remaining duration rather than a fixed time, so it reflects the
    /// moment it was set.
    /// </summary>
    public class Gift
    {
        public Gift()
        {
        }

        public ulong GiftSN
        {
            get;
            internal set;
        }
        
        public uint GoodsCode
        {
            get;
            internal set;
        }
        
        public string SenderNickname
        {
            get;
            internal set;
        }
        
        public GIFT_TYPE GiftType
        {
            get;
            internal set;
        }
        
        public uint ExpiringRemainedSeconds
        {
            get;
            internal set;
        }
    }
    /// <summary>
    /// A received notice with a serial number, title, body and receive time; only code in this
    /// assembly can set these values.
    /// </summary>
    public class Notice
    {
        public Notice()
        {
        }
        
        public ulong NoticeSN
        {
            get;
            internal set;
        }
        
        public string Title
        {
            get;
            internal set;
        }
        
        public string Contents
        {
            get;
            internal set;
        }
        
        public DateTime ReceivedDate
        {
            get;
            internal set;
        }
    }
    /// <summary>
    /// A gift tied to a caught fish, naming both its own serial and the fish's serial, with a
    /// one-byte food count.
    /// </summary>
    public class CaughtFishGift
    {
        public CaughtFishGift()
        {
        }
        
        public ulong CFGiftSN
        {
            get;
            internal set;
        }
        
        public ulong CaughtFishSN
        {
            get;
            internal set;
        }
        
        public byte CntFood
        {
            get;
            internal set;
        }
    }
}
