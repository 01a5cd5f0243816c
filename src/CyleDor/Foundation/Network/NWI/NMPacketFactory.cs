/*
 * A singleton, created on first use, that maps factory keys to packet types. Initialize scans the
 * assembly from GetCallingAssembly for concrete classes that implement IFactoryPacket, creates
 * each one once to read its GetFactoryKey, and records the type if it also implements
 * ISmartPacket. CreateSmartPacket looks up a key and uses reflection on the same assembly to
 * create a new instance of the recorded type.
 */
using System;
using System.Reflection;
using System.Collections.Specialized;

namespace CyleDor.Foundation.Network.NWI
{
	public class PacketFactory
	{
		/// <summary>
		/// volatile together with the double-checked lock in Instance means only one instance is
		/// built when several threads race on first access.
		/// </summary>
		private volatile static PacketFactory m_instance = null;
		private ListDictionary m_smartPackets;
		private Assembly m_asm;

		private PacketFactory()
		{
			m_smartPackets = new ListDictionary();

			Initialize();
		}

		private static object m_syncRoot = new Object();

		public static PacketFactory Instance
		{
			get
			{
				if (m_instance == null)
				{
					lock (m_syncRoot)
					{
						if (m_instance == null)
						{
							m_instance = new PacketFactory();
						}
					}
				}

				return m_instance;
			}

		}
		
		private void Initialize()
		{
			Assembly asm = Assembly.GetCallingAssembly();
			Type[] types;

			types = asm.GetTypes();

			foreach (Type t in types)
			{
				if (t.IsClass && !t.IsAbstract)
				{
					Type tInterface = t.GetInterface("IFactoryPacket");
					if (tInterface!=null)
					{
						// This instance is used only to read the factory key and is then
						// discarded.
						object temp = asm.CreateInstance(
							t.FullName, 
							true, 
							BindingFlags.CreateInstance, 
							null, 
							null, 
							null, 
							null);

						if (temp!=null)
						{
							IFactoryPacket fPacket = (IFactoryPacket) temp;
							object code = fPacket.GetFactoryKey();
							temp = null;

							Type tsmInterface = t.GetInterface("ISmartPacket");
							if (tsmInterface != null)
							{
								// ListDictionary.Add throws ArgumentException for a duplicate key,
								// so two packet types that return the same key abort
								// initialization.
								m_smartPackets.Add(code, t);
							}
						}
					}
				}
			}

			m_asm = asm;
		}

		public ISmartPacket CreateSmartPacket(uint code)
		{
			// The uint is boxed and compared with Equals, so it finds only keys stored as boxed
			// uint. A key returned as int 5 does not match code 5.
			Type packetClass = (Type)m_smartPackets[code];

			if (packetClass!=null)
			{
				object instance = m_asm.CreateInstance(
					packetClass.FullName, 
					true, 
					BindingFlags.CreateInstance, 
					null, 
					null, 
					null, 
					null);

				// A type that is registered but yields no instance throws here instead of
				// returning null.
				if (instance == null)
					throw new NullReferenceException("Null product instance.  Unable to create necessary SmartPacket class.");


				ISmartPacket packetProduct =(ISmartPacket) instance;
				return packetProduct;
			}
			// An unregistered code returns null rather than throwing.
			return null;
		}
	}
}
