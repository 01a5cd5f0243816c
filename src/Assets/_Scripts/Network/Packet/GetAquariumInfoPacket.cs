/*
 * Requests a summary of the aquariums. The request sends only the transaction number. On a zero
 * result code the reply's byte buffer is deserialized into a new AquariumBox, and the signature is
 * checked only if that parse succeeded.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetAquariumInfoPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public AquariumBox m_aquariumBox;

    public GetAquariumInfoPacket()
    {
      m_code = 22;
    }

    public override object Clone()
    {
      GetAquariumInfoPacket packet = new GetAquariumInfoPacket
      {
        m_transNum = m_transNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();

      if (m_resultCode == 0)
      {
        m_aquariumBox = new AquariumBox();
      
        SimpleStream ss = new SimpleStream();
        // Unlike the neighbouring buffer-based replies, SetBuffer is called here with false
        // instead of true.
        ss.SetBuffer(issStream.DecodeBuffer(), false);
        result = m_aquariumBox.DeSerialize(ss);
      }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
