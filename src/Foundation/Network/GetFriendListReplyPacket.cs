/*
 * The request side sends only the transaction number. Decoding reads the transaction number, a
 * result code, a raw byte buffer and a one-byte last-packet flag, then checks the signature.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetFriendListReplyPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte[] m_buffer;
    public byte m_isLastPacket = 0;

    public GetFriendListReplyPacket()
    {
      m_code = 59;
    }

    public override object Clone()
    {
      GetFriendListReplyPacket packet = new GetFriendListReplyPacket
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
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      // The buffer is stored as raw bytes and is not parsed here.
      m_buffer = issStream.DecodeBuffer();
      m_isLastPacket = issStream.Decode1();

      return issStream.CheckSignature();
    }
  }
}
