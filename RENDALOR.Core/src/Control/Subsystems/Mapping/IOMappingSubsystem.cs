/*
 * Caches one string mapping per socket: the first GetMapping call for a socket computes it through
 * the subclass's GetMappingInternal and stores it in Paths, and later calls return the stored
 * string.
 */
using RENDALOR.Communications;
using System.Collections.Generic;

namespace RENDALOR.Control.Subsystems.Mapping
{
    public abstract class IOMappingSubsystem : IIOMappingSubsystem
    {
        protected abstract string GetMappingInternal(ISocket socket);
        public abstract IControllerSubsystem Clone();
        public IController Controller { get; set; }
        public Dictionary<ISocket, string> Paths { get; private set; } = new Dictionary<ISocket, string>();
        public IOMappingSubsystem() { }
        public virtual string GetMapping(ISocket socket)
        {
            if (!Paths.ContainsKey(socket))
            {
                // Assigning and returning in one expression means GetMappingInternal runs only
                // while a socket has no entry in Paths.
                return Paths[socket] = GetMappingInternal(socket);
            }
            return Paths[socket];
        }
    }
}
