/*
 * Action request and reply. The request sends the transaction number, a one-byte action id and
 * four four-byte parameters. The reply returns the transaction number, a result code and the
 * action id, and includes the four parameters only when the call succeeded.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class DoActionPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_actionId = 0;
    public uint m_param1 = 0;
    public uint m_param2 = 0;
    public uint m_param3 = 0;
    public uint m_param4 = 0;

    public DoActionPacket()
    {
      m_code = 66;
    }

    public override object Clone()
    {
      DoActionPacket packet = new DoActionPacket
      {
        m_transNum = m_transNum,
        m_actionId = m_actionId,
        m_param1 = m_param1,
        m_param2 = m_param2,
        m_param3 = m_param3,
        m_param4 = m_param4
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_actionId);
      ossStream.Encode4(m_param1);
      ossStream.Encode4(m_param2);
      ossStream.Encode4(m_param3);
      ossStream.Encode4(m_param4);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_actionId = issStream.Decode1();

      // The parameters are read only when the result code is zero. On failure the reply stops
      // after the action id, so the parameters keep the values that were sent in the request.
      if (m_resultCode == 0)
      {
        m_param1 = issStream.Decode4();
        m_param2 = issStream.Decode4();
        m_param3 = issStream.Decode4();
        m_param4 = issStream.Decode4();
      }

      return issStream.CheckSignature();
    }
  }
}
