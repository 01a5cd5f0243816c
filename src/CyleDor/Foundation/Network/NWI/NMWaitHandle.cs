/*
 * Provides polling wait primitives that do not block. NwiAutoResetEvent and NwiManualResetEvent
 * store their signal as 0 or 1 in m_state, change it through Interlocked, and their WaitOne loops
 * sleep 100 ms between checks. The static WaitAll and WaitAny helpers poll arrays of these
 * handles, or of framework WaitHandle objects, the same way. They turn a millisecond timeout into
 * a count of 100 ms rounds. An auto-reset handle's signal goes to the first WaitOne that sees it,
 * while a manual-reset handle stays signalled until Reset.
 */
using System.Threading;

namespace CyleDor.Foundation.Network.NWI
{
	public abstract class NwiWaitHandle
	{
		/// <summary>
		/// WaitAny returns this value when no handle became signalled, so callers can tell it apart
		/// from an array index.
		/// </summary>
		public const int WAIT_TIMEOUT = WaitHandle.WaitTimeout;

		/// <summary>
		/// 1 means signalled and 0 means not; it changes only through Interlocked, so every thread
		/// sees whole updates.
		/// </summary>
		protected int m_state;

		protected NwiWaitHandle()
		{
		}

		public static bool WaitAll(NwiWaitHandle[] waitHandles)
		{
			bool bResult = true;

			while (true)
			{
				bool bAllEventAreSet = true;

				foreach (NwiWaitHandle w in waitHandles)
				{
					// WaitOne() without a timeout keeps polling until its handle is set, so this
					// loop ends only after each handle has been signalled in turn.
					if (!w.WaitOne())
					{
						bAllEventAreSet = false;
						break;
					}
				}

				if (bAllEventAreSet == true)
					break;

				Thread.Sleep(100);
			}
			
			return bResult;
		}

		public static bool WaitAll(NwiWaitHandle[] waitHandles, int millisecondsTimeout)
		{
			bool bResult = true;
			// The timeout becomes whole 100 ms rounds, rounded down. For example, 350 ms gives 3,
			// so there are up to 4 checks with 3 sleeps (about 300 ms). Anything under 100 ms
			// gives one check and no sleep.
			int waitCount = millisecondsTimeout/100;
			int nSetCount = 0;	// the handles already signalled: WaitOne takes an auto-reset handle's signal

			while (true)
			{
				bool bAllEventAreSet = true;

				for (; nSetCount < waitHandles.Length; ++nSetCount)
				{
					if (!waitHandles[nSetCount].WaitOne(0))
					{
						bAllEventAreSet = false;
						break;
					}
				}

				if (bAllEventAreSet == true)
				{
					break;
				}

				if (waitCount-- <= 0)
				{
					bResult = false;
					break;
				}

				Thread.Sleep(100);
			}

			return bResult;
		}

		public static int WaitAny(NwiWaitHandle[] waitHandles)
		{
			int iResult = (int) WaitHandle.WaitTimeout;
			int waitNumber = waitHandles.Length;

			while (true)
			{
				bool bEventIsSet = false;

				// The scan starts at index 0 in every round, so when several handles are set the
				// lowest index wins and only that handle's signal is taken.
				for (int i = 0; i < waitNumber; ++i)
				{
					if (waitHandles[i].WaitOne(0) == true)
					{
						bEventIsSet = true;
						iResult = i;
						break;
					}
				}
				
				if (bEventIsSet == true)
				{
					break;
				}

				Thread.Sleep(100);
			}
			
			return iResult;
		}

		public static int WaitAny(NwiWaitHandle[] waitHandles, int millisecondsTimeout)
		{
			int iResult = (int) WaitHandle.WaitTimeout;
			int waitCount = millisecondsTimeout/100;
			int waitNumber = waitHandles.Length;

			while (true)
			{
				bool bEventIsSet = false;

				for (int i = 0; i < waitNumber; ++i)
				{
					if (waitHandles[i].WaitOne(0) == true)
					{
						bEventIsSet = true;
						iResult = i;
						break;
					}
				}
				
				if (bEventIsSet == true)
				{
					break;
				}

				// On timeout iResult still holds WaitTimeout.
				if (waitCount-- <= 0)
				{
					break;
				}

				Thread.Sleep(100);
			}

			return iResult;
		}

		public static bool WaitAll(WaitHandle[] waitHandles)
		{
			bool bResult = true;

			while (true)
			{
				bool bAllEventAreSet = true;

				foreach (WaitHandle w in waitHandles)
				{
					if (!w.WaitOne())
					{
						bAllEventAreSet = false;
						break;
					}
				}

				if (bAllEventAreSet == true)
					break;

				Thread.Sleep(100);
			}
			
			return bResult;
		}

		public static bool WaitAll(WaitHandle[] waitHandles, int millisecondsTimeout)
		{
			bool bResult = true;
			int waitCount = millisecondsTimeout/100;
			int nSetCount = 0;	// the handles already signalled: WaitOne takes an auto-reset handle's signal

			while (true)
			{
				bool bAllEventAreSet = true;

				for (; nSetCount < waitHandles.Length; ++nSetCount)
				{
					if (!waitHandles[nSetCount].WaitOne(0))
					{
						bAllEventAreSet = false;
						break;
					}
				}

				if (bAllEventAreSet == true)
				{
					break;
				}

				if (waitCount-- <= 0)
				{
					bResult = false;
					break;
				}

				Thread.Sleep(100);
			}

			return bResult;
		}

		public static int WaitAny(WaitHandle[] waitHandles)
		{
			int iResult = (int) WaitHandle.WaitTimeout;
			int waitNumber = waitHandles.Length;

			while (true)
			{
				bool bEventIsSet = false;

				for (int i = 0; i < waitNumber; ++i)
				{
					if (waitHandles[i].WaitOne(0) == true)
					{
						bEventIsSet = true;
						iResult = i;
						break;
					}
				}
				
				if (bEventIsSet == true)
				{
					break;
				}

				Thread.Sleep(100);
			}
			
			return iResult;
		}

		public static int WaitAny(WaitHandle[] waitHandles, int millisecondsTimeout)
		{
			int iResult = (int) WaitHandle.WaitTimeout;
			int waitCount = millisecondsTimeout/100;
			int waitNumber = waitHandles.Length;

			while (true)
			{
				bool bEventIsSet = false;

				for (int i = 0; i < waitNumber; ++i)
				{
					if (waitHandles[i].WaitOne(0) == true)
					{
						bEventIsSet = true;
						iResult = i;
						break;
					}
				}
				
				if (bEventIsSet == true)
				{
					break;
				}

				if (waitCount-- <= 0)
				{
					break;
				}

				Thread.Sleep(100);
			}

			return iResult;
		}

		/// <summary>
		/// A base handle always reports not signalled; the concrete events override both WaitOne
		/// methods.
		/// </summary>
		public virtual bool WaitOne()
		{
			return false;
		}

		public virtual bool WaitOne(int millisecondsTimeout)
		{
			return false;
		}
	}

	public class NwiAutoResetEvent : NwiWaitHandle
	{
		public NwiAutoResetEvent(bool initialState)
		{
			this.m_state = (initialState == true) ? 1 : 0;
		}

		public void Reset()
		{
			Interlocked.Exchange(ref m_state, 0);
		}
		
		public void Set()
		{
			Interlocked.Exchange(ref m_state, 1);
		}

		/// <summary>
		/// Comparing with 1 and writing 0 happen as one step, so each Set lets exactly one waiting
		/// thread through and the others keep polling.
		/// </summary>
		public override bool WaitOne()
		{
			// this is 'spin lock'
			while (Interlocked.CompareExchange(ref m_state, 0, 1) == 0)
			{
				Thread.Sleep(100);
			}

			return true;
		}

		public override bool WaitOne(int millisecondsTimeout)
		{
			bool result = true;
			// This uses the same round counting as the static waits. For example, 250 ms gives 2,
			// so there are at most 3 checks and 2 sleeps before it returns false.
			int waitCount = millisecondsTimeout/100;

			// this is spin lock
			while (Interlocked.CompareExchange(ref m_state, 0, 1) == 0)
			{
				if (waitCount-- <= 0)
				{
					result = false;
					break;
				}

				Thread.Sleep(100);
			}
			
			return result;
		}
	}

	public class NwiManualResetEvent : NwiWaitHandle
	{
		public NwiManualResetEvent(bool initialState)
		{
			this.m_state = (initialState == true) ? 1 : 0;
		}

		public void Reset()
		{
			Interlocked.Exchange(ref m_state, 0);
		}
		
		public void Set()
		{
			Interlocked.Exchange(ref m_state, 1);
		}

		/// <summary>
		/// Exchanging 1 for 1 reads the state without clearing it, so a set manual-reset event lets
		/// every waiter through until Reset.
		/// </summary>
		public override bool WaitOne()
		{
			// this is 'spin lock'
			while (Interlocked.CompareExchange(ref m_state, 1, 1) == 0)
			{
				Thread.Sleep(100);
			}

			return true;
		}

		public override bool WaitOne(int millisecondsTimeout)
		{
			bool result = true;
			int waitCount = millisecondsTimeout/100;

			// this is spin lock
			while (Interlocked.CompareExchange(ref m_state, 1, 1) == 0)
			{
				if (waitCount-- <= 0)
				{
					result = false;
					break;
				}

				Thread.Sleep(100);
			}
			
			return result;
		}
	}
}
