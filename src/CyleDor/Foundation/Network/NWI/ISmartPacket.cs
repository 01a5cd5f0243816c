namespace CyleDor.Foundation.Network.NWI
{
	// The packet interface that SmartPacket implements and PacketFactory looks up by name.
	public interface ISmartPacket
	{
	}
}
