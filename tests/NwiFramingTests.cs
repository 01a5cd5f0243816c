using System;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2.Packet;
using Xunit;

// The NWI framing: a packet encodes to a signed frame and a reply frame decodes back into the packet.
public class NwiFramingTests
{
	// a reply body as the server writes it: the same OSmartStream calls, so the signature matches
	static byte[] ReplyFrame(Action<OSmartStream> write, bool encrypt = true)
	{
		OSmartStream stream = new OSmartStream();
		write(stream);
		stream.CompressBuffer(false, encrypt, 0x5A17C0DE);
		byte[] frame = new byte[stream.m_compBuf.Size];
		Array.Copy(stream.m_compBuf.Buffer, frame, frame.Length);
		return frame;
	}

	static ISmartStream Open(byte[] frame)
	{
		ISmartStream stream = new ISmartStream();
		uint read = 0;
		Assert.True(stream.SetBuffer(frame, ref read));
		Assert.Equal((uint)frame.Length, read);
		return stream;
	}

	[Fact]
	public void RequestEncodesToAFrameAndReplyDecodesIntoThePacket()
	{
		CheckNicknamePacket packet = new CheckNicknamePacket { m_nickname = "Angler" };
		packet.PrepareSendBuffer();
		byte[] sent = packet.EncodedBuffer.Buffer;
		int payloadSize = (sent[0] << 8) | sent[1];
		Assert.Equal(packet.EncodedBuffer.Size, payloadSize + 4);
		Assert.Equal(5, (sent[2] << 8) | sent[3]);
		Assert.Equal(2, sent[8] & 2);   // the body goes out encrypted

		byte[] payload = new byte[payloadSize];
		Array.Copy(sent, 4, payload, 0, payloadSize);
		ISmartStream request = Open(payload);
		Assert.Equal("Angler", request.DecodeUnicodeToString());
		Assert.True(request.CheckSignature());

		CheckNicknamePacket reply = new CheckNicknamePacket();
		Assert.True(reply.DoDecoding(Open(ReplyFrame(s => { s.Encode4(0); s.Encode1(3); }))));
		Assert.Equal(0u, reply.m_resultCode);
		Assert.Equal(3, reply.m_flags);
	}

	[Fact]
	public void ReplyWithAnotherSignatureIsRefused()
	{
		byte[] frame = ReplyFrame(s => { s.Encode4(0); s.Encode1(1); });
		frame[15] ^= 0x40;
		Assert.False(new CheckNicknamePacket().DoDecoding(Open(frame)));

		// fields written in another shape than the client reads: the values line up, the signature does not
		frame = ReplyFrame(s => { s.Encode2(0); s.Encode2(0); s.Encode1(1); }, encrypt: false);
		Assert.False(new CheckNicknamePacket().DoDecoding(Open(frame)));
	}

	[Fact]
	public void ShortOrForeignBuffersAreNotDecoded()
	{
		byte[] frame = ReplyFrame(s => { s.Encode4(0); s.Encode1(1); });
		uint read = 7;
		byte[] foreign = (byte[])frame.Clone();
		foreign[0] = 0x19;
		Assert.False(new ISmartStream().SetBuffer(foreign, ref read));
		Assert.Equal(0u, read);

		byte[] cut = new byte[frame.Length - 3];
		Array.Copy(frame, cut, cut.Length);
		Assert.ThrowsAny<ArgumentException>(() => new ISmartStream().SetBuffer(cut, ref read));

		// a body shorter than the fields the packet reads
		ISmartStream shortBody = Open(ReplyFrame(s => s.Encode4(0)));
		Assert.Throws<OverflowException>(() => new CheckNicknamePacket().DoDecoding(shortBody));
	}
}
