/*
 * Holds the client's cached view of a player's aquariums, filled by decoding server streams.
 * AquariumBox decodes item quantities and an aquarium count, creating empty Aquarium placeholders
 * keyed 0 to count-1. Each Aquarium decodes its own fishes and positioned objects and is installed
 * with SetAquarium. AquariumBox's public methods pass requests to the ProxyServer given by
 * SetServer, and its internal methods change the cached dictionaries in place, looking aquariums
 * up by number and skipping unknown numbers or serial numbers.
 */
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;
using System;
using System.Collections.Generic;

namespace ElmeMex.Game.BigFish2
{
    #region Aquarium
    /// <summary>
    /// Plain fish record filled by Aquarium.OnDeSerialize or passed in through AddFishes; AquaNum
    /// is copied from the owning aquarium rather than read per fish from the stream.
    /// </summary>
    public class CaughtFish
    {
        public CaughtFish()
        { }
        public ulong SN { get; internal set; }
        public byte AquaNum { get; internal set; }
        public UInt32 FishCode { get; internal set; }
        public byte FishGrade { get; internal set; }
        public UInt32 Weight { get; internal set; }
        public UInt32 Length { get; internal set; }
        public UInt32 RemainedLifeTime { get; internal set; }
        public byte CntEaten { get; internal set; }
    }

    /// <summary>
    /// Placed-item record; the four layout fields arrive as unsigned 4-byte values cast to int, so
    /// in the default unchecked context a wire value of 0xFFFFFFFF becomes -1.
    /// </summary>
    public class PositionedObject
    {
        public PositionedObject()
        { }
        public ulong SN { get; internal set; }
        public byte AquaNum { get; internal set; }
        public UInt32 ItemCode { get; internal set; }
        public int PosX { get; internal set; }
        public int PosY { get; internal set; }
        public int Scale { get; internal set; }
        public int LayerAndSeq { get; internal set; }
    }

    /// <summary> [내부사용전용] 서버에서 클라로 요청 </summary>
    public class Aquarium : SimpleStreamSerializable, INwiSerializable
    {
        public Aquarium() : base(NwiSerializableKind.AQUARIUM, 1, 1) { }
        public byte AquaNum { get; internal set; }
        public byte Grade { get; internal set; }

        /// <summary>
        /// Keyed by object SN and exposed live through PositionedItems, so
        /// AquariumBox.UpdatePosObject and DeleteItem edit this dictionary directly.
        /// </summary>
        private Dictionary<ulong, PositionedObject> m_positionedItems = new Dictionary<ulong, PositionedObject>();
        public Dictionary<ulong, PositionedObject> PositionedItems { get { return this.m_positionedItems; } }

        private Dictionary<ulong, CaughtFish> m_caughtFishes = new Dictionary<ulong, CaughtFish>();
        public Dictionary<ulong, CaughtFish> CaughtFishes { get { return m_caughtFishes; } }

        /// <summary>
        /// False for placeholders made by AquariumBox.OnDeSerialize or UpdateAquarium; becomes true
        /// only when a full decode of this instance gets past both loops.
        /// </summary>
        private bool m_isSync;
        public bool IsSync { get { return m_isSync; } }

        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            return true;
        }

        /// <summary>
        /// Wire order is AquaNum, Grade, a 1-byte fish count (so at most 255), then 27 bytes per
        /// fish (8+4+1+4+4+4+1), a 1-byte object count, then 28 bytes per object (8+4+4×4). Two
        /// fishes and one object take 2+1+54+1+28 = 86 bytes. The dictionaries are not cleared
        /// first, so a repeated SN makes Add throw and the method return false.
        /// </summary>
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try
            {
                this.AquaNum = decoder.Decode1();
                this.Grade = decoder.Decode1();

                byte caughtFishCnt = decoder.Decode1();
                for (byte i = 0; i < caughtFishCnt; i++)
                {
                    CaughtFish caughtFish = new CaughtFish();
                    caughtFish.SN = decoder.Decode8();
                    caughtFish.FishCode = decoder.Decode4();
                    caughtFish.FishGrade = decoder.Decode1();
                    caughtFish.Weight = decoder.Decode4();
                    caughtFish.Length = decoder.Decode4();
                    caughtFish.RemainedLifeTime = decoder.Decode4();
                    caughtFish.CntEaten = decoder.Decode1();
                    // The per-fish record carries no aquarium number; setting it here lets
                    // AquariumBox.AddFishes route the fish back to this aquarium by number.
                    caughtFish.AquaNum = this.AquaNum;
                    this.m_caughtFishes.Add(caughtFish.SN, caughtFish);
                }

                byte posObjCnt = decoder.Decode1();
                for (byte i = 0; i < posObjCnt; i++)
                {
                    PositionedObject posObj = new PositionedObject();
                    posObj.SN = decoder.Decode8();
                    posObj.ItemCode = decoder.Decode4();
                    posObj.PosX = (int)decoder.Decode4();
                    posObj.PosY = (int)decoder.Decode4();
                    posObj.Scale = (int)decoder.Decode4();
                    posObj.LayerAndSeq = (int)decoder.Decode4();
                    posObj.AquaNum = this.AquaNum;
                    this.m_positionedItems.Add(posObj.SN, posObj);
                }

                // Set before the validity check below, so an instance can read as synced even when
                // the method returns false.
                this.m_isSync = true;
            }
            catch (Exception)
            {
                return false;
            }

            // Any exception during decoding yields false; otherwise the result is the decoder's
            // own IsValid answer.
            return decoder.IsValid();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate SN; AddFishes and SetFishAquarium call this without
        /// catching.
        /// </summary>
        internal void AddFish(CaughtFish fish)
        {
            this.m_caughtFishes.Add(fish.SN, fish);
        }

        /// <summary>
        /// An unknown SN is ignored, so a state change for a fish not in this aquarium is lost
        /// silently.
        /// </summary>
        internal void UpdateFishState(ulong fishSN, UInt32 remainedLife, byte eatenCnt)
        {
            CaughtFish fish;
            if (this.m_caughtFishes.TryGetValue(fishSN, out fish))
            {
                fish.RemainedLifeTime = remainedLife;
                fish.CntEaten = eatenCnt;
            }
        }

        internal void UpdateFishLifeTime(ulong fishSN, UInt32 remainedLife)
        {
            CaughtFish fish;
            if (this.m_caughtFishes.TryGetValue(fishSN, out fish))
            {
                fish.RemainedLifeTime = remainedLife;
            }
        }

        /// <summary>
        /// TryGetValue leaves fish null when the SN is absent, and SetFishAquarium relies on that
        /// null to skip the move.
        /// </summary>
        internal void DelFish(ulong fishSN, out CaughtFish fish)
        {
            if (this.m_caughtFishes.TryGetValue(fishSN, out fish))
            {
                this.m_caughtFishes.Remove(fishSN);
            }
        }
    }

    /// <summary> [내부사용전용] 서버에서 클라로 요청 </summary>
    public class AquariumBox : SimpleStreamSerializable, INwiSerializable
    {
        private ProxyServer m_server;
        /// <summary>
        /// Item code to quantity; the Items getter returns a new dictionary, so callers editing it
        /// do not change this cache.
        /// </summary>
        private Dictionary<UInt32, UInt16> m_items = new Dictionary<UInt32, UInt16>();
        public Dictionary<UInt32, UInt16> Items { get { return new Dictionary<UInt32, UInt16>(this.m_items); } }

        private Dictionary<byte, Aquarium> m_aquariums = new Dictionary<byte, Aquarium>();
        /// <summary>
        /// Copies only the dictionary; the Aquarium objects are shared, so changes made through
        /// them reach the cache.
        /// </summary>
        public Dictionary<byte, Aquarium> Aquariums { get { return new Dictionary<byte, Aquarium>(this.m_aquariums); } }
        /// <summary>
        /// Throws KeyNotFoundException for a number that has no aquarium.
        /// </summary>
        public Aquarium this[byte index] { get { return this.m_aquariums[index]; } }

        public AquariumBox() : base(NwiSerializableKind.AQUARIUM_BOX, 1, 1) { }
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            return true;
        }

        /// <summary>
        /// Both dictionaries are cleared, so each decode replaces the whole box. Placeholders are
        /// keyed by loop index: a count of 3 gives keys 0, 1 and 2, each with AquaNum and Grade
        /// left at 0 and IsSync false until SetAquarium swaps in a decoded aquarium.
        /// </summary>
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try
            {
                this.m_items.Clear();
                byte itemCnt = decoder.Decode1();
                for (byte i = 0; i < itemCnt; i++)
                {
                    UInt32 code = decoder.Decode4();
                    UInt16 quantity = decoder.Decode2();
                    this.m_items.Add(code, quantity);
                }

                this.m_aquariums.Clear();
                byte aquaCnt = decoder.Decode1();
                for (byte i = 0; i < aquaCnt; i++)
                {
                    this.m_aquariums.Add(i, new Aquarium());
                }
            }
            catch (Exception)
            {
                return false;
            }

            return decoder.IsValid();
        }

        /// <summary>
        /// Like the other request methods below, it only forwards to m_server and leaves local
        /// state alone; SetServer must run first or m_server is null and the call throws.
        /// </summary>
        public void GetAquariumDetail(byte aquaNum)
        {
            m_server.GetAquariumDetail(aquaNum);
        }

        public void UseItem(UInt32 itemCode, UInt16 quantity)
        {
            m_server.UseAquariumItem(itemCode, quantity);
        }

        public void UseItemToOther(UInt32 otherUserSN, ulong caughtFishSN, UInt32 itemCode, UInt16 quantity)
        {
            m_server.UseAquariumItemToOther(otherUserSN, caughtFishSN, itemCode, quantity);
        }

        public void PositionItem(byte aquaNum, ulong itemSN, int posX, int posY, int scale, int layerAndSeq)
        {
            m_server.PositionItem(aquaNum, itemSN, posX, posY, scale, layerAndSeq);
        }

        public void ChangeFishState(byte aquaNum, ulong fishSN, UInt32 remainedLife, byte eatenCnt)
        {
            m_server.ChangeFishState(aquaNum, fishSN, remainedLife, eatenCnt);
        }

        public void MoveFish(byte srcAquaNum, ulong fishSN, byte dstAquaNum)
        {
            m_server.MoveFish(srcAquaNum, fishSN, dstAquaNum);
        }

        public void SellItemInAquarium(byte aquaNum, bool isFish, ulong itemSN)
        {
            m_server.SellItemInAquarium(aquaNum, isFish, itemSN);
        }

        public void CreateCoin(byte aquaNum, ulong fishSN, UInt32 seconds)
        {
            m_server.CreateCoin(aquaNum, fishSN, seconds);
        }

        public void ResurrectFish(byte aquaNum, ulong fishSN, bool isDeleting)
        {
            m_server.ResurrectFish(aquaNum, fishSN, isDeleting);
        }

        internal void SetServer(ProxyServer server)
        {
            this.m_server = server;
        }

        /// <summary>
        /// Remove then Add replaces any existing entry under aquarium.AquaNum, for example a
        /// placeholder from OnDeSerialize; Remove on a missing key does nothing.
        /// </summary>
        internal void SetAquarium(Aquarium aquarium)
        {
            this.m_aquariums.Remove(aquarium.AquaNum);
            this.m_aquariums.Add(aquarium.AquaNum, aquarium);
        }

        /// <summary>
        /// Upsert by item code; a quantity of 0 is stored as an entry, not removed.
        /// </summary>
        internal void UpdateItem(UInt32 itemCode, UInt16 quantity)
        {
            this.m_items.Remove(itemCode);
            this.m_items.Add(itemCode, quantity);
        }

        /// <summary>
        /// Changes only objects that already exist; unlike the overload below, it never inserts,
        /// and an unknown aquarium or SN is ignored.
        /// </summary>
        internal void UpdatePosObject(byte aquaNum, ulong itemSN, int posX, int posY, int scale, int layerAndSeq)
        {
            Aquarium aquarium;
            PositionedObject obj;
            if (this.m_aquariums.TryGetValue(aquaNum, out aquarium) &&
                aquarium.PositionedItems.TryGetValue(itemSN, out obj))
            {
                obj.PosX = posX;
                obj.PosY = posY;
                obj.Scale = scale;
                obj.LayerAndSeq = layerAndSeq;
            }
        }

        /// <summary>
        /// Routes by posObject.AquaNum and, when the SN is new, stores the passed instance itself,
        /// so later edits to that instance show in the cache.
        /// </summary>
        internal void UpdatePosObject(PositionedObject posObject)
        {
            Aquarium aquarium;
            PositionedObject obj;
            if (this.m_aquariums.TryGetValue(posObject.AquaNum, out aquarium))
            {
                if (aquarium.PositionedItems.TryGetValue(posObject.SN, out obj))
                {
                    obj.PosX = posObject.PosX;
                    obj.PosY = posObject.PosY;
                    obj.Scale = posObject.Scale;
                    obj.LayerAndSeq = posObject.LayerAndSeq;
                }
                else
                {
                    aquarium.PositionedItems.Add(posObject.SN, posObject);
                }
            }
        }

        /// <summary>
        /// Fishes whose AquaNum matches no aquarium are dropped; a duplicate SN throws partway
        /// through, leaving earlier fishes already added.
        /// </summary>
        internal void AddFishes(List<CaughtFish> fishes)
        {
            foreach (CaughtFish fish in fishes)
            {
                Aquarium aquarium;
                if (this.m_aquariums.TryGetValue(fish.AquaNum, out aquarium))
                {
                    aquarium.AddFish(fish);
                }
            }
        }

        internal void UpdateFishState(byte aquaNum, ulong fishSN, UInt32 remainedLife, byte eatenCnt)
        {
            Aquarium aquarium;
            if (this.m_aquariums.TryGetValue(aquaNum, out aquarium))
            {
                aquarium.UpdateFishState(fishSN, remainedLife, eatenCnt);
            }
        }

        internal void UpdateFishLifeTime(byte aquaNum, ulong fishSN, UInt32 remainedLife)
        {
            Aquarium aquarium;
            if (this.m_aquariums.TryGetValue(aquaNum, out aquarium))
            {
                aquarium.UpdateFishLifeTime(fishSN, remainedLife);
            }
        }

        /// <summary>
        /// Moves nothing unless both aquariums exist and the fish is found in the source; the moved
        /// fish keeps its AquaNum property unchanged, still holding the source number.
        /// </summary>
        internal void SetFishAquarium(byte srcAquaNum, ulong fishSN, byte dstAquaNum)
        {
            Aquarium srcAqua;
            Aquarium dstAqua;
            if (this.m_aquariums.TryGetValue(srcAquaNum, out srcAqua) &&
                this.m_aquariums.TryGetValue(dstAquaNum, out dstAqua))
            {
                CaughtFish fish;
                srcAqua.DelFish(fishSN, out fish);
                if (fish != null)
                {
                    dstAqua.AddFish(fish);
                }
            }
        }

        /// <summary>
        /// isFish chooses the dictionary; removing a missing SN is a no-op because
        /// Dictionary.Remove just returns false.
        /// </summary>
        internal void DeleteItem(byte aquaNum, bool isFish, ulong itemSN)
        {
            Aquarium aquarium;
            if (this.m_aquariums.TryGetValue(aquaNum, out aquarium))
            {
                if (isFish)
                {
                    aquarium.CaughtFishes.Remove(itemSN);
                }
                else
                {
                    aquarium.PositionedItems.Remove(itemSN);
                }
            }
        }

        /// <summary>
        /// Upsert by number; a newly created aquarium has no fishes or objects and IsSync false
        /// until a detailed decode replaces it through SetAquarium.
        /// </summary>
        internal void UpdateAquarium(byte aquaNum, byte grade)
        {
            Aquarium aquarium;
            if (this.m_aquariums.TryGetValue(aquaNum, out aquarium))
            {
                aquarium.Grade = grade;
            }
            else
            {
                aquarium = new Aquarium();
                aquarium.AquaNum = aquaNum;
                aquarium.Grade = grade;
                this.m_aquariums.Add(aquarium.AquaNum, aquarium);
            }
        }
    }
    #endregion

    #region Common
    /// <summary>
    /// Pairs a user's identity fields with one Aquarium; unlike the types above, every property has
    /// a public setter.
    /// </summary>
    public class UserAquarium
    {
        public UInt32 UserSN { get; set; }
        public USER_TYPE_CODE TypeCode { get; set; }
        public string UserID { get; set; }
        public string Nickname { get; set; }
        public UInt32 PointAqua { get; set; }
        public Aquarium Aquarium { get; set; }

    }
    #endregion
}
