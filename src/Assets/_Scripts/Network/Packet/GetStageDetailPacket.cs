/*
 * Requests one stage by map code. The request sends the transaction number and a four-byte map
 * code. The reply echoes both along with a result code, and only on a zero result is the byte
 * buffer that follows deserialized into a new Stage.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetStageDetailPacket :CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public uint m_mapCode = 0;
    public Stage m_stage;

    public GetStageDetailPacket()
    {
      m_code = 32;
    }

    public override object Clone()
    {
      GetStageDetailPacket packet = new GetStageDetailPacket
      {
        m_transNum = m_transNum,
        m_mapCode = m_mapCode
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum) ;
      ossStream.Encode4(m_mapCode);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;
      
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      // The map code is read before the result check, so it is echoed even when the call fails.
      m_mapCode = issStream.Decode4();

      if (m_resultCode == 0)
      {
        m_stage = new Stage();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_stage.DeSerialize(ss);
      }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
