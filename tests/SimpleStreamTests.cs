using System;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;
using Xunit;

// SimpleStream: the blobs carried inside a packet's buffer field (and the on-disk cache).
public class SimpleStreamTests
{
	static byte[] Blob(SimpleStream.SimpleStreamSerializable obj)
	{
		SimpleStream stream = new SimpleStream();
		Assert.True(obj.Serialize(stream));
		byte[] blob = new byte[stream.GetBufferSize()];
		Array.Copy(stream.GetBufferPtr(), blob, blob.Length);
		return blob;
	}

	static SimpleStream Open(byte[] blob)
	{
		SimpleStream stream = new SimpleStream();
		Assert.True(stream.SetBuffer(blob, false));
		return stream;
	}

	[Fact]
	public void SerializableRoundTripsThroughItsBlob()
	{
		MiniGame sent = new MiniGame { MiniGameCode = 3, ScoreMax = 98765, LastPlayedDateAsUlong = 0x0123456789ABCDEFUL };
		MiniGame got = new MiniGame();
		Assert.True(got.DeSerialize(Open(Blob(sent))));
		Assert.Equal(3, got.MiniGameCode);
		Assert.Equal(98765u, got.ScoreMax);
		Assert.Equal(0x0123456789ABCDEFUL, got.LastPlayedDateAsUlong);
	}

	[Fact]
	public void ForeignOrBrokenBlobsAreRefused()
	{
		byte[] blob = Blob(new MiniGame { MiniGameCode = 1, ScoreMax = 5 });
		// another object's main code
		Assert.False(new InvenInfo().DeSerialize(Open(blob)));

		// no end marker where the length says; a blob cut short is not read past its end
		byte[] moved = (byte[])blob.Clone();
		moved[4]--;
		Assert.False(new SimpleStream().SetBuffer(moved, false));
		byte[] cut = new byte[blob.Length - 1];
		Array.Copy(blob, cut, cut.Length);
		Assert.Throws<IndexOutOfRangeException>(() => new SimpleStream().SetBuffer(cut, false));

		// an object shorter than its fields
		blob[12] = 9;   // the object's own length, right after its 4-byte signature
		Assert.False(new MiniGame().DeSerialize(Open(blob)));
	}
}
