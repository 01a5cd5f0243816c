/*
 * Fetches one aquarium by number. The request sends the transaction number and the aquarium
 * number. The reply echoes both with a result code, and on a zero result it carries a byte buffer,
 * which is wrapped in a SimpleStream and deserialized into a new Aquarium.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetAquariumDetailPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_aquaNum;
    public Aquarium m_aquarium;

    public GetAquariumDetailPacket()
    {
      m_code = 23;
    }

    public override object Clone()
    {
      GetAquariumDetailPacket packet = new GetAquariumDetailPacket
      {
        m_transNum = m_transNum,
        m_aquaNum = m_aquaNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_aquaNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_aquaNum = issStream.Decode1();

      if (m_resultCode == 0)
      {
        m_aquarium = new Aquarium();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_aquarium.DeSerialize(ss);
      }

      // The signature is checked only if deserialization succeeded, so a failed parse returns
      // false and skips the signature check.
      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
