/*
 * Request with an empty body and no transaction number. The reply gives a result code and the ID
 * as an ANSI string, and the ID is read regardless of the result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetGuestIDPacket :CloneableSmartPacket
  {
    public uint m_resultCode;
    public string m_guestID;

    public GetGuestIDPacket()
    {
      m_code = 6;
    }

    public override object Clone()
    {
      GetGuestIDPacket packet = new GetGuestIDPacket{};
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_resultCode = issStream.Decode4();
      m_guestID = issStream.DecodeAnsiToString();

      return issStream.CheckSignature();
    }
  }
}
