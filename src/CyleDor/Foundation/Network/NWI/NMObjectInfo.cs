/*
 * Abstract base that gives subclasses a protected m_dataFlag field.
 */
namespace CyleDor.Foundation.Network.NWI
{
	public abstract class ObjectInfo
	{
		protected uint m_dataFlag;

		protected ObjectInfo()
		{
		}
	}
}
