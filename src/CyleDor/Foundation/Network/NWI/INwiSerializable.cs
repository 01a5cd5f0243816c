/*
 * Declares NWI contracts: SimpleStream serialization reporting success as bool, a packet factory
 * key, and an exception-taking async callback.
 */
namespace CyleDor.Foundation.Network.NWI
{
	using System;

	internal enum CONSTANT
	{
		MAGIC_NUMBER = 24,
	}

	internal interface IFactoryPacket
	{
		object GetFactoryKey();
	}

	public interface INwiSerializable
	{
		bool Serialize(SimpleStream stream);
		bool DeSerialize(SimpleStream stream);
	}

	public delegate void NwiAsyncCallback(Exception e);
}
