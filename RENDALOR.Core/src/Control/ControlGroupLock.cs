/*
 * Pairs a reader-writer lock with a two-second timeout for lock requests. Dispose releases the
 * lock.
 */
using System;
using System.Threading;

namespace RENDALOR.Control
{
    public class ControlGroupLock : IDisposable
    {
        public          void                   Dispose()
        {
            Lock?.Dispose();
        }
        public          ReaderWriterLockSlim   Lock               { get; } = new ReaderWriterLockSlim();
        public          TimeSpan               LockRequestTimeOut { get; } = TimeSpan.FromSeconds(2);
    }
}
