/*
 * Requests a summary of the stages. The request sends only the transaction number. On a zero
 * result code the reply's byte buffer is deserialized into a new StageBox, and the signature is
 * checked only if that parse succeeded.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetStageInfoPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public StageBox m_stageBox;

    public GetStageInfoPacket()
    {
      m_code = 31;
    }

    public override object Clone()
    {
      GetStageInfoPacket packet = new GetStageInfoPacket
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

      // On a non-zero result nothing is read apart from the signature, and any earlier box stays
      // in place.
      if (m_resultCode == 0)
      {
        m_stageBox = new StageBox();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_stageBox.DeSerialize(ss);
      }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
