/*
 * Connection lifecycle: connect asynchronously, check state, disconnect, and dispose.
 */
using System;
using System.Threading.Tasks;

namespace RENDALOR.Communication
{
    public interface IConnection : IDisposable
    {
         bool IsConnected { get; }

         Task ConnectAsync();

         void Disconnect();
    }
}
