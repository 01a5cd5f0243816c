/*
 * Adds m_transNum and a shallow MemberwiseClone, so clones share reference fields with the source.
 */
namespace CyleDor.Foundation.Network.NWI
{
	using System;

	public class CloneableSmartPacket : SmartPacket, ICloneable
	{
		public ushort	m_transNum = (UInt16)0;

		public CloneableSmartPacket()
		{
		}
		
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
