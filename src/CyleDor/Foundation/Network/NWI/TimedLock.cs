/*
 * Implements a re-entrant lock. SharedInfo's m_lockCount counts every entry and every waiting
 * thread, while m_ownedThreadId and m_recursionCount track the holder. Enter first spins through
 * TryEnter, then counts itself in and blocks on an AutoResetEvent. Leave, called once per entry,
 * hands the lock to one waiter.
 */
using System.Threading;

namespace CyleDor.Foundation.Network.NWI
{
    internal class SharedInfo {
        public int m_lockCount;
        public int m_ownedThreadId;
        public uint m_recursionCount;
        /// <summary>
        /// Number of compare-exchange attempts TryEnter makes before returning false.
        /// </summary>
        public uint m_spinCount = 4000;

        public SharedInfo() {        
        }
    }

    public class TimedLock
    {                
        SharedInfo m_sharedInfo = new SharedInfo();
        AutoResetEvent m_event = new AutoResetEvent(false);

        public TimedLock()
        {        
        }

        public bool TryEnter()
        {
            int curThreadId = Thread.CurrentThread.ManagedThreadId;
            uint proCounter = m_sharedInfo.m_spinCount;

            bool success = false;

            do {
                // Succeeds only when nobody holds or waits on the lock, so the count goes from 0
                // to 1.
                success = Interlocked.CompareExchange(ref m_sharedInfo.m_lockCount,1,0) == 0;
                if (success)
                {                    
                    m_sharedInfo.m_ownedThreadId = curThreadId;                    
                    m_sharedInfo.m_recursionCount = 1;
                }
                else if (m_sharedInfo.m_ownedThreadId == curThreadId)
                {            
                    // The owner's re-entry also raises the count, so each Leave has a matching
                    // decrement.
                    Interlocked.Increment(ref m_sharedInfo.m_lockCount);
                    m_sharedInfo.m_recursionCount++;
                    success = true;
                }

                if (success) {                    
                    break;
                }
            }while(--proCounter > 0);

            return success;
        }

        public bool Enter()
        {
            if (TryEnter()) 
                return true;
            
            int curThreadId = Thread.CurrentThread.ManagedThreadId;

            // The increment registers this thread. Reaching 1 means the lock was freed after
            // TryEnter, so it is taken without waiting.
            if (Interlocked.Increment(ref m_sharedInfo.m_lockCount) == 1)
            {                
                m_sharedInfo.m_ownedThreadId = curThreadId;
                m_sharedInfo.m_recursionCount = 1;
            }
            else if (m_sharedInfo.m_ownedThreadId == curThreadId)
            {                
                m_sharedInfo.m_recursionCount++;
            }
            else
            {                
                // Waits with no timeout until Leave calls Set, which wakes one waiter.
                if (!m_event.WaitOne())                
                    return false;                                
                
                m_sharedInfo.m_ownedThreadId = curThreadId;
                m_sharedInfo.m_recursionCount = 1;
            }
            
            return true;
        }

        public bool Leave()
        {
            // Any thread other than the owner gets false and changes nothing.
            if (m_sharedInfo.m_ownedThreadId != Thread.CurrentThread.ManagedThreadId) {                
                return false;
            }
            
            if (--m_sharedInfo.m_recursionCount > 0) {
                Interlocked.Decrement(ref m_sharedInfo.m_lockCount);
            }
            else
            {                                
                m_sharedInfo.m_ownedThreadId = 0;
                
                // A count still above zero means a thread is waiting in Enter. For example, owner
                // plus one waiter gives 2, which leaves 1.
                if (Interlocked.Decrement(ref m_sharedInfo.m_lockCount) > 0 )
                    m_event.Set();
            }

            return true;
        }

    }
}
