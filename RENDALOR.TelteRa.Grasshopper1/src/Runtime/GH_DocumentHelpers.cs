/*
 * Adds an extension that returns the first object of type T in a Grasshopper document; a null
 * document or object list yields null, and the bool reports whether one was found.
 */
using Grasshopper.Kernel;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    internal
        static
        class
        GH_DocumentHelpers
    {
        public
            static
            bool
            TryGet<T>(this GH_Document document, out T container)
            where
                T : class, IGH_DocumentObject
        {
            container
                =
                document
                    ?.Objects
                        ?.OfType<T>()
                            .FirstOrDefault();

            return
                !(container is null);
        }
    }
}
