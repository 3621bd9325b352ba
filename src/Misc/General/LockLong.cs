/*
 * Counter that Inc and Dec change atomically through Interlocked. IsZero uses Interlocked.Read, so
 * the 64-bit value is read whole even in a 32-bit process.
 */
using System.Threading;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// A counter shared by threads.
    /// </summary>
    public class LockLong
    {
        private long _value;

        public LockLong(long value)
        {
            _value = value;
        }

        public void Inc()
        {
            Interlocked.Increment(ref _value);
        }

        public void Dec()
        {
            Interlocked.Decrement(ref _value);
        }

        public bool IsZero()
        {
            return Interlocked.Read(ref _value) == 0;
        }
    }
}
