/*
 * Requests a record. The request sends only the transaction number. On a zero result code the
 * reply's byte buffer is deserialized into a new Record, and the signature is checked only if that
 * parse succeeded.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetRecordPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public Record m_record;

    public GetRecordPacket()
    {
      m_code = 37;
    }

    public override object Clone()
    {
      GetRecordPacket packet = new GetRecordPacket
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
        m_record = new Record();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_record.DeSerialize(ss);
      }

      // A false result from DeSerialize is returned as it is, and the signature check is skipped.
      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
