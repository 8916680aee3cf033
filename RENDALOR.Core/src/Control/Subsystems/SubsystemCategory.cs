/*
 * Holds string constants naming subsystem categories; being const, each value is compiled into the
 * code that references it.
 */
namespace RENDALOR.Control.Subsystems
{
    public class SubsystemCategory
    {
        public const string Programming = "Programs";
        public const string RemoteCommunication = "Live Link";
        public const string InternalCommunication = "Messaging";
        public const string Signals = "Signals";
        public const string Files = "Files";
        public const string Events = "Events";
    }
}
